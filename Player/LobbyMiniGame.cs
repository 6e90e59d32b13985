// The Player's lobby mini game (Sic Bo / Tai Xiu with chat) and timed game modes: what the lobby scene holds for them.
//
// The lobby scene holds the mini-game menu: a button that opens the radial menu (BtnMiniGameMenu) and the list of
// mini-game thumbnails (MiniGameListController, one MiniGameRoomDownloader tile per "MiniGame" item of the game list).
// A tile's click fetches the game's prefab bundle; the prefab (built here when the code loads it) is the popup of the
// dice game: its button (TaiXiuButton, MiniGameRoom) moves into the tile, and opens the game panel (TaiXiuPanel,
// MiniGameSicBoController) after the mini-game login. The stand-in hub (GameServer.MiniGame.MiniGameHub) runs the rounds.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using BriveMex.Game;
using BriveMex.Game.MiniGame;
using BriveMex.MiniGames;
using BriveMex.MiniGames.Sicbo.RoundHistory;
using static Player.SceneKit;

namespace Player
{
    /// <summary>
    /// Static builder for the lobby's mini-game UI and its servers. Setup adds the mini-game menu
    /// and tile template to the lobby canvas, and makes sure a built prefab gets its dice-game
    /// popup once it loads. StartServers and StopServers own the single hub instance. The constants
    /// below tie the client side (room, chat manager) to the hub and to the lobby's game entry, so
    /// each value must match in both places.
    /// </summary>
    public static class LobbyMiniGame
    {
        /// <summary>The mini game's id in the game list; the client also uses it as the game's hub app id.</summary>
        public const string GameId = "900001";
        /// <summary>
        /// Asset name the bundle hook reacts to; the same value goes into the lobby entry's
        /// "prefab" extra in StartServers, so both must stay equal.
        /// </summary>
        public const string PrefabName = "MiniGameTaiXiu";
        /// <summary>
        /// Shared by the chat manager (chatAppId) and the hub (ChatAppId); a mismatch means the
        /// client joins a chat app the hub does not serve.
        /// </summary>
        public const string ChatAppId = "taixiuchat";
        /// <summary>
        /// The only chat room the hub is given, and the room id the chat manager joins.
        /// </summary>
        public const string ChatRoom = "taixiu";

        /// <summary>
        /// Set by StartServers and cleared by StopServers; the Hub property exposes it, so it is
        /// null before the servers start and after they stop.
        /// </summary>
        static GameServer.MiniGame.MiniGameHub hub;
        /// <summary>
        /// Keeps HookBundle to a single subscription on the static Loaded event, however many times
        /// the lobby scene runs Setup.
        /// </summary>
        static bool bundleHooked;

        /// <summary>The hub this process started, or null.</summary>
        public static GameServer.MiniGame.MiniGameHub Hub { get { return hub; } }

        /// <summary>Called at the end of the lobby scene's setup with its canvas.</summary>
        public static void Setup(GameObject canvas)
        {
            // Hooked before the game list is checked, so prefab building is armed even when this
            // canvas has no usable game list.
            HookBundle();
            // A canvas without a "GameList" child or its controller gets no mini-game menu; the
            // method returns before creating anything.
            Transform listPanel = canvas.transform.Find("GameList");
            LobbyMobileGameListPanelController gameList = listPanel == null ? null : listPanel.GetComponent<LobbyMobileGameListPanelController>();
            if (gameList == null) return;

            GameObject holder = Child(canvas, "MiniGameMenu");
            GameObject templates = Child(holder, "Templates");
            // The holder for prefab templates is deactivated so the thumbnail template under it
            // never shows or runs as a live tile.
            templates.SetActive(false);

            GameObject list = Child(holder, "MiniGameList");
            RadialMenuController menu = list.AddComponent<RadialMenuController>();
            MiniGameListController listController = list.AddComponent<MiniGameListController>();
            // The list controller drives the radial menu added just above on the same object.
            Set(listController, "miniGameMenu", menu);
            // The list clones this inactive tile once per mini-game entry.
            Set(listController, "thumbnailPrefab", Thumbnail(templates));
            // The menu's button sits in the list, so it hides with it when the lobby offers no mini game.
            Button btnMenu = TextButton(list, "BtnMiniGameMenu", "Mini Games");
            // Each click opens or closes the radial menu.
            btnMenu.onClick.AddListener(menu.Toggle);
            // Gives the lobby's game list the controller it hands mini-game entries to.
            Set(gameList, "mMiniGameParentIdentifier", listController);

            // The game tile's game-mode thumbnail: its animation and one timer line per timed mode.
            GameObject tilePrefab = Get(gameList, "gameRoomButton") as GameObject;
            // Each lookup falls back to null, so a missing tile prefab, GameRoom or game-mode
            // handler skips the game-mode setup without an exception.
            GameRoom tile = tilePrefab == null ? null : tilePrefab.GetComponent<GameRoom>();
            GameModePrefabGameRoomHandler gameMode = tile == null ? null : Get(tile, "prefabGameMode") as GameModePrefabGameRoomHandler;
            if (gameMode != null) GameModeThumbnail(gameMode);
        }

