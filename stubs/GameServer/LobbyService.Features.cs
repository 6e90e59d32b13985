// Stand-in lobby service: the lobby features' requests (statement, announcements, gifts, profile, cash out...).
//
// Each account keeps a ledger of dated movements (deposits, withdrawals, wins and losses, gift rewards); the statement
// sums it per day for the last seven days. Cash out moves the whole balance out and writes a withdrawal.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class LobbyService
    {
        /// <summary>One dated movement of an account's balance.</summary>
        public class LedgerEntry
        {
            public DateTime Date;
            public double Deposit;
            public double Withdrawal;
            public double Bet;
            public double Win;
            public int Games;
        }

        /// <summary>Movements per login id.</summary>
        public readonly Dictionary<string, List<LedgerEntry>> Ledger = new Dictionary<string, List<LedgerEntry>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Answers a lobby feature's request, or returns null when the path is not one of them.</summary>
        string RouteFeature(string method, string path, NameValueCollection query, string body, ref int httpStatus)
        {
            // The language reply carries the lobby features' texts too.
            if (path == "/mobileservice/language/locale") AddFeatureTexts();
            switch (path)
            {
                case "/mobileservice/app/version": return WithFeatureVersion(Version(query));
                case "/lobby/login": return WithFeaturePlayer(Login(method, body));
                case "/lobby/playerinfo": return WithFeaturePlayer(PlayerInfo(query));
                case "/lobby/statement": return Statement(query);
                case "/lobby/cashout": return CashOut(method, body);
                case "/lobby/updateplayerprofile": return UpdatePlayerProfile(method, body);
                case "/lobby/uploadprofileimg": return UploadProfileImage(method, body);
                case "/lobby/startbonus": return StartBonus(method, body);
                case "/lobby/claimbonus": return ClaimBonus(method, body);
            }
            if (path.StartsWith("/mobileservice/announcement/", StringComparison.Ordinal)) return Announcements("Announcement");
            if (path.StartsWith("/mobileservice/promotion/", StringComparison.Ordinal)) return Announcements("Promotion");
            if (path.StartsWith("/mobileservice/specialevent/", StringComparison.Ordinal)) return SpecialEvents();
            if (path.StartsWith("/mobileservice/survey/", StringComparison.Ordinal)) return Surveys();
            if (path.StartsWith("/mobileservice/contactus/", StringComparison.Ordinal)) return ContactUs(method, body);
            if (path == "/survey/answer") return SurveyAnswer(method, body, ref httpStatus);
            return null;
        }

        /// <summary>The account a lobby token belongs to, or null: another stand-in server (a tournament tile's poll) maps a lobby token to its player with it.</summary>
        public Account AccountOfToken(string lobbyToken)
        {
            lock (gate) return AccountOf(lobbyToken);
        }

        Account AccountOf(string token)
        {
            Account account;
            return tokens.TryGetValue(token ?? string.Empty, out account) ? account : null;
        }

        static JsonNode ParseBody(string body)
        {
            try { return string.IsNullOrEmpty(body) ? null : JsonNode.Parse(body); }
            catch (JsonException) { return null; }
        }

        List<LedgerEntry> LedgerOf(Account account)
        {
            List<LedgerEntry> list;
            if (!Ledger.TryGetValue(account.LoginId, out list))
            {
                list = new List<LedgerEntry>();
                // The opening deposit that gave the account its balance, a week ago.
                list.Add(new LedgerEntry { Date = DateTime.UtcNow.Date.AddDays(-6), Deposit = account.FundBalance });
                Ledger[account.LoginId] = list;
            }
            return list;
        }

        /// <summary>Writes a movement for today and applies it to the balance.</summary>
        public void Record(Account account, LedgerEntry entry)
        {
            entry.Date = DateTime.UtcNow.Date;
            LedgerOf(account).Add(entry);
            account.FundBalance = Math.Round(account.FundBalance + entry.Deposit - entry.Withdrawal - entry.Bet + entry.Win, 2);
        }

        // GET {serviceUrl}/statement?t=token&op=operatorId
        // One row per day, newest first, for the last 7 days, in the three layouts the clients read (cash "statement",
        // seamless "jStatement", and the top-level "Statement" with its own status).
        string Statement(NameValueCollection query)
        {
            Account account = AccountOf(query["t"]);
            if (account == null)
            {
                var expired = new JsonObject { ["details"] = Details(401, "Session expired.", "会话已过期。"), ["status"] = 401, ["description"] = "Session expired." };
                return expired.ToJsonString(JsonOptions);
            }
            List<LedgerEntry> ledger = LedgerOf(account);
            var cash = new JsonArray();
            var seamless = new JsonArray();
            var third = new JsonArray();
            DateTime today = DateTime.UtcNow.Date;
            // Balance at the end of each day: today's balance minus the movements after that day.
            double balance = account.FundBalance;
            for (int d = 0; d < 7; d++)
            {
                DateTime day = today.AddDays(-d);
                double deposit = 0, withdrawal = 0, bet = 0, win = 0;
                int games = 0;
                foreach (LedgerEntry e in ledger)
                {
                    if (e.Date != day) continue;
                    deposit += e.Deposit; withdrawal += e.Withdrawal; bet += e.Bet; win += e.Win; games += e.Games;
                }
                double winLose = Math.Round(win - bet, 2);
                string date = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                cash.Add(new JsonObject
                {
                    ["Date"] = date,
                    ["TotalBetsAmount"] = bet.ToString("0.00", CultureInfo.InvariantCulture),
                    ["TotalWinsAmount"] = win.ToString("0.00", CultureInfo.InvariantCulture),
                    ["WinLose"] = winLose.ToString("0.00", CultureInfo.InvariantCulture),
                    ["TotalGames"] = games,
                });
                seamless.Add(new JsonObject
                {
                    ["Date"] = date,
                    ["Balance"] = Math.Round(balance, 2),
                    ["Commission"] = 0,
                    ["Deposit"] = Math.Round(deposit, 2),
                    ["Winlose"] = winLose,
                    ["Withdrawal"] = Math.Round(withdrawal, 2),
                    ["TurnOver"] = Math.Round(bet, 2),
                    ["ValidTurnOver"] = Math.Round(bet, 2),
                    ["Settlement"] = Math.Round(winLose + deposit - withdrawal, 2),
                });
                third.Add(new JsonObject
                {
                    ["date"] = date,
                    ["receiveAmount"] = Math.Round(deposit, 2),
                    ["sendAmount"] = Math.Round(withdrawal, 2),
                    ["turnover"] = Math.Round(bet, 2),
                    ["validturnover"] = Math.Round(bet, 2),
                    ["winLose"] = winLose,
                });
                balance -= deposit - withdrawal - bet + win;
            }
            var reply = new JsonObject
            {
                ["details"] = Details(200, string.Empty),
                ["statement"] = cash,
                ["jStatement"] = seamless,
                ["status"] = 200,
                ["description"] = string.Empty,
                ["Statement"] = third,
            };
            return reply.ToJsonString(JsonOptions);
        }

        // POST {serviceUrl}/cashout  {token, opId, clientType}
        string CashOut(string method, string body)
        {
            if (method != "POST") return DetailsOnly(400, "POST expected");
            JsonNode request = ParseBody(body);
            if (request == null) return DetailsOnly(400, "Bad request", "请求错误");
            Account account = AccountOf((string)request["token"]);
            if (account == null) return DetailsOnly(401, "Session expired.", "会话已过期。");
            if ((string)request["opId"] != account.OperatorId) return DetailsOnly(403, "Wrong operator.", "运营商错误。");
            double amount = account.FundBalance;
            if (amount <= 0) return DetailsOnly(402, "Nothing to cash out.", "没有可提取的余额。");
            Record(account, new LedgerEntry { Withdrawal = amount });
            var player = new JsonObject { ["balance"] = amount, ["balanceInCoins"] = amount * account.CoinsRate };
            return new JsonObject { ["details"] = Details(200, string.Empty), ["player"] = player }.ToJsonString(JsonOptions);
        }

        // ---------------- version and player replies: what the features add to them ----------------

        /// <summary>The mini-game hub's URL and hub name for the version reply's vnapi (null: no mini game).</summary>
        public string MiniGameHubUrl { get; set; }
        public string MiniGameHubName { get; set; } = "miniGameHub";

        public string PatchNote { get; set; } = "Gifts and daily rewards; faster game downloads.";
        public string PatchNoteCn { get; set; } = "礼物和每日奖励；游戏下载更快。";

        /// <summary>The gift games this server hands out: bonus code and the version of its asset.</summary>
        static readonly string[] giftCodes = { "AP01", "SC01", "GP01", "SC03" };

        /// <summary>The game prefab each gift code's bundle ({giftUrl}/android_{code}.unity3d) holds.</summary>
        public static readonly Dictionary<string, string> GiftGamePrefabs = new Dictionary<string, string>
        {
            { "AP01", "AngpaoGiftGame" }, { "SC01", "ScratchCardGiftGame" }, { "GP01", "GachaponGiftGame" }, { "SC03", "ChickyScratchGiftGame" },
        };

        string WithFeatureVersion(string reply)
        {
            JsonObject node = ParseBody(reply) as JsonObject;
            if (node == null || node["version"] == null) return reply;
            var gifts = new JsonArray();
            foreach (string code in giftCodes) gifts.Add(new JsonObject { ["id"] = code, ["versionHash"] = "1" });
            node["meta"]["gifts"] = gifts;
            node["meta"]["patchNote"] = new JsonObject
            {
                ["details"] = new JsonObject { ["en-us"] = PatchNote, ["zh-cn"] = PatchNoteCn },
                ["detailsByBrand"] = new JsonObject(),
            };
            // The statement is offered, and the mini-game hub is named when one runs.
            JsonObject vnapi = node["vnapi"] as JsonObject;
            if (vnapi == null) node["vnapi"] = vnapi = new JsonObject();
            vnapi["statement"] = true;
            vnapi["miniGameHubUrl"] = MiniGameHubUrl ?? string.Empty;
            vnapi["miniGameHubName"] = MiniGameHubName;
            vnapi["hasMiniGame"] = MiniGameHubUrl != null;
            return node.ToJsonString(JsonOptions);
        }

        /// <summary>
        /// The features' images: announcement pages /download/announcements/{id}_{locale}.png, survey answers
        /// /download/survey/{file}, event banners /download/events/{file}, and the uploaded avatars /download/avatars/{file}.
        /// </summary>
        bool AnswerFeatureFile(string path, out byte[] body, out string contentType, out int httpStatus)
        {
            body = null;
            contentType = "image/png";
            httpStatus = 200;
            if (AnswerMiniGameBundle(path, ref body, ref contentType)) return true;
            if (path.StartsWith("/download/avatars/", StringComparison.Ordinal))
            {
                string url = BaseUrl + path;
                foreach (Profile profile in Profiles.Values)
                    if (profile.Image != null && profile.ImageUrl == url) body = profile.Image;
                if (body != null && path.EndsWith(".jpg", StringComparison.Ordinal)) contentType = "image/jpeg";
            }
            else if (path.StartsWith("/download/announcements/", StringComparison.Ordinal))
            {
                string file = path.Substring("/download/announcements/".Length);
                int id;
                if (int.TryParse(file.Split('_')[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && (AnnouncementList.Exists(n => n.Id == id) || PromotionList.Exists(n => n.Id == id))) body = Thumbnail;
            }
            else if (path.StartsWith("/download/survey/", StringComparison.Ordinal) || path.StartsWith("/download/events/", StringComparison.Ordinal))
            {
                if (path.EndsWith(".png", StringComparison.Ordinal)) body = Thumbnail;
            }
            else
            {
                return false;
            }
            if (body == null)
            {
                httpStatus = 404;
                body = new byte[0];
            }
            return true;
        }

        /// <summary>Adds the profile's status and image, the pending-nickname flag and the open gifts to a login or playerinfo reply.</summary>
        string WithFeaturePlayer(string reply)
        {
            JsonObject node = ParseBody(reply) as JsonObject;
            if (node == null || node["player"] == null) return reply;
            Account account = AccountOf((string)node["details"]["token"]);
            if (account == null) return reply;
            Profile profile = ProfileOf(account);
            node["player"]["pMsg"] = profile.Message;
            node["player"]["pImgUrl"] = profile.ImageUrl;
            node["player"]["isPendingDisplayName"] = PendingNickname.Contains(account.LoginId);
            var bonus = new JsonArray();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (Gift gift in GiftsOf(account))
            {
                if (gift.Claimed || gift.ExpiresAt <= now) continue;
                bonus.Add(new JsonObject
                {
                    ["bonusType"] = 2,
                    ["currTS"] = now,
                    ["expTS"] = gift.ExpiresAt,
                    ["code"] = gift.Code,
                    ["set"] = gift.Set,
                    ["tranId"] = gift.TranId.ToString(CultureInfo.InvariantCulture),
                    ["name"] = gift.Name,
                    ["expiryDT"] = DateTimeOffset.FromUnixTimeSeconds(gift.ExpiresAt).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    ["expireInMinutes"] = (int)((gift.ExpiresAt - now) / 60),
                    ["messageId"] = gift.MessageId,
                });
            }
            node["bonus"] = bonus;
            return node.ToJsonString(JsonOptions);
        }

        // ---------------- profile ----------------

        public class Profile
        {
            public string Message = string.Empty;
            public string ImageUrl = string.Empty;
            public byte[] Image;
        }

        public readonly Dictionary<string, Profile> Profiles = new Dictionary<string, Profile>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Login ids whose display name is still to be chosen (the nickname popup opens for them).</summary>
        public readonly HashSet<string> PendingNickname = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "player2" };

        /// <summary>Words a display name may not contain.</summary>
        public readonly List<string> BlockedWords = new List<string> { "admin", "cheat" };

        Profile ProfileOf(Account account)
        {
            Profile profile;
            if (!Profiles.TryGetValue(account.LoginId, out profile)) Profiles[account.LoginId] = profile = new Profile();
            return profile;
        }

        // POST {serviceUrl}/updateplayerprofile  {token, clientType, opId, updAction, pMsg, displayName}
        // updAction flags: 1 display name, 2 personal message. 400 bad name, 403 blocked word, 409 name taken.
        string UpdatePlayerProfile(string method, string body)
        {
            if (method != "POST") return DetailsOnly(400, "POST expected");
            JsonNode request = ParseBody(body);
            if (request == null) return DetailsOnly(400, "Bad request", "请求错误");
            Account account = AccountOf((string)request["token"]);
            if (account == null) return DetailsOnly(401, "Session expired.", "会话已过期。");
            int action = request["updAction"] == null ? 0 : (int)request["updAction"];
            string name = ((string)request["displayName"] ?? string.Empty).Trim();
            string message = (string)request["pMsg"] ?? string.Empty;
            if ((action & 1) != 0)
            {
                if (name.Length == 0 || name.Length > 16) return DetailsOnly(400, "Invalid name.", "名称无效。");
                foreach (string word in BlockedWords)
                {
                    if (name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0) return DetailsOnly(403, "Inappropriate name.", "名称不当。");
                }
                if (Accounts.Exists(a => a != account && string.Equals(a.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
                    return DetailsOnly(409, "Name taken.", "名称已被使用。");
                account.DisplayName = name;
                PendingNickname.Remove(account.LoginId);
            }
            if ((action & 2) != 0)
            {
                if (message.Length > 60) return DetailsOnly(400, "Message too long.", "信息太长。");
                ProfileOf(account).Message = message;
            }
            return DetailsOnly(200, string.Empty);
        }

        // POST {serviceUrl}/uploadprofileimg  {token, opId, clientType, img (Base64 image)}
        string UploadProfileImage(string method, string body)
        {
            if (method != "POST") return DetailsOnly(400, "POST expected");
            JsonNode request = ParseBody(body);
            if (request == null) return DetailsOnly(400, "Bad request", "请求错误");
            Account account = AccountOf((string)request["token"]);
            if (account == null) return DetailsOnly(401, "Session expired.", "会话已过期。");
            byte[] image;
            try { image = Convert.FromBase64String((string)request["img"] ?? string.Empty); }
            catch (FormatException) { image = null; }
            // A PNG starts with its signature, a JPEG with FF D8.
            bool png = image != null && image.Length >= 8 && image[0] == 0x89 && image[1] == (byte)'P' && image[2] == (byte)'N' && image[3] == (byte)'G';
            bool jpeg = image != null && image.Length >= 4 && image[0] == 0xFF && image[1] == 0xD8;
            if (!png && !jpeg) return DetailsOnly(400, "Not an image.", "不是图片。");
            Profile profile = ProfileOf(account);
            profile.Image = image;
            profile.ImageUrl = BaseUrl + "/download/avatars/" + account.PlayerId + "-" + Hash(image) + (png ? ".png" : ".jpg");
            var reply = new JsonObject { ["details"] = Details(200, string.Empty), ["profile"] = new JsonObject { ["pImgUrl"] = profile.ImageUrl } };
            return reply.ToJsonString(JsonOptions);
        }

        static string Hash(byte[] data)
        {
            uint h = 2166136261;
            foreach (byte b in data) h = (h ^ b) * 16777619;
            return h.ToString("x8", CultureInfo.InvariantCulture);
        }

        // ---------------- gifts ----------------

        public class Gift
        {
            public string Code;
            public string Set;
            public int TranId;
            public string Name;
            public long ExpiresAt;
            public int MessageId;
            public string AwardedCode;
            public double Amount;
            public bool Claimed;
        }

        public readonly Dictionary<string, List<Gift>> Gifts = new Dictionary<string, List<Gift>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Lifetime of the short gift each account gets (the one that expires while the player looks).</summary>
        public int ExpiringGiftSeconds { get; set; } = 90;

        int nextTranId = 5001;

        // Each set's reward codes, as the client's mapping tables list them, and the amount of the first one.
        static readonly Dictionary<string, int> setSizes = new Dictionary<string, int>
        {
            { "AP01-RD", 8 }, { "AP01-RG", 4 }, { "AP01-GD", 10 },
            { "SC01-CC", 6 }, { "SC01-RC", 6 }, { "SC01-LC", 6 },
            { "GP01-CC", 8 }, { "GP01-RC", 8 }, { "GP01-LC", 8 },
            { "SC03-CC", 12 },
        };

        List<Gift> GiftsOf(Account account)
        {
            List<Gift> list;
            if (!Gifts.TryGetValue(account.LoginId, out list))
            {
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                list = new List<Gift>
                {
                    new Gift { Code = "AP01", Set = "AP01-RD", Name = "Angpao", MessageId = 1, ExpiresAt = now + 86400 },
                    new Gift { Code = "SC01", Set = "SC01-CC", Name = "Scratch Card", MessageId = 2, ExpiresAt = now + 86400 },
                    new Gift { Code = "GP01", Set = "GP01-CC", Name = "Chicky Fortune", MessageId = 3, ExpiresAt = now + 86400 },
                    new Gift { Code = "SC03", Set = "SC03-CC", Name = "Angpao 7", MessageId = 4, ExpiresAt = now + 86400 },
                    new Gift { Code = "AP01", Set = "AP01-RG", Name = "Angpao", MessageId = 1, ExpiresAt = now + ExpiringGiftSeconds },
                };
                foreach (Gift gift in list) gift.TranId = nextTranId++;
                Gifts[account.LoginId] = list;
            }
            return list;
        }

        Gift OpenGift(Account account, JsonNode request, out string error)
        {
            error = null;
            string code = (string)request["code"] ?? string.Empty;
            int tranId;
            int.TryParse((string)request["tranId"] ?? string.Empty, NumberStyles.Integer, CultureInfo.InvariantCulture, out tranId);
            Gift gift = GiftsOf(account).Find(g => g.TranId == tranId && g.Code == code);
            if (gift == null) error = DetailsOnly(404, "Gift not found.", "找不到礼物。");
            else if (gift.Claimed) error = DetailsOnly(409, "Gift already claimed.", "礼物已领取。");
            else if (gift.ExpiresAt <= DateTimeOffset.UtcNow.ToUnixTimeSeconds()) error = DetailsOnly(410, "Gift expired.", "礼物已过期。");
            return gift;
        }

        // POST {serviceUrl}/startbonus  {token, opId, code, tranId}: draws the reward and answers the pool.
        string StartBonus(string method, string body)
        {
            if (method != "POST") return DetailsOnly(400, "POST expected");
            JsonNode request = ParseBody(body);
            if (request == null) return DetailsOnly(400, "Bad request", "请求错误");
            Account account = AccountOf((string)request["token"]);
            if (account == null) return DetailsOnly(401, "Session expired.", "会话已过期。");
            string error;
            Gift gift = OpenGift(account, request, out error);
            if (error != null) return error;

            int size = setSizes[gift.Set];
            double unit = gift.Set.EndsWith("-CC", StringComparison.Ordinal) || gift.Set.EndsWith("-RD", StringComparison.Ordinal) ? 1.0 : 5.0;
            var pool = new JsonObject();
            for (int i = 0; i < size; i++) pool[gift.Set + "-" + (i + 1)] = unit * (i + 1);
            if (gift.AwardedCode == null)
            {
                // Seeded by the transaction, so a restarted claim draws the same reward.
                int index = new Random(gift.TranId).Next(size);
                gift.AwardedCode = gift.Set + "-" + (index + 1);
                gift.Amount = unit * (index + 1);
            }
            var metadata = new JsonArray(gift.Code, gift.Set, gift.AwardedCode, gift.TranId, pool);
            var details = Details(200, string.Empty);
            details["token"] = NewToken(request, account);
            return new JsonObject { ["details"] = details, ["bonus"] = new JsonObject { ["metadata"] = metadata } }.ToJsonString(JsonOptions);
        }

        // POST {serviceUrl}/claimbonus  {token, opId, code (master code), tranId}: pays the drawn reward.
        string ClaimBonus(string method, string body)
        {
            if (method != "POST") return DetailsOnly(400, "POST expected");
            JsonNode request = ParseBody(body);
            if (request == null) return DetailsOnly(400, "Bad request", "请求错误");
            Account account = AccountOf((string)request["token"]);
            if (account == null) return DetailsOnly(401, "Session expired.", "会话已过期。");
            string error;
            Gift gift = OpenGift(account, request, out error);
            if (error != null) return error;
            if (gift.AwardedCode == null) return DetailsOnly(400, "Gift not started.", "礼物未开始。");
            gift.Claimed = true;
            Record(account, new LedgerEntry { Deposit = gift.Amount });
            var details = Details(200, string.Empty);
            details["token"] = NewToken(request, account);
            return new JsonObject { ["details"] = details }.ToJsonString(JsonOptions);
        }

        /// <summary>Replaces the request's lobby token with a new one, as the gift replies do.</summary>
        string NewToken(JsonNode request, Account account)
        {
            tokens.Remove((string)request["token"]);
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = account;
            return token;
        }

        // ---------------- announcements, promotions, special events, surveys ----------------

        public class Notice
        {
            public int Id;
            public string[] Title;
            public string[] Description;
            /// <summary>The read-more page: a path of this server, or empty.</summary>
            public string Link = string.Empty;
            public int BtnFunc;
            public string BtnFuncParam = string.Empty;
        }

        /// <summary>The announcements (locale order en, zh, th); a new first Id shows the popup again to those who hid it.</summary>
        public readonly List<Notice> AnnouncementList = new List<Notice>
        {
            new Notice { Id = 301, Title = new[] { "Welcome", "欢迎", "ยินดีต้อนรับ" }, Description = new[] { "New games every week.", "每周都有新游戏。", "เกมใหม่ทุกสัปดาห์" }, Link = "/pages/announcement301" },
            new Notice { Id = 302, Title = new[] { "Daily gifts", "每日礼物", "ของขวัญรายวัน" }, Description = new[] { "Open the gift box for free coins.", "打开礼物盒领取免费金币。", "เปิดกล่องของขวัญรับเหรียญฟรี" }, Link = "/pages/announcement302" },
        };

        public readonly List<Notice> PromotionList = new List<Notice>
        {
            new Notice { Id = 401, Title = new[] { "Weekend bonus", "周末奖金", "โบนัสวันหยุด" }, Description = new[] { "10% more on every top-up.", "每次充值多送10%。", "เติมเงินรับเพิ่ม 10%" }, Link = "/pages/promotion401" },
            new Notice { Id = 402, Title = new[] { "Lucky spins", "幸运旋转", "หมุนนำโชค" }, Description = new[] { "Free spins on Dragon Tiger.", "龙虎免费旋转。", "หมุนฟรีที่ Dragon Tiger" }, BtnFunc = 1, BtnFuncParam = "h5-101" },
        };

        string Announcements(string key)
        {
            var list = new JsonArray();
            foreach (Notice n in key == "Announcement" ? AnnouncementList : PromotionList)
            {
                var images = new JsonArray();
                var titles = new JsonArray();
                var descriptions = new JsonArray();
                for (int i = 0; i < n.Title.Length; i++)
                {
                    images.Add(BaseUrl + "/download/announcements/" + n.Id + "_" + i + ".png");
                    titles.Add(n.Title[i]);
                    descriptions.Add(n.Description[i]);
                }
                list.Add(new JsonObject
                {
                    ["Id"] = n.Id.ToString(CultureInfo.InvariantCulture),
                    ["ImageUrl"] = images,
                    ["UrlLink"] = n.Link.Length > 0 ? BaseUrl + n.Link : n.Link,
                    ["Description"] = descriptions,
                    ["Title"] = titles,
                    ["BtnFunc"] = n.BtnFunc,
                    ["BtnFuncParam"] = n.BtnFuncParam,
                });
            }
            return new JsonObject { [key] = list }.ToJsonString(JsonOptions);
        }

        string SpecialEvents()
        {
            long start = DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeSeconds();
            var list = new JsonArray
            {
                // An event that opens a game (the stand-in's HTML5 Dragon Tiger), then one that opens a website; the banners keep this order.
                new JsonObject { ["Id"] = 2, ["AssetType"] = 1, ["AssetUrl"] = "/events/banner2.png", ["AssetPath"] = "/events/banner2.png", ["ExecuteType"] = 1, ["ExecuteParam"] = "h5-101", ["VersionHash"] = "0000000000000000000000000000000b", ["StartDate"] = start },
                new JsonObject { ["Id"] = 1, ["AssetType"] = 1, ["AssetUrl"] = "/events/banner1.png", ["AssetPath"] = "/events/banner1.png", ["ExecuteType"] = 2, ["ExecuteParam"] = BaseUrl + "/pages/event1", ["VersionHash"] = "0000000000000000000000000000000a", ["StartDate"] = start },
            };
            return new JsonObject { ["SpecialEvent"] = list }.ToJsonString(JsonOptions);
        }

        string Surveys()
        {
            var list = new JsonArray
            {
                new JsonObject { ["reUrl"] = BaseUrl + "/survey/answer", ["Id"] = "S1", ["pIDEntry"] = "101", ["pNameEntry"] = "102", ["ansEntry"] = "103", ["urlHeader"] = BaseUrl + "/download/survey/", ["totalAns"] = 3, ["imgAns"] = "a.png,b.png,c.png" },
            };
            return new JsonObject { ["Survey"] = list }.ToJsonString(JsonOptions);
        }

        /// <summary>The contact channels the contact-us panel lists, platform -> address (a blank address is not listed).</summary>
        public readonly Dictionary<string, string> ContactChannels = new Dictionary<string, string>
        {
            { "Telegram", "@demo_support" },
            { "Whatsapp", "+60 12-345 6789" },
            { "Line", "demo.support" },
            { "WeChat", string.Empty },
        };

        // POST /mobileservice/contactus/{appKey}  {"Token":...} -> {"Status":200,"Contacts":{platform:address,...}}
        string ContactUs(string method, string body)
        {
            JsonNode request = ParseBody(body);
            if (method != "POST" || request == null) return new JsonObject { ["Status"] = 400 }.ToJsonString(JsonOptions);
            if (AccountOf((string)request["Token"]) == null) return new JsonObject { ["Status"] = 401 }.ToJsonString(JsonOptions);
            var contacts = new JsonObject();
            foreach (KeyValuePair<string, string> c in ContactChannels) contacts[c.Key] = c.Value;
            return new JsonObject { ["Status"] = 200, ["Contacts"] = contacts }.ToJsonString(JsonOptions);
        }

        /// <summary>Survey answers received, as (player id, player name, answer).</summary>
        public readonly List<string[]> SurveyAnswers = new List<string[]>();

        // POST /survey/answer  form fields entry.101 (player id), entry.102 (player name), entry.103 (answer)
        string SurveyAnswer(string method, string body, ref int httpStatus)
        {
            NameValueCollection form = System.Web.HttpUtility.ParseQueryString(body ?? string.Empty);
            string id = form["entry.101"], name = form["entry.102"], answer = form["entry.103"];
            if (method != "POST" || string.IsNullOrEmpty(id) || string.IsNullOrEmpty(answer))
            {
                httpStatus = 400;
                return DetailsOnly(400, "Incomplete answer.");
            }
            if (!Accounts.Exists(a => a.PlayerId == id))
            {
                httpStatus = 403;
                return DetailsOnly(403, "Unknown player.");
            }
            SurveyAnswers.Add(new[] { id, name ?? string.Empty, answer });
            return DetailsOnly(200, string.Empty);
        }

        /// <summary>Adds the lobby features' texts to the language reply's tables.</summary>
        public void AddFeatureTexts()
        {
            AddTexts("en-us", new Dictionary<string, string>
            {
                { "tournament_thumbnailStart", "Starts in" },
                { "tournament_thumbnailEnd", "Ends in" },
                { "lobby_statement", "Statement" },
                { "lobby_btnLogout", "Logout" },
                { "lobby_btnCashOut", "Cash Out" },
                { "lobby_setting", "Settings" },
                { "setting_music", "Music" },
                { "setting_sfx", "Sound Effects" },
                { "setting_fullScreen", "Full Screen" },
                { "setting_language", "Language" },
                { "lobby_cashOutConfirmation", "Cash out your whole balance?" },
                { "lobby_cashOutLoading", "Cashing out..." },
                { "lobby_cashOutSuccess", "Cash out successful." },
                { "lobby_cashOutFailed", "Cash out failed" },
                { "lobby_cashOutConfirm", "OK" },
                { "lobby_profile", "Profile" },
                { "lobby_wallet", "Wallet" },
                { "lobby_transfer", "Transfer" },
                { "lobby_topUp", "Top Up" },
                { "lobby_giftCode", "Gift Code" },
                { "lobby_liveShow", "Live Show" },
                { "lobby_tourReplay", "Tournament Replay" },
                { "lobby_freeGift", "Giveaway" },
                { "lobby_about", "About" },
                { "lobby_patchNotes", "What's New" },
                { "about_page1", "About this app" },
                { "survey_title", "Which game do you like best?" },
                { "survey_submit", "Submit" },
                { "survey_thanks", "Thank you!" },
                { "survey_failed", "Please try again." },
                { "survey_pick", "Please pick an answer." },
                { "about_page2", "Play responsibly" },
                { "lobby_gift", "Gifts" },
                { "lobby_events", "Events" },
                { "lobbyGift_empty", "No gifts" },
                { "lobbyGift_totalGift", "Gifts: {0} of {1}" },
                { "lobbyGift_expire", "Expires in" },
                { "lobbyGift_giftDesc000", "A gift for you: {0}" },
                { "lobbyGift_giftDesc001", "Open the red packet: {0}" },
                { "lobbyGift_giftDesc002", "Scratch the card: {0}" },
                { "lobbyGift_giftDesc003", "Let the chick pick: {0}" },
                { "lobbyGift_giftDesc004", "Lucky sevens: {0}" },
                { "lobbyGift_ap01-rd", "Red" }, { "lobbyGift_ap01-rg", "Rose Gold" }, { "lobbyGift_ap01-gd", "Gold" },
                { "lobbyGift_sc01-cc", "Common" }, { "lobbyGift_sc01-rc", "Rare" }, { "lobbyGift_sc01-lc", "Legendary" },
                { "lobbyGift_gp01-cc", "Common" }, { "lobbyGift_gp01-rc", "Rare" }, { "lobbyGift_gp01-lc", "Legendary" },
                { "lobbyGift_sc03-cc", "Common" },
                { "profile_playerInfo", "Player Info" },
                { "profile_achievement", "Achievements" },
                { "profile_changeAvatar", "Change Avatar" },
                { "lobby_nameTitle", "Choose your nickname" },
                { "lobby_nameSuccess", "Nickname saved." },
                { "lobby_nameTaken", "This name is taken." },
                { "lobby_nameAnother", "Please choose another." },
                { "lobby_nameInappropriate", "This name is not allowed." },
                { "lobby_nameRestrict", "Letters and digits only, with single spaces or hyphens between them." },
                { "taixiu_chat_enter_txt", "Enter a nickname" },
                { "announcement_readMore", "Read more" },
                { "announcement_dontShow", "Don't show again" },
                { "ErrorCode_9998", "Letters and digits only, with single spaces or hyphens between them." },
                { "ErrorCode_9997", "Please allow access to your photos." },
            });
            AddTexts("zh-cn", new Dictionary<string, string>
            {
                { "tournament_thumbnailStart", "距开始" },
                { "tournament_thumbnailEnd", "距结束" },
                { "lobby_statement", "账单" },
                { "lobby_btnLogout", "退出" },
                { "lobby_btnCashOut", "提现" },
                { "lobby_setting", "设置" },
                { "setting_music", "音乐" },
                { "setting_sfx", "音效" },
                { "setting_fullScreen", "全屏" },
                { "setting_language", "语言" },
                { "lobby_cashOutConfirmation", "提取全部余额？" },
                { "lobby_cashOutLoading", "正在提现..." },
                { "lobby_cashOutSuccess", "提现成功。" },
                { "lobby_cashOutFailed", "提现失败" },
                { "lobby_cashOutConfirm", "确定" },
                { "lobby_profile", "个人资料" },
                { "lobby_gift", "礼物" },
                { "lobby_events", "活动" },
                { "lobbyGift_empty", "没有礼物" },
                { "lobbyGift_totalGift", "礼物：{0} / {1}" },
                { "lobbyGift_expire", "剩余时间" },
                { "lobbyGift_giftDesc000", "送给你的礼物：{0}" },
                { "lobbyGift_giftDesc001", "打开红包：{0}" },
                { "lobbyGift_giftDesc002", "刮开卡片：{0}" },
                { "lobbyGift_giftDesc003", "小鸡来选：{0}" },
                { "lobbyGift_giftDesc004", "幸运七：{0}" },
                { "lobbyGift_ap01-rd", "红色" }, { "lobbyGift_ap01-rg", "玫瑰金" }, { "lobbyGift_ap01-gd", "金色" },
                { "lobbyGift_sc01-cc", "普通" }, { "lobbyGift_gp01-cc", "普通" }, { "lobbyGift_sc03-cc", "普通" },
                { "profile_playerInfo", "玩家信息" },
                { "profile_achievement", "成就" },
                { "lobby_nameTitle", "选择你的昵称" },
                { "lobby_nameRestrict", "只能使用字母和数字。" },
                { "announcement_dontShow", "不再显示" },
                { "ErrorCode_9998", "只能使用字母和数字。" },
            });
            AddTexts("th-th", new Dictionary<string, string>
            {
                { "lobby_statement", "รายการเดินบัญชี" },
                { "lobby_btnLogout", "ออกจากระบบ" },
                { "lobby_setting", "ตั้งค่า" },
                { "setting_music", "เพลง" },
                { "setting_sfx", "เสียงประกอบ" },
                { "setting_language", "ภาษา" },
            });
        }

        void AddTexts(string locale, Dictionary<string, string> texts)
        {
            lock (gate)
            {
                Dictionary<string, string> table;
                if (!Texts.TryGetValue(locale, out table)) Texts[locale] = table = new Dictionary<string, string>();
                foreach (var pair in texts) table[pair.Key] = pair.Value;
            }
        }
    }
}
