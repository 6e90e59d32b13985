/*
 * Receives game-server callbacks for a portrait baccarat table and passes each one to the view
 * components. It keeps table state between messages: the local player id, that player's seat, the
 * top winner's seat, a seat-to-username map and the latest credit. OnReceiveShowHand stores the
 * round results and raises the result flag. While that flag is set, credit updates are held back
 * until ShowWinLose applies the payouts and clears it. Bet messages draw chips for every seat, but
 * balances and bet totals change only for the local seat. A closed connection or failed reconnect
 * shows the error panel, and a successful reconnect loads the lobby scene.
 */
using System.Collections.Generic;
using UnityEngine;
using RalmeNo.Common.Connection;
using UnityEngine.SceneManagement;

namespace CybeTra.Game
{
    public class Portrait_GameMainView : MonoBehaviour
    {
        [SerializeField] private Portrait_InfoView portraitInfoView;
        [SerializeField] private Portrait_TopView portraitTopView;
        [SerializeField] private Portrait_CardView portraitCardView;
        [SerializeField] private Portrait_BetView portraitBetView;
        [SerializeField] private Portrait_StageInformView portraitStageInformView;
        [SerializeField] private Portrait_ChipsView portraitChipsView;
        [SerializeField] private Portrait_BottomView portraitBottomView;
        [SerializeField] private Landscape_SeatViewManager portraitSeatViewManager;
        [SerializeField] private Portrait_SeatEmojiManager portraitSeatEmojiManager;
        [SerializeField] private Portrait_WinRateView portraitWinRateView;
        [SerializeField] private Portrait_TimerView portraitTimerView;
        [SerializeField] private Portrait_CutCardView portraitCutCardView;
        [SerializeField] private Portrait_ShuffleCardView portraitShuffleCardView;
        [SerializeField] private Portrait_ScoreBoardView portraitScoreBoardView;
        [SerializeField] private Portrait_ErrorView portraitErrorView;
        [SerializeField] private Portrait_ReconnectView portraitReconnectView;
        [SerializeField] private Portrait_WinHistoryView portraitWinHistoryView;
        [SerializeField] private LoadingView loadingView;

        /// <summary>
        /// Set by casting the connection's long id to int. The sit and reset handlers compare
        /// against it to find the local player's seat.
        /// </summary>
        private int playerId;
        /// <summary>
        /// This stays 0 until a sit or reset message for the local player arrives. Every "is this
        /// the local seat" check compares against it.
        /// </summary>
        private int seatId;
        /// <summary>
        /// Updated only when the reported top seat is non-zero and its rate is positive, otherwise
        /// the previous value is kept.
        /// </summary>
        private int topWinSeat;
        private Baccarat_HistoryData cardHistory;
        /// <summary>
        /// ShowWinLose indexes this map directly, so every seat in the result data must already
        /// have been added by init, sit or reset.
        /// </summary>
        private Dictionary<int, string> playerDic = new Dictionary<int, string>();
        private List<Baccarat_GamePlayerResultData> playerResultData;

        /// <summary>
        /// True from OnReceiveShowHand until ShowWinLose or a new game or reset. While it is true,
        /// OnPlayerCreditUpdate stores credit without displaying it, so the shown balance keeps its
        /// pre-payout value.
        /// </summary>
        private bool result;
        /// <summary>
        /// The latest known credit. OnReceiveTableInitData displays this stored value, not a value
        /// taken from the table data.
        /// </summary>
        private double credit;

        public void OnReceiveSystemConnected(long id, string username, double credit)
        {
            playerId = (int)id;
            portraitTopView.InsertInfo(username, credit);
        }