        /// <summary>
        /// The timed game modes a tile can carry (1 high RTP, 2 special wild): the mode's animation over the thumbnail,
        /// and its timer line (days left, then hours:minutes:seconds), shown for the tile's mode.
        /// </summary>
        static void GameModeThumbnail(GameModePrefabGameRoomHandler gameMode)
        {
            GameObject go = gameMode.gameObject;
            // Mode keys by index: 0 is high_rtp and 1 is special_wild. The names and titles arrays
            // below follow the same order, so line i of every array belongs to mode i.
            gameMode.modes = new[] { "high_rtp", "special_wild" };
            GameObject anim = Child(go, "GameModeAnimation");
            // The animation component goes on its own child, and the helper is added next to it on
            // that object.
            Set(gameMode, "dbObject", anim.AddComponent<DragonBones.UnityArmatureComponent>());
            anim.AddComponent<ValbeTia.SlotMachine.UnityUI.Utils.DragonBoneUACHelper>();
            Set(gameMode, "rtDBThumbnail", Child(anim, "Thumbnail").GetComponent<RectTransform>());
            string[] names = { "HighRtp", "SpecialWild" };
            string[] titles = { "High RTP", "Special Wild" };
            // Parallel arrays, one slot per mode, filled in the loop and handed over as whole
            // arrays so index i still means the same mode everywhere.
            CanvasGroup[] lines = new CanvasGroup[names.Length];
            Text[] days = new Text[names.Length];
            Text[] hours = new Text[names.Length];
            GameObject[] dayIcons = new GameObject[names.Length];
            HorizontalLayoutGroup[] layouts = new HorizontalLayoutGroup[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                GameObject line = Child(go, names[i] + "Timer");
                lines[i] = line.AddComponent<CanvasGroup>();
                // Every timer line starts fully transparent, so no line shows until the handler
                // reveals the one for the tile's mode.
                lines[i].alpha = 0f;
                layouts[i] = line.AddComponent<HorizontalLayoutGroup>();
                Label(line, "Title", titles[i]);
                dayIcons[i] = Child(line, "DayIcon");
                dayIcons[i].AddComponent<Image>();
                // Days and time start empty and are only filled with the remaining time when a
                // mode is shown.
                days[i] = Label(line, "Days", string.Empty);
                hours[i] = Label(line, "Time", string.Empty);
            }
            Set(gameMode, "cgGameModes", lines);
            Set(gameMode, "txtDayRemaining", days);
            Set(gameMode, "txtHoursRemaining", hours);
            Set(gameMode, "imgDays", dayIcons);
            Set(gameMode, "layoutEN", layouts);
            // The same layout array is assigned to both layoutEN and layoutCN.
            Set(gameMode, "layoutCN", layouts);
            Set(gameMode, "paddingPos", new[] { 0, 0 });
            // An empty locale array: no per-language animation is set up for the modes.
            Set(gameMode, "dbGameMode", new GameModePrefabGameRoomHandler.GameModeLocale[0]);
        }

