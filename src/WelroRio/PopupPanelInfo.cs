/*
 * Shows an information popup whose content is chosen per brand and per locale. Each brand has an
 * array of CanvasGroups indexed by locale id: the _belsavio app key uses cgInfoParentBelsavio and
 * every other key uses cgInfoParentCalmebex. On show, the current locale id picks the group to
 * enable, and the brand name is inserted into its txtReward text. On hide, every group of both
 * brands is disabled and the scroll view is reset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BriveMex;

namespace WelroRio
{
    public class PopupPanelInfo : BasePopupPanelPrototype
    {
        [SerializeField] ScrollRect parentScrollRect = default(ScrollRect);
        [SerializeField] CanvasGroup[] cgInfoParentCalmebex = default(CanvasGroup[]);
        [SerializeField] CanvasGroup[] cgInfoParentBelsavio = default(CanvasGroup[]);

        int currentLocaleId = 0;

        // Local const
        const string brandSpecifiedTextPath = "txtReward";

        protected override void Start()
        {
            base.Start();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        public override void ShowPopup()
        {
            base.ShowPopup();
            // The locale id is read on each show, so a locale change between openings selects the
            // matching group.
            currentLocaleId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;

            /* Special Case */
            UpdateBrandSpecifiedInfo();

            parentScrollRect.ScrollToTop();
        }
        public override void HidePopup()
        {
            base.HidePopup();

            for (int i = 0; i < cgInfoParentCalmebex.Length; i++)
            {
                cgInfoParentCalmebex[i].EnableCanvasGroup(false, true);
            }

            for (int i = 0; i < cgInfoParentBelsavio.Length; i++)
            {
                cgInfoParentBelsavio[i].EnableCanvasGroup(false, true);
            }

            parentScrollRect.ScrollToTop();
        }

        // Custom function
        void UpdateBrandSpecifiedInfo()
        {
            TextMeshProUGUI _txtReward = null;

            switch (Configuration.CurrentAppKey)
            {
                case AppKey._belsavio:
                    // A locale id past the end of the array falls back to 0; for example, id 3
                    // with two groups uses group 0. Negative ids are not clamped.
                    currentLocaleId = currentLocaleId >= cgInfoParentBelsavio.Length ? 0 : currentLocaleId;

                    cgInfoParentBelsavio[currentLocaleId].EnableCanvasGroup(true, true);
                    _txtReward = cgInfoParentBelsavio[currentLocaleId].transform.Find(brandSpecifiedTextPath).GetComponent<TextMeshProUGUI>();
                    break;
                default:
                    currentLocaleId = currentLocaleId >= cgInfoParentCalmebex.Length ? 0 : currentLocaleId;

                    cgInfoParentCalmebex[currentLocaleId].EnableCanvasGroup(true, true);
                    _txtReward = cgInfoParentCalmebex[currentLocaleId].transform.Find(brandSpecifiedTextPath).GetComponent<TextMeshProUGUI>();
                    break;
            }

            // The current text is used as a string.Format pattern, with the brand name as {0};
            // braces that are not valid format items make string.Format throw.
            string originalLocaleStr = _txtReward.text;
            string brandName = Configuration.CurrentBrandNameString;
            string formattedLocaleStr = string.Format(originalLocaleStr, brandName);
            _txtReward.text = formattedLocaleStr;
        }
    }
}
