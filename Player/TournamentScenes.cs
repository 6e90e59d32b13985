// The Player's tournament and star-ranking scenes, and the start of the tournament server stand-in: what each scene holds (root objects, components, the inspector values a job needs).
//
// The lobby lists each tournament product as a "Special"/"Tournament" item (category 8) whose customData.serviceUrl and
// game login url are the tournament server; its gamelogin token is the tournament token (ValbeTiaGameManager
// loginTournamentToken) that the product's /Game/Login sends. A tournament room plays one of the lobby's own games:
// JoinRoom answers that game's url and a ticket its server accepts.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using BriveMex;
using BriveMex.Tournament;
using BriveMex.Tournament.Leaderboard;
using GameServer.Tournament;
using static Player.SceneKit;

namespace Player
{
    /// <summary>
    /// Static wiring for the tournament products and the star-ranking panel. Register hooks the
    /// tile builder, the scene builders and the lobby-scene load event. StartServers starts or
    /// locates the tournament server, links it to the lobby and lists its products. Each Setup
    /// method assembles one scene's objects when that scene loads. All state is static and shared
    /// across scenes and server callbacks, so the token map and the MINI game list are locked on
    /// every access.
    /// </summary>
    public static class TournamentScenes
    {
        /// <summary>
        /// Each product pairs a scene index and scene name (registered with Engine in Register)
        /// with a game id (the id the lobby game list and the MINI manager's list carry). The ids
        /// run 9001 to 9005 and the indices 400 to 404, but the fish id has no scene of its own,
        /// and the MINI product has two scenes.
        /// </summary>
        public const int TournamentIndex = 400;
        public const string TournamentScene = "TournamentMobile";
        public const string TournamentGameId = "9001";
        public const int GrandTournamentIndex = 401;
        public const string GrandTournamentScene = "GrandTournamentMobile";
        public const string GrandTournamentGameId = "9002";
        public const int TTMTournamentIndex = 402;
        public const string TTMTournamentScene = "TournamentTTM2020Mobile";
        public const string TTMTournamentGameId = "9003";
        public const string FishTournamentGameId = "9004";
        // The MINI tournament: its event-page lobby (the scene its game-list entry names) and its tournament scene.
        public const int MINILobbyIndex = 403;
        public const string MINILobbyScene = "_eventPAGELobbyMobile";
        public const int MINITournamentIndex = 404;
        public const string MINITournamentScene = "_eventPAGETournamentMobile";
        public const string MINITournamentGameId = "9005";
        /// <summary>The star-ranking schedule the lobby's star-ranking panel shows.</summary>
        public const int StarRankScheduleId = 1;

        /// <summary>
        /// Assigned only when StartServers starts a server itself and cleared by StopServers.
        /// JoinToLobby's closures capture the instance passed to them, not this field, so they keep
        /// pointing at that instance.
        /// </summary>
        static TournamentServer server;
        // The slot server's settled-spin listener, removed again by StopServers.
        static GameServer.Slot.SlotServer spinSource;
        /// <summary>
        /// The exact delegate subscribed to SpinSettled is kept so StopServers can remove that same
        /// instance. A fresh lambda would not match, and the old listener would keep feeding a
        /// stopped server.
        /// </summary>
        static Action<string, string, long, long> spinListener;
        // Game tokens the lobby handed out for a tournament, by token: the player they name.
        static readonly Dictionary<string, TournamentState.PlayerInfo> gameTokens = new Dictionary<string, TournamentState.PlayerInfo>();
        // The games the MINI tournament can play (its manager's game list): the tournament itself and the lobby's slot games.
        static readonly List<string[]> miniGames = new List<string[]>();

        /// <summary>The tournament server stand-in this process started, or null when TOURNAMENT_SERVER_URL named another server.</summary>
        public static TournamentServer Server { get { return server; } }

        /// <summary>
        /// Must run before tile bundles load and before any of these scenes is opened. The tile
        /// builder only sees assets loaded after the subscription, and each Setup method is handed
        /// to Engine under its index and scene name.
        /// </summary>
        public static void Register()
        {
            // The lobby's tournament tiles come from their animated tile bundles (thumbnails/at_{id}.unity3d).
            BundleAssets.Loaded += BuildTile;
            Engine.RegisterScene(TournamentIndex, TournamentScene, SetupTournament);
            Engine.RegisterScene(GrandTournamentIndex, GrandTournamentScene, SetupGrandTournament);
            Engine.RegisterScene(TTMTournamentIndex, TTMTournamentScene, SetupTTMTournament);
            Engine.RegisterScene(MINILobbyIndex, MINILobbyScene, SetupMINILobby);
            Engine.RegisterScene(MINITournamentIndex, MINITournamentScene, SetupMINITournament);
            // The star-ranking panel is part of the lobby scene.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
            {
                // The lambda stays subscribed for the life of the process and rebuilds the panel
                // each time the lobby scene loads. The canvas is the root object named "Canvas";
                // if there is none, Array.Find yields null and SetupStarRanking receives null.
                if (scene.name == "_newAppLobbyMobile") SetupStarRanking(Array.Find(scene.GetRootGameObjects(), go => go.name == "Canvas"));
            };
        }

        /// <summary>Starts the stand-in servers and adds their games to the lobby's game list (lobby is null when LOBBY_SERVER_URL named another server).</summary>
        public static void StartServers(GameServer.LobbyService lobby)
        {
            // A non-empty TOURNAMENT_SERVER_URL skips starting a server. server then stays null,
            // JoinToLobby never runs, and the products below point at that given url.
            string url = Environment.GetEnvironmentVariable("TOURNAMENT_SERVER_URL");
            if (string.IsNullOrEmpty(url))
            {
                server = new TournamentServer();
                url = server.Start();
                // Writing the url into the process environment lets MINIManagerPrefab, and a later
                // StartServers call, find it; StopServers clears it again.
                Environment.SetEnvironmentVariable("TOURNAMENT_SERVER_URL", url);
                // The star-rank service is on the same server: the setting the lobby service data reads.
                Environment.SetEnvironmentVariable("STAR_RANK_SERVER_URL", url);
                Environment.SetEnvironmentVariable("STAR_RANK_SERVICE_PATH", server.StarRankPath);
                Console.WriteLine("[server] tournament server stand-in at " + url);
                // JoinToLobby needs both this process's server (to replace its resolvers and
                // hooks) and the lobby (its accounts and games), so it runs only when both exist.
                if (lobby != null) JoinToLobby(server, lobby);
            }
            // Without a lobby service there is no game list or text table to extend, so nothing
            // below runs; a server started above keeps running regardless.
            if (lobby == null) return;

            // Local helper for the four tile products: all share category 8, Special "Tournament",
            // and the tournament url as both Url and customData.serviceUrl. Its OnGameLogin stores
            // each token the lobby issues for the product, so ResolvePlayer can map that token
            // back to the player; the balance argument is ignored.
            void Add(string id, string tile, string title, string scene) => lobby.AddGame(new GameServer.LobbyGame { Id = id, AnimatedTile = tile, Title = title,
                Scene = scene, Category = 8, Special = "Tournament", Url = url, Extra = new JsonObject { ["customData"] = new JsonObject { ["serviceUrl"] = url } },
                OnGameLogin = (token, playerId, balance) => RememberToken(lobby, token, playerId) });
            // The tile name chooses the handler BuildTile attaches to the animated tile; the scene
            // name chooses which registered scene opens. Two products can share a scene, as the
            // fish product does below.
            Add(TournamentGameId, "TournamentTile", "Slot Tournament", TournamentScene);
            Add(TTMTournamentGameId, "SpinTournamentTile", "TTM Tournament", TTMTournamentScene);
            Add(GrandTournamentGameId, "GrandTournamentTile", "Grand Tournament", GrandTournamentScene);
            // The fish tile polls /Lobby/CurrentSessionInfoLite; the tree has no fish tournament scene, so it opens the TTM tournament.
            Add(FishTournamentGameId, "FishTournamentTile", "Fish Tournament", TTMTournamentScene);
            // The MINI tournament opens its event-page lobby; its services are on the tournament server too.
            lobby.AddGame(new GameServer.LobbyGame { Id = MINITournamentGameId, Title = "MINI Tournament", Scene = MINILobbyScene, Category = 8, Url = url });
            // The list is rebuilt on every start: first the tournament's own entry, then every
            // category-0, non-web lobby game with no Special tag, the same filter JoinToLobby uses
            // for room games. The tile products added above are category 8, so they never enter
            // it. Locked because MINIManagerPrefab reads it from scene setup.
            lock (miniGames)
            {
                miniGames.Clear();
                miniGames.Add(new[] { MINITournamentGameId, "MINI Tournament", MINITournamentScene });
                // Each entry is a three-string array of id, title and scene, in that order;
                // MINIManagerPrefab reads them back by those positions.
                foreach (GameServer.LobbyGame g in lobby.Games.FindAll(g => g.Category == 0 && !g.IsWeb && g.Special == null)) miniGames.Add(new[] { g.Id, g.Title, g.Scene });
            }
            // The grand tournament tile's countdown titles: to the registration, to the start, to the end.
            foreach (string[] t in new[] { new[] { "en-us", "Registration in", "Starts in", "Ends in" }, new[] { "zh-cn", "距报名", "距开始", "距结束" } })
            {
                // Only languages already present in lobby.Texts receive these keys; a missing
                // table is skipped, and existing values under the same keys are overwritten.
                Dictionary<string, string> table;
                if (!lobby.Texts.TryGetValue(t[0], out table)) continue;
                table["tournament_thumbnailProStart"] = t[1];
                table["tournament_thumbnailProRegister"] = t[2];
                table["tournament_thumbnailProEnd"] = t[3];
            }
            // The result popups' lines (the rank is {0}), the ticket expiry and the room types' names.
            foreach (string[] t in new[]
            {
                new[] { "tournament_won", "Congratulations! You are number {0}", "恭喜！您获得第{0}名" },
                new[] { "tournament_won_des1", "Congratulations! You are number {0}", "恭喜！您获得第{0}名" },
                new[] { "tournament_won_des2", "Your reward", "您的奖励" },
                new[] { "tournament_lose", "You finished number {0}. Better luck next time!", "您获得第{0}名，下次好运！" },
                new[] { "tournament_lose01", "So close!", "差一点！" },
                new[] { "tournament_lose02", "You finished number {0}", "您获得第{0}名" },
                new[] { "tournament_lose03", "Better luck next time!", "下次好运！" },
                new[] { "tournament_expired", "Tickets expire on {0}", "门票于{0}过期" },
                new[] { "tournament_sessionEnd", "The session has ended", "本场已结束" },
                new[] { "tournament_continue", "Continue", "继续" },
                new[] { "tournament_ordinary", "Ordinary", "普通" },
                new[] { "tournament_premier", "Premier", "高级" },
                new[] { "tournament_mythical", "Mythical", "神话" },
                new[] { "tournament_vip", "VIP", "贵宾" },
                new[] { "tournament_pro", "Pro", "专业" },
            })
            {
                // Each row is key, English text, Chinese text. A language whose table is missing
                // simply lacks the key, and a {0} in the text is left for the client to fill with
                // the rank or date.
                Dictionary<string, string> table;
                if (lobby.Texts.TryGetValue("en-us", out table)) table[t[0]] = t[1];
                if (lobby.Texts.TryGetValue("zh-cn", out table)) table[t[0]] = t[2];
            }
        }

