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
    /// Requests {"id","actionId","eventData":[strings]}: ping 0,2; game requests 2,6, read by the
    /// account's mode (the first array names the request, as SlotDataManager sends them):
    /// - normal: spin ["[0]", "[lines,bet,multiplier]", "[bet]"]; gamble the last win ["[2]"].
    ///   A spin costs lines x bet x multiplier; the reels (5 x 3, symbols "1" to "9") come from a
    ///   seeded generator; a line pays bet x multiplier x Pay(symbol, count) for 3 to 5 of a kind
    ///   from the left. The answer is the result (2,9) [[1, 0, multiplier, -1, lines, bet, win, win,
    ///   0, 0], [reels, reelPositions], [[line, symbol, count, win, 0]...], [gameAction]] and the
    ///   credit (0,3) [0, credit]; a spin above the credit gets only the credit (0,3) [-1, credit].
    ///   FreeSpinSymbol on 3 or more reels starts FreeSpinCount free spins (gameAction 1, then the
    ///   change mode (2,2) [[1, spinsLeft]]); else BonusSymbol on 3 or more reels starts a bonus of
    ///   BonusPicks picks (gameAction 4, then (2,2) [[4, picksLeft]]).
    /// - free spins: any spin (["[1]", "[lines,bet,multiplier]"] or the normal one) costs nothing,
    ///   pays FreeSpinMultiplier times the line wins, and is answered as free-spin info (2,9) [[2, 0,
    ///   FreeSpinMultiplier, spinsLeft, lines, bet, freeTotal, winBefore, 0, 0], [reels, positions],
    ///   wins, [gameAction 0 more to come, -1 last]]; after the last one, (2,2) [[0, freeTotal]].
    /// - bonus: a pick ["[n]"] wins lines x bet x multiplier x (1 to 5), answered as bonus info
    ///   (2,9) [[4, picksLeft, n, prize, bonusTotal]]; after the last pick, (2,2) [[0, bonusTotal]].
    /// - gamble: ["[2]"] in normal mode stakes the last spin's win (taken from the credit) and
    ///   answers (2,2) [[2, stake]]; a guess ["[0]", "[colour 0 red / 1 black]"] draws a colour:
    ///   right doubles the stake ((2,2) [[2, stake, colour]]), wrong loses it ((2,2) [[0, 0,
    ///   colour]]); collect ["[1]"] pays the stake ((2,2) [[0, stake]]). Each step also sends the
    ///   credit (0,3). A request the mode does not take is logged and not answered.
    /// </summary>
    public class FenriviaSlotServer : IDisposable
    {
        public const int Reels = 5;
        public const int Rows = 3;
        public const int SymbolCount = 9;
        public static readonly int[][] Lines = GameServer.Slot.SlotRoomSpec.StandardLines;
        public const int FreeSpinSymbol = 9;
        public const int BonusSymbol = 8;
        public const int FreeSpinCount = 5;
        public const int FreeSpinMultiplier = 2;
        public const int BonusPicks = 3;

        /// <summary>The account's mode: what its game requests mean.</summary>
        public const int Normal = 0, FreeSpins = 1, Gamble = 2, Bonus = 4;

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
            public int mode;
            public int lines = 1, bet = 1, multiplier = 1;
            public double lastWin;
            public int left;
            public double modeTotal;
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
                // A player back in the middle of free spins, a bonus or a gamble is told the mode again.
                string mode = account.mode == Normal ? string.Empty
                    : Message(2, 2, new object[] { new object[] { account.mode, account.mode == Gamble ? account.modeTotal : account.left } });
                connection.Send(Message(0, 1, new object[] { account.id, account.username, account.credit, now })
                    + Message(2, 1, new object[] { new[] { 0 }, new object[] { account.username, account.credit }, -1 }) + mode);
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
                else if (id == "2" && actionId == "6" && data.Count >= 1 && GameRequest(connection, account, Ints(data[0]).FirstOrDefault(), data.Skip(1).Select(Ints).ToList()))
                    return;
                else
                    Log("fenrivia slot: unknown request " + id + "," + actionId + " " + string.Join(" ", data));
            }
        }

        /// <summary>A game request (2,6) in the account's mode; false when the mode does not take it.</summary>
        private bool GameRequest(AesLineConnection connection, Account account, int first, List<int[]> rest)
        {
            switch (account.mode)
            {
                case Normal:
                    if (first == 0 && rest.Count >= 1)
                        Spin(connection, account, rest[0]);
                    else if (first == 2 && rest.Count == 0 && account.lastWin > 0)
                    {
                        account.credit -= account.lastWin;
                        account.modeTotal = account.lastWin;
                        account.lastWin = 0;
                        account.mode = Gamble;
                        connection.Send(Message(2, 2, new object[] { new object[] { Gamble, account.modeTotal } }) + Message(0, 3, new object[] { 0, account.credit }));
                    }
                    else
                        return false;
                    return true;
                case FreeSpins:
                    if (rest.Count == 0)
                        return false;
                    FreeSpin(connection, account);
                    return true;
                case Bonus:
                    if (rest.Count != 0)
                        return false;
                    double prize = (double)account.lines * account.bet * account.multiplier * random.Next(1, 6);
                    account.left--;
                    account.modeTotal += prize;
                    account.credit += prize;
                    string reply = Message(2, 9, new object[] { new object[] { Bonus, account.left, first, prize, account.modeTotal } });
                    if (account.left == 0)
                        reply += EndMode(account, account.modeTotal);
                    connection.Send(reply + Message(0, 3, new object[] { 0, account.credit }));
                    return true;
                case Gamble:
                    if (first == 0 && rest.Count == 1 && rest[0].Length == 1)
                    {
                        int colour = random.Next(0, 2);
                        if (colour == rest[0][0])
                        {
                            account.modeTotal *= 2;
                            connection.Send(Message(2, 2, new object[] { new object[] { Gamble, account.modeTotal, colour } }));
                        }
                        else
                        {
                            account.mode = Normal;
                            account.modeTotal = 0;
                            connection.Send(Message(2, 2, new object[] { new object[] { Normal, 0, colour } }));
                        }
                    }
                    else if (first == 1 && rest.Count == 0)
                    {
                        account.credit += account.modeTotal;
                        connection.Send(EndMode(account, account.modeTotal) + Message(0, 3, new object[] { 0, account.credit }));
                    }
                    else
                        return false;
                    return true;
            }
            return false;
        }

        private static string EndMode(Account account, double total)
        {
            account.mode = Normal;
            account.modeTotal = 0;
            account.left = 0;
            return Message(2, 2, new object[] { new object[] { Normal, total } });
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
            account.lines = lines;
            account.bet = bet;
            account.multiplier = multiplier;

            int[][] reels;
            int[] positions;
            List<object> wins;
            double win = Deal(lines, bet * multiplier, out reels, out positions, out wins);
            account.credit += win;
            account.lastWin = win;
            int gameAction = -1;
            string change = string.Empty;
            if (ReelsShowing(reels, FreeSpinSymbol) >= 3)
            {
                gameAction = FreeSpins;
                account.mode = FreeSpins;
                account.left = FreeSpinCount;
                account.modeTotal = 0;
                change = Message(2, 2, new object[] { new object[] { FreeSpins, account.left } });
            }
            else if (ReelsShowing(reels, BonusSymbol) >= 3)
            {
                gameAction = Bonus;
                account.mode = Bonus;
                account.left = BonusPicks;
                account.modeTotal = 0;
                change = Message(2, 2, new object[] { new object[] { Bonus, account.left } });
            }
            if (gameAction != -1)
                account.lastWin = 0;
            connection.Send(Message(2, 9, new object[]
            {
                new object[] { 1, 0, multiplier, -1, lines, bet, win, win, 0, 0 },
                new object[] { Symbols(reels), positions },
                wins,
                new[] { gameAction }
            }) + change + Message(0, 3, new object[] { 0, account.credit }));
        }

        private void FreeSpin(AesLineConnection connection, Account account)
        {
            int[][] reels;
            int[] positions;
            List<object> wins;
            double win = Deal(account.lines, account.bet * account.multiplier * FreeSpinMultiplier, out reels, out positions, out wins);
            double before = account.modeTotal;
            account.left--;
            account.modeTotal += win;
            account.credit += win;
            string reply = Message(2, 9, new object[]
            {
                new object[] { 2, 0, FreeSpinMultiplier, account.left, account.lines, account.bet, account.modeTotal, before, 0, 0 },
                new object[] { Symbols(reels), positions },
                wins,
                new[] { account.left > 0 ? 0 : -1 }
            });
            if (account.left == 0)
                reply += EndMode(account, account.modeTotal);
            connection.Send(reply + Message(0, 3, new object[] { 0, account.credit }));
        }

        /// <summary>Deals the reels and pays the lines (each line win is pay x stake); returns the total win.</summary>
        private double Deal(int lines, int stake, out int[][] reels, out int[] positions, out List<object> wins)
        {
            reels = new int[Reels][];
            positions = new int[Reels];
            for (int r = 0; r < Reels; r++)
            {
                reels[r] = new int[Rows];
                for (int row = 0; row < Rows; row++)
                    reels[r][row] = random.Next(1, SymbolCount + 1);
                positions[r] = random.Next(0, 100);
            }
            wins = new List<object>();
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
                    double amount = (double)pay * stake;
                    win += amount;
                    wins.Add(new object[] { line + 1, symbol.ToString(), count, amount, 0 });
                }
            }
            return win;
        }

        private static int ReelsShowing(int[][] reels, int symbol)
        {
            return reels.Count(reel => reel.Contains(symbol));
        }

        private static string[][] Symbols(int[][] reels)
        {
            return reels.Select(r => r.Select(s => s.ToString()).ToArray()).ToArray();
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
