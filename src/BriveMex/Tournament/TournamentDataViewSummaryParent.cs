/*
 * Lists one day's tournament summaries. It keeps a pool of tile instances, refilling them in
 * order, instantiating tiles when more are needed, and deactivating the surplus. After each fill
 * it scrolls to the top and fades a bottom glow as the list nears its end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Game;

namespace BriveMex.Tournament
{
    public class TournamentDataViewSummaryParent : MonoBehaviour
    {
        [SerializeField]
        private Text txtDate;

        [SerializeField]
        private Transform itemParent;

        [SerializeField]
        private GameObject prefabTournamentSummaryItem;

        [SerializeField]
        private CanvasRenderer crDivider;

        [Header("Content parent")]
        [SerializeField]
        private ScrollRect contentScrollRect;
        [SerializeField]
        private CanvasRenderer crBottomGlow;

        /// <summary>
        /// The pool only grows. Surplus tiles are deactivated, not destroyed, so a later, longer
        /// list reuses them.
        /// </summary>
        private List<TournamentDataViewSummary> summaryList = new List<TournamentDataViewSummary>();
        
        public void InsertData(TournamentSessionData _data)
        {
            txtDate.text = _data.dateString;

            int count = _data.tournamentData.Length;
            int listCount = summaryList.Count;

            // For example, with 5 pooled tiles and 3 tournaments, tiles 4 and 3 are deactivated
            // and tiles 0 to 2 are refilled.
            if (listCount > count)
            {
                for (int i = listCount - 1; i >= count; i--)
                {
                    if (summaryList[i].gameObject.activeInHierarchy)
                    {
                        summaryList[i].gameObject.SetActive(false);
                    }
                }
            }

            for (int i = 0; i < _data.tournamentData.Length; i++)
            {
                if (i >= summaryList.Count)
                {
                    var newObj = Instantiate(prefabTournamentSummaryItem);
                    var summary = newObj.GetComponent<TournamentDataViewSummary>();
                    // Filled before parenting. The tile's Start runs later and then registers its
                    // click and locale listeners.
                    summary.InsertData(_data.tournamentData[i]);
                    newObj.transform.SetParent(itemParent);
                    newObj.transform.localPosition = Vector3.zero;
                    newObj.transform.localScale = Vector3.one;

                    summaryList.Add(summary);
                }
                else
                {
                    summaryList[i].InsertData(_data.tournamentData[i]);

                    if (!summaryList[i].gameObject.activeInHierarchy)
                    {
                        summaryList[i].gameObject.SetActive(true);
                    }
                }
            }

            // Clearing first keeps exactly one handler when InsertData is called again.
            contentScrollRect.onValueChanged.RemoveAllListeners();
            contentScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);

            contentScrollRect.ScrollToTop();
        }

        public void ScrollTop()
        {
            contentScrollRect.ScrollToTop();
        }

        public void ShowDivider(bool _show)
        {
            crDivider.SetAlpha(_show ? 1f : 0f);
        }

        private void OnScrollRectValueChanged(Vector2 _pos)
        {
            // The glow scales linearly below 0.1. For example, 0.05 gives alpha 0.5 and the very
            // bottom (0) gives 0, while 0.1 or above gives full alpha.
            crBottomGlow.SetAlpha(contentScrollRect.verticalNormalizedPosition < 0.1f ? 1f *
                (contentScrollRect.verticalNormalizedPosition / 0.1f) : 1f);
        }
    }
}
