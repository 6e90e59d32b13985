/*
 * Shows one transaction row: each setter formats a single value and writes it into its Text field.
 * Times are read as Unix seconds and shown as local short date and time. Amounts get thousands
 * grouping, and the dice text lists three values followed by their sum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.MiniGames
{
    public class MGSicBoTransactionLogItem : MonoBehaviour
    {
        [Header("Transaction Log Data")]
        [SerializeField] private long roundID;
        [SerializeField] private long dateTime;
        [SerializeField] private int betType;
        [SerializeField] private List<int> resultDices;
        [SerializeField] private long amountBet;
        [SerializeField] private long returnAmount;
        [SerializeField] private long netCashReceived;

        [Header("Text Object")]
        [SerializeField] private Text roundIDTxt;
        [SerializeField] private Text dateTimeTxt;
        [SerializeField] private Text betTypeTxt;
        [SerializeField] private Text resultDicesIDTxt;
        [SerializeField] private Text amountBetTxt;
        [SerializeField] private Text returnAmountTxt;
        [SerializeField] private Text netCashReceivedTxt;

        /// <summary>
        /// Adds epoch seconds to 1970-01-01 UTC, converts the result to local time and joins the
        /// short date and short time with a space. For example, 0 on a UTC+7 device with en-US
        /// culture gives "1/1/1970 7:00 AM".
        /// </summary>
        private string Epoch2string(long epoch)
        {
            return new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(epoch).ToLocalTime().ToShortDateString() + " " + new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(epoch).ToLocalTime().ToShortTimeString();
        }

        public void SetRoundId(long id)
        {
            this.roundIDTxt.text = id.ToString();
        }
        public void SetRoundDateTime(long date)
        {
            this.dateTimeTxt.text = Epoch2string(date);
        }
        /// <summary>
        /// Only 1 shows "Tai". Every other value, including 0 and negatives, shows "Xiu".
        /// </summary>
        public void SetRoundBetType(int result)
        {
            string displayResult = "Xiu";
            if (result == 1)
            {
                displayResult = "Tai";
            }
            this.betTypeTxt.text = displayResult;
        }
        /// <summary>
        /// Needs at least three values, because fewer throws at displayResults[1] or [2]. Extra
        /// values count toward the total but are not listed. For example, [2,5,6] gives "2-5-6 13".
        /// </summary>
        public void SetRoundDiceResult(List<int> results)
        {
            string[] displayResults = new string[results.Count];
            int totalValue = 0;
            for (int i = 0; i < results.Count; i++)
            {
                displayResults[i] = results[i].ToString();
                totalValue += results[i];
            }
            this.resultDicesIDTxt.text = displayResults[0] + "-" + displayResults[1] + "-" + displayResults[2] + " " + totalValue;
        }
        public void SetRoundAmountBet(long amount)
        {
            // With format "###,###,##0", 0 shows "0" and 1234567 shows "1,234,567". Negative
            // amounts get a leading minus, and the group separator follows the current culture.
            this.amountBetTxt.text = amount.ToString("###,###,##0");
        }
        public void SetRoundReturnAmount(long amount)
        {
            this.returnAmountTxt.text = amount.ToString("###,###,##0");
        }
        public void SetRoundNetCashReceived(long amount)
        {
            this.netCashReceivedTxt.text = amount.ToString("###,###,##0");
        }

    }
}
