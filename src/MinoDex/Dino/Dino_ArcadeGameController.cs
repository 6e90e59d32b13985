/*
 * Abstract base for a game scene's controller, joining the IConnector callbacks with game logic
 * callbacks that each subclass must implement. Server events come in through these overrides; the
 * base itself holds only a data manager reference and does nothing at startup.
 */
using RalmeNo.Common.Connection;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino
{
    public abstract class Dino_ArcadeGameController : MonoBehaviour, IConnector
    {
        /// <summary>
        /// Never assigned here, so a subclass has to set it before using it.
        /// </summary>
        protected Dino_DataManager dataManager;
        public abstract void OnRequestReconnect();
        public abstract void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode);
        public abstract void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);
        public abstract void OnPlayerCreditUpdate(double credit);
        public abstract void OnReceiveTablePlayerLeave(int playerId, int seatId, int status);
        public abstract void OnUpdateServerRespondTime(double range);
        public abstract void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate);

        #region Game Logic
        /// <summary>
        /// The list parameter holds the targets for the round, passed in alongside the current game
        /// state.
        /// </summary>
        public abstract void OnGameRoundUpdate(List<Dino_TargetObject> fishList, Dino_Game curGame);
        public abstract void OnReceivePlayerSitIn(Dino_SeatInfo playerInfo, int thisPlayerSeatNum);
        public abstract void OnReceiveJoinTableReject(string errorMsg);
        public abstract void OnReceiveTableSitError(string message);
        public abstract void OnRecieveTableKick();
        public abstract void UpdateRoundInfo(Dino_RoundUpdate roundUpdate);
        #endregion

        /// <summary>
        /// Empty, so a subclass that declares its own Start hides this one rather than overriding
        /// it.
        /// </summary>
        void Start() {
        }
    }
}
