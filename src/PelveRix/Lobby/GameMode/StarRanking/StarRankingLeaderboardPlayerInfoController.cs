/*
 * Fills one leaderboard row with a player's rank, name and score. Initialize must run first: it
 * caches the row's CanvasGroup and its children by path, makes the three reward icons fully
 * transparent and makes the background opaque. UpdateData animates the change. After an optional
 * delay it flips the row edge-on and writes the new rank, name and score while the row is hidden,
 * then flips it back. A rank of three or lower is drawn with medal images, and any higher rank
 * uses the text label. Hide stops any running flip and leaves the row turned edge-on.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using WelroRio;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankingLeaderboardPlayerInfoController : MonoBehaviour
    {
        /// <summary>
        /// Divisor set in the Inspector. UpdatePlayerName divides the name label's width by it.
        /// </summary>
        [SerializeField]
        private int nameLength = 2;

        private CanvasGroup cgThisCanvasGroup;

        private Text txtRank;
        private Text txtName;
        private Text txtScore;
        private Text txtRewards;

        private Image imgBg;
        private Image imgRewardsOrange;
        private Image imgRewardsPurple;
        private Image imgRewardsGreen;

        /// <summary>
        /// Renderers of the first, second and third place medal images. Only their alpha is
        /// changed, so the medal objects stay active.
        /// </summary>
        private CanvasRenderer crFirst, crSecond, crThird;

        public void Initialize()
        {
            cgThisCanvasGroup = GetComponent<CanvasGroup>();
            if (transform.Find("parent-details/txtName"))
            {
                txtName = transform.Find("parent-details/txtName").GetComponent<Text>();
            }
            if (transform.Find("parent-details/txtAmount"))
            {
                txtScore = transform.Find("parent-details/txtAmount").GetComponent<Text>();
            }
            if (transform.Find("parent-rewards/txtAmountRewards"))
            {
                txtRewards = transform.Find("parent-rewards/txtAmountRewards").GetComponent<Text>();
            }
            if (transform.Find("imgBackground"))
            {
                imgBg = transform.Find("imgBackground").GetComponent<Image>();
            }
            if (transform.Find("parent-rewards/imgOrange"))
            {
                imgRewardsOrange = transform.Find("parent-rewards/imgOrange").GetComponent<Image>();
                // A colour with zero alpha hides the icon but leaves its GameObject active. The
                // same is done for the purple and green icons.
                imgRewardsOrange.color = new Color(0f, 0f, 0f, 0f);
            }
            if (transform.Find("parent-rewards/imgPurple"))
            {
                imgRewardsPurple = transform.Find("parent-rewards/imgPurple").GetComponent<Image>();
                imgRewardsPurple.color = new Color(0f, 0f, 0f, 0f);
            }
            if (transform.Find("parent-rewards/imgGreen"))
            {
                imgRewardsGreen = transform.Find("parent-rewards/imgGreen").GetComponent<Image>();
                imgRewardsGreen.color = new Color(0f, 0f, 0f, 0f);
            }
            if (transform.Find("parent-rank/txtRank"))
            {
                txtRank = transform.Find("parent-rank/txtRank").GetComponent<Text>();
            }
            if (transform.Find("parent-rank/imgFirst"))
            {
                crFirst = transform.Find("parent-rank/imgFirst").GetComponent<CanvasRenderer>();
            }
            if (transform.Find("parent-rank/imgSecond"))
            {
                crSecond = transform.Find("parent-rank/imgSecond").GetComponent<CanvasRenderer>();
            }
            if (transform.Find("parent-rank/imgThird"))
            {
                crThird = transform.Find("parent-rank/imgThird").GetComponent<CanvasRenderer>();
            }
            if (imgBg)
            {
                imgBg.canvasRenderer.SetAlpha(1.0f);
            }
        }

        /// <summary>
        /// The second flip starts only in the first tween's OnComplete, so the text changes while
        /// the row is edge-on. With _delay 0.5 the row is edge-on at 0.7 s, takes the new values
        /// then and is face-on again at 0.9 s. Several rows given increasing delays therefore flip
        /// one after another.
        /// </summary>
        public void UpdateData(StarRankingPlayerData _data, float _delay = 0f)
        {
            LeanTween.rotateX(this.gameObject, -90f, 0.2f).setDelay(_delay).setOnComplete(() =>
            {
                UpdatePlayerRank(_data.PlayerRank);
                UpdatePlayerName(_data.DisplayName);
                UpdatePlayerAmount(_data.WonAmountInteger);
                LeanTween.rotateX(this.gameObject, 0f, 0.2f);
            });
        }

        public void Show()
        {
            cgThisCanvasGroup.alpha = 1f;
        }

        public void Hide()
        {
            cgThisCanvasGroup.alpha = 0f;
            cgThisCanvasGroup.interactable = false;
            cgThisCanvasGroup.blocksRaycasts = false;
            // Cancelling first stops an UpdateData flip that is still running, so its OnComplete
            // cannot fill the row or rotate it back after it has been hidden.
            if (LeanTween.isTweening(this.gameObject))
            {
                LeanTween.cancel(this.gameObject);
            }
            LeanTween.rotateX(this.gameObject, -90f, 0f);
        }

        /// <summary>
        /// Rank 2 sets the second medal's alpha to 1, the other two medals to 0 and the rank text
        /// to 0. Rank 4 sets all medals to 0, shows the text and sets it. A rank of 0 or below also
        /// takes the first branch, which leaves every medal and the text at alpha 0.
        /// </summary>
        public void UpdatePlayerRank(long _rank)
        {
            if (_rank <= 3)
            {
                if (txtRank != null)
                {
                    txtRank.canvasRenderer.SetAlpha(0f);
                }

                if (crFirst != null)
                {
                    crFirst.SetAlpha(_rank == 1 ? 1f : 0f);
                }
                if (crSecond != null)
                {
                    crSecond.SetAlpha(_rank == 2 ? 1f : 0f);
                }
                if (crThird != null)
                {
                    crThird.SetAlpha(_rank == 3 ? 1f : 0f);
                }
            }
            else
            {
                if (crFirst != null)
                {
                    crFirst.SetAlpha(0f);
                }
                if (crSecond != null)
                {
                    crSecond.SetAlpha(0f);
                }
                if (crThird != null)
                {
                    crThird.SetAlpha(0f);
                }

                if (txtRank != null)
                {
                    txtRank.canvasRenderer.SetAlpha(1f);
                    // The text is written only for ranks above 3. In the medal branch it keeps its
                    // old value while hidden.
                    txtRank.text = TournamentHelpers.GetRankingString(_rank);
                }
            }
        }

        /// <summary>
        /// The label gets the name exactly as passed in.
        /// </summary>
        public void UpdatePlayerName(string _name)
        {
            if (txtName != null)
            {
                int _textLengthLimit = (int)(txtName.rectTransform.rect.width / nameLength);
                txtName.text = _name;
            }
        }

        public void UpdatePlayerAmount(long _winAmount)
        {
            if (txtScore != null)
            {
                // The long is cast to ulong and passed with a digit-grouping pattern to
                // TournamentHelpers.ConvertToFormat.
                txtScore.text = TournamentHelpers.ConvertToFormat((ulong)_winAmount, "#,###,###,##0");
            }
        }

        public void UpdateRewardAmount(int _winAmount, int rewardType)
        {

        }

        /// <summary>
        /// This repeats what Initialize did to the three reward icons. It has no null checks, so
        /// all three icons must have been found.
        /// </summary>
        public void ResetRewardsImg()
        {
            imgRewardsGreen.color = new Color(0f, 0f, 0f, 0f);
            imgRewardsOrange.color = new Color(0f, 0f, 0f, 0f);
            imgRewardsPurple.color = new Color(0f, 0f, 0f, 0f);
        }

        /// <summary>
        /// The background is hidden through its renderer's alpha, and only Initialize sets that
        /// alpha back to 1.
        /// </summary>
        public void DisableBaseImage()
        {
            if (imgBg)
            {
                imgBg.canvasRenderer.SetAlpha(0f);
            }
        }
    }
}
