/*
 * Shows one player's bet in a recycled round-history list cell. ScrollCellIndex takes the cell
 * index and reads Big or Small from the nearest parent marker. It then fetches that row from the
 * parent page and fills the four labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ValbeTia;
using ValbeTia.MiniGames;

namespace BriveMex.MiniGames.Sicbo.RoundHistory
{
    public class MiniGameSicBoRoundHistoryItem : PoolableObject
    {
        [SerializeField] Text txtDateTime;
        [SerializeField] Text txtName;
        [SerializeField] Text txtBetAmount;
        [SerializeField] Text txtRefundAmount;

        private int childIndex = -1;
        private TaiXiuRoundPlayerHistoryNode data;
        private MiniGameSicBoRoundHistoryDataType.DataType dataType;

        private void ScrollCellIndex(int idx)
        {
            string name = "Cell " + idx.ToString();
            gameObject.name = name;
            childIndex = idx;

            dataType = GetComponentInParent<MiniGameSicBoRoundHistoryDataType>().SicBoRoundHistoryDataType;
            data = GetComponentInParent<MiniGameSicBoRoundHistoryPage>().GetHistoryItemData(dataType, childIndex) as TaiXiuRoundPlayerHistoryNode;
            // Amounts get grouping separators and always show at least one digit, so 0 prints as 0
            // and 1234567 as 1,234,567.
            SetHistoryItemData(GetDateTimeString(data.BetTimeStamp), data.DisplayName, data.BetAmount.ToString("###,###,##0"), data.RefundAmount.ToString("###,###,##0"));
        }

        private void SetHistoryItemData(string _dateTime, string _name, string _betAmount, string _refundAmount)
        {
            txtDateTime.text = _dateTime;
            txtName.text = _name;
            txtBetAmount.text = _betAmount;
            txtRefundAmount.text = _refundAmount;
        }

        private string GetDateTimeString(double _epoch)
        {
            // The value is read as seconds since the Unix epoch in UTC and shown in local time;
            // 3661 is 01:01:01 UTC before conversion.
            System.DateTime localTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(_epoch).ToLocalTime();
            return localTime.ToString("HH:mm:ss");
        }
    }
}
