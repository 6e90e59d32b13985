// Project class (was missing): the help / paytable panel of the old slot rooms: pages, open at a page, localized titles, jackpot pay-out rates.
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The help panel slides in over the reels (Show) at a page (Show(page)); its next / previous /
    /// close buttons turn the pages. Texts follow the language (HelpContent, written per room over
    /// the title objects below).
    /// </summary>
    public class HelpManagerV1 : MonoBehaviour, ILanguageManager
    {
        /// <summary>
        /// Set in Awake, found in the scene by GetInstance when not yet set, and cleared in
        /// OnDestroy only when it still points at this object.
        /// </summary>
        private static HelpManagerV1 instance;

        [Header("Pages")]
        public GameObject[] pages = new GameObject[0];
        public GameObject nextButton;
        public GameObject previousButton;
        public GameObject closeButton;
        /// <summary>
        /// Local Y positions that Show tweens the panel to: showPositionY when opening,
        /// hidePositionY when closing.
        /// </summary>
        public float showPositionY = 0f;
        public float hidePositionY = 3.5f;

        [Header("Titles")]
        public GameObject titleWild;
        public GameObject[] titleFreeSpins = new GameObject[0];
        public GameObject titleBonus;
        public GameObject titleWinline;
        public GameObject titleWinlineDescription;
        public GameObject titleTermAndCondition;
        public GameObject titleBonusSpinDescription;
        public GameObject titlePaytableWild;
        public GameObject titlePaytableFreeSpins;
        public GameObject titlePaytableBonus;
        public GameObject titlePaytableTotalBet;
        public GameObject titlePaytableJackpotTitle;
        public GameObject titlePaytableJackpotDescription;
        public GameObject titlePaytableGrand;
        public GameObject titlePaytableMajor;
        public GameObject titlePaytableMinor;
        public GameObject titlePaytableMini;

        [Header("Pay-outs")]
        public GameObject[] paytableAmountTxtObject = new GameObject[0];
        public string[] paytableAmountTxtObjectBanana = new string[0];
        public string[] paytableAmountTxtObjectFrozen = new string[0];
        /// <summary>
        /// Entry i is written to the i-th rate object of all four tiers in HelpContent.
        /// </summary>
        public string[] paytableRateofJackpot = new string[0];
        public GameObject[] grandPayOutRateObject = new GameObject[0];
        public GameObject[] majorPayOutRateObject = new GameObject[0];
        public GameObject[] minorPayOutRateObject = new GameObject[0];
        public GameObject[] miniPayOutRateObject = new GameObject[0];

        /// <summary>
        /// Holds the raw requested page when pages is empty; otherwise it is always a valid index.
        /// </summary>
        protected int currentPage;
        protected bool isShowing;

        public static HelpManagerV1 GetInstance()
        {
            if (instance == null)
            {
                instance = FindObjectOfType<HelpManagerV1>();
            }

            return instance;
        }

        protected virtual void Awake()
        {
            instance = this;
            // Next and previous step relative to currentPage, and ShowPage wraps the result, so
            // previous on page 0 goes to the last page.
            SlotUI.AddClick(nextButton, () => ShowPage(currentPage + 1));
            SlotUI.AddClick(previousButton, () => ShowPage(currentPage - 1));
            // Registering here means ChangeLanguage runs HelpContent whenever the language
            // changes.
            SlotUI.AddClick(closeButton, () => Show(false));
            LanguageManager.Register(this);
        }

        protected virtual void OnDestroy()
        {
            // The check keeps a newer instance from being cleared when an older panel is
            // destroyed.
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Opens the help at a page (a feature explaining itself when it starts).
        /// </summary>
        public void Show(int page, bool isShow = true)
        {
            // The page is switched before the slide starts, so the panel comes in already showing
            // it.
            ShowPage(page);
            Show(isShow);
        }

        /// <summary>
        /// Slides the panel in or out.
        /// </summary>
        public virtual void Show(bool isShow = true)
        {
            isShowing = isShow;
            // A slide still running, for example a close right after an open, is cancelled so the
            // two moves don't fight.
            LeanTween.cancel(gameObject);
            // Takes 0.25 seconds, and easeOutBack overshoots a little before it settles.
            LeanTween.moveLocalY(gameObject, isShow ? showPositionY : hidePositionY, 0.25f).setEase(LeanTweenType.easeOutBack);
            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.inHelp = isShow;
            }
        }

        public bool IsShowing
        {
            get { return isShowing; }
        }

        protected void ShowPage(int page)
        {
            // With no pages, the number is only stored, so next and previous still count up and
            // down.
            if (pages.Length == 0)
            {
                currentPage = page;
                return;
            }

            // C#'s % keeps the dividend's sign, so Length is added before the second %: with 3
            // pages, -1 gives (-1 + 3) % 3 = 2 and 3 gives (0 + 3) % 3 = 0.
            currentPage = (page % pages.Length + pages.Length) % pages.Length;
            for (int i = 0; i < pages.Length; i++)
            {
                if (pages[i] != null)
                {
                    pages[i].SetActive(i == currentPage);
                }
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Goes through the virtual HelpContent, so a room's override gets the language data.
            HelpContent(data);
        }

        /// <summary>
        /// Writes the localized texts; the base sets the jackpot pay-out rates.
        /// </summary>
        public virtual void HelpContent(LanguageData data)
        {
            // The same rate string goes to index i of every tier; for example, with two rates and
            // a grand array of length 1, only grand[0] gets the first rate and the second is
            // skipped for grand.
            for (int i = 0; i < paytableRateofJackpot.Length; i++)
            {
                SetText(grandPayOutRateObject, i, paytableRateofJackpot[i]);
                SetText(majorPayOutRateObject, i, paytableRateofJackpot[i]);
                SetText(minorPayOutRateObject, i, paytableRateofJackpot[i]);
                SetText(miniPayOutRateObject, i, paytableRateofJackpot[i]);
            }
        }

        private static void SetText(GameObject[] targets, int index, string value)
        {
            // A missing array, an index past its end or a null slot leaves nothing written.
            if (targets == null || index >= targets.Length || targets[index] == null)
            {
                return;
            }

            // Only objects with an EasyFontTextMesh get the text; others are left as they are.
            EasyFontTextMesh text = targets[index].GetComponent<EasyFontTextMesh>();
            if (text != null)
            {
                text.Text = value;
            }
        }
    }
}
