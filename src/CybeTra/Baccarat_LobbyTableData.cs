// Project class (was missing): one row of the baccarat table list (table number, type, players, limits, road).
using System.Collections.Generic;
using SimpleJSON;

namespace CybeTra
{
    /// <summary>
    /// _tableType orders the list (higher first); _playerSize is the number of players at the
    /// table, seated and standing.
    /// </summary>
    public class Baccarat_LobbyTableData
    {
        public int _tableNumber;
        public int _tableType;
        public int _playerSize;
        public int _minBet;
        public int _maxBet;
        public int _remainingCard;
        public Baccarat_CardHistoryData _historyData = new Baccarat_CardHistoryData();

        /// <summary>
        /// Reads {"tableNumber","tableType","playerSize","minBet","maxBet","remainingCard","history"}.
        /// </summary>
        public void InitLobbyTableData(JSONNode json)
        {
            _tableNumber = json["tableNumber"].AsInt;
            _tableType = json["tableType"].AsInt;
            _playerSize = json["playerSize"].AsInt;
            _minBet = json["minBet"].AsInt;
            _maxBet = json["maxBet"].AsInt;
            _remainingCard = json["remainingCard"].AsInt;
            _historyData = new Baccarat_CardHistoryData();
            _historyData.InitHistory(json["history"]);
        }

        public static List<Baccarat_LobbyTableData> ParseList(JSONNode json)
        {
            List<Baccarat_LobbyTableData> list = new List<Baccarat_LobbyTableData>();
            JSONArray array = json == null ? null : json.AsArray;
            if (array == null)
            {
                return list;
            }
            for (int i = 0; i < array.Count; i++)
            {
                Baccarat_LobbyTableData data = new Baccarat_LobbyTableData();
                data.InitLobbyTableData(array[i]);
                list.Add(data);
            }
            return list;
        }
    }
}