        /// <summary>A mini-game tile: its title, download ring and icons over the default thumbnail.</summary>
        static GameObject Thumbnail(GameObject templates)
        {
            GameObject tile = Child(templates, "MiniGameThumbnail");
            // 120 by 120, the same size as the dice game's button built in BuildTaiXiu, which is
            // moved into a tile.
            tile.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 120f);
            tile.AddComponent<Image>();
            tile.AddComponent<Button>();
            // The downloader gets the title, icon, progress and thumbnail references assigned
            // below.
            MiniGameRoomDownloader downloader = tile.AddComponent<MiniGameRoomDownloader>();
            GameObject title = Child(tile, "Title");
            title.AddComponent<CanvasGroup>();
            Label(title, "Text", string.Empty);
            // The title's CanvasGroup is added just above, so GetComponent finds it here.
            Set(downloader, "gameTitleContainer", title.GetComponent<CanvasGroup>());
            Set(downloader, "cancelIconContainer", Icon(tile, "CancelIcon"));
            Set(downloader, "updateIconContainer", Icon(tile, "UpdateIcon"));
            Set(downloader, "downloadIconContainer", Icon(tile, "DownloadIcon"));
            Image filler = Child(tile, "DownloadProgress").AddComponent<Image>();
            // A Filled image lets the downloader show progress by changing its fill amount.
            filler.type = Image.Type.Filled;
            Set(downloader, "imgDownloadProgressFiller", filler);
            Set(downloader, "imgDefaultThumbnail", Child(tile, "DefaultThumbnail").AddComponent<Image>());
            return tile;
        }

        // ---------------- the mini game's prefab ({downloadUrl}{roomUrl}/android_{scene}.unity3d) ----------------

        static void HookBundle()
        {
            // Setting the flag before subscribing means a second call returns at once and the
            // handler never runs twice for one load.
            if (bundleHooked) return;
            bundleHooked = true;
            BundleAssets.Loaded += (name, asset) =>
            {
                GameObject root = asset as GameObject;
                // Skips assets with another name, non-GameObject assets, and prefabs that already
                // hold a MiniGameRoom anywhere, including inactive children. A prefab loaded again
                // is therefore never built a second time.
                if (name != PrefabName || root == null || root.GetComponentInChildren<MiniGameRoom>(true) != null) return;
                BuildTaiXiu(root);
            };
        }

        /// <summary>
        /// Components added through Add during one BuildTaiXiu call. Only these get
        /// FillSerializedFields at the end; components added straight with AddComponent are not in
        /// it.
        /// </summary>
        static readonly List<Component> built = new List<Component>();

        static T Add<T>(GameObject go) where T : Component
        {
            // Creates the component as usual and records it for the placeholder pass at the end of
            // BuildTaiXiu.
            T c = go.AddComponent<T>();
            built.Add(c);
            return c;
        }

