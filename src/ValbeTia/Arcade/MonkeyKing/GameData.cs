// Project class (was missing): the MonkeyKing player and round data read from the game service's replies.
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace ValbeTia.Arcade.MonkeyKing
{
    /// <summary>
    /// Icons are two digits: character (1 WuKong, 2 RedKid, 3 ShaSheng, 4 BullKing) then colour
    /// (1 to 3). The side bet is "B", "T" or "P". The replies are JSON objects whose keys are the
    /// field names below with a capital first letter (PlayerName, Balance, RoundID...).
    /// </summary>
    public class GameData
    {
        [Serializable]
        public class HistoryData
        {
            public int Icon;
            public string Type;
            public int BonusType;
        }

        [Serializable]
        public class ResultIconListData
        {
            public int Icon;
            /// <summary>Slot of the roulette where the pointer stops.</summary>
            public int Position;
        }

        [Serializable]
        public class BetHistoryData
        {
            public string BetID;
            public string BetDateTime;
            public int Icon;
            /// <summary>1 to 4 (the battle bonus, counted from 1), 0 without bonus.</summary>
            public int BonusType;
            public string SideBet;
            public double TotalBet;
            public double TotalWin;
            public double IconPayout;
        }

        [Serializable]
        public class BetIconData
        {
            public int Icon;
            public double Amount;
        }

        [Serializable]
        public class SideBetData
        {
            public string Type;
            public double Amount;
        }

        [Serializable]
        public class IconPayoutData
        {
            public int Icon;
            public double Payout;
        }

        public string playerName = string.Empty;
        public double balance;
        public int roundId;
        /// <summary>Seconds of betting left when the round was read; 0 when betting is closed.</summary>
        public int countdown;
        public List<HistoryData> historyList = new List<HistoryData>();
        public List<IconPayoutData> iconPayoutList = new List<IconPayoutData>();
        public List<ResultIconListData> resultIconList = new List<ResultIconListData>();
        public int resultBonusType;
        public int resultBonusWin;
        public int resultBonusIcon;
        public string resultSideBet = string.Empty;
        public double totalWin;
        public double bonusWinAmount;

        public double GetTotalWin
        {
            get { return totalWin; }
        }

        /// <summary>
        /// The multiplier an icon pays this round (0 for an unknown icon).
        /// </summary>
        public double GetPayoutForIcon(int icon)
        {
            foreach (IconPayoutData payout in iconPayoutList)
            {
                if (payout.Icon == icon)
                {
                    return payout.Payout;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads the player and round part of a "login" or "game" reply; keys that are missing
        /// keep their values.
        /// </summary>
        public void ReadGame(JSONNode json)
        {
            if (json["PlayerName"] != null)
            {
                playerName = json["PlayerName"].Value;
            }
            if (json["Balance"] != null)
            {
                balance = json["Balance"].AsDouble;
            }
            if (json["RoundID"] != null)
            {
                roundId = json["RoundID"].AsInt;
            }
            countdown = json["Countdown"].AsInt;
            if (json["History"] != null)
            {
                historyList = ReadHistory(json["History"]);
            }
            if (json["IconPayout"] != null)
            {
                iconPayoutList = new List<IconPayoutData>();
                JSONArray array = json["IconPayout"].AsArray;
                for (int i = 0; array != null && i < array.Count; i++)
                {
                    iconPayoutList.Add(new IconPayoutData { Icon = array[i]["Icon"].AsInt, Payout = array[i]["Payout"].AsDouble });
                }
            }
        }

        /// <summary>
        /// Reads a "result" reply: the stop of the roulette, the side bet, the bonus and the win.
        /// </summary>
        public void ReadResult(JSONNode json)
        {
            ReadGame(json);
            resultIconList = new List<ResultIconListData>();
            JSONArray icons = json["ResultIconList"].AsArray;
            for (int i = 0; icons != null && i < icons.Count; i++)
            {
                resultIconList.Add(new ResultIconListData { Icon = icons[i]["Icon"].AsInt, Position = icons[i]["Position"].AsInt });
            }
            resultBonusType = json["ResultBonusType"].AsInt;
            resultBonusWin = json["ResultBonusWin"].AsInt;
            resultBonusIcon = json["ResultBonusIcon"].AsInt;
            resultSideBet = json["ResultSideBet"].Value;
            totalWin = json["TotalWin"].AsDouble;
            bonusWinAmount = json["BonusWinAmount"].AsDouble;
        }

        public static List<HistoryData> ReadHistory(JSONNode json)
        {
            List<HistoryData> list = new List<HistoryData>();
            JSONArray array = json.AsArray;
            for (int i = 0; array != null && i < array.Count; i++)
            {
                list.Add(new HistoryData { Icon = array[i]["Icon"].AsInt, Type = array[i]["Type"].Value, BonusType = array[i]["BonusType"].AsInt });
            }
            return list;
        }

        public static List<BetHistoryData> ReadStatement(JSONNode json)
        {
            List<BetHistoryData> list = new List<BetHistoryData>();
            JSONArray array = json.AsArray;
            for (int i = 0; array != null && i < array.Count; i++)
            {
                JSONNode row = array[i];
                list.Add(new BetHistoryData
                {
                    BetID = row["BetID"].Value,
                    BetDateTime = row["BetDateTime"].Value,
                    Icon = row["Icon"].AsInt,
                    BonusType = row["BonusType"].AsInt,
                    SideBet = row["SideBet"].Value,
                    TotalBet = row["TotalBet"].AsDouble,
                    TotalWin = row["TotalWin"].AsDouble,
                    IconPayout = row["IconPayout"].AsDouble
                });
            }
            return list;
        }
    }
}
