/*
 * Declares the abstract base for the fish game's arcade controllers. It is a MonoBehaviour that
 * implements IConnector, so subclasses receive the connection callbacks. These cover login and
 * credit updates, connection closing, maintenance notices, table seating, rejection and kicks, and
 * round updates that carry the target list.
 */
using RalmeNo.Common.Connection;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public abstract class Fish_ArcadeGameController : MonoBehaviour, IConnector
    {
        /// <summary>
        /// Left for subclasses to assign and use; nothing here sets it.
        /// </summary>
        protected FishDataManager dataManager;

        private void Start()
        {
        }

        public abstract void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType,
            double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode);

        public abstract void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);

        public abstract void OnPlayerCreditUpdate(double credit);

        public abstract void OnReceiveTablePlayerLeave(int playerId, int seatId, int status);

        public abstract void OnUpdateServerRespondTime(double range);

        public abstract void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate);

        /// <summary>
        /// Delivers the targets of a round together with the current Game.
        /// </summary>
        public abstract void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame);

        public abstract void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum);

        public abstract void OnReceiveJoinTableReject(string errorMsg);

        public abstract void OnReceiveTableSitError(string message);

        public abstract void OnRecieveTableKick();

        public abstract void UpdateRoundInfo(RoundUpdate roundUpdate);
    }
}