        public void OnReceiveTableInitData(Baccarat_GameTableData tableData)
        {
            // The map is rebuilt from scratch, so seats from an earlier table do not carry over.
            playerDic = new Dictionary<int, string>();
            portraitInfoView.InitTableInfo(tableData._minBet, tableData._maxBet);
            portraitCardView.InitCardCount(tableData._remainingCard);
            portraitScoreBoardView.InsertScoreBoard(tableData._historyData);
            portraitBetView.HideBetContent();
            portraitStageInformView.ShowWaiting();
            
            // Chips are cleared here and redrawn from the player data in the loop below.
            portraitChipsView.InstantResetChip();
            
            // Round id 1 with delay left resumes the betting phase at the remaining countdown.
            // Round id 1 with a delay of 0 leaves the waiting banner and the hidden bet panel as
            // set above.
            if (tableData._currentRoundId == 1 && tableData._currentDelay > 0)
            {
                portraitTimerView.StartTimer(tableData._currentDelay);
                portraitStageInformView.ShowPlaceBet();
                portraitStageInformView.HideWaiting();
                portraitBetView.ShowBetContent();
            }

            if(tableData._currentRoundId == 2)
            {
                portraitBetView.HideBetContent();
            }

            // The top winner is shown only in round 0. A zero seat skips it entirely, and a rate
            // of 0 or less shows the winner but leaves topWinSeat unchanged.
            if (tableData._currentRoundId == 0 && tableData._topWinSeat != 0)
            {
                portraitWinRateView.ShowWinRate(tableData._topWinName, tableData._topWinRate, tableData._topWinAvatar);
                if (tableData._topWinRate > 0)
                {
                    topWinSeat = tableData._topWinSeat;
                }
            }
            portraitBottomView.ResetBetValue();
            foreach (var item in tableData._playerDataList)
            {
                // In round 2 no chips are redrawn. Otherwise, betList indexes 0 to 4 feed the
                // banker, player, tie, PP and BP checks, and each amount is passed as both the bet
                // and the total.
                if(tableData._currentRoundId != 2)
                {
                    portraitChipsView.CheckBankerBet(item._seatId, item._betList[0], seatId == item._seatId, topWinSeat == item._seatId, item._betList[0]);
                    portraitChipsView.CheckPlayerBet(item._seatId, item._betList[1], seatId == item._seatId, topWinSeat == item._seatId, item._betList[1]);
                    portraitChipsView.CheckTieBet(item._seatId, item._betList[2], seatId == item._seatId, topWinSeat == item._seatId, item._betList[2]);
                    portraitChipsView.CheckPPBet(item._seatId, item._betList[3], seatId == item._seatId, topWinSeat == item._seatId, item._betList[3]);
                    portraitChipsView.CheckBPBet(item._seatId, item._betList[4], seatId == item._seatId, topWinSeat == item._seatId, item._betList[4]);
                }
                
                // This matches only if a sit or reset message set seatId before the init data
                // arrived. The balance shown is the stored credit.
                if (item._seatId == seatId)
                {
                    portraitTopView.UpdateBalance(credit);
                    portraitBetView.UpdateBalance(credit);
                    // The bottom view was reset above, so it ends up holding this seat's bet
                    // amounts in list order.
                    for (int j = 0; j < item._betList.Length; j ++)
                    {
                        portraitBottomView.AddBetInfo(item._betList[j]);
                    }
                }
                if (!playerDic.ContainsKey(item._seatId))
                {
                    playerDic.Add(item._seatId, item._userName);
                }
                else
                {
                    playerDic[item._seatId] = item._userName;
                }
            }
        }

        public void OnReceiveTablePlayerSit(Baccarat_GamePlayerData playerData)
        {
            // The local player is found by id, and its seat is recorded here, so later bet and
            // result messages can be matched to it.
            if (playerData._playerId == playerId)
            {
                portraitBetView.UpdateBalance(playerData._credit);
                seatId = playerData._seatId;
            }

            if (!playerDic.ContainsKey(playerData._seatId))
            {
                playerDic.Add(playerData._seatId, playerData._userName);
            }
            else
            {
                playerDic[playerData._seatId] = playerData._userName;
            }
        }