        /// <summary>
        /// A tournament tile prefab: its handler with the countdown text, the ticket progress bar and percentage, the
        /// "+1 ticket" that flies up, and the frame, thumbnail and info parts it moves into the game tile.
        /// </summary>
        static void BuildTile(string name, UnityEngine.Object asset)
        {
            // Only these five tile names get a handler; every other loaded asset returns at the
            // default branch, so the hook ignores everything but tournament tiles.
            // FreeRollTournamentTile is handled here even though StartServers adds no product with
            // that tile.
            Type handler;
            switch (name)
            {
                case "TournamentTile": handler = typeof(BriveMex.Game.TournamentPrefabGameRoomHandler); break;
                case "GrandTournamentTile": handler = typeof(BriveMex.Game.GrandTournamentPrefabGameRoomHandler); break;
                case "SpinTournamentTile": handler = typeof(PelveRix.TournamentSpin.SpinTournamentPrefabGameRoomHandler); break;
                case "FreeRollTournamentTile": handler = typeof(PelveRix.Tournament.FreeRollTournamentPrefabGameRoomHandler); break;
                case "FishTournamentTile": handler = typeof(PelveRix.TournamentFish.FishTournamentPrefabRoomHandler); break;
                default: return;
            }
            GameObject root = asset as GameObject;
            // Skips non-GameObject assets and roots that already carry a
            // BasePrefabGameRoomHandler, so a tile asset loaded again does not receive a second
            // handler.
            if (root == null || root.GetComponent<BriveMex.Game.BasePrefabGameRoomHandler>() != null) return;
            // A uGUI prefab's root is a RectTransform (the handler reads it as its parent).
            root.AddComponent<RectTransform>();
            // AddComponent(Type) attaches whichever handler the switch chose. The same field names
            // are set below for all five handler types, so each type must declare them.
            Component tile = root.AddComponent(handler);
            GameObject frame = Child(root, "TileFrame");
            GameObject thumbnail = Child(root, "TileThumbnail");
            GameObject info = Child(root, "TileInfo");
            // The frame, thumbnail and info parts are handed over as RectTransforms, which the
            // summary says the handler moves into the game tile.
            Set(tile, "rtFrame", frame.GetComponent<RectTransform>());
            Set(tile, "rtThumbnail", thumbnail.GetComponent<RectTransform>());
            Set(tile, "rtInfo", info.GetComponent<RectTransform>());
            Set(tile, "txtDesc", Child(info, "TxtTourCountdown").AddComponent<Text>());
            Set(tile, "txtPercentage", Child(info, "TxtTourProgress").AddComponent<Text>());
            // Image.Type.Filled makes the image show only the share given by fillAmount (0 to 1),
            // which is what lets it act as the ticket progress bar.
            Image fill = Child(info, "TourProgressFill").AddComponent<Image>();
            fill.type = Image.Type.Filled;
            Set(tile, "imgFill", fill);
            GameObject ticket = Child(info, "TicketPlus1");
            CanvasGroup group = ticket.AddComponent<CanvasGroup>();
            // The "+1 ticket" starts fully transparent, so it stays invisible until something
            // raises the group's alpha.
            group.alpha = 0f;
            Set(tile, "refTicketPlus1", ticket);
        }

        /// <summary>
        /// Tears down only what this process started. With an externally given url, server is null,
        /// and only the token map below is cleared.
        /// </summary>
        public static void StopServers()
        {
            if (server != null)
            {
                server.Stop();
                server = null;
                // Unsubscribes the stored delegate. If no slot server existed at join time,
                // spinSource is null and nothing was subscribed.
                if (spinSource != null) spinSource.SpinSettled -= spinListener;
                spinSource = null;
                // Assigns null rather than removing one handler, so any ShotPaid hook on the fish
                // server is dropped, whoever set it.
                if (FishScenes.FishServer != null) FishScenes.FishServer.ShotPaid = null;
                // Clearing the variables makes a following StartServers start a new server instead
                // of pointing products at the stopped one's url.
                Environment.SetEnvironmentVariable("TOURNAMENT_SERVER_URL", null);
                Environment.SetEnvironmentVariable("STAR_RANK_SERVER_URL", null);
                Environment.SetEnvironmentVariable("STAR_RANK_SERVICE_PATH", null);
            }
            // Tokens are cleared even when no server was ours, because RememberToken stores tokens
            // for any tournament url the products carry.
            lock (gameTokens) gameTokens.Clear();
        }

        // The tournament server knows the lobby's players by their game tokens, plays its rooms with the lobby's
        // games (a ticket from JoinRoom is a game login on that game's server).
        static void JoinToLobby(TournamentServer tournament, GameServer.LobbyService lobby)
        {
            // The server's own resolver is kept as the last resort. The replacement tries
            // remembered game-login tokens, then lobby tokens, then a bare player id, and only
            // then falls back.
            Func<string, TournamentState.PlayerInfo> fallback = tournament.ResolvePlayer;
            tournament.ResolvePlayer = token =>
            {
                TournamentState.PlayerInfo info;
                // The lock covers only this lookup, so the lobby searches below run unlocked.
                lock (gameTokens) if (gameTokens.TryGetValue(token, out info)) return info;
                // A lobby tile's poll (CurrentSessionInfoLite) sends the lobby token.
                GameServer.LobbyService.Account account = lobby.AccountOfToken(token);
                // The MINI client names its player by the player id.
                if (account == null) account = lobby.Accounts.Find(a => a.PlayerId == token);
                // Builds a fresh PlayerInfo on every call, so a changed display name or currency
                // on the account shows up on the next request.
                if (account != null) return new TournamentState.PlayerInfo { PlayerId = account.PlayerId, DisplayName = account.DisplayName, Currency = account.Currency };
                return fallback(token);
            };

            // Room games are the lobby's own slot games: category 0, not web, and with no Special
            // tag.
            List<GameServer.LobbyGame> roomGames = lobby.Games.FindAll(g => g.Category == 0 && !g.IsWeb && g.Special == null);
            // Assigns round-robin. For example, 5 room slots and lobby games A and B give A, B, A,
            // B, A. With no matching lobby games the loop never runs, and RoomGames keeps the
            // server's own values.
            for (int i = 0; i < tournament.State.RoomGames.Length && roomGames.Count > 0; i++)
            {
                tournament.State.RoomGames[i] = roomGames[i % roomGames.Count].Id;
            }
            // Same round-robin over the star-rank game list. It writes in place by index, so the
            // list keeps its length.
            for (int i = 0; i < tournament.StarRank.Games.Count && roomGames.Count > 0; i++)
            {
                tournament.StarRank.Games[i] = roomGames[i % roomGames.Count].Id;
            }
            // The game list marks the star-ranking game with game mode 9 (no mode tile: its end time has passed).
            GameServer.LobbyGame starRankGame = lobby.Games.Find(g => g.Id == tournament.StarRank.Games[0]);
            // Extra may be null, so the coalescing assignment creates an empty object before
            // "mode" is written. If no lobby game has that id, no game is marked.
            if (starRankGame != null) (starRankGame.Extra = starRankGame.Extra ?? new JsonObject())["mode"] = "9|0";

            // The slot server reports each settled spin of a lobby player (its account is the player id): the win counts in
            // the tournament room the player joined with that game, and in the game's star-rank room; the bet to the turnover
            // that earns tickets.
            Func<string, TournamentState.PlayerInfo> lobbyPlayer = playerId =>
            {
                // Returns null for any id without a lobby account, so spins and shots from unknown
                // players are dropped further down.
                GameServer.LobbyService.Account account = lobby.Accounts.Find(a => a.PlayerId == playerId);
                return account == null ? null : new TournamentState.PlayerInfo { PlayerId = playerId, DisplayName = account.DisplayName, Currency = account.Currency };
            };
            // Read once at join time. A slot server created after this call is never subscribed,
            // and a null one is never subscribed at all.
            spinSource = SlotScenes.SlotServer;
            spinListener = (playerId, gameId, bet, win) =>
            {
                TournamentState.PlayerInfo player = lobbyPlayer(playerId);
                if (player == null) return;
                // One settled spin feeds two counters. AddSpin gets the raw id and name with the
                // game id and win, for the room and star-rank standings; AddTurnover gets the
                // whole PlayerInfo and only the bet, toward tickets.
                tournament.AddSpin(playerId, player.DisplayName, gameId, bet, win);
                tournament.AddTurnover(player, bet);
            };
            if (spinSource != null) spinSource.SpinSettled += spinListener;
            // The fish server reports each paid shot's bet to the same turnover.
            if (FishScenes.FishServer != null) FishScenes.FishServer.ShotPaid = (playerId, bet) =>
            {
                TournamentState.PlayerInfo player = lobbyPlayer(playerId);
                // The shot's bet is cast to long so it adds to the same turnover as slot bets.
                if (player != null) tournament.AddTurnover(player, (long)bet);
            };

            // An unknown game id yields an empty string, not null.
            tournament.GameUrlFor = gameId =>
            {
                GameServer.LobbyGame game = lobby.Games.Find(g => g.Id == gameId);
                return game == null ? string.Empty : game.Url;
            };
            // Each ticket is a fresh GUID in "N" format (32 hex digits, no hyphens). Passing it to
            // the game's OnGameLogin is what makes that game accept it as a login token, with the
            // account's FundBalance, or 0 for an unknown player. A game without OnGameLogin still
            // returns the ticket, but nothing registers it.
            tournament.IssueTicket = (playerId, gameId) =>
            {
                string ticket = Guid.NewGuid().ToString("N");
                GameServer.LobbyGame game = lobby.Games.Find(g => g.Id == gameId);
                GameServer.LobbyService.Account account = lobby.Accounts.Find(a => a.PlayerId == playerId);
                if (game != null && game.OnGameLogin != null) game.OnGameLogin(ticket, playerId, account == null ? 0 : account.FundBalance);
                return ticket;
            };
        }

