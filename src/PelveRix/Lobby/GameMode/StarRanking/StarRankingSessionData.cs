/*
 * One session: its id, start and end timestamps, and its rooms.
 */
namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankingSessionData
    {
        public int            sessionId;
        public long           startTs;
        public long           endTs;
        public StarRankingRoomData[] StarRankingRoomInfo;       

    }
}
