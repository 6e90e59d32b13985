/*
 * Reads one player's settlement for a round from a positional JSON array into flat fields, taking
 * per-bet amounts from a nested array.
 */
using SimpleJSON;

namespace CybeTra
{
    public class Baccarat_GamePlayerResultData
    {
        public int playerId;
        public int seatId;
        public int bankerWinLose;
        public int playerWinLose;
        public int tieWinLose;
        public int bankerPairWinLose;
        public int playerPairWinLose;
        public int totalPayout;
        public int totalWinLose;
        public int gameBalance;

        public void InitPlayerResult(JSONNode jsonResult)
        {
            playerId = jsonResult[0].AsInt;
            seatId = jsonResult[1].AsInt;
            // Slot 2 is not read; slot 3 holds the per-bet amounts.
            JSONArray balances = jsonResult[3].AsArray;
            bankerWinLose = balances[0].AsInt;
            playerWinLose = balances[1].AsInt;
            tieWinLose = balances[2].AsInt;
            // Inside the nested array the player pair amount comes before the banker pair amount,
            // the same order as the history summary.
            playerPairWinLose = balances[3].AsInt;
            bankerPairWinLose = balances[4].AsInt;
            totalPayout = balances[5].AsInt;
            totalWinLose = balances[6].AsInt;
            gameBalance = jsonResult[4].AsInt;

        }
    }



}
