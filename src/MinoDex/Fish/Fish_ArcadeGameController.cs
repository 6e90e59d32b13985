/*
 * Abstract base for the game's connection-driven controller. It is a MonoBehaviour that implements
 * IConnector, so every connection and table callback listed here must be supplied by a subclass.
 * These include login, credit, round and target updates, seat changes, kicks, maintenance notices
 * and connection loss.
 */
using System.Collections.Generic;
using UnityEngine;
using RalmeNo.Common.Connection;
using UnityEngine.SceneManagement;

namespace MinoDex.Fish
{
    public abstract class Fish_ArcadeGameController : MonoBehaviour, IConnector
    {


        /// <summary>
        /// Not assigned in this class. It is left to subclasses.
        /// </summary>
        protected FishDataManager dataManager;
        public abstract void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode);


        public abstract void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);

        public abstract void OnPlayerCreditUpdate(double credit);
        public abstract void OnReceiveTablePlayerLeave(int playerId, int seatId, int status);


        public abstract void OnUpdateServerRespondTime(double range);


        public abstract void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate);

        /// <summary>
        /// Receives the round's full target list together with the current game state.
        /// </summary>
        public abstract void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame);

        public abstract void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum);


        public abstract void OnReceiveJoinTableReject(string errorMsg);

        public abstract void OnReceiveTableSitError(string message);

        public abstract void OnRecieveTableKick();
        public abstract void UpdateRoundInfo(RoundUpdate roundUpdate);

        // Use this for initialization
        void Start()
        {
        }

   
    }
}