        /// <summary>
        /// The dice game popup: a canvas holding the button that goes into the tile, and the game panel with the two
        /// sides (Big, Small), the chips, the bet and clear buttons, the round, timer and result texts, the dice, the
        /// chat, and the history, statement and rules popups.
        /// </summary>
        static void BuildTaiXiu(GameObject root)
        {
            // Starts with an empty list, so a previous build cannot leave components for this
            // pass.
            built.Clear();
            // The popup outlives the lobby scene: its button goes back to its own canvas between lobby visits.
            root.AddComponent<DontDestroyOnLoad>();
            GameObject canvasGo = Child(root, "TaiXiuCanvas");
            canvasGo.AddComponent<Canvas>();

            // The panel first, so the button (the popup's last sibling) is found after it.
            GameObject panel = Child(canvasGo, "TaiXiuPanel");
            // The panel is 900 by 560. The same RectTransform is both the room's
            // targetRectTransform and the parent of every game element below.
            panel.GetComponent<RectTransform>().sizeDelta = new Vector2(900f, 560f);
            CanvasGroup panelGroup = panel.AddComponent<CanvasGroup>();
            // The panel starts invisible and lets clicks through; gamePanel at 273 hands this
            // group to the controller.
            panelGroup.alpha = 0f;
            panelGroup.interactable = false;
            panelGroup.blocksRaycasts = false;
            GameObject templates = Child(panel, "Templates");
            // Chat lines, waybill balls, transaction rows and round pages are built under this
            // inactive object, so they serve only as templates.
            templates.SetActive(false);
            // The controller lives on the panel and receives every panel reference below.
            MiniGameSicBoController game = Add<MiniGameSicBoController>(panel);

            GameObject roomGo = Child(canvasGo, "TaiXiuButton");
            // Same size as the lobby's thumbnail tile, which the button moves into.
            roomGo.GetComponent<RectTransform>().sizeDelta = new Vector2(120f, 120f);
            roomGo.AddComponent<Image>();
            Button btnRoom = roomGo.AddComponent<Button>();
            Label(roomGo, "Text", "Tai Xiu");
            BriveMex.DraggableUI drag = Add<BriveMex.DraggableUI>(roomGo);
            // The button drags itself, kept within its own canvas's rect.
            Set(drag, "draggableTarget", roomGo.GetComponent<RectTransform>());
            Set(drag, "draggableTargetParent", canvasGo.GetComponent<RectTransform>());
            MiniGameRoom room = Add<MiniGameRoom>(roomGo);
            Set(room, "controller", game);
            // The canvas the room puts its button back under between lobby visits.
            Set(room, "defaultParent", canvasGo.GetComponent<RectTransform>());
            // The same constant is the hub's TaiXiuAppId in StartServers, so room and hub agree on
            // the game id.
            Set(room, "gameId", GameId);
            Set(room, "btnShowPopup", btnRoom);
            Set(room, "targetRectTransform", panel.GetComponent<RectTransform>());

            // Buttons of the panel.
            Set(game, "btnTaiXiu", btnRoom);
            Set(game, "btnChat", TextButton(panel, "BtnChat", "Chat"));
            Set(game, "btnRoundHistory", TextButton(panel, "BtnRoundHistory", "Rounds"));
            Set(game, "btnHistory", TextButton(panel, "BtnHistory", "History"));
            Set(game, "btnInfo", TextButton(panel, "BtnInfo", "Rules"));
            Set(game, "btnStatement", TextButton(panel, "BtnTaiXiuStatement", "My Bets"));
            Set(game, "btnClose", TextButton(panel, "BtnTaiXiuClose", "Close"));

            // The two sides: each with its totals (players, all bets, my confirmed bet, my stack), its dots and effects.
            string[] side = { "Big", "Small" };
            // Index 0 is Big and 1 is Small in every array; btnTai takes Big and btnXiu takes
            // Small, so Tai is Big and Xiu is Small.
            Text[] stack = new Text[2], players = new Text[2], totals = new Text[2], mine = new Text[2];
            GameObject[] dots = new GameObject[2], wins = new GameObject[2], choose = new GameObject[2], wait = new GameObject[2];
            Button[] sideButtons = new Button[2];
            for (int i = 0; i < 2; i++)
            {
                GameObject s = Child(panel, side[i]);
                // Object names carry the side, for example "BtnBig" and "TotalBetSmall", so the
                // two sides never share a child name.
                sideButtons[i] = TextButton(s, "Btn" + side[i], side[i]);
                players[i] = Label(s, "Players" + side[i], "0");
                totals[i] = Label(s, "TotalBet" + side[i], "0");
                mine[i] = Label(s, "MyBet" + side[i], "0");
                stack[i] = Label(s, "Stack" + side[i], "0");
                dots[i] = Child(s, "Dots" + side[i]);
                wins[i] = Child(s, "Win" + side[i]);
                Label(wins[i], "Text", side[i] + " wins");
                choose[i] = Child(s, "ChooseBet" + side[i]);
                Label(choose[i], "Text", "Choose your bet");
                wait[i] = Child(s, "WaitNextRound" + side[i]);
                Label(wait[i], "Text", "Wait for the next round");
            }
            Set(game, "btnTai", sideButtons[0]);
            Set(game, "btnXiu", sideButtons[1]);
            // The per-side "Stack" labels go to currentTotalBetTxt, and "MyBet" goes to
            // totalAmountPlayerSuccessBetTxt.
            Set(game, "currentTotalBetTxt", stack);
            Set(game, "totalPplCountTxt", players);
            Set(game, "totalAmountBetTxt", totals);
            Set(game, "totalAmountPlayerSuccessBetTxt", mine);
            Set(game, "datsObject", dots);
            Set(game, "winEffectObjs", wins);
            Set(game, "chooseUrBets", choose);
            Set(game, "waitNextRound", wait);

            // The bet panel: the chips (labelled from the server's bet options), bet and clear.
            GameObject betPanel = Child(panel, "BetPanel");
            Set(game, "betPanel", betPanel.AddComponent<CanvasGroup>());
            Button[] chips = new Button[6];
            // Six default amounts, one per chip: the loop reads amounts[i] for chips[i], so the
            // two arrays must keep the same length.
            long[] amounts = { 10, 50, 100, 500, 1000, 5000 };
            // A chip's first label is its amount, for example BtnChip3 shows "500".
            for (int i = 0; i < chips.Length; i++) chips[i] = TextButton(betPanel, "BtnChip" + i, amounts[i].ToString());
            Set(game, "btnAmountBets", chips);
            Set(game, "betAmountList", amounts);
            Set(game, "btnSubmitBet", TextButton(betPanel, "BtnSubmitBet", "Bet"));
            Set(game, "btnCancelBet", TextButton(betPanel, "BtnCancelBet", "Clear"));

            // Round, timers, result, dice.
            Set(game, "roundTxt", Label(panel, "RoundText", string.Empty));
            GameObject timerBg = Child(panel, "CountdownBg");
            Set(game, "cdTimerBgObj", timerBg);
            // The countdown text is a child of its background object, which is handed over
            // separately.
            Set(game, "cdTimerTxt", Label(timerBg, "CountdownText", string.Empty));
            Set(game, "endCdTxt", Label(panel, "EndCountdownText", string.Empty));
            GameObject result = Child(panel, "Result");
            Set(game, "resultObject", result);
            Set(game, "resultTxt", Label(result, "ResultText", string.Empty));
            GameObject diceGo = Child(panel, "Dice");
            // Three dice, each with an Image for the face and an Animator for the roll.
            GameObject[] dice = new GameObject[3];
            for (int i = 0; i < dice.Length; i++)
            {
                dice[i] = Child(diceGo, "Dice" + i);
                dice[i].AddComponent<Image>();
                dice[i].AddComponent<Animator>();
            }
            Set(game, "dices", dice);
            GameObject cover = Child(panel, "DiceCover");
            cover.AddComponent<Image>();
            // The cover image and its effect animator are separate objects, each passed on its
            // own.
            Set(game, "diceCoverObj", cover);
            GameObject effect = Child(panel, "CoverEffect");
            effect.AddComponent<Animator>();
            Set(game, "coverEffectObj", effect);
            GameObject broadcast = Child(panel, "BroadcastText");
            broadcast.AddComponent<Text>();
            broadcast.AddComponent<Animator>();
            Set(game, "broadcastTxtObj", broadcast);
            GameObject waiting = Child(panel, "WaitingPanel");
            waiting.AddComponent<CanvasGroup>();
            Set(game, "waitingPanel", waiting);
            Set(game, "gamePanel", panelGroup);
            // Running counts of Big and Small results, both starting at "0".
            Set(game, "historyCountBig", Label(panel, "HistoryCountBig", "0"));
            Set(game, "historyCountSmall", Label(panel, "HistoryCountSmall", "0"));

            // Chat and popups come last, after the controller exists, because both set fields on
            // it.
            BuildChat(panel, templates, game);
            BuildPopUps(panel, templates, game);

            // Every script's other scene references (fonts, effects) get their blank placeholders now.
            foreach (Component c in built) Engine.FillSerializedFields(c);
            // Emptying the list lets the built components be collected with the prefab and not
            // held by this static list.
            built.Clear();
        }

