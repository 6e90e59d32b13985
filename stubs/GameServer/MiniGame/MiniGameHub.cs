// Stand-in for the mini-game hub: a SignalR hub (spoken as the JSON-over-WebSocket protocol written at the top of
// stubs/BestHTTP/SignalR.cs) that runs the Tai Xiu (Sic Bo big/small) rounds and its chat room.
//
// Hub methods the client calls (each with one argument, a JSON text):
//   Login   {Ticket (lobby token), ClientType, OperatorId}        -> {Respcde, Body}
//   Command {AppId, Cmd, Body}                                     -> {AppId, Respcde, Cmd, Body}
// and the hub calls the client's "Broadcast" with one JSON text {AppId, Cmd, Body}.
// Tai Xiu (AppId TaiXiuAppId): reply Body {Bdy, Status, Tk}; Tk is the player's session token, handed on JOIN_GAME
// (for the game token the lobby's gamelogin gave) and required on the later commands.
//   2 JOIN_GAME {Tk: game token}  100 BET {Tk, Bty (1 big, 2 small), Bamt}  102 waybill  103 my bets  104 round history
//   broadcasts 200 total bets, 201 result (and the next round), 202 the player's balance.
// Chat (AppId ChatAppId): Body is a JSON text; reply Body is the JSON text {"Body":{Status, RespTs}}.
//   100 JOIN_CHAT {RoomId, Name}  200 LEAVE_CHAT {RoomID}  300 SEND_MESSAGE {RoomId, Message}; broadcast 301 [ts, name, text].
//
// Rounds: BettingSeconds of betting, then the three dice are thrown (seeded random), bets are settled and the result is
// broadcast with the next round, which starts GapSeconds later. Big wins on a total of 11-18, small on 3-10 (the client
// shows no other result). A winning bet is paid back twice (stake and win). The house takes every bet, so nothing is refunded.
// Times are Unix seconds; STANDIN_TAIXIU_ROUND="betting,gap" (seconds) sets the round times. Balances are whole coins;
// the lobby hands the player's balance over on gamelogin and takes it back with BalanceOf.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer.MiniGame
{
    public class MiniGameHub
    {
        public const int JOIN_GAME = 2, BET = 100, WAYBILL_HISTORY = 102, MY_BET_HISTORY = 103, ROUND_HISTORY = 104;
        public const int BROADCAST_TOTAL_BETS = 200, BROADCAST_RESULT = 201, BROADCAST_BALANCE = 202;
        public const int JOIN_CHAT = 100, LEAVE_CHAT = 200, SEND_MESSAGE = 300, BROADCAST_MESSAGE = 301;
        public const int BIG = 1, SMALL = 2;

        public string HubName = "miniGameHub";
        public string TaiXiuAppId = "taixiu";
        public string ChatAppId = "taixiuchat";
        /// <summary>The chat rooms that exist, and how many players each holds.</summary>
        public string[] ChatRooms = { "taixiu" };
        public int ChatRoomSize = 50;
        public int BettingSeconds = 45;
        public int GapSeconds = 20;
        public long[] BetOptions = { 10, 50, 100, 500, 1000, 5000 };
        public int Seed = 7;
        /// <summary>Rounds kept for the waybill and the round history.</summary>
        public int HistorySize = 60;

        /// <summary>Tells whether a lobby token is a live session (the Login ticket); null accepts none.</summary>
        readonly Func<string, bool> isLobbyToken;

        class Player
        {
            public string Id;
            public string Name;
            public double Balance;
            public string SessionToken;
            public List<JsonObject> Bets = new List<JsonObject>();
        }

        class Session
        {
            public WebSocket Socket;
            public string Hub;
            public bool LoggedIn;
            public Player Player;
            public string ChatRoom;
            public string ChatName;
            public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
        }

        class Bet
        {
            public Player Player;
            public int Type;
            public long Amount;
            public long Time;
        }

        class Round
        {
            public long Id;
            public long Start;
            public long Close;
            public List<Bet> Bets = new List<Bet>();
            public int[] Dice;
            public int WinType;
        }

        readonly object gate = new object();
        readonly Dictionary<string, string> tickets = new Dictionary<string, string>();
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly List<Session> sessions = new List<Session>();
        readonly List<Round> history = new List<Round>();
        Random dice;
        Round round;
        HttpListener listener;
        Timer timer;

        public string Url { get; private set; }

        public MiniGameHub(Func<string, bool> _isLobbyToken)
        {
            isLobbyToken = _isLobbyToken;
            // STANDIN_TAIXIU_ROUND="betting,gap" in seconds (e.g. "30,16") shortens the rounds: the client shows the result when
            // its gap countdown reaches 15, so the gap must be 15 or more.
            string[] times = (Environment.GetEnvironmentVariable("STANDIN_TAIXIU_ROUND") ?? string.Empty).Split(',');
            int betting, gap;
            if (times.Length == 2 && int.TryParse(times[0], out betting) && int.TryParse(times[1], out gap) && betting > 0 && gap > 0)
            {
                BettingSeconds = betting;
                GapSeconds = gap;
            }
        }

        /// <summary>Starts on 127.0.0.1 at a free port and returns the hub URL, e.g. "http://127.0.0.1:40123/signalr".</summary>
        public string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Url = "http://127.0.0.1:" + port + "/signalr";
            dice = new Random(Seed);
            lock (gate) round = NewRound(100001, Now());
            new Thread(Serve) { IsBackground = true, Name = "MiniGameHub" }.Start();
            timer = new Timer(_ => Tick(), null, 200, 200);
            return Url;
        }

        public void Stop()
        {
            if (timer != null) timer.Dispose();
            timer = null;
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
            listener = null;
            lock (gate)
            {
                foreach (Session s in sessions)
                {
                    try { s.Socket.Abort(); } catch (Exception) { }
                }
                sessions.Clear();
            }
        }

        /// <summary>The lobby's gamelogin: the game token is good for one JOIN_GAME, and the player's balance moves here.</summary>
        public void AcceptTicket(string gameToken, string playerId, string displayName, double balance)
        {
            lock (gate)
            {
                tickets[gameToken] = playerId;
                Player p;
                if (!players.TryGetValue(playerId, out p)) players[playerId] = p = new Player { Id = playerId };
                p.Name = displayName;
                p.Balance = balance;
            }
        }

        /// <summary>The player's balance here, or null when the player never came.</summary>
        public double? BalanceOf(string playerId)
        {
            lock (gate)
            {
                Player p;
                return players.TryGetValue(playerId, out p) ? p.Balance : (double?)null;
            }
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        Round NewRound(long id, long start)
        {
            return new Round { Id = id, Start = start, Close = start + BettingSeconds };
        }

        // ---------------- rounds ----------------

        void Tick()
        {
            var outbox = new List<KeyValuePair<Session, string>>();
            lock (gate)
            {
                if (round == null || Now() < round.Close) return;
                Round closed = round;
                closed.Dice = new[] { dice.Next(1, 7), dice.Next(1, 7), dice.Next(1, 7) };
                closed.WinType = WinTypeOf(closed.Dice);
                history.Add(closed);
                if (history.Count > HistorySize) history.RemoveAt(0);
                round = NewRound(closed.Id + 1, closed.Close + GapSeconds);

                // Settle each player's bets of the round, then tell each one the new balance.
                var settled = new Dictionary<Player, long[]>();
                foreach (Bet b in closed.Bets)
                {
                    long payout = b.Type == closed.WinType ? b.Amount * 2 : 0;
                    b.Player.Balance += payout;
                    long[] sum;
                    if (!settled.TryGetValue(b.Player, out sum)) settled[b.Player] = sum = new long[2];
                    sum[0] += b.Amount;
                    sum[1] += payout;
                    b.Player.Bets.Insert(0, new JsonObject
                    {
                        ["Rid"] = closed.Id,
                        ["Btm"] = b.Time,
                        ["Bamt"] = b.Amount,
                        ["Rfamt"] = 0,
                        ["Wlamt"] = payout - b.Amount,
                        ["Betresults"] = new JsonArray(closed.Dice[0], closed.Dice[1], closed.Dice[2]),
                        ["Betresulttype"] = closed.WinType,
                    });
                    if (b.Player.Bets.Count > HistorySize) b.Player.Bets.RemoveAt(b.Player.Bets.Count - 1);
                }

                var result = new JsonObject
                {
                    ["Rid"] = closed.Id,
                    ["Svrtme"] = Now(),
                    ["Betresults"] = new JsonArray(closed.Dice[0], closed.Dice[1], closed.Dice[2]),
                    ["Betresulttype"] = closed.WinType,
                    ["Round"] = RoundTimes(round),
                };
                foreach (Session s in sessions)
                {
                    if (s.Player == null) continue;
                    outbox.Add(new KeyValuePair<Session, string>(s, Broadcast(TaiXiuAppId, BROADCAST_RESULT, result)));
                    long[] sum;
                    if (settled.TryGetValue(s.Player, out sum))
                        outbox.Add(new KeyValuePair<Session, string>(s, Broadcast(TaiXiuAppId, BROADCAST_BALANCE, BalanceBody(s.Player, sum[0], sum[1]))));
                }
            }
            foreach (var m in outbox) Send(m.Key, m.Value);
        }

        /// <summary>Big on a total of 11-18, small on 3-10 (the client knows only these two results).</summary>
        public static int WinTypeOf(int[] d)
        {
            int total = d[0] + d[1] + d[2];
            return total >= 11 ? BIG : SMALL;
        }

        static JsonObject RoundTimes(Round r)
        {
            return new JsonObject { ["Rid"] = r.Id, ["Rsbtme"] = r.Start, ["Rcbstme"] = r.Close };
        }

        JsonObject BalanceBody(Player p, long betAmount, long payout)
        {
            return new JsonObject
            {
                ["Balance"] = (long)Math.Floor(p.Balance),
                ["Bamt"] = betAmount,
                ["ValidBamt"] = betAmount,
                ["Payout"] = payout,
                ["WinLoseAmt"] = payout - betAmount,
            };
        }

        JsonObject TotalBets(Round r)
        {
            long big = 0, small = 0;
            var bigPlayers = new HashSet<Player>();
            var smallPlayers = new HashSet<Player>();
            foreach (Bet b in r.Bets)
            {
                if (b.Type == BIG) { big += b.Amount; bigPlayers.Add(b.Player); }
                else { small += b.Amount; smallPlayers.Add(b.Player); }
            }
            return new JsonObject
            {
                ["Big"] = new JsonObject { ["Plybetamt"] = big, ["Plcnt"] = bigPlayers.Count },
                ["Small"] = new JsonObject { ["Plybetamt"] = small, ["Plcnt"] = smallPlayers.Count },
            };
        }

        string Broadcast(string appId, int cmd, JsonNode body)
        {
            var message = new JsonObject
            {
                ["AppId"] = appId,
                ["Cmd"] = cmd,
                ["Body"] = body,
            };
            // The client's hub method "Broadcast" is called with the message as a JSON text.
            var call = new JsonObject { ["H"] = HubName, ["M"] = "Broadcast", ["A"] = new JsonArray(message.ToJsonString()) };
            return call.ToJsonString();
        }

        // ---------------- the socket ----------------

        void Serve()
        {
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                Task.Run(() => Accept(ctx));
            }
        }

        async Task Accept(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            string hubs = ctx.Request.QueryString["hubs"] ?? string.Empty;
            string hub = Array.Find(hubs.Split(','), h => string.Equals(h, HubName, StringComparison.OrdinalIgnoreCase));
            // This stub answers only a WebSocket request to /signalr/connect and gives 404 to
            // everything else, unlike an ASP.NET SignalR server, which also serves the negotiate,
            // start, reconnect, abort and ping requests and the non-WebSocket transports, and
            // checks the connection token that negotiate hands out.
            if (!ctx.Request.IsWebSocketRequest || path != "/signalr/connect" || hub == null)
            {
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
                return;
            }
            HttpListenerWebSocketContext wsc;
            try { wsc = await ctx.AcceptWebSocketAsync(null); }
            catch (Exception) { return; }
            Session session = new Session { Socket = wsc.WebSocket, Hub = hub };
            lock (gate) sessions.Add(session);
            byte[] buffer = new byte[8192];
            try
            {
                while (session.Socket.State == WebSocketState.Open)
                {
                    var text = new StringBuilder();
                    WebSocketReceiveResult r;
                    do
                    {
                        r = await session.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        if (r.MessageType == WebSocketMessageType.Close) break;
                        text.Append(Encoding.UTF8.GetString(buffer, 0, r.Count));
                    }
                    while (!r.EndOfMessage);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        await session.Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        break;
                    }
                    foreach (var m in Receive(session, text.ToString())) Send(m.Key, m.Value);
                }
            }
            catch (Exception) { }
            lock (gate) sessions.Remove(session);
        }

        void Send(Session s, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            s.SendLock.Wait();
            try
            {
                if (s.Socket.State == WebSocketState.Open)
                    s.Socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            }
            catch (Exception) { }
            finally { s.SendLock.Release(); }
        }

        /// <summary>One hub call from the client: its result to the caller, and any broadcasts it causes.</summary>
        List<KeyValuePair<Session, string>> Receive(Session s, string text)
        {
            var outbox = new List<KeyValuePair<Session, string>>();
            JsonObject call;
            try { call = JsonNode.Parse(text) as JsonObject; }
            catch (JsonException) { call = null; }
            if (call == null) return outbox;
            string id = (string)call["I"];
            string method = (string)call["M"];
            JsonArray args = call["A"] as JsonArray;
            JsonObject arg = null;
            try { arg = args != null && args.Count > 0 ? JsonNode.Parse((string)args[0]) as JsonObject : null; }
            catch (Exception) { arg = null; }

            var reply = new JsonObject { ["I"] = id };
            bool login = arg != null && string.Equals(method, "Login", StringComparison.OrdinalIgnoreCase);
            // The lobby is asked outside the hub's lock: the lobby calls the hub (AcceptTicket) under its own.
            string ticket = login ? (string)arg["Ticket"] : null;
            bool ticketGood = login && isLobbyToken != null && !string.IsNullOrEmpty(ticket) && isLobbyToken(ticket);
            lock (gate)
            {
                try
                {
                    if (arg == null) reply["E"] = "bad argument";
                    else if (login) reply["R"] = Login(s, ticketGood);
                    else if (string.Equals(method, "Command", StringComparison.OrdinalIgnoreCase)) reply["R"] = Command(s, arg, outbox);
                    else reply["E"] = "no hub method " + method;
                }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is JsonException)
                {
                    // A field of the wrong kind (a number where a text belongs...): the call fails, the connection stays.
                    outbox.Clear();
                    reply["E"] = "bad argument: " + e.Message;
                }
            }
            outbox.Insert(0, new KeyValuePair<Session, string>(s, reply.ToJsonString()));
            return outbox;
        }

        JsonObject Login(Session s, bool ticketGood)
        {
            s.LoggedIn = ticketGood;
            return new JsonObject { ["Respcde"] = s.LoggedIn ? 200 : 401, ["Body"] = string.Empty };
        }

        JsonObject Command(Session s, JsonObject arg, List<KeyValuePair<Session, string>> outbox)
        {
            string appId = (string)arg["AppId"] ?? string.Empty;
            int cmd = (int)Number(arg["Cmd"]);
            var reply = new JsonObject { ["AppId"] = appId, ["Cmd"] = cmd };
            if (!s.LoggedIn)
            {
                reply["Respcde"] = 401;
                return reply;
            }
            if (appId == TaiXiuAppId)
            {
                reply["Respcde"] = 200;
                reply["Body"] = TaiXiu(s, cmd, arg["Body"] as JsonObject, outbox);
            }
            else if (appId == ChatAppId)
            {
                JsonObject body = null;
                try { body = JsonNode.Parse((string)arg["Body"] ?? string.Empty) as JsonObject; }
                catch (Exception) { body = null; }
                int status = Chat(s, cmd, body, outbox);
                reply["Respcde"] = 200;
                reply["Body"] = new JsonObject { ["Body"] = new JsonObject { ["Status"] = status, ["RespTs"] = Now() } }.ToJsonString();
            }
            else
            {
                // 709 INVALID_APP_ID
                reply["Respcde"] = 709;
            }
            return reply;
        }

        // ---------------- Tai Xiu ----------------

        JsonObject TaiXiu(Session s, int cmd, JsonObject body, List<KeyValuePair<Session, string>> outbox)
        {
            string tk = body == null || !(body["Tk"] is JsonValue) ? null : body["Tk"].ToString();
            if (cmd == JOIN_GAME)
            {
                string playerId;
                if (tk == null || !tickets.TryGetValue(tk, out playerId)) return Status(706, string.Empty);
                tickets.Remove(tk);
                s.Player = players[playerId];
                s.Player.SessionToken = Guid.NewGuid().ToString("N");
                JsonObject r = RoundTimes(round);
                r["Betresults"] = new JsonArray();
                r["Betresulttype"] = 0;
                r["Betplayerresults"] = TotalBets(round);
                var options = new JsonArray();
                foreach (long o in BetOptions) options.Add(o);
                var bdy = new JsonObject
                {
                    ["Round"] = r,
                    ["Balance"] = (long)Math.Floor(s.Player.Balance),
                    ["Svrtme"] = Now(),
                    ["BamtOptions"] = options,
                };
                return Status(200, s.Player.SessionToken, bdy);
            }
            if (s.Player == null || tk == null || tk != s.Player.SessionToken) return Status(401, string.Empty);
            Player p = s.Player;
            switch (cmd)
            {
                case BET:
                    {
                        int type = (int)Number(body["Bty"]);
                        long amount = Number(body["Bamt"]);
                        if (type != BIG && type != SMALL) return Status(701, p.SessionToken);
                        if (amount <= 0) return Status(702, p.SessionToken);
                        long now = Now();
                        if (now < round.Start || now >= round.Close) return Status(707, p.SessionToken);
                        if (amount > Math.Floor(p.Balance)) return Status(703, p.SessionToken);
                        p.Balance -= amount;
                        round.Bets.Add(new Bet { Player = p, Type = type, Amount = amount, Time = now });
                        long mine = 0;
                        foreach (Bet b in round.Bets) if (b.Player == p) mine += b.Amount;
                        JsonObject totals = TotalBets(round);
                        foreach (Session other in sessions)
                        {
                            if (other.Player != null) outbox.Add(new KeyValuePair<Session, string>(other, Broadcast(TaiXiuAppId, BROADCAST_TOTAL_BETS, totals.DeepClone())));
                        }
                        outbox.Add(new KeyValuePair<Session, string>(s, Broadcast(TaiXiuAppId, BROADCAST_BALANCE, BalanceBody(p, mine, 0))));
                        var bdy = new JsonObject { ["Rid"] = round.Id, ["Balance"] = (long)Math.Floor(p.Balance), ["Bamt"] = amount };
                        return Status(200, p.SessionToken, bdy);
                    }
                case WAYBILL_HISTORY:
                    {
                        var nodes = new JsonArray();
                        int big = 0, small = 0;
                        foreach (Round r in history)
                        {
                            if (r.WinType == BIG) big++;
                            if (r.WinType == SMALL) small++;
                            nodes.Add(new JsonObject { ["Bty"] = r.WinType, ["Bsz"] = r.Dice[0] + r.Dice[1] + r.Dice[2] });
                        }
                        return Status(200, p.SessionToken, new JsonObject { ["Btdls"] = nodes, ["Bgcnt"] = big, ["Smcnt"] = small });
                    }
                case MY_BET_HISTORY:
                    {
                        var nodes = new JsonArray();
                        foreach (JsonObject b in p.Bets) nodes.Add(b.DeepClone());
                        return Status(200, p.SessionToken, nodes);
                    }
                case ROUND_HISTORY:
                    {
                        var nodes = new JsonArray();
                        for (int i = history.Count - 1; i >= 0 && nodes.Count < 10; i--)
                        {
                            Round r = history[i];
                            nodes.Add(new JsonObject
                            {
                                ["Rid"] = r.Id,
                                ["Betresults"] = new JsonArray(r.Dice[0], r.Dice[1], r.Dice[2]),
                                ["Betresulttype"] = r.WinType,
                                ["Bigroundgamegroup"] = Group(r, BIG),
                                ["Smallroundgamegroup"] = Group(r, SMALL),
                            });
                        }
                        return Status(200, p.SessionToken, nodes);
                    }
            }
            return Status(400, p.SessionToken);
        }

        static JsonObject Group(Round r, int type)
        {
            var list = new JsonArray();
            long total = 0;
            foreach (Bet b in r.Bets)
            {
                if (b.Type != type) continue;
                total += b.Amount;
                list.Add(new JsonObject { ["Plname"] = b.Player.Name ?? b.Player.Id, ["Ttbamt"] = b.Amount, ["Rtplyamt"] = 0, ["Btm"] = b.Time });
            }
            return new JsonObject { ["Ttbamt"] = total, ["Ttrtply"] = 0, ["Rdplygmdls"] = list };
        }

        /// <summary>A whole number of the request, or -1 when it is missing or not one.</summary>
        static long Number(JsonNode node)
        {
            long n;
            JsonValue v = node as JsonValue;
            return v != null && v.TryGetValue(out n) ? n : -1;
        }

        static JsonObject Status(int status, string tk, JsonNode bdy = null)
        {
            return new JsonObject { ["Bdy"] = bdy, ["Status"] = status, ["Tk"] = tk };
        }

        // ---------------- chat ----------------

        int Chat(Session s, int cmd, JsonObject body, List<KeyValuePair<Session, string>> outbox)
        {
            if (body == null) return 400;
            switch (cmd)
            {
                case JOIN_CHAT:
                    {
                        string room = (string)body["RoomId"];
                        string name = (string)body["Name"];
                        if (string.IsNullOrEmpty(room) || string.IsNullOrEmpty(name)) return 400;
                        if (Array.IndexOf(ChatRooms, room) < 0) return 402;
                        if (s.ChatRoom != room && sessions.FindAll(x => x.ChatRoom == room).Count >= ChatRoomSize) return 404;
                        s.ChatRoom = room;
                        s.ChatName = name;
                        return 200;
                    }
                case LEAVE_CHAT:
                    {
                        string room = (string)body["RoomID"];
                        if (s.ChatRoom == null || s.ChatRoom != room) return 403;
                        s.ChatRoom = null;
                        return 200;
                    }
                case SEND_MESSAGE:
                    {
                        string room = (string)body["RoomId"];
                        string message = (string)body["Message"];
                        if (string.IsNullOrEmpty(room) || string.IsNullOrEmpty(message)) return 400;
                        if (s.ChatRoom == null || s.ChatRoom != room) return 403;
                        string line = new JsonArray(Now(), s.ChatName, message).ToJsonString();
                        foreach (Session other in sessions)
                        {
                            if (other.ChatRoom == room) outbox.Add(new KeyValuePair<Session, string>(other, Broadcast(ChatAppId, BROADCAST_MESSAGE, line)));
                        }
                        return 200;
                    }
            }
            return 400;
        }
    }
}
