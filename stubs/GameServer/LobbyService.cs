// Stand-in for the lobby service (mobile service) the app talks to: version, status, language, login, logout, playerinfo, jackpot,
// gamelist, gamelogin, jCasinoForward, and the download server's thumbnails and scene bundles, plus its own HTML5 game pages.
//
// Plain HTTP on 127.0.0.1 (a free port). Replies are computed from the request and the server's state:
// accounts and lobby tokens are kept in memory, jackpot pools grow with time. The game list is built from Games (each game
// part adds its own; the stand-in holds two HTML5 games and a live-casino table of its own). A game login hands the game
// the player's balance with a fresh game token; playerinfo takes the balance back from the game last opened.
//
// Accounts (login id / password):
//   demo     / demo123   (MYR, operator demo-op)
//   player1  / pass111   (MYR, operator demo-op)
//   player2  / pass222   (THB, operator demo-op)
//   vip88    / vip888    (USD, operator vip-op)
//   agent01  / agent123  (agent: the app opens the wallet page instead of the lobby)
//
// Settings (public properties, or environment variables read at construction):
//   Maintenance        STANDIN_MAINTENANCE=1      status reply says the service is in maintenance
//   LatestBuildNumber  STANDIN_LATEST_BUILD=2000  version reply's latestBuildNumber (default: the build the client sends)
//   NeedUpdate         STANDIN_NEED_UPDATE=1      version reply's needUpdate
//   Offline            STANDIN_OFFLINE=1          version reply's isOffline
//   LocaleVersion      STANDIN_LOCALE_VERSION=n   version reply's versionLocale (default 1)
//   LoadingEvent       STANDIN_LOADING_EVENT=id,version  version reply's meta.event: the event whose loading screen bundle
//                      ({downloadUrl}/loading/android_{id}.unity3d) the app shows while loading
//
// Status convention (as the app reads it): details.status 200 = OK; login failure = 2 (ResponseDetail's
// "2 -> login failure"); an unknown or expired lobby token = 401; a bad request = 400.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class LobbyService
    {
        public class Account
        {
            public string LoginId;
            public string Password;
            public string PlayerId;
            public string DisplayName;
            public string Currency;
            public float CoinsRate;
            public double FundBalance;
            public string OperatorId;
            public bool IsAgent;
        }

        // The app keys the client may name (Configuration.appLabelConfigList) and the languages each one supports.
        static readonly Dictionary<string, string[]> appKeys = new Dictionary<string, string[]>
        {
            { "melrorel", new[] { "en-us", "zh-cn", "th-th" } },
            { "calmebex", new[] { "en-us", "zh-cn", "th-th" } },
            { "live22a", new[] { "en-us", "zh-cn", "th-th" } },
            { "live22b", new[] { "en-us", "zh-cn", "th-th" } },
            { "live22c", new[] { "en-us", "zh-cn", "th-th" } },
            { "live22d", new[] { "en-us", "zh-cn", "th-th" } },
            { "live22e", new[] { "en-us", "zh-cn", "th-th" } },
            { "vlive22", new[] { "en-us", "zh-cn", "vi-vn", "th-th" } },
            { "klive22", new[] { "en-us", "zh-cn" } },
            { "talbevel", new[] { "en-us", "zh-cn", "th-th" } },
            { "gsoft", new[] { "en-us", "zh-cn", "th-th" } },
            { "telderen", new[] { "en-us", "zh-cn", "th-th" } },
            { "prilevo", new[] { "en-us", "zh-cn" } },
        };

        public bool Maintenance { get; set; }
        public string MaintenanceMessage { get; set; } = "Scheduled maintenance";
        public int LatestBuildNumber { get; set; }
        public bool NeedUpdate { get; set; }
        public bool Offline { get; set; }
        public int LocaleVersion { get; set; } = 1;
        /// <summary>The event id and asset version of the themed loading screen, or null.</summary>
        public string[] LoadingEvent { get; set; }
        /// <summary>The prefab that the loading screen bundle holds.</summary>
        public const string LoadingPrefab = "EventLoadingScreen";

        public string BaseUrl { get; private set; }
        public int Port { get; private set; }

        public readonly List<Account> Accounts = new List<Account>();

        // locale id -> key -> text, served by the language request.
        public readonly Dictionary<string, Dictionary<string, string>> Texts = new Dictionary<string, Dictionary<string, string>>();

        // Every request as "METHOD path?query", for logs and tests.
        readonly List<string> requestLog = new List<string>();

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        // Game tokens of the stand-in's own web pages, and the game each player opened last.
        readonly Dictionary<string, LobbyGame> pageTokens = new Dictionary<string, LobbyGame>();
        readonly Dictionary<Account, LobbyGame> openedGames = new Dictionary<Account, LobbyGame>();
        readonly List<LobbyGame> ownGames = new List<LobbyGame>();
        readonly object gate = new object();
        readonly DateTime startTime = DateTime.UtcNow;
        readonly double[] jackpotBase = { 500000.00, 50000.00, 5000.00, 500.00 };
        JsonHttpHost host;

        public LobbyService()
        {
            Accounts.Add(new Account { LoginId = "demo", Password = "demo123", PlayerId = "P10001", DisplayName = "Demo", Currency = "MYR", CoinsRate = 1f, FundBalance = 1000.00, OperatorId = "demo-op" });
            Accounts.Add(new Account { LoginId = "player1", Password = "pass111", PlayerId = "P10002", DisplayName = "Player One", Currency = "MYR", CoinsRate = 1f, FundBalance = 250.50, OperatorId = "demo-op" });
            Accounts.Add(new Account { LoginId = "player2", Password = "pass222", PlayerId = "P10003", DisplayName = "Player Two", Currency = "THB", CoinsRate = 1f, FundBalance = 8000.00, OperatorId = "demo-op" });
            Accounts.Add(new Account { LoginId = "vip88", Password = "vip888", PlayerId = "P10004", DisplayName = "VIP 88", Currency = "USD", CoinsRate = 1f, FundBalance = 50000.00, OperatorId = "vip-op" });
            Accounts.Add(new Account { LoginId = "agent01", Password = "agent123", PlayerId = "A20001", DisplayName = "Agent 01", Currency = "MYR", CoinsRate = 1f, FundBalance = 0, OperatorId = "demo-op", IsAgent = true });

            Texts["en-us"] = new Dictionary<string, string>
            {
                { "locale_string", "English" },
                { "app_version", "Version {0}" },
                { "app_checkingVersion", "Checking version..." },
                { "app_maintenance", "The game service is under maintenance. Please come back later." },
                { "app_maintenanceTitle", "Maintenance" },
                { "app_update", "Update" },
                { "app_updateDesc", "A new version ({0}) is available. Please update the app." },
                { "app_updating", "Downloading the update..." },
                { "app_install", "Install" },
                { "login_playerId", "Player ID" },
                { "login_password", "Password" },
                { "login_remember", "Remember me" },
                { "login_btnLogin", "Login" },
                { "login_btnRegister", "Register" },
                { "login_liveSupport", "Live Support" },
                { "lobby_logout", "Are you sure you want to log out?" },
                { "general_okay", "OK" },
                { "general_cancel", "Cancel" },
                { "general_retry", "Retry" },
                { "ErrorCode_title", "Error" },
                { "ErrorCode_default", "Connection error. Please try again." },
                { "ErrorCode_-1", "Please check your internet connection." },
                { "ErrorCode_503", "The service is not available now." },
                { "error703_InsufficientCoin", "Insufficient coins." },
                { "titleConfirm", "Confirm" },
                { "loading_tip001", "Tip: turn on Remember me to log in faster." },
            };
            Texts["zh-cn"] = new Dictionary<string, string>
            {
                { "locale_string", "中文" },
                { "app_version", "版本 {0}" },
                { "app_checkingVersion", "正在检查版本..." },
                { "app_maintenance", "游戏服务正在维护中，请稍后再来。" },
                { "app_maintenanceTitle", "维护" },
                { "app_update", "更新" },
                { "app_updateDesc", "有新版本 ({0})，请更新应用。" },
                { "app_updating", "正在下载更新..." },
                { "app_install", "安装" },
                { "login_playerId", "玩家账号" },
                { "login_password", "密码" },
                { "login_remember", "记住我" },
                { "login_btnLogin", "登录" },
                { "login_btnRegister", "注册" },
                { "login_liveSupport", "在线客服" },
                { "lobby_logout", "确定要退出吗？" },
                { "general_okay", "确定" },
                { "general_cancel", "取消" },
                { "general_retry", "重试" },
                { "ErrorCode_title", "错误" },
                { "ErrorCode_default", "连接错误，请重试。" },
                { "ErrorCode_-1", "请检查您的网络连接。" },
                { "ErrorCode_503", "服务暂时不可用。" },
                { "loading_tip001", "提示：勾选记住我可以更快登录。" },
            };
            Texts["th-th"] = new Dictionary<string, string>
            {
                { "locale_string", "ไทย" },
                { "app_version", "เวอร์ชัน {0}" },
                { "app_maintenance", "ระบบปิดปรับปรุง กรุณากลับมาใหม่ภายหลัง" },
                { "app_update", "อัปเดต" },
                { "app_updateDesc", "มีเวอร์ชันใหม่ ({0}) กรุณาอัปเดตแอป" },
                { "login_playerId", "ชื่อผู้ใช้" },
                { "login_password", "รหัสผ่าน" },
                { "login_btnLogin", "เข้าสู่ระบบ" },
                { "general_okay", "ตกลง" },
                { "general_retry", "ลองใหม่" },
                { "ErrorCode_title", "ข้อผิดพลาด" },
            };

            // The stand-in's own web games: their pages are served here (/html5/{id}, /live/{provider}).
            ownGames.Add(new LobbyGame { Id = "h5-101", Title = "Dragon Tiger", Category = 2, IsWeb = true, WebHnd = "11", IsHot = true });
            ownGames.Add(new LobbyGame { Id = "h5-102", Title = "Lucky Wheel", Category = 1, IsWeb = true, WebHnd = "21", IsNew = true });
            ownGames.Add(new LobbyGame { Id = "casino_1", Title = "Live Baccarat", Category = 4, IsWeb = true, WebHnd = "11", Special = "casino",
                Extra = new JsonObject { ["customValue"] = "x=1" } });
            Games.AddRange(ownGames);

            Maintenance = Environment.GetEnvironmentVariable("STANDIN_MAINTENANCE") == "1";
            NeedUpdate = Environment.GetEnvironmentVariable("STANDIN_NEED_UPDATE") == "1";
            Offline = Environment.GetEnvironmentVariable("STANDIN_OFFLINE") == "1";
            int n;
            if (int.TryParse(Environment.GetEnvironmentVariable("STANDIN_LATEST_BUILD"), out n)) LatestBuildNumber = n;
            if (int.TryParse(Environment.GetEnvironmentVariable("STANDIN_LOCALE_VERSION"), out n)) LocaleVersion = n;
            string[] loadingEvent = (Environment.GetEnvironmentVariable("STANDIN_LOADING_EVENT") ?? string.Empty).Split(',');
            if (loadingEvent.Length == 2) LoadingEvent = loadingEvent;
        }

        /// <summary>Starts listening on 127.0.0.1 and returns the base URL, e.g. "http://127.0.0.1:40123".</summary>
        public string Start()
        {
            host = new JsonHttpHost("LobbyService", Answer, e => DetailsOnly(500, e.Message));
            host.OnRequest = request => { lock (gate) requestLog.Add(request); };
            host.OnRaw = AnswerFile;
            BaseUrl = host.Start();
            Port = host.Port;
            return BaseUrl;
        }

        public void Stop()
        {
            if (host == null) return;
            host.Stop();
            host = null;
        }

        string Answer(string method, string path, System.Collections.Specialized.NameValueCollection query, string body, out int httpStatus)
        {
            lock (gate) return Route(method, path, query, body, out httpStatus);
        }

        /// <summary>The games the gamelist lists and gamelogin opens; each game part adds its own.</summary>
        public readonly List<LobbyGame> Games = new List<LobbyGame>();

        public void AddGame(LobbyGame game)
        {
            lock (gate) Games.Add(game);
        }

        string Route(string method, string path, System.Collections.Specialized.NameValueCollection query, string body, out int httpStatus)
        {
            httpStatus = 200;
            string feature = RouteFeature(method, path, query, body, ref httpStatus);
            if (feature != null) return feature;
            if (path == "/mobileservice/app/version") return Version(query);
            if (path == "/mobileservice/language/locale") return Language(query);
            if (path.StartsWith("/mobileservice/asset/", StringComparison.Ordinal)) return GameList(path.Substring("/mobileservice/asset/".Length));
            switch (path)
            {
                case "/lobby/status": return Status(query);
                case "/lobby/login": return Login(method, body);
                case "/lobby/logout": return Logout(query);
                case "/lobby/playerinfo": return PlayerInfo(query);
                case "/lobby/jackpot": return Jackpot(query);
                case "/lobby/gamelogin": return GameLogin(method, body, ref httpStatus);
                case "/lobby/jcasinoforward": return CasinoForward(query);
            }
            httpStatus = 404;
            return DetailsOnly(404, "Not found: " + path);
        }

        // GET /mobileservice/app/version?client=2&build=1004&appKey=live22a&lobby=y
        string Version(System.Collections.Specialized.NameValueCollection query)
        {
            string appKey = query["appKey"] ?? string.Empty;
            if (!appKeys.ContainsKey(appKey))
            {
                // No "version" node: the app reports 503.
                return DetailsOnly(404, "Unknown appKey " + appKey);
            }
            int build;
            int.TryParse(query["build"], out build);
            string lobbyUrl = BaseUrl + "/lobby";

            var lobby = new JsonObject
            {
                ["serviceUrl"] = lobbyUrl,
                ["login"] = "/login",
                ["logout"] = "/logout",
                ["status"] = "/status",
                ["statement"] = "/statement",
                ["jackpot"] = "/jackpot",
                ["gamelist"] = "/gamelist",
                ["gamelogin"] = "/gamelogin",
                ["playerinfo"] = "/playerinfo",
                ["jCasinoForward"] = "/jcasinoforward",
                ["cashOut"] = "/cashout",
                ["uploadProfileImg"] = "/uploadprofileimg",
                ["updatePlayerProfile"] = "/updateplayerprofile",
            };
            var reply = new JsonObject
            {
                ["details"] = Details(200, string.Empty),
                ["version"] = new JsonObject
                {
                    ["downloadUrl"] = BaseUrl + "/download",
                    ["downloadAppUrl"] = BaseUrl + "/download/app",
                    ["appUrl"] = "/" + appKey + ".apk",
                    ["roomUrl"] = "/rooms",
                    ["giftUrl"] = "/gifts",
                    ["loadingUrl"] = "/loading",
                    ["needUpdate"] = NeedUpdate,
                    ["isOffline"] = Offline,
                    ["latestBuildNumber"] = LatestBuildNumber > 0 ? LatestBuildNumber : build,
                    ["versionLocale"] = LocaleVersion,
                },
                ["api"] = new JsonObject
                {
                    ["iosPlist"] = "/" + appKey + ".plist",
                    ["asset"] = "/mobileservice/asset/",
                },
                ["lobby"] = lobby,
                // Web pages the app opens in its HTML scene (register, agent wallet, live support...) or outside (fb).
                ["vnapi"] = new JsonObject
                {
                    ["reg"] = BaseUrl + "/pages/register",
                    ["agent"] = BaseUrl + "/pages/wallet",
                    ["fb"] = BaseUrl + "/pages/fb",
                    ["statementPath"] = lobbyUrl,
                    ["miniGameHubUrl"] = string.Empty,
                    ["miniGameHubName"] = string.Empty,
                    ["statement"] = false,
                    ["hasMiniGame"] = false,
                },
                ["customApi"] = new JsonObject
                {
                    [appKey] = new JsonObject
                    {
                        ["liveSupportUrl"] = BaseUrl + "/pages/livesupport",
                        ["liveShowUrl"] = BaseUrl + "/pages/liveshow?t=",
                        ["tourReplayUrl"] = BaseUrl + "/pages/tourreplay",
                        ["freeGiftUrl"] = BaseUrl + "/pages/freegift?t=",
                    },
                },
                ["meta"] = new JsonObject
                {
                    ["theme"] = "0",
                    ["event"] = LoadingEvent == null ? new JsonArray() : new JsonArray(LoadingEvent[0], LoadingEvent[1]),
                    ["appIdentifier"] = string.Empty,
                    ["gifts"] = new JsonArray(),
                    ["patchNote"] = new JsonObject { ["details"] = new JsonObject(), ["detailsByBrand"] = new JsonObject() },
                },
            };
            return reply.ToJsonString(JsonOptions);
        }

        // GET {serviceUrl}/status?client=2&appkey=live22a
        string Status(System.Collections.Specialized.NameValueCollection query)
        {
            string appKey = query["appkey"] ?? string.Empty;
            var maintenance = new JsonObject
            {
                ["isMaintenance"] = Maintenance,
                ["secondaryNameMaintenance"] = false,
                ["serverMessage"] = Maintenance ? MaintenanceMessage : string.Empty,
            };
            int status = appKeys.ContainsKey(appKey) ? 200 : 404;
            return new JsonObject { ["details"] = Details(status, string.Empty), ["maintenance"] = new JsonArray(maintenance) }.ToJsonString(JsonOptions);
        }

        // GET /mobileservice/language/locale?localeIds=en-us&localeIds=zh-cn
        string Language(System.Collections.Specialized.NameValueCollection query)
        {
            var reply = new JsonObject();
            string[] ids = query.GetValues("localeIds") ?? new string[0];
            foreach (string id in ids)
            {
                var items = new JsonArray();
                Dictionary<string, string> table;
                if (Texts.TryGetValue(id, out table))
                {
                    foreach (var pair in table) items.Add(new JsonObject { ["key"] = pair.Key, ["value"] = pair.Value });
                }
                reply[id] = new JsonObject { ["localeId"] = id, ["items"] = items };
            }
            return reply.ToJsonString(JsonOptions);
        }

        // POST {serviceUrl}/login  {playerLoginId, playerPassword, appKey}
        string Login(string method, string body)
        {
            if (method != "POST") return DetailsOnly(400, "POST expected");
            JsonNode request;
            try { request = JsonNode.Parse(body); }
            catch (JsonException) { request = null; }
            if (request == null) return DetailsOnly(400, "Bad request", "请求错误");

            string loginId = (string)request["playerLoginId"] ?? string.Empty;
            string password = (string)request["playerPassword"] ?? string.Empty;
            if (loginId.Length == 0)
                return DetailsOnly(2, "Please enter your player ID.", "请输入玩家账号。");

            Account account = Accounts.Find(a => string.Equals(a.LoginId, loginId, StringComparison.OrdinalIgnoreCase));
            if (account == null || account.Password != password)
                return DetailsOnly(2, "Invalid player ID or password.", "玩家账号或密码错误。");

            string token = Guid.NewGuid().ToString("N");
            tokens[token] = account;
            return PlayerReply(account, token);
        }

        // GET {serviceUrl}/logout?t=token
        string Logout(System.Collections.Specialized.NameValueCollection query)
        {
            string token = query["t"] ?? string.Empty;
            if (!tokens.Remove(token)) return DetailsOnly(401, "Session expired.", "会话已过期。");
            return DetailsOnly(200, string.Empty);
        }

        // GET {serviceUrl}/playerinfo?t=token&op=operatorId
        string PlayerInfo(System.Collections.Specialized.NameValueCollection query)
        {
            Account account;
            string token = query["t"] ?? string.Empty;
            if (!tokens.TryGetValue(token, out account)) return DetailsOnly(401, "Session expired.", "会话已过期。");
            if (query["op"] != null && query["op"] != account.OperatorId) return DetailsOnly(403, "Wrong operator.", "运营商错误。");
            TakeBackBalance(account);
            return PlayerReply(account, token);
        }

        // GET {serviceUrl}/jackpot?t=token
        string Jackpot(System.Collections.Specialized.NameValueCollection query)
        {
            Account account;
            if (!tokens.TryGetValue(query["t"] ?? string.Empty, out account)) return DetailsOnly(401, "Session expired.", "会话已过期。");
            // Pools grow by a fixed rate per second since the server started.
            double seconds = (DateTime.UtcNow - startTime).TotalSeconds;
            var amounts = new JsonArray();
            for (int i = 0; i < jackpotBase.Length; i++) amounts.Add(Math.Round(jackpotBase[i] + seconds * jackpotBase[i] / 100000.0, 2));
            var jackpot = new JsonObject { ["JackpotID"] = 1, ["JackpotName"] = "Progressive", ["Amount"] = amounts };
            return new JsonObject { ["details"] = Details(200, string.Empty), ["jackpots"] = new JsonArray(jackpot) }.ToJsonString(JsonOptions);
        }

        // GET /mobileservice/asset/{appKey}/{platform}/{build}/{operatorId}/{playerId}
        string GameList(string rest)
        {
            string[] parts = rest.Split('/');
            if (parts.Length < 5 || !appKeys.ContainsKey(parts[0])) return DetailsOnly(404, "Unknown game list " + rest);
            Account account = Accounts.Find(a => a.PlayerId == parts[4] && a.OperatorId == parts[3]);
            if (account == null) return DetailsOnly(404, "Unknown player " + parts[4]);
            var assets = new JsonArray();
            var special = new JsonObject
            {
                ["casino"] = new JsonArray(),
                ["MiniGame"] = new JsonArray(),
                ["Tournament"] = new JsonArray(),
                ["Event"] = new JsonArray(),
            };
            // The game parts' games first, the stand-in's own web games after them.
            List<LobbyGame> listed = Games.FindAll(g => !ownGames.Contains(g));
            listed.AddRange(Games.FindAll(g => ownGames.Contains(g)));
            foreach (LobbyGame game in listed)
            {
                JsonArray group = game.Special == null ? assets : special[game.Special] as JsonArray;
                if (group == null)
                {
                    group = new JsonArray();
                    special[game.Special] = group;
                }
                group.Add(GameItem(game));
            }
            long ts = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            return new JsonObject { ["details"] = Details(200, string.Empty), ["ts"] = ts.ToString(), ["Assets"] = assets, ["Special"] = special }.ToJsonString(JsonOptions);
        }

        // One gamelist item with the fields the client reads; isOnline is required.
        static JsonObject GameItem(LobbyGame game)
        {
            var item = new JsonObject
            {
                ["id"] = game.Id,
                ["title"] = game.Title,
                ["titleLocale"] = new JsonArray(game.Title, game.Title),
                ["version"] = 1,
                ["thumbVersion"] = 1,
                ["isSpecial"] = false,
                ["isNew"] = game.IsNew,
                ["isHot"] = game.IsHot,
                ["isDevMode"] = false,
                ["webHnd"] = game.WebHnd,
                ["isWeb"] = game.IsWeb,
                ["c"] = game.Category,
                ["isComingSoon"] = false,
                ["isHideMiniGame"] = false,
                ["comingSoonText"] = string.Empty,
                ["isOnline"] = "true",
            };
            // A web game has no scene bundle: without "scene" it needs no download.
            if (game.Scene != null) item["scene"] = game.Scene;
            if (game.AnimatedTile != null) item["animatedThumbnail"] = new JsonObject { ["versionHash"] = "1" };
            if (game.Extra != null)
            {
                foreach (var pair in game.Extra) item[pair.Key] = pair.Value == null ? null : pair.Value.DeepClone();
            }
            return item;
        }

        // POST {serviceUrl}/gamelogin  {token, gameId, clientType, opId, lang, isNativeClient}
        string GameLogin(string method, string body, ref int httpStatus)
        {
            if (method != "POST") return DetailsOnly(400, "POST expected");
            JsonNode request;
            try { request = JsonNode.Parse(body); }
            catch (JsonException) { request = null; }
            if (request == null) return DetailsOnly(400, "Bad request", "请求错误");

            Account account;
            if (!tokens.TryGetValue((string)request["token"] ?? string.Empty, out account)) return DetailsOnly(401, "Session expired.", "会话已过期。");
            string gameId = (string)request["gameId"] ?? string.Empty;
            LobbyGame game = Games.Find(g => g.Id == gameId);
            if (game == null) return DetailsOnly(404, "Game " + gameId + " is not available.", "游戏不可用。");

            // The balance moves to the game opened now: first taken back from the one opened before.
            TakeBackBalance(account);
            string gameToken = Guid.NewGuid().ToString("N");
            string url = game.Url;
            if (url == null)
            {
                url = BaseUrl + "/html5/" + game.Id + "?t=" + gameToken;
                pageTokens[gameToken] = game;
            }
            if (game.OnGameLogin != null) game.OnGameLogin(gameToken, account.PlayerId, account.FundBalance);
            openedGames[account] = game;

            var details = Details(200, string.Empty);
            details["token"] = (string)request["token"];
            var gameLogin = new JsonObject
            {
                ["gameToken"] = gameToken,
                ["url"] = url,
                ["playerId"] = account.PlayerId,
                ["coinsBalance"] = account.FundBalance * account.CoinsRate,
                ["balance"] = account.FundBalance,
            };
            return new JsonObject { ["details"] = details, ["gameLogin"] = gameLogin }.ToJsonString(JsonOptions);
        }

        // GET {serviceUrl}/jcasinoforward?t=token&lang=en-us&prov=1
        string CasinoForward(System.Collections.Specialized.NameValueCollection query)
        {
            Account account;
            if (!tokens.TryGetValue(query["t"] ?? string.Empty, out account)) return DetailsOnly(401, "Session expired.", "会话已过期。");
            string provider = query["prov"] ?? string.Empty;
            LobbyGame table = Games.Find(g => g.Category == 4 && g.Extra != null && (string)g.Extra["customValue"] == "x=" + provider);
            if (table == null) return DetailsOnly(404, "Provider " + provider + " is not available.", "供应商不可用。");
            string gameToken = Guid.NewGuid().ToString("N");
            pageTokens[gameToken] = table;
            var forward = new JsonObject { ["fH5Url"] = BaseUrl + "/live/" + provider + "?t=" + gameToken + "&lang=" + (query["lang"] ?? string.Empty) };
            return new JsonObject { ["details"] = Details(200, string.Empty), ["forwardLogin"] = forward }.ToJsonString(JsonOptions);
        }

        // The game last opened holds the player's balance: playerinfo and the next game login take it back.
        void TakeBackBalance(Account account)
        {
            LobbyGame game;
            if (!openedGames.TryGetValue(account, out game) || game.BalanceOf == null) return;
            double? balance = game.BalanceOf(account.PlayerId);
            // What the game moved since the last take-back and did not report as a settled round goes in the ledger (the statement reads it).
            if (balance.HasValue && balance.Value != account.FundBalance)
                Record(account, new LedgerEntry { Bet = Math.Max(0, account.FundBalance - balance.Value), Win = Math.Max(0, balance.Value - account.FundBalance) });
        }

        /// <summary>A game server's settled round (a spin) of a player, by player id: its bet and win go in the ledger as one game.</summary>
        public void RecordRound(string playerId, double bet, double win)
        {
            lock (gate)
            {
                Account account = Accounts.Find(a => a.PlayerId == playerId);
                if (account != null) Record(account, new LedgerEntry { Bet = bet, Win = win, Games = 1 });
            }
        }

        // Files and pages: GET /download/thumbnails/{id}[_CN][_L].png, /download/thumbnails/at_{id}.unity3d,
        // /download/gifts/android_{code}.unity3d, /download/rooms/android_{scene}.unity3d, /download/loading/android_{event}.unity3d,
        // /download/app/{key}.apk,
        // /html5/{id}?t=gameToken, /live/{provider}?t=gameToken and the web pages /pages/{name}.
        bool AnswerFile(string method, string path, System.Collections.Specialized.NameValueCollection query, out byte[] body, out string contentType, out int httpStatus)
        {
            body = null;
            contentType = null;
            httpStatus = 200;
            lock (gate)
            {
                if (AnswerFeatureFile(path, out body, out contentType, out httpStatus)) return true;
                // Every .unity3d reply in this method is UTF-8 JSON text naming prefabs or scenes,
                // whereas a real Unity asset bundle is a binary archive built by the Unity editor,
                // so these bodies load only through an AssetBundle that parses this JSON and not
                // through Unity's own.
                if (path.StartsWith("/download/thumbnails/at_", StringComparison.Ordinal) && path.EndsWith(".unity3d", StringComparison.Ordinal))
                {
                    // An animated tile bundle: {"assets":[prefab]}.
                    string id = path.Substring("/download/thumbnails/at_".Length, path.Length - "/download/thumbnails/at_".Length - ".unity3d".Length);
                    LobbyGame game = Games.Find(g => g.Id == id && g.AnimatedTile != null);
                    contentType = "application/octet-stream";
                    if (game != null) body = System.Text.Encoding.UTF8.GetBytes(new JsonObject { ["assets"] = new JsonArray(game.AnimatedTile) }.ToJsonString());
                    else { httpStatus = 404; body = new byte[0]; }
                    return true;
                }
                if (path.StartsWith("/download/gifts/", StringComparison.Ordinal))
                {
                    // A gift game bundle, android_{code}.unity3d: {"assets":[its game prefab]}.
                    string file = path.Substring("/download/gifts/".Length);
                    string prefab = null;
                    if (file.StartsWith("android_", StringComparison.Ordinal) && file.EndsWith(".unity3d", StringComparison.Ordinal))
                        GiftGamePrefabs.TryGetValue(file.Substring(8, file.Length - 8 - 8), out prefab);
                    contentType = "application/octet-stream";
                    if (prefab != null) body = System.Text.Encoding.UTF8.GetBytes(new JsonObject { ["assets"] = new JsonArray(prefab) }.ToJsonString());
                    else { httpStatus = 404; body = new byte[0]; }
                    return true;
                }
                if (path.StartsWith("/download/loading/", StringComparison.Ordinal))
                {
                    // The event's loading screen bundle, android_{id}.unity3d: {"assets":[its prefab]}.
                    contentType = "application/octet-stream";
                    if (LoadingEvent != null && path == "/download/loading/android_" + LoadingEvent[0] + ".unity3d")
                        body = System.Text.Encoding.UTF8.GetBytes(new JsonObject { ["assets"] = new JsonArray(LoadingPrefab) }.ToJsonString());
                    else { httpStatus = 404; body = new byte[0]; }
                    return true;
                }
                if (path.StartsWith("/download/app/", StringComparison.Ordinal) && path.EndsWith(".apk", StringComparison.Ordinal))
                {
                    // The app's update package (the version reply's downloadAppUrl + appUrl).
                    contentType = "application/vnd.android.package-archive";
                    body = AppPackage(path.Substring("/download/app/".Length));
                    return true;
                }
                if (path.StartsWith("/download/thumbnails/", StringComparison.Ordinal))
                {
                    string file = path.Substring("/download/thumbnails/".Length);
                    string id = file.EndsWith(".png", StringComparison.Ordinal) ? file.Substring(0, file.Length - 4) : file;
                    if (id.EndsWith("_L", StringComparison.Ordinal)) id = id.Substring(0, id.Length - 2);
                    if (id.EndsWith("_CN", StringComparison.Ordinal)) id = id.Substring(0, id.Length - 3);
                    contentType = "image/png";
                    if (Games.Exists(g => g.Id == id)) body = Thumbnail;
                    else { httpStatus = 404; body = new byte[0]; }
                    return true;
                }
                if (path.StartsWith("/download/rooms/", StringComparison.Ordinal))
                {
                    // A scene bundle: {"scenes":[name]}, which the engine stand-in's AssetBundle reads.
                    string file = path.Substring("/download/rooms/".Length);
                    string scene = file.StartsWith("android_", StringComparison.Ordinal) && file.EndsWith(".unity3d", StringComparison.Ordinal)
                        ? file.Substring(8, file.Length - 8 - 8) : null;
                    contentType = "application/octet-stream";
                    if (scene != null && Games.Exists(g => g.Scene != null && Array.IndexOf(g.Scene.Split(','), scene) >= 0))
                        body = System.Text.Encoding.UTF8.GetBytes(new JsonObject { ["scenes"] = new JsonArray(scene) }.ToJsonString());
                    else { httpStatus = 404; body = new byte[0]; }
                    return true;
                }
                if (path.StartsWith("/pages/", StringComparison.Ordinal))
                {
                    string page = path.Substring("/pages/".Length);
                    contentType = "text/html; charset=utf-8";
                    body = System.Text.Encoding.UTF8.GetBytes("<html><head><title>" + page + "</title></head><body><h1>" + page + "</h1></body></html>");
                    return true;
                }
                if (path.StartsWith("/html5/", StringComparison.Ordinal) || path.StartsWith("/live/", StringComparison.Ordinal))
                {
                    LobbyGame game;
                    contentType = "text/html; charset=utf-8";
                    if (!pageTokens.TryGetValue(query["t"] ?? string.Empty, out game))
                    {
                        httpStatus = 401;
                        body = System.Text.Encoding.UTF8.GetBytes("<html><body>Session expired.</body></html>");
                    }
                    else
                    {
                        body = System.Text.Encoding.UTF8.GetBytes("<html><head><title>" + game.Title + "</title></head><body><h1>" + game.Title + "</h1></body></html>");
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>The bytes of the update package with this file name (a stand-in: no app is built here).</summary>
        public static byte[] AppPackage(string file)
        {
            // The package served under the Android package content type is plain text, whereas a
            // real APK is a ZIP archive that Android's installer would need to open.
            return System.Text.Encoding.UTF8.GetBytes("stand-in app package " + file);
        }

        // A 1x1 PNG: every game's thumbnail (and the tournament stand-in's avatars).
        internal static readonly byte[] Thumbnail = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        string PlayerReply(Account account, string token)
        {
            var details = Details(200, string.Empty);
            details["token"] = token;
            var player = new JsonObject
            {
                ["displayName"] = account.DisplayName,
                ["playerId"] = account.PlayerId,
                ["coinsRate"] = account.CoinsRate,
                ["fundBalance"] = account.FundBalance,
                ["coinsBalance"] = account.FundBalance * account.CoinsRate,
                ["currency"] = account.Currency,
                ["operatorId"] = account.OperatorId,
                ["isAgent"] = account.IsAgent,
                ["hasCreatedShortLogin"] = true,
                ["pImgUrl"] = string.Empty,
                ["pMsg"] = string.Empty,
            };
            return new JsonObject { ["details"] = details, ["player"] = player, ["bonus"] = new JsonArray() }.ToJsonString(JsonOptions);
        }

        static string DetailsOnly(int status, string description, string descriptionCn = null)
        {
            return new JsonObject { ["details"] = Details(status, description, descriptionCn) }.ToJsonString(JsonOptions);
        }

        static JsonObject Details(int status, string description, string descriptionCn = null)
        {
            return new JsonObject
            {
                ["status"] = status,
                ["description"] = description,
                ["description_cn"] = descriptionCn ?? description,
                ["token"] = string.Empty,
            };
        }

        /// <summary>The requests served so far, oldest first, as "METHOD path?query".</summary>
        public string[] Requests()
        {
            lock (gate) return requestLog.ToArray();
        }

        /// <summary>Ends every lobby session, as a restart of the service would: later requests with an old token get 401.</summary>
        public void ExpireSessions()
        {
            lock (gate) tokens.Clear();
        }

        /// <summary>Lobby tokens currently valid, for tests.</summary>
        public int ActiveTokenCount { get { lock (gate) return tokens.Count; } }
    }
}
