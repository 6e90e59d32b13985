/*
 * Builds one scrollable page per round from a round-history response and shows or hides itself
 * through its CanvasGroup. ShowHistoryData destroys the old pages and creates one page per node,
 * handing each page its node. It then refreshes the scroll snap and jumps to a screen, and the
 * single-argument overload jumps to the default screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace BriveMex.MiniGames.Sicbo.RoundHistory
{
    public class MiniGameSicBoRoundHistoryController : MonoBehaviour
    {
        [Space(5f)]
        [Header("Round History UI References")]
        [SerializeField] GameObject pagePrefab;
        [SerializeField] HorizontalScrollSnap scrollSnap;
        [SerializeField] Button btnClose;

        private CanvasGroup thisCanvas;
        private RectTransform contentParent;
        private MiniGameSicBoRoundHistoryPage[] pageParent;
        private List<TaiXiuRoundHistoryNode> historyDataCollection;

        void Start()
        {
            if (btnClose != null)
            {
                btnClose.onClick.AddListener(HidePopup);
            }
        }

        #region Display Round History Data
        public void ShowHistoryData(object _obj)
        {
            ShowHistoryData(_obj, -1);
        }

        public void ShowHistoryData(object _obj, int _page)
        {
            // A response of any other type becomes null, and the next line that reads nodes
            // throws.
            TaiXiuRoundHistoryRespObj response = _obj as TaiXiuRoundHistoryRespObj;

            Debug.Log("<color=green>Received and updating round history data.</color>");

            historyDataCollection = new List<TaiXiuRoundHistoryNode>(response.nodes);

            if (scrollSnap != null)
            {
                contentParent = scrollSnap._scroll_rect.content;
            }

            MiniGameSicBoRoundHistoryPage[] pages = contentParent.GetComponentsInChildren<MiniGameSicBoRoundHistoryPage>();

            if (pages.Length > 0)
            {
                for (int i = 0; i < pages.Length; i++)
                {
                    // DestroyImmediate removes the old pages at once, so the layout update below
                    // counts only the new ones; Destroy would leave them in place until the end of
                    // the frame.
                    DestroyImmediate(pages[i].gameObject);
                }
            }

            pageParent = new MiniGameSicBoRoundHistoryPage[historyDataCollection.Count];
            for (int i = 0; i < historyDataCollection.Count; i++)
            {
                pageParent[i] = Instantiate(pagePrefab, contentParent).GetComponent<MiniGameSicBoRoundHistoryPage>();
                pageParent[i].ProcessData(historyDataCollection[i]);
                // Each new page becomes the first child, so pages appear in reverse node order:
                // with three nodes the children are node 2, node 1, node 0.
                pageParent[i].transform.SetAsFirstSibling();
            }

            scrollSnap.UpdateLayout();
            // A negative page selects the last screen, which under the reversed order holds node
            // 0.
            scrollSnap.GoToScreen((_page < 0) ? pageParent.Length - 1 : _page);
        }
        #endregion

        #region Popup Toggle
        public void ShowPopup()
        {
            // The CanvasGroup is looked up on first use, so either toggle works no matter which
            // one runs first.
            if (thisCanvas == null)
            {
                thisCanvas = GetComponent<CanvasGroup>();
            }

            thisCanvas.alpha = 1.0f;
            thisCanvas.interactable = true;
            thisCanvas.blocksRaycasts = true;
        }

        public void HidePopup()
        {
            if (thisCanvas == null)
            {
                thisCanvas = GetComponent<CanvasGroup>();
            }

            thisCanvas.alpha = 0.0f;
            thisCanvas.interactable = false;
            thisCanvas.blocksRaycasts = false;
        }
        #endregion
    }
}