        /// <summary>
        /// Called from every tile product's OnGameLogin. A player with no account still gets an
        /// entry, named by the player id with a null currency. A repeated token overwrites its
        /// earlier entry.
        /// </summary>
        static void RememberToken(GameServer.LobbyService lobby, string token, string playerId)
        {
            GameServer.LobbyService.Account account = lobby.Accounts.Find(a => a.PlayerId == playerId);
            var info = new TournamentState.PlayerInfo
            {
                PlayerId = playerId,
                DisplayName = account == null ? playerId : account.DisplayName,
                Currency = account == null ? null : account.Currency,
            };
            lock (gameTokens) gameTokens[token] = info;
        }

        // ---------------- the lobby's star-ranking panel (PelveRix LobbyModeStarRankingController) ----------------
        /// <summary>
        /// The panel and its open button (shown by the code when a star-rank domain is set): the ongoing and previous
        /// session tabs, each with its podium and list, the payout info, the instruction and the player's history.
        /// Built inactive and then switched on, so its scripts wake with their references set.
        /// </summary>
        public static void SetupStarRanking(GameObject canvas)
        {
            GameObject root = Child(canvas, "StarRanking");
            root.SetActive(false);
            var controller = root.AddComponent<PelveRix.Lobby.GameMode.StarRanking.LobbyModeStarRankingController>();
            // A mono clip of 4410 samples at 44100 Hz, so it lasts a tenth of a second.
            root.AddComponent<AudioSource>().clip = AudioClip.Create("star_rank_bgm", 4410, 1, 44100, false);

            GameObject handlerGo = Child(root, "ConnectionHandler");
            var handler = handlerGo.AddComponent<PelveRix.Lobby.GameMode.StarRanking.StarRankingConnectionHandler>();
            // Each session kind and the history get their own resolver component on the handler
            // object. A single leaderboard resolver instance serves both the current and the
            // previous leaderboard fields.
            Set(handler, "customCurrentSessionResolver", handlerGo.AddComponent<PelveRix.Lobby.GameMode.StarRanking.StarRankGetSessionResolver>());
            Set(handler, "customPreviousSessionResolver", handlerGo.AddComponent<PelveRix.Lobby.GameMode.StarRanking.StarRankGetPreviousSessionResolver>());
            var leaderboard = handlerGo.AddComponent<PelveRix.Lobby.GameMode.StarRanking.StarRankGetLeaderBoardResolver>();
            Set(handler, "customCurrentLeaderboardResolver", leaderboard);
            Set(handler, "customPreviousLeaderboardResolver", leaderboard);
            Set(handler, "customHistoryResolver", handlerGo.AddComponent<PelveRix.Lobby.GameMode.StarRanking.StarRankGetPlayerHistoryResolver>());
            Set(controller, "connectionHandler", handler);
            Set(controller, "gameManager", Child(root, "GameManager").AddComponent<PelveRix.Lobby.GameMode.StarRanking.StarRankGameManager>());
            // Ties the panel to schedule StarRankScheduleId, the same constant the class documents
            // for the lobby panel.
            Set(controller, "ScheduleId", StarRankScheduleId);

            // The open button is parented to the canvas, not to the panel root, so it is outside
            // the inactive build. It is switched off here and left for the controller to show.
            Button show = TextButton(canvas, "BtnStarRanking", "Star Ranking");
            show.gameObject.SetActive(false);
            Set(controller, "btnShowPopup", show);
            GameObject panel = Child(root, "Panel");
            // The panel starts fully transparent behind its own canvas group.
            panel.AddComponent<CanvasGroup>().alpha = 0f;
            Set(controller, "targetRectTransform", panel.GetComponent<RectTransform>());
            Set(controller, "btnClosePopup", TextButton(panel, "BtnClose", "Close"));
            // Each entry is "field:label". Split(':') yields the controller field name, which is
            // also the button object's name, and the visible label; for example, "btnJoin:Join"
            // sets field btnJoin to a button labelled "Join".
            foreach (string b in new[] { "btnHistory:History", "btnHistoryClosed:Close", "btnJoin:Join", "btnInfo:Info", "btnInfoClosed:Close",
                "btnPreviousSession:Previous", "btnOnGoingSession:Ongoing", "btnInstruction:How to play", "btnInstructionClosed:Close" })
            {
                string[] pair = b.Split(':');
                Set(controller, pair[0], TextButton(panel, pair[0], pair[1]));
            }

            // Payout info: one item per rank row (its gold, purple and green balls), and the reward ranges.
            GameObject payout = Child(panel, "PayoutInfo");
            Set(controller, "cgPayoutInfo", payout.AddComponent<CanvasGroup>());
            // Three pay-info items, PayInfo1 to PayInfo3, each holding the three balls with an
            // amount text, and each getting its StarRankPayInfoItem last so its children already
            // exist.
            var payInfos = new PelveRix.Lobby.GameMode.StarRanking.StarRankPayInfoItem[3];
            for (int i = 0; i < payInfos.Length; i++)
            {
                GameObject item = Child(payout, "PayInfo" + (i + 1));
                item.AddComponent<CanvasGroup>();
                foreach (string ball in new[] { "goldBall", "purpleBall", "greenBall" })
                {
                    GameObject b = Child(item, ball);
                    b.AddComponent<Image>();
                    Child(b, "txtBallAmount").AddComponent<Text>();
                }
                payInfos[i] = item.AddComponent<PelveRix.Lobby.GameMode.StarRanking.StarRankPayInfoItem>();
            }
            Set(controller, "arrPayInfos", payInfos);
            // The three reward-range amount texts, each set under a field of the same name as its
            // object.
            foreach (string t in new[] { "txtAmountLuxury", "txtAmountSupreme", "txtAmountCommon" }) Set(controller, t, Child(payout, t).AddComponent<Text>());

            // The player's history: a list of cloned rows.
            GameObject history = Child(panel, "History");
            Set(controller, "cgPersonalHistory", history.AddComponent<CanvasGroup>());
            Set(controller, "cgEmptyHistory", Child(history, "Empty").AddComponent<CanvasGroup>());
            // List returns a ScrollRect whose content is its "Content" child; cloned history rows
            // are parented under that content through objRefParentHistory.
            ScrollRect historyList = List(history, "historyScrollRect");
            Set(controller, "historyScrollRect", historyList);
            Set(controller, "objRefParentHistory", historyList.content);
            Set(controller, "crHistoryTopGlow", Child(history, "TopGlow").AddComponent<CanvasRenderer>());
            Set(controller, "crHistoryBottomGlow", Child(history, "BottomGlow").AddComponent<CanvasRenderer>());
            GameObject historyRow = Child(history, "HistoryItem");
            // The row is a template, so it is kept inactive and never shows itself.
            historyRow.SetActive(false);
            historyRow.AddComponent<CanvasGroup>();
            Child(historyRow, "imgBase").AddComponent<Image>();
            Child(Child(historyRow, "parent-date"), "txtDate").AddComponent<Text>();
            Child(Child(historyRow, "parent-time"), "txtTime").AddComponent<Text>();
            Child(Child(historyRow, "parent-game"), "imgGame").AddComponent<RawImage>();
            Child(Child(historyRow, "parent-rank"), "txtRank").AddComponent<Text>();
            GameObject reward = Child(historyRow, "parent-reward");
            foreach (string img in new[] { "imgOrange", "imgPurple", "imgGreen" })
            {
                GameObject go = Child(reward, img);
                go.AddComponent<Image>();
                Child(go, "txtAmountRewards").AddComponent<Text>();
            }
            Set(controller, "refHistoryItem", historyRow.AddComponent<PelveRix.Lobby.GameMode.StarRanking.StarRankingPlayerHistoryItem>());

            // The two session tabs: previous and ongoing, each a podium (the list's first three rows) and a list.
            foreach (string tab in new[] { "Previous", "OnGoing" })
            {
                GameObject page = Child(panel, tab);
                Set(controller, "cg" + tab, page.AddComponent<CanvasGroup>());
                string list = tab == "OnGoing" ? "current" : "previous";
                string empty = tab == "OnGoing" ? "Current" : "Previous";
                Set(controller, "cg" + empty + "Empty", Child(page, "Empty").AddComponent<CanvasGroup>());
                Set(controller, "txt" + empty + "EmptySession", Child(page, "txtEmptySession").AddComponent<Text>());
                Set(controller, "txt" + empty + "EmptyPlayer", Child(page, "txtEmptyPlayer").AddComponent<Text>());
                Set(controller, tab == "OnGoing" ? "txtCurrentGameTitle" : "txtPrevGameTitle", Child(page, "txtGameTitle").AddComponent<Text>());
                Set(controller, "imgBase" + tab, Child(page, "imgBase").AddComponent<Image>());
                Set(controller, "imgGame" + tab + "Session", Child(page, "imgGame").AddComponent<RawImage>());
                ScrollRect players = List(page, list + "PlayerListScrollRect");
                Set(controller, list + "PlayerListScrollRect", players);
                Set(controller, "objRefParent" + tab, players.content);
                Set(controller, "cr" + empty + "TopGlow", Child(page, "TopGlow").AddComponent<CanvasRenderer>());
                Set(controller, "cr" + empty + "BottomGlow", Child(page, "BottomGlow").AddComponent<CanvasRenderer>());
                string prefix = tab == "OnGoing" ? "onGoingPlayer" : "previousPlayer";
                // The prefix is "onGoingPlayer" or "previousPlayer", so these fill, for example,
                // onGoingPlayerChampion, onGoingPlayerSecond and onGoingPlayerThird with rows
                // built inside the list's content.
                Set(controller, prefix + "Champion", RankRow(players.content, "Champion"));
                Set(controller, prefix + "Second", RankRow(players.content, "Second"));
                Set(controller, prefix + "Third", RankRow(players.content, "Third"));
                // The list template sits on the page rather than in the content, and is inactive
                // so that only its clones show.
                var template = RankRow(page, "LeaderboardPlayerItem");
                template.gameObject.SetActive(false);
                Set(controller, "refLeaderboardPlayerItem" + tab, template);
            }
            // The loop made both pages; they are found again by name. The ongoing page takes
            // arrays of two player-count and two date-time texts, the previous page a single text
            // each.
            GameObject onGoing = panel.transform.Find("OnGoing").gameObject;
            Set(controller, "txtOnGoingPlayerCount", new[] { Child(onGoing, "txtPlayerCount").AddComponent<Text>(), Child(onGoing, "txtPlayerCount2").AddComponent<Text>() });
            Set(controller, "txtOnGoingDateTime", new[] { Child(onGoing, "txtDateTime").AddComponent<Text>(), Child(onGoing, "txtDateTime2").AddComponent<Text>() });
            Set(controller, "cgInstruction", Child(onGoing, "Instruction").AddComponent<CanvasGroup>());
            Image filler = Child(onGoing, "imgDownloadProgressFiller").AddComponent<Image>();
            // Filled, as on the tiles, so the download progress shows as a fillAmount share.
            filler.type = Image.Type.Filled;
            Set(controller, "imgDownloadProgressFiller", filler);
            GameObject previous = panel.transform.Find("Previous").gameObject;
            Set(controller, "txtPreviousPlayerCount", Child(previous, "txtPlayerCount").AddComponent<Text>());
            Set(controller, "txtPreviousDateTime", Child(previous, "txtDateTime").AddComponent<Text>());
            Set(controller, "cgLoading", Child(panel, "Loading").AddComponent<CanvasGroup>());
            // A blank 2x2 texture set as spriteUnknown, used where a game has no image.
            Set(controller, "spriteUnknown", new Texture2D(2, 2));
            // Dress fills every remaining reference while root is still inactive; only after that
            // does SetActive(true) wake the panel's scripts.
            Dress(root);
            root.SetActive(true);
        }

