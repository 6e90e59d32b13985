// The Player's baccarat, MonkeyKing, horse racing and Fenrivia slot scenes, and the start of their server stand-ins: what each scene holds (root objects, components, the inspector values a job needs).
//
// A scene here is its root components; the references between them are wired the way the scene file
// wires them (Wire): a field of a game class that a component of the same scope already is gets that
// component, else a child object carrying it; a GameObject field gets the widget the code asks of it
// (GetComponent<Button/Text/Image>); arrays get the entries the code indexes; templates (rows, beads)
// are prefabs under an inactive holder, carrying their row view; popups start hidden.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.SceneKit;

namespace Player
{
    public static class ArcadeScenes
    {
        public const string BaccaratLobbyScene = "SM_TB_Baccarat_Lobby";
        public const string BaccaratTableScene = "SM_TB_Baccarat_Game";
        public const string BaccaratGameId = "3001";
        public const string MonkeyKingScene = "SM_AC_MonkeyKing";
        public const string MonkeyKingGameId = "3101";
        public const string FenriviaSlotScene = "FenriviaSlot";
        public const string FenriviaSlotGameId = "3201";
        public const string HorseRacingScene = "SM_AC_HorseRacing";
        public const string HorseRacingGameId = "3301";

        /// <summary>The ticket a scene loaded without the lobby logs in with (the servers open a guest account for it).</summary>
        public static string DirectTicket = "direct-ticket";

        static GameServer.Baccarat.BaccaratServer baccaratServer;
        static GameServer.MonkeyKing.MonkeyKingServer monkeyKingServer;
        static GameServer.FenriviaSlot.FenriviaSlotServer fenriviaSlotServer;

        /// <summary>The baccarat server stand-in this process started (null before StartServers).</summary>
        public static GameServer.Baccarat.BaccaratServer BaccaratServer { get { return baccaratServer; } }

        /// <summary>The MonkeyKing service stand-in this process started (null before StartServers).</summary>
        public static GameServer.MonkeyKing.MonkeyKingServer MonkeyKingServer { get { return monkeyKingServer; } }

        /// <summary>The Fenrivia slot server stand-in this process started (null before StartServers).</summary>
        public static GameServer.FenriviaSlot.FenriviaSlotServer FenriviaSlotServer { get { return fenriviaSlotServer; } }

        public static void Register()
        {
            Engine.RegisterScene(300, BaccaratLobbyScene, SetupBaccaratLobby);
            Engine.RegisterScene(301, BaccaratTableScene, SetupBaccaratTable);
            Engine.RegisterScene(302, MonkeyKingScene, SetupMonkeyKing);
            Engine.RegisterScene(303, HorseRacingScene, SetupHorseRacing);
            Engine.RegisterScene(304, FenriviaSlotScene, SetupFenriviaSlot);
            // MonkeyKing's error exit loads "_newAppLobby": the app's lobby scene.
            Engine.RegisterScene(305, "_newAppLobby", () => UnityEngine.SceneManagement.SceneManager.LoadScene("_newAppLobbyMobile"));
        }

        /// <summary>Starts the stand-in servers and adds their games to the lobby's game list (lobby is null when LOBBY_SERVER_URL named another server).</summary>
        public static void StartServers(GameServer.LobbyService lobby)
        {
            baccaratServer = new GameServer.Baccarat.BaccaratServer();
            baccaratServer.Start();
            GameServer.Baccarat.BaccaratServer bs = baccaratServer;
            AddGame(lobby, BaccaratGameId, "Baccarat", BaccaratLobbyScene, 2, "127.0.0.1:" + bs.Port, bs.AcceptTicket, bs.GetCredit);

            // The Fenrivia slot's data manager dials FENRIVIA_SLOT_SERVER (host:port) when it is set.
            fenriviaSlotServer = new GameServer.FenriviaSlot.FenriviaSlotServer();
            string fenrivia = fenriviaSlotServer.Start();
            Environment.SetEnvironmentVariable("FENRIVIA_SLOT_SERVER", fenrivia);
            GameServer.FenriviaSlot.FenriviaSlotServer fs = fenriviaSlotServer;
            AddGame(lobby, FenriviaSlotGameId, "Fenrivia Slot", FenriviaSlotScene, 0, fenrivia, fs.AcceptTicket, fs.GetCredit);

            // Horse racing has no server of its own (the code holds no transport): its scene runs the code's result simulator.
            AddGame(lobby, HorseRacingGameId, "Horse Racing", HorseRacingScene, 1, string.Empty, null, null);

            monkeyKingServer = new GameServer.MonkeyKing.MonkeyKingServer();
            monkeyKingServer.Start();
            GameServer.MonkeyKing.MonkeyKingServer mk = monkeyKingServer;
            AddGame(lobby, MonkeyKingGameId, "Monkey King", MonkeyKingScene, 1, mk.ServiceUrl, mk.AcceptTicket, mk.GetBalance);
            // Its help pages and messages come with the lobby's language reply.
            if (lobby != null) GameServer.MonkeyKing.MonkeyKingTexts.AddTo(lobby);
        }

