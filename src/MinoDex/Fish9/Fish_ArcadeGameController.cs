using System.Collections.Generic;
using UnityEngine;
using RalmeNo.Common.Connection;

namespace MinoDex.Fish9
{
    /// <summary>
    /// Callbacks a concrete game controller must handle from the server connection.
    /// </summary>
    public abstract class Fish_ArcadeGameController : MonoBehaviour, IConnector
    {
        protected FishDataManager dataManager;
        /// <summary>
        /// Publishes the connected message.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="username">Username.</param>
        /// <param name="credit">Credit.</param>
        /// <param name="dateTime">Date time.</param>
        /// <param name="avatarId">Avatar identifier.</param>
        /// <param name="baseCurrType">Base curr type.</param>
        /// <param name="baseCurrRate">Base curr rate.</param>
        /// <param name="playerCurrType">Player curr type.</param>
        /// <param name="playerCurrRate">Player curr rate.</param>
        /// <param name="countryCode">Country code.</param>
        public abstract void OnReceiveSystemConnected(long id, string username, double credit, string dateTime,
            int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode);

        /// <summary>
        /// Publishes the connection closed message.
        /// </summary>
        /// <param name="type">The connection closed.</param>
        public abstract void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);

        /// <summary>
        /// Publishes the player credit update message.
        /// </summary>
        /// <param name="credit">Player credit.</param>
        public abstract void OnPlayerCreditUpdate(double credit);

        /// <summary>
        /// Publishes the table player leave.
        /// </summary>
        /// <param name="playerId">Player identifier.</param>
        /// <param name="seatId">Seat identifier.</param>
        /// <param name="status">Status.</param>
        public abstract void OnReceiveTablePlayerLeave(int playerId, int seatId, int status);

        /// <summary>
        /// range is the measured server response time passed in by the connection layer.
        /// </summary>
        public abstract void OnUpdateServerRespondTime(double range);
        /// <summary>
        /// Publishes the game system maintenance message.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="message">Message.</param>
        /// <param name="fromDate">From date.</param>
        /// <param name="toDate">To date.</param>
        public abstract void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate);

        /// <summary>
        /// Delivers the target groups of the round together with the current game state.
        /// </summary>
        public abstract void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame);

        /// <summary>
        /// thisPlayerSeatNum identifies the local player's seat alongside the seated player's info.
        /// </summary>
        public abstract void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum);
        /// <summary>
        /// Publishes the join table reject message.
        /// </summary>
        /// <param name="errorMsg">Error message.</param>
		public abstract void OnReceiveJoinTableReject(string errorMsg);
        public abstract void OnReceiveTableSitError(string message);
        public abstract void OnRecieveTableKick();

        public abstract void UpdateRoundInfo(RoundUpdate roundUpdate);

        private void Start()
        {

        }
    }
}
