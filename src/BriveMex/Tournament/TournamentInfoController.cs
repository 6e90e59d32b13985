using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BriveMex.Tournament
{
    /// <summary>
    /// Tournament info controller.
    /// </summary>
    public class TournamentInfoController : PopupPanelBehaviour
    {

        #region public methods

        [Space(5)]
        [Header("UI info references")]

        [SerializeField]
        ScrollRect parentScrollRect;

        /// <summary>
        /// The cg info parent.
        /// </summary>
        [SerializeField]
        CanvasGroup[] cgInfoParentCalmebex;

        [SerializeField]
        CanvasGroup[] cgInfoParentBelsavio;

        [SerializeField]
        Button btnBackLanding;

        [SerializeField]
        CanvasGroup topPanel;

        /// <summary>
        /// reference to tournament controller
        /// </summary>
        TournamentController mTournamentController;

        int currentLocaleId;

        /// <summary>
        /// Start this instance.
        /// </summary>
        protected override void Start()
        {
            // call base start
            base.Start();

            // click events
            if (btnBackLanding != null)
                btnBackLanding.onClick.AddListener(OnBackLanding);
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        protected override void OnDestroy()
        {
            // call base destroy
            base.OnDestroy();
        }


        // PopupPanelBehaviour implementation
        // -----------------------------------------

        /// <summary>
        /// Shows the popup.
        /// </summary>
        public override void ShowPopup()
        {
            base.ShowPopup();

            // The locale id selects which localized info panel is shown, by index into the panel
            // arrays.
            currentLocaleId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;

            // An id beyond the Calmebex array falls back to panel 0. The Belsavio array is indexed
            // with the same id, so it must be at least as long.
            if (currentLocaleId >= cgInfoParentCalmebex.Length)
            {
                currentLocaleId = 0;
            }

            // Null slots are skipped, so a locale with no assigned panel simply shows nothing.
            if (cgInfoParentCalmebex[currentLocaleId] != null)
            {
                cgInfoParentCalmebex[currentLocaleId].EnableCanvasGroup(true, true);
            }

            if (cgInfoParentBelsavio[currentLocaleId] != null)
                        {
                            cgInfoParentBelsavio[currentLocaleId].EnableCanvasGroup(true, true);
                        }

            topPanel.EnableCanvasGroup(true);

            UpdateBrandSpecifiedText();
        }

        /// <summary>
        /// Hides the popup.
        /// </summary>
        public override void HidePopup()
        {
            base.HidePopup();

            // Every panel is hidden regardless of which one was shown, so a locale change between
            // openings leaves no stale panel visible.
            for (int _i = 0; _i < cgInfoParentCalmebex.Length; _i++)
            {
                if (cgInfoParentCalmebex[_i] != null)
                    cgInfoParentCalmebex[_i].EnableCanvasGroup(false, true);
            }

            for (int _i = 0; _i < cgInfoParentBelsavio.Length; _i++)
            {
                if (cgInfoParentBelsavio[_i] != null)
                    cgInfoParentBelsavio[_i].EnableCanvasGroup(false, true);
            }

            parentScrollRect.ScrollToTop();

            topPanel.EnableCanvasGroup(false);
        }

        /// <summary>
        /// Init the specified _sceneController.
        /// </summary>
        /// <param name="_sceneController">Scene controller.</param>
        public void Init(TournamentController _sceneController)
        {
            // set instance
            mTournamentController = _sceneController;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Raises the back landing event.
        /// </summary>
        void OnBackLanding()
        {
            mTournamentController.DoEnterLanding();
        }

        /// <summary>
        /// Close button event listener
        /// </summary>
        void Close()
        {
            mTournamentController.ShowPreviousPopup();
        }

        /// <summary>
        /// Updates the brand specified text according to the current joined brand.
        /// </summary>
        void UpdateBrandSpecifiedText()
        {
            string brandSpecifiedTextPath = "txtReward";

            TextMeshProUGUI brandSpecifiedText;

            // The app key selects which brand's panel set holds the reward text, at the same
            // locale index as the panel that was shown.
            if(Configuration.CurrentAppKey == AppKey._belsavio)
            {
                if (cgInfoParentBelsavio[currentLocaleId] == null)
                    return;
                brandSpecifiedText = cgInfoParentBelsavio[currentLocaleId].transform.Find (brandSpecifiedTextPath).GetComponent <TextMeshProUGUI>();
            }
            else
            {
                if (cgInfoParentCalmebex [currentLocaleId] == null)
                    return;
                brandSpecifiedText = cgInfoParentCalmebex [currentLocaleId].transform.Find (brandSpecifiedTextPath).GetComponent <TextMeshProUGUI>();
            }
            
            string content = brandSpecifiedText.text;
            string brand = Configuration.CurrentBrandNameString;

            // The panel's own text is used as the format string, with {0} replaced by the brand
            // name. Example: "Rewards at {0}" becomes "Rewards at " plus the brand name. Because
            // the result overwrites the text, later openings format the already substituted text.
            string newContent = string.Format (content, brand);
            brandSpecifiedText.text = newContent;
        }

        #endregion
     }
}
