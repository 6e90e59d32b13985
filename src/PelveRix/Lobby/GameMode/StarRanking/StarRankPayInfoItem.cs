/*
 * Shows a prize row of up to three coloured ball counts (gold, purple, green). Init must run
 * first: it caches the row's CanvasGroup and the Image and Text of each ball, found by child path.
 * UpdateBallStatus reads the first three array entries in that fixed order, hides any ball whose
 * count is zero and labels the others. Hide makes the row invisible and non-interactive, stops any
 * LeanTween on it and turns it edge-on; Show only brings the alpha back.
 */
using UnityEngine;
using BriveMex;
using WelroRio;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    using UnityEngine.UI;

    public class StarRankPayInfoItem : MonoBehaviour
    {
        /// <summary>
        /// Each ball keeps its Image, whose GameObject is toggled, its "txtBallAmount" label and
        /// the last count it was given; all stay null until Init finds the matching child.
        /// </summary>
        private Image ballGold = null;
        private Text txtGold = null;
        private int amtGold = 0;
        private Image ballPurple = null;
        private Text txtPurple = null;
        private int amtPurple = 0;
        private Image ballGreen = null;
        private Text txtGreen = null;
        private int amtGreen = 0;

        private CanvasGroup cgThisCanvasGroup;

        void Start()
        {

        }
        /// <summary>
        /// Each lookup is guarded, so a missing child leaves its field null instead of throwing
        /// here.
        /// </summary>
        public void Init()
        {
            cgThisCanvasGroup = GetComponent<CanvasGroup>();
            if (transform.Find("goldBall"))
            {
                ballGold = transform.Find("goldBall").GetComponent<Image>();
            }
            if (transform.Find("goldBall/txtBallAmount"))
            {
                txtGold = transform.Find("goldBall/txtBallAmount").GetComponent<Text>();
            }
            if (transform.Find("purpleBall"))
            {
                ballPurple = transform.Find("purpleBall").GetComponent<Image>();
            }
            if (transform.Find("purpleBall/txtBallAmount"))
            {
                txtPurple = transform.Find("purpleBall/txtBallAmount").GetComponent<Text>();
            }
            if (transform.Find("greenBall"))
            {
                ballGreen = transform.Find("greenBall").GetComponent<Image>();
            }
            if (transform.Find("greenBall/txtBallAmount"))
            {
                txtGreen = transform.Find("greenBall/txtBallAmount").GetComponent<Text>();
            }
        }

        /// <summary>
        /// The array needs at least three entries, as gold, purple and green. The ball Images and
        /// the label of any non-zero count must have been found by Init, because nothing here
        /// checks for null.
        /// </summary>
        public void UpdateBallStatus(int[] rewardsArr)
        {
            amtGold = rewardsArr[0];
            amtPurple = rewardsArr[1];
            amtGreen = rewardsArr[2];

            // A count of zero hides the whole ball, label included, so no "x0" is ever shown.
            if (amtGold == 0)
            {
                ballGold.gameObject.SetActive(false);
            }
            else
            {
                ballGold.gameObject.SetActive(true);
                // The label is "x" followed by the count, so a gold count of 5 shows "x5".
                txtGold.text = string.Format("{0}{1}", "x", amtGold);
            }
            if (amtPurple == 0)
            {
                ballPurple.gameObject.SetActive(false);
            }
            else
            {
                ballPurple.gameObject.SetActive(true);
                txtPurple.text = string.Format("{0}{1}", "x", amtPurple);
            }
            if (amtGreen == 0)
            {
                ballGreen.gameObject.SetActive(false);
            }
            else
            {
                ballGreen.gameObject.SetActive(true);
                txtGreen.text = string.Format("{0}{1}", "x", amtGreen);
            }
        }

        public void Show()
        {
            cgThisCanvasGroup.alpha = 1f;
        }

        /// <summary>
        /// Show sets alpha back to 1 but leaves interactable, blocksRaycasts and this X rotation of
        /// -90 as Hide left them.
        /// </summary>
        public void Hide()
        {
            cgThisCanvasGroup.alpha = 0f;
            cgThisCanvasGroup.interactable = false;
            cgThisCanvasGroup.blocksRaycasts = false;
            if (LeanTween.isTweening(this.gameObject))
            {
                LeanTween.cancel(this.gameObject);
            }
            // A rotateX with zero duration snaps the row edge-on at once, which keeps it unseen
            // until some other tween turns it back.
            LeanTween.rotateX(this.gameObject, -90f, 0f);
        }
    }
}