        /// <summary>
        /// Builds the chat panel: a vertical column of lines cloned from an inactive template, an
        /// error notice, the input box and a pool. The room and app ids tie it to the hub.
        /// </summary>
        static void BuildChat(GameObject panel, GameObject templates, MiniGameSicBoController game)
        {
            GameObject chat = Child(panel, "ChatPanel");
            Set(game, "chatPanel", chat.AddComponent<CanvasGroup>());
            MiniGameChatManager chatManager = Add<MiniGameChatManager>(chat);
            GameObject lines = Child(chat, "ChatLines");
            lines.AddComponent<VerticalLayoutGroup>();
            chatManager.chatPanel = lines;
            // The line template sits under the inactive templates object. Rich text is on because
            // the manager colours names and messages.
            Text line = Label(templates, "ChatLine", string.Empty);
            line.supportRichText = true;
            chatManager.txtObj = line.gameObject;
            GameObject error = Child(chat, "ChatError");
            Label(error, "Text", "Chat is not available.");
            // Hidden at start; the manager gets it as errorPopUp.
            error.SetActive(false);
            chatManager.errorPopUp = error;
            GameObject input = Child(chat, "InputChat");
            input.AddComponent<Image>();
            InputField box = input.AddComponent<InputField>();
            // An InputField needs a text component to show typing; the label made here is that
            // component.
            box.textComponent = Label(input, "Text", string.Empty);
            chatManager.chatBox = box;
            // Gray for info lines, white for messages and yellow for player names.
            chatManager.colorInfo = Color.gray;
            chatManager.colorPlayerMsg = Color.white;
            chatManager.colorPlayerName = Color.yellow;
            Set(chatManager, "resPoolController", Add<ResourcePoolController>(Child(chat, "ChatPool")));
            // At most 30 messages.
            Set(chatManager, "maxMsgCount", 30);
            Set(chatManager, "chatRoomid", ChatRoom);
            Set(chatManager, "chatAppId", ChatAppId);
            Set(game, "chatManager", chatManager);
        }