        // A leaderboard row of the star-ranking panel: rank (with the podium medals), name, won amount and reward.
        static PelveRix.Lobby.GameMode.StarRanking.StarRankingLeaderboardPlayerInfoController RankRow(Transform parent, string name)
        {
            // A row holds all three medal images alongside the rank text; the controller component
            // is added last, so every child it may look for already exists.
            GameObject row = Child(parent.gameObject, name);
            row.AddComponent<CanvasGroup>();
            Child(row, "imgBackground").AddComponent<Image>();
            GameObject details = Child(row, "parent-details");
            Child(details, "txtName").AddComponent<Text>();
            Child(details, "txtAmount").AddComponent<Text>();
            GameObject rank = Child(row, "parent-rank");
            Child(rank, "txtRank").AddComponent<Text>();
            foreach (string medal in new[] { "imgFirst", "imgSecond", "imgThird" }) Child(rank, medal).AddComponent<Image>();
            GameObject rewards = Child(row, "parent-rewards");
            Child(rewards, "txtAmountRewards").AddComponent<Text>();
            foreach (string img in new[] { "imgOrange", "imgPurple", "imgGreen" }) Child(rewards, img).AddComponent<Image>();
            return row.AddComponent<PelveRix.Lobby.GameMode.StarRanking.StarRankingLeaderboardPlayerInfoController>();
        }

        /// <summary>
        /// Overload for GameObject parents; it forwards the parent's transform.
        /// </summary>
        static PelveRix.Lobby.GameMode.StarRanking.StarRankingLeaderboardPlayerInfoController RankRow(GameObject parent, string name)
        {
            return RankRow(parent.transform, name);
        }

        static ScrollRect List(GameObject parent, string name)
        {
            // The content is the RectTransform of the scroll object's "Content" child.
            ScrollRect scroll = Child(parent, name).AddComponent<ScrollRect>();
            scroll.content = Child(scroll.gameObject, "Content").GetComponent<RectTransform>();
            return scroll;
        }

        // ---------------- scene 400: BriveMex.Tournament ----------------
        static void SetupTournament()
        {
            // The canvas root is created with a RectTransform from the start, so its UI children
            // lay out under a rect.
            GameObject canvas = new GameObject("Tournament", typeof(RectTransform));
            TournamentController controller = canvas.AddComponent<TournamentController>();
            // The rooms' games are the lobby's own scenes: they load by name, with no bundle.
            Set(controller, "isIgnoreLoadAssetBundle", true);

            // Landing: the current, VIP, previous and next tabs, each list built from its prefab.
            TournamentLandingController landing = Child(canvas, "Landing").AddComponent<TournamentLandingController>();
            Set(controller, "tournamentLandingController", landing);
            Set(landing, "prefabCurrentTournamentDetail", SessionDetailPrefab());
            // A previous session's card is itself the button that opens its leaderboard.
            TournamentDataViewDetail previousDetail = Prefab<TournamentDataViewDetail>("PreviousTournamentDetail");
            // Adds the Button only if the prefab lacks one; the check keeps repeated scene builds
            // from stacking a second Button on the same prefab.
            if (previousDetail.GetComponent<Button>() == null) previousDetail.gameObject.AddComponent<Button>();
            Set(landing, "prefabPreviousTournamentDetail", Dress(previousDetail.gameObject));
            Set(landing, "prefabTournamentSummaryPage", Prefab<RectTransform>("TournamentSummaryPage").gameObject);
            TournamentDataViewSummaryParent summaryParent = Prefab<TournamentDataViewSummaryParent>("TournamentSummaryParent");
            Set(summaryParent, "prefabTournamentSummaryItem", Dress(Prefab<TournamentDataViewSummary>("TournamentSummaryItem").gameObject));
            Set(landing, "prefabTournamentSummaryParent", Dress(summaryParent.gameObject));
            // Tab order here is Previous, Current, Vip, Next; each name is part of a field name
            // (btnActivePage + tab) and of a button object name (Tab + tab).
            string[] tabs = { "Previous", "Current", "Vip", "Next" };
            foreach (string tab in tabs)
            {
                // The tab buttons are plain serialized classes: each holds its button.
                object tabButton = Get(landing, "btnActivePage" + tab);
                // If the field holds no TabButton instance, New builds one from the nested type's
                // name ("+" is how a nested class is written in a CLR type name), and it is stored
                // before its button is set.
                if (tabButton == null) Set(landing, "btnActivePage" + tab, tabButton = New(typeof(TournamentLandingController).FullName + "+TabButton"));
                Set(tabButton, "targetButton", TextButton(canvas, "Tab" + tab, tab));
            }

            // Leaderboard: the podium views are in the scene, ranks 4-10 and 11-50 come from prefabs.
            LeaderboardLandingController leaderboard = Child(canvas, "Leaderboard").AddComponent<LeaderboardLandingController>();
            Set(controller, "leaderboardLandingController", leaderboard);
            Set(leaderboard, "isIgnoreLoadAssetBundle", true);
            Set(leaderboard, "prefabRankingFourth", Dress(Prefab<LeaderboardDataViewRank>("RankingFourth").gameObject));
            Set(leaderboard, "prefabRankingEleventh", Dress(Prefab<LeaderboardDataViewRank>("RankingEleventh").gameObject));

            // Clips for the four effect keys this screen plays: join, entering the leaderboard,
            // unlocking and the dropdown button.
            Set(controller, "soundController", Sound(canvas, "join_succesful", "enter_leaderboard", "tournament_unlock", "btn_dropdown"));
            Set(controller, "btnBackLobby", TextButton(canvas, "BtnBackLobby", "Lobby"));
            Set(controller, "btnActiveInfo", TextButton(canvas, "BtnInfo", "Info"));
            Set(controller, "btnActiveHistory", TextButton(canvas, "BtnHistory", "History"));
            // Dress runs before the two Get calls below, since the history and info controllers
            // are among the references it fills; read earlier, they could still be null.
            Dress(canvas);
            Set(Get(controller, "tournamentHistoryController"), "historyDataPrefabObject", HistoryRowPrefab());
            InfoPages((Component)Get(controller, "tournamentInfoController"));
        }

        // ---------------- scenes 403, 404: BriveMex.MINITournament ----------------
        // The event-page lobby: the MINI tournament's button (its session countdown) in a row of game buttons.
        static void SetupMINILobby()
        {
            // Runs first so the manager prefab has its game list and PlayerPrefs holds the service
            // urls before this scene's components start.
            MINIManagerPrefab();
            GameObject canvas = new GameObject("MINILobby", typeof(RectTransform));
            canvas.AddComponent<BriveMex.MINITournament.Lobby.MINITournamentLobbyController>();
            ScrollRect list = List(canvas, "GameList");
            list.content.gameObject.AddComponent<HorizontalLayoutGroup>();
            Button button = TextButton(list.content.gameObject, "BtnMINITournament", "MINI Tournament");
            // A blank 256x256 texture made into a sprite covering the whole texture, with its
            // pivot at the centre.
            button.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(256, 256), new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
            var room = button.gameObject.AddComponent<BriveMex.MINITournament.Lobby.ButtonGameRoom>();
            // Marks the button as the tournament type for game id 9005, the MINI product the lobby
            // lists.
            Set(room, "thisGameType", BriveMex.MINITournament.Lobby.GameType.typeTournament);
            Set(room, "thisGameId", MINITournamentGameId);
            Set(room, "txtDesc", Child(button.gameObject, "txtDesc").AddComponent<Text>());
            Dress(canvas);
        }

