/*
 * Fills one row of the bet history list from a Baccarat_BetHistoryData record and lets the player
 * expand it. Show writes the table label, transaction fields, per-bet amounts and totals as text,
 * colours the win/lose figures, and sets a small card sprite from the SpriteController for each
 * dealt card. Clicking the row itself or its view button toggles between a short collapsed row and
 * a taller one that also shows extraContent.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace CybeTra.Lobby
{
    public class Baccarat_LobbyBetHistoryContentView : MonoBehaviour
    {
        [SerializeField] private GameObject tableText;

        [SerializeField] private GameObject tranIdText;

        [SerializeField] private GameObject tranDateText;

        [SerializeField] private GameObject validBetText;

        [SerializeField] private GameObject winLoseText;

        [SerializeField] private GameObject balanceText;

        [SerializeField] private GameObject bankerBetText;

        [SerializeField] private GameObject bankerPayoutText;

        [SerializeField] private GameObject playerBetText;

        [SerializeField] private GameObject playerPayoutText;

        [SerializeField] private GameObject tieBetText;

        [SerializeField] private GameObject tiePayoutText;

        [SerializeField] private GameObject playerPairBetText;

        [SerializeField] private GameObject playerPairPayoutBetText;

        [SerializeField] private GameObject bankerPairBetText;

        [SerializeField] private GameObject bankerPairPayoutText;

        [SerializeField] private GameObject totalBetText;

        [SerializeField] private GameObject totalPayoutText;

        [SerializeField] private GameObject totalWinLoseText;

        [SerializeField] private GameObject extraContent;

        /// <summary>
        /// Each side has three image slots. Show always touches slots 0 to 2 and one slot per dealt
        /// card, so each array needs at least three entries and no more cards than slots.
        /// </summary>
        [SerializeField] private GameObject[] bankerCards;

        [SerializeField] private GameObject[] playerCards;

        [SerializeField] private GameObject viewButton;

        [SerializeField] private SpriteController spriteController;

        /// <summary>
        /// True while the row is expanded; it starts false, so the first click expands the row.
        /// </summary>
        private bool extend;

        private void Awake()
        {
            gameObject.GetComponent<Button>().onClick
                .AddListener(ExtendSelected);
            viewButton.GetComponent<Button>().onClick
                .AddListener(ExtendSelected);
        }

        public void Show(int count, Baccarat_BetHistoryData historyData)
        {
            int tableNo = 0;
            // A numeric table string is zero-padded to two digits: "7" becomes "TB07" and "12"
            // stays "TB12". A null or empty string shows N/A, and a non-numeric one makes
            // int.Parse throw before any other field is written.
            if (!string.IsNullOrEmpty(historyData.table))
            {
                tableNo = int.Parse(historyData.table);
                tableText.GetComponent<Text>().text = "TB" + tableNo.ToString("00");
            }
            else
            {
                tableText.GetComponent<Text>().text = "N/A";
            }

            tranIdText.GetComponent<Text>().text = historyData.transId;
            tranDateText.GetComponent<Text>().text = historyData.date;
            // Every amount uses the same custom format. Thousands are grouped with the current
            // culture's separator, and the integer part keeps at least one digit, so zero still
            // prints a leading 0.
            validBetText.GetComponent<Text>().text =
                historyData.validBet.ToString("####,###,###,#0.#0");
            winLoseText.GetComponent<Text>().text =
                historyData.winLose.ToString("####,###,###,#0.#0");
            balanceText.GetComponent<Text>().text =
                historyData.balance.ToString("####,###,###,#0.#0");

            bankerBetText.GetComponent<Text>().text =
                historyData.bankerBet.ToString("####,###,###,#0.#0");
            bankerPayoutText.GetComponent<Text>().text =
                historyData.bankerPayout.ToString("####,###,###,#0.#0");
            playerBetText.GetComponent<Text>().text =
                historyData.playerBet.ToString("####,###,###,#0.#0");
            playerPayoutText.GetComponent<Text>().text =
                historyData.playerPayout.ToString("####,###,###,#0.#0");
            tieBetText.GetComponent<Text>().text =
                historyData.tieBet.ToString("####,###,###,#0.#0");
            tiePayoutText.GetComponent<Text>().text =
                historyData.tiePayout.ToString("####,###,###,#0.#0");
            playerPairBetText.GetComponent<Text>().text =
                historyData.ppBet.ToString("####,###,###,#0.#0");
            playerPairPayoutBetText.GetComponent<Text>().text =
                historyData.ppPayout.ToString("####,###,###,#0.#0");
            bankerPairBetText.GetComponent<Text>().text =
                historyData.bpBet.ToString("####,###,###,#0.#0");
            bankerPairPayoutText.GetComponent<Text>().text =
                historyData.bpPayout.ToString("####,###,###,#0.#0");
            // The total bet row repeats validBet instead of adding up the five bet fields.
            totalBetText.GetComponent<Text>().text =
                historyData.validBet.ToString("####,###,###,#0.#0");
            // Total payout is the sum of the five payout fields; for example, payouts of 195, 0,
            // 0, 0 and 0 give 195.
            int _totalPayout = historyData.bankerPayout
                               + historyData.playerPayout
                               + historyData.tiePayout
                               + historyData.ppPayout
                               + historyData.bpPayout;
            totalPayoutText.GetComponent<Text>().text =
                _totalPayout.ToString("####,###,###,#0.#0");
            // The total win/lose row repeats winLose, and both win/lose texts get the same colour:
            // red below zero, white at zero or above.
            totalWinLoseText.GetComponent<Text>().text =
                historyData.winLose.ToString("####,###,###,#0.#0");
            if (historyData.winLose < 0)
            {
                winLoseText.GetComponent<Text>().color = Color.red;
            }
            else
            {
                winLoseText.GetComponent<Text>().color = Color.white;
            }

            if (historyData.winLose < 0)
            {
                totalWinLoseText.GetComponent<Text>().color = Color.red;
            }
            else
            {
                totalWinLoseText.GetComponent<Text>().color = Color.white;
            }

            var bankCardsList = historyData.bankerCards;
            var playerCardsList = historyData.playerCards;
            // Clearing all six slots first turns off any slot left on by an earlier Show with more
            // cards. For example, two banker cards then show slots 0 and 1 while slot 2 stays
            // hidden.
            for (int i = 0; i < 3; i++)
            {
                bankerCards[i].SetActive(false);
                playerCards[i].SetActive(false);
            }

            for (int i = 0; i < bankCardsList.Count; i++)
            {
                bankerCards[i].SetActive(true);
                bankerCards[i].GetComponent<Image>().sprite =
                    spriteController.CheckSmallCardSprite(bankCardsList[i]);
            }

            for (int i = 0; i < playerCardsList.Count; i++)
            {
                playerCards[i].SetActive(true);
                playerCards[i].GetComponent<Image>().sprite =
                    spriteController.CheckSmallCardSprite(playerCardsList[i]);
            }
        }

        /// <summary>
        /// The width stays 1120 in both states. Only the height switches, between 45 collapsed and
        /// 290 expanded, and extraContent is visible only when expanded.
        /// </summary>
        private void ExtendSelected()
        {
            if (extend)
            {
                extend = false;
                extraContent.SetActive(false);
                GetComponent<RectTransform>().sizeDelta =
                    new Vector2(1120, 45);
            }
            else
            {
                extend = true;
                extraContent.SetActive(true);
                GetComponent<RectTransform>().sizeDelta =
                    new Vector2(1120, 290);
            }
        }
    }
}
