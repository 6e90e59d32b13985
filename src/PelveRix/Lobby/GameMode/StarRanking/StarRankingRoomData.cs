/*
 * Mutable room entry for a star-ranking session: room id, game id and player count.
 */
namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankingRoomData
    {
        private int roomId = -1;
        private string gameId = string.Empty;
        private long totalPlayers = -1;

        /// <summary>
        /// Fields stay at -1 and empty until UpdateRoomData is called.
        /// </summary>
        public StarRankingRoomData() { }
        /// <summary>
        /// Parameter order is room id, player count, game id; returns this so a new instance can be
        /// filled in one expression.
        /// </summary>
        public StarRankingRoomData UpdateRoomData(int _roomId, long _totalPlayer, string _gameId)
        {
            roomId = _roomId;
            gameId = _gameId;
            totalPlayers = _totalPlayer;
            return this;
        }

        public long GetTotalPlayer()
        {
            return totalPlayers;
        }

        public string GetGameId()
        {
            return gameId;
        }

        public int GetRoomId()
        {
            return roomId;
        }
    }
}
