// Shared part of missing project classes (a base written with them, not in the code): the road (scoreboard) of the shoe shared by the landscape and portrait views.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// Keeps the shoe's rounds in order and the counts of banker, player and tie wins and of the
    /// pairs. Each round is a bead (a copy of beadTemplate under beadContent) whose Text shows
    /// B, P or T; the road is drawn while its tab is hidden too.
    /// </summary>
    public abstract class Baccarat_ScoreBoardBase : MonoBehaviour
    {
        [SerializeField] protected Text bankerCountText;
        [SerializeField] protected Text playerCountText;
        [SerializeField] protected Text tieCountText;
        [SerializeField] protected Text bankerPairCountText;
        [SerializeField] protected Text playerPairCountText;
        [SerializeField] protected GameObject beadContent;
        [SerializeField] protected GameObject beadTemplate;

        protected readonly List<Baccarat_HistoryData> history = new List<Baccarat_HistoryData>();
        private int bankerCount, playerCount, tieCount, bankerPairCount, playerPairCount;

        public IList<Baccarat_HistoryData> History { get { return history; } }

        public void InsertScoreBoard(Baccarat_CardHistoryData cardHistory)
        {
            ResetScoreBoard();
            if (cardHistory == null)
            {
                return;
            }
            foreach (Baccarat_HistoryData data in cardHistory.historyList)
            {
                AddBead(data);
            }
            // The server's tallies win over the counted beads (the road may be cut short).
            bankerCount = cardHistory.bankerCount;
            playerCount = cardHistory.playerCount;
            tieCount = cardHistory.tieCount;
            bankerPairCount = cardHistory.bankerPairCount;
            playerPairCount = cardHistory.playerPairCount;
            ShowCounts();
        }

        public void InsertSingleScoreBoard(Baccarat_HistoryData data)
        {
            if (data == null)
            {
                return;
            }
            AddBead(data);
            ShowCounts();
        }

        public void ResetScoreBoard()
        {
            history.Clear();
            bankerCount = playerCount = tieCount = bankerPairCount = playerPairCount = 0;
            foreach (Transform bead in beadContent.transform)
            {
                Destroy(bead.gameObject);
            }
            ShowCounts();
        }

        private void AddBead(Baccarat_HistoryData data)
        {
            history.Add(data);
            if (data.winType == "B")
            {
                bankerCount++;
            }
            else if (data.winType == "P")
            {
                playerCount++;
            }
            else
            {
                tieCount++;
            }
            if (data.bankerPair)
            {
                bankerPairCount++;
            }
            if (data.playerPair)
            {
                playerPairCount++;
            }
            GameObject bead = Instantiate(beadTemplate, beadContent.transform);
            bead.name = "Bead" + history.Count;
            bead.SetActive(true);
            Text label = bead.GetComponentInChildren<Text>(true);
            if (label != null)
            {
                label.text = data.winType;
            }
        }

        private void ShowCounts()
        {
            bankerCountText.text = bankerCount.ToString();
            playerCountText.text = playerCount.ToString();
            tieCountText.text = tieCount.ToString();
            bankerPairCountText.text = bankerPairCount.ToString();
            playerPairCountText.text = playerPairCount.ToString();
        }
    }
}