        // The tournament scene: the player's settings popup (player id and name, the service addresses), the landing
        // with the session countdown, the display name and join, and the leaderboard.
        static void SetupMINITournament()
        {
            MINIManagerPrefab();
            GameObject canvas = new GameObject("MINITournament", typeof(RectTransform));
            var controller = canvas.AddComponent<BriveMex.MINITournament.MINITournamentGameController>();
            var landing = Child(canvas, "Landing").AddComponent<BriveMex.MINITournament.MINITournamentGameLanding>();
            Set(controller, "tournamentLandingController", landing);
            // Each unit has two digit texts; for example, Hours gives txtHours0 and txtHours1,
            // stored together as the txtHours array.
            foreach (string unit in new[] { "Hours", "Minutes", "Seconds" })
            {
                Set(landing, "txt" + unit, new[] { Child(landing.gameObject, "txt" + unit + "0").AddComponent<Text>(), Child(landing.gameObject, "txt" + unit + "1").AddComponent<Text>() });
            }
            Set(landing, "btnJoin", TextButton(landing.gameObject, "btnJoin", "Join"));
            Set(landing, "btnHome", TextButton(landing.gameObject, "btnHome", "Lobby"));
            var leaderboard = Child(canvas, "Leaderboard").AddComponent<BriveMex.MINITournament.MINITournamentLeaderboardController>();
            leaderboard.gameObject.AddComponent<CanvasGroup>();
            Set(controller, "tournamentLeaderboardController", leaderboard);
            var settings = Child(canvas, "DevInputPopup").AddComponent<BriveMex.MINITournament.MINITournamentDevInputPopup>();
            Set(controller, "tournamentDevInputPopup", settings);
            Set(settings, "btnOK", TextButton(settings.gameObject, "btnOK", "OK"));
            Dress(canvas);
        }

        // The manager's prefab (Resources "Prefabs/MINITournamentManager") with its game list; the settings popup starts
        // from the service addresses kept in PlayerPrefs, which the tournament server's setting points at this machine.
        static void MINIManagerPrefab()
        {
            // Only a known tournament url overwrites PlayerPrefs; otherwise the values stored
            // earlier stay.
            string url = Environment.GetEnvironmentVariable("TOURNAMENT_SERVER_URL");
            if (!string.IsNullOrEmpty(url))
            {
                // Both the service url and the game login url point at the tournament server. The
                // trailing '/' is trimmed, so a url ending in '/' is stored without it.
                PlayerPrefs.SetString("pageTournamentServiceUrl", url.TrimEnd('/'));
                PlayerPrefs.SetString("pageGameLoginUrl", url.TrimEnd('/'));
            }
            GameObject prefab = Resources.Load<GameObject>("Prefabs/MINITournamentManager");
            // The prefab asset is changed only once: if it already has the manager, the method
            // returns. The game list therefore stays as it was at the first MINI scene build, even
            // if a later StartServers rebuilds miniGames.
            if (prefab.GetComponent<BriveMex.MINITournament.MINITournamentManager>() != null) return;
            var manager = prefab.AddComponent<BriveMex.MINITournament.MINITournamentManager>();
            var games = new List<BriveMex.MINITournament.GameProperties>();
            lock (miniGames)
            {
                foreach (string[] g in miniGames)
                {
                    var game = new BriveMex.MINITournament.GameProperties();
                    Set(game, "gameId", g[0]);
                    Set(game, "gameName", g[1]);
                    Set(game, "gameSceneName", g[2]);
                    // A one-element array holding a blank 2x2 texture serves as each game's
                    // thumbnail.
                    Set(game, "gameThumbnail", new[] { new Texture2D(2, 2) });
                    games.Add(game);
                }
            }
            Set(manager, "PAGETournamentGameProperties", games);
        }

        // ---------------- scene 401: BriveMex.GrandTournament ----------------
        static void SetupGrandTournament()
        {
            GameObject canvas = new GameObject("GrandTournament", typeof(RectTransform));
            BriveMex.GrandTournament.GrandTournamentController controller = canvas.AddComponent<BriveMex.GrandTournament.GrandTournamentController>();
            Set(controller, "soundController", Sound(canvas, "join_succesful", "enter_leaderboard", "tournament_unlock", "btn_dropdown"));
            Set(controller, "btnBackLobby", TextButton(canvas, "BtnBackLobby", "Lobby"));
            Set(controller, "btnActiveInfo", TextButton(canvas, "BtnInfo", "Info"));
            Set(controller, "btnActiveHistory", TextButton(canvas, "BtnHistory", "History"));
            Set(controller, "btnActiveReplay", TextButton(canvas, "BtnReplay", "Replay"));
            // The controller's references are filled before the Get calls below read its history,
            // info and leaderboard objects; Dress at the end fills whatever the rows add.
            Engine.FillSerializedFields(controller);
            Set(Get(controller, "tournamentHistoryController"), "historyDataPrefabObject", HistoryRowPrefab());
            InfoPages((Component)Get(controller, "tournamentInfoController"));
            // The leaderboard's rank rows, the first three on the podium: the name, the incoming name and the amount, and
            // the action badges.
            Component board = (Component)Get(controller, "grandTournamentLeaderboard");
            GameObject podium = ((Component)Get(board, "layoutTop3")).gameObject;
            // Ten rows: ranks 1 to 3 go under the podium and 4 to 10 directly under the board. For
            // example, i = 2 gives "Rank3" on the podium with thisRank 3, and i = 3 gives "Rank4"
            // under the board.
            var ranks = new BriveMex.GrandTournament.GrandTournamentLeaderboardRank[10];
            for (int i = 0; i < ranks.Length; i++)
            {
                GameObject row = Child(i < 3 ? podium : board.gameObject, "Rank" + (i + 1));
                GameObject texts = Child(row, "obj-txt");
                // Each of the name, incoming name and amount texts also gets its own CanvasGroup.
                foreach (string t in new[] { "name", "newName", "amount" }) Child(texts, t).AddComponent<Text>().gameObject.AddComponent<CanvasGroup>();
                GameObject badges = Child(row, "obj-event");
                // The eight action badges are objects carrying only a CanvasRenderer.
                foreach (string b in new[] { "win-bigwin", "win-megawin", "win-bonus", "win-freespin", "rank-up", "rank-down", "bet-up", "bet-down" }) Child(badges, b).AddComponent<CanvasRenderer>();
                ranks[i] = row.AddComponent<BriveMex.GrandTournament.GrandTournamentLeaderboardRank>();
                Set(ranks[i], "thisRank", i + 1);
            }
            Set(board, "leaderboardRanks", ranks);
            Dress(canvas);
        }

        // The info popup's rule pages: one per language (English, Chinese) for each brand, each with the reward line
        // whose text names the brand.
        static void InfoPages(Component info)
        {
            // For each brand, two pages Info{brand}0 and Info{brand}1 go into field "cgInfoParent"
            // + brand. Each reward text is "{0}", a format slot left for the brand's reward line.
            foreach (string brand in new[] { "Calmebex", "Belsavio" })
            {
                var pages = new CanvasGroup[2];
                for (int i = 0; i < pages.Length; i++)
                {
                    GameObject page = Child(info.gameObject, "Info" + brand + i);
                    pages[i] = page.AddComponent<CanvasGroup>();
                    Child(page, "txtReward").AddComponent<TMPro.TextMeshProUGUI>().text = "{0}";
                }
                Set(info, "cgInfoParent" + brand, pages);
            }
        }

