// Stand-in for the baccarat game server: accounts and tickets, the TCP sessions in the RalmeNo framing, and the requests of Baccarat_DataManager.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;

namespace GameServer.Baccarat
{
    /// <summary>
    /// The multiplayer baccarat server (CybeTra Baccarat_DataManager protocol) on 127.0.0.1.
    ///
    /// TCP (Port): the ticket comes first (see AesLineConnection). A known ticket (IssueTicket,
    /// AcceptTicket) opens its account; an unknown one opens a guest account with StartCredit
    /// while OpenTickets is set, or gets the clear "netty::-1" otherwise. A second connection of
    /// the same account sends "netty::0" to the first and closes it. The client then gets the
    /// connected message (0,1) [id, username, credit, avatarLink, personalMsg] and the table list
    /// (1,1) [tables].
    /// Requests {"actionId":A,"id":G,"eventData":[strings]}: ping 0,2; join 1,1 [tableId];
    /// table list 1,2; bet 2,1 ["[banker,player,tie,playerPair,bankerPair]"]; undo 2,2; leave 2,3;
    /// chat 2,4 [message]. Table messages: see BaccaratTable. Every table change goes to all
    /// connected players as a table update (1,2) [table]; an unknown table is refused with (1,3).
    /// </summary>
    public class BaccaratServer : IDisposable
    {
        private readonly object sync = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly Dictionary<string, BaccaratPlayer> accounts = new Dictionary<string, BaccaratPlayer>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, BaccaratPlayer> tickets = new Dictionary<string, BaccaratPlayer>();
        private readonly List<BaccaratTable> tables = new List<BaccaratTable>();
        private readonly List<AesLineConnection> connections = new List<AesLineConnection>();
        private readonly int seed;
        private int nextAccountId = 20001;
        private TcpListener tcp;
        private Timer ticker;
        private volatile bool running;

        public int Port { get; private set; }
        public double StartCredit { get; set; }
        public bool OpenTickets { get; set; }
        public Action<string> Logger { get; set; }

        /// <param name="seed">seed of the shoes' shuffles</param>
        /// <param name="port">0 picks a free port</param>
        public BaccaratServer(int seed = 1, int port = 0)
        {
            this.seed = seed;
            Port = port;
            StartCredit = 100000;
            OpenTickets = true;
            Logger = Console.WriteLine;
            tables.Add(new BaccaratTable(this, 1, 1, 10, 5000, seed * 100 + 1));
            tables.Add(new BaccaratTable(this, 2, 2, 100, 20000, seed * 100 + 2));
            tables.Add(new BaccaratTable(this, 3, 3, 1000, 100000, seed * 100 + 3));
        }

        public IList<BaccaratTable> Tables { get { return tables; } }

        /// <summary>Seconds of betting and of result of every table; set before Start.</summary>
        public void SetRoundSeconds(double betSeconds, double resultSeconds)
        {
            foreach (BaccaratTable table in tables)
            {
                table.BetSeconds = betSeconds;
                table.ResultSeconds = resultSeconds;
            }
        }

        public void Start()
        {
            if (running)
                return;
            running = true;
            tcp = new TcpListener(IPAddress.Loopback, Port);
            tcp.Start();
            Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            Thread accept = new Thread(AcceptLoop);
            accept.IsBackground = true;
            accept.Name = "BaccaratAccept";
            accept.Start();
            ticker = new Timer(_ => Tick(), null, 100, 100);
            Log("baccarat server: tcp " + Port);
        }

        public void Stop()
        {
            if (!running)
                return;
            running = false;
            if (ticker != null)
                ticker.Dispose();
            try { tcp.Stop(); } catch (Exception) { }
            List<AesLineConnection> open;
            lock (sync)
                open = connections.ToList();
            foreach (AesLineConnection connection in open)
                connection.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        #region Accounts
        public string IssueTicket(string username)
        {
            lock (sync)
            {
                string ticket = NewTicket();
                tickets[ticket] = Account(username);
                return ticket;
            }
        }

        /// <summary>A ticket made elsewhere (the lobby's game ticket) for the account, whose credit becomes the given balance.</summary>
        public void AcceptTicket(string ticket, string username, double credit)
        {
            lock (sync)
            {
                BaccaratPlayer player = Account(username);
                player.credit = credit;
                tickets[ticket] = player;
            }
        }

        public double GetCredit(string username)
        {
            lock (sync)
            {
                BaccaratPlayer player;
                return accounts.TryGetValue(username, out player) ? player.credit : 0;
            }
        }

        public void SetCredit(string username, double credit)
        {
            lock (sync)
                Account(username).credit = credit;
        }

        private BaccaratPlayer Account(string username)
        {
            BaccaratPlayer player;
            if (!accounts.TryGetValue(username, out player))
            {
                player = new BaccaratPlayer
                {
                    id = nextAccountId++,
                    username = username,
                    nickname = username,
                    credit = StartCredit,
                    joinDate = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                };
                accounts.Add(username, player);
            }
            return player;
        }

        private static string NewTicket()
        {
            byte[] bytes = new byte[16];
            RandomNumberGenerator.Fill(bytes);
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }
        #endregion

        #region Connections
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
                AesLineConnection connection = new AesLineConnection(client, Verify, HandleRequest, OnClosed, line => Log("baccarat: " + line));
                lock (sync)
                    connections.Add(connection);
                connection.Start("BaccaratSession");
            }
        }