        /// <summary>The popups over the panel: the waybill (three boards), my bets, the rules and the round history.</summary>
        static void BuildPopUps(GameObject panel, GameObject templates, MiniGameSicBoController game)
        {
            // One popup controller over four pages: waybill, transactions, rules and round
            // history. Each page is registered with it by name, and it owns the shared close, next
            // and previous buttons.
            GameObject popups = Child(panel, "TaiXiuPopUps");
            popups.AddComponent<CanvasGroup>();
            MiniGameSicBoPopUpController popUp = Add<MiniGameSicBoPopUpController>(popups);
            Set(popUp, "btnClose", TextButton(popups, "BtnPopUpClose", "Close"));
            Set(popUp, "btnNext", TextButton(popups, "BtnPopUpNext", ">"));
            Set(popUp, "btnPrev", TextButton(popups, "BtnPopUpPrev", "<"));

            // The waybill: the last results as balls (big and small), on three boards.
            GameObject history = Child(popups, "Waybill");
            Set(popUp, "goHistory", history);
            GameObject[] balls = new GameObject[2];
            for (int v = 0; v < 2; v++)
            {
                // Ball 0 is the Big template and ball 1 the Small one, both under the inactive
                // templates.
                balls[v] = Child(templates, v == 0 ? "BallBig" : "BallSmall");
                balls[v].AddComponent<Image>();
                Label(balls[v], "Text", string.Empty);
            }
            MiniGameSicBoLayoutController[] boards = new MiniGameSicBoLayoutController[3];
            for (int b = 0; b < boards.Length; b++)
            {
                GameObject board = Child(history, "Board" + b);
                boards[b] = Add<MiniGameSicBoLayoutController>(board);
                // Boards 0 and 2 use the row-then-column layout; board 1 alone uses BillByColor.
                Set(boards[b], "layOutType", b == 1 ? MiniGameSicBoLayoutController.LayoutType.BillByColor : MiniGameSicBoLayoutController.LayoutType.Standard_RowThenCol);
                // Each board has a 6 by 20 grid (120 cells) with items 30 units apart.
                Set(boards[b], "rowCount", 6);
                Set(boards[b], "colCount", 20);
                Set(boards[b], "itemDistance", 30f);
                MiniGameSicBoLayoutController.ItemVariantProperties[] variants = new MiniGameSicBoLayoutController.ItemVariantProperties[2];
                for (int v = 0; v < 2; v++)
                {
                    variants[v] = new MiniGameSicBoLayoutController.ItemVariantProperties();
                    // Variant ids are 1 for the Big ball and 2 for the Small ball (v + 1), so
                    // results map to ids starting at 1, not 0.
                    variants[v].itemVariantId = v + 1;
                    variants[v].prefab = balls[v];
                }
                Set(boards[b], "itemVariantPropertieses", variants);
                Set(boards[b], "highLightLastItem", true);
                // Every board gets its own pool, so the boards never share ball instances.
                Set(boards[b], "poolControl", Add<ResourcePoolController>(Child(board, "Pool")));
            }
            // All three boards go to the controller as one array in index order.
            Set(game, "historyResults", boards);

            // My bets: one row per bet.
            GameObject statement = Child(popups, "Transactions");
            statement.AddComponent<CanvasGroup>();
            MGSicBoTransactionLogController log = Add<MGSicBoTransactionLogController>(statement);
            // One row template under the inactive templates. The log clones it through its pool
            // into the "Rows" column.
            GameObject rowGo = Child(templates, "TransactionRow");
            MGSicBoTransactionLogItem row = Add<MGSicBoTransactionLogItem>(rowGo);
            Child(rowGo, "Divider").AddComponent<Image>();
            Set(row, "roundIDTxt", Label(rowGo, "Round", string.Empty));
            Set(row, "dateTimeTxt", Label(rowGo, "Time", string.Empty));
            Set(row, "betTypeTxt", Label(rowGo, "Side", string.Empty));
            Set(row, "resultDicesIDTxt", Label(rowGo, "Dice", string.Empty));
            Set(row, "amountBetTxt", Label(rowGo, "Bet", string.Empty));
            Set(row, "returnAmountTxt", Label(rowGo, "Refund", string.Empty));
            // Columns per bet: round, time, side, dice, bet, refund and net.
            Set(row, "netCashReceivedTxt", Label(rowGo, "Net", string.Empty));
            Set(log, "logItem", row);
            GameObject rows = Child(statement, "Rows");
            rows.AddComponent<VerticalLayoutGroup>();
            Set(log, "parentLogItemObj", rows);
            Set(log, "poolControl", Add<ResourcePoolController>(Child(statement, "Pool")));
            Set(game, "transactionLogController", log);
            Set(popUp, "goTransaction", statement);

            GameObject rules = Child(popups, "Rules");
            // The ranges cover every sum of three dice (3 to 18): Small is 3-10 and Big is 11-18.
            Label(rules, "Text", "Bet on Big (11-18) or Small (3-10) before the timer ends. Three dice decide; a win pays 1:1.");
            Set(popUp, "goInstruction", rules);

            // The round history: one page per round, with who bet on each side.
            GameObject rounds = Child(popups, "RoundHistory");
            rounds.AddComponent<CanvasGroup>();
            MiniGameSicBoRoundHistoryController roundHistory = Add<MiniGameSicBoRoundHistoryController>(rounds);
            GameObject pages = Child(rounds, "Pages");
            // The ScrollRect gets its own object as viewport and a "Content" child as content; the
            // snap component added below works on this scroll.
            ScrollRect pageScroll = pages.AddComponent<ScrollRect>();
            pageScroll.content = Child(pages, "Content").GetComponent<RectTransform>();
            pageScroll.viewport = pages.GetComponent<RectTransform>();
            Set(roundHistory, "scrollSnap", pages.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>());
            Set(roundHistory, "btnClose", TextButton(rounds, "BtnRoundHistoryClose", "Close"));
            // The page template comes from RoundPage and is cloned per round.
            Set(roundHistory, "pagePrefab", RoundPage(templates));
            Set(popUp, "goRoundHistory", rounds);
        }