        // ---------------- scene 402: WelroRio (TTM2020) ----------------
        static void SetupTTMTournament()
        {
            GameObject canvas = new GameObject("TTMTournament", typeof(RectTransform));
            // The connection handler reads each reply kind with the resolver the scene gives it (V2 where there is one).
            GameObject handlerGo = Child(canvas, "ConnectionHandler");
            // Resolvers whose class the code names directly are added by type. The rest go through
            // ResolverType, which throws TypeLoadException when no match exists, stopping this
            // scene's build.
            WelroRio.TournamentConnectionHandler handler = handlerGo.AddComponent<WelroRio.TournamentConnectionHandler>();
            Set(handler, "customLoginResolver", handlerGo.AddComponent<WelroRio.V1LoginResolver>());
            Set(handler, "customGameListResolver", handlerGo.AddComponent<WelroRio.V1GameListResolver>());
            Set(handler, "customBonusResolver", handlerGo.AddComponent<WelroRio.V1BonusResolver>());
            Set(handler, "customCurrentSessionResolver", handlerGo.AddComponent(ResolverType("V2CurrentSessionResolver")));
            Set(handler, "customCurrentSessionRoomResolver", handlerGo.AddComponent(ResolverType("V2CurrentSessionRoomResolver")));
            Set(handler, "customPreviousSessionResolver", handlerGo.AddComponent(ResolverType("V1PreviousSessionResolver")));
            Set(handler, "customNextSessionResolver", handlerGo.AddComponent(ResolverType("V1NextSessionResolver")));
            Set(handler, "customJoinRoomResolver", handlerGo.AddComponent<WelroRio.V1JoinGameResolver>());
            Set(handler, "customCurrentLeaderboardResolver", handlerGo.AddComponent(ResolverType("V2CurrentLeaderboardResolver")));
            Set(handler, "customPreviousLeaderboardResolver", handlerGo.AddComponent(ResolverType("V1PreviousLeaderboradResolver")));
            Set(handler, "customResultResolver", handlerGo.AddComponent<WelroRio.V1LastGameResultResolver>());
            Set(handler, "customHistoryResolver", handlerGo.AddComponent<WelroRio.V1HistoryResolver>());

            // The landing's tabs: upcoming (0), current (1) and previous (3) pages, switched by the landing navigator; the
            // other navigators switch views inside those pages.
            GameObject landing = Child(canvas, "Landing");
            // The tab navigator tracks LANDING_TAB; its views and buttons are attached further
            // down.
            WelroRio.DefaultTournamentNavigator tabs = Navigator(landing, WelroRio.TrackableType.LANDING_TAB);
            // views[0] is the next page, views[1] the current page and views[2] the previous page,
            // all under the landing and all tagged LANDING_TAB by PageView for now.
            var views = new List<WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties>
            {
                PageView<WelroRio.PageNextView>(landing, "PageNext", WelroRio.LandingPageType.NEXT),
                PageView<WelroRio.PageCurrentView>(landing, "PageCurrent", WelroRio.LandingPageType.CURRENT),
                PageView<WelroRio.PagePreviousView>(landing, "PagePrevious", WelroRio.LandingPageType.PREVIOUS),
            };
            // The current and previous tabs hold their pages, which their own navigators switch (each page with its
            // leaderboard page).
            var tabViews = new List<WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties> { views[0] };
            // The landing navigator's list starts with the next page itself, followed by the two
            // tab containers added in the loop, so it switches between PageNext, TabCurrent and
            // TabPrevious.
            GameObject tabCurrent = Child(landing, "TabCurrent");
            GameObject tabPrevious = Child(landing, "TabPrevious");
            foreach (WelroRio.BaseLandingTabViewPrototype tab in new WelroRio.BaseLandingTabViewPrototype[] { tabCurrent.AddComponent<WelroRio.TabCurrentView>(), tabPrevious.AddComponent<WelroRio.TabPreviousView>() })
            {
                tab.gameObject.AddComponent<CanvasGroup>();
                // The tab type follows the component's class, and it is also stored as the int key
                // the navigator list carries.
                WelroRio.LandingTabType type = tab is WelroRio.TabCurrentView ? WelroRio.LandingTabType.CURRENT : WelroRio.LandingTabType.PREVIOUS;
                Set(tab, "trackableType", WelroRio.TrackableType.LANDING_TAB);
                Set(tab, "tabType", type);
                tabViews.Add(new WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties { view = tab, type = (int)type });
            }
            // Moves the current and previous pages into their tab containers; passing false keeps
            // their local layout values rather than their world position.
            views[1].view.transform.SetParent(tabCurrent.transform, false);
            views[2].view.transform.SetParent(tabPrevious.transform, false);
            Set(tabs, "viewPropertiesList", tabViews);
            // Retagged so the LANDING_CURRENT and LANDING_PREVIOUS navigators own these pages, in
            // place of the LANDING_TAB tag PageView gave them.
            Set(views[1].view, "trackableType", WelroRio.TrackableType.LANDING_CURRENT);
            Set(views[2].view, "trackableType", WelroRio.TrackableType.LANDING_PREVIOUS);
            foreach (WelroRio.TrackableType type in new[] { WelroRio.TrackableType.LANDING_CURRENT,
                WelroRio.TrackableType.LANDING_CURRENT_LEADERBOARD, WelroRio.TrackableType.LANDING_PREVIOUS, WelroRio.TrackableType.LANDING_PREVIOUS_LEADERBOARD })
            {
                // Each navigator object is named "Navigator" plus the enum member name, e.g.
                // "NavigatorLANDING_CURRENT"; the Find calls below rely on exactly that name.
                Navigator(Child(canvas, "Navigator" + type), type);
            }
            // The current page shows one room type at a time: beginner, challenger, expert and VIP.
            WelroRio.DefaultTournamentNavigator matchDetail = Navigator(Child(canvas, "NavigatorMatchDetail"), WelroRio.TrackableType.LANDING_CURRENT_MATCHDETAIL);
            var roomViews = new List<WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties>();
            foreach (WelroRio.TournamentRoomType room in new[] { WelroRio.TournamentRoomType.BEGINNER, WelroRio.TournamentRoomType.CHALLENGER, WelroRio.TournamentRoomType.EXPERT, WelroRio.TournamentRoomType.VIP })
            {
                // One view per room type under the current page, named e.g. "RoomBEGINNER", each
                // with a ScrollRect and then the HorizontalScrollSnap that pages it.
                GameObject go = Child(views[1].view.gameObject, "Room" + room);
                go.AddComponent<CanvasGroup>();
                WelroRio.CurrentGameView view = go.AddComponent<WelroRio.CurrentGameView>();
                Set(view, "trackableType", WelroRio.TrackableType.LANDING_CURRENT_MATCHDETAIL);
                Set(view, "pageType", room);
                go.AddComponent<ScrollRect>();
                Set(view, "scrollSnap", go.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>());
                // Join and spectate, each with the blocker image that covers it until the room opens.
                Button join = TextButton(go, "BtnJoin" + room, "Join");
                Child(join.gameObject, "imgBlocker").AddComponent<Image>();
                Set(view, "btnJoin", join);
                Button spec = TextButton(go, "BtnSpec" + room, "Leaderboard");
                Child(spec.gameObject, "imgBlocker").AddComponent<Image>();
                Set(view, "btnSpec", spec);
                // RankRowPrefab builds the row prefab once and returns the same component on later
                // calls, so all four rooms share one template.
                Set(view, "currentGameViewPlayerRankRef", RankRowPrefab<WelroRio.CurrentGameViewPlayerRank>("CurrentGameViewPlayerRank"));
                roomViews.Add(new WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties { view = view, type = (int)room });
            }
            Set(matchDetail, "viewPropertiesList", roomViews);
            // The header's room buttons, one per room type, switch the room shown; the landing's tab buttons its pages.
            GameObject header = Child(views[1].view.gameObject, "RoomHeader");
            // Header buttons set the key field "roomType"; the landing tab buttons set "pageType"
            // with NEXT, CURRENT and PREVIOUS.
            Set(matchDetail, "navigatorElementList", NavigatorButtons<WelroRio.TournamentModeHeaderButton, WelroRio.TournamentRoomType>(header, "BtnRoom", "roomType",
                new[] { WelroRio.TournamentRoomType.BEGINNER, WelroRio.TournamentRoomType.CHALLENGER, WelroRio.TournamentRoomType.EXPERT, WelroRio.TournamentRoomType.VIP }));
            Set(tabs, "navigatorElementList", NavigatorButtons<WelroRio.LandingTabButton, WelroRio.LandingTabType>(landing, "BtnTab", "pageType",
                new[] { WelroRio.LandingTabType.NEXT, WelroRio.LandingTabType.CURRENT, WelroRio.LandingTabType.PREVIOUS }));

            // A room's leaderboard page (a room's "Leaderboard" button) over the current page, and the previous session's
            // over the previous page: one view per room type each.
            WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties currentBoard = PageView<WelroRio.PageCurrentLeaderboardView>(tabCurrent, "PageCurrentLeaderboard", WelroRio.LandingPageType.CURRENT_LEADERBOARD);
            // Tagged LANDING_CURRENT so it shares a navigator with the current page, which then
            // switches between the page and its leaderboard, starting on the page.
            Set(currentBoard.view, "trackableType", WelroRio.TrackableType.LANDING_CURRENT);
            WelroRio.DefaultTournamentNavigator currentPages = canvas.transform.Find("Navigator" + WelroRio.TrackableType.LANDING_CURRENT).GetComponent<WelroRio.DefaultTournamentNavigator>();
            Set(currentPages, "viewPropertiesList", new List<WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties> { views[1], currentBoard });
            Set(currentPages, "initialViewId", (int)WelroRio.LandingPageType.CURRENT);
            // Same arrangement for the previous tab: its page and its leaderboard page under the
            // LANDING_PREVIOUS navigator, starting on the page.
            WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties previousBoard = PageView<WelroRio.PagePreviousLeaderboardView>(tabPrevious, "PagePreviousLeaderboard", WelroRio.LandingPageType.PREVIOUS_LEADERBOARD);
            Set(previousBoard.view, "trackableType", WelroRio.TrackableType.LANDING_PREVIOUS);
            WelroRio.DefaultTournamentNavigator previousPages = canvas.transform.Find("Navigator" + WelroRio.TrackableType.LANDING_PREVIOUS).GetComponent<WelroRio.DefaultTournamentNavigator>();
            Set(previousPages, "viewPropertiesList", new List<WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties> { views[2], previousBoard });
            Set(previousPages, "initialViewId", (int)WelroRio.LandingPageType.PREVIOUS);
            var currentBoards = new List<WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties>();
            var previousBoards = new List<WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties>();
            foreach (WelroRio.TournamentRoomType room in new[] { WelroRio.TournamentRoomType.BEGINNER, WelroRio.TournamentRoomType.CHALLENGER, WelroRio.TournamentRoomType.EXPERT, WelroRio.TournamentRoomType.VIP })
            {
                // Per room, a current leaderboard view named e.g. "BoardBEGINNER", with its
                // participant count, timer and join button (blocker and ticket text).
                GameObject go = Child(currentBoard.view.gameObject, "Board" + room);
                go.AddComponent<CanvasGroup>();
                GameObject content = Child(go, "content");
                Child(Child(content, "parentParticipant"), "txtParticipants").AddComponent<Text>();
                Child(Child(content, "parentTimer"), "txtTimer").AddComponent<Text>();
                Button join = TextButton(content, "btnJoin", "Join");
                Child(join.gameObject, "imgBlocker").AddComponent<Image>();
                Child(join.gameObject, "txtTicket").AddComponent<Text>();
                go.AddComponent<ScrollRect>();
                WelroRio.CurrentLeaderboardView board = go.AddComponent<WelroRio.CurrentLeaderboardView>();
                Set(board, "trackableType", WelroRio.TrackableType.LANDING_CURRENT_LEADERBOARD);
                Set(board, "pageType", room);
                Set(board, "scrollSnap", go.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>());
                Set(board, "currentLeaderboardViewPlayerRankRef", LiveRankRowPrefab());
                currentBoards.Add(new WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties { view = board, type = (int)room });

                // go is reused for the room's previous-session board, named e.g.
                // "PreviousBoardBEGINNER".
                go = Child(previousBoard.view.gameObject, "PreviousBoard" + room);
                go.AddComponent<CanvasGroup>();
                GameObject detail = Child(Child(go, "content"), "parentMatchDetail");
                detail.AddComponent<CanvasGroup>();
                foreach (string t in new[] { "txtParticipants", "txtDate", "txtTimer" }) Child(detail, t).AddComponent<Text>();
                go.AddComponent<ScrollRect>();
                WelroRio.PreviousLeaderboardView previous = go.AddComponent<WelroRio.PreviousLeaderboardView>();
                Set(previous, "trackableType", WelroRio.TrackableType.LANDING_PREVIOUS_LEADERBOARD);
                Set(previous, "pageType", room);
                Set(previous, "scrollSnap", go.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>());
                Set(previous, "previousLeaderboardViewPlayerRankRef", RankRowPrefab<WelroRio.PreviousLeaderboardViewPlayerRank>("PreviousLeaderboardViewPlayerRank"));
                // A clone of the shared row prefab, not the prefab itself, becomes "playerSelf"
                // under the board; it is a separate object from the template that playerSelfRef
                // points at.
                GameObject self = UnityEngine.Object.Instantiate(RankRowPrefab<WelroRio.PreviousLeaderboardViewPlayerRank>("PreviousLeaderboardViewPlayerRank").gameObject, go.transform);
                self.name = "playerSelf";
                Set(previous, "playerSelfRef", self.GetComponent<WelroRio.PreviousLeaderboardViewPlayerRank>());
                previousBoards.Add(new WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties { view = previous, type = (int)room });
            }
            // The two leaderboard navigators are found by the names created earlier, and each gets
            // its per-room list.
            Set(canvas.transform.Find("Navigator" + WelroRio.TrackableType.LANDING_CURRENT_LEADERBOARD).GetComponent<WelroRio.DefaultTournamentNavigator>(), "viewPropertiesList", currentBoards);
            Set(canvas.transform.Find("Navigator" + WelroRio.TrackableType.LANDING_PREVIOUS_LEADERBOARD).GetComponent<WelroRio.DefaultTournamentNavigator>(), "viewPropertiesList", previousBoards);

            // The top bar: tickets, ticket progress, and home (to the lobby) or back (from a leaderboard).
            GameObject topBar = Child(canvas, "TopBar");
            Set(topBar.AddComponent<WelroRio.TopBarTicket>(), "txtTicketAmount", Child(topBar, "txtTicketAmount").AddComponent<Text>());
            Set(topBar.AddComponent<WelroRio.TopBarProgress>(), "txtProgressAmount", Child(topBar, "txtProgressAmount").AddComponent<Text>());
            WelroRio.TopBarBackButton back = topBar.AddComponent<WelroRio.TopBarBackButton>();
            foreach (string name in new[] { "btnHome", "btnBack" })
            {
                // Home starts visible (alpha 1) and back hidden (alpha 0); both sit under
                // TopBarBackButton's fields of the same names.
                Button b = TextButton(topBar, name, name == "btnHome" ? "Lobby" : "Back");
                b.gameObject.AddComponent<CanvasGroup>().alpha = name == "btnHome" ? 1f : 0f;
                Set(back, name, b);
            }

            // The history popup (rows from the history prefab) and the last game's result popup (a row per prized rank).
            WelroRio.PopupPanelHistory history = Child(canvas, "PopupHistory").AddComponent<WelroRio.PopupPanelHistory>();
            Set(history, "btnShowPopup", TextButton(topBar, "btnHistory", "History"));
            Set(history, "historyDataPrefabObject", HistoryRowPrefab());
            WelroRio.PopupPanelResult result = Child(canvas, "PopupResult").AddComponent<WelroRio.PopupPanelResult>();
            // Five result rows, Rank1 to Rank5. RankDetails are plain objects filled inline, each
            // with its canvas group, name, turnover and avatar.
            var ranks = new WelroRio.PopupPanelResult.RankDetails[5];
            for (int i = 0; i < ranks.Length; i++)
            {
                GameObject rank = Child(result.gameObject, "Rank" + (i + 1));
                ranks[i] = new WelroRio.PopupPanelResult.RankDetails { cgParent = rank.AddComponent<CanvasGroup>(), txtDisplayName = Child(rank, "txtDisplayName").AddComponent<Text>(),
                    txtTurnover = Child(rank, "txtTurnover").AddComponent<Text>(), imgAvatar = Child(rank, "imgAvatar").AddComponent<RawImage>() };
            }
            Set(result, "rankDetails", ranks);
            foreach (Component popup in new Component[] { history, result })
            {
                // Both popups start transparent, and each popup's target rect is its own
                // RectTransform.
                popup.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
                Set(popup, "targetRectTransform", popup.GetComponent<RectTransform>());
            }

            WelroRio.TournamentGameController controller = canvas.AddComponent<WelroRio.TournamentGameController>();
            Set(controller, "isIgnoreLoadAssetBundle", true);
            Set(controller, "connectionHandler", handler);
            Set(controller, "soundController", Sound(canvas, "join_succesful"));
            Dress(canvas);
            // A previous session's card shows its top three: each with rank, avatar, name and won amount.
            Component previousCard = (Component)Get(views[2].view, "previousGameListReference");
            string[] places = { "playerFirst", "playerSecond", "playerThird" };
            for (int i = 0; i < places.Length; i++)
            {
                // Read after Dress, which fills previousGameListReference and its three places.
                // The rank text is fixed at build time from GetRankString for ranks 1, 2 and 3.
                GameObject rank = ((Component)Get(previousCard, places[i])).gameObject;
                Child(Child(rank, "parent-rank"), "txtRank").AddComponent<Text>().text = WelroRio.TournamentHelpers.GetRankString(i + 1);
                Child(Child(Child(rank, "parent-avatar"), "maskAvatar"), "imgAvatar").AddComponent<RawImage>();
                Child(rank, "txtPlayerName").AddComponent<Text>();
                Child(rank, "txtAmountWon").AddComponent<Text>();
            }
            // Its lists size themselves from their rows' rect transforms.
            foreach (Transform t in canvas.GetComponentsInChildren<Transform>(true))
            {
                // Adding a RectTransform to an object that has a plain Transform replaces that
                // Transform, so after this pass every object under the canvas has a rect.
                if (!(t is RectTransform)) t.gameObject.AddComponent<RectTransform>();
            }
        }

