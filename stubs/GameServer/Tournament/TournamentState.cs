// Stand-in for the tournament game server's state: the session schedule, the rooms of each session, the players
// with their tickets and scores, and the prize table. Kept in memory; TournamentServer answers requests from it.
//
// Schedule: session 1 starts when the server starts. Each session runs SessionSeconds; the next one opens for
// registration at the close and starts GapSeconds later. Between two sessions there is no running session (the
// app shows the upcoming rooms). CloseCurrentSession() ends the running session at once.
// Rooms: one per room type (1 classic/beginner, 2 heroic/challenger, 3 mythical/expert, 4 VIP), each with its
// ticket price, capacity and game. Bots fill part of each room; a bot's score grows at its own rate while the
// session runs. A player's score grows by AddScore (the game server reports each spin's win) and starts at 0.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer.Tournament
{
    public class TournamentState
    {
        public class PlayerInfo
        {
            public string PlayerId;
            public string DisplayName;
            public string Currency;
        }

        public class Player
        {
            public string PlayerId;
            public string DisplayName;
            public string Currency;
            public int Tickets;
            public int VipTokens;
            public long Turnover;
            public string Avatar = "1";
            public readonly HashSet<int> RegisteredSessions = new HashSet<int>();
            // The room joined last; cleared once its result has been read.
            public Room JoinedRoom;
            // The closed room whose result the next login reports once.
            public Room UnreportedResult;
            public readonly List<HistoryEntry> History = new List<HistoryEntry>();
        }

        public class HistoryEntry
        {
            public long StartTs;
            public int RoomType;
            public long Score;
            public int Participants;
            public int MaxParticipants;
            public int Rank;
        }

        public class Entry
        {
            public string PlayerId;
            public string Name;
            public string Avatar;
            public bool IsBot;
            public long BaseScore;
            public int RatePerSecond;
            public int Action;
            public int SpinBalance;
        }

        public class Session
        {
            public int Id;
            public long RegTs;
            public long StartTs;
            public long ClosingTs;
            public long ClosingBufferTs;
            public readonly List<Room> Rooms = new List<Room>();
        }

        public class Room
        {
            public Session Session;
            public int RoomId;
            public int Type;
            public int Ticket;
            public int MaxPlayers;
            public string GameId;
            public int MinBet;
            public int MaxBet;
            public long StartCoins;
            public int StartSpins;
            public readonly List<Entry> Entries = new List<Entry>();
        }

        public int SessionSeconds = 600;
        public int GapSeconds = 120;
        public int BufferSeconds = 30;
        public int StartTickets = 5;
        public int StartVipTokens = 1;
        public int TurnoverGoal = 1000;
        public string DefaultCurrency = "MYR";

        // Games of the rooms, by room type 1..4 (the lobby's game ids).
        public readonly string[] RoomGames = { "4400", "5100", "6300", "7600" };

        // Coins of the first prize by room type 1..4, and the share of it for ranks 1..5.
        static readonly long[] firstPrize = { 1000, 3000, 8000, 20000 };
        static readonly double[] rankShare = { 1.0, 0.5, 0.25, 0.1, 0.05 };
        static readonly int[] roomTickets = { 1, 2, 3, 1 };
        static readonly int[] roomCapacity = { 50, 30, 20, 10 };
        static readonly string[] botNames = { "Lucky7", "AcePlayer", "GoldenDragon", "SpinKing", "JadeTiger", "RedPhoenix", "MegaWin", "Fortune88", "StarReel", "BigBoss", "NightOwl", "CoinRush" };
        // Prize amounts are given in each currency: coins times the rate.
        public readonly Dictionary<string, double> CurrencyRates = new Dictionary<string, double> { { "MYR", 1.0 }, { "THB", 8.0 }, { "USD", 0.25 } };

        public Func<long> Clock = () => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public readonly List<Session> Sessions = new List<Session>();
        public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
        readonly long firstStart;

        public TournamentState()
        {
            firstStart = Clock();
        }

        public long Now { get { return Clock(); } }

        /// <summary>The session running now, or null between sessions.</summary>
        public Session Running()
        {
            Session s = Latest();
            long now = Now;
            return (now >= s.StartTs && now < s.ClosingTs) ? s : null;
        }

        /// <summary>The session running now, else the next one to start.</summary>
        public Session CurrentOrNext()
        {
            Session s = Latest();
            return Now < s.ClosingTs ? s : Next(s);
        }

        /// <summary>The last session that has closed, or null.</summary>
        public Session LastClosed()
        {
            Latest();
            long now = Now;
            for (int i = Sessions.Count - 1; i >= 0; i--)
            {
                if (Sessions[i].ClosingTs <= now) return Sessions[i];
            }
            return null;
        }

        public Session Find(int sessionId)
        {
            Latest();
            return Sessions.FirstOrDefault(x => x.Id == sessionId);
        }

        /// <summary>The sessions after the current or next one, count of them.</summary>
        public List<Session> Upcoming(int count)
        {
            var result = new List<Session>();
            Session s = CurrentOrNext();
            for (int i = 0; i < count; i++)
            {
                s = Next(s);
                result.Add(s);
            }
            return result;
        }

        /// <summary>Ends the running session now; the next one starts GapSeconds later.</summary>
        public void CloseCurrentSession()
        {
            Session s = Running();
            if (s == null) return;
            long now = Now;
            s.ClosingTs = now;
            s.ClosingBufferTs = now + BufferSeconds;
            int i = Sessions.IndexOf(s);
            if (i + 1 < Sessions.Count) Sessions.RemoveRange(i + 1, Sessions.Count - i - 1);
        }

        // The newest session that has started or is the first, creating the sessions due since the last request.
        Session Latest()
        {
            if (Sessions.Count == 0) Sessions.Add(Create(1, firstStart));
            long now = Now;
            Session s = Sessions[Sessions.Count - 1];
            while (now >= s.ClosingTs + GapSeconds)
            {
                s = Next(s);
            }
            // Latest is the last session whose registration has opened: the running one, or the one just closed.
            for (int i = Sessions.Count - 1; i >= 0; i--)
            {
                if (Sessions[i].StartTs <= now) return Sessions[i];
            }
            return Sessions[0];
        }

        Session Next(Session s)
        {
            int i = Sessions.IndexOf(s);
            if (i + 1 < Sessions.Count) return Sessions[i + 1];
            Session next = Create(s.Id + 1, s.ClosingTs + GapSeconds);
            Sessions.Add(next);
            return next;
        }

        Session Create(int id, long startTs)
        {
            var s = new Session { Id = id, StartTs = startTs, RegTs = startTs - GapSeconds, ClosingTs = startTs + SessionSeconds };
            s.ClosingBufferTs = s.ClosingTs + BufferSeconds;
            var random = new Random(id * 7919);
            for (int type = 1; type <= 4; type++)
            {
                var room = new Room
                {
                    Session = s,
                    RoomId = type,
                    Type = type,
                    Ticket = roomTickets[type - 1],
                    MaxPlayers = roomCapacity[type - 1],
                    GameId = RoomGames[type - 1],
                    MinBet = 25 * type,
                    MaxBet = 10000,
                    StartCoins = 100000,
                    StartSpins = 100,
                };
                int bots = 2 + random.Next(Math.Max(1, room.MaxPlayers / 3));
                for (int b = 0; b < bots; b++)
                {
                    room.Entries.Add(new Entry
                    {
                        PlayerId = "BOT" + id + "-" + type + "-" + b,
                        Name = botNames[(b + type + id) % botNames.Length] + (b + 1),
                        Avatar = (1 + random.Next(8)).ToString(),
                        IsBot = true,
                        RatePerSecond = 1 + random.Next(30 * type),
                        SpinBalance = room.StartSpins,
                    });
                }
                s.Rooms.Add(room);
            }
            return s;
        }

        /// <summary>A player's score in a room: what the game reported, or for a bot its rate over the time played.</summary>
        public long Score(Room room, Entry entry)
        {
            if (!entry.IsBot) return entry.BaseScore;
            long end = Math.Min(Now, room.Session.ClosingTs);
            return Math.Max(0, end - room.Session.StartTs) * entry.RatePerSecond;
        }

        /// <summary>Entries by score, highest first; equal scores keep their joining order.</summary>
        public List<Entry> Ranked(Room room)
        {
            return room.Entries.OrderByDescending(e => Score(room, e)).ToList();
        }

        public int RankOf(Room room, string playerId)
        {
            List<Entry> ranked = Ranked(room);
            int i = ranked.FindIndex(e => e.PlayerId == playerId);
            return i < 0 ? -1 : i + 1;
        }

        public Player GetOrAddPlayer(PlayerInfo info)
        {
            Player p;
            if (!Players.TryGetValue(info.PlayerId, out p))
            {
                p = new Player
                {
                    PlayerId = info.PlayerId,
                    DisplayName = info.DisplayName,
                    Currency = string.IsNullOrEmpty(info.Currency) ? DefaultCurrency : info.Currency,
                    Tickets = StartTickets,
                    VipTokens = StartVipTokens,
                };
                Players[p.PlayerId] = p;
            }
            return p;
        }

        /// <summary>Joins a room of the running session, paying its ticket unless free. Returns null on success, else the
        /// error status and text.</summary>
        public string Join(Player p, int sessionId, int roomId, out int status, bool free = false)
        {
            status = 200;
            Session s = Running();
            if (s == null || s.Id != sessionId) { status = 800800; return "The session is closed."; }
            Room room = s.Rooms.FirstOrDefault(r => r.RoomId == roomId);
            if (room == null) { status = 404; return "No such room."; }
            if (room.Entries.Any(e => e.PlayerId == p.PlayerId))
            {
                // Rejoining the room the player is in costs nothing.
                p.JoinedRoom = room;
                return null;
            }
            if (room.Entries.Count >= room.MaxPlayers) { status = 800702; return "The room is full."; }
            if (!free && room.Type == 4)
            {
                if (p.VipTokens < room.Ticket) { status = 800703; return "Not enough VIP tokens."; }
                p.VipTokens -= room.Ticket;
            }
            else if (!free)
            {
                if (p.Tickets < room.Ticket) { status = 800703; return "Not enough tickets."; }
                p.Tickets -= room.Ticket;
            }
            room.Entries.Add(new Entry { PlayerId = p.PlayerId, Name = p.DisplayName, Avatar = p.Avatar, SpinBalance = room.StartSpins });
            p.JoinedRoom = room;
            return null;
        }

        /// <summary>Adds a spin's win to the player's score in the room joined, while its session runs and when the room
        /// plays the spin's game (null: any game); a paid spin uses one of the room's spins, a free spin or re-spin none.</summary>
        public bool AddScore(string playerId, long amount, string gameId = null, bool paid = true)
        {
            Player p;
            if (!Players.TryGetValue(playerId, out p)) return false;
            if (p.JoinedRoom == null || Running() != p.JoinedRoom.Session) return false;
            if (gameId != null && p.JoinedRoom.GameId != gameId) return false;
            Entry e = p.JoinedRoom.Entries.First(x => x.PlayerId == playerId);
            e.BaseScore += amount;
            if (paid && e.SpinBalance > 0) e.SpinBalance--;
            return true;
        }

        /// <summary>Bets in the lobby's games count as turnover; reaching the goal gives a ticket and starts the count again.</summary>
        public void AddTurnover(Player p, long amount)
        {
            p.Turnover += amount;
            while (p.Turnover >= TurnoverGoal)
            {
                p.Turnover -= TurnoverGoal;
                p.Tickets++;
            }
        }

        /// <summary>Once the joined room's session has closed, records its result in the player's history and keeps it
        /// for the next login. Returns whether the session has closed.</summary>
        public bool Settle(Player p)
        {
            Room room = p.JoinedRoom;
            if (room == null) return true;
            if (Now < room.Session.ClosingTs) return false;
            int rank = RankOf(room, p.PlayerId);
            Entry e = room.Entries.First(x => x.PlayerId == p.PlayerId);
            p.History.Add(new HistoryEntry
            {
                StartTs = room.Session.StartTs,
                RoomType = room.Type,
                Score = e.BaseScore,
                Participants = room.Entries.Count,
                MaxParticipants = room.MaxPlayers,
                Rank = rank,
            });
            p.UnreportedResult = room;
            p.JoinedRoom = null;
            return true;
        }

        /// <summary>Prize in coins for a rank in a room type with so many players: more than 20 players doubles it.</summary>
        public long Prize(int roomType, int rank, int participants)
        {
            if (rank < 1 || rank > rankShare.Length || roomType < 1 || roomType > 4) return 0;
            long prize = (long)(firstPrize[roomType - 1] * rankShare[rank - 1]);
            return participants > 20 ? prize * 2 : prize;
        }

        public int RewardedRanks { get { return rankShare.Length; } }

        public long InCurrency(long coins, string currency)
        {
            double rate;
            if (!CurrencyRates.TryGetValue(currency ?? string.Empty, out rate)) rate = 1.0;
            return (long)Math.Round(coins * rate);
        }
    }
}
