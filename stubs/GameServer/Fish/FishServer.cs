// Stand-in for the fish/arcade game server: HTTP login and version check, then the TCP game session on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer.Fish
{
    /// <summary>
    /// The fish games' server (RalmeNo GSSocketManager protocol).
    ///
    /// HTTP (HttpPort): POST {LoginUrl}username=U&amp;password=P answers ["ticket","127.0.0.1",TcpPort],
    /// or a quoted error code: "-1" wrong or empty user/password, "-4" suspended. An account is
    /// made at its first login. POST {VersionUrl} answers [0, version, LoginUrl, "", "", ""].
    /// IssueTicket gives a ticket without HTTP, and AcceptTicket takes one made elsewhere (for a
    /// lobby that hands games their ticket).
    ///
    /// TCP (TcpPort): see FishSession for the framing. The ticket is checked first: unknown gives
    /// the clear "netty::-1" and a close; a locked game (GameLock set) gives "netty::-5::" + GameLock;
    /// a second connection of the same account sends the clear "netty::0" to the first and closes it.
    /// Then the client gets the connected message (0,1) and the table list (1,1) in one frame, and
    /// plays with requests {"actionId":A,"id":G,"eventData":[strings]}: ping 0,2; join 1,1; table
    /// list 1,2; sit 2,1; leave 2,3 (answered with the credit (0,3)); fire 2,4; hit 2,5; next weapon 2,6 (see FishTable). A
    /// connection silent for IdleTimeout gets "netty::-4" (time-out) and is closed.
    /// </summary>
    public class FishServer : IDisposable
    {
        public const double START_CREDIT = 100000;
        public const string VERSION = "1.0.0";

        private readonly object sync = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly int seed;
        private readonly int tableCount;
        private readonly bool withBot;
        private readonly Dictionary<string, FishAccount> accounts = new Dictionary<string, FishAccount>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, FishAccount> tickets = new Dictionary<string, FishAccount>();
        private readonly HashSet<string> nestedFishListTickets = new HashSet<string>();
        private readonly Dictionary<string, FishSpecials> specialTickets = new Dictionary<string, FishSpecials>();
        private readonly List<FishTable> tables = new List<FishTable>();
        private readonly List<FishSession> sessions = new List<FishSession>();
        private int nextAccountId = 10001;
        private FishAccount bot;

        private HttpListener http;
        private TcpListener tcp;
        private Timer ticker;
        private volatile bool running;

        public int HttpPort { get; private set; }
        public int TcpPort { get; private set; }

        /// <summary>When set, verification answers "netty::-5::" + GameLock.</summary>
        public string GameLock { get; set; }

        public TimeSpan IdleTimeout { get; set; }

        /// <summary>Length of a round in seconds (180 by default); set before Start.</summary>
        public double RoundSeconds { get; set; }

        /// <summary>Share of the single fish dealt as a special one (boss, weapon fish or chain fish; 0.1 by default, or
        /// the setting STANDIN_FISH_SPECIALS); a player gets those its game's FishSpecials names.</summary>
        public double SpecialShare { get; set; }

        /// <summary>Every fish hit is caught (tests).</summary>
        public bool CertainCatch { get; set; }

        /// <summary>Where log lines go (standard output by default).</summary>
        public Action<string> Logger { get; set; }

        /// <summary>Told each shot's bet a player paid (username, bet), for a lobby that counts its players' bets.</summary>
        public Action<string, double> ShotPaid { get; set; }

        /// <param name="seed">seed of the tables' random generators (fish and catches)</param>
        /// <param name="httpPort">0 picks a free port</param>
        /// <param name="tcpPort">0 picks a free port</param>
        /// <param name="withBot">a server-played player sits with the first human at a table</param>
        public FishServer(int seed = 1, int httpPort = 0, int tcpPort = 0, int tableCount = 3, bool withBot = true)
        {
            this.seed = seed;
            this.tableCount = tableCount;
            this.withBot = withBot;
            HttpPort = httpPort;
            TcpPort = tcpPort;
            IdleTimeout = TimeSpan.FromSeconds(60);
            RoundSeconds = 180;
            double share;
            SpecialShare = double.TryParse(Environment.GetEnvironmentVariable("STANDIN_FISH_SPECIALS"), NumberStyles.Float, CultureInfo.InvariantCulture, out share) ? share : 0.1;
            Logger = Console.WriteLine;
        }

        public string LoginUrl
        {
            get { return "http://127.0.0.1:" + HttpPort + "/login?"; }
        }

        public string VersionUrl
        {
            get { return "http://127.0.0.1:" + HttpPort + "/check_mobile_version"; }
        }

        public void Start()
        {
            if (running)
                return;
            running = true;

            lock (sync)
            {
                for (int i = 1; i <= tableCount; i++)
                    tables.Add(new FishTable(this, i, seed * 1000 + i));
                bot = new FishAccount { id = 90001, username = "bot", nickname = "Captain Bot", credit = 10000000, isBot = true };
            }

            tcp = new TcpListener(IPAddress.Loopback, TcpPort);
            tcp.Start();
            TcpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
            StartThread(AcceptLoop, "FishTcpAccept");

            if (HttpPort == 0)
                HttpPort = FreePort();
            http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
            http.Start();
            StartThread(HttpLoop, "FishHttp");

            ticker = new Timer(_ => Tick(), null, 200, 200);
            Log("fish server: http " + HttpPort + ", tcp " + TcpPort);
        }

        public void Stop()
        {
            if (!running)
                return;
            running = false;
            if (ticker != null)
                ticker.Dispose();
            try { tcp.Stop(); } catch (Exception) { }
            try { http.Close(); } catch (Exception) { }
            List<FishSession> open;
            lock (sync)
                open = sessions.ToList();
            foreach (FishSession session in open)
                session.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        #region Accounts and tickets
        /// <summary>A ticket for the account (made if new), as a login would give.</summary>
        public string IssueTicket(string username)
        {
            lock (sync)
            {
                FishAccount account;
                if (!accounts.TryGetValue(username, out account))
                    account = CreateAccount(username, null);
                return NewTicket(account);
            }
        }

        /// <summary>
        /// Accepts a ticket made elsewhere (the lobby's game ticket) for the account, whose credit
        /// becomes the given balance. nestedFishList: the game reads the fish list's header one
        /// level deeper (Micro Fish: [[header], groups]), as its own server sends it. specials: the
        /// special fish the game holds (none when null).
        /// </summary>
        public void AcceptTicket(string ticket, string username, double credit, bool nestedFishList = false, FishSpecials specials = null)
        {
            lock (sync)
            {
                FishAccount account;
                if (!accounts.TryGetValue(username, out account))
                    account = CreateAccount(username, null);
                account.credit = credit;
                tickets[ticket] = account;
                if (nestedFishList)
                    nestedFishListTickets.Add(ticket);
                else
                    nestedFishListTickets.Remove(ticket);
                specialTickets[ticket] = specials;
            }
        }

        public double GetCredit(string username)
        {
            lock (sync)
            {
                FishAccount account;
                return accounts.TryGetValue(username, out account) ? account.credit : 0;
            }
        }

        public bool HasAccount(string username)
        {
            lock (sync)
                return accounts.ContainsKey(username);
        }

        /// <summary>Whether the account has a game connection open.</summary>
        public bool HasSession(string username)
        {
            return SessionOf(username) != null;
        }

        public void SetSuspended(string username, bool suspended)
        {
            lock (sync)
            {
                FishAccount account;
                if (accounts.TryGetValue(username, out account))
                    account.suspended = suspended;
            }
        }

        /// <summary>Drops the account's connection without a word (the client sees a plain disconnect).</summary>
        public void DropConnection(string username)
        {
            FishSession session = SessionOf(username);
            if (session != null)
                session.Close();
        }

        /// <summary>
        /// Sends an encrypted control string ("netty::-2" session expired, "netty::-3" forced out,
        /// "netty::-4" time-out...) and closes the connection.
        /// </summary>
        public void SendControl(string username, string control)
        {
            FishSession session = SessionOf(username);
            if (session == null)
                return;
            session.Send(control);
            session.Close();
        }

        /// <summary>Lobby state 0 (1,6): the player is taken off the table.</summary>
        public void KickFromTable(string username)
        {
            lock (sync)
            {
                FishAccount account;
                if (!accounts.TryGetValue(username, out account) || account.table == null)
                    return;
                LeaveTable(account);
                Send(account, 1, 6, 0);
            }
        }

        /// <summary>Maintenance notice (0,4) [type, title, content, link] to everyone connected.</summary>
        public void AnnounceMaintenance(int type, string title, string content, string link)
        {
            lock (sync)
            {
                foreach (FishSession session in sessions.Where(s => s.account != null))
                    Send(session.account, 0, 4, new object[] { type, title, content, link });
            }
        }

        private FishSession SessionOf(string username)
        {
            lock (sync)
            {
                FishAccount account;
                return accounts.TryGetValue(username, out account) ? account.session : null;
            }
        }

        private FishAccount CreateAccount(string username, string password)
        {
            FishAccount account = new FishAccount
            {
                id = nextAccountId++,
                username = username,
                password = password,
                nickname = username,
                credit = START_CREDIT,
                avatarId = 1
            };
            accounts.Add(username, account);
            return account;
        }

        private string NewTicket(FishAccount account)
        {
            byte[] bytes = new byte[16];
            RandomNumberGenerator.Fill(bytes);
            string ticket = Convert.ToHexString(bytes).ToLowerInvariant();
            tickets[ticket] = account;
            return ticket;
        }
        #endregion

        #region HTTP
        private void HttpLoop()
        {
            while (running)
            {
                HttpListenerContext context;
                try
                {
                    context = http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    HandleHttp(context);
                }
                catch (Exception e)
                {
                    Log("fish http: " + e.Message);
                    try { context.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        private void HandleHttp(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            string answer;
            if (path.EndsWith("check_mobile_version", StringComparison.OrdinalIgnoreCase))
                answer = JsonSerializer.Serialize(new object[] { 0, VERSION, LoginUrl, "", "", "" });
            else if (path.EndsWith("login", StringComparison.OrdinalIgnoreCase))
                answer = Login(context.Request.QueryString["username"], context.Request.QueryString["password"],
                    context.Request.QueryString["nickname"] == "1" ? WebUtility.UrlDecode(body) : null);
            else
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string Login(string username, string password, string nickname)
        {
            lock (sync)
            {
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                    return "\"-1\"";

                FishAccount account;
                if (!accounts.TryGetValue(username, out account))
                    account = CreateAccount(username, password);
                else if (account.password == null)
                    account.password = password;
                else if (account.password != password)
                    return "\"-1\"";

                if (account.suspended)
                    return "\"-4\"";
                if (!string.IsNullOrEmpty(nickname))
                    account.nickname = nickname;

                Log("fish: login " + username);
                return JsonSerializer.Serialize(new object[] { NewTicket(account), "127.0.0.1", TcpPort });
            }
        }
        #endregion

        #region TCP session
        private void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = tcp.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                FishSession session = new FishSession(this, client);
                lock (sync)
                    sessions.Add(session);
                session.Start();
            }
        }

        internal void Verify(FishSession session, string ticket)
        {
            FishSession replaced = null;
            lock (sync)
            {
                FishAccount account;
                if (!tickets.TryGetValue(ticket, out account))
                {
                    Log("fish: unknown ticket");
                    session.SendClear("netty::-1");
                    session.Close();
                    return;
                }

                session.token = ticket;
                session.nestedFishList = nestedFishListTickets.Contains(ticket);
                specialTickets.TryGetValue(ticket, out session.specials);
                if (!string.IsNullOrEmpty(GameLock))
                {
                    session.Send("netty::-5::" + GameLock);
                    session.Close();
                    return;
                }

                if (account.session != null && account.session != session)
                {
                    replaced = account.session;
                    LeaveTable(account);
                    account.session = null;
                }
                session.account = account;
                account.session = session;
            }

            if (replaced != null)
            {
                replaced.SendClear("netty::0");
                replaced.Close();
            }

            lock (sync)
            {
                FishAccount account = session.account;
                Log("fish: " + account.username + " connected");
                string connected = Message(0, 1, new Dictionary<string, object>
                {
                    { "credit", account.credit },
                    { "serverDateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
                    { "username", account.nickname },
                    { "id", account.id },
                    { "setting", new[] { account.avatarId } },
                    { "baseCurrType", 0 },
                    { "baseCurrRate", 1 },
                    { "playerCurrType", 0 },
                    { "playerCurrRate", 1 },
                    { "ctryCode", "-1" },
                    { "currency", "USD" }
                });
                string tableList = Message(1, 1, tables.Select(t => t.RoomData()).ToList());
                session.Send(connected + tableList);
            }
        }

        internal void HandleRequest(FishSession session, string json)
        {
            string id;
            string actionId;
            List<string> data = new List<string>();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    JsonElement root = doc.RootElement;
                    id = Text(root.GetProperty("id"));
                    actionId = Text(root.GetProperty("actionId"));
                    JsonElement eventData;
                    if (root.TryGetProperty("eventData", out eventData) && eventData.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement item in eventData.EnumerateArray())
                            data.Add(Text(item));
                }
            }
            catch (Exception e)
            {
                Log("fish: bad request " + json + ": " + e.Message);
                return;
            }

            lock (sync)
            {
                FishAccount player = session.account;
                if (player == null || player.session != session)
                    return;
                string request = id + "," + actionId;
                switch (request)
                {
                    case "0,2":
                        Send(player, 0, 2, new object[0]);
                        break;
                    case "1,1":
                        JoinTable(player, data);
                        break;
                    case "1,2":
                        foreach (FishTable table in tables)
                            Send(player, 1, 4, new object[] { table.RoomData() });
                        break;
                    case "2,1":
                        if (player.table != null)
                            player.table.Sit(player);
                        else
                            Send(player, 2, 2, new object[] { 1 });
                        break;
                    case "2,3":
                        LeaveTable(player);
                        // The credit after play, for a game that stays connected in its own lobby (Dino Classic).
                        Send(player, 0, 3, new Dictionary<string, object> { { "credit", player.credit } });
                        break;
                    case "2,4":
                        if (player.table != null && data.Count >= 4)
                            player.table.Fire(player, data[0], data[1], data[2], data[3]);
                        break;
                    case "2,5":
                        if (player.table != null && data.Count >= 2)
                            player.table.Hit(player, data[0], ParseIds(data[1]));
                        break;
                    case "2,6":
                        if (player.table != null)
                            player.table.NextGun(player);
                        break;
                    default:
                        Log("fish: unknown request " + request);
                        break;
                }
            }
        }

        /// <summary>
        /// Join [tableId, "-1"], the re-join ["1", tableId] after a reconnect, or [tableId]. An
        /// unknown table is refused with (1,3).
        /// </summary>
        private void JoinTable(FishAccount player, List<string> data)
        {
            int tableId = -1;
            int rejoinId;
            if (data.Count >= 2 && data[1] != "-1" && int.TryParse(data[1], out rejoinId))
                tableId = rejoinId;
            else if (data.Count >= 1)
                int.TryParse(data[0], out tableId);

            FishTable table = tables.FirstOrDefault(t => t.tableId == tableId);
            if (table == null)
            {
                Send(player, 1, 3, "Table " + tableId + " does not exist");
                return;
            }
            if (player.table != null && player.table != table)
                LeaveTable(player);
            table.Join(player);
        }

        private void LeaveTable(FishAccount player)
        {
            FishTable table = player.table;
            if (table == null)
                return;
            table.Leave(player);
            if (bot.table == table && !table.HasHumanSeated)
                table.Leave(bot);
        }

        /// <summary>Called by a table when a human sits: the bot takes a seat at the first table it can.</summary>
        internal void SeatBot(FishTable table)
        {
            if (!withBot || bot.table != null || !table.HasFreeSeat)
                return;
            table.Join(bot);
            table.Sit(bot);
        }

        internal void OnSessionClosed(FishSession session)
        {
            lock (sync)
            {
                sessions.Remove(session);
                FishAccount account = session.account;
                if (account != null && account.session == session)
                {
                    LeaveTable(account);
                    account.session = null;
                    Log("fish: " + account.username + " disconnected");
                }
            }
        }
        #endregion

        #region Clock and sending
        internal double Now()
        {
            return clock.Elapsed.TotalSeconds;
        }

        private void Tick()
        {
            List<FishSession> idle;
            lock (sync)
            {
                foreach (FishTable table in tables)
                    table.Tick();
                DateTime limit = DateTime.UtcNow - IdleTimeout;
                idle = sessions.Where(s => s.account != null && s.lastFrameUtc < limit).ToList();
            }
            foreach (FishSession session in idle)
            {
                session.Send("netty::-4");
                session.Close();
            }
        }

        internal void Send(FishAccount player, int id, int actionId, object eventData)
        {
            if (player.session != null)
                player.session.Send(Message(id, actionId, eventData));
        }

        /// <summary>A server message always starts with {"actionId": (the client splits frames on it).</summary>
        internal static string Message(int id, int actionId, object eventData)
        {
            return "{\"actionId\":" + actionId + ",\"id\":" + id + ",\"eventData\":" + JsonSerializer.Serialize(eventData) + "}";
        }

        internal void Log(string line)
        {
            Action<string> logger = Logger;
            if (logger != null)
                logger(line);
        }

        private static string Text(JsonElement element)
        {
            return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
        }

        private static List<int> ParseIds(string text)
        {
            List<int> ids = new List<int>();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                    foreach (JsonElement item in doc.RootElement.EnumerateArray())
                        ids.Add(item.ValueKind == JsonValueKind.Number ? item.GetInt32() : int.Parse(item.GetString(), CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
            }
            return ids;
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static void StartThread(ThreadStart run, string name)
        {
            Thread thread = new Thread(run);
            thread.IsBackground = true;
            thread.Name = name;
            thread.Start();
        }
        #endregion
    }
}
