// Project class (was missing): one settled baccarat round of the player's bet history.
using System.Collections.Generic;
using SimpleJSON;

namespace CybeTra
{
    /// <summary>
    /// Bets and payouts per area; a payout is what the area paid back (stake included), 0 when it
    /// lost. winLose is the round's net result, balance the credit after it.
    /// </summary>
    public class Baccarat_BetHistoryData
    {
        /// <summary>
        /// Text fields start as empty strings, so a record that was never initialised holds no null
        /// text.
        /// </summary>
        public string transId = string.Empty;
        public string date = string.Empty;
        public string table = string.Empty;
        public double balance;
        public double validBet;
        public double winLose;
        /// <summary>
        /// Each group of five follows the index order of the "bets" and "payouts" arrays: 0 banker,
        /// 1 player, 2 tie, 3 pp, 4 bp.
        /// </summary>
        public int bankerBet, playerBet, tieBet, ppBet, bpBet;
        public int bankerPayout, playerPayout, tiePayout, ppPayout, bpPayout;
        public List<string> bankerCards = new List<string>();
        public List<string> playerCards = new List<string>();

        /// <summary>
        /// Reads {"transId","date","table","balance","validBet","winLose","bets":[b,p,t,pp,bp],
        /// "payouts":[b,p,t,pp,bp],"bankerCards":[..],"playerCards":[..]}.
        /// </summary>
        public void InitBetHistory(JSONNode json)
        {
            transId = Baccarat_GamePlayerData.Text(json["transId"]);
            date = Baccarat_GamePlayerData.Text(json["date"]);
            table = Baccarat_GamePlayerData.Text(json["table"]);
            balance = json["balance"].AsDouble;
            validBet = json["validBet"].AsDouble;
            winLose = json["winLose"].AsDouble;
            JSONNode bets = json["bets"];
            // Entries are read by fixed position, so the array must keep that five-slot order. For
            // example, bets [100,0,0,10,0] sets bankerBet 100 and ppBet 10.
            bankerBet = bets[0].AsInt;
            playerBet = bets[1].AsInt;
            tieBet = bets[2].AsInt;
            ppBet = bets[3].AsInt;
            bpBet = bets[4].AsInt;
            JSONNode payouts = json["payouts"];
            bankerPayout = payouts[0].AsInt;
            playerPayout = payouts[1].AsInt;
            tiePayout = payouts[2].AsInt;
            ppPayout = payouts[3].AsInt;
            bpPayout = payouts[4].AsInt;
            // Cards builds fresh lists, which replace the empty ones set at construction.
            bankerCards = Cards(json["bankerCards"]);
            playerCards = Cards(json["playerCards"]);
        }

        /// <summary>
        /// Builds one record per array element, in array order. A null node, or one that yields no
        /// array, gives an empty list and never null.
        /// </summary>
        public static List<Baccarat_BetHistoryData> ParseList(JSONNode json)
        {
            List<Baccarat_BetHistoryData> list = new List<Baccarat_BetHistoryData>();
            JSONArray array = json == null ? null : json.AsArray;
            if (array == null)
            {
                return list;
            }
            for (int i = 0; i < array.Count; i++)
            {
                Baccarat_BetHistoryData data = new Baccarat_BetHistoryData();
                // Each element is read by InitBetHistory into its own new record.
                data.InitBetHistory(array[i]);
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Collects each element's string value in order. With no array the list is empty, so
        /// bankerCards and playerCards are never null after InitBetHistory.
        /// </summary>
        private static List<string> Cards(JSONNode json)
        {
            List<string> cards = new List<string>();
            JSONArray array = json == null ? null : json.AsArray;
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    cards.Add(array[i].Value);
                }
            }
            return cards;
        }
    }
}