        /// <summary>
        /// Builds the round-history page template: round and result texts, three die faces, and one
        /// looping list per side. Both lists clone the same player-row template.
        /// </summary>
        static GameObject RoundPage(GameObject templates)
        {
            GameObject page = Child(templates, "RoundPage");
            MiniGameSicBoRoundHistoryPage p = Add<MiniGameSicBoRoundHistoryPage>(page);
            // "#{0}" is a format placeholder for the round number.
            Set(p, "txtRound", Label(page, "Round", "#{0}"));
            Set(p, "txtResult", Label(page, "Result", string.Empty));
            Image[] faces = new Image[3];
            for (int i = 0; i < faces.Length; i++) faces[i] = Child(page, "Die" + i).AddComponent<Image>();
            Set(p, "imgResult", faces);
            // Six blank 32 by 32 sprites named "dice1" to "dice6", one per die face, pivoted at
            // the centre.
            Sprite[] sprites = new Sprite[6];
            for (int i = 0; i < sprites.Length; i++)
            {
                Texture2D texture = new Texture2D(32, 32);
                sprites[i] = Sprite.Create(texture, new Rect(0f, 0f, 32f, 32f), new Vector2(0.5f, 0.5f));
                sprites[i].name = "dice" + (i + 1);
            }
            Set(p, "diceFaces", sprites);
            GameObject cell = Child(templates, "RoundPlayer");
            MiniGameSicBoRoundHistoryItem item = Add<MiniGameSicBoRoundHistoryItem>(cell);
            Set(item, "txtDateTime", Label(cell, "Time", string.Empty));
            Set(item, "txtName", Label(cell, "Name", string.Empty));
            Set(item, "txtBetAmount", Label(cell, "Bet", string.Empty));
            Set(item, "txtRefundAmount", Label(cell, "Refund", string.Empty));
            // s = 0 builds BigPlayers and s = 1 builds SmallPlayers. Each gets a data-type tag for
            // its side and its own scroll, and both clone the cell built above.
            for (int s = 0; s < 2; s++)
            {
                GameObject list = Child(page, s == 0 ? "BigPlayers" : "SmallPlayers");
                Set(list.AddComponent<BriveMex.MiniGames.Sicbo.MiniGameSicBoRoundHistoryDataType>(), "dataType", s == 0 ? BriveMex.MiniGames.Sicbo.MiniGameSicBoRoundHistoryDataType.DataType.Big : BriveMex.MiniGames.Sicbo.MiniGameSicBoRoundHistoryDataType.DataType.Small);
                LoopVerticalScrollRect scroll = list.AddComponent<LoopVerticalScrollRect>();
                scroll.content = Child(list, "Content").GetComponent<RectTransform>();
                // Each list clones the same row template, which is under the inactive templates
                // object.
                scroll.prefabSource.prefab = cell;
                Set(p, s == 0 ? "scrollRectBig" : "scrollRectSmall", scroll);
            }
            return page;
        }

