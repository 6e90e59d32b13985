// Stand-in for the baccarat game server: one table: seats, the round cycle (bet, deal, settle), bets and chat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace GameServer.Baccarat
{
    /// <summary>
    /// Seats 1 to 8, then standing places 9 and up. While someone is at the table the rounds run:
    /// new game (2,4) and betting (2,5) for BetSeconds, then no more bets (2,7), the hand is dealt
    /// from the shoe and settled (2,8), ResultSeconds later the round is reset (2,9) and the next
    /// begins. Phases (currentRoundId): 0 waiting, 1 betting, 2 dealing / result.
    /// Bet action types: 0 placed, 1 undone, -3 refused for the balance, -4 refused (betting
    /// closed or over the table limit).
    /// </summary>
    public class BaccaratTable
    {
        public const int SEATS = 8;

        private readonly BaccaratServer server;
        private readonly BaccaratShoe shoe;
        private readonly List<BaccaratPlayer> players = new List<BaccaratPlayer>();
        private readonly List<object[]> road = new List<object[]>();
        private readonly int[] roadCounts = new int[5];
        private int phase;
        private double phaseEnd;
        private int handNumber;
        private bool newShoePending = true;
        private string roundName = string.Empty;

        public readonly int tableNumber;
        public readonly int tableType;
        public readonly int minBet;
        public readonly int maxBet;

        public double BetSeconds { get; set; }
        public double ResultSeconds { get; set; }
        public int Phase { get { return phase; } }
        public int PlayerCount { get { return players.Count; } }
        public BaccaratShoe Shoe { get { return shoe; } }

        public BaccaratTable(BaccaratServer server, int tableNumber, int tableType, int minBet, int maxBet, int seed)
        {
            this.server = server;
            this.tableNumber = tableNumber;
            this.tableType = tableType;
            this.minBet = minBet;
            this.maxBet = maxBet;
            shoe = new BaccaratShoe(new Random(seed));
            BetSeconds = 15;
            ResultSeconds = 10;
        }

        public Dictionary<string, object> LobbyData()
        {
            return new Dictionary<string, object>
            {
                { "tableNumber", tableNumber },
                { "tableType", tableType },
                { "playerSize", players.Count },
                { "minBet", minBet },
                { "maxBet", maxBet },
                { "remainingCard", shoe.Remaining },
                { "history", RoadData() }
            };
        }

        private object[] RoadData()
        {
            return new object[] { roadCounts[0], roadCounts[1], roadCounts[2], roadCounts[3], roadCounts[4], road.ToList() };
        }

        #region Players
        public void Join(BaccaratPlayer player)
        {
            player.table = this;
            player.ClearBets();
            player.seatId = FreeSeat();
            players.Add(player);
            server.Send(player, 2, 1, TableData(player));
            Broadcast(2, 2, player.PlayerData(false));
            server.BroadcastTableUpdate(this);
            if (phase == 0 && players.Count == 1)
                StartRound();
        }

        public void Leave(BaccaratPlayer player)
        {
            if (!players.Remove(player))
                return;
            // Bets of a round still open are given back.
            if (phase == 1 && player.TotalBet > 0)
                player.credit += player.TotalBet;
            player.ClearBets();
            int seat = player.seatId;
            player.table = null;
            player.seatId = 0;
            Broadcast(2, 3, new object[] { seat });
            server.BroadcastTableUpdate(this);
            if (players.Count == 0)
            {
                phase = 0;
                phaseEnd = 0;
            }
        }

        private int FreeSeat()
        {
            for (int seat = 1; ; seat++)
                if (!players.Any(p => p.seatId == seat))
                    return seat;
        }

        private Dictionary<string, object> TableData(BaccaratPlayer joiner)
        {
            BaccaratPlayer top = TopWinner();
            return new Dictionary<string, object>
            {
                { "tableNumber", tableNumber },
                { "roundName", roundName },
                { "minBet", minBet },
                { "maxBet", maxBet },
                { "remainingCard", shoe.Remaining },
                { "history", RoadData() },
                { "delayCount", (int)BetSeconds },
                { "currentDelay", phase == 1 ? (int)Math.Ceiling(Math.Max(0, phaseEnd - server.Now())) : 0 },
                { "currentRoundId", phase },
                { "betHistory", joiner.betHistory },
                { "players", players.Select(p => p.PlayerData(false)).ToList() },
                { "topWinSeat", top != null ? top.seatId : 0 },
                { "topWinRate", top != null ? top.WinRate : 0f },
                { "topWinName", top != null ? top.nickname : string.Empty },
                { "topWinAvatar", top != null ? top.avatarLink : string.Empty },
                { "winStreak", joiner.winStreak },
                { "biggestWin", joiner.biggestWin },
                { "biggestWinStreak", joiner.biggestWinStreak },
                { "biggestWinRate", joiner.biggestWinRate },
                { "joinDate", joiner.joinDate }
            };
        }

        /// <summary>The seated player (1 to 8) with the best win rate over at least one round.</summary>
        private BaccaratPlayer TopWinner()
        {
            return players.Where(p => p.seatId <= SEATS && p.roundsPlayed > 0 && p.WinRate > 0)
                .OrderByDescending(p => p.WinRate).ThenBy(p => p.seatId).FirstOrDefault();
        }
        #endregion

        #region Rounds
        public void Tick()
        {
            if (phase == 0 || server.Now() < phaseEnd)
                return;
            if (phase == 1)
                DealAndSettle();
            else if (phase == 2)
            {
                ResetRound();
                if (players.Count > 0)
                    StartRound();
                else
                    phase = 0;
            }
        }

        private void StartRound()
        {
            bool changeCard = newShoePending || shoe.NeedsChange;
            if (changeCard)
            {
                shoe.NewShoe();
                road.Clear();
                Array.Clear(roadCounts, 0, roadCounts.Length);
                handNumber = 0;
                newShoePending = false;
            }
            handNumber++;
            roundName = tableNumber.ToString("00") + "-" + shoe.ShoeNumber.ToString("000") + "-" + handNumber.ToString("00");
            foreach (BaccaratPlayer player in players)
                player.ClearBets();
            Broadcast(2, 4, new object[] { changeCard, shoe.Remaining, roundName, changeCard ? shoe.CutCard : string.Empty, changeCard ? shoe.Burnt : 0 });
            phase = 1;
            phaseEnd = server.Now() + BetSeconds;
            Broadcast(2, 5, new object[] { (int)BetSeconds, roundName });
        }

        private void DealAndSettle()
        {
            Broadcast(2, 7, new object[0]);
            BaccaratHand hand = shoe.Deal();
            List<int> results = hand.Results();
            foreach (int code in results)
                roadCounts[code]++;
            object[] roadEntry = new object[] { results, hand.BankerPoints, hand.PlayerPoints };
            road.Add(roadEntry);

            List<object[]> playerResults = new List<object[]>();
            foreach (BaccaratPlayer player in players)
            {
                int[] pay = hand.Payouts(player.bets);
                int totalBet = player.TotalBet;
                int totalPayout = pay.Sum();
                int[] winLose = new int[5];
                for (int i = 0; i < 5; i++)
                    winLose[i] = pay[i] - player.bets[i];
                int totalWinLose = totalPayout - totalBet;
                player.credit += totalPayout;
                if (totalBet > 0)
                    Record(player, hand, pay, totalBet, totalWinLose);
                playerResults.Add(new object[] { player.id, player.seatId, 0,
                    new[] { winLose[0], winLose[1], winLose[2], winLose[3], winLose[4], totalPayout, totalWinLose }, (long)player.credit });
            }

            BaccaratPlayer top = TopWinner();
            Broadcast(2, 8, new object[]
            {
                new object[] { hand.Banker, hand.Player, results },
                playerResults,
                roadEntry,
                HighestSeats(0),
                HighestSeats(1),
                top != null ? top.seatId : 0
            });
            phase = 2;
            phaseEnd = server.Now() + ResultSeconds;
            server.BroadcastTableUpdate(this);
        }

        private void Record(BaccaratPlayer player, BaccaratHand hand, int[] pay, int totalBet, int totalWinLose)
        {
            player.roundsPlayed++;
            if (totalWinLose > 0)
            {
                player.roundsWon++;
                player.winStreak++;
                player.biggestWinStreak = Math.Max(player.biggestWinStreak, player.winStreak);
                player.biggestWin = Math.Max(player.biggestWin, totalWinLose);
            }
            else if (totalWinLose < 0)
                player.winStreak = 0;
            player.biggestWinRate = Math.Max(player.biggestWinRate, player.WinRate);
            player.betHistory.Add(new Dictionary<string, object>
            {
                { "transId", roundName + "-" + player.id },
                { "date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
                { "table", tableNumber.ToString() },
                { "balance", player.credit },
                { "validBet", totalBet },
                { "winLose", totalWinLose },
                { "bets", (int[])player.bets.Clone() },
                { "payouts", pay },
                { "bankerCards", hand.Banker.ToList() },
                { "playerCards", hand.Player.ToList() }
            });
            if (player.betHistory.Count > 20)
                player.betHistory.RemoveAt(0);
        }

        /// <summary>Seats holding the biggest bet on the area (they open that side's cards); empty without bets.</summary>
        private List<int> HighestSeats(int area)
        {
            int best = players.Select(p => p.bets[area]).DefaultIfEmpty(0).Max();
            if (best <= 0)
                return new List<int>();
            return players.Where(p => p.bets[area] == best).Select(p => p.seatId).ToList();
        }

        private void ResetRound()
        {
            foreach (BaccaratPlayer player in players)
                player.ClearBets();
            BaccaratPlayer top = TopWinner();
            Broadcast(2, 9, new object[]
            {
                players.Select(p => p.PlayerData(true)).ToList(),
                top != null ? top.nickname : string.Empty,
                top != null ? top.seatId : 0,
                top != null ? top.WinRate : 0f,
                top != null ? top.avatarLink : string.Empty
            });
        }
        #endregion

        #region Bets and chat
        public void Bet(BaccaratPlayer player, int[] bet)
        {
            int total = bet.Sum();
            bool badAmount = bet.Any(a => a < 0) || total <= 0;
            bool overLimit = false;
            for (int i = 0; i < 5; i++)
                if (bet[i] > 0 && (player.bets[i] + bet[i] > maxBet || player.bets[i] + bet[i] < minBet))
                    overLimit = true;
            if (phase != 1 || badAmount || overLimit)
            {
                Refuse(player, bet, -4);
                return;
            }
            if (total > player.credit)
            {
                Refuse(player, bet, -3);
                return;
            }
            player.credit -= total;
            for (int i = 0; i < 5; i++)
                player.bets[i] += bet[i];
            player.betActions.Add(bet);
            Broadcast(2, 6, new object[] { player.id, player.seatId, bet, 0, player.credit, (int[])player.bets.Clone() });
        }

        public void Undo(BaccaratPlayer player)
        {
            if (phase != 1 || player.betActions.Count == 0)
            {
                Refuse(player, new int[5], -4);
                return;
            }
            int[] last = player.betActions[player.betActions.Count - 1];
            player.betActions.RemoveAt(player.betActions.Count - 1);
            for (int i = 0; i < 5; i++)
                player.bets[i] -= last[i];
            player.credit += last.Sum();
            Broadcast(2, 6, new object[] { player.id, player.seatId, last, 1, player.credit, (int[])player.bets.Clone() });
        }

        private void Refuse(BaccaratPlayer player, int[] bet, int actionType)
        {
            server.Send(player, 2, 6, new object[] { player.id, player.seatId, bet, actionType, player.credit, (int[])player.bets.Clone() });
        }

        /// <summary>
        /// Chat "[seat,emoji,null]" or "[seat,null,dialog]"; the seat is always the sender's own.
        /// </summary>
        public void Chat(BaccaratPlayer player, string message)
        {
            int emoji = 0;
            int dialog = 0;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(message))
                {
                    JsonElement[] parts = doc.RootElement.EnumerateArray().ToArray();
                    if (parts.Length >= 3)
                    {
                        if (parts[1].ValueKind == JsonValueKind.Number)
                            emoji = parts[1].GetInt32();
                        if (parts[2].ValueKind == JsonValueKind.Number)
                            dialog = parts[2].GetInt32();
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            if (emoji <= 0 && dialog <= 0)
                return;
            string text = "[" + player.seatId + "," + (emoji > 0 ? emoji.ToString() : "null") + "," + (dialog > 0 ? dialog.ToString() : "null") + "]";
            Broadcast(2, 10, new object[] { text });
        }
        #endregion

        private void Broadcast(int id, int actionId, object eventData)
        {
            string message = BaccaratServer.Message(id, actionId, eventData);
            foreach (BaccaratPlayer player in players)
                server.SendRaw(player, message);
        }
    }
}
