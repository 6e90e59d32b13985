// Stand-in for the Fenrivia slot game server: accounts and tickets, the TCP sessions in the RalmeNo framing, and the spins of Fenrivia.Slot.SlotDataManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace GameServer.FenriviaSlot
{
    /// <summary>
    /// The Fenrivia slot server on 127.0.0.1 (slot.md 2.4). The ticket comes first (see
    /// AesLineConnection): a known ticket (AcceptTicket) opens its account, an unknown one a guest
    /// account with StartCredit (OpenTickets). The client then gets connected (0,1) [id, username,
    /// credit, dateTime] and the start data (2,1) [[0], [name, credit], -1] (no game to restore).
    /// Requests {"id","actionId","eventData":[strings]}: ping 0,2; spin 2,6 ["[0]",
    /// "[lines,bet,multiplier]", "[bet]"]. A spin costs lines x bet x multiplier; the reels (5 x 3,
    /// symbols "1" to "9") come from a seeded generator; a line pays bet x multiplier x Pay(symbol,
    /// count) for 3 to 5 of a kind from the left. The answer is the result (2,9) [[1, 0,
    /// multiplier, -1, lines, bet, win, win, 0, 0], [reels, reelPositions], [[line, symbol, count,
    /// win, 0]...], [-1]] and the credit (0,3) [0, credit]; a spin above the credit gets only the
    /// credit (0,3) [-1, credit].
    /// </summary>
    public class FenriviaSlotServer : IDisposable
    {
        public const int Reels = 5;
        public const int Rows = 3;
        public const int SymbolCount = 9;
        public static readonly int[][] Lines = GameServer.Slot.SlotRoomSpec.StandardLines;

        private readonly object sync = new object();
        private readonly Random random;
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Account> tickets = new Dictionary<string, Account>();
        private readonly List<AesLineConnection> connections = new List<AesLineConnection>();
        private int nextId = 30001;
        private TcpListener tcp;
        private volatile bool running;

        public int Port { get; private set; }
        public double StartCredit { get; set; }
        public bool OpenTickets { get; set; }
        public Action<string> Logger { get; set; }

        private class Account
        {
            public int id;
            public string username;
            public double credit;
        }

        public FenriviaSlotServer(int seed = 1)
        {
            random = new Random(seed);
            StartCredit = 10000;
            OpenTickets = true;
            Logger = Console.WriteLine;
        }

        /// <summary>Starts listening on a free port; returns "127.0.0.1:port".</summary>
        public string Start()
        {
            running = true;
            tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            Thread accept = new Thread(AcceptLoop);
            accept.IsBackground = true;
            accept.Name = "FenriviaSlotAccept";
            accept.Start();
            Log("fenrivia slot server: tcp " + Port);
            return "127.0.0.1:" + Port;
        }

        public void Stop()
        {
            if (!running)
                return;
            running = false;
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

        /// <summary>A ticket made elsewhere (the lobby's game ticket) for the account, whose credit becomes the given balance.</summary>
        public void AcceptTicket(string ticket, string username, double credit)
        {
            lock (sync)
            {
                Account account = AccountOf(username);
                account.credit = credit;
                tickets[ticket] = account;
            }
        }

        public double GetCredit(string username)
        {
            lock (sync)
            {
                Account account;
                return accounts.TryGetValue(username, out account) ? account.credit : 0;
            }
        }

        /// <summary>What a line of count symbols pays per bet unit (3, 4 or 5 of a kind; symbol 1 pays most).</summary>
        public static int Pay(int symbol, int count)
        {
            int rank = SymbolCount - symbol + 1;
            switch (count)
            {
                case 3: return 2 + rank;
                case 4: return 5 + rank * 4;
                case 5: return 20 + rank * 20;
                default: return 0;
            }
        }

        private Account AccountOf(string username)
        {
            Account account;
            if (!accounts.TryGetValue(username, out account))
            {
                account = new Account { id = nextId++, username = username, credit = StartCredit };
                accounts.Add(username, account);
            }
            return account;
        }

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
                AesLineConnection connection = new AesLineConnection(client, Verify, HandleRequest, OnClosed, line => Log("fenrivia slot: " + line));
                lock (sync)
                    connections.Add(connection);
                connection.Start("FenriviaSlotSession");
            }
        }

        private void Verify(AesLineConnection connection, string ticket)
        {
            lock (sync)
            {
                Account account;
                if (!tickets.TryGetValue(ticket, out account))
                {
                    if (!OpenTickets || ticket.Length == 0)
                    {
                        connection.SendClear("netty::-1");
                        connection.Close();
                        return;
                    }
                    account = AccountOf("guest-" + ticket.Substring(0, Math.Min(6, ticket.Length)));
                    tickets[ticket] = account;
                }
                connection.Token = ticket;
                connection.Owner = account;
                Log("fenrivia slot: " + account.username + " connected");
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                connection.Send(Message(0, 1, new object[] { account.id, account.username, account.credit, now })
                    + Message(2, 1, new object[] { new[] { 0 }, new object[] { account.username, account.credit }, -1 }));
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
                Log("fenrivia slot: bad request " + json + ": " + e.Message);
                return;
            }
            lock (sync)
            {
                Account account = connection.Owner as Account;
                if (account == null)
                    return;
                if (id == "0" && actionId == "2")
                    connection.Send(Message(0, 2, new object[0]));
                else if (id == "2" && actionId == "6" && data.Count >= 2 && Ints(data[0]).FirstOrDefault() == 0)
                    Spin(connection, account, Ints(data[1]));
                else
                    Log("fenrivia slot: unknown request " + id + "," + actionId + " " + string.Join(" ", data));
            }
        }

        private void Spin(AesLineConnection connection, Account account, int[] lineBetMultiplier)
        {
            int lines = lineBetMultiplier.Length > 0 ? Math.Max(1, Math.Min(Lines.Length, lineBetMultiplier[0])) : Lines.Length;
            int bet = lineBetMultiplier.Length > 1 ? lineBetMultiplier[1] : 1;
            int multiplier = lineBetMultiplier.Length > 2 ? Math.Max(1, lineBetMultiplier[2]) : 1;
            double cost = (double)lines * bet * multiplier;
            if (bet <= 0 || cost > account.credit)
            {
                connection.Send(Message(0, 3, new object[] { -1, account.credit }));
                return;
            }
            account.credit -= cost;

            int[][] reels = new int[Reels][];
            int[] positions = new int[Reels];
            for (int r = 0; r < Reels; r++)
            {
                reels[r] = new int[Rows];
                for (int row = 0; row < Rows; row++)
                    reels[r][row] = random.Next(1, SymbolCount + 1);
                positions[r] = random.Next(0, 100);
            }
            List<object> wins = new List<object>();
            double win = 0;
            for (int line = 0; line < lines; line++)
            {
                int symbol = reels[0][Lines[line][0]];
                int count = 1;
                while (count < Reels && reels[count][Lines[line][count]] == symbol)
                    count++;
                int pay = Pay(symbol, count);
                if (pay > 0)
                {
                    double amount = (double)pay * bet * multiplier;
                    win += amount;
                    wins.Add(new object[] { line + 1, symbol.ToString(), count, amount, 0 });
                }
            }
            account.credit += win;
            string[][] symbols = reels.Select(r => r.Select(s => s.ToString()).ToArray()).ToArray();
            connection.Send(Message(2, 9, new object[]
            {
                new object[] { 1, 0, multiplier, -1, lines, bet, win, win, 0, 0 },
                new object[] { symbols, positions },
                wins,
                new[] { -1 }
            }) + Message(0, 3, new object[] { 0, account.credit }));
        }

        private void OnClosed(AesLineConnection connection)
        {
            lock (sync)
                connections.Remove(connection);
        }

        private static int[] Ints(string text)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                    return doc.RootElement.EnumerateArray().Select(e => e.ValueKind == JsonValueKind.Number ? e.GetInt32() : int.Parse(e.GetString(), CultureInfo.InvariantCulture)).ToArray();
            }
            catch (Exception)
            {
                return new int[0];
            }
        }

        private static string Message(int id, int actionId, object eventData)
        {
            return GameServer.Fish.FishServer.Message(id, actionId, eventData);
        }

        private static string Text(JsonElement element)
        {
            return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
        }

        private void Log(string line)
        {
            Action<string> logger = Logger;
            if (logger != null)
                logger(line);
        }
    }
}
