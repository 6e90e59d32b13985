// Stand-in for the star-rank service's state (PelveRix star ranking): sessions of each schedule, one room per game
// in each session, players' wins per room, and the reward table.
//
// A schedule runs back-to-back sessions of SessionSeconds, the first starting when the server starts. Bots play each
// room at their own rate; a player's win in a room grows by AddWin (the game server reports it). Closed sessions the
// player played are the player's history, with the rank and the reward of that rank.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer.Tournament
{
    public class StarRankState
    {
        public class Entry
        {
            public string PlayerId;
            public string Name;
            public bool IsBot;
            public long Won;
            public int RatePerSecond;
        }

        public int SessionSeconds = 3600;
        public readonly List<string> Games = new List<string> { "4400", "5100", "6300", "7600" };
        // Reward of ranks 1..5, in coins; currencies use the tournament's rates.
        static readonly long[] rankReward = { 5000, 2500, 1000, 500, 250 };
        static readonly string[] botNames = { "StarHunter", "GalaxyAce", "Nova88", "CometRider", "LunaLuck", "OrionWin", "Pulsar", "Zenith" };

        readonly TournamentState tournament;
        readonly long firstStart;
        // session id -> room id -> entries
        readonly Dictionary<long, Dictionary<int, List<Entry>>> rooms = new Dictionary<long, Dictionary<int, List<Entry>>>();

        public StarRankState(TournamentState _tournament)
        {
            tournament = _tournament;
            firstStart = tournament.Now;
        }

        long Index(long ts) { return Math.Max(0, (ts - firstStart) / SessionSeconds); }
        long SessionId(int scheduleId, long index) { return scheduleId * 100000L + index + 1; }
        long StartOf(long sessionId) { return firstStart + (sessionId % 100000L - 1) * SessionSeconds; }

        public JsonObject GetSession(JsonObject reply, int scheduleId)
        {
            reply["Sessions"] = new JsonArray(Session(SessionId(scheduleId, Index(tournament.Now))));
            return reply;
        }

        /// <summary>The session before the running one; during the first session a session of id 0 (the app's "none").</summary>
        public JsonObject GetPrevSession(JsonObject reply, int scheduleId)
        {
            long index = Index(tournament.Now);
            reply["Sessions"] = new JsonArray(index == 0 ? new JsonObject { ["Id"] = 0, ["StartTS"] = 0, ["EndTS"] = 0, ["Rooms"] = new JsonArray() } : Session(SessionId(scheduleId, index - 1)));
            return reply;
        }

        JsonObject Session(long sessionId)
        {
            long start = StartOf(sessionId);
            var roomList = new JsonArray();
            for (int i = 0; i < Games.Count; i++)
            {
                roomList.Add(string.Join("|", i + 1, Games[i], Room(sessionId, i + 1).Count));
            }
            return new JsonObject { ["Id"] = sessionId, ["StartTS"] = start, ["EndTS"] = start + SessionSeconds, ["Rooms"] = roomList };
        }

        /// <summary>TP total players, Me the asking player's line (rank 0 when not playing), LB "rank|name|won|id".</summary>
        public JsonObject GetLeaderboard(JsonObject reply, long sessionId, int roomId, string playerId, string playerName)
        {
            if (sessionId <= 0 || roomId < 1 || roomId > Games.Count)
            {
                reply["Status"] = 404;
                reply["Description"] = "No such session or room.";
                return reply;
            }
            var ranked = Ranked(sessionId, roomId);
            var lines = new JsonArray();
            for (int i = 0; i < ranked.Count; i++) lines.Add(string.Join("|", i + 1, ranked[i].Name, Won(sessionId, ranked[i]), ranked[i].PlayerId));
            int me = ranked.FindIndex(e => e.PlayerId == playerId);
            reply["TP"] = ranked.Count.ToString();
            reply["Me"] = me < 0 ? string.Join("|", 0, playerName, 0, playerId) : string.Join("|", me + 1, playerName, Won(sessionId, ranked[me]), playerId);
            reply["LB"] = lines;
            return reply;
        }

        /// <summary>"sid|start|end|rank|payout|gold:purple:green|gameId" for each closed session room the player played.</summary>
        public JsonObject GetPlayerHistory(JsonObject reply, string playerId)
        {
            var lines = new JsonArray();
            long now = tournament.Now;
            foreach (var session in rooms.OrderBy(kv => kv.Key))
            {
                long start = StartOf(session.Key);
                if (start + SessionSeconds > now) continue;
                foreach (var room in session.Value)
                {
                    var ranked = Ranked(session.Key, room.Key);
                    int i = ranked.FindIndex(e => e.PlayerId == playerId);
                    if (i < 0) continue;
                    // The reward is the rank's balls "gold:purple:green" (empty past the rewarded ranks).
                    string reward = i < rankReward.Length ? string.Join(":", Balls(i)) : string.Empty;
                    lines.Add(string.Join("|", session.Key, start, start + SessionSeconds, i + 1, ranked[i].Won, reward, Games[room.Key - 1]));
                }
            }
            reply["History"] = lines;
            return reply;
        }

        /// <summary>Bonus: per rank row, the balls lit; Rwrd: per currency, the [min,max] pay of the luxury, supreme and
        /// common ranges.</summary>
        public JsonObject RewardConfig(JsonObject reply)
        {
            var bonus = new JsonArray();
            for (int rank = 0; rank < rankReward.Length; rank++)
            {
                int[] balls = Balls(rank);
                bonus.Add(new JsonArray(balls[0], balls[1], balls[2]));
            }
            var rwrd = new JsonObject();
            foreach (var currency in tournament.CurrencyRates.Keys)
            {
                rwrd[currency] = new JsonArray(
                    new JsonArray(tournament.InCurrency(rankReward[0], currency), tournament.InCurrency(rankReward[0] * 2, currency)),
                    new JsonArray(tournament.InCurrency(rankReward[2], currency), tournament.InCurrency(rankReward[1], currency)),
                    new JsonArray(tournament.InCurrency(rankReward[4], currency), tournament.InCurrency(rankReward[3], currency)));
            }
            reply["Bonus"] = bonus;
            reply["Rwrd"] = rwrd;
            return reply;
        }

        // The gold, purple and green balls of a rank (0-based): gold for the first, purple for the top three, green for all rewarded.
        static int[] Balls(int rank) { return new[] { rank < 1 ? 1 : 0, rank < 3 ? 1 : 0, 1 }; }

        /// <summary>Adds a win in the game's room of every schedule's running session (schedule 1 unless asked before).</summary>
        public void AddWin(string playerId, string name, string gameId, long amount)
        {
            int roomId = Games.IndexOf(gameId) + 1;
            if (roomId < 1) return;
            long index = Index(tournament.Now);
            var scheduleIds = rooms.Keys.Select(k => (int)(k / 100000L)).Distinct().ToList();
            if (scheduleIds.Count == 0) scheduleIds.Add(1);
            foreach (int scheduleId in scheduleIds)
            {
                var entries = Room(SessionId(scheduleId, index), roomId);
                var e = entries.FirstOrDefault(x => x.PlayerId == playerId);
                if (e == null) entries.Add(e = new Entry { PlayerId = playerId, Name = name });
                e.Won += amount;
            }
        }

        List<Entry> Room(long sessionId, int roomId)
        {
            Dictionary<int, List<Entry>> session;
            if (!rooms.TryGetValue(sessionId, out session)) rooms[sessionId] = session = new Dictionary<int, List<Entry>>();
            List<Entry> entries;
            if (!session.TryGetValue(roomId, out entries))
            {
                session[roomId] = entries = new List<Entry>();
                var random = new Random((int)(sessionId % 100000L) * 31 + roomId);
                int bots = 3 + random.Next(6);
                for (int b = 0; b < bots; b++)
                {
                    entries.Add(new Entry { PlayerId = "SR" + sessionId + "-" + roomId + "-" + b, Name = botNames[(b + roomId) % botNames.Length] + (b + 1), IsBot = true, RatePerSecond = 1 + random.Next(20) });
                }
            }
            return entries;
        }

        long Won(long sessionId, Entry e)
        {
            if (!e.IsBot) return e.Won;
            long start = StartOf(sessionId);
            long end = Math.Min(tournament.Now, start + SessionSeconds);
            return Math.Max(0, end - start) * e.RatePerSecond;
        }

        List<Entry> Ranked(long sessionId, int roomId)
        {
            return Room(sessionId, roomId).OrderByDescending(e => Won(sessionId, e)).ToList();
        }
    }
}