        public void OnReceiveTableReset(List<Baccarat_GamePlayerData> playerDataList, string topWinName, int topWinSeat, float topWinRate, string topWinAvatar)
        {
            // Clearing the flag lets credit updates display again even if ShowWinLose never ran
            // for the last round.
            result = false;
            portraitCardView.ResetCards();
            portraitBottomView.ResetBetValue();
            foreach (Baccarat_GamePlayerData playerData in playerDataList)
            {
                if (playerData._playerId == playerId)
                {
                    seatId = playerData._seatId;
                    portraitBetView.UpdateBalance(playerData._credit);
                    portraitTopView.UpdateBalance(playerData._credit);
                }
                if (!playerDic.ContainsKey(playerData._seatId))
                {
                    playerDic.Add(playerData._seatId, playerData._userName);
                }
                else
                {
                    playerDic[playerData._seatId] = playerData._userName;
                }
            }

            if (topWinSeat != 0)
            {
                portraitWinRateView.ShowWinRate(topWinName, topWinRate, topWinAvatar);
                if(topWinRate > 0)
                {
                    // The parameter has the same name as the field, so this. is needed to write
                    // the field.
                    this.topWinSeat = topWinSeat;
                }
            }
        }

        public void OnReceiveNewGame(bool changeCard, int remainingCard, string roundName, string cutCardValue, int shuffleValue)
        {
            // The flag is cleared again here, so held-back credit updates resume at the start of
            // every round.
            result = false;
            portraitCardView.InitCardCount(remainingCard);
            portraitInfoView.InitRoundName(roundName);
            portraitStageInformView.ShowWaiting();
            portraitChipsView.InstantResetChip();

            // On a card change, the count set above is overwritten with 416. The cut card view
            // keeps remainingCard, so for remainingCard 350 the display shows 416 until
            // Portrait_CutCardView.ShowCurrentCardValue puts 350 back.
            if (changeCard)
            {
                portraitCardView.InitCardCount(416);
                portraitCutCardView.GenerateCutValue(cutCardValue, remainingCard);
                portraitShuffleCardView.ShowShuffleDeck();
                portraitScoreBoardView.ResetScoreBoard();
            }
        }

        public void OnReceiveEndGame()
        {
            portraitTimerView.StopTimer();
            portraitBetView.HideBetContent();
            portraitStageInformView.ShowNoMoreBet();
        }

        public void OnReceiveBetRound(int timeDuration, string roundName)
        {
            // The timer starts from the duration the server sends, not from any stored value.
            portraitTimerView.StartTimer(timeDuration);
            portraitBetView.ShowBetContent();
            portraitStageInformView.ShowPlaceBet();
            portraitStageInformView.HideWaiting();

            portraitInfoView.InitRoundName(roundName);
        }

        public void OnReceiveShowHand(Baccarat_ShowHandData showHandData, List<Baccarat_GamePlayerResultData> playerResultData, Baccarat_HistoryData cardHistory, List<int> highestBanker, List<int> highestPlayer)
        {
            // Set before anything else, so a credit update arriving after this point is stored but
            // not shown.
            result = true;
            portraitTimerView.StopTimer();
            portraitBetView.HideBetContent();
            portraitStageInformView.Reset();
            // For each side, an empty seat list is passed as a true flag, along with the avatars
            // the seat manager returns for that list.
            portraitCardView.InsertCards(showHandData.playerCardList, showHandData.bankerCardList, showHandData.resultType, highestBanker.Count == 0, highestPlayer.Count == 0, portraitSeatViewManager.ReturnAvatar(highestBanker), portraitSeatViewManager.ReturnAvatar(highestPlayer));
            // The results are only stored here, and balances change later, when ShowWinLose runs.
            this.playerResultData = playerResultData;
            this.cardHistory = cardHistory;
        }

        public void OnReceiveMessage(string message)
        {
            portraitSeatEmojiManager.ReceiveMessage(message, seatId);
        }

        /// <summary>
        /// OnReceiveShowHand must run first, because this method iterates playerResultData and
        /// reads cardHistory from it.
        /// </summary>
        public void ShowWinLose()
        {
            foreach (Baccarat_GamePlayerResultData data in playerResultData)
            {
                if (seatId == data.seatId)
                {
                    // The local seat's game balance replaces the stored credit, so the display
                    // calls after the loop show the post-payout figure.
                    credit = data.gameBalance;
                    portraitBottomView.InsertWinInfo(data.totalPayout);
                    portraitBetView.UpdateBalance(data.gameBalance);
                    portraitTopView.UpdateBalance(data.gameBalance);
                }

                // A win-history entry is added for every seat in the results, not only the local
                // one.
                portraitWinHistoryView.AddWinHistory(playerDic[data.seatId], data.totalPayout);
            }
            portraitScoreBoardView.InsertSingleScoreBoard(cardHistory);
            // If the local seat is absent from the results, this shows the credit last stored by
            // OnPlayerCreditUpdate.
            portraitBetView.UpdateBalance(credit);
            portraitTopView.UpdateBalance(credit);
            result = false;
        }

