/*
 * Wraps an array of room entries as one object.
 */
namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankingRoomDataList
    {
        public StarRankingRoomData[] StarRankingRoomArr;
    }
}
