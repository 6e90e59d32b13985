/*
 * Carries one leaderboard snapshot built by V1CurrentLeaderboardResolver: the players in response
 * order, room type, capacity and the server timestamp read at parse time.
 */
namespace WelroRio
{
    public class LeaderboardData
    {
        public long currentServerTs;
        public PlayerData[] playerDataArr;
        public TournamentRoomType roomType;
        public int maxPlayerAllowed;
        public int currentPlayer;
        /// <summary>
        /// A value of -1 in these two fields means the response did not include that value.
        /// </summary>
        public int playerRanking = -1;
        public int viewerCount = -1;

        public string ParticipatedPlayers
        {
            get
            {
                string cur = currentPlayer.ToString();
                string max = maxPlayerAllowed.ToString();
                return cur + "/" + max;
            }
        }

        public bool IsTournamentFull
        {
            get
            {
                return currentPlayer == maxPlayerAllowed;
            }
        }
    }
}
