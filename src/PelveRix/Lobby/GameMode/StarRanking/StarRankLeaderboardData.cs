/*
 * Plain holder for one leaderboard reply: total player count, the local player's entry and the
 * listed entries.
 */
namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankLeaderboardData
    {
        public long totalPlayer;
        public StarRankingPlayerData myself;
        public StarRankingPlayerData[] playerDataArr;
    }
}
