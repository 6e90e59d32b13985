/*
 * Wraps an array of sessions as one object.
 */
namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankingSessionDataList
    {
        public StarRankingSessionData[] StarRankingSessionArr;
    }
}