        public void OnPlayerCreditUpdate(double credit)
        {
            // The credit is stored even when it is held back, so ShowWinLose or a later init can
            // display it.
            this.credit = credit;
            if (result)
            {
                return;
            }
            portraitBetView.UpdateBalance(credit);
            portraitTopView.UpdateBalance(credit);
        }

        public void OnReceivePlayerBet(int playerId, int currentSeatId, int[] betList, int actionType, double credit, int[] totalBetList)
        {
            // A seat of -1 is ignored before any array is read.
            if(currentSeatId == -1)
            {
                return;
            }

            // Action types 0 and 2 add chips, and 1, 3 and -3 undo them. Any other value changes
            // nothing.
            if (actionType == 0 || actionType == 2)
            {
                portraitChipsView.CheckBankerBet(currentSeatId, betList[0], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[0]);
                portraitChipsView.CheckPlayerBet(currentSeatId, betList[1], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[1]);
                portraitChipsView.CheckTieBet(currentSeatId, betList[2], seatId == currentSeatId, topWinSeat == currentSeatId , totalBetList[2]);
                portraitChipsView.CheckPPBet(currentSeatId, betList[3], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[3]);
                portraitChipsView.CheckBPBet(currentSeatId, betList[4], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[4]);

                if (seatId == currentSeatId)
                {
                    portraitBetView.UpdateBalance(credit);
                    portraitTopView.UpdateBalance(credit);
                    // The bottom view is rebuilt from totalBetList, so it shows the seat's running
                    // totals. For example, adding 50 to an existing 50 on banker shows 100. The
                    // loop bound is betList.Length, so totalBetList must be at least that long.
                    portraitBottomView.ResetBetValue();

                    for(int i = 0; i < betList.Length; i++)
                    {
                        portraitBottomView.AddBetInfo(totalBetList[i]);
                    }
                }
            }

            if (actionType == 1 || actionType == 3 || actionType == -3)
            {
                portraitChipsView.UndoBankerBet(currentSeatId, betList[0], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[0]);
                portraitChipsView.UndoPlayerBet(currentSeatId, betList[1], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[1]);
                portraitChipsView.UndoTieBet(currentSeatId, betList[2], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[2]);
                portraitChipsView.UndoPlayerPairBet(currentSeatId, betList[3], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[3]);
                portraitChipsView.UndoBankerPairBet(currentSeatId, betList[4], seatId == currentSeatId, topWinSeat == currentSeatId, totalBetList[4]);

                if (seatId == currentSeatId)
                {
                    portraitBetView.UpdateBalance(credit);
                    portraitTopView.UpdateBalance(credit);
                    // On undo, the bottom view is not rebuilt. Each amount in betList is removed
                    // from it individually.
                    for (int i = 0; i < betList.Length; i++)
                    {
                        portraitBottomView.RemoveBetInfo(betList[i]);
                    }
                }
            }
        }

        public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            // The error type and game state are not used. The panel opens without a message line.
            portraitErrorView.Show(string.Empty);
        }

        public void OnReconnecting()
        {
            portraitReconnectView.Show();
        }

        public void OnReconnectFailed()
        {
            portraitReconnectView.Hide();
            portraitErrorView.Show(string.Empty);
        }

        public void OnReconnectSuccess()
        {
            portraitReconnectView.Hide();
            loadingView.ShowChangeScene();
            // Loads the lobby scene by name, and Unity requires that scene to be in the build
            // settings.
            SceneManager.LoadScene("SM_TB_Baccarat_Lobby");
        }
    }
}