        /// <summary>
        /// Every navigator here is created with hasExecuteInitial false and the trackable type it
        /// answers to.
        /// </summary>
        static WelroRio.DefaultTournamentNavigator Navigator(GameObject go, WelroRio.TrackableType type)
        {
            WelroRio.DefaultTournamentNavigator navigator = go.AddComponent<WelroRio.DefaultTournamentNavigator>();
            Set(navigator, "targetTrackableType", type);
            Set(navigator, "hasExecuteInitial", false);
            return navigator;
        }

        /// <summary>
        /// Creates the page under the parent with its own canvas group, tags it LANDING_TAB, and
        /// pairs the view with its page type as an int key.
        /// </summary>
        static WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties PageView<TView>(GameObject parent, string name, WelroRio.LandingPageType page) where TView : WelroRio.BaseLandingPageViewPrototype
        {
            GameObject go = Child(parent, name);
            go.AddComponent<CanvasGroup>();
            TView view = go.AddComponent<TView>();
            Set(view, "trackableType", WelroRio.TrackableType.LANDING_TAB);
            Set(view, "pageType", page);
            return new WelroRio.BaseTournamentNavigatorPrototype.ViewNavigationProperties { view = view, type = (int)page };
        }

        // A leaderboard row of the TTM tournament: avatar, name, amount, rank and divider.
        static TRow RankRowPrefab<TRow>(string name) where TRow : Component
        {
            // Rows are loaded from Resources under "Tournament/" + name. A prefab that already
            // carries TRow is returned as is, so each prefab is built only once.
            GameObject row = Resources.Load<GameObject>("Tournament/" + name);
            if (row.GetComponent<TRow>() != null) return row.GetComponent<TRow>();
            row.AddComponent<RectTransform>();
            row.AddComponent<CanvasGroup>();
            Child(Child(Child(row, "parent-avatar"), "maskAvatar"), "imgAvatar").AddComponent<RawImage>();
            GameObject details = Child(row, "parent-details");
            Child(details, "txtName").AddComponent<Text>();
            Child(details, "txtAmount").AddComponent<Text>();
            Child(Child(row, "parent-rank"), "txtRank").AddComponent<Text>();
            Child(row, "imgDivider").AddComponent<Image>();
            // The row component goes on last, after all its children exist.
            return row.AddComponent<TRow>();
        }

        // A row of a running room's leaderboard: a rank row with the spins left, the cheer button, the glow and the
        // rank and bet badges.
        static WelroRio.CurrentLeaderboardViewPlayerRank LiveRankRowPrefab()
        {
            // This prefab already holds its row component, so the "parent-details" child, not the
            // component, marks that it was built.
            WelroRio.CurrentLeaderboardViewPlayerRank row = Resources.Load<WelroRio.CurrentLeaderboardViewPlayerRank>("Tournament/CurrentLeaderboardViewPlayerRank");
            if (row.transform.Find("parent-details") != null) return row;
            GameObject go = row.gameObject;
            go.AddComponent<RectTransform>();
            go.AddComponent<CanvasGroup>();
            GameObject avatar = Child(go, "parent-avatar");
            Child(Child(avatar, "maskAvatar"), "imgAvatar").AddComponent<RawImage>();
            foreach (string badge in new[] { "rank-up", "rank-down" }) Child(avatar, badge).AddComponent<Image>();
            GameObject details = Child(go, "parent-details");
            foreach (string t in new[] { "txtName", "txtAmount", "txtSpinLeft" }) Child(details, t).AddComponent<Text>();
            Button cheer = TextButton(details, "btnCheer", "Cheer");
            Child(cheer.gameObject, "cheer_effect").AddComponent<Animator>();
            GameObject actions = Child(details, "parent-actions");
            foreach (string badge in new[] { "bet-down", "bet-up" }) Child(actions, badge).AddComponent<Image>();
            Child(Child(go, "parent-glow"), "imgGlow").AddComponent<Image>();
            Child(Child(go, "parent-rank"), "txtRank").AddComponent<Text>();
            Child(go, "imgDivider").AddComponent<Image>();
            return row;
        }

        // A WelroRio resolver by class name, whatever namespace its file gives it.
        static Type ResolverType(string name)
        {
            // Searches the assembly that holds BaseResolverPrototype and returns the first type
            // with this simple name that derives from it.
            foreach (Type t in typeof(WelroRio.BaseResolverPrototype).Assembly.GetTypes())
            {
                if (t.Name == name && typeof(WelroRio.BaseResolverPrototype).IsAssignableFrom(t)) return t;
            }
            throw new TypeLoadException(name);
        }

