// Shared part of missing project classes (a base written with them, not in the code): one player's seat display (name, balance, bets, avatar, win streak), shared by the table seats and the bottom seat.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// A seat shows its player while active. Bets are the running totals per area (banker,
    /// player, tie, player pair, banker pair). A win streak of 3 or more rounds counts as a high
    /// win streak.
    /// </summary>
    public abstract class Baccarat_SeatBase : MonoBehaviour
    {
        /// <summary>
        /// CheckWinStreak compares with &gt;=, so the streak mark already shows on the third
        /// straight win; the landscape seats re-check it after every round.
        /// </summary>
        public const int HIGH_WIN_STREAK = 3;

        [SerializeField] protected GameObject seatContent;
        [SerializeField] protected GameObject emptyContent;
        [SerializeField] protected Text nameText;
        [SerializeField] protected Text balanceText;
        [SerializeField] protected Text betText;
        [SerializeField] protected RawImage avatarImage;
        [SerializeField] protected GameObject winStreakMark;
        [SerializeField] protected GameObject betStatusMark;

        public int playerId;
        public bool occupied;
        public bool isMe;
        public string userName = string.Empty;
        public string nickname = string.Empty;
        public string message = string.Empty;
        public string currency = string.Empty;
        public string displayId = string.Empty;
        public string joinDate = string.Empty;
        public double credit;
        /// <summary>
        /// One slot per area, in the summary's order. UpdateBet writes into this array and never
        /// resizes it. DeactiveSeat and ResetBetStatus replace it with a new five-slot array, so
        /// the length stays five.
        /// </summary>
        public int[] bets = new int[5];
        public int winStreak;
        public int biggestWin;
        public int biggestWinStreak;
        public float biggestWinRate;

        /// <summary>
        /// Holds the link of the latest request. Fill uses it to start a download only when the
        /// link changes, and LoadAvatar uses it to drop a reply for a link that has since been
        /// replaced.
        /// </summary>
        private string avatarLink = string.Empty;
        private Texture avatarTexture;

        /// <summary>
        /// Called by the subclasses' seat setup. occupied is set before the streak mark is checked,
        /// because CheckWinStreak returns false for an unoccupied seat. Credit goes through
        /// UpdateBalance, so the field and its text always match.
        /// </summary>
        protected void Fill(int playerId, string userName, double credit, string avatarLink, string nickname, string message, bool isMe, int biggestWin, int biggestWinStreak, float biggestWinRate, int winStreak, string joinDate, string currency, string displayId)
        {
            this.playerId = playerId;
            this.userName = userName;
            this.nickname = nickname;
            this.message = message;
            this.isMe = isMe;
            this.biggestWin = biggestWin;
            this.biggestWinStreak = biggestWinStreak;
            this.biggestWinRate = biggestWinRate;
            this.winStreak = winStreak;
            this.joinDate = joinDate;
            this.currency = currency;
            this.displayId = displayId;
            occupied = true;
            seatContent.SetActive(true);
            emptyContent.SetActive(false);
            // A null or empty nickname falls back to userName.
            nameText.text = string.IsNullOrEmpty(nickname) ? userName : nickname;
            UpdateBalance(credit);
            winStreakMark.SetActive(CheckWinStreak());
            if (avatarLink != this.avatarLink)
            {
                this.avatarLink = avatarLink;
                // The old texture is dropped at once, so ReturnAvatar returns null while the new
                // picture loads. When the link is empty, or the object is inactive (a coroutine
                // can't start there), no load starts and the texture stays null.
                avatarTexture = null;
                if (!string.IsNullOrEmpty(avatarLink) && gameObject.activeInHierarchy)
                {
                    StartCoroutine(LoadAvatar(avatarLink));
                }
            }
        }

        /// <summary>
        /// Clears the identity, streak and bets, then swaps to the empty content. avatarLink and
        /// avatarTexture are kept, so a later Fill with the same link shows the picture again
        /// without a new download.
        /// </summary>
        public void DeactiveSeat()
        {
            occupied = false;
            isMe = false;
            playerId = 0;
            userName = string.Empty;
            winStreak = 0;
            bets = new int[5];
            seatContent.SetActive(false);
            emptyContent.SetActive(true);
            winStreakMark.SetActive(false);
            betStatusMark.SetActive(false);
        }

        public void UpdateBalance(double credit)
        {
            this.credit = credit;
            balanceText.text = AmtDisplayCalculation.CheckAmount(credit);
        }

        /// <summary>
        /// Copies value slot by slot. Missing slots (null or a shorter array) become 0, and extra
        /// slots are ignored. Example: {100, 0, 50} leaves bets {100, 0, 50, 0, 0}, shows 150 and
        /// turns the bet mark on; all zeros hides the mark.
        /// </summary>
        public void UpdateBet(int[] value)
        {
            int total = 0;
            for (int i = 0; i < bets.Length; i++)
            {
                bets[i] = value != null && i < value.Length ? value[i] : 0;
                total += bets[i];
            }
            betText.text = AmtDisplayCalculation.CheckAmount(total);
            betStatusMark.SetActive(total > 0);
        }

        public virtual void ResetBetStatus()
        {
            // After a reset the bet text is empty rather than 0, unlike UpdateBet with all-zero
            // bets.
            bets = new int[5];
            betText.text = string.Empty;
            betStatusMark.SetActive(false);
        }

        public bool CheckWinStreak()
        {
            return occupied && winStreak >= HIGH_WIN_STREAK;
        }

        public Texture ReturnAvatar()
        {
            return avatarTexture;
        }

        /// <summary>
        /// Started by Fill. The url == avatarLink check drops a download that finishes after a
        /// newer Fill changed the link, so an old picture can't replace the current one. A failed
        /// request leaves the texture null.
        /// </summary>
        private IEnumerator LoadAvatar(string url)
        {
            using (WWW www = new WWW(url))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error) && url == avatarLink)
                {
                    avatarTexture = www.texture;
                    avatarImage.texture = avatarTexture;
                }
            }
        }
    }
}
