// Project class (was missing): the snapshot of a baccarat table sent when a player joins or rejoins it.
using System.Collections.Generic;
using SimpleJSON;

namespace CybeTra
{
    /// <summary>
    /// _currentRoundId is the table's phase: 0 waiting / result, 1 betting, 2 dealing. During
    /// betting _currentDelay is the seconds left; _delayCount is the full betting time. The win
    /// stats (_winStreak, _biggestWin...) and _betHistory belong to the joining player.
    /// </summary>
    public class Baccarat_GameTableData
    {
        public int _tableNumber;
        public string _roundName = string.Empty;
        public int _minBet;
        public int _maxBet;
        public int _remainingCard;
        public Baccarat_CardHistoryData _historyData = new Baccarat_CardHistoryData();
        public int _delayCount;
        public int _currentDelay;
        public int _currentRoundId;
        public List<Baccarat_BetHistoryData> _betHistory = new List<Baccarat_BetHistoryData>();
        public List<Baccarat_GamePlayerData> _playerDataList = new List<Baccarat_GamePlayerData>();
        public int _topWinSeat;
        public float _topWinRate;
        public string _topWinName = string.Empty;
        public string _topWinAvatar = string.Empty;
        public int _winStreak;
        public int _biggestWin;
        public int _biggestWinStreak;
        public float _biggestWinRate;
        public string _joinDate = string.Empty;

        /// <summary>
        /// Reads {"tableNumber","roundName","minBet","maxBet","remainingCard","history":[b,p,t,pp,bp,[...]],
        /// "delayCount","currentDelay","currentRoundId","betHistory":[...],"players":[...],
        /// "topWinSeat","topWinRate","topWinName","topWinAvatar","winStreak","biggestWin",
        /// "biggestWinStreak","biggestWinRate","joinDate"}.
        /// </summary>
        public void InitTableData(JSONNode json)
        {
            _tableNumber = json["tableNumber"].AsInt;
            _roundName = Baccarat_GamePlayerData.Text(json["roundName"]);
            _minBet = json["minBet"].AsInt;
            _maxBet = json["maxBet"].AsInt;
            _remainingCard = json["remainingCard"].AsInt;
            _historyData = new Baccarat_CardHistoryData();
            _historyData.InitHistory(json["history"]);
            _delayCount = json["delayCount"].AsInt;
            _currentDelay = json["currentDelay"].AsInt;
            _currentRoundId = json["currentRoundId"].AsInt;
            _betHistory = Baccarat_BetHistoryData.ParseList(json["betHistory"]);
            _playerDataList = Baccarat_GamePlayerData.ParseList(json["players"]);
            _topWinSeat = json["topWinSeat"].AsInt;
            _topWinRate = json["topWinRate"].AsFloat;
            _topWinName = Baccarat_GamePlayerData.Text(json["topWinName"]);
            _topWinAvatar = Baccarat_GamePlayerData.Text(json["topWinAvatar"]);
            _winStreak = json["winStreak"].AsInt;
            _biggestWin = json["biggestWin"].AsInt;
            _biggestWinStreak = json["biggestWinStreak"].AsInt;
            _biggestWinRate = json["biggestWinRate"].AsFloat;
            _joinDate = Baccarat_GamePlayerData.Text(json["joinDate"]);
        }
    }
}