        // A history row: light and dark backgrounds, and the date, time, room, score, participants and rank texts.
        static GameObject HistoryRowPrefab()
        {
            // A "Data" child marks the history row prefab as already built, so later calls return
            // it unchanged.
            GameObject row = Resources.Load<GameObject>("Tournament/HistoryRow");
            if (row.transform.Find("Data") != null) return row;
            row.AddComponent<RectTransform>();
            Child(row, "bgLight").AddComponent<Image>();
            Child(row, "bgDark").AddComponent<Image>();
            GameObject data = Child(row, "Data");
            foreach (string name in new[] { "Date", "Time", "Room", "Score", "Participant", "Rank" }) Child(data, name).AddComponent<Text>();
            return row;
        }

        // A session card: its games are views of a paged scroll, each with join and leaderboard buttons.
        static GameObject SessionDetailPrefab()
        {
            // The session card gets its per-game detail and pagination prefabs; the game detail is
            // built by SessionGameDetailPrefab.
            TournamentSessionDataViewDetail detail = Prefab<TournamentSessionDataViewDetail>("CurrentTournamentDetail");
            Set(detail, "prefabTournamentSessionGameDetail", SessionGameDetailPrefab());
            Set(detail, "prefabTournamentSessionPagination", Prefab<RectTransform>("TournamentSessionPagination").gameObject);
            ScrollRect scroll = (ScrollRect)Get(detail, "srContentScrollRect");
            // The snap and its two arrow buttons are added only once per prefab, named NextButton
            // and PrevButton with labels ">" and "<".
            if (scroll.GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>() == null)
            {
                // Its pages turn with arrow buttons, as the game list's do.
                UnityEngine.UI.Extensions.HorizontalScrollSnap snap = scroll.gameObject.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
                snap.NextButton = TextButton(scroll.gameObject, "NextButton", ">").gameObject;
                snap.PrevButton = TextButton(scroll.gameObject, "PrevButton", "<").gameObject;
            }
            return Dress(detail.gameObject);
        }

        // One room of a session card: per room tier (VIP, mythical, heroic, classic) the three prize boxes of ranks 1-3,
        // each with its image, effects, animation and the list of its prizes.
        static GameObject SessionGameDetailPrefab()
        {
            // The gift data prefab is dressed before being stored on the view.
            TournamentSessionGameDataViewDetail view = Prefab<TournamentSessionGameDataViewDetail>("TournamentSessionGameDetail");
            GameObject go = view.gameObject;
            TournamentSessionGiftData gift = Prefab<TournamentSessionGiftData>("TournamentSessionGiftData");
            Set(view, "mGiftDataPrefab", Dress(gift.gameObject));
            GraphicRaycaster[] raycasters = new GraphicRaycaster[4];
            string[] tiers = { "Vip", "Mytical", "Heroic", "Classic" };
            // For each tier, field names are built from the tier string. For example, "Vip" fills
            // giftBoxesVip, giftBoxesVipImageOnly, giftBoxesEffectVipBase01,
            // giftBoxesEffectVipBase02, giftBoxesAnimationVip, mVipGiftDataContainerParent and
            // mVipGiftDataContainer.
            for (int t = 0; t < tiers.Length; t++)
            {
                GameObject tier = Child(go, "Gifts" + tiers[t]);
                raycasters[t] = tier.AddComponent<GraphicRaycaster>();
                RectTransform[] boxes = new RectTransform[3];
                RectTransform[] images = new RectTransform[3];
                ParticleSystem[] effects1 = new ParticleSystem[3];
                ParticleSystem[] effects2 = new ParticleSystem[3];
                Animation[] animations = new Animation[3];
                GameObject[] parents = new GameObject[3];
                GameObject[] containers = new GameObject[3];
                for (int i = 0; i < 3; i++)
                {
                    GameObject box = Child(tier, "GiftBox" + (i + 1));
                    box.AddComponent<Image>();
                    box.AddComponent<Button>();
                    boxes[i] = box.GetComponent<RectTransform>();
                    // The image-only rects are siblings of the boxes under the tier (GiftBoxImage1
                    // to GiftBoxImage3), not children of the boxes.
                    images[i] = Child(tier, "GiftBoxImage" + (i + 1)).GetComponent<RectTransform>();
                    effects1[i] = Child(box, "Effect1").AddComponent<ParticleSystem>();
                    effects2[i] = Child(box, "Effect2").AddComponent<ParticleSystem>();
                    animations[i] = box.AddComponent<Animation>();
                    parents[i] = Child(box, "Prizes");
                    containers[i] = Child(parents[i], "List");
                }
                Set(view, "giftBoxes" + tiers[t], boxes);
                Set(view, "giftBoxes" + tiers[t] + "ImageOnly", images);
                Set(view, "giftBoxesEffect" + tiers[t] + "Base01", effects1);
                Set(view, "giftBoxesEffect" + tiers[t] + "Base02", effects2);
                Set(view, "giftBoxesAnimation" + tiers[t], animations);
                Set(view, "m" + tiers[t] + "GiftDataContainerParent", parents);
                Set(view, "m" + tiers[t] + "GiftDataContainer", containers);
            }
            Set(view, "mGraphicRaycasters", raycasters);
            return Dress(go);
        }

        // What the scene's objects carry besides the references: every script's references set (blank objects where the
        // scene has art), a scroll view's content, a popup panel's canvas group, a button's image.
        static GameObject Dress(GameObject root)
        {
            // Filling a script's references adds blank objects whose scripts have references of their own.
            var filled = new HashSet<MonoBehaviour>();
            // Scans repeatedly until a pass fills no new behaviour. The HashSet fills each
            // behaviour only once, and objects added by one fill get their own fill on the next
            // pass; for example, a controller whose fill adds a child with a script needs a second
            // pass and ends on a third. Once 2000 behaviours are filled, no more are added, so the
            // loop also ends.
            for (bool more = true; more; )
            {
                more = false;
                foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (filled.Count < 2000 && filled.Add(b)) { Engine.FillSerializedFields(b); more = true; }
                }
            }
            // Scroll views still without content get their "Content" child as content, after all
            // references are in place.
            foreach (ScrollRect scroll in root.GetComponentsInChildren<ScrollRect>(true))
            {
                if (scroll.content == null) scroll.content = Child(scroll.gameObject, "Content").GetComponent<RectTransform>();
            }
            foreach (UnityEngine.UI.Extensions.HorizontalScrollSnap snap in root.GetComponentsInChildren<UnityEngine.UI.Extensions.HorizontalScrollSnap>(true))
            {
                // Same for each scroll snap's own scroll rect, whose content may not be the one
                // set on the ScrollRect above.
                if (snap._scroll_rect.content == null) snap._scroll_rect.content = Child(snap.gameObject, "Content").GetComponent<RectTransform>();
            }
            // Each popup panel's target rect gets a CanvasGroup if it lacks one.
            foreach (PopupPanelBehaviour panel in root.GetComponentsInChildren<PopupPanelBehaviour>(true))
            {
                RectTransform target = (RectTransform)Get(panel, "targetRectTransform");
                if (target != null && target.GetComponent<CanvasGroup>() == null) target.gameObject.AddComponent<CanvasGroup>();
            }
            // Every button without an Image gets one.
            foreach (Button button in root.GetComponentsInChildren<Button>(true))
            {
                if (button.GetComponent<Image>() == null) button.gameObject.AddComponent<Image>();
            }
            return root;
        }

        // The scene's sound controller with a clip for each effect the screens play.
        static NewAppLobbySoundController Sound(GameObject parent, params string[] keys)
        {
            // The controller's sfx and BGM sources are children of "Sound". Each key gets its own
            // tenth-of-a-second clip named after it.
            GameObject go = Child(parent, "Sound");
            NewAppLobbySoundController sound = go.AddComponent<NewAppLobbySoundController>();
            sound.baseAudio = new ValbeTia.SlotMachine.Sound.AudioManager.BaseAudio();
            sound.baseAudio.asSfx = Child(go, "Sfx").AddComponent<AudioSource>();
            sound.baseAudio.asBGM = Child(go, "BGM").AddComponent<AudioSource>();
            var clips = new NewAppLobbySoundController.AudioClipProperties[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                clips[i] = new NewAppLobbySoundController.AudioClipProperties { key = keys[i], clip = AudioClip.Create(keys[i], 4410, 1, 44100, false) };
            }
            Set(sound, "audioClips", clips);
            return sound;
        }

        /// <summary>One navigator button per key (named prefix + key, with its label's shadow); its element keeps the key in keyField and the button.</summary>
        static List<WelroRio.BaseNavigatorElementPrototype> NavigatorButtons<TElement, TKey>(GameObject parent, string prefix, string keyField, TKey[] keys) where TElement : WelroRio.BaseNavigatorElementPrototype
        {
            var elements = new List<WelroRio.BaseNavigatorElementPrototype>();
            foreach (TKey key in keys)
            {
                // The key's ToString supplies both the name suffix and the label; for example,
                // BEGINNER with prefix "BtnRoom" gives "BtnRoomBEGINNER" labelled "BEGINNER".
                // Find("Text") reaches the label child TextButton creates.
                Button b = TextButton(parent, prefix + key, key.ToString());
                b.transform.Find("Text").gameObject.AddComponent<Coffee.UIExtensions.UIShadow>();
                TElement element = b.gameObject.AddComponent<TElement>();
                Set(element, keyField, key);
                Set(element, "btnNavigator", b);
                elements.Add(element);
            }
            return elements;
        }

        static Button TextButton(GameObject parent, string name, string label)
        {
            // The Image is added before the Button, then the label child "Text" with the given
            // text.
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            Child(go, "Text").AddComponent<Text>().text = label;
            return button;
        }

        // A prefab asset (inactive, its clones run) holding the component, its serialized references filled.
        static T Prefab<T>(string name) where T : Component
        {
            // Loads the component from Resources under "Tournament/" + name and gives its object a
            // RectTransform if it lacks one; the same asset is returned to every caller.
            T c = Resources.Load<T>("Tournament/" + name);
            if (c.GetComponent<RectTransform>() == null) c.gameObject.AddComponent<RectTransform>();
            return c;
        }
    }
}
