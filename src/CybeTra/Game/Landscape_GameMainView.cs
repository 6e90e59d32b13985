/*
 * Central receiver for table events: each OnReceive method updates the fields here and fans the
 * data out to the landscape sub-views, chips, seats, cards and sounds. OnReceiveSystemConnected
 * must set playerId before table data arrives, because seat and bet handling compare against it.
 * OnReceiveShowHand stores the hand, results and history that ShowWinLose later consumes. The
 * result flag set in between holds credit updates back from the balance display until ShowWinLose
 * applies the final balance. Own-seat bet totals are kept in totalBetList so the tie check in
 * ShowWinLose can see what was staked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CybeTra.Sound;
using WelleNia.Localization;
using RalmeNo.Common.Connection;

namespace CybeTra.Game
{
    public class Landscape_GameMainView : MonoBehaviour
    {
        [SerializeField] private Landscape_InfoView landscapeInfoView;
        [SerializeField] private Landscape_TopView landscapeTopView;
        [SerializeField] private Landscape_CardView landscapeCardView;
        [SerializeField] private Landscape_StageInformView landscapeStageInformView;
        [SerializeField] private Landscape_BetView landscapeBetView;
        [SerializeField] private Landscape_ChipsView landscapeChipsView;
        [SerializeField] private Landscape_BottomView landscapeBottomView;
        [SerializeField] private Landscape_EmojiView landscapeEmojiView;
        [SerializeField] private Landscape_TimerView landscapeTimerView;
        [SerializeField] private Landscape_CutCardView landscapeCutCardView;
        [SerializeField] private Landscape_ShuffleCardView landscapeShuffleCardView;
        [SerializeField] private Landscape_SeatEmojiManager landscapeSeatEmojiManager;
        [SerializeField] private Landscape_SeatViewManager landscapeSeatViewManager;
        [SerializeField] private Landscape_ScoreBoardView landscapeScoreBoardView;
        [SerializeField] private Landscape_ErrorView landscapeErrorView;
        [SerializeField] private Landscape_ReconnectView landscapeReconnectView;
        [SerializeField] private Landscape_PlayerListManager landscapePlayerListManager;
        [SerializeField] private Landscape_DealerView landscapeDealerView;
        [SerializeField] private Landscape_VibrationView landscapeVibrationView;
        [SerializeField] private Landscape_IdleView landscapeIdleView;
        [SerializeField] private Landscape_MoreTableView landscapeMoreTableView;
        [SerializeField] private Landscape_BetHistoryView landscapeBetHistoryView;
        [SerializeField] private Landscape_YouWinView landscapeYouWinView;
        [SerializeField] private Landscape_BetStatusView landscapeBetStatusView;
        [SerializeField] private LoadingView loadingView;

        [SerializeField] private Baccarat_SfxController sfxController;
        [SerializeField] private Baccarat_MusicController musicController;

        /// <summary>
        /// Set on connect and compared with each incoming player's id to find the local player.
        /// </summary>
        private int playerId;
        /// <summary>
        /// Stays 0 until the local player's sit event or a table reset supplies a seat.
        /// </summary>
        private int seatId;
        private int tableId;
        /// <summary>
        /// Counts bet rounds since the local seat last bet; OnReceiveBetRound shows the idle view
        /// once it passes 5, so on the sixth round in a row without a bet.
        /// </summary>
        private int idleCount;
        private int tableMaxBet;
        private int winStreakAmount;
        private int biggestWin;
        private int biggestWinStreak;
        private float winRate;
        /// <summary>
        /// True only while a bet round is open; AllowNextBetChecking uses it to decide whether the
        /// bet button may be re-enabled.
        /// </summary>
        private bool allowBet;
        /// <summary>
        /// 0 means no top-win seat; otherwise it is compared against each seat to flag chip and
        /// seat displays.
        /// </summary>
        private int topWinSeat;

        private string joinDate = string.Empty;

        private Baccarat_HistoryData cardHistory;

        private List<Baccarat_GamePlayerResultData> playerResultData;
        private Baccarat_ShowHandData showHandData;

        /// <summary>
        /// Five stake totals for the local seat in the order banker, player, tie, player pair,
        /// banker pair, matching the Check and Undo calls; replaced by the array received with each
        /// own bet.
        /// </summary>
        private int[] totalBetList = new int[5];

        /// <summary>
        /// True from end of game or show hand until ShowWinLose finishes; while it is set, credit
        /// updates are stored but not shown.
        /// </summary>
        private bool result;

        /// <summary>
        /// Latest known balance, taken from credit updates or the own result row; also used for the
        /// local seat's balance when table data arrives.
        /// </summary>
        private double credit;

        private void Start() => musicController.PlayGame();

        public void OnReceiveSystemConnected(long id, string username, double credit, string avatarLink, string personalMsg) => playerId = (int)id;

        public void OnReceiveTableInitData(Baccarat_GameTableData tableData)
        {
            loadingView.Hide();
            // Views are reset before the new table's data is applied, so state from an earlier
            // table does not mix with this one.
            landscapeCardView.Reset();
            landscapePlayerListManager.Reset();
            landscapeStageInformView.Reset();
            this.tableId = tableData._tableNumber;
            this.tableMaxBet = tableData._maxBet;
            sfxController.Welcome();
            landscapeInfoView.InitRoundName(tableId, tableData._roundName);
            landscapeInfoView.InitTableLimit(tableData._minBet, tableData._maxBet);
            landscapeCardView.InitCardCount(tableData._remainingCard);
            landscapeScoreBoardView.InsertScoreBoard(tableData._historyData);
            landscapeChipsView.InstantResetChip();
            landscapeTimerView.DefaultTimer(tableData._delayCount);
            // Uses whatever seatId is known now; when the sit event arrives later,
            // OnReceiveTablePlayerSit repeats these InsertMySeat calls with the real seat.
            landscapeSeatViewManager.InsertMySeat(seatId);
            landscapeChipsView.InsertMySeat(seatId);
            landscapeSeatEmojiManager.InsertMySeat(seatId);
            landscapeBetHistoryView.InitData(tableData._betHistory);
            // A nonzero top seat is taken only when its rate is above 0. With a rate of 0 or less,
            // the field keeps its previous value and the marker is not hidden, so the check after
            // the loop may still show the old seat.
            if(tableData._topWinSeat != 0)
            {
                if(tableData._topWinRate > 0)
                {
                    topWinSeat = tableData._topWinSeat;
                }
            }
            else
            {
                landscapeSeatViewManager.HideHighWin();
                topWinSeat = 0;
            }
            foreach (Baccarat_GamePlayerData playerData in tableData._playerDataList)
            {
                landscapeSeatViewManager.ActiveSeat(playerData, playerId);
                bool highWinStreak = landscapeSeatViewManager.CheckWinStreak(playerData._seatId);
                // Existing bets are redrawn for every round id except 2, using each bet as both
                // amount and total. The final false is the same flag OnReceivePlayerBet passes,
                // where OnReceiveMyBet passes true.
                if (tableData._currentRoundId != 2)
                {
                    landscapeChipsView.CheckBankerBet(playerData._seatId, playerData._betList[0], this.seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[0], highWinStreak, false);
                    landscapeChipsView.CheckPlayerBet(playerData._seatId, playerData._betList[1], this.seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[1], highWinStreak, false);
                    landscapeChipsView.CheckTieBet(playerData._seatId, playerData._betList[2], this.seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[2], highWinStreak, false);
                    landscapeChipsView.CheckPPBet(playerData._seatId, playerData._betList[3], this.seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[3], highWinStreak, false);
                    landscapeChipsView.CheckBPBet(playerData._seatId, playerData._betList[4], this.seatId == playerData._seatId, topWinSeat == playerData._seatId, playerData._betList[4], highWinStreak, false);
                }
                // Only the local seat's balance comes from the stored credit field rather than the
                // player data; seat ids above 8 also go into the player list.
                if (playerData._seatId == seatId)
                {
                    landscapeBetView.UpdateBalance(credit);
                }
                else if(playerData._seatId > 8)
                {
                    landscapePlayerListManager.InsertPlayer(playerData);
                }
            }
            if(topWinSeat != 0)
            {
                landscapeSeatViewManager.ShowHighWin(topWinSeat);
            }
            // Betting starts disabled and is enabled only when the round id is 1 and the delay is
            // above 0; for example, round 1 with delay 12 starts the timer with 12 and opens the
            // bet view.
            landscapeStageInformView.ShowWaiting();
            allowBet = false;
            if (tableData._currentRoundId == 1)
            {
                if (tableData._currentDelay > 0)
                {
                    landscapeTimerView.StartTimer(tableData._currentDelay);
                    landscapeStageInformView.ShowPlaceBet(true);
                    landscapeBetView.StartBet(tableMaxBet);
                    landscapeStageInformView.HideWaiting();
                    allowBet = true;
                }
                else
                {
                    landscapeBetView.DisableBetButton();
                }
            }
            else
            {
                landscapeBetView.DisableBetButton();
            }
            // These stats are cached so OnReceiveTablePlayerSit can copy them onto the local
            // player's data before the seat is drawn.
            winStreakAmount = tableData._winStreak;
            biggestWin = tableData._biggestWin;
            biggestWinStreak = tableData._biggestWinStreak;
            winRate = tableData._biggestWinRate;
            joinDate = tableData._joinDate;
        }

        public void OnReceiveTablePlayerSit(Baccarat_GamePlayerData playerData)
        {
            // The incoming data is overwritten with the cached table-init stats before ActiveSeat
            // below draws the seat, so the local seat shows them.
            if (playerData._playerId == playerId)
            {
                playerData._biggestWin = biggestWin;
                playerData._biggestWinStreak = biggestWinStreak;
                playerData._biggestWinRate = winRate;
                playerData._joinDate = joinDate;
                landscapeBetView.UpdateBalance(playerData._credit);

                // The seat id is set before the InsertMySeat calls, which need it; the emoji view
                // receives the seat only here.
                this.seatId = playerData._seatId;

                landscapeSeatViewManager.InsertMySeat(seatId);
                landscapeChipsView.InsertMySeat(seatId);
                landscapeEmojiView.UpdateSeat(seatId);
                landscapeSeatEmojiManager.InsertMySeat(seatId);
            }
            landscapeSeatViewManager.ActiveSeat(playerData, playerId);
            // Seat ids above 8 go into the player list with the sit sound; lower ids play the
            // other sound.
            if(playerData._seatId > 8)
            {
                landscapePlayerListManager.InsertPlayer(playerData);
                sfxController.PlaySit();
            }
            else
            {
                sfxController.PlayStandingPlayer();
            }
        }

        public void OnReceiveTableReset(List<Baccarat_GamePlayerData> playerDataList, string topWinName, int topWinSeat, float topWinRate, string topWinAvatar)
        {
            allowBet = false;
            result = false;
            // Clears cards and bet status and rebuilds the player list from playerDataList; the
            // local seatId and bet history are re-synced from the matching entry.
            landscapeCardView.ResetCards();
            landscapeSeatViewManager.ResetBetStatus();
            landscapePlayerListManager.Reset();
            foreach (Baccarat_GamePlayerData playerData in playerDataList)
            {
                if(playerData._seatId > 8)
                {
                    landscapePlayerListManager.InsertPlayer(playerData);
                }
                landscapeSeatViewManager.ActiveSeat(playerData, playerId);
                if (playerData._playerId == playerId)
                {
                    landscapeBetView.UpdateBalance(playerData._credit);
                    seatId = playerData._seatId;
                    landscapeBetHistoryView.InitData(playerData._betHistory);
                }
            }
            // The parameter shadows the field, so only this.topWinSeat changes the stored seat.
            // The win-leader sound plays for any nonzero seat, even when a rate of 0 or less skips
            // the marker.
            if (topWinSeat != 0)
            {
                if (topWinRate > 0)
                {
                    this.topWinSeat = topWinSeat;
                    landscapeSeatViewManager.ShowHighWin(topWinSeat);
                }
                sfxController.PlayWinLeader();
            }
            else
            {
                landscapeSeatViewManager.HideHighWin();
            }
        }

        public void OnReceiveNewGame(bool changeCard, int remainingCard, string roundName, string cutCardValue, int shuffleValue)
        {
            allowBet = false;
            result = false;
            // When the deck changes, the count shown here is replaced by the fixed 416, and
            // remainingCard goes to the cut-card view, whose ShowCurrentCardValue later puts it
            // back on the card view.
            landscapeCardView.InitCardCount(remainingCard);
            landscapeInfoView.InitRoundName(tableId, roundName);
            landscapeStageInformView.ShowWaiting();
            landscapeBetView.DisableBetButton();
            landscapeChipsView.InstantResetChip();
            if(changeCard == true)
            {
                landscapeCardView.InitCardCount(416);
                landscapeCutCardView.GenerateCutValue(cutCardValue, remainingCard);
                landscapeShuffleCardView.ShowShuffleDeck();
                landscapeScoreBoardView.ResetScoreBoard();
            }
        }

        public void OnReceiveEndGame()
        {
            allowBet = false;
            // Setting result here holds back credit updates until ShowWinLose; the bet view is
            // then disabled, stopped and cleared.
            result = true;
            landscapeTimerView.StopTimer();
            landscapeStageInformView.ShowNoMoreBet();
            landscapeBetView.DisableBetButton();
            landscapeBetView.StopBet();
            landscapeBetView.ClearBet();
        }

        public void OnReceiveBetRound(int timeDuration, string roundName)
        {
            allowBet = true;
            landscapeTimerView.StartTimer(timeDuration);
            landscapeDealerView.ShowStart();
            landscapeStageInformView.ShowPlaceBet(true);
            landscapeVibrationView.Vibrate();
            landscapeBetView.StartBet(tableMaxBet);
            landscapeStageInformView.HideWaiting();
            landscapeInfoView.InitRoundName(tableId, roundName);

            // The count keeps rising past 5, so the idle view shows again on every later round
            // until a bet or ResetIdleCount clears it.
            idleCount++;
            if(idleCount > 5)
            {
                landscapeIdleView.Show();
            }
        }

        public void OnReceiveShowHand(Baccarat_ShowHandData showHandData, List<Baccarat_GamePlayerResultData> playerResultData, Baccarat_HistoryData cardHistory, List<int> highestBanker, List<int> highestPlayer, int topSeatId)
        {
            // topSeatId replaces the top-win seat used by ShowWinLose. The hand, results and
            // history are only stored here, and ShowWinLose depends on them; calling it first
            // would iterate a null result list.
            topWinSeat = topSeatId;
            result = true;
            landscapeTimerView.StopTimer();
            landscapeStageInformView.Reset();
            landscapeBetView.DisableBetButton();
            landscapeCardView.InsertCards(showHandData.playerCardList, showHandData.bankerCardList, showHandData.resultType);
            this.showHandData = showHandData;
            this.playerResultData = playerResultData;
            this.cardHistory = cardHistory;
        }

        public void OnReceiveMessage(string message)
        {
            landscapeSeatEmojiManager.ReceiveMessage(message, seatId);
        }

        public void OnReceivePlayerSitOut(int seatId)
        {
            landscapeSeatViewManager.DeactiveSeat(seatId);
            // Both the seat view and the player list are cleared for this seat id.
            landscapePlayerListManager.RemovePlayer(seatId);
        }

        /// <summary>
        /// win is read at index 2 as the tie result. For the local seat's row, the balance is shown
        /// and stored. With a payout above 0, the you-win sound plays only if index 2 is set and
        /// the local tie stake in totalBetList is nonzero, e.g. payout 200 with a 50 tie stake.
        /// Otherwise the generic win sound plays once after the loop.
        /// </summary>
        public void ShowWinLose(bool[] win)
        {
            bool played = false;
            foreach (Baccarat_GamePlayerResultData playerResultData in playerResultData)
            {
                if(this.seatId == playerResultData.seatId)
                {
                    landscapeBetView.UpdateBalance(playerResultData.gameBalance);
                    this.credit = playerResultData.gameBalance;
                    if (playerResultData.totalPayout > 0)
                    {
                        if(win[2] && totalBetList[2] != 0)
                        {
                            sfxController.YouWin();
                            played = true;
                        }
                        // A tie without a tie win (bets returned) shows no win banner.
                        if(!(win[2] && playerResultData.tieWinLose <= 0))
                        {
                            landscapeYouWinView.ShowWin(playerResultData.totalPayout);
                        }
                    }
                }

                // Rows with seat -1 have no seat to update, so only real seats get the new
                // balance.
                if(playerResultData.seatId != -1)
                {
                    landscapeSeatViewManager.UpdateBalance(playerResultData.seatId, playerResultData.gameBalance);
                }
            }
            if(!played)
            {
                sfxController.PlayWin();
            }

            // The scoreboard, winner display and final balance follow the loop; clearing result at
            // the end lets later credit updates reach the balance display again.
            landscapeScoreBoardView.InsertSingleScoreBoard(cardHistory);

            landscapeSeatViewManager.ShowWinner(playerResultData, showHandData, win, topWinSeat);
            landscapeBetView.UpdateBalance(credit);
            result = false;
        }

        public void OnPlayerCreditUpdate(double credit)
        {
            this.credit = credit;
            // During results the value is stored but not displayed, so the balance does not jump
            // before ShowWinLose shows the payout.
            if(result)
            {
                return;
            }
            landscapeBetView.UpdateBalance(credit);
        }

        public void OnReceivePlayerBet(int playerId, int currentSeatId, int[] betList, int actionType, double credit, int[] totalBetList)
        {
            // Events for seat -1 change nothing, not even the idle count.
            if(currentSeatId == -1)
            {
                return;
            }
            // Any action on the local seat, whether it adds or undoes a bet, resets the idle
            // count.
            if(currentSeatId == seatId)
            {
                idleCount = 0;
            }
            bool highWinStreak = landscapeSeatViewManager.CheckWinStreak(currentSeatId);
            // Action types 0 and 2 add chips and report success for the local seat. Types 1, 3, -3
            // and -4 remove chips, void the local bet and report failure. Any other type only
            // updates the seat balance below.
            if (actionType == 0 || actionType == 2)
            {
                landscapeChipsView.CheckBankerBet(currentSeatId, betList[0], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[0], highWinStreak, false);
                landscapeChipsView.CheckPlayerBet(currentSeatId, betList[1], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[1], highWinStreak, false);
                landscapeChipsView.CheckTieBet(currentSeatId, betList[2], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[2], highWinStreak, false);
                landscapeChipsView.CheckPPBet(currentSeatId, betList[3], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[3], highWinStreak, false);
                landscapeChipsView.CheckBPBet(currentSeatId, betList[4], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[4], highWinStreak, false);
                if (this.seatId == currentSeatId)
                {
                    landscapeBetView.UpdateBalance(credit);
                    landscapeBetStatusView.ShowSuccessBet();
                }
                landscapeSeatViewManager.UpdateBet(currentSeatId, totalBetList);
                sfxController.PlayPlaceBetBtn();
            }
            if(actionType == 1 || actionType == 3 || actionType == -3 || actionType == -4 )
            {
                landscapeChipsView.UndoBankerBet(currentSeatId, betList[0], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[0], highWinStreak);
                landscapeChipsView.UndoPlayerBet(currentSeatId, betList[1], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[1], highWinStreak);
                landscapeChipsView.UndoTieBet(currentSeatId, betList[2], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[2], highWinStreak);
                landscapeChipsView.UndoPlayerPairBet(currentSeatId, betList[3], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[3], highWinStreak);
                landscapeChipsView.UndoBankerPairBet(currentSeatId, betList[4], this.seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[4], highWinStreak);
                if (this.seatId == currentSeatId)
                {
                    landscapeBetView.UpdateBalance(credit);
                    landscapeBetView.VoidBet(betList);
                    landscapeBetStatusView.ShowFailedBet();
                }
                landscapeSeatViewManager.UpdateBet(currentSeatId, totalBetList);
            }
            landscapeSeatViewManager.UpdateBalance(currentSeatId, credit);

            // The received array itself becomes the stored total, without a copy.
            if(currentSeatId == this.seatId)
            {
                this.totalBetList = totalBetList;
            }
        }

        public void AllowNextBetChecking()
        {
            // Outside an open bet round the next-bet button stays disabled.
            if (allowBet)
            {
                landscapeBetView.EnableNextBet();
            }
        }

        /// <summary>
        /// Both connection loss and a failed reconnect end in the error view with no detail text.
        /// </summary>
        public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState) => landscapeErrorView.Show();

        public void OnReconnecting() => landscapeReconnectView.Show();

        public void OnReconnectFailed()
        {
            landscapeReconnectView.Hide();
            landscapeErrorView.Show();
        }

        public void OnReconnectSuccess()
        {
            // A successful reconnect leaves the table and loads the lobby scene.
            landscapeReconnectView.Hide();
            loadingView.ShowChangeScene();
            SceneManager.LoadScene("SM_TB_Baccarat_Lobby");
        }
        public void ResetIdleCount() => idleCount = 0;
        public void OnReceiveTableList(List<Baccarat_LobbyTableData> lobbyTableDataList) => landscapeMoreTableView.InitTableList(lobbyTableDataList);
        public void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData) => landscapeMoreTableView.OnReceiveTableUpdate(lobbyTableData);
        public void OnRequestJoinTable() => loadingView.ShowChangeScene();
        public void OnReceiveMyBet(int[] betList, int actionType, int[] totalBetList)
        {
            // Unlike OnReceivePlayerBet, this skips the seat -1 check, passes true as the last
            // chip flag, bounces the seat, and handles undo types 1, 3 and -3.
            idleCount = 0;
            bool highWinStreak = landscapeSeatViewManager.CheckWinStreak(seatId);
            if (actionType == 0 || actionType == 2)
            {
                landscapeChipsView.CheckBankerBet(seatId, betList[0], true, topWinSeat == seatId, totalBetList[0], highWinStreak, true);
                landscapeChipsView.CheckPlayerBet(seatId, betList[1], true, topWinSeat == seatId, totalBetList[1], highWinStreak, true);
                landscapeChipsView.CheckTieBet(seatId, betList[2], true, topWinSeat == seatId, totalBetList[2], highWinStreak, true);
                landscapeChipsView.CheckPPBet(seatId, betList[3], true, topWinSeat == seatId, totalBetList[3], highWinStreak, true);
                landscapeChipsView.CheckBPBet(seatId, betList[4], true, topWinSeat == seatId, totalBetList[4], highWinStreak, true);
                landscapeSeatViewManager.UpdateBet(seatId, totalBetList);
                sfxController.PlayPlaceBetBtn();
                landscapeSeatViewManager.JumpingBetting(seatId);
            }
            if (actionType == 1 || actionType == 3 || actionType == -3)
            {
                landscapeChipsView.UndoBankerBet(seatId, betList[0], true, topWinSeat == seatId, totalBetList[0], highWinStreak);
                landscapeChipsView.UndoPlayerBet(seatId, betList[1], true, topWinSeat == seatId, totalBetList[1], highWinStreak);
                landscapeChipsView.UndoTieBet(seatId, betList[2], true, topWinSeat == seatId, totalBetList[2], highWinStreak);
                landscapeChipsView.UndoPlayerPairBet(seatId, betList[3], true, topWinSeat == seatId, totalBetList[3], highWinStreak);
                landscapeChipsView.UndoBankerPairBet(seatId, betList[4], true, topWinSeat == seatId, totalBetList[4], highWinStreak);
                landscapeSeatViewManager.UpdateBet(seatId, totalBetList);
            }
            this.totalBetList = totalBetList;
        }
    }
}
