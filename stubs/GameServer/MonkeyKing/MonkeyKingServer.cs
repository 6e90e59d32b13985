// Stand-in for the MonkeyKing arcade game service: HTTP POST JSON login, game, bet, result and betinfo, with rounds kept per player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer.MonkeyKing
{
    /// <summary>
    /// POST {BaseUrl}/login {Version, ArcadeID, TicketID} gives {Status, TokenID, PlayerName,
    /// Balance}; the other requests carry that TokenID. Each player has his own rounds:
    /// "game" {TokenID, PlayerTime} opens a round (RoundID, BetSeconds of betting) when none is open
    /// and answers {Status, RoundID, Countdown, PlayerName, Balance, History, IconPayout}; "bet"
    /// {TokenID, RoundID, ClientID, BetIcon:[{Icon, Amount}], SideBet:[{Type, Amount}]} takes the
    /// stake and answers {Status, Balance, RoundID, ClientID}; "result" {TokenID, RoundID} settles
    /// the round once betting has closed and answers {Status, RoundID, ResultIconList:[{Icon,
    /// Position}], ResultSideBet, ResultBonusType, ResultBonusWin, ResultBonusIcon, BonusWinAmount,
    /// TotalWin, Balance, History}; "betinfo" {TokenID} answers {Status, Statement:[{BetID,
    /// BetDateTime, Icon, BonusType, SideBet, TotalBet, TotalWin, IconPayout}]}, newest first.
    /// Status 0 is success; 202 a bet on a closed or unknown round; 203 result asked while betting
    /// is open; 400 a bad request; 401 an unknown ticket or token; 701 not enough balance; 707 a
    /// bad bet (unknown icon or side, amount not positive).
    ///
    /// The wheel has 24 slots (Wheel); an icon pays its bet times IconPayout (stake included):
    /// 22 for the icons on one slot, 11 on two, 7 on three. The side bet pays 2 on B or P and 8
    /// on T (drawn 45 / 45 / 10 %). One round in BonusOneIn (20) brings a battle bonus (101 to
    /// 104), won one time in two, which pays the icon bets times BonusMultiplier.
    /// </summary>
    public class MonkeyKingServer : IDisposable
    {
        public static readonly int[] Wheel =
        {
            11, 43, 33, 22, 41, 31, 12, 42, 23, 32, 43, 33,
            13, 41, 22, 31, 42, 21, 32, 43, 33, 23, 41, 42
        };
        public const double BonusMultiplier = 4;

        private readonly object sync = new object();
        private readonly Random random;
        private readonly Dictionary<string, Account> tickets = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private JsonHttpHost host;

        public string BaseUrl { get; private set; }
        public double StartBalance { get; set; }
        public bool OpenTickets { get; set; }
        public double BetSeconds { get; set; }
        public int BonusOneIn { get; set; }
        public Func<DateTime> Clock { get; set; }

        public class Round
        {
            public int roundId;
            public DateTime betEnd;
            public readonly Dictionary<int, double> iconBets = new Dictionary<int, double>();
            public readonly Dictionary<string, double> sideBets = new Dictionary<string, double>();
            public bool settled;
            public int position;
            public int icon;
            public string sideResult;
            public int bonusType;
            public int bonusWin;
            public double bonusWinAmount;
            public double totalWin;
            public double TotalBet { get { return iconBets.Values.Sum() + sideBets.Values.Sum(); } }
        }

        public class Account
        {
            public string username;
            public double balance;
            public int lastRoundId;
            public Round round;
            public readonly List<Round> history = new List<Round>();
        }

        public MonkeyKingServer(int seed = 1)
        {
            random = new Random(seed);
            StartBalance = 100000;
            OpenTickets = true;
            BetSeconds = 20;
            BonusOneIn = 20;
            Clock = () => DateTime.UtcNow;
        }

        public string Start()
        {
            host = new JsonHttpHost("MonkeyKingHttp", Handle, e => Reply(new Dictionary<string, object> { { "Status", 500 } }));
            BaseUrl = host.Start();
            Console.WriteLine("monkeyking server: " + BaseUrl);
            return BaseUrl;
        }

        /// <summary>The URL the game's MonkeyKingConnectionManager.ServiceUrl should hold.</summary>
        public string ServiceUrl { get { return BaseUrl + "/"; } }

        public void Stop()
        {
            if (host != null)
                host.Stop();
        }

        public void Dispose()
        {
            Stop();
        }

        public string IssueTicket(string username)
        {
            byte[] bytes = new byte[16];
            RandomNumberGenerator.Fill(bytes);
            string ticket = Convert.ToHexString(bytes).ToLowerInvariant();
            lock (sync)
                tickets[ticket] = AccountOf(username);
            return ticket;
        }

        public void AcceptTicket(string ticket, string username, double balance)
        {
            lock (sync)
            {
                Account account = AccountOf(username);
                account.balance = balance;
                tickets[ticket] = account;
            }
        }

        public double GetBalance(string username)
        {
            lock (sync)
            {
                Account account;
                return accounts.TryGetValue(username, out account) ? account.balance : 0;
            }
        }

        public static double IconPayout(int icon)
        {
            int count = Wheel.Count(i => i == icon);
            return count == 0 ? 0 : count == 1 ? 22 : count == 2 ? 11 : 7;
        }

        private Account AccountOf(string username)
        {
            Account account;
            if (!accounts.TryGetValue(username, out account))
            {
                account = new Account { username = username, balance = StartBalance };
                accounts.Add(username, account);
            }
            return account;
        }

        private string Handle(string method, string path, System.Collections.Specialized.NameValueCollection query, string body, out int httpStatus)
        {
            httpStatus = 200;
            string endpoint = path.TrimEnd('/');
            endpoint = endpoint.Substring(endpoint.LastIndexOf('/') + 1).ToLowerInvariant();
            JsonElement request;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(body) ? "{}" : body))
                    request = doc.RootElement.Clone();
            }
            catch (Exception)
            {
                return Status(400);
            }

            lock (sync)
            {
                if (endpoint == "login")
                    return Login(Str(request, "TicketID"));

                Account account;
                if (!tokens.TryGetValue(Str(request, "TokenID"), out account))
                    return Status(401);
                switch (endpoint)
                {
                    case "game":
                        return Game(account);
                    case "bet":
                        return Bet(account, request);
                    case "result":
                        return Result(account, Int(request, "RoundID"));
                    case "betinfo":
                        return Statement(account);
                    default:
                        httpStatus = 404;
                        return Status(400);
                }
            }
        }

        private string Login(string ticket)
        {
            Account account;
            if (string.IsNullOrEmpty(ticket))
                return Status(401);
            if (!tickets.TryGetValue(ticket, out account))
            {
                if (!OpenTickets)
                    return Status(401);
                account = AccountOf("guest-" + ticket.Substring(0, Math.Min(6, ticket.Length)));
                tickets[ticket] = account;
            }
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = account;
            return Reply(new Dictionary<string, object>
            {
                { "Status", 0 }, { "TokenID", token }, { "PlayerName", account.username }, { "Balance", account.balance }
            });
        }

        private string Game(Account account)
        {
            DateTime now = Clock();
            if (account.round != null && !account.round.settled && now >= account.round.betEnd)
                Settle(account, account.round);
            if (account.round == null || account.round.settled)
                account.round = new Round { roundId = ++account.lastRoundId, betEnd = now.AddSeconds(BetSeconds) };
            Dictionary<string, object> reply = PlayerPart(account);
            reply["RoundID"] = account.round.roundId;
            reply["Countdown"] = (int)Math.Max(0, Math.Ceiling((account.round.betEnd - now).TotalSeconds));
            return Reply(reply);
        }

        private string Bet(Account account, JsonElement request)
        {
            Round round = account.round;
            if (round == null || round.settled || round.roundId != Int(request, "RoundID") || Clock() >= round.betEnd)
                return Status(202);

            List<KeyValuePair<int, double>> icons = new List<KeyValuePair<int, double>>();
            List<KeyValuePair<string, double>> sides = new List<KeyValuePair<string, double>>();
            JsonElement list;
            if (request.TryGetProperty("BetIcon", out list) && list.ValueKind == JsonValueKind.Array)
                foreach (JsonElement bet in list.EnumerateArray())
                    icons.Add(new KeyValuePair<int, double>(Int(bet, "Icon"), Dbl(bet, "Amount")));
            if (request.TryGetProperty("SideBet", out list) && list.ValueKind == JsonValueKind.Array)
                foreach (JsonElement bet in list.EnumerateArray())
                    sides.Add(new KeyValuePair<string, double>(Str(bet, "Type"), Dbl(bet, "Amount")));

            if (icons.Count + sides.Count == 0 || icons.Any(b => IconPayout(b.Key) == 0 || b.Value <= 0) || sides.Any(b => !"BPT".Contains(b.Key ?? "#") || b.Key.Length != 1 || b.Value <= 0))
                return Status(707);
            double total = icons.Sum(b => b.Value) + sides.Sum(b => b.Value);
            if (total > account.balance)
                return Status(701);

            account.balance -= total;
            foreach (KeyValuePair<int, double> bet in icons)
                round.iconBets[bet.Key] = (round.iconBets.ContainsKey(bet.Key) ? round.iconBets[bet.Key] : 0) + bet.Value;
            foreach (KeyValuePair<string, double> bet in sides)
                round.sideBets[bet.Key] = (round.sideBets.ContainsKey(bet.Key) ? round.sideBets[bet.Key] : 0) + bet.Value;
            return Reply(new Dictionary<string, object>
            {
                { "Status", 0 }, { "Balance", account.balance }, { "RoundID", round.roundId }, { "ClientID", Int(request, "ClientID") }
            });
        }

        private string Result(Account account, int roundId)
        {
            Round round = account.round != null && account.round.roundId == roundId ? account.round : account.history.FirstOrDefault(r => r.roundId == roundId);
            if (round == null)
                return Status(400);
            if (!round.settled)
            {
                if (Clock() < round.betEnd)
                    return Status(203);
                Settle(account, round);
            }
            Dictionary<string, object> reply = PlayerPart(account);
            reply["RoundID"] = round.roundId;
            reply["ResultIconList"] = new[] { new Dictionary<string, object> { { "Icon", round.icon }, { "Position", round.position } } };
            reply["ResultSideBet"] = round.sideResult;
            reply["ResultBonusType"] = round.bonusType;
            reply["ResultBonusWin"] = round.bonusWin;
            reply["ResultBonusIcon"] = round.bonusType == 0 ? 0 : round.bonusType - 100;
            reply["BonusWinAmount"] = round.bonusWinAmount;
            reply["TotalWin"] = round.totalWin;
            return Reply(reply);
        }

        private void Settle(Account account, Round round)
        {
            round.position = random.Next(Wheel.Length);
            round.icon = Wheel[round.position];
            double side = random.NextDouble();
            round.sideResult = side < 0.45 ? "B" : side < 0.9 ? "P" : "T";
            if (random.Next(BonusOneIn) == 0)
            {
                round.bonusType = 101 + random.Next(4);
                round.bonusWin = random.Next(2);
            }

            double iconBetTotal = round.iconBets.Values.Sum();
            double win = 0;
            double iconBet;
            if (round.iconBets.TryGetValue(round.icon, out iconBet))
                win += iconBet * IconPayout(round.icon);
            double sideBet;
            if (round.sideBets.TryGetValue(round.sideResult, out sideBet))
                win += sideBet * (round.sideResult == "T" ? 8 : 2);
            if (round.bonusType != 0 && round.bonusWin == 1)
                round.bonusWinAmount = iconBetTotal * BonusMultiplier;
            win += round.bonusWinAmount;

            round.totalWin = win;
            round.settled = true;
            account.balance += win;
            account.history.Insert(0, round);
            if (account.history.Count > 50)
                account.history.RemoveAt(account.history.Count - 1);
        }

        private string Statement(Account account)
        {
            List<Dictionary<string, object>> rows = account.history.Where(r => r.TotalBet > 0).Take(20).Select(r => new Dictionary<string, object>
            {
                { "BetID", "MK" + r.roundId.ToString("000000") },
                { "BetDateTime", r.betEnd.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
                { "Icon", r.icon },
                { "BonusType", r.bonusType == 0 ? 0 : r.bonusType - 100 },
                { "SideBet", r.sideResult },
                { "TotalBet", r.TotalBet },
                { "TotalWin", r.totalWin },
                { "IconPayout", IconPayout(r.icon) }
            }).ToList();
            return Reply(new Dictionary<string, object> { { "Status", 0 }, { "Statement", rows } });
        }

        private Dictionary<string, object> PlayerPart(Account account)
        {
            return new Dictionary<string, object>
            {
                { "Status", 0 },
                { "PlayerName", account.username },
                { "Balance", account.balance },
                { "History", account.history.Take(20).Select(r => new Dictionary<string, object>
                    { { "Icon", r.icon }, { "Type", r.sideResult }, { "BonusType", r.bonusType == 0 ? 0 : r.bonusType - 100 } }).ToList() },
                { "IconPayout", Wheel.Distinct().OrderBy(i => i).Select(i => new Dictionary<string, object> { { "Icon", i }, { "Payout", IconPayout(i) } }).ToList() }
            };
        }

        private static string Status(int status)
        {
            return Reply(new Dictionary<string, object> { { "Status", status } });
        }

        private static string Reply(Dictionary<string, object> reply)
        {
            return JsonSerializer.Serialize(reply);
        }

        private static string Str(JsonElement element, string name)
        {
            JsonElement value;
            if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(name, out value))
                return string.Empty;
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        private static int Int(JsonElement element, string name)
        {
            int result;
            return int.TryParse(Str(element, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        private static double Dbl(JsonElement element, string name)
        {
            double result;
            return double.TryParse(Str(element, name), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }
    }
}
