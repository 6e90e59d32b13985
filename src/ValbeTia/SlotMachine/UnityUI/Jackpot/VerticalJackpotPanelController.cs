/*
 * Fills a four-page scrolling jackpot panel with recent winner rows for each category and drives
 * its paging buttons. When the base class asks for population, each category's winner list goes to
 * the rows configured for that category, and unused rows are hidden. Paging goes through SetPage,
 * which clamps the index to pages 0 to 3 and snaps the scroll rect. The scroll rect's PageSetted
 * callback then updates the stored index and which buttons can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;
using OneSDK.Slot;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public class VerticalJackpotPanelController : JackpotPanelController
    {
        /// <summary>
        /// Links a category to the row setters that display its winners, filled in array order.
        /// </summary>
        [System.Serializable]
        public class JackpotWinnersNodeReference
        {
            public JackpotCategory jackpotType;
            public GenericPropertiesSetter[] nodePropertiesSetters;
        }

        [SerializeField]
        private JackpotWinnersNodeReference[] jackpotWinnersNodeReferences;

        [SerializeField]
        private SnappableScrollRect scrollRect;

        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Button previousButton;

        private int pageIndex = 0;

        protected override void Awake()
        {
            base.Awake();

            // Registers with the scroll rect, which reports page indices back through PageSetted.
            scrollRect.SetupCallBacks(PageSetted);
            nextButton.onClick.AddListener(OnNextButtonClicked);
            previousButton.onClick.AddListener(OnPreviousButtonClicked);
        }

        private void Start()
        {
            SetPage(0);
        }

        public void OnNextButtonClicked()
        {
            SetPage(pageIndex + 1);
        }

        public void OnPreviousButtonClicked()
        {
            SetPage(pageIndex - 1);
        }

        /// <summary>
        /// Pages run from 0 to 3. On the first page only Next is usable, on the last only Previous,
        /// and on the others both.
        /// </summary>
        private void PageSetted(int pageIndex)
        {
            if (pageIndex == 0)
            {
                SetButtonInteractable(previousButton, false);
                SetButtonInteractable(nextButton, true);
            }
            else if (pageIndex == 3)
            {
                SetButtonInteractable(previousButton, true);
                SetButtonInteractable(nextButton, false);
            }
            else
            {
                SetButtonInteractable(nextButton, true);
                SetButtonInteractable(previousButton, true);
            }

            this.pageIndex = pageIndex;
        }

        /// <summary>
        /// Clamps before snapping, so Next on page 3 snaps to page 3 again. "TabSwitched" is
        /// reported even then.
        /// </summary>
        private void SetPage(int index)
        {
            pageIndex = index;

            if (pageIndex < 0)
            {
                pageIndex = 0;
            }
            else if (pageIndex > 3)
            {
                pageIndex = 3;
            }

            scrollRect.SnapContentHolderByPosIndex(pageIndex);

            ReportState("TabSwitched");
        }

        private void SetButtonInteractable(Button button, bool interactable)
        {
            button.interactable = interactable;
            // Also stops the button's graphic from receiving pointer raycasts while it is
            // disabled.
            button.targetGraphic.raycastTarget = interactable;
        }

        /// <summary>
        /// Every reference whose type matches is filled. Setter j shows datas[j], so 5 setters and
        /// 3 winners show rows 0 to 2 and hide rows 3 and 4. Each shown row needs a "Thumbnail"
        /// object that carries a GrabThumbnailUtility.
        /// </summary>
        public void SetCategoryProperties(JackpotCategory targetCategory, JackpotWinnerData[] datas)
        {
            for (int i = 0; i < jackpotWinnersNodeReferences.Length; i++)
            {
                if (jackpotWinnersNodeReferences[i].jackpotType == targetCategory)
                {
                    var setters = jackpotWinnersNodeReferences[i].nodePropertiesSetters;

                    for (int j = 0; j < setters.Length; j++)
                    {
                        var setter = setters[j];

                        if (j < datas.Length)
                        {
                            var data = datas[j];

                            setter.SetProperties("Username", data.playerName);
                            setter.SetProperties("Amount", data.amount);
                            setter.SetProperties("Date", data.date);
                            setter.SetProperties("Time", data.time);
                            setter.GetPropertiesObject("Thumbnail").GetComponent<GrabThumbnailUtility>().GrabImageFor(datas[j].slotId);

                            setter.gameObject.SetActive(true);
                        }
                        else
                        {
                            setter.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses each array index as the category value, so typeDatas must be in JackpotCategory
        /// order and each entry's winnerData must be non-null.
        /// </summary>
        protected override void ExecutePopulateJackpotData()
        {
            for (int i = 0; i < latestJackpotData.typeDatas.Length; i++)
            {
                SetCategoryProperties((JackpotCategory)i, latestJackpotData.typeDatas[i].winnerData.ToArray());
            }
        }
    }
}