        /// <summary>Lists a game in the lobby: its gamelogin hands url and a ticket that onGameLogin (token, playerId, balance) makes the server accept.</summary>
        static void AddGame(GameServer.LobbyService lobby, string id, string title, string scene, int category, string url,
            Action<string, string, double> onGameLogin, Func<string, double> balanceOf)
        {
            if (lobby == null)
            {
                return;
            }
            GameServer.LobbyGame game = new GameServer.LobbyGame { Id = id, Title = title, Scene = scene, Category = category, Url = url, OnGameLogin = onGameLogin };
            if (balanceOf != null)
            {
                game.BalanceOf = playerId => balanceOf(playerId);
            }
            lobby.AddGame(game);
        }

        public static void StopServers()
        {
            if (baccaratServer != null)
            {
                baccaratServer.Stop();
                baccaratServer = null;
            }
            if (monkeyKingServer != null)
            {
                monkeyKingServer.Stop();
                monkeyKingServer = null;
            }
            if (fenriviaSlotServer != null)
            {
                fenriviaSlotServer.Stop();
                fenriviaSlotServer = null;
                Environment.SetEnvironmentVariable("FENRIVIA_SLOT_SERVER", null);
            }
        }

        // ---------------- scenes 300, 301: baccarat lobby and table ----------------
        const string Cy = "CybeTra.";
        const string CyGame = "CybeTra.Game.";

        static void SetupBaccaratLobby()
        {
            if (!Available(BaccaratLobbyScene, Cy + "Baccarat_DataManager", CyGame + "GameImpl", "CybeTra.Lobby.Baccarat_LobbyMainView"))
            {
                return;
            }
            Wiring w = new Wiring();
            GameObject root = new GameObject("BaccaratLobby", typeof(RectTransform));
            // The game's own objects, kept across the baccarat scenes (the table scene finds them): scene roots, as DontDestroyOnLoad needs.
            Component impl = w.Add(new GameObject("BaccaratGameImpl"), CyGame + "GameImpl");
            SetServerAddress(impl);
            Component data = w.Add(new GameObject("BaccaratDataManager"), Cy + "Baccarat_DataManager");
            // Loaded without the lobby (no host object), the game logs in with this ticket.
            Set(data, "standaloneTicket", DirectTicket);
            AddBaccaratCommon(w, root);
            w.Add(Child(root, "LobbyMain"), "CybeTra.Lobby.Baccarat_LobbyMainView");
            Component topInfo = w.Add(Child(root, "TopInfoView"), CyGame + "Baccarat_LobbyTopInfoView");
            Component setting = w.Add(Child(root, "SettingView"), CyGame + "Baccarat_LobbySettingView");
            Component leave = w.Add(Child(root, "LeaveView"), CyGame + "Baccarat_LobbyLeaveView");
            Component howToPlay = w.Add(Child(root, "HowToPlayView"), "CybeTra.Lobby.Baccarat_LobbyHowToPlayView");
            w.WireAll();
            // The lobby's top bar buttons open them.
            Opener(root, "infoBtn", topInfo);
            Opener(root, "settingBtn", setting);
            Opener(root, "leaveBtn", leave);
            Opener(root, "howToPlayBtn", howToPlay);
        }

