// Project class (was missing): one jackpot winner row, already formatted for display.
namespace OneSDK.Slot
{
    [System.Serializable]
    public class JackpotWinnerData
    {
        public string amount;
        public string playerName;
        public string slotId;
        public string date;
        public string time;
    }
}
