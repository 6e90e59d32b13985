/*
 * Holds one past star-ranking session of the player and splits its reward text into three counts.
 * Values are written only through UpdatePlayerHistoryData, which also reparses the rewards, and
 * are read through getters. StartDate and StartTime format the start timestamp in local time via
 * TournamentHelpers.ConvertEpoch. HistoryStarRankDataList wraps an array of these entries.
 */
using WelroRio;
namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class HistoryStarRankDataList
    {
        public StarRankingPlayerHistoryData[] historyDataArr;
    }
    [System.Serializable]
    public class StarRankingPlayerHistoryData
    {
        /// <summary>
        /// The -1 defaults are replaced at once, since the constructor always calls
        /// UpdatePlayerHistoryData.
        /// </summary>
        private int sessionId = -1;
        private long startTs;
        private long endTs;
        private long rank;
        private long totalPayout = -1;
        private string rewardType = string.Empty;
        private string gameID = string.Empty;
        private int rewardGold;
        private int rewardPurple;
        private int rewardGreen;

        public StarRankingPlayerHistoryData(int _sessionId, long _startTs, long _endTs, long _rank,long _totalPayout, string _reward, string _gameId)
        {
            UpdatePlayerHistoryData(_sessionId, _startTs, _endTs, _rank, _totalPayout, _reward, _gameId);
        }

        /// <summary>
        /// Expects three colon-separated integers in gold, purple, green order; "5:2:0" gives gold
        /// 5, purple 2, green 0. Null or empty sets all three to 0. Fewer than three parts throws
        /// IndexOutOfRangeException, a non-number throws FormatException, and any parts beyond the
        /// third are ignored.
        /// </summary>
        private void ResolveRewards(string _rewards)
        {
            if(string.IsNullOrEmpty(_rewards))
            {
                rewardGold = 0;
                rewardPurple = 0;
                rewardGreen = 0;
                return;
            }

            string[] reward = _rewards.Split(':');
            rewardGold = int.Parse(reward[0]);
            rewardPurple = int.Parse(reward[1]);
            rewardGreen = int.Parse(reward[2]);
        }

        public void UpdatePlayerHistoryData(int _sessionId, long _startTs, long _endTs, long _rank, long _totalPayout, string _reward, string _gameId)
        {
            sessionId = _sessionId;
            startTs = _startTs;
            endTs = _endTs;
            rank = _rank;
            gameID = _gameId;
            totalPayout = _totalPayout;
            // The raw text is kept as well as parsed, so RewardType returns it unchanged.
            rewardType = _reward;
            // Runs after the field writes, so a parse failure leaves the other fields already
            // updated.
            ResolveRewards(rewardType);
        }

        public string StartDate
        {
            // Day first with two-digit day and month; in a .NET custom format the '/' becomes the
            // current culture's date separator.
            get { return TournamentHelpers.ConvertEpoch(startTs).ToLocalTime().ToString("dd/MM/yyyy"); }
        }
        public string StartTime
        {
            // Uses the current culture's short time pattern, so 12- or 24-hour style follows that
            // culture.
            get { return TournamentHelpers.ConvertEpoch(startTs).ToLocalTime().ToShortTimeString(); }
        }
        public int RewardGold
        {
            get { return rewardGold; }
        }
        public int RewardPurple
        {
            get { return rewardPurple; }
        }
        public int RewardGreen
        {
            get { return rewardGreen; }
        }
        public int SessionId
        {
            get { return sessionId; }
        }
        public long PlayerRank
        {
            get { return rank; }
        }
        public long TotalPayout
        {
            get { return totalPayout; }
        }
        public string GameId
        {
            get { return gameID; }
        }
        public string RewardType
        {
            get { return rewardType; }
        }
        public long StartTimeTs
        {
            get { return startTs; }
        }
        public long EndTimeTs
        {
            get { return endTs; }
        }
    }
}