        static void SetupBaccaratTable()
        {
            if (!Available(BaccaratTableScene, CyGame + "Baccarat_GameController", CyGame + "Landscape_GameMainView", CyGame + "Portrait_GameMainView"))
            {
                return;
            }
            Wiring w = new Wiring();
            GameObject root = new GameObject("BaccaratTable", typeof(RectTransform));
            AddBaccaratCommon(w, root);
            Component controller = w.Add(Child(root, "GameController"), CyGame + "Baccarat_GameController");
            // Each orientation has its own views; both get every table event.
            Component landscape = w.Add(Child(root, "Landscape"), CyGame + "Landscape_GameMainView", "Landscape");
            Component portrait = w.Add(Child(root, "Portrait"), CyGame + "Portrait_GameMainView", "Portrait");
            Set(controller, "landscapeGameMainView", landscape);
            Set(controller, "portraitGameMainView", portrait);
            Type proximity = T("P8Baccarat.PromixityController");
            if (proximity != null)
            {
                w.Add(Child(root, "Proximity"), proximity.FullName, "Landscape");
            }
            // The road tabs (big road, pearl road) of each orientation; the portrait ones are on its score board panel, which its button pulls up.
            Component landscapeTabs = w.Add(Child(landscape.gameObject, "landscapeMiniScoreBoardView"), CyGame + "Landscape_MiniScoreBoardView", "Landscape");
            Component portraitMini = w.Add(Child(portrait.gameObject, "portraitMiniScoreBoardView"), CyGame + "Portrait_MiniScoreBoardView", "Portrait");
            GameObject scoreBoard = Child(portraitMini.gameObject, "scoreBoardContent");
            Set(portraitMini, "scoreBoardContent", scoreBoard);
            Component portraitTabs = w.Add(Child(scoreBoard, "scoreBoardView"), CyGame + "Landscape_MiniScoreBoardView", "Portrait");
            Set(portraitMini, "scoreBoardView", portraitTabs);
            scoreBoard.SetActive(false);
            Component portraitSetting = w.Add(Child(portrait.gameObject, "portraitSettingView"), CyGame + "Portrait_SettingView", "Portrait");
            w.WireAll();
            // The road the code draws (a bead a round) is the pearl road tab's; no code of the tree draws the big road, whose tab stays blank.
            ((Component)Get(landscape, "landscapeScoreBoardView")).transform.SetParent(((GameObject)Get(landscapeTabs, "pearlRoadContent")).transform, false);
            ((Component)Get(portrait, "portraitScoreBoardView")).transform.SetParent(((GameObject)Get(portraitTabs, "pearlRoadContent")).transform, false);
            Opener(((Component)Get(portrait, "portraitTopView")).gameObject, "settingBtn", portraitSetting);
            // The menu's rotate button turns the screen to portrait (Portrait_TopView.SwitchResolution turns it back).
            Component menu = landscape.GetComponentInChildren(T(CyGame + "Landscape_MenuView"), true);
            ((GameObject)Get(menu, "rotateBtn")).GetComponent<Button>().onClick.AddListener(() => Screen.orientation = ScreenOrientation.Portrait);
        }

        /// <summary>A button whose onClick calls the view's Show, as the scene wires it.</summary>
        static void Opener(GameObject parent, string name, Component view)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            MethodInfo show = view.GetType().GetMethod("Show", Type.EmptyTypes);
            go.AddComponent<Button>().onClick.AddListener(() => show.Invoke(view, null));
        }

        /// <summary>What both baccarat scenes hold: the sound controllers and the loading view.</summary>
        static void AddBaccaratCommon(Wiring w, GameObject root)
        {
            w.Add(Child(root, "Sfx"), "CybeTra.Sound.Baccarat_SfxController");
            w.Add(Child(root, "Music"), "CybeTra.Sound.Baccarat_MusicController");
            w.Add(Child(root, "LoadingView"), CyGame + "LoadingView");
        }

        // ---------------- scene 302: MonkeyKing ----------------
        const string Mk = "ValbeTia.Arcade.MonkeyKing.";

