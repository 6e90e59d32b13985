// Project class (was missing; the code names no class for it, so the name is new): root of the baccarat table scene: registers with Baccarat_DataManager and hands each table event to both orientation views.
using System.Collections.Generic;
using RalmeNo.Common.Connection;
using UnityEngine;

namespace CybeTra.Game
{
    /// <summary>
    /// The table scene has a landscape and a portrait main view; every server event goes to both,
    /// so the hidden one is ready when the device turns. The data manager queues the table's
    /// events until this controller registers in Start.
    /// </summary>
    public class Baccarat_GameController : MonoBehaviour, IConnector
    {
        /// <summary>
        /// Both views are set in the inspector and every handler below calls them without a null
        /// check, so both must be assigned.
        /// </summary>
        [SerializeField] private Landscape_GameMainView landscapeGameMainView;
        [SerializeField] private Portrait_GameMainView portraitGameMainView;

        /// <summary>
        /// Found in Start. It stays null when the scene has no manager; then nothing registers and
        /// OnDestroy skips Unregister.
        /// </summary>
        private Baccarat_DataManager dataManager;

        private void Start()
        {
            dataManager = FindObjectOfType<Baccarat_DataManager>();
            if (dataManager == null)
            {
                Debug.LogError("Baccarat: no Baccarat_DataManager; open the table from the baccarat lobby");
                return;
            }
            // Register calls straight back into this controller with the cached player data and
            // the queued table messages, so the handlers below can run before Start returns.
            dataManager.Register(this);
        }

        private void OnDestroy()
        {
            if (dataManager != null)
            {
                // The manager clears its own reference only if it still points to this controller,
                // so a newer table scene's controller is not cut off.
                dataManager.Unregister(this);
            }
        }

        public void OnReceiveSystemConnected(long id, string username, double credit, string avatarLink, string personalMsg)
        {
            landscapeGameMainView.OnReceiveSystemConnected(id, username, credit, avatarLink, personalMsg);
            // The portrait view takes only the id, name and credit; the avatar link and personal
            // message go to the landscape view alone.
            portraitGameMainView.OnReceiveSystemConnected(id, username, credit);
        }

        public void OnReceiveTableInitData(Baccarat_GameTableData tableData)
        {
            landscapeGameMainView.OnReceiveTableInitData(tableData);
            portraitGameMainView.OnReceiveTableInitData(tableData);
        }

        public void OnReceiveTablePlayerSit(Baccarat_GamePlayerData playerData)
        {
            landscapeGameMainView.OnReceiveTablePlayerSit(playerData);
            portraitGameMainView.OnReceiveTablePlayerSit(playerData);
        }

        public void OnReceivePlayerSitOut(int seatId)
        {
            // Only the landscape view is told when a seat is vacated.
            landscapeGameMainView.OnReceivePlayerSitOut(seatId);
        }

        public void OnReceiveNewGame(bool changeCard, int remainingCard, string roundName, string cutCardValue, int shuffleValue)
        {
            landscapeGameMainView.OnReceiveNewGame(changeCard, remainingCard, roundName, cutCardValue, shuffleValue);
            portraitGameMainView.OnReceiveNewGame(changeCard, remainingCard, roundName, cutCardValue, shuffleValue);
        }

        public void OnReceiveBetRound(int timeDuration, string roundName)
        {
            landscapeGameMainView.OnReceiveBetRound(timeDuration, roundName);
            portraitGameMainView.OnReceiveBetRound(timeDuration, roundName);
        }

        /// <summary>
        /// A bet event; for the player's own bet the landscape view may open the next bet.
        /// </summary>
        public void OnReceivePlayerBet(int playerId, int seatId, int[] betList, int actionType, double credit, int[] totalBetList, bool mine)
        {
            landscapeGameMainView.OnReceivePlayerBet(playerId, seatId, betList, actionType, credit, totalBetList);
            portraitGameMainView.OnReceivePlayerBet(playerId, seatId, betList, actionType, credit, totalBetList);
            if (mine)
            {
                // Runs after both views have taken the bet, and only when the data manager marked
                // the bet as this player's own.
                landscapeGameMainView.AllowNextBetChecking();
            }
        }

        public void OnReceiveEndGame()
        {
            landscapeGameMainView.OnReceiveEndGame();
            portraitGameMainView.OnReceiveEndGame();
        }

        public void OnReceiveShowHand(Baccarat_ShowHandData showHandData, List<Baccarat_GamePlayerResultData> playerResultData, Baccarat_HistoryData cardHistory, List<int> highestBanker, List<int> highestPlayer, int topSeatId)
        {
            landscapeGameMainView.OnReceiveShowHand(showHandData, playerResultData, cardHistory, highestBanker, highestPlayer, topSeatId);
            // The portrait view gets everything except topSeatId.
            portraitGameMainView.OnReceiveShowHand(showHandData, playerResultData, cardHistory, highestBanker, highestPlayer);
        }

        public void OnReceiveTableReset(List<Baccarat_GamePlayerData> playerDataList, string topWinName, int topWinSeat, float topWinRate, string topWinAvatar)
        {
            landscapeGameMainView.OnReceiveTableReset(playerDataList, topWinName, topWinSeat, topWinRate, topWinAvatar);
            portraitGameMainView.OnReceiveTableReset(playerDataList, topWinName, topWinSeat, topWinRate, topWinAvatar);
        }

        public void OnReceiveMessage(string message)
        {
            landscapeGameMainView.OnReceiveMessage(message);
            portraitGameMainView.OnReceiveMessage(message);
        }

        public void OnPlayerCreditUpdate(double credit)
        {
            landscapeGameMainView.OnPlayerCreditUpdate(credit);
            portraitGameMainView.OnPlayerCreditUpdate(credit);
        }

        /// <summary>
        /// The data manager forwards table lists here as well as to the lobbies; only the landscape
        /// view receives them.
        /// </summary>
        public void OnReceiveTableList(List<Baccarat_LobbyTableData> tables)
        {
            landscapeGameMainView.OnReceiveTableList(tables);
        }

        public void OnReceiveTableUpdate(Baccarat_LobbyTableData table)
        {
            // Single-table updates likewise go to the landscape view alone.
            landscapeGameMainView.OnReceiveTableUpdate(table);
        }

        public void OnRequestJoinTable()
        {
            // Called by the data manager when a different table is joined, just before it drops
            // its reference to this controller.
            landscapeGameMainView.OnRequestJoinTable();
        }

        public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            // Called through the data manager's NotifyClosed for connect failures, failed
            // verification and disconnects.
            landscapeGameMainView.OnConnectionClosed(type, gameState);
            portraitGameMainView.OnConnectionClosed(type, gameState);
        }

        public void OnReconnecting()
        {
            landscapeGameMainView.OnReconnecting();
            portraitGameMainView.OnReconnecting();
        }

        public void OnReconnectFailed()
        {
            landscapeGameMainView.OnReconnectFailed();
            portraitGameMainView.OnReconnectFailed();
        }

        /// <summary>
        /// Both views load the lobby scene; the landscape one does it.
        /// </summary>
        public void OnReconnectSuccess()
        {
            // The data manager has already dropped its reference to this controller and reset the
            // table id before this call.
            landscapeGameMainView.OnReconnectSuccess();
        }
    }
}
