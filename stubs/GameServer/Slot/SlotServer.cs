// Stand-in for the slot game servers (G3 UnityUI rooms and G2/G1 SlotMachineCore rooms): ServerInfo, Login, Spin,
// FreeSpin, PreFreeSpin, JackpotStatus, Bonus and Jackpot over HTTP POST JSON, one server for every room.
//
// Plain HTTP on 127.0.0.1 (a free port). The game service URL is BaseUrl + "/" (it ends with "/"; the client appends
// the method name). A path prefix is allowed and ignored (e.g. ".../p051/Spin"): the route is the last path segment,
// the room is the request's SlotId (string or number).
//
// Endpoints (POST, JSON body as the client's connectors write it):
//   GET  ServerInfo                                  {Status, ProtocolVersion}
//   Login {ProtocolVersion, SlotId, Client, SessionId(ticket)}  the state reply (below) with LastSpinResult
//   Spin {ProtocolVersion, SessionId, Client, SlotId, BetValue, LineBet, TotalLines}
//                                                    the state reply with TotalCoinsWin, SpinResult, WinningLines,
//                                                    WinningScatter, AddFreeSpins, Multiplier, Jackpot, BonusAmount
//   FreeSpin {…, FreeType}                           the same for one free spin (no bet; the room's multiplier)
//   PreFreeSpin {…, SlotId (string), FreeType}       the chosen FreeType starts the pending free spins (rooms whose
//                                                    trigger awards the count first: CurrentMode 2 until then)
//   JackpotStatus {…}                                Grand/Major/Minor/Mini (integer strings) + *History[{TimeStamp,
//                                                    Amount, Player, SlotId}]
//   Bonus {…}                                        pays the pending bonus: {BonusAmount, TotalCoins}
//   Jackpot {…}                                      the last jackpot won: {Jackpot{Type, Amount}, TotalCoins}
// State reply: Status, SessionId, Username, TotalCoins, Mdata{PLB["1",…], DLB, DTL, DBV, AvgLineBet}, BetValue,
// TotalLines, LineBet, CurrentMode (0 base, 1 free spins), FreeType, TotalFreeSpins, CurrentFreeSpins, TotalRetrigger,
// NextRespin, SubFeatureType, SubFeatureSymbol, FSState{TotalFreeSpins, CurrentFreeSpins, TotalWin}, PreFSState
// {Pending}, GameData{} (always objects). SpinResult / LastSpinResult: [{Reel, Symbols[rows]}]: top row first for
// G2 rooms, bottom row first for G3 rooms (the G3 client flips each reel; Pos rows likewise).
// WinningLines: [{CoinsWin, Direction 1, Line (the room's LineBase: 1 for G3, 0 for G2), NumberOfSymbol, Symbol,
// Pos[[row]…]}]. WinningScatter: [{Symbol, NumberOfSymbol, CoinsWin, Direction}].
//
// Statuses: 200 OK; 401 unknown session; 400 bad request; 40701 (G3) / 701 (G2) invalid bet; 40703 (G3) / 703 (G2)
// insufficient coins; 404 no such endpoint. Every reply echoes the SessionId.
//
// Accounts: a lobby ticket is accepted through AcceptTicket(ticket, user, balance); an unknown ticket opens a guest
// account with GuestBalance coins. Balance falls by LineBet x TotalLines on Spin and rises by each win.
// Features: 3+ scatters → free spins (rooms with StickyWildsInFreeSpins keep the trigger spin's wilds and each wild landed in them) (or a pending choice when the room's PreFreeSpinChoice is set); 3+ bonus symbols
// → BonusAmount (paid by Bonus); 3+ jackpot symbols → a jackpot tier (3 Mini, 4 Minor, 5 Major) paid at once; a reel of
// wilds (rooms with WildReelRespin) → NextRespin 1, and the next Spin is a re-spin without bet that holds that reel.
//
// Settings (public members): Seed (constructor), GuestBalance, Rooms (SlotRoomSpec per SlotId; unknown ids get a
// default room), ForceNext (grid[reel][row], row 0 = top in every room: the next Spin/FreeSpin shows it instead of a draw; a test
// sets it to trigger features deterministically), Requests() (the log "METHOD /path").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer.Slot
{
    public partial class SlotServer
    {
        public class Account
        {
            public string User;
            public double Balance;
            /// <summary>The account's state in each room (last reels, free spins): kept across game logins.</summary>
            public readonly Dictionary<string, RoomState> Rooms = new Dictionary<string, RoomState>();
        }

        public class RoomState
        {
            public long LineBet;
            public int TotalLines;
            public int BetValue = 1;
            public int Mode;
            public int FreeType = -1;
            public int TotalFreeSpins;
            public int CurrentFreeSpins;
            public int TotalRetrigger;
            public int Multiplier = 1;
            public long FreeSpinWin;
            public bool PendingChoice;
            public long PendingBonus;
            public int LastJackpotType = -1;
            public long LastJackpotAmount;
            public int[][] LastReels;
            public int NextRespin;
            public bool[] HeldReels;
            /// <summary>The wilds held through the free spins (rooms with StickyWildsInFreeSpins): [reel][row], row 0 = top.</summary>
            public bool[][] StickyWilds;
        }

        public class Session
        {
            public string Id;
            public Account Account;
            public Dictionary<string, RoomState> Rooms { get { return Account.Rooms; } }
        }

        /// <summary>The G3 (UnityUI) rooms: protocol 25.0.0, lines counted from one, 407xx statuses.</summary>
        public static readonly string[] G3Rooms = { "4400", "4501", "4600", "6200", "6800", "6900", "6901", "7100", "7300", "7400", "7600" };

        public long GuestBalance = 100000;
        public int[][] ForceNext;
        public readonly Dictionary<string, SlotRoomSpec> Rooms = new Dictionary<string, SlotRoomSpec>();
        /// <summary>Raised after each settled spin, G3 or G2 (a free spin or re-spin has bet 0), outside the server's lock:
        /// the account's user, the room (SlotId), the bet and the win.</summary>
        public event Action<string, string, long, long> SpinSettled;

        readonly object gate = new object();
        readonly Random random;
        readonly JsonHttpHost host;
        readonly Dictionary<string, Account> tickets = new Dictionary<string, Account>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly List<string> requestLog = new List<string>();
        readonly long[] jackpotBase = { 500000, 50000, 5000, 500 };
        readonly long[] jackpots = new long[4];
        readonly List<JsonObject>[] jackpotHistory = { new List<JsonObject>(), new List<JsonObject>(), new List<JsonObject>(), new List<JsonObject>() };
        int guestCount;
        // The SpinSettled call of the request being handled, made once the lock is released.
        Action settledSpin;

        public string BaseUrl { get { return host.BaseUrl; } }
        public string GameServiceUrl { get { return host.BaseUrl + "/"; } }

        public SlotServer(int seed = 7300)
        {
            random = new Random(seed);
            Array.Copy(jackpotBase, jackpots, 4);
            host = new JsonHttpHost("SlotServer", Handle, e => Error(500, "-1", e.Message).ToJsonString());
        }

        /// <summary>Starts listening and returns the game service URL (ending with "/").</summary>
        public string Start()
        {
            host.Start();
            return GameServiceUrl;
        }

        public void Stop()
        {
            host.Stop();
        }

        /// <summary>A game ticket from the lobby: logging in with it opens this player's account.</summary>
        public void AcceptTicket(string ticket, string user, double balance)
        {
            lock (gate)
            {
                Account account = null;
                foreach (Account a in tickets.Values)
                {
                    if (a.User == user) { account = a; break; }
                }
                if (account == null) account = new Account { User = user };
                account.Balance = balance;
                tickets[ticket] = account;
            }
        }

        public double BalanceOf(string user)
        {
            lock (gate)
            {
                foreach (Account a in tickets.Values) if (a.User == user) return a.Balance;
                return -1;
            }
        }

        public string[] Requests()
        {
            lock (gate) return requestLog.ToArray();
        }

        public SlotRoomSpec Room(string slotId)
        {
            lock (gate)
            {
                SlotRoomSpec spec;
                int number;
                // The G2/G1 spin requests carry the room id as a number (SpinManager: int.Parse(GameId)): "06" comes as 6.
                if (!Rooms.TryGetValue(slotId, out spec) && int.TryParse(slotId, out number))
                {
                    foreach (SlotRoomSpec room in Rooms.Values) if (int.TryParse(room.SlotId, out int id) && id == number) spec = room;
                }
                if (spec == null)
                {
                    spec = new SlotRoomSpec(slotId);
                    spec.LineBase = IsG3(slotId) ? 1 : 0;
                    spec.RowsBottomFirst = IsG3(slotId);
                    // The G3 rooms' scenes hold no bonus game (no BonusGame pop-out) that would send the Bonus request:
                    // three bonus symbols award nothing there.
                    if (IsG3(slotId)) spec.BonusMultiplier = 0;
                    if (slotId == "7300")
                    {
                        // Room 7300's scene (its DefaultSpec.Symbol.jackpotId) has a jackpot symbol of its own, id 11,
                        // that pays no line: symbols 1-10 keep their pays.
                        spec.SymbolCount = 11;
                        spec.JackpotId = 11;
                        spec.Paytable = SlotRoomSpec.RankedPaytable(10);
                        // Its wild presenter holds a reel of wilds for a re-spin (Room7300WildPresenter): each strip has
                        // a stack of three wilds, so a reel of wilds lands now and then.
                        spec.WildReelRespin = true;
                        spec.WildStack = 3;
                    }
                    else if (slotId == "4400")
                    {
                        // Room 4400's scene: three scatters start its pre-free-spin game, which shows the spins awarded
                        // and sends the PreFreeSpin request (FreeType 1) when it ends.
                        spec.LineBets = new long[] { 1, 2, 5, 10, 25, 50 };
                        // Its jackpot symbol, id 11 as in room 7300, pays no line.
                        spec.SymbolCount = 11;
                        spec.JackpotId = 11;
                        spec.Paytable = SlotRoomSpec.RankedPaytable(10);
                        spec.PreFreeSpinChoice = true;
                        spec.PreFreeSpinCountFirst = true;
                        // Its wilds stick through the free spins, from the trigger spin's on (Room4400_StickyWildPresenter shows them).
                        spec.StickyWildsInFreeSpins = true;
                    }
                    Rooms[slotId] = spec;
                }
                if (spec.Strips == null || spec.Paytable == null) spec.Build(random);
                return spec;
            }
        }

        public static bool IsG3(string slotId)
        {
            return Array.IndexOf(G3Rooms, slotId) >= 0;
        }

        string Handle(string method, string path, System.Collections.Specialized.NameValueCollection query, string body, out int httpStatus)
        {
            httpStatus = 200;
            string route = path.TrimEnd('/');
            string prefix = route.Substring(0, route.LastIndexOf('/') + 1);
            route = route.Substring(route.LastIndexOf('/') + 1);
            JsonObject req = null;
            if (!string.IsNullOrEmpty(body))
            {
                try { req = JsonNode.Parse(body) as JsonObject; } catch (JsonException) { }
            }
            if (req == null) req = new JsonObject();
            string text;
            Action settled;
            lock (gate)
            {
                requestLog.Add(method + " " + path);
                JsonObject reply;
                switch (route)
                {
                    case "ServerInfo": reply = ServerInfo(prefix); break;
                    case "Login": reply = Login(req); break;
                    case "Spin": reply = Spin(req, false); break;
                    case "FreeSpin": reply = Spin(req, true); break;
                    case "PreFreeSpin": reply = PreFreeSpin(req); break;
                    case "JackpotStatus": reply = JackpotStatus(req); break;
                    case "Bonus": reply = Bonus(req); break;
                    case "Jackpot": reply = Jackpot(req); break;
                    default: httpStatus = 404; reply = Error(404, Str(req, "SessionId"), "no such endpoint"); break;
                }
                text = reply.ToJsonString();
                settled = settledSpin;
                settledSpin = null;
            }
            if (settled != null) settled();
            return text;
        }

        // ---------------- endpoints ----------------
        JsonObject ServerInfo(string prefix)
        {
            // A simulator-style prefix "/pNNN/" names the G2 server, whose protocol is "NNN.0.0".
            string version = "25.0.0";
            string p = prefix.Trim('/');
            int n;
            if (p.StartsWith("p") && int.TryParse(p.Substring(1), out n)) version = n + ".0.0";
            return new JsonObject { ["Status"] = 200, ["ProtocolVersion"] = version };
        }

        JsonObject Login(JsonObject req)
        {
            string ticket = Str(req, "SessionId");
            string slotId = Str(req, "SlotId");
            if (string.IsNullOrEmpty(slotId)) return Error(400, ticket, "SlotId missing");
            Account account;
            if (string.IsNullOrEmpty(ticket) || ticket == "-1" || !tickets.TryGetValue(ticket, out account))
            {
                guestCount++;
                account = new Account { User = "guest" + guestCount, Balance = GuestBalance };
                if (string.IsNullOrEmpty(ticket) || ticket == "-1") ticket = "guest-" + Guid.NewGuid().ToString("N");
                tickets[ticket] = account;
            }
            Session session;
            if (!sessions.TryGetValue(ticket, out session))
            {
                session = new Session { Id = ticket, Account = account };
                sessions[ticket] = session;
            }
            SlotRoomSpec spec = Room(slotId);
            RoomState state = State(session, spec);
            if (state.LastReels == null) state.LastReels = spec.Draw(random);
            JsonObject reply = StateReply(session, spec, state);
            reply["LastSpinResult"] = Reels(state.LastReels, spec.RowsBottomFirst);
            return reply;
        }

        JsonObject Spin(JsonObject req, bool free)
        {
            string sessionId = Str(req, "SessionId");
            Session session;
            if (sessionId == null || !sessions.TryGetValue(sessionId, out session)) return Error(401, sessionId, "unknown session");
            string slotId = Str(req, "SlotId");
            if (string.IsNullOrEmpty(slotId)) return Error(400, sessionId, "SlotId missing");
            SlotRoomSpec spec = Room(slotId);
            RoomState state = State(session, spec);
            bool g3 = IsG3(slotId);

            long bet = 0;
            int multiplier = 1;
            bool respin = !free && state.NextRespin > 0;
            if (respin)
            {
                // A re-spin: no bet; the held wild reels stay.
                state.NextRespin = 0;
            }
            else if (!free)
            {
                if (state.Mode != 0 && state.CurrentFreeSpins < state.TotalFreeSpins) return Error(g3 ? 40701 : 701, sessionId, "free spins pending");
                long lineBet = Num(req, "LineBet");
                int totalLines = (int)Num(req, "TotalLines");
                if (totalLines <= 0) totalLines = spec.Lines.Length;
                if (lineBet <= 0 || totalLines > spec.Lines.Length) return Error(g3 ? 40701 : 701, sessionId, "invalid bet");
                bet = lineBet * totalLines;
                if (session.Account.Balance < bet) return Error(g3 ? 40703 : 703, sessionId, "insufficient coins");
                state.LineBet = lineBet;
                state.TotalLines = totalLines;
                int betValue = (int)Num(req, "BetValue");
                state.BetValue = betValue > 0 ? betValue : 1;
                session.Account.Balance -= bet;
                for (int i = 0; i < 4; i++) jackpots[i] += Math.Max(1, bet / (100 * (i + 1)));
            }
            else
            {
                if (state.Mode == 0 || state.PendingChoice || state.CurrentFreeSpins >= state.TotalFreeSpins) return Error(400, sessionId, "no free spins");
                multiplier = state.Multiplier;
                state.CurrentFreeSpins++;
            }

            int[][] grid = ForceNext ?? spec.Draw(random);
            ForceNext = null;
            for (int r = 0; respin && state.HeldReels != null && r < grid.Length; r++)
            {
                if (state.HeldReels[r])
                {
                    for (int y = 0; y < grid[r].Length; y++) grid[r][y] = spec.WildId;
                }
            }
            if (spec.WildReelRespin && !free)
            {
                // A reel of wilds not held yet is held for one more re-spin; with none new the held reels go.
                bool[] held = state.HeldReels ?? new bool[grid.Length];
                bool added = false;
                for (int r = 0; r < grid.Length; r++)
                {
                    if (!held[r] && Array.TrueForAll(grid[r], symbol => symbol == spec.WildId))
                    {
                        held[r] = true;
                        added = true;
                    }
                }
                state.NextRespin = added ? 1 : 0;
                state.HeldReels = added ? held : null;
            }
            if (free && spec.StickyWildsInFreeSpins)
            {
                if (state.StickyWilds == null) state.StickyWilds = new bool[grid.Length][];
                for (int r = 0; r < grid.Length; r++)
                {
                    if (state.StickyWilds[r] == null) state.StickyWilds[r] = new bool[grid[r].Length];
                    for (int y = 0; y < grid[r].Length; y++)
                    {
                        if (state.StickyWilds[r][y]) grid[r][y] = spec.WildId;
                        else if (grid[r][y] == spec.WildId) state.StickyWilds[r][y] = true;
                    }
                }
            }
            state.LastReels = grid;
            SlotRoomSpec.Evaluation e = spec.Evaluate(grid, state.LineBet, state.TotalLines, multiplier);
            long win = e.LineWin + e.ScatterWin;

            int addFreeSpins = 0;
            if (e.ScatterCount >= 3)
            {
                if (!free && spec.StickyWildsInFreeSpins) state.StickyWilds = Array.ConvertAll(grid, reel => Array.ConvertAll(reel, symbol => symbol == spec.WildId));
                if (!free && spec.PreFreeSpinChoice)
                {
                    state.PendingChoice = true;
                    if (spec.PreFreeSpinCountFirst)
                    {
                        state.Mode = 2;
                        state.FreeType = -1;
                        state.TotalFreeSpins = spec.FreeSpinCount;
                        state.CurrentFreeSpins = 0;
                        state.TotalRetrigger = 0;
                        state.FreeSpinWin = 0;
                    }
                }
                else
                {
                    addFreeSpins = spec.FreeSpinCount;
                    if (free) state.TotalRetrigger++;
                    else
                    {
                        state.Mode = 1;
                        state.TotalFreeSpins = 0;
                        state.CurrentFreeSpins = 0;
                        state.FreeSpinWin = 0;
                        state.Multiplier = spec.FreeSpinMultiplier;
                        state.FreeType = 0;
                    }
                    state.TotalFreeSpins += addFreeSpins;
                }
            }
            long bonus = 0;
            if (spec.BonusId != 0 && e.BonusCount >= 3)
            {
                bonus = state.LineBet * state.TotalLines * spec.BonusMultiplier;
                state.PendingBonus += bonus;
            }
            int jackpotType = -1;
            long jackpotAmount = 0;
            if (spec.JackpotId != 0 && e.JackpotCount >= 3)
            {
                jackpotType = e.JackpotCount >= 6 ? 0 : 6 - e.JackpotCount;
                jackpotAmount = jackpots[jackpotType];
                jackpots[jackpotType] = jackpotBase[jackpotType];
                jackpotHistory[jackpotType].Insert(0, new JsonObject
                {
                    ["TimeStamp"] = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 8 * 3600).ToString(CultureInfo.InvariantCulture),
                    ["Amount"] = jackpotAmount.ToString(CultureInfo.InvariantCulture),
                    ["Player"] = session.Account.User,
                    ["SlotId"] = slotId,
                });
                win += jackpotAmount;
                state.LastJackpotType = jackpotType;
                state.LastJackpotAmount = jackpotAmount;
            }
            session.Account.Balance += win;
            string user = session.Account.User;
            settledSpin = () => SpinSettled?.Invoke(user, slotId, bet, win);
            if (free)
            {
                state.FreeSpinWin += win;
            }
            bool lastFree = free && state.CurrentFreeSpins >= state.TotalFreeSpins;

            JsonObject reply = StateReply(session, spec, state);
            reply["TotalCoinsWin"] = win;
            reply["SpinResult"] = Reels(grid, spec.RowsBottomFirst);
            JsonArray lines = new JsonArray();
            foreach (SlotRoomSpec.LineWin w in e.Lines)
            {
                JsonArray pos = new JsonArray();
                foreach (int row in w.Rows) pos.Add(new JsonArray(spec.RowsBottomFirst ? spec.Rows - 1 - row : row));
                lines.Add(new JsonObject
                {
                    ["CoinsWin"] = w.CoinsWin, ["Direction"] = 1, ["Line"] = w.Line,
                    ["NumberOfSymbol"] = w.Count, ["Symbol"] = w.Symbol, ["Pos"] = pos,
                });
            }
            reply["WinningLines"] = lines;
            JsonArray scatters = new JsonArray();
            if (e.ScatterCount >= 3)
            {
                scatters.Add(new JsonObject
                {
                    ["Symbol"] = spec.ScatterId, ["NumberOfSymbol"] = e.ScatterCount, ["CoinsWin"] = e.ScatterWin, ["Direction"] = 1,
                });
            }
            reply["WinningScatter"] = scatters;
            reply["AddFreeSpins"] = addFreeSpins;
            // G2 rooms count the spin in progress from one: at the trigger the first free spin is current
            // (SlotData.FreeSpinRemains = total - current + 1).
            if (!g3 && !free && addFreeSpins > 0) reply["CurrentFreeSpins"] = 1;
            reply["Multiplier"] = multiplier;
            reply["Jackpot"] = new JsonObject { ["Type"] = jackpotType, ["Amount"] = jackpotAmount };
            reply["BonusAmount"] = bonus;
            if (lastFree)
            {
                // The last free spin: the summary's total stays in FSState, the room goes back to base play.
                reply["FSState"] = new JsonObject
                {
                    ["TotalFreeSpins"] = state.TotalFreeSpins, ["CurrentFreeSpins"] = state.CurrentFreeSpins, ["TotalWin"] = state.FreeSpinWin,
                };
                state.Mode = 0;
                state.FreeType = -1;
                state.Multiplier = 1;
                state.TotalRetrigger = 0;
                state.StickyWilds = null;
                reply["CurrentMode"] = 0;
            }
            return reply;
        }

        JsonObject PreFreeSpin(JsonObject req)
        {
            string sessionId = Str(req, "SessionId");
            Session session;
            if (sessionId == null || !sessions.TryGetValue(sessionId, out session)) return Error(401, sessionId, "unknown session");
            SlotRoomSpec spec = Room(Str(req, "SlotId") ?? string.Empty);
            RoomState state = State(session, spec);
            int freeType = (int)Num(req, "FreeType");
            if (!state.PendingChoice || freeType < 0 || freeType >= spec.FreeSpinChoices.Length) return Error(400, sessionId, "no choice pending");
            state.PendingChoice = false;
            state.Mode = 1;
            state.FreeType = freeType;
            if (!spec.PreFreeSpinCountFirst) state.TotalFreeSpins = spec.FreeSpinChoices[freeType][0];
            state.Multiplier = spec.FreeSpinChoices[freeType][1];
            state.CurrentFreeSpins = 0;
            state.FreeSpinWin = 0;
            JsonObject reply = StateReply(session, spec, state);
            reply["AddFreeSpins"] = state.TotalFreeSpins;
            reply["Multiplier"] = state.Multiplier;
            return reply;
        }

        JsonObject JackpotStatus(JsonObject req)
        {
            string[] names = { "Grand", "Major", "Minor", "Mini" };
            JsonObject reply = new JsonObject { ["Status"] = 200, ["SessionId"] = Str(req, "SessionId") ?? "-1" };
            for (int i = 0; i < 4; i++)
            {
                reply[names[i]] = jackpots[i].ToString(CultureInfo.InvariantCulture);
                JsonArray history = new JsonArray();
                foreach (JsonObject h in jackpotHistory[i]) history.Add(h.DeepClone());
                reply[names[i] + "History"] = history;
            }
            return reply;
        }

        JsonObject Bonus(JsonObject req)
        {
            string sessionId = Str(req, "SessionId");
            Session session;
            if (sessionId == null || !sessions.TryGetValue(sessionId, out session)) return Error(401, sessionId, "unknown session");
            RoomState state = State(session, Room(Str(req, "SlotId") ?? string.Empty));
            long amount = state.PendingBonus;
            state.PendingBonus = 0;
            session.Account.Balance += amount;
            return new JsonObject { ["Status"] = 200, ["SessionId"] = sessionId, ["BonusAmount"] = amount, ["TotalCoins"] = session.Account.Balance };
        }

        JsonObject Jackpot(JsonObject req)
        {
            string sessionId = Str(req, "SessionId");
            Session session;
            if (sessionId == null || !sessions.TryGetValue(sessionId, out session)) return Error(401, sessionId, "unknown session");
            RoomState state = State(session, Room(Str(req, "SlotId") ?? string.Empty));
            return new JsonObject
            {
                ["Status"] = 200, ["SessionId"] = sessionId, ["TotalCoins"] = session.Account.Balance,
                ["Jackpot"] = new JsonObject { ["Type"] = state.LastJackpotType, ["Amount"] = state.LastJackpotAmount },
            };
        }

        // ---------------- helpers ----------------
        RoomState State(Session session, SlotRoomSpec spec)
        {
            RoomState state;
            if (!session.Rooms.TryGetValue(spec.SlotId, out state))
            {
                state = new RoomState { TotalLines = spec.Lines.Length, LineBet = spec.LineBets[0] };
                session.Rooms[spec.SlotId] = state;
            }
            return state;
        }

        JsonObject StateReply(Session session, SlotRoomSpec spec, RoomState state)
        {
            JsonArray plb = new JsonArray();
            foreach (long b in spec.LineBets) plb.Add(b.ToString(CultureInfo.InvariantCulture));
            return new JsonObject
            {
                ["Status"] = 200,
                ["SessionId"] = session.Id,
                ["Username"] = session.Account.User,
                ["TotalCoins"] = session.Account.Balance,
                ["Mdata"] = new JsonObject
                {
                    ["PLB"] = plb, ["DLB"] = spec.LineBets[0], ["DTL"] = spec.Lines.Length, ["DBV"] = 1, ["AvgLineBet"] = state.LineBet,
                },
                ["BetValue"] = state.BetValue,
                ["TotalLines"] = state.TotalLines,
                ["LineBet"] = state.LineBet,
                ["CurrentMode"] = state.Mode,
                ["FreeType"] = state.FreeType,
                ["TotalFreeSpins"] = state.TotalFreeSpins,
                ["CurrentFreeSpins"] = state.CurrentFreeSpins,
                ["TotalRetrigger"] = state.TotalRetrigger,
                ["NextRespin"] = state.NextRespin,
                ["SubFeatureType"] = 0,
                ["SubFeatureSymbol"] = 0,
                ["FSState"] = new JsonObject
                {
                    ["TotalFreeSpins"] = state.TotalFreeSpins, ["CurrentFreeSpins"] = state.CurrentFreeSpins, ["TotalWin"] = state.FreeSpinWin,
                },
                ["PreFSState"] = new JsonObject { ["Pending"] = state.PendingChoice ? 1 : 0 },
                ["GameData"] = new JsonObject(),
            };
        }

        static JsonArray Reels(int[][] grid, bool bottomFirst)
        {
            JsonArray reels = new JsonArray();
            for (int r = 0; r < grid.Length; r++)
            {
                JsonArray symbols = new JsonArray();
                for (int y = 0; y < grid[r].Length; y++) symbols.Add(grid[r][bottomFirst ? grid[r].Length - 1 - y : y]);
                reels.Add(new JsonObject { ["Reel"] = r, ["Symbols"] = symbols });
            }
            return reels;
        }

        static JsonObject Error(int status, string sessionId, string description)
        {
            return new JsonObject { ["Status"] = status, ["StatusDescription"] = description, ["SessionId"] = sessionId ?? "-1" };
        }

        static string Str(JsonObject o, string key)
        {
            JsonNode n;
            if (!o.TryGetPropertyValue(key, out n) || n == null) return null;
            return n is JsonValue ? n.ToString() : n.ToJsonString();
        }

        static long Num(JsonObject o, string key)
        {
            string s = Str(o, key);
            double d;
            return s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
        }
    }
}