        static void SetupMonkeyKing()
        {
            if (!Available(MonkeyKingScene, Mk + "MonkeyKingGameController", Mk + "MonkeyKingViewController", Mk + "MonkeyKingBetPanelManager"))
            {
                return;
            }
            Wiring w = new Wiring();
            GameObject root = new GameObject("MonkeyKing", typeof(RectTransform));
            Child(root, "Main Camera").AddComponent<Camera>();
            GameObject game = Child(root, "Game");
            Component controller = w.Add(game, Mk + "MonkeyKingGameController");
            if (monkeyKingServer != null) Set(controller, "serviceUrl", monkeyKingServer.ServiceUrl);
            Set(controller, "standaloneTicket", DirectTicket);
            Component view = w.Add(game, Mk + "MonkeyKingViewController");

            // The bet cells: the twelve icons (character then colour), then the side bets.
            Component betPanel = w.Add(Child(root, "BetPanel"), Mk + "MonkeyKingBetPanelManager");
            GameObject cells = Child(betPanel.gameObject, "BetCells");
            foreach (int icon in new[] { 11, 12, 13, 21, 22, 23, 31, 32, 33, 41, 42, 43 })
                BetCell(cells, "Icon" + icon, icon, "NONE");
            foreach (string side in new[] { "B", "T", "P" })
                BetCell(cells, "Side" + side, 0, side);
            Set(betPanel, "betCellParent", cells);

            GameObject history = Child(root, "History");
            for (int i = 0; i < 8; i++) w.Add(Child(history, "History" + i), Mk + "MonkeyKingHistoryObject");
            Set(view, "historyResultContainer", history);

            w.Add(Child(root, "Roulette"), Mk + "MonkeyKingRouletteController");
            w.Add(Child(root, "SideBet"), Mk + "MonkeyKingSideBetController");
            w.Add(Child(root, "Result"), Mk + "MonkeyKingResultObject");
            w.Add(Child(root, "Bonus"), Mk + "MonkeyKingBonusController");
            w.Add(Child(root, "Audio"), Mk + "MonkeyKingAudioManager");
            Component battle = w.Add(Child(root, "Battle"), Mk + "MonkeyKingBattleViewManager");
            // The fighters: each animator, on the fighter's own object, sends the clips' events (hit, attack over, defeated) to it.
            foreach (string fighter in new[] { "WuKong", "SpiderDemon", "ErLangShen", "Princess", "DragonKing" })
            {
                GameObject go = Child(battle.gameObject, "bc" + fighter);
                Animator animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController
                {
                    animationClips = new[]
                    {
                        Clip("Skill", 1.5f, Event("OnAttackHit", 0.8f), Event("OnAttackOver", 1.5f)), Clip("Hurt", 0.5f),
                        Clip("Lose", 1f, Event("OnDefeated", 1f)), Clip("Win", 1f),
                    },
                };
                Component character = w.Add(go, Mk + "BattleCharacter" + fighter);
                Set(character, "animator", animator);
                Set(battle, "bc" + fighter, character);
            }
            w.Add(Child(root, "Timer"), Mk + "MonkeyKingTimerManager");
            Component setting = w.Add(Child(root, "Setting"), Mk + "MonkeyKingSettingManager");
            w.WireAll();
            // The notice holds its title, message and buttons (each button on the object the code shows); it starts hidden.
            GameObject notice = (GameObject)Get(view, "notificationPanel");
            foreach (string part in new[] { "notificationTitle", "notificationContent", "continueBtnObject", "continueClearBetBtnObject", "exitBtnObject" })
                ((GameObject)Get(view, part)).transform.SetParent(notice.transform, false);
            foreach (string button in new[] { "continueBtn", "continueClearBetBtn", "exitBtn" })
                ((Component)Get(view, button)).transform.SetParent(((GameObject)Get(view, button + "Object")).transform, false);
            notice.SetActive(false);
            // The help pages, in the help panel, hold their paragraphs (page 1: 0 to 2, page 2: 3 and 4, page 3: 5 to 9).
            GameObject[] pages = (GameObject[])Get(setting, "helpPages");
            Text[] paragraphs = (Text[])Get(setting, "helpContents");
            for (int i = 0; i < paragraphs.Length; i++) paragraphs[i].transform.SetParent(pages[i < 3 ? 0 : i < 5 ? 1 : 2].transform, false);
            foreach (GameObject page in pages) page.transform.SetParent(((GameObject)Get(setting, "helpPanel")).transform, false);
            // The fight's, help and statement panels start faded out.
            foreach (GameObject panel in new[] { Get(battle, "battlePanel"), Get(battle, "versusPanel"), Get(setting, "helpPanel"), Get(setting, "statementPanel") })
                panel.GetComponent<CanvasGroup>().alpha = 0;
        }

        // ---------------- scene 303: horse racing ----------------
        /// <summary>
        /// The race's state (Fenrivia.Arcade) fed by the code's own result simulator: the game has no
        /// transport, so the scene's three buttons call the simulator (connect, start, run), as its
        /// inspector wiring would.
        /// </summary>
        static void SetupHorseRacing()
        {
            if (!Available(HorseRacingScene, "Fenrivia.Arcade.HorseRacingGameController", "Fenrivia.Arcade.HorseRacingResultSimulator"))
            {
                return;
            }
            Wiring w = new Wiring();
            GameObject root = new GameObject("HorseRacing", typeof(RectTransform));
            // The race's texts (state, player, balance, result, payout, history) under Game.
            w.Add(Child(root, "Game"), "Fenrivia.Arcade.HorseRacingGameController");
            Child(root, "Sound").AddComponent(T("HorseRacingSoundManager"));
            Component simulator = Child(root, "Simulator").AddComponent(T("Fenrivia.Arcade.HorseRacingResultSimulator"));
            // Odds of the 15 pairs of horses, and the last five races.
            Set(simulator, "oddsArr", new[] { 5, 8, 10, 15, 20, 8, 10, 15, 20, 10, 15, 20, 15, 20, 30 });
            Type detailsType = T("Fenrivia.Arcade.HorseRacingResultSimulator+HistoryDetails");
            Array history = Array.CreateInstance(detailsType, 5);
            int[][] races = { new[] { 1, 2, 5 }, new[] { 3, 4, 10 }, new[] { 2, 6, 15 }, new[] { 1, 5, 20 }, new[] { 4, 6, 30 } };
            for (int i = 0; i < races.Length; i++)
            {
                object race = Activator.CreateInstance(detailsType);
                Set(race, "winner1", races[i][0]);
                Set(race, "winner2", races[i][1]);
                Set(race, "odds", races[i][2]);
                history.SetValue(race, i);
            }
            Set(simulator, "historyArr", history);
            foreach (string method in new[] { "GenerateSystemConnected", "GenerateStartGame", "GenerateRunResults" })
            {
                GameObject go = Child(root, method);
                go.AddComponent<Image>();
                Button button = go.AddComponent<Button>();
                MethodInfo call = simulator.GetType().GetMethod(method);
                button.onClick.AddListener(() => call.Invoke(simulator, null));
                Child(go, "Text").AddComponent<Text>().text = method.Substring("Generate".Length);
            }
            w.WireAll();
        }

