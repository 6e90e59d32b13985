/*
 * Declares the base MonoBehaviour that a fish game controller derives from to receive connection,
 * credit, table, round and maintenance events through IConnector. Every handler is abstract, so a
 * concrete subclass must implement each one. The protected dataManager field is left for
 * subclasses to set and use.
 */
using System.Collections.Generic;
using UnityEngine;
using RalmeNo.Common.Connection;
using SimpleJSON;

namespace MinoDex.Fish4
{
    public abstract class Fish_ArcadeGameController : MonoBehaviour, IConnector
    {
        /// <summary>
        /// Protected so subclasses can reach it; nothing in this class assigns it.
        /// </summary>
        protected FishDataManager dataManager;

        /// <summary>
        /// Receives the connected player's id, name, credit, avatar, currency types and rates, and
        /// country code.
        /// </summary>
        public abstract void OnReceiveSystemConnected(long id,
                                               string username,
                                               double credit,
                                               string dateTime,
                                               int avatarId,
                                               int baseCurrType,
                                               double baseCurrRate,
                                               int playerCurrType,
                                               double playerCurrRate,
                                               string countryCode);

        public abstract void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);

        public abstract void OnPlayerCreditUpdate(double credit);

        public abstract void OnReceiveTablePlayerLeave(int playerId, int seatId, int status);

        public abstract void OnUpdateServerRespondTime(double range);

        public abstract void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate);

        /// <summary>
        /// Receives the list of targets together with the current game.
        /// </summary>
        public abstract void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame);

        public abstract void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum);

        public abstract void OnReceiveJoinTableReject(string errorMsg);

        public abstract void OnReceiveTableSitError(string message);

        public abstract void OnRecieveTableKick();

        public abstract void UpdateRoundInfo(RoundUpdate roundUpdate);

        /// <summary>
        /// Start is empty, so this base class adds no startup work.
        /// </summary>
        private void Start()
        {
        }
    }
}
