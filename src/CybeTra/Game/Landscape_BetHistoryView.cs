// Project class (was missing): the landscape panel of the player's settled rounds.
using System.Collections.Generic;
using CybeTra.Lobby;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// One row (a copy of rowTemplate, a Baccarat_LobbyBetHistoryContentView) per round, newest
    /// first.
    /// </summary>
    public class Landscape_BetHistoryView : MonoBehaviour
    {
        [SerializeField] private GameObject closeButton;
        [SerializeField] private GameObject rowParent;
        [SerializeField] private GameObject rowTemplate;
        [SerializeField] private GameObject emptyContent;

        /// <summary>
        /// Set to the caller's list itself by InitData, so Fill draws whatever that list holds when
        /// it runs.
        /// </summary>
        private List<Baccarat_BetHistoryData> historyData = new List<Baccarat_BetHistoryData>();

        public int Count { get { return historyData.Count; } }

        private void Awake()
        {
            closeButton.GetComponent<Button>().onClick.AddListener(Hide);
        }

        /// <summary>
        /// A null list counts as empty. While the panel is hidden nothing is built; Show rebuilds
        /// the rows from the stored list.
        /// </summary>
        public void InitData(List<Baccarat_BetHistoryData> data)
        {
            historyData = data ?? new List<Baccarat_BetHistoryData>();
            if (gameObject.activeInHierarchy)
            {
                Fill();
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            Fill();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Fill()
        {
            // Destroy takes effect at the end of the frame, so the old rows are still children
            // while the new ones are added. Nothing here counts the children, so this doesn't
            // change the result.
            foreach (Transform row in rowParent.transform)
            {
                Destroy(row.gameObject);
            }
            emptyContent.SetActive(historyData.Count == 0);
            // Walks from the last entry to the first, so the last entry, the newest, is on top.
            // The number passed is the row's place from the top: with three entries, index 2 gets
            // 1, index 1 gets 2 and index 0 gets 3.
            for (int i = historyData.Count - 1; i >= 0; i--)
            {
                GameObject row = Instantiate(rowTemplate, rowParent.transform);
                row.SetActive(true);
                row.GetComponent<Baccarat_LobbyBetHistoryContentView>().Show(historyData.Count - i, historyData[i]);
            }
        }
    }
}