        // ---------------- scene 304: Fenrivia slot ----------------
        static void SetupFenriviaSlot()
        {
            if (!Available(FenriviaSlotScene, "Fenrivia.Slot.BaseController", "Fenrivia.Slot.SlotDataManager", "Fenrivia.Slot.GameImpl"))
            {
                return;
            }
            Wiring w = new Wiring();
            GameObject root = new GameObject("FenriviaSlot", typeof(RectTransform));
            // GameImpl keeps itself across scene loads (DontDestroyOnLoad): a scene root.
            w.Add(new GameObject("FenriviaGameImpl"), "Fenrivia.Slot.GameImpl");
            w.Add(Child(root, "DataManager"), "Fenrivia.Slot.SlotDataManager");
            w.Add(Child(root, "Slot"), "Fenrivia.Slot.BaseController");
            if (T("BaseTopPanelMainView") != null && T("Fenrivia.Slot.BaseSoundMainView") != null)
            {
                // The top bar: name and credit (TextMeshPro texts), settings with the sound toggles, the pay table's info
                // button, the jackpot panels, and the home button wired to BackToLobby in the inspector.
                Component topPanel = w.Add(Child(root, "TopPanel"), "BaseTopPanelMainView");
                foreach (string field in new[] { "playerNameObj", "playerCreditObj" })
                {
                    GameObject text = Child(topPanel.gameObject, field);
                    text.AddComponent<TMPro.TextMeshProUGUI>();
                    Set(topPanel, field, text);
                }
                GameObject home = Child(topPanel.gameObject, "HomeButton");
                home.AddComponent<Image>();
                MethodInfo backToLobby = topPanel.GetType().GetMethod("BackToLobby");
                home.AddComponent<Button>().onClick.AddListener(() => backToLobby.Invoke(topPanel, null));
                Component paytable = w.Add(Child(root, "Paytable"), "Fenrivia.Slot.BasePaytableController");
                GameObject paytablePanel = Child(paytable.gameObject, "PaytablePanel");
                paytablePanel.SetActive(false);
                Set(paytable, "paytablePanel", paytablePanel);
                w.Add(Child(root, "Sound"), "Fenrivia.Slot.BaseSoundMainView");
            }
            w.WireAll();
        }

        // ---------------- the fish tournament tile (PelveRix.TournamentFish) ----------------
        /// <summary>
        /// What the animated-thumbnail bundle of the fish tournament game holds: the tile prefab with
        /// its FishTournamentPrefabRoomHandler (countdown text, ticket progress bar and percentage,
        /// the "+1" ticket). Built inactive, for GameRoom to copy under a tile and hand its game data.
        /// </summary>
        public static GameObject FishTournamentTilePrefab()
        {
            GameObject holder = new GameObject("[FishTournamentTilePrefab]", typeof(RectTransform));
            holder.SetActive(false);
            GameObject tile = Child(holder, "FishTournamentTile");
            Wiring w = new Wiring();
            w.Add(tile, "PelveRix.TournamentFish.FishTournamentPrefabRoomHandler");
            w.WireAll();
            return tile;
        }

        static void BetCell(GameObject parent, string name, int icon, string side)
        {
            GameObject cell = Child(parent, name);
            cell.AddComponent<Animator>();
            cell.AddComponent<Image>();
            Child(cell, "BetDimImg").SetActive(false);
            Child(cell, "BetCoin").SetActive(false);
            Child(cell, "BetAmountText").AddComponent<Text>();
            Child(cell, "PayText").AddComponent<Text>();
            Component bet = cell.AddComponent(T(Mk + "BetObject"));
            Set(bet, "iconId", icon);
            Set(bet, "sideBetType", side);
        }

        /// <summary>The baccarat server's address, set on GameImpl as the scene sets it (BACCARAT_SERVER names another one as host:port).</summary>
        static void SetServerAddress(Component impl)
        {
            string address = Environment.GetEnvironmentVariable("BACCARAT_SERVER");
            if (string.IsNullOrEmpty(address) && baccaratServer != null)
            {
                address = "127.0.0.1:" + baccaratServer.Port;
            }
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
            int colon = address.LastIndexOf(':');
            Set(impl, "url", address.Substring(0, colon));
            Set(impl, "port", int.Parse(address.Substring(colon + 1)));
        }

        // ---------------- the scene wiring ----------------
        /// <summary>The widget a GameObject field holds, for the fields the code calls GetComponent on.</summary>
        static readonly Dictionary<string, List<Type>> Widgets = BuildWidgets();

