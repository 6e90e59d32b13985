// Project class (was missing): one of the eight table seats of the landscape view.
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_SeatView : Baccarat_SeatBase
    {
        public int seatId;

        [SerializeField] private GameObject highWinMark;
        [SerializeField] private GameObject winContent;
        [SerializeField] private Text winText;
        [SerializeField] private Animator seatAnimator;

        public bool IsTop { get; private set; }
        public int LastPayout { get; private set; }

        /// <summary>
        /// Fill runs first and sets the shared seat state. The top flag and its mark are applied
        /// after it, since Fill does not touch them.
        /// </summary>
        public void ActiveSeat(int playerId, string userName, double credit, string avatarLink, string nickname, string message, bool isMe, bool isTop, int biggestWin, int biggestWinStreak, float biggestWinRate, int winStreak, string joinDate, string currency, string displayId)
        {
            Fill(playerId, userName, credit, avatarLink, nickname, message, isMe, biggestWin, biggestWinStreak, biggestWinRate, winStreak, joinDate, currency, displayId);
            IsTop = isTop;
            highWinMark.SetActive(isTop);
        }

        /// <summary>
        /// Shows the seat's payout of the round; a seat that bet and won nothing shows its loss.
        /// </summary>
        public void ShowWin(Baccarat_GamePlayerResultData result, System.Collections.Generic.List<int> resultType, bool[] win, bool isTop)
        {
            LastPayout = result.totalPayout;
            IsTop = isTop;
            highWinMark.SetActive(isTop);
            UpdateBalance(result.gameBalance);
            winContent.SetActive(true);
            // A payout above zero shows with a plus sign. Otherwise the net result is shown as
            // CheckAmount formats it; for example, payout 0 with totalWinLose -200 shows the 200
            // loss.
            winText.text = result.totalPayout > 0 ? "+" + AmtDisplayCalculation.CheckAmount(result.totalPayout) : AmtDisplayCalculation.CheckAmount(result.totalWinLose);
            // The streak grows on a net win and resets on a net loss. It stays as it is when
            // totalWinLose is 0.
            if (result.totalWinLose > 0)
            {
                winStreak++;
            }
            else if (result.totalWinLose < 0)
            {
                winStreak = 0;
            }
            // Checked after the streak changes, so the mark lights in the same round as the third
            // straight win.
            winStreakMark.SetActive(CheckWinStreak());
        }

        public void ShowHighWin()
        {
            IsTop = true;
            highWinMark.SetActive(true);
        }

        public void HideHighWin()
        {
            IsTop = false;
            highWinMark.SetActive(false);
        }

        /// <summary>
        /// The little jump of a seat that just bet.
        /// </summary>
        public void JumpBetting()
        {
            // The string must match a state name in the seat's Animator controller.
            seatAnimator.Play("JumpBetting");
        }

        /// <summary>
        /// Also hides the round's win text, so the next round starts with no bet and no result
        /// shown.
        /// </summary>
        public override void ResetBetStatus()
        {
            base.ResetBetStatus();
            winContent.SetActive(false);
        }
    }
}
