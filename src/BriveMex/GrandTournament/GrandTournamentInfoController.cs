/*
 * Shows the tournament info popup with a panel chosen by app key and current locale. ShowPopup
 * picks the locale index and enables that panel from the Belsavio array when the app key is
 * Belsavio, or from the Calmebex array otherwise. It then shows the top panel and puts the brand
 * name into the chosen panel's reward text. HidePopup disables every panel in both arrays, scrolls
 * back to the top and hides the top panel. Init must supply the scene controller before the back
 * button or Close is used.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.GrandTournament
{
    public class GrandTournamentInfoController : PopupPanelBehaviour
    {

        [Space(5)]
        [Header("UI info references")]
        [SerializeField]
        private ScrollRect parentScrollRect;
        [SerializeField]
        private CanvasGroup[] cgInfoParentCalmebex;
        [SerializeField]
        private CanvasGroup[] cgInfoParentBelsavio;
        [SerializeField]
        private Button btnBackLanding;
        [SerializeField]
        private CanvasGroup topPanel;

        private GrandTournamentController mTournamentController;

        /// <summary>
        /// Set in ShowPopup and read again by UpdateBrandSpecifiedText, which therefore must run
        /// after it.
        /// </summary>
        private int currentLocaleId;

        /// <summary>
        /// Name of the child text object looked up under each info panel.
        /// </summary>
        private const string brandSpecifiedTextPath = "txtReward";

        protected override void Start()
        {
            base.Start();

            // The back button is optional; without one, no listener is added.
            if (btnBackLanding != null)
                btnBackLanding.onClick.AddListener(OnBackLanding);

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void ShowPopup()
        {
            base.ShowPopup();
            currentLocaleId = GrandTournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;
            // Locale ids with no panel fall back to panel 0. Both arrays use the same index, so
            // the Belsavio array must be at least as long as the Calmebex one.
            if (currentLocaleId >= cgInfoParentCalmebex.Length)
            {
                currentLocaleId = 0;
            }

            // Null array entries are skipped, so a locale slot without a panel shows only the top
            // panel.
            if (Configuration.CurrentAppKey != AppKey._belsavio && cgInfoParentCalmebex[currentLocaleId] != null)
            {
                cgInfoParentCalmebex[currentLocaleId].EnableCanvasGroup(true, true);
            }
            if (Configuration.CurrentAppKey == AppKey._belsavio && cgInfoParentBelsavio[currentLocaleId] != null)
            {
                cgInfoParentBelsavio[currentLocaleId].EnableCanvasGroup(true, true);
            }
            topPanel.EnableCanvasGroup(true, false);

            UpdateBrandSpecifiedText();
        }

        public override void HidePopup()
        {
            base.HidePopup();
            // Hides every panel, not just the one shown, so a locale change between openings
            // leaves no stale panel visible.
            for (int i = 0; i < cgInfoParentCalmebex.Length; i++)
            {
                cgInfoParentCalmebex[i].EnableCanvasGroup(false, true);
            }

            for (int i = 0; i < cgInfoParentBelsavio.Length; i++)
            {
                cgInfoParentBelsavio[i].EnableCanvasGroup(false, true);
            }

            parentScrollRect.ScrollToTop();
            topPanel.EnableCanvasGroup(false, false);
        }

        public void Init(GrandTournamentController _sceneController)
        {
            mTournamentController = _sceneController;
        }

        void OnBackLanding()
        {
            mTournamentController.DoEnterLanding();
        }

        public void Close()
        {
            mTournamentController.ShowPreviousPopup();
        }

        /// <summary>
        /// The text's current content is used as the format string, with {0} replaced by the brand
        /// name, so "Play at {0}" becomes "Play at " plus the brand. The result is written back
        /// into the same text, so later calls find no placeholder and leave the text as it is.
        /// </summary>
        void UpdateBrandSpecifiedText()
        {
            TextMeshProUGUI brandSpecifiedText = cgInfoParentCalmebex[currentLocaleId].transform.Find(brandSpecifiedTextPath).GetComponent<TextMeshProUGUI>();
            if (Configuration.CurrentAppKey == AppKey._belsavio)
            {
                brandSpecifiedText = cgInfoParentBelsavio[currentLocaleId].transform.Find(brandSpecifiedTextPath).GetComponent<TextMeshProUGUI>();
            }
            else
            {
                brandSpecifiedText = cgInfoParentCalmebex[currentLocaleId].transform.Find(brandSpecifiedTextPath).GetComponent<TextMeshProUGUI>();
            }

            string key = brandSpecifiedText.text;
            string value = Configuration.CurrentBrandNameString;

            string updatedText = string.Format(key, value);

            brandSpecifiedText.text = updatedText;
        }
    }

}
