// Project class (was missing): one baccarat player at a table (seat, credit, bets, stats), read from the server's player object.
using System.Collections.Generic;
using SimpleJSON;

namespace CybeTra
{
    /// <summary>
    /// Seats 1 to 8 are at the table; a seat id above 8 is a standing player (the player list).
    /// _betList holds the running bets in the order banker, player, tie, player pair, banker pair.
    /// </summary>
    public class Baccarat_GamePlayerData
    {
        public int _playerId;
        public int _seatId;
        public string _userName = string.Empty;
        public string _nickname = string.Empty;
        public double _credit;
        public string _avatarLink = string.Empty;
        public string _message = string.Empty;
        public int[] _betList = new int[5];
        public List<Baccarat_BetHistoryData> _betHistory = new List<Baccarat_BetHistoryData>();
        public string _currency = string.Empty;
        public string _displayId = string.Empty;
        public int _winStreak;
        public int _biggestWin;
        public int _biggestWinStreak;
        public float _biggestWinRate;
        public string _joinDate = string.Empty;

        /// <summary>
        /// Reads {"playerId","seatId","userName","nickname","credit","avatarLink","message",
        /// "betList":[5],"betHistory":[...],"currency","displayId","winStreak","biggestWin",
        /// "biggestWinStreak","biggestWinRate","joinDate"}; a missing key keeps the default.
        /// </summary>
        public void InitPlayerData(JSONNode json)
        {
            _playerId = json["playerId"].AsInt;
            _seatId = json["seatId"].AsInt;
            _userName = Text(json["userName"]);
            _nickname = Text(json["nickname"]);
            _credit = json["credit"].AsDouble;
            _avatarLink = Text(json["avatarLink"]);
            _message = Text(json["message"]);
            _betList = new int[5];
            JSONArray bets = json["betList"].AsArray;
            if (bets != null)
            {
                for (int i = 0; i < bets.Count && i < 5; i++)
                {
                    _betList[i] = bets[i].AsInt;
                }
            }
            _betHistory = Baccarat_BetHistoryData.ParseList(json["betHistory"]);
            _currency = Text(json["currency"]);
            _displayId = Text(json["displayId"]);
            _winStreak = json["winStreak"].AsInt;
            _biggestWin = json["biggestWin"].AsInt;
            _biggestWinStreak = json["biggestWinStreak"].AsInt;
            _biggestWinRate = json["biggestWinRate"].AsFloat;
            _joinDate = Text(json["joinDate"]);
        }

        public static List<Baccarat_GamePlayerData> ParseList(JSONNode json)
        {
            List<Baccarat_GamePlayerData> list = new List<Baccarat_GamePlayerData>();
            JSONArray array = json == null ? null : json.AsArray;
            if (array == null)
            {
                return list;
            }
            for (int i = 0; i < array.Count; i++)
            {
                Baccarat_GamePlayerData data = new Baccarat_GamePlayerData();
                data.InitPlayerData(array[i]);
                list.Add(data);
            }
            return list;
        }

        internal static string Text(JSONNode node)
        {
            if (node == null || node.IsNull)
            {
                return string.Empty;
            }
            return node.Value ?? string.Empty;
        }
    }
}