        static Dictionary<string, List<Type>> BuildWidgets()
        {
            Dictionary<string, List<Type>> map = new Dictionary<string, List<Type>>();
            Action<Type, string[]> add = (type, names) =>
            {
                foreach (string n in names)
                {
                    List<Type> list;
                    if (!map.TryGetValue(n, out list)) map[n] = list = new List<Type>();
                    list.Add(type);
                }
            };
            add(typeof(Button), new[] { "confirmButton", "closeButton", "closeBtn", "cancelButton", "pearlRoadButton", "closeObj", "bigRoadButton",
                "background", "bg", "yesBtn", "viewButton", "vibrationBtn", "scoreBoardBtn", "scoreBoardBackgroundBtn", "playerListButton",
                "nextButton", "moreTableButton", "menuButton", "languageBtn", "howToPlayBtn", "homeButton", "homeBtn", "historyBtn", "guideBtn",
                "expandButton", "emojiButton", "dialogButton", "dealerBtn", "chatButton", "bgObj", "backButton", "rotateBtn",
                "expandBtn", "menuBtn", "spinButton", "settingBtn", "infoBtn", "jackpotWinBtn", "transparentBtn" });
            add(typeof(Text), new[] { "winLoseText", "totalWinLoseText", "nettyObj", "tableText", "pearlRoadText", "bigRoadText", "validBetText",
                "tranIdText", "tranDateText", "totalPayoutText", "totalBetText", "timerText", "tiePayoutText", "tieBetText", "tableMinObj",
                "tableMaxObj", "playerPayoutText", "playerPairPayoutBetText", "playerPairBetText", "playerNameObj", "playerBetText",
                "playerBalanceObj", "minObj", "maxObj", "bankerPayoutText", "bankerPairPayoutText", "bankerPairBetText", "bankerBetText", "balanceText",
                "roundNameObj", "moreTableText", "totalPlayerText", "notificationContent", "notificationTitle" });
            add(typeof(Image), new[] { "cardDeck", "shuffleCards", "playerCards", "flagObj", "bankerCards",
                "battleBG", "continueBtn", "continueBtnObject", "continueClearBetBtnObject", "soundIcon", "statementBar", "timerBG", "versusOpponent" });
            add(typeof(CanvasGroup), new[] { "jackpotWinnerPanel", "topBar", "refTicketPlus1", "battlePanel", "betPanel", "bonusController", "helpPanel", "historyPanel", "resultPanel", "spinPanel",
                "statementPanel", "timerPanel", "versusPanel", "waitingPanel" });
            add(typeof(ScrollRect), new[] { "infoScrollView" });
            add(typeof(Animator), new[] { "menuButton", "dragonKing", "erLangShen", "monkeyKing", "princess", "resultPanel", "settingPanel", "spider",
                "spinPanel", "wuKong" });
            return map;
        }

        /// <summary>What a GameObject field holds besides its widget: localised texts, the vibration switch, the volume sliders' range.</summary>
        static void Extras(GameObject go, string field)
        {
            if (field == "roundNameObj" || field == "moreTableText" || field == "totalPlayerText")
            {
                go.AddComponent(T("WelleNia.Localization.UILocalization"));
            }
            else if (field == "rouletteIcons")
            {
                Child(go, "Light").SetActive(false);
            }
            else if (field == "vibrationBtn")
            {
                Child(go, "Toggle").AddComponent<Toggle>();
            }
            else if (field == "lobbyBtn" || field == "helpBtn" || field == "soundBtn" || field == "statementBtn")
            {
                // The MonkeyKing menu buttons' captions (art per language).
                Child(go, "iconTxt").AddComponent<Image>();
            }
            else if (field == "musicSlider" || field == "sfxSlider")
            {
                // The menu's volume sliders run 0 to 100.
                go.GetComponent<Slider>().maxValue = 100;
            }
        }

        /// <summary>Entries of the arrays the code indexes (by "Owner.field" or field name).</summary>
        static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
        {
            { "mainSeatView", 8 }, { "seatBubbles", 8 },
            { "betAreaButtons", 5 }, { "chipButtons", 5 }, { "areaTotalText", 5 }, { "myAreaText", 5 }, { "topWinnerMark", 5 },
            { "playerCardImages", 3 }, { "bankerCardImages", 3 }, { "playerCards", 3 }, { "bankerCards", 3 },
            { "emojiButton", 6 }, { "dialogButton", 6 }, { "emojiSprites", 6 },
            { "closeBtn", 2 }, { "tableListColumn", 2 }, { "guideContent", 2 }, { "timerText", 2 }, { "cardDeckSprite", 2 },
            { "reelTexts", 5 }, { "gambleColourButtons", 2 }, { "bonusPickButtons", 3 },
            { "englishObj", 2 }, { "chineseObj", 2 },
            // MonkeyKing
            { "MonkeyKingBetPanelManager.chipButtons", 4 },
            { "rouletteIcons", 24 }, { "timerBGs", 3 }, { "helpPages", 3 }, { "continueSprites", 2 }, { "waitingTitle", 2 },
            { "statementTitle", 2 }, { "soundSprites", 2 }, { "sideBetItem", 3 }, { "vsOpponentSprites", 4 }, { "statementBarSprites", 2 },
            { "spriteEN", 4 }, { "spriteCN", 4 }, { "sideBetSfx", 3 }, { "iconAnimationSfx", 4 }, { "helpContents", 10 }, { "defaultBgm", 3 },
            { "characterIconSfx", 12 }, { "bonusSprites", 5 }, { "betTypeSideBetSprite", 3 }, { "betColorSprite", 3 },
            { "betCharacterSprite", 4 }, { "betBonusTypeSprite", 4 }, { "battleBGSprites", 4 }, { "languageBtn", 2 },
            // Cards
            { "spadeSprite", 13 }, { "heartSprite", 13 }, { "clubSprite", 13 }, { "diamondSprite", 13 },
            { "spadeSmallSprite", 13 }, { "heartSmallSprite", 13 }, { "clubSmallSprite", 13 }, { "diamondSmallSprite", 13 },
        };

