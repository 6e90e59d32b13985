// Stand-in for the baccarat game server: one account (credit, stats, bet history) and its place at a table.
using System.Collections.Generic;

namespace GameServer.Baccarat
{
    public class BaccaratPlayer
    {
        public int id;
        public string username;
        public string nickname;
        public double credit;
        public string avatarLink = string.Empty;
        public string message = string.Empty;
        public string currency = "USD";
        public string joinDate;

        public AesLineConnection connection;
        public BaccaratTable table;
        public int seatId;

        /// <summary>The round's running bets per area and the actions that made them (for undo).</summary>
        public int[] bets = new int[5];
        public readonly List<int[]> betActions = new List<int[]>();

        public int roundsPlayed;
        public int roundsWon;
        public int winStreak;
        public int biggestWin;
        public int biggestWinStreak;
        public float biggestWinRate;
        public readonly List<Dictionary<string, object>> betHistory = new List<Dictionary<string, object>>();

        public float WinRate
        {
            get { return roundsPlayed == 0 ? 0f : (float)roundsWon / roundsPlayed; }
        }

        public int TotalBet
        {
            get
            {
                int total = 0;
                foreach (int bet in bets)
                    total += bet;
                return total;
            }
        }

        public void ClearBets()
        {
            bets = new int[5];
            betActions.Clear();
        }

        /// <summary>The player object of the table messages.</summary>
        public Dictionary<string, object> PlayerData(bool withHistory)
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "playerId", id },
                { "seatId", seatId },
                { "userName", username },
                { "nickname", nickname },
                { "credit", credit },
                { "avatarLink", avatarLink },
                { "message", message },
                { "betList", (int[])bets.Clone() },
                { "currency", currency },
                { "displayId", id.ToString() },
                { "winStreak", winStreak },
                { "biggestWin", biggestWin },
                { "biggestWinStreak", biggestWinStreak },
                { "biggestWinRate", biggestWinRate },
                { "joinDate", joinDate }
            };
            if (withHistory)
                data["betHistory"] = betHistory;
            return data;
        }
    }
}