        // ---------------- servers ----------------

        public static void StartServers(GameServer.LobbyService lobby)
        {
            // With no lobby, no hub is created and Hub stays null.
            if (lobby == null) return;
            // The hub accepts a token only if the lobby finds an account for it.
            hub = new GameServer.MiniGame.MiniGameHub(token => lobby.AccountOfToken(token) != null);
            // The client joins the dice game under its game id, as the hub's app id.
            hub.TaiXiuAppId = GameId;
            hub.ChatAppId = ChatAppId;
            hub.ChatRooms = new[] { ChatRoom };
            // Start returns the hub's URL. The lobby and the game entry below both receive it, so
            // clients reach the hub through the lobby.
            string url = hub.Start();
            Console.WriteLine("[server] mini-game hub stand-in at " + url);
            // Runs before the dice game is added; in any case its Category 5 entry never matches
            // the slot search.
            ListGameMode(lobby);
            lobby.MiniGameHubUrl = url;
            lobby.MiniGameHubName = hub.HubName;
            // The lambda and BalanceOf capture this local, not the static field. After StopServers
            // clears hub, they still refer to the stopped instance.
            GameServer.MiniGame.MiniGameHub server = hub;
            lobby.AddGame(new GameServer.LobbyGame
            {
                Id = GameId,
                Title = "Tai Xiu",
                Scene = "minigame_taixiu",
                Category = 5,
                Special = "MiniGame",
                Extra = new System.Text.Json.Nodes.JsonObject { ["prefab"] = PrefabName },
                Url = url,
                OnGameLogin = (token, playerId, balance) =>
                {
                    // Matches the account by player id; if none is found, the player id is also
                    // used as the display name.
                    GameServer.LobbyService.Account account = lobby.Accounts.Find(a => a.PlayerId == playerId);
                    server.AcceptTicket(token, playerId, account == null ? playerId : account.DisplayName, balance);
                },
                BalanceOf = server.BalanceOf,
            });
        }

        /// <summary>
        /// A timed game mode on the first slot game the lobby lists: high RTP ("mode" 1), for the next two days and three
        /// hours from the start of the servers.
        /// </summary>
        static void ListGameMode(GameServer.LobbyService lobby)
        {
            // Picks the first game with Category 0, no Special tag, a scene, not web, and no
            // "mode" yet; a missing Extra counts as no mode. If none matches, no game mode is set.
            GameServer.LobbyGame slot = lobby.Games.Find(g => g.Category == 0 && g.Special == null && g.Scene != null && !g.IsWeb && (g.Extra == null || g.Extra["mode"] == null));
            if (slot == null) return;
            if (slot.Extra == null) slot.Extra = new System.Text.Json.Nodes.JsonObject();
            // Two days and three hours is 183600 seconds. Starting at Unix second 1000, end is
            // 184600 and the value written is "1|184600".
            long end = DateTimeOffset.UtcNow.AddDays(2).AddHours(3).ToUnixTimeSeconds();
            // The mode string is the mode number, a bar, then the end time in Unix seconds.
            slot.Extra["mode"] = "1|" + end;
        }

        public static void StopServers()
        {
            // Stops the hub before forgetting it. Calling this twice, or before StartServers, only
            // clears a field that is already null.
            if (hub != null) hub.Stop();
            hub = null;
        }

        // ---------------- helpers ----------------

        static CanvasGroup Icon(GameObject parent, string name)
        {
            // Each icon starts transparent, so the downloader decides which one shows.
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            return group;
        }
    }
}