        /// <summary>Row and bead templates: the row view each carries ("Owner.field" or "field").</summary>
        static readonly Dictionary<string, string> Templates = new Dictionary<string, string>
        {
            { "tableTemplate", CyGame + "Baccarat_GameLobbyTabView" },
            { "tableListColumn", CyGame + "Baccarat_GameLobbyTabView" },
            { "Landscape_BetHistoryView.rowTemplate", "CybeTra.Lobby.Baccarat_LobbyBetHistoryContentView" },
            { "Portrait_WinHistoryView.rowTemplate", CyGame + "Portrait_WinHistoryTabView" },
            { "sidePlayer", CyGame + "Landscape_PlayerListView" },
            { "beadTemplate", "UnityEngine.UI.Text" },
            { "statementDataPrefab", "ValbeTia.Arcade.MonkeyKing.MonkeyKingStatementObject" },
        };

        /// <summary>What a view's own object carries besides the view (the code calls GetComponent on itself).</summary>
        static readonly Dictionary<string, Type[]> Companions = new Dictionary<string, Type[]>
        {
            { "Landscape_ShuffleCardView", new[] { typeof(Animator) } }, { "Portrait_ShuffleCardView", new[] { typeof(Animator) } },
            { "Landscape_CutCardView", new[] { typeof(Animator) } }, { "Portrait_CutCardView", new[] { typeof(Animator) } },
            { "Baccarat_LobbyBetHistoryContentView", new[] { typeof(Button) } },
            { "MonkeyKingSideBetController", new[] { typeof(Image) } }, { "MonkeyKingBonusController", new[] { typeof(CanvasGroup) } },
            { "MonkeyKingResultObject", new[] { typeof(CanvasGroup), typeof(Animator) } },
        };

        /// <summary>Views that show and hide their own object: they start hidden.</summary>
        static readonly HashSet<string> Popups = new HashSet<string>
        {
            "Baccarat_LobbyErrorView", "Baccarat_LobbyLeaveView", "Baccarat_LobbyReconnectView", "Baccarat_LobbySettingView",
            "Baccarat_LobbyTopInfoView", "Baccarat_LobbyHowToPlayView", "Landscape_BetHistoryView", "Landscape_BetStatusView",
            "Landscape_EmojiView", "Landscape_ErrorView", "Landscape_GuideView", "Landscape_HowToPlayView", "Landscape_IdleView",
            "Landscape_LeaveLobbyView", "Landscape_LeaveView", "Landscape_MoreTableView", "Landscape_PlayerListManager",
            "Landscape_YouWinView", "LoadingView", "Portrait_ErrorView", "Portrait_LeaveView", "Portrait_ReconnectView",
            "Portrait_SettingView", "Portrait_TopInfoView",
        };

        internal sealed class Wiring
        {
            readonly Dictionary<string, Dictionary<Type, Component>> scopes = new Dictionary<string, Dictionary<Type, Component>>();
            readonly Queue<KeyValuePair<Component, string>> pending = new Queue<KeyValuePair<Component, string>>();
            readonly List<GameObject> hide = new List<GameObject>();

            /// <summary>Adds a root component of the scene; scope "" is the whole scene.</summary>
            public Component Add(GameObject go, string typeName, string scope = "")
            {
                Component c = go.AddComponent(T(typeName) ?? Type.GetType(typeName + ", UnityEngine.UI"));
                Register(c, scope);
                return c;
            }

            void Register(Component c, string scope)
            {
                Dictionary<Type, Component> map;
                if (!scopes.TryGetValue(scope, out map)) scopes[scope] = map = new Dictionary<Type, Component>();
                if (!map.ContainsKey(c.GetType())) map[c.GetType()] = c;
                pending.Enqueue(new KeyValuePair<Component, string>(c, scope));
                if (Popups.Contains(c.GetType().Name)) hide.Add(c.gameObject);
            }

            Component Find(Type type, string scope)
            {
                Dictionary<Type, Component> map;
                Component c;
                if (scopes.TryGetValue(scope, out map) && map.TryGetValue(type, out c)) return c;
                if (scopes.TryGetValue("", out map) && map.TryGetValue(type, out c)) return c;
                return null;
            }

