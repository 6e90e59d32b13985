// Stand-in for the tournament game server and the star-rank service: the /Game API that BriveMex.Tournament,
// BriveMex.GrandTournament and WelroRio (TTM2020) call with the game url of their game login, the lobby tiles'
// CurrentSessionInfoLite, the tournament's bonus.json, and the PelveRix star-rank services.
//
// Plain HTTP on 127.0.0.1 (a free port). Replies are computed from the request and the state (TournamentState,
// StarRankState). Every reply carries "Status" (200 = OK) and "Ts" (server time, epoch seconds). Statuses the app
// acts on: 800800 the session has closed (a joined player is timed out), 800804 the result is not ready yet,
// 800701 unknown token. Others: 400 bad request, 404 no such room or session, 800702 room full, 800703 not enough
// tickets.
//
// Endpoints (POST with a JSON body unless marked):
//   /Game/Login {GameId, Token}                      Currency, TicketBalance, TicketExpiry, ThumbnailImage{Path, Code},
//                                                    Progress{Current, Goal, Balance, VipToken}, IsRegistered, Name,
//                                                    UnfinishedGame{SessionId, RoomId, GameId} or LastGameResult{...}
//   /Game/CurrentSessionInfo {Token, Type}           Session{Id, RegTs, StartTs, ClosingTs, ClosingBufferTs} while a
//                                                    session runs, else Session{RegTs, StartTs, ClosingTs, ClosingBufferTs,
//                                                    UpcomingRoomInfo["type|max|gameId|ticket|minBet|maxBet|coins|spins"]}
//                                                    (Type 2 lists the VIP room, Type 1 the others)
//   /Game/CurrentRoomInfo {SessionId, Token}         Rooms[{Info:"roomId|type|ticket|players|max|gameId|minBet|maxBet|coins|spins"}]
//   /Game/PreviousSessionRoomInfo {Token}            Rooms[{Info:"type|ticket|players|max|gameId|closingTs|sessionId|roomId",
//                                                    TopPlayers["rank|name|won|avatar"]}] of the last closed session
//   /Game/NextSessionRooms {Token}                   NextSessions[{Date, Sessions[{StartTime "HH:mm", Rooms["type|max|gameId"]}]}]
//   /Game/JoinRoom {SessionId, RoomId, Token, TargetPlatform}  GameUrl, GameTicket, TicketBalance, Progress
//   /Game/GetLeaderboard {Token, SessionId, RoomId, IsRoomJoined}  Leaderboard{ViewerCount, PlayerRanking,
//                                                    Leaderboard["rank|name|won|action|avatar|spins"]}, Room{Code,
//                                                    CurrentCapacity, MaxCapacity}
//   /Game/PreviousRoomLeaderboard {Token, SessionId, RoomId}  Players["rank|name|won|avatar"], PlayerRanking
//   /Game/LastGameResult {Token, SessionId, RoomId}  Ranking, GameWon, Payout, RewardAmount, and the same in
//                                                    LastGameResult{DisplayName, ...} (what the slot room reads)
//   /Game/Statement {Token}                          Statements["startTs|type|score|players|max|rank"]
//   /Game/InsertPlayerAction {SessionId, RoomId, Token, ActionCode}
//   /Game/PreRegister {SessionId, RoomId, Token, DisplayName}
//   GET /bonus.json                                  the prize table, read by all three products (see BonusJson)
//   GET /Game/CurrentSessionInfoLite?lsToken=        IsOngoing, RegTs, StartTs, ClosingTs, Progress{Current, Goal, Balance}
//   GET /Lobby/CurrentSessionInfoLite?lsToken=&gameCode=  the same for the fish tile: ServerTs, Progress,
//                                                    SessionInfo{IsOngoing, ServerTs, StartTs, EndTs}
//   star rank (StarRankPath, default /StarRank): /GetSession, /GetPrevSessionLite {ScheduleId, OperatorId, Token},
//   /GetLeaderboard {SessionId, RoomId, Type, OperatorId, Token}, /GetPlayerHistory {Token, OperatorId};
//   GET /Reward/RewardConfig.json
//   GET /avatar/{code}                               the avatar that ThumbnailImage and the leaderboards name (blank)
//   MINI tournament (TournamentServer.Mini.cs): /MOWS.svc/GameLogin, /GSMService.svc/{GetSession, JoinRoom,
//   GetLeaderboard, LastGameResult, InsertPlayerAction, GetHisLeaderboard}
//
// Wiring (public members): ResolvePlayer maps a token (the lobby's game token or lobby token) to the player; by
// default each new token is a new player. GameUrlFor gives the game server url of a game id for JoinRoom; IssueTicket
// gives the game ticket. AddSpin takes a game server's settled spin (its win to the joined room's score and the star
// rank); AddScore / AddStarRankWin record a player's wins and AddTurnover the bets that earn tickets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer.Tournament
{
    public partial class TournamentServer
    {
        public readonly TournamentState State = new TournamentState();
        public readonly StarRankState StarRank;

        public string BaseUrl { get { return host.BaseUrl; } }
        public int Port { get { return host.Port; } }
        public string StarRankPath { get; set; } = "/StarRank";

        public Func<string, TournamentState.PlayerInfo> ResolvePlayer;
        public Func<string, string> GameUrlFor;
        public Func<string, string, string> IssueTicket;

        // Every request as "METHOD path?query", for logs and tests.
        public readonly List<string> RequestLog = new List<string>();

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly JsonHttpHost host;
        // The /Game requests that need a logged-in token, by path.
        readonly Dictionary<string, Func<JsonObject, TournamentState.Player, JsonObject>> gameApi;
        readonly Dictionary<string, string> tokenPlayers = new Dictionary<string, string>();
        // room key -> token -> last time it asked for the leaderboard (viewers of the last 30 s).
        readonly Dictionary<string, Dictionary<string, long>> viewers = new Dictionary<string, Dictionary<string, long>>();
        readonly object gate = new object();
        int playerCount;

        public TournamentServer()
        {
            StarRank = new StarRankState(State);
            host = new JsonHttpHost("TournamentServer", Handle, e => Reply(500, e.Message).ToJsonString(JsonOptions));
            host.OnRaw = Avatar;
            gameApi = new Dictionary<string, Func<JsonObject, TournamentState.Player, JsonObject>>
            {
                { "/Game/CurrentSessionInfo", CurrentSessionInfo },
                { "/Game/CurrentRoomInfo", CurrentRoomInfo },
                { "/Game/PreviousSessionRoomInfo", PreviousSessionRoomInfo },
                { "/Game/NextSessionRooms", NextSessionRooms },
                { "/Game/JoinRoom", JoinRoom },
                { "/Game/GetLeaderboard", GetLeaderboard },
                { "/Game/PreviousRoomLeaderboard", PreviousRoomLeaderboard },
                { "/Game/LastGameResult", LastGameResult },
                { "/Game/Statement", Statement },
                { "/Game/InsertPlayerAction", InsertPlayerAction },
                { "/Game/PreRegister", PreRegister },
            };
            ResolvePlayer = token =>
            {
                playerCount++;
                return new TournamentState.PlayerInfo { PlayerId = "TP" + (10000 + playerCount), DisplayName = "Player" + playerCount, Currency = State.DefaultCurrency };
            };
            GameUrlFor = gameId => string.Empty;
            IssueTicket = (playerId, gameId) => Guid.NewGuid().ToString("N");
        }

        /// <summary>Starts listening on 127.0.0.1 and returns the base URL, e.g. "http://127.0.0.1:40123".</summary>
        public string Start()
        {
            return host.Start();
        }

        public void Stop()
        {
            host.Stop();
        }

        /// <summary>Adds a win to the score of the player the token names, in the tournament room joined.</summary>
        public bool AddScore(string token, long amount)
        {
            lock (gate) return State.AddScore(PlayerOf(token).PlayerId, amount);
        }

        /// <summary>A settled spin of a lobby game, as its game server reports it: the win adds to the player's score in the
        /// tournament room joined when that room plays the game, and to the game's star-rank room.</summary>
        public void AddSpin(string playerId, string displayName, string gameId, long bet, long win)
        {
            lock (gate)
            {
                State.AddScore(playerId, win, gameId, bet > 0);
                StarRank.AddWin(playerId, displayName, gameId, win);
            }
        }

        /// <summary>Adds a lobby player's bets, as a game server reports them, to the turnover that earns tournament tickets.</summary>
        public void AddTurnover(TournamentState.PlayerInfo player, long amount)
        {
            lock (gate) State.AddTurnover(State.GetOrAddPlayer(player), amount);
        }

        /// <summary>Adds a win to the player's star-rank score in a game's room of the running star-rank session.</summary>
        public void AddStarRankWin(string token, string gameId, long amount)
        {
            lock (gate)
            {
                var p = PlayerOf(token);
                StarRank.AddWin(p.PlayerId, p.DisplayName, gameId, amount);
            }
        }

        /// <summary>Ends the running tournament session now.</summary>
        public void CloseCurrentSession()
        {
            lock (gate) State.CloseCurrentSession();
        }

        string Handle(string method, string path, System.Collections.Specialized.NameValueCollection query, string body, out int httpStatus)
        {
            lock (gate)
            {
                var pairs = new List<string>();
                foreach (string key in query.AllKeys) pairs.Add(key + "=" + query[key]);
                RequestLog.Add(method + " " + path + (pairs.Count > 0 ? "?" + string.Join("&", pairs) : string.Empty));
                return Route(path, query, ParseBody(body), out httpStatus).ToJsonString(JsonOptions);
            }
        }

        // GET /avatar/{code}: the avatar that the player info and the leaderboards name, a blank image.
        bool Avatar(string method, string path, System.Collections.Specialized.NameValueCollection query, out byte[] body, out string contentType, out int httpStatus)
        {
            body = LobbyService.Thumbnail;
            contentType = "image/png";
            httpStatus = 200;
            return path.StartsWith("/avatar/", StringComparison.Ordinal);
        }

        JsonObject Route(string path, System.Collections.Specialized.NameValueCollection query, JsonObject req, out int httpStatus)
        {
            httpStatus = 200;
            Func<JsonObject, TournamentState.Player, JsonObject> api;
            if (gameApi.TryGetValue(path, out api))
            {
                // A request's token must have logged in; else the app's "token expired".
                string playerId;
                string token = Str(req, "Token");
                if (string.IsNullOrEmpty(token) || !tokenPlayers.TryGetValue(token, out playerId)) return Reply(800701, "Token expired.");
                return api(req, State.Players[playerId]);
            }
            if (path == "/MOWS.svc/GameLogin" || path.StartsWith("/GSMService.svc/", StringComparison.Ordinal)) return Mini(path, req);
            switch (path)
            {
                case "/Game/Login": return Login(req);
                case "/Game/CurrentSessionInfoLite": return SessionInfoLite(query["lsToken"], false);
                case "/Lobby/CurrentSessionInfoLite": return SessionInfoLite(query["lsToken"], true);
                case "/bonus.json": return BonusJson();
                case "/Reward/RewardConfig.json": return StarRank.RewardConfig(Reply(200, string.Empty));
            }
            if (path == StarRankPath + "/GetSession") return StarRank.GetSession(Reply(200, string.Empty), Int(req, "ScheduleId"));
            if (path == StarRankPath + "/GetPrevSessionLite") return StarRank.GetPrevSession(Reply(200, string.Empty), Int(req, "ScheduleId"));
            if (path == StarRankPath + "/GetLeaderboard")
            {
                var p = PlayerOf(Str(req, "Token"));
                return StarRank.GetLeaderboard(Reply(200, string.Empty), Int(req, "SessionId"), Int(req, "RoomId"), p.PlayerId, p.DisplayName);
            }
            if (path == StarRankPath + "/GetPlayerHistory") return StarRank.GetPlayerHistory(Reply(200, string.Empty), PlayerOf(Str(req, "Token")).PlayerId);
            httpStatus = 404;
            return Reply(404, "Not found: " + path);
        }

        // POST /Game/Login {GameId, Token}
        JsonObject Login(JsonObject req)
        {
            string token = Str(req, "Token");
            if (string.IsNullOrEmpty(token)) return Reply(400, "Token is required.");
            var p = PlayerOf(token);
            State.Settle(p);
            var reply = Ok("Currency", p.Currency);
            reply["Name"] = p.DisplayName;
            reply["TicketBalance"] = p.Tickets;
            reply["TicketExpiry"] = DateTimeOffset.FromUnixTimeSeconds(State.Now).AddDays(30).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            reply["ThumbnailImage"] = new JsonObject { ["Path"] = BaseUrl + "/avatar/", ["Code"] = p.Avatar };
            reply["Progress"] = Progress(p);
            reply["IsRegistered"] = p.RegisteredSessions.Contains(State.CurrentOrNext().Id);
            if (p.JoinedRoom != null)
            {
                // Joined a room of the running session and left the game: the app resumes it.
                reply["UnfinishedGame"] = new JsonObject { ["SessionId"] = p.JoinedRoom.Session.Id, ["RoomId"] = p.JoinedRoom.RoomId, ["GameId"] = p.JoinedRoom.GameId };
            }
            else if (p.UnreportedResult != null)
            {
                reply["LastGameResult"] = Result(p, p.UnreportedResult);
                p.UnreportedResult = null;
            }
            return reply;
        }

        // POST /Game/CurrentSessionInfo {Token, Type}
        JsonObject CurrentSessionInfo(JsonObject req, TournamentState.Player p)
        {
            int type = Int(req, "Type");
            TournamentState.Session running = State.Running();
            TournamentState.Session s = running ?? State.CurrentOrNext();
            var session = new JsonObject
            {
                ["RegTs"] = s.RegTs,
                ["StartTs"] = s.StartTs,
                ["ClosingTs"] = s.ClosingTs,
                ["ClosingBufferTs"] = s.ClosingBufferTs,
            };
            if (running != null)
            {
                session["Id"] = s.Id;
            }
            else
            {
                var rooms = new JsonArray();
                foreach (var r in s.Rooms.Where(r => type == 2 ? r.Type == 4 : r.Type != 4))
                {
                    rooms.Add(string.Join("|", r.Type, r.MaxPlayers, r.GameId, r.Ticket, r.MinBet, r.MaxBet, r.StartCoins, r.StartSpins));
                }
                session["UpcomingRoomInfo"] = rooms;
            }
            return Ok("Session", session);
        }

        // POST /Game/CurrentRoomInfo {SessionId, Token}
        JsonObject CurrentRoomInfo(JsonObject req, TournamentState.Player p)
        {
            TournamentState.Session s = State.Running();
            if (s == null || s.Id != Int(req, "SessionId")) return Reply(800800, "The session is closed.");
            var rooms = new JsonArray();
            foreach (var r in s.Rooms)
            {
                rooms.Add(new JsonObject { ["Info"] = string.Join("|", r.RoomId, r.Type, r.Ticket, r.Entries.Count, r.MaxPlayers, r.GameId, r.MinBet, r.MaxBet, r.StartCoins, r.StartSpins) });
            }
            return Ok("Rooms", rooms);
        }

        // POST /Game/PreviousSessionRoomInfo {Token}: the rooms of the last closed session with their top 3.
        JsonObject PreviousSessionRoomInfo(JsonObject req, TournamentState.Player p)
        {
            var rooms = new JsonArray();
            TournamentState.Session s = State.LastClosed();
            foreach (var r in s == null ? new List<TournamentState.Room>() : s.Rooms)
            {
                rooms.Add(new JsonObject
                {
                    ["Info"] = string.Join("|", r.Type, r.Ticket, r.Entries.Count, r.MaxPlayers, r.GameId, s.ClosingTs, s.Id, r.RoomId),
                    ["TopPlayers"] = RankLines(r, 3, false),
                });
            }
            return Ok("Rooms", rooms);
        }

        // POST /Game/NextSessionRooms {Token}: the next sessions, grouped by day (server time, UTC).
        JsonObject NextSessionRooms(JsonObject req, TournamentState.Player p)
        {
            var days = new JsonArray();
            JsonArray daySessions = null;
            string dayName = null;
            foreach (var s in State.Upcoming(6))
            {
                DateTime start = DateTimeOffset.FromUnixTimeSeconds(s.StartTs).UtcDateTime;
                string date = start.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                if (date != dayName)
                {
                    dayName = date;
                    daySessions = new JsonArray();
                    days.Add(new JsonObject { ["Date"] = date, ["Sessions"] = daySessions });
                }
                var rooms = new JsonArray();
                foreach (var r in s.Rooms) rooms.Add(string.Join("|", r.Type, r.MaxPlayers, r.GameId));
                daySessions.Add(new JsonObject { ["StartTime"] = start.ToString("HH:mm", CultureInfo.InvariantCulture), ["Rooms"] = rooms });
            }
            return Ok("NextSessions", days);
        }

        // POST /Game/JoinRoom {SessionId, RoomId, Token, TargetPlatform}
        JsonObject JoinRoom(JsonObject req, TournamentState.Player p)
        {
            int status;
            string message = State.Join(p, Int(req, "SessionId"), Int(req, "RoomId"), out status);
            if (message != null) return Reply(status, message);
            var reply = Ok("GameUrl", GameUrlFor(p.JoinedRoom.GameId) ?? string.Empty);
            reply["GameTicket"] = IssueTicket(p.PlayerId, p.JoinedRoom.GameId);
            reply["TicketBalance"] = p.Tickets;
            reply["Progress"] = Progress(p);
            return reply;
        }

        // POST /Game/GetLeaderboard {Token, SessionId, RoomId, IsRoomJoined}: 800800 once the session has closed.
        JsonObject GetLeaderboard(JsonObject req, TournamentState.Player p)
        {
            TournamentState.Room room = RoomOf(req);
            if (room == null) return Reply(404, "No such room.");
            if (State.Now >= room.Session.ClosingTs) return Reply(800800, "The session is closed.");
            var reply = Ok("Leaderboard", LeaderboardOf(room, Str(req, "Token"), p));
            reply["Room"] = new JsonObject { ["Code"] = room.Type, ["CurrentCapacity"] = room.Entries.Count, ["MaxCapacity"] = room.MaxPlayers };
            return reply;
        }

        // POST /Game/PreviousRoomLeaderboard {Token, SessionId, RoomId}
        JsonObject PreviousRoomLeaderboard(JsonObject req, TournamentState.Player p)
        {
            TournamentState.Room room = RoomOf(req);
            if (room == null) return Reply(404, "No such room.");
            var reply = Ok("Players", RankLines(room, room.MaxPlayers, false));
            int rank = State.RankOf(room, p.PlayerId);
            if (rank > 0) reply["PlayerRanking"] = rank;
            return reply;
        }

        // POST /Game/LastGameResult {Token, SessionId, RoomId}: 800804 until the session has closed.
        JsonObject LastGameResult(JsonObject req, TournamentState.Player p)
        {
            TournamentState.Room room = RoomOf(req);
            if (room == null) return Reply(404, "No such room.");
            if (State.Now < room.Session.ClosingTs) return Reply(800804, "The result is not ready.");
            if (p.JoinedRoom == room) State.Settle(p);
            if (p.UnreportedResult == room) p.UnreportedResult = null;
            var reply = Result(p, room);
            reply["LastGameResult"] = Result(p, room);
            reply["Status"] = 200;
            reply["Ts"] = State.Now;
            return reply;
        }

        // POST /Game/Statement {Token}
        JsonObject Statement(JsonObject req, TournamentState.Player p)
        {
            State.Settle(p);
            var lines = new JsonArray();
            foreach (var h in p.History)
            {
                lines.Add(string.Join("|", h.StartTs, h.RoomType, h.Score.ToString(CultureInfo.InvariantCulture), h.Participants, h.MaxParticipants, h.Rank));
            }
            return Ok("Statements", lines);
        }

        // POST /Game/InsertPlayerAction {SessionId, RoomId, Token, ActionCode}: shown in the leaderboard line.
        JsonObject InsertPlayerAction(JsonObject req, TournamentState.Player p)
        {
            TournamentState.Room room = RoomOf(req);
            var entry = room == null ? null : room.Entries.FirstOrDefault(e => e.PlayerId == p.PlayerId);
            if (entry == null) return Reply(404, "Not in this room.");
            entry.Action = Int(req, "ActionCode");
            return Reply(200, string.Empty);
        }

        // POST /Game/PreRegister {SessionId, RoomId, Token, DisplayName}: registers for the running or next session.
        JsonObject PreRegister(JsonObject req, TournamentState.Player p)
        {
            TournamentState.Session s = State.CurrentOrNext();
            int sessionId = Int(req, "SessionId");
            if (sessionId > 0 && sessionId != s.Id) return Reply(404, "Registration is not open for this session.");
            string name = Str(req, "DisplayName");
            if (!string.IsNullOrEmpty(name)) p.DisplayName = name;
            p.RegisteredSessions.Add(s.Id);
            return Ok("Name", p.DisplayName);
        }

        // GET /Game/CurrentSessionInfoLite?lsToken= (and /Lobby/... for the fish tile)
        JsonObject SessionInfoLite(string lsToken, bool fish)
        {
            if (string.IsNullOrEmpty(lsToken)) return Reply(800701, "Token is required.");
            TournamentState.Session running = State.Running();
            TournamentState.Session s = running ?? State.CurrentOrNext();
            var reply = Ok("Progress", Progress(PlayerOf(lsToken)));
            if (fish)
            {
                reply["ServerTs"] = State.Now;
                reply["SessionInfo"] = new JsonObject { ["IsOngoing"] = running != null, ["ServerTs"] = State.Now, ["StartTs"] = s.StartTs, ["EndTs"] = s.ClosingTs };
            }
            else
            {
                reply["IsOngoing"] = running != null;
                reply["RegTs"] = s.RegTs;
                reply["StartTs"] = s.StartTs;
                reply["ClosingTs"] = s.ClosingTs;
            }
            return reply;
        }

        /// <summary>
        /// GET /bonus.json. One file serves the three products' readers: element i of "Bonus" is prize position i+1 for
        /// BriveMex.Tournament ({Position, Configs[{FromNumOfPartipant, ToNumOfPartipant, Rooms[{Code "1".."4",
        /// Rewards[{Type "0" coins, "1" tickets, Amount}]}]}]}) and participant range i for WelroRio and the grand
        /// tournament ({FromParticipant, ToParticipant, Rooms[{Code 1..4, RewardByCurrency[{Currency,
        /// Rewards["rank|amount"]}]}]}).
        /// </summary>
        JsonObject BonusJson()
        {
            int[][] ranges = { new[] { 1, 20 }, new[] { 21, 50 }, new[] { 51, 1000 } };
            var bonus = new JsonArray();
            for (int i = 0; i < ranges.Length; i++)
            {
                int position = i + 1;
                var configs = new JsonArray();
                foreach (var range in ranges)
                {
                    var rooms = new JsonArray();
                    for (int type = 1; type <= 4; type++)
                    {
                        var rewards = new JsonArray
                        {
                            new JsonObject { ["Type"] = "0", ["Amount"] = State.Prize(type, position, range[1]) },
                            new JsonObject { ["Type"] = "1", ["Amount"] = position == 1 ? 1 : 0 },
                        };
                        rooms.Add(new JsonObject { ["Code"] = type.ToString(), ["Rewards"] = rewards });
                    }
                    configs.Add(new JsonObject { ["FromNumOfPartipant"] = range[0], ["ToNumOfPartipant"] = range[1], ["Rooms"] = rooms });
                }

                var rangeRooms = new JsonArray();
                for (int type = 1; type <= 4; type++)
                {
                    var byCurrency = new JsonArray();
                    foreach (var currency in State.CurrencyRates.Keys)
                    {
                        var rewards = new JsonArray();
                        for (int rank = 1; rank <= State.RewardedRanks; rank++)
                        {
                            rewards.Add(rank + "|" + State.InCurrency(State.Prize(type, rank, ranges[i][1]), currency));
                        }
                        byCurrency.Add(new JsonObject { ["Currency"] = currency, ["Rewards"] = rewards });
                    }
                    rangeRooms.Add(new JsonObject { ["Code"] = type, ["RewardByCurrency"] = byCurrency });
                }

                bonus.Add(new JsonObject
                {
                    ["Position"] = position,
                    ["Configs"] = configs,
                    ["FromParticipant"] = ranges[i][0],
                    ["ToParticipant"] = ranges[i][1],
                    ["Rooms"] = rangeRooms,
                });
            }
            return Ok("Bonus", bonus);
        }

        JsonObject Result(TournamentState.Player p, TournamentState.Room room)
        {
            int rank = State.RankOf(room, p.PlayerId);
            var entry = room.Entries.FirstOrDefault(e => e.PlayerId == p.PlayerId);
            long prize = State.InCurrency(State.Prize(room.Type, rank, room.Entries.Count), p.Currency);
            return new JsonObject
            {
                ["SessionId"] = room.Session.Id,
                ["RoomId"] = room.RoomId,
                ["DisplayName"] = p.DisplayName,
                ["Ranking"] = rank,
                ["GameWon"] = prize > 0,
                ["Payout"] = entry == null ? 0 : entry.BaseScore,
                ["RewardAmount"] = prize,
            };
        }

        JsonObject Progress(TournamentState.Player p)
        {
            return new JsonObject { ["Current"] = p.Turnover, ["Goal"] = State.TurnoverGoal, ["Balance"] = p.Tickets, ["VipToken"] = p.VipTokens };
        }

        // The first count players by score: "rank|name|won|action|avatar|spins" for a running room, else "rank|name|won|avatar".
        JsonArray RankLines(TournamentState.Room room, int count, bool running)
        {
            var lines = new JsonArray();
            var ranked = State.Ranked(room);
            for (int i = 0; i < ranked.Count && i < count; i++)
            {
                var e = ranked[i];
                long won = State.Score(room, e);
                lines.Add(running ? string.Join("|", i + 1, e.Name, won, e.Action, e.Avatar, e.SpinBalance) : string.Join("|", i + 1, e.Name, won, e.Avatar));
            }
            return lines;
        }

        JsonObject LeaderboardOf(TournamentState.Room room, string token, TournamentState.Player p)
        {
            return new JsonObject
            {
                ["ViewerCount"] = Viewers(room.Session.Id + "-" + room.RoomId, token ?? string.Empty),
                ["PlayerRanking"] = p == null ? -1 : State.RankOf(room, p.PlayerId),
                ["Leaderboard"] = RankLines(room, room.MaxPlayers, true),
            };
        }

        // The room a request names by SessionId and RoomId, or null.
        TournamentState.Room RoomOf(JsonObject req)
        {
            TournamentState.Session s = State.Find(Int(req, "SessionId"));
            int roomId = Int(req, "RoomId");
            return s == null ? null : s.Rooms.FirstOrDefault(r => r.RoomId == roomId);
        }

        // Viewers of a room: the tokens that asked for its leaderboard in the last 30 seconds.
        int Viewers(string roomKey, string token)
        {
            Dictionary<string, long> seen;
            if (!viewers.TryGetValue(roomKey, out seen)) viewers[roomKey] = seen = new Dictionary<string, long>();
            long now = State.Now;
            if (token.Length > 0) seen[token] = now;
            foreach (var old in seen.Where(kv => now - kv.Value > 30).Select(kv => kv.Key).ToList()) seen.Remove(old);
            return seen.Count;
        }

        TournamentState.Player PlayerOf(string token)
        {
            string playerId;
            if (token != null && tokenPlayers.TryGetValue(token, out playerId)) return State.Players[playerId];
            var p = State.GetOrAddPlayer(ResolvePlayer(token ?? string.Empty));
            if (token != null) tokenPlayers[token] = p.PlayerId;
            return p;
        }

        JsonObject Reply(int status, string description)
        {
            return new JsonObject { ["Status"] = status, ["Description"] = description, ["Ts"] = State.Now };
        }

        JsonObject Ok(string key, JsonNode value)
        {
            var reply = Reply(200, string.Empty);
            reply[key] = value;
            return reply;
        }

        static JsonObject ParseBody(string body)
        {
            if (string.IsNullOrWhiteSpace(body)) return new JsonObject();
            try { return JsonNode.Parse(body) as JsonObject ?? new JsonObject(); }
            catch (JsonException) { return new JsonObject(); }
        }

        static string Str(JsonObject o, string key)
        {
            JsonNode n;
            if (!o.TryGetPropertyValue(key, out n) || n == null) return null;
            return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
        }

        static int Int(JsonObject o, string key)
        {
            int v;
            return int.TryParse(Str(o, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
        }
    }
}
