// Project class (was missing): the portrait list of the players who won in the last rounds.
using System.Collections.Generic;
using UnityEngine;

namespace CybeTra.Game
{
    /// <summary>
    /// Each win is a row (a copy of rowTemplate, a Portrait_WinHistoryTabView) at the top; only
    /// maxRows rows are kept. Results without a payout add nothing.
    /// </summary>
    public class Portrait_WinHistoryView : MonoBehaviour
    {
        [SerializeField] private GameObject rowParent;
        [SerializeField] private GameObject rowTemplate;
        [SerializeField] private int maxRows = 10;

        private readonly List<GameObject> rows = new List<GameObject>();

        public int Count { get { return rows.Count; } }

        public void AddWinHistory(string playerName, int payout)
        {
            if (payout <= 0)
            {
                return;
            }
            GameObject row = Instantiate(rowTemplate, rowParent.transform);
            row.SetActive(true);
            row.transform.SetAsFirstSibling();
            row.GetComponent<Portrait_WinHistoryTabView>().InsertValue(playerName ?? string.Empty, payout);
            rows.Insert(0, row);
            while (rows.Count > maxRows)
            {
                Destroy(rows[rows.Count - 1]);
                rows.RemoveAt(rows.Count - 1);
            }
        }
    }
}