            public void WireAll()
            {
                while (pending.Count > 0)
                {
                    KeyValuePair<Component, string> next = pending.Dequeue();
                    Wire(next.Key, next.Value);
                }
                foreach (GameObject go in hide) go.SetActive(false);
            }

            void Wire(Component c, string scope)
            {
                Type[] companions;
                if (Companions.TryGetValue(c.GetType().Name, out companions))
                {
                    foreach (Type companion in companions)
                    {
                        if (c.GetComponent(companion) == null) c.gameObject.AddComponent(companion);
                    }
                }
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    if (t.Assembly == typeof(Component).Assembly || t.Assembly == typeof(Button).Assembly) break;
                    foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsStatic || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
                        object value = f.GetValue(c);
                        Type ft = f.FieldType;
                        string template;
                        if (!Templates.TryGetValue(t.Name + "." + f.Name, out template)) Templates.TryGetValue(f.Name, out template);
                        if (value == null && !ft.IsArray && !ft.IsValueType && ft != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(ft)
                            && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                        {
                            value = Activator.CreateInstance(ft);
                            f.SetValue(c, value);
                        }
                        if (value != null && !ft.IsArray && ft.IsClass && ft != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(ft)
                            && ft.IsDefined(typeof(SerializableAttribute), false))
                        {
                            SizePlain(c, value);
                        }
                        if (ft.IsArray && (value == null || ((Array)value).Length == 0))
                        {
                            int size;
                            if (!ArraySizes.TryGetValue(t.Name + "." + f.Name, out size) && !ArraySizes.TryGetValue(f.Name, out size)) continue;
                            Type et = ft.GetElementType();
                            Array a = Array.CreateInstance(et, size);
                            for (int i = 0; i < size; i++) a.SetValue(Entry(c, et, f.Name + i, f.Name, template, scope), i);
                            f.SetValue(c, a);
                        }
                        else if (value == null || (value is UnityEngine.Object && !(UnityEngine.Object)value))
                        {
                            if (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract))
                            {
                                Component shared = ft == typeof(GameObject) || ft.Assembly != c.GetType().Assembly ? null : Find(ft, scope);
                                f.SetValue(c, shared != null ? shared : Entry(c, ft, f.Name, f.Name, template, scope));
                            }
                        }
                    }
                }
                Engine.FillSerializedFields(c);
            }

            /// <summary>The arrays of a plain settings object (clip lists) get their entries.</summary>
            void SizePlain(Component owner, object target)
            {
                foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    int size;
                    Array value = f.GetValue(target) as Array;
                    if (!f.FieldType.IsArray || (value != null && value.Length > 0) || !ArraySizes.TryGetValue(f.Name, out size)) continue;
                    Type et = f.FieldType.GetElementType();
                    Array a = Array.CreateInstance(et, size);
                    for (int i = 0; i < size; i++) a.SetValue(Entry(owner, et, f.Name + i, f.Name, null, ""), i);
                    f.SetValue(target, a);
                }
            }

            static void AddWidgets(GameObject go, string field)
            {
                List<Type> widgets;
                if (Widgets.TryGetValue(field, out widgets))
                {
                    foreach (Type widget in widgets)
                    {
                        if (go.GetComponent(widget) == null) go.AddComponent(widget);
                    }
                }
                Extras(go, field);
            }

            object Entry(Component owner, Type type, string name, string field, string template, string scope)
            {
                if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                {
                    // Art (sprites, clips): a blank asset.
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract) return null;
                    UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
                    asset.name = name;
                    return asset;
                }
                GameObject go;
                if (template != null)
                {
                    // A prefab: kept under an inactive holder, so it runs nothing while its copies do.
                    Transform holder = owner.transform.Find("Prefabs");
                    if (holder == null)
                    {
                        holder = Child(owner.gameObject, "Prefabs").transform;
                        holder.gameObject.SetActive(false);
                    }
                    go = Child(holder.gameObject, name);
                    Component row = go.AddComponent(T(template) ?? Type.GetType(template + ", UnityEngine.UI"));
                    if (row.GetType().Assembly != typeof(Button).Assembly) pending.Enqueue(new KeyValuePair<Component, string>(row, scope));
                }
                else
                {
                    go = Child(owner.gameObject, name);
                }
                if (type == typeof(GameObject))
                {
                    AddWidgets(go, field);
                    if (field == "seatBubbles" || field == "myBubble")
                    {
                        Child(go, "Emoji").AddComponent<Image>();
                        Child(go, "Dialog").AddComponent<Text>();
                        go.SetActive(false);
                    }
                    return go;
                }
                if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
                Component comp = go.GetComponent(type) ?? go.AddComponent(type);
                AddWidgets(go, field);
                if (type.Assembly == owner.GetType().Assembly) Register(comp, scope);
                return comp;
            }
        }
    }
}
