// Missing own class (WelroRio): the resolved tournament history, written from its callers (appflow.md 4 #10).
namespace WelroRio
{
    /// <summary>
    /// The player's past tournament entries, as V1HistoryResolver builds them from the Statement
    /// reply (newest first).
    /// </summary>
    public class HistoryDataList
    {
        public HistoryData[] historyData = null;
    }
}