        private void Verify(AesLineConnection connection, string ticket)
        {
            AesLineConnection replaced = null;
            lock (sync)
            {
                BaccaratPlayer player;
                if (!tickets.TryGetValue(ticket, out player))
                {
                    if (!OpenTickets || ticket.Length == 0)
                    {
                        connection.SendClear("netty::-1");
                        connection.Close();
                        return;
                    }
                    player = Account("guest-" + ticket.Substring(0, Math.Min(6, ticket.Length)));
                    tickets[ticket] = player;
                }
                connection.Token = ticket;
                if (player.connection != null && player.connection != connection)
                {
                    replaced = player.connection;
                    if (player.table != null)
                        player.table.Leave(player);
                    player.connection = null;
                }
                connection.Owner = player;
                player.connection = connection;
            }
            if (replaced != null)
            {
                replaced.SendClear("netty::0");
                replaced.Close();
            }
            lock (sync)
            {
                BaccaratPlayer player = (BaccaratPlayer)connection.Owner;
                Log("baccarat: " + player.username + " connected");
                connection.Send(Message(0, 1, new object[] { player.id, player.nickname, player.credit, player.avatarLink, player.message })
                    + Message(1, 1, tables.Select(t => t.LobbyData()).ToList()));
            }
        }

        private void HandleRequest(AesLineConnection connection, string json)
        {
            string id;
            string actionId;
            List<string> data = new List<string>();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    id = Text(doc.RootElement.GetProperty("id"));
                    actionId = Text(doc.RootElement.GetProperty("actionId"));
                    JsonElement eventData;
                    if (doc.RootElement.TryGetProperty("eventData", out eventData) && eventData.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement item in eventData.EnumerateArray())
                            data.Add(Text(item));
                }
            }
            catch (Exception e)
            {
                Log("baccarat: bad request " + json + ": " + e.Message);
                return;
            }

            lock (sync)
            {
                BaccaratPlayer player = connection.Owner as BaccaratPlayer;
                if (player == null || player.connection != connection)
                    return;
                switch (id + "," + actionId)
                {
                    case "0,2":
                        Send(player, 0, 2, new object[0]);
                        break;
                    case "1,1":
                        Join(player, data.Count > 0 ? data[0] : string.Empty);
                        break;
                    case "1,2":
                        Send(player, 1, 1, tables.Select(t => t.LobbyData()).ToList());
                        break;
                    case "2,1":
                        if (player.table != null)
                            player.table.Bet(player, ParseBet(data.Count > 0 ? data[0] : string.Empty));
                        break;
                    case "2,2":
                        if (player.table != null)
                            player.table.Undo(player);
                        break;
                    case "2,3":
                        if (player.table != null)
                            player.table.Leave(player);
                        break;
                    case "2,4":
                        if (player.table != null && data.Count > 0)
                            player.table.Chat(player, data[0]);
                        break;
                    default:
                        Log("baccarat: unknown request " + id + "," + actionId);
                        break;
                }
            }
        }

        private void Join(BaccaratPlayer player, string tableText)
        {
            int tableId;
            BaccaratTable table = int.TryParse(tableText, out tableId) ? tables.FirstOrDefault(t => t.tableNumber == tableId) : null;
            if (table == null)
            {
                Send(player, 1, 3, new object[] { "Table " + tableText + " does not exist" });
                return;
            }
            if (player.table == table)
                return;
            if (player.table != null)
                player.table.Leave(player);
            table.Join(player);
        }

        private static int[] ParseBet(string text)
        {
            int[] bet = new int[5];
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    int i = 0;
                    foreach (JsonElement item in doc.RootElement.EnumerateArray())
                    {
                        if (i >= 5)
                            break;
                        bet[i++] = item.ValueKind == JsonValueKind.Number ? item.GetInt32() : int.Parse(item.GetString(), CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception)
            {
                return new int[5];
            }
            return bet;
        }

        private void OnClosed(AesLineConnection connection)
        {
            lock (sync)
            {
                connections.Remove(connection);
                BaccaratPlayer player = connection.Owner as BaccaratPlayer;
                if (player != null && player.connection == connection)
                {
                    if (player.table != null)
                        player.table.Leave(player);
                    player.connection = null;
                    Log("baccarat: " + player.username + " disconnected");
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
            lock (sync)
            {
                foreach (BaccaratTable table in tables)
                    table.Tick();
            }
        }

        internal void BroadcastTableUpdate(BaccaratTable table)
        {
            string message = Message(1, 2, new object[] { table.LobbyData() });
            foreach (BaccaratPlayer player in accounts.Values)
                SendRaw(player, message);
        }

        internal void Send(BaccaratPlayer player, int id, int actionId, object eventData)
        {
            SendRaw(player, Message(id, actionId, eventData));
        }

        internal void SendRaw(BaccaratPlayer player, string message)
        {
            if (player.connection != null)
                player.connection.Send(message);
        }

        /// <summary>The fish server's message form (it starts with {"actionId":, which the client splits frames on).</summary>
        internal static string Message(int id, int actionId, object eventData)
        {
            return GameServer.Fish.FishServer.Message(id, actionId, eventData);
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
        #endregion
    }
}
