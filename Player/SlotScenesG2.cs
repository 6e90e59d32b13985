// The Player's G2/G1 slot scenes: what the scene of a room holds (root objects, components, the inspector values a job
// needs). The rooms talk to the slot server stand-in that SlotScenes starts.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.SceneKit;

namespace Player
{
    public static class SlotScenesG2
    {
        public const int Room5000Index = 101;
        public const string Room5000Scene = "SlotRoom5000";
        public const string Room5000Title = "Buffalo";

        public const int Room01Index = 102;
        public const string Room01Scene = "SlotRoom01";
        public const string Room01Title = "Wild Turkey";

        // The other servers' rooms take 150 and up (the G3 rooms count up from 100).
        public const int Room100Index = 150;
        public const string Room100Scene = "SlotRoom100";
        public const string Room100Title = "Santa Surprise";

        public const int Room201Index = 151;
        public const string Room201Scene = "SlotRoom201";
        public const string Room201Title = "Lucky Angler";

        public const int Room3000Index = 152;
        public const string Room3000Scene = "SlotRoom3000";
        public const string Room3000Title = "Fu Man";

        public const int Room300Index = 153;
        public const string Room300Scene = "SlotRoom300";
        public const string Room300Title = "Go Banana";

        public const int Room06Index = 154;
        public const string Room06Scene = "SlotRoom06";
        public const string Room06Title = "Trolls";

        const string G2 = "ValbeTia.SlotMachine.";

        public static void Register()
        {
            Engine.RegisterScene(Room5000Index, Room5000Scene, SetupRoom5000);
            Engine.RegisterScene(Room01Index, Room01Scene, SetupRoom01);
            Engine.RegisterScene(Room100Index, Room100Scene, () => SetupG1Room(Room100Scene, "SlotRoom100SantaSurprise", "100"));
            Engine.RegisterScene(Room201Index, Room201Scene, () => SetupG1Room(Room201Scene, "SlotRoom201LuckyAngler", "201"));
            Engine.RegisterScene(Room3000Index, Room3000Scene, SetupRoom3000);
            Engine.RegisterScene(Room300Index, Room300Scene, () => SetupG1Room(Room300Scene, "SlotRoom300GoBanana", "300"));
            Engine.RegisterScene(Room06Index, Room06Scene, SetupRoom06);
        }

        /// <summary>
        /// Tells the slot server stand-in the layout of each room (reels, rows, the room's own pay lines and line bets,
        /// G2 rows top first and lines from 0) and lists the rooms in the lobby.
        /// </summary>
        public static void StartServers(GameServer.LobbyService lobby)
        {
            GameServer.Slot.SlotServer server = SlotScenes.SlotServer;
            if (server == null)
            {
                return;
            }
            AddRoom(server, lobby, "5000", Room5000Title, Room5000Scene, G2 + "SlotRoom5000Buffalo", 5);
            AddRoom(server, lobby, "3000", Room3000Title, Room3000Scene, G2 + "SlotRoom3000FuMan", 5);
            // Room 01 (Banana server) has no free spin, bonus or jackpot game of its own: its reels pay lines only.
            // The fruit rooms of the Banana, Coconut, Dragon and Egghead servers: their reels pay lines only here.
            foreach (GameServer.Slot.SlotRoomSpec fruit in new[]
            {
                AddRoom(server, lobby, "01", Room01Title, Room01Scene, G2 + "SlotRoom01WildTurkey", 0),
                AddRoom(server, lobby, "100", Room100Title, Room100Scene, G2 + "SlotRoom100SantaSurprise", 0),
                AddRoom(server, lobby, "201", Room201Title, Room201Scene, G2 + "SlotRoom201LuckyAngler", 0),
                AddRoom(server, lobby, "300", Room300Title, Room300Scene, G2 + "SlotRoom300GoBanana", 0),
            })
            {
                if (fruit != null)
                {
                    fruit.ScatterId = 0;
                    fruit.BonusId = 0;
                }
            }
            // Room 06 (Banana server): three bonus symbols (id 3) anywhere open its rune pick game, which pays the bonus.
            GameServer.Slot.SlotRoomSpec room06 = T("SM_Room06BonusManager") == null ? null
                : AddRoom(server, lobby, "06", Room06Title, Room06Scene, G2 + "SlotRoom06Trolls", 0);
            if (room06 != null)
            {
                room06.ScatterId = 0;
            }
        }

        /// <summary>
        /// The protocol version ("N.0.0") of the game server a room's base class stands for (SlotMachineBanana,
        /// SlotMachineP051...), from the game's connection book.
        /// </summary>
        static string ServerVersion(Type roomType)
        {
            Type bookType = T(G2 + "ConnectionBook");
            System.Collections.IDictionary versions = (System.Collections.IDictionary)Get(Activator.CreateInstance(bookType), "protocolVersion");
            for (Type t = roomType; t != null; t = t.BaseType)
            {
                foreach (object server in versions.Keys)
                {
                    if (t.Name == "SlotMachine" + server)
                    {
                        return (string)versions[server];
                    }
                }
            }
            return null;
        }

        static GameServer.Slot.SlotRoomSpec AddRoom(GameServer.Slot.SlotServer server, GameServer.LobbyService lobby, string slotId, string title, string scene, string roomType, int jackpotId)
        {
            Type type = T(roomType);
            if (type == null)
            {
                return null;
            }
            // The room's layout methods read no scene state: they are asked on an object that is not in any scene.
            object room = RuntimeHelpers.GetUninitializedObject(type);
            int rows = (int)type.GetMethod("Rows").Invoke(room, null);
            int cols = (int)type.GetMethod("Cols").Invoke(room, null);
            int[][] lines = (int[][])type.GetMethod("LineDefinition").Invoke(room, null);
            int[] bets = (int[])type.GetMethod("LineBetValues").Invoke(room, null);
            GameServer.Slot.SlotRoomSpec spec = server.AddG2Room(slotId, cols, rows, lines, Array.ConvertAll(bets, b => (long)b), jackpotId);
            lobby?.AddGame(new GameServer.LobbyGame
            {
                Id = slotId,
                Title = title,
                Scene = scene,
                Category = 0,
                Url = server.G2ServiceUrl(ServerVersion(type)),
                OnGameLogin = (token, playerId, balance) => server.AcceptTicket(token, playerId, balance),
                BalanceOf = playerId =>
                {
                    double b = server.BalanceOf(playerId);
                    return b < 0 ? (double?)null : b;
                },
            });
            return spec;
        }

        // ---------------- scene 101: G2 room 5000 (SlotRoom5000Buffalo, server P051) ----------------
        static void SetupRoom5000()
        {
            if (!Available(Room5000Scene, G2 + "SlotRoom5000Buffalo", G2 + "Room5000SpinManager", G2 + "Room5000ReelManager",
                G2 + "Room5000SymbolManager", G2 + "Room5000LineManager", G2 + "Controller.Room5000PlayControllerManager",
                G2 + "Sound.Room5000AudioManager", G2 + "Controller.FreeSpinControllerV4"))
            {
                return;
            }
            SlotScenes.PointAtSlotServer();
            MainCamera();
            GameObject root = new GameObject("SlotRoom5000Buffalo");
            Component room = root.AddComponent(T(G2 + "SlotRoom5000Buffalo"));
            Set(room, "gameId", "5000");
            Set(room, "protocolVersion", "51.0.0");
            Component spinManager = root.AddComponent(T(G2 + "Room5000SpinManager"));
            Set(room, "spinManager", spinManager);
            GameObject[] climax = new GameObject[6];
            for (int i = 0; i < climax.Length; i++)
            {
                climax[i] = Child(root, "ReelClimax" + (i + 1));
            }
            Set(room, "reelClimaxFrame", climax);
            Set(spinManager, "slotReelsObject", Reels(root, 6, 4, T(G2 + "Room5000ReelManager"), T(G2 + "Room5000SymbolManager")));
            Lines(root.AddComponent(T(G2 + "Room5000LineManager")), 50, 6, 4);
            Child(root, "Shake").AddComponent(T(G2 + "ShakeEffect"));
            Set(room, "audioManager", Audio(Child(root, "Audio").AddComponent(T(G2 + "Sound.Room5000AudioManager")), 6));
            Component playBar = PlayBar(Child(root, "PlayController"), T(G2 + "Controller.Room5000PlayControllerManager"));
            Set(room, "playController", playBar);
            BetButtons(Child(playBar.gameObject, "Bet"));
            Set(room, "freeSpinPlayController", FreeSpinBar(Child(root, "FreeSpinController"), T(G2 + "Controller.FreeSpinControllerV4")));
            PayTable(TopBar(root), "5000", 6);
            ErrorDialog();
            PopUps(Child(root, "PopUp").AddComponent(T(G2 + "PopUpManagerV2")));
            GameObject bigWin = Child(root, "BigWin");
            Component bigWinView = bigWin.AddComponent(T(G2 + "CustomBigWin.CustomBigWinV2"));
            Give(bigWinView, "textBigWinAmount", typeof(tk2dTextMesh));
            Give(bigWinView, "bigWinContinueBtn", typeof(tk2dUIItem), typeof(tk2dSprite));
            Set(room, "bigWinContent", bigWin);
            Child(root, "Help").AddComponent(T(G2 + "HelpManagerV3"));
            Set(room, "jackpotGame", JackpotGame(Child(root, "JackpotGame"), T(G2 + "Game.Room5000FlipThreeJackpotGame"), 12));
        }

        // ---------------- scene 152: G2 room 3000 (SlotRoom3000FuMan, server P031) ----------------
        static void SetupRoom3000()
        {
            if (!Available(Room3000Scene, G2 + "SlotRoom3000FuMan", G2 + "Room3000SpinManager", G2 + "Room3000ReelManager",
                G2 + "Slot3000SymbolManager", G2 + "Room3000LineManager", G2 + "Controller.Room3000PlayController",
                G2 + "Sound.Room3000AudioManager", G2 + "SM_FreeSpinControllerManagerV3", G2 + "Game.Room3000PopUp",
                G2 + "Game.Room3000HelpManager", G2 + "Game.Room3000FlipThreeJackpotGame"))
            {
                return;
            }
            SlotScenes.PointAtSlotServer();
            MainCamera();
            GameObject root = new GameObject("SlotRoom3000FuMan");
            Component room = root.AddComponent(T(G2 + "SlotRoom3000FuMan"));
            Set(room, "gameId", "3000");
            Component spinManager = root.AddComponent(T(G2 + "Room3000SpinManager"));
            Set(room, "spinManager", spinManager);
            GameObject[] climax = new GameObject[6];
            for (int i = 0; i < climax.Length; i++)
            {
                climax[i] = Child(root, "ReelClimax" + (i + 1));
            }
            Set(room, "reelClimaxFrame", climax);
            Set(spinManager, "slotReelsObject", Reels(root, 6, 4, T(G2 + "Room3000ReelManager"), T(G2 + "Slot3000SymbolManager"), "frame"));
            Lines(root.AddComponent(T(G2 + "Room3000LineManager")), 50, 6, 4);
            Set(room, "audioManager", Audio(Child(root, "Audio").AddComponent(T(G2 + "Sound.Room3000AudioManager")), 6));
            Component playBar = PlayBar(Child(root, "PlayController"), T(G2 + "Controller.Room3000PlayController"));
            Set(room, "playController", playBar);
            BetButtons(Child(playBar.gameObject, "Bet"));
            Set(room, "freeSpinPlayController", FreeSpinBar(Child(root, "FreeSpinController"), T(G2 + "SM_FreeSpinControllerManagerV3")));
            // The help's titles take the room's language when it wakes: texts on EasyFont meshes, title images on tk2d sprites.
            Help(root, TopBar(root), T(G2 + "Game.Room3000HelpManager"), 8, help =>
            {
                foreach (string text in new[] { "titleWild", "titleGamingTerm", "titlePaytableWild", "titlePaytableWildDescription", "titleExpandable",
                    "descriptionExpandable", "titlePaytableFreeSpins", "retriggerDescription", "titleJackpot", "titleJackpotDescription", "titleJackpotGame",
                    "titleJackpotGameDescription", "titleTermAndCondition", "titlePaytableJackpotTitle", "titlePaytableJackpotDescription",
                    "titlePaytableTotalBet", "titlePaytableGrand", "titlePaytableMajor", "titlePaytableMinor", "titlePaytableMini" })
                {
                    Give(help, text, typeof(EasyFontTextMesh));
                }
                Set(help, "scatterDescription", new[] { Child(help.gameObject, "scatterDescription1"), Child(help.gameObject, "scatterDescription2") });
                foreach (GameObject go in (GameObject[])Get(help, "scatterDescription")) go.AddComponent<EasyFontTextMesh>();
                foreach (string image in new[] { "titleWildTextImg", "titleBonusImg", "titleFreeSpinTextImg", "titleScatterTextImg", "titleJackpotTextImg",
                    "titleJackpotGameTextImg", "titleGamingTermsTextImg", "titleProgresiveTextImg", "bonusGame", "titleExpandingWildTextImg" })
                {
                    Give(help, image, typeof(tk2dSprite));
                }
                ((GameObject)Get(help, "closeButton")).AddComponent<tk2dSprite>();
            });
            ErrorDialog();
            PopUps3000(Child(root, "PopUp"));
            GameObject bigWin = Child(root, "BigWin");
            Component bigWinView = bigWin.AddComponent(T(G2 + "CustomBigWin.CustomBigWinV2"));
            Give(bigWinView, "textBigWinAmount", typeof(tk2dTextMesh));
            Give(bigWinView, "bigWinContinueBtn", typeof(tk2dUIItem), typeof(tk2dSprite));
            Set(room, "bigWinContent", bigWin);
            Set(room, "jackpotGame", JackpotGame(Child(root, "JackpotGame"), T(G2 + "Game.Room3000FlipThreeJackpotGame"), 12));
        }

        /// <summary>
        /// The help panel (a HelpManagerV1): it waits above the reels and slides in when the top bar's help button
        /// (its click wired to Show(true) in the scene) is pressed; its next, previous and close buttons turn the pages,
        /// the first page showing. A feature opens it at its own page.
        /// </summary>
        static void Help(GameObject root, Component topBar, Type helpType, int pages, Action<Component> content = null)
        {
            GameObject holder = Child(root, "Help");
            holder.transform.localPosition = new Vector3(0f, 3.5f, 0f);
            holder.SetActive(false);
            Component help = holder.AddComponent(helpType);
            GameObject[] pageObjects = new GameObject[pages];
            for (int i = 0; i < pages; i++)
            {
                pageObjects[i] = Child(holder, "page" + (i + 1));
                pageObjects[i].SetActive(i == 0);
            }
            Set(help, "pages", pageObjects);
            foreach (string button in new[] { "nextButton", "previousButton", "closeButton" })
            {
                Give(help, button, typeof(Button));
            }
            if (content != null) content(help);
            holder.SetActive(true);
            System.Reflection.MethodInfo show = helpType.GetMethod("Show", new[] { typeof(bool) });
            Give(topBar, "helpButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => show.Invoke(help, new object[] { true }));
        }

        /// <summary>
        /// Room 3000's pop-ups (Room3000PopUp): a background, and the free spin board that slides in from the side
        /// (its frame two levels above the board) with its titles, win amount and continue and collect buttons.
        /// </summary>
        static void PopUps3000(GameObject holder)
        {
            GameObject frame = Child(holder, "freeSpinPopUp");
            GameObject board = Child(Child(frame, "Frame"), "popOutObject");
            GameObject background = Child(holder, "popUpBackground");
            background.AddComponent<SpriteRenderer>();
            GameObject bonus = Child(holder, "bonusPopUp");
            // The manager wakes up with the scene's references in place.
            holder.SetActive(false);
            Component popUps = holder.AddComponent(T(G2 + "Game.Room3000PopUp"));
            Set(popUps, "freeSpinPopUp", frame);
            Set(popUps, "popOutObject", board);
            Set(popUps, "popUpBackground", background);
            Set(popUps, "bonusPopUp", bonus);
            Set(popUps, "popUpFreeSpinButton", Tk2dButton(board, "ContinueButton"));
            Set(popUps, "popUpCollectBtn", Tk2dButton(board, "CollectButton"));
            Set(popUps, "popUpBonusButton", Tk2dButton(bonus, "ContinueButton"));
            foreach (string title in new[] { "youWinGO", "freeSpinGO", "congratzGO" })
            {
                GameObject go = Child(board, title);
                go.AddComponent<tk2dSprite>();
                Set(popUps, title, go);
            }
            Set(popUps, "cloudListEnter", Child(board, "cloudListEnter"));
            Set(popUps, "cloudListExit", Child(board, "cloudListExit"));
            Set(popUps, "freeSpinWinAmount", Child(board, "freeSpinWinAmount").AddComponent<tk2dTextMesh>());
            Set(popUps, "titleFreeSpinNumber", Child(board, "titleFreeSpinNumber").AddComponent<tk2dTextMesh>());
            Set(popUps, "titleFreeSpinCount", Child(board, "titleFreeSpinCount").AddComponent<EasyFontTextMesh>());
            GameObject bonusText = Child(bonus, "textBonus");
            bonusText.AddComponent<tk2dTextMesh>();
            Set(popUps, "textBonus", bonusText);
            Set(popUps, "englishObject", Child(holder, "englishObject"));
            Set(popUps, "chineseObject", Child(holder, "chineseObject"));
            holder.SetActive(true);
        }

        /// <summary>
        /// The line bet buttons (SM_BetManager): add and remove (tk2d buttons) and the line bet text; the machine's line
        /// bets come to it once the machine is ready.
        /// </summary>
        static void BetButtons(GameObject holder)
        {
            holder.SetActive(false);
            Component bet = holder.AddComponent(T("SM_BetManager"));
            Set(bet, "slotMachineAddBetButton", Tk2dButton(holder, "AddBetButton"));
            Set(bet, "slotMachineRemoveBetButton", Tk2dButton(holder, "RemoveBetButton"));
            Give(bet, "textBet", typeof(EasyFontTextMesh));
            holder.SetActive(true);
        }

        /// <summary>
        /// The error dialog (ErrorMessageManager, kept across scenes) that the machine looks up on a server error: its
        /// message, a confirm and cancel pair and a single confirm button (each with its label), over a background; the
        /// dialog waits hidden. Showing it hides the loading indicator (its prefab set up as room 06 has it).
        /// </summary>
        static void ErrorDialog()
        {
            LoadingIndicatorPrefab();
            GameObject holder = new GameObject("ErrorMessage");
            holder.SetActive(false);
            Component manager = holder.AddComponent(T("ErrorMessageManager"));
            GameObject dialog = Child(holder, "errorObject");
            dialog.SetActive(false);
            GameObject background = Child(dialog, "transparentBackground");
            background.AddComponent<SpriteRenderer>();
            GameObject content = Child(dialog, "content");
            Set(manager, "errorObject", dialog);
            Set(manager, "transparentBackground", background);
            Set(manager, "content", content);
            GameObject text = Child(content, "text");
            text.AddComponent<EasyFontTextMesh>();
            Set(manager, "text", text);
            foreach (string button in new[] { "button1", "button2", "button3" })
            {
                GameObject go = Tk2dButton(content, button);
                Child(go, "Label").AddComponent<EasyFontTextMesh>();
                Set(manager, button, go);
            }
            holder.SetActive(true);
        }

        static GameObject Tk2dButton(GameObject parent, string name)
        {
            GameObject button = Child(parent, name);
            button.AddComponent<tk2dUIItem>();
            button.AddComponent<tk2dSprite>();
            return button;
        }

        // ---------------- scene 102: G1 room 01 (SlotRoom01WildTurkey, Banana server) ----------------
        static void SetupRoom01()
        {
            SetupG1Room(Room01Scene, "SlotRoom01WildTurkey", "01");
        }

        /// <summary>
        /// A G1 fruit room (scenes 102, 150, 151, 153: rooms 01 Banana, 100 Coconut, 201 Dragon, 300 Egghead): 5 reels of 3 rows, a pay
        /// line per row, the reel spin manager, the audio manager, the free-spin panel, the play bar with its bet buttons, the
        /// top bar with its help pages and the error dialog.
        /// </summary>
        static Component SetupG1Room(string scene, string roomClass, string gameId, string spinManagerClass = G2 + "ReelSpinManager")
        {
            if (!Available(scene, G2 + roomClass, spinManagerClass, G2 + "ReelManagerV2", G2 + "SymbolManager",
                G2 + "LineManagerV2", "SM_PlayControllerManager"))
            {
                return null;
            }
            SlotScenes.PointAtSlotServer();
            MainCamera();
            GameObject root = new GameObject(roomClass);
            Component room = root.AddComponent(T(G2 + roomClass));
            Set(room, "gameId", gameId);
            Component spinManager = root.AddComponent(T(spinManagerClass));
            Set(room, "spinManager", spinManager);
            Set(spinManager, "slotReelsObject", Reels(root, 5, 3, T(G2 + "ReelManagerV2"), T(G2 + "SymbolManager")));
            Component lines = root.AddComponent(T(G2 + "LineManagerV2"));
            Lines(lines, 3, 5, 3);
            // The win amount text on each row (top to bottom).
            object payout = Get(lines, "payout") ?? New(G2 + "LineManagerV2+PayoutInfo");
            GameObject[] payoutTexts = new GameObject[3];
            for (int r = 0; r < payoutTexts.Length; r++)
            {
                payoutTexts[r] = Child(lines.gameObject, "payout" + r);
                payoutTexts[r].AddComponent<EasyFontTextMesh>();
            }
            Set(payout, "textPayout", payoutTexts);
            Set(lines, "payout", payout);
            // The room's audio manager and free-spin panel, as the machine reads them (the fruit rooms' reels pay lines only).
            Set(room, "audioManager", Audio(Child(root, "GameAudio").AddComponent(T(G2 + "Sound.GameAudioManager")), 5));
            Set(room, "freeSpinPlayController", FreeSpinBar(Child(root, "FreeSpinController"), T(G2 + "SM_FreeSpinControllerManager")));
            Component playBar = PlayBar(Child(root, "PlayController"), T("SM_PlayControllerManager"));
            Set(room, "playController", playBar);
            BetButtons(Child(playBar.gameObject, "Bet"));
            Help(root, TopBar(root), T(G2 + "HelpManagerV1"), 3);
            ErrorDialog();
            return spinManager;
        }

        // ---------------- scene 154: G1 room 06 (SlotRoom06Trolls, Banana server) with its rune pick bonus game ----------------
        static void SetupRoom06()
        {
            if (!Available(Room06Scene, "SM_Room06BonusManager", "SM_ReelSpinManager", "SM_AudioManager", "SM_JackpotManager"))
            {
                return;
            }
            Component spinManager = SetupG1Room(Room06Scene, "SlotRoom06Trolls", "06", "SM_ReelSpinManager");
            if (spinManager == null)
            {
                return;
            }
            GameObject root = spinManager.gameObject;
            LoadingIndicatorPrefab();
            Child(root, "Audio").AddComponent(T("SM_AudioManager"));
            Child(root, "Jackpot").AddComponent(T("SM_JackpotManager"));
            Set(spinManager, "bonusGame", RunePick(Child(root, "BonusGame"), 5));
        }

        /// <summary>The loading indicator prefab (Resources "LoadingIndicatorManager", that the bonus game hides) with what it holds.</summary>
        static void LoadingIndicatorPrefab()
        {
            GameObject prefab = Resources.Load<GameObject>("LoadingIndicatorManager");
            if (prefab.GetComponent<LoadingIndicatorManager>() == null)
            {
                LoadingIndicatorManager manager = prefab.AddComponent<LoadingIndicatorManager>();
                GameObject title = Child(prefab, "title");
                title.AddComponent<Text>();
                manager.title = title;
                Engine.FillSerializedFields(manager);
            }
        }

        /// <summary>
        /// Room 06's bonus game (SM_Room06BonusManager): its board, hidden until the bonus opens, of count runes to pick
        /// (each a tk2dUIItem with its sprite and animator) over the medal each reveals, and its loading mark.
        /// </summary>
        static Component RunePick(GameObject holder, int count)
        {
            holder.SetActive(false);
            Component game = holder.AddComponent(T("SM_Room06BonusManager"));
            GameObject board = Child(holder, "bonusMode");
            board.SetActive(false);
            GameObject[] boxes = new GameObject[count];
            GameObject[] values = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                boxes[i] = Child(board, "rune" + (i + 1));
                boxes[i].AddComponent<tk2dUIItem>();
                boxes[i].AddComponent<tk2dSprite>();
                boxes[i].AddComponent<tk2dSpriteAnimator>();
                values[i] = Child(boxes[i], "medal");
                values[i].AddComponent<tk2dSprite>();
            }
            Set(game, "bonusMode", board);
            Set(game, "bonusBoxes", boxes);
            Set(game, "bonusValues", values);
            Give(game, "titleDescriptionBonusSix", typeof(EasyFontTextMesh));
            Give(game, "loadingObject").SetActive(false);
            holder.SetActive(true);
            return game;
        }

        /// <summary>
        /// A pick game of count pieces, each a button over three children (cover, effect, prize), and the progress marks
        /// of each jackpot tier.
        /// </summary>
        static Component JackpotGame(GameObject holder, Type gameType, int count)
        {
            holder.AddComponent<CanvasGroup>();
            Component game = holder.AddComponent(gameType);
            // The board is the game's jackpotGame: shown while the game plays, hidden when it ends.
            GameObject board = Child(holder, "Board");
            Set(game, "jackpotGame", board);
            GameObject[] pieces = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                pieces[i] = Child(board, "piece" + (i + 1));
                pieces[i].AddComponent<Image>();
                pieces[i].AddComponent<Button>();
                Child(pieces[i], "cover").AddComponent<Image>();
                Child(pieces[i], "effect").AddComponent<Image>();
                Child(pieces[i], "prize").AddComponent<Image>();
                // The pieces show their art from the start (a language change swaps a prize's tier art by its name).
                foreach (Image image in pieces[i].GetComponentsInChildren<Image>()) image.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            }
            board.SetActive(false);
            Set(game, "selectionHolder", pieces);
            // The tier art of each sprite set the game has (one per language, the pick effect's), a sprite per tier.
            Type setType = T(G2 + "Game.JackpotGameManagerV2+CollectableSprite");
            foreach (System.Reflection.FieldInfo f in gameType.GetFields())
            {
                if (f.FieldType == setType)
                {
                    object set = Activator.CreateInstance(setType);
                    foreach (string tier in new[] { "grand", "major", "minor", "mini" })
                    {
                        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
                        sprite.name = f.Name + "_" + tier;
                        Set(set, tier + "Sprite", sprite);
                    }
                    f.SetValue(game, set);
                }
            }
            object progression = Get(game, "progressionBar");
            foreach (string tier in new[] { "grand", "major", "minor", "mini" })
            {
                GameObject[] marks = new GameObject[3];
                for (int i = 0; i < 3; i++)
                {
                    marks[i] = Child(board, tier + "Progress" + (i + 1));
                }
                Set(progression, tier + "ProgressObject", marks);
            }
            return game;
        }

        /// <summary>The feature pop-ups (free spins won, free spin choice, free spins over, bonus), each with a Next button.</summary>
        static void PopUps(Component popUps)
        {
            List<GameObject> next = new List<GameObject>();
            foreach (string popUp in new[] { "freeSpinStartPopup", "freeSpinEndPopup", "freeSpinSelectionPopup", "bonusPopup" })
            {
                GameObject go = Give(popUps, popUp);
                GameObject button = Child(go, "NextButton");
                button.AddComponent<Button>();
                next.Add(button);
            }
            Give(popUps, "freeSpinValueText", typeof(Text));
            Set(popUps, "nextButtons", next.ToArray());
        }

        /// <summary>The top bar: player name and balance, setting and help buttons.</summary>
        static Component TopBar(GameObject root)
        {
            Type topBarType = T("SM_TopUIBarManager");
            if (topBarType == null)
            {
                return null;
            }
            Component topBar = Child(root, "TopBar").AddComponent(topBarType);
            Give(topBar, "usernameText", typeof(Text));
            Give(topBar, "balanceText", typeof(Text));
            return topBar;
        }

        /// <summary>
        /// The help pop-up of the top bar (hidden until the help button opens it), holding the paytable block of one
        /// symbol: a row per count (3 of a kind up to a full line) with its pay per line bet, as the room's server pays.
        /// </summary>
        static void PayTable(Component topBar, string slotId, int symbol)
        {
            Type payType = T(G2 + "PayTable.DynamicPayManagerV2");
            if (topBar == null || payType == null)
            {
                return;
            }
            Give(topBar, "helpButton", typeof(Button));
            GameObject help = Give(topBar, "helpPopUp");
            help.SetActive(false);
            GameObject block = Child(help, "PaySymbol" + symbol);
            Component pay = block.AddComponent(payType);
            Set(pay, "symbolCode", symbol);
            int[] pays = SlotScenes.SlotServer.Room(slotId).Paytable[symbol];
            Type rowType = T(G2 + "PayTable.DynamicPayManagerV2+SymbolPayout");
            Array rows = Array.CreateInstance(rowType, pays.Length);
            for (int n = 0; n < pays.Length; n++)
            {
                object row = Activator.CreateInstance(rowType);
                Set(row, "count", n + 3);
                Set(row, "multiplier", pays[n]);
                Set(row, "indicator", Child(block, "indicator" + (n + 3)));
                GameObject count = Child(block, "count" + (n + 3));
                count.AddComponent<Text>();
                Set(row, "countTxtObj", count);
                GameObject amount = Child(block, "pay" + (n + 3));
                amount.AddComponent<Text>();
                Set(row, "multiplierTxtObj", amount);
                rows.SetValue(row, n);
            }
            Set(pay, "symbolPayout", rows);
        }

        /// <summary>The scene's camera (the rooms scale their bars to its aspect).</summary>
        static void MainCamera()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
        }

        /// <summary>A child named after the field, carrying the components the code reads from it, set into the field.</summary>
        static GameObject Give(Component owner, string field, params Type[] components)
        {
            GameObject go = Child(owner.gameObject, field);
            foreach (Type c in components)
            {
                go.AddComponent(c);
            }
            System.Reflection.FieldInfo f = null;
            for (Type t = owner.GetType(); f == null && t != null; t = t.BaseType)
            {
                f = t.GetField(field, Any | System.Reflection.BindingFlags.DeclaredOnly);
            }
            Set(owner, field, f != null && typeof(Component).IsAssignableFrom(f.FieldType) ? (object)go.GetComponent(f.FieldType) : go);
            return go;
        }

        /// <summary>The line drawings and number plates of count pay lines.</summary>
        static void Lines(Component lineManager, int count, int cols, int rows)
        {
            GameObject holder = Child(lineManager.gameObject, "Lines");
            GameObject[] lines = new GameObject[count];
            GameObject[] plates = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                lines[i] = Child(holder, "line" + (i + 1));
                plates[i] = Child(holder, "lineNumber" + (i + 1));
                plates[i].AddComponent<tk2dSprite>();
            }
            Set(lineManager, "reelsLine", lines);
            Set(lineManager, "reelsSymbols", plates);
            // The win amount texts on each cell (reels left to right, rows top to bottom).
            Type payoutType = T(G2 + "LineManagerV3+PayoutInfoV2");
            if (payoutType != null && T(G2 + "LineManagerV3").IsInstanceOfType(lineManager))
            {
                object payout = Get(lineManager, "payout") ?? New(G2 + "LineManagerV3+PayoutInfoV2");
                Type reelType = T(G2 + "LineManagerV3+PayoutInfoV2+PayoutReel");
                Array payoutReels = Array.CreateInstance(reelType, cols);
                for (int c = 0; c < cols; c++)
                {
                    object reel = Activator.CreateInstance(reelType);
                    GameObject[] texts = new GameObject[rows];
                    for (int r = 0; r < rows; r++)
                    {
                        texts[r] = Child(holder, "payout" + c + "_" + r);
                        texts[r].AddComponent<EasyFontTextMesh>();
                    }
                    Set(reel, "textPayout", texts);
                    payoutReels.SetValue(reel, c);
                }
                Set(payout, "payoutReel", payoutReels);
                Set(lineManager, "payout", payout);
            }
        }

        /// <summary>
        /// The room's audio: a source per reel and for the multi-sound effects, a mixer with its groups, and one blank clip
        /// for each clip list the room plays from (reel stops, feature cues, climax sequence).
        /// </summary>
        static Component Audio(Component audio, int cols)
        {
            AudioSource[] reels = new AudioSource[cols];
            for (int i = 0; i < cols; i++)
            {
                reels[i] = Child(audio.gameObject, "asReel" + (i + 1)).AddComponent<AudioSource>();
            }
            Set(audio, "asReels", reels);
            AudioSource[] multi = new AudioSource[6];
            for (int i = 0; i < multi.Length; i++)
            {
                multi[i] = Child(audio.gameObject, "asMulti" + (i + 1)).AddComponent<AudioSource>();
            }
            Set(audio, "asMultiSource", multi);
            // The room's own source and clip lists (a source and a clip a symbol sound, ...).
            foreach (System.Reflection.FieldInfo f in audio.GetType().GetFields())
            {
                Array list = f.GetValue(audio) as Array;
                if (f.FieldType == typeof(AudioSource[]) && (list == null || list.Length < cols))
                {
                    AudioSource[] sources = new AudioSource[cols];
                    for (int i = 0; i < cols; i++)
                    {
                        sources[i] = Child(audio.gameObject, f.Name + (i + 1)).AddComponent<AudioSource>();
                    }
                    f.SetValue(audio, sources);
                }
                else if (f.FieldType == typeof(AudioClip[]) && (list == null || list.Length < cols))
                {
                    AudioClip[] clips = new AudioClip[cols];
                    for (int i = 0; i < cols; i++)
                    {
                        clips[i] = AudioClip.Create(f.Name + i, 1, 1, 44100, false);
                    }
                    f.SetValue(audio, clips);
                }
            }
            UnityEngine.Audio.AudioMixer mixer = new UnityEngine.Audio.AudioMixer();
            MixerGroups(audio, mixer);
            object baseAudio = Get(audio, "baseAudio");
            if (baseAudio == null)
            {
                baseAudio = New("ValbeTia.SlotMachine.Sound.AudioManager+BaseAudio");
                Set(audio, "baseAudio", baseAudio);
            }
            Set(baseAudio, "mixer", mixer);
            MixerGroups(baseAudio, mixer);
            object clip = Get(audio, "clip");
            if (clip == null)
            {
                clip = Activator.CreateInstance(audio.GetType().GetField("clip").FieldType);
                Set(audio, "clip", clip);
            }
            foreach (System.Reflection.FieldInfo f in clip.GetType().GetFields())
            {
                if (f.FieldType == typeof(AudioClip[]))
                {
                    AudioClip[] clips = new AudioClip[cols];
                    for (int i = 0; i < cols; i++)
                    {
                        clips[i] = AudioClip.Create(f.Name + i, 1, 1, 44100, false);
                    }
                    f.SetValue(clip, clips);
                }
            }
            return audio;
        }

        static void MixerGroups(object target, UnityEngine.Audio.AudioMixer mixer)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in t.GetFields(Any | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType == typeof(UnityEngine.Audio.AudioMixerGroup))
                    {
                        f.SetValue(target, mixer.FindMatchingGroups(f.Name)[0]);
                    }
                }
            }
        }

        /// <summary>The free-spin bar: its texts, spin and stop buttons (the stop button a child named StopButton).</summary>
        static Component FreeSpinBar(GameObject holder, Type barType)
        {
            Component bar = holder.AddComponent(barType);
            foreach (string text in new[] { "textFreeSpinBetValue", "textFreeSpinTotalLines", "textFreeSpinLineBet", "textFreeSpinTotalBet",
                "textFreeSpinWin", "textFreeSpinTotalWin", "textFreeSpinLeft", "titleWin", "titleTotalWin", "titleStartFreeSpins",
                "titleFreeSpinsLeft", "titleBetValue", "titleLine", "titleLineBet", "titleTotalBet" })
            {
                Give(bar, text, typeof(EasyFontTextMesh));
            }
            Give(bar, "freeSpinPressButton", typeof(tk2dUIItem));
            // The fruit rooms' panel (SM_FreeSpinControllerManager) has no stop or spin button of its own.
            if (!T(G2 + "SM_FreeSpinControllerManagerV2").IsInstanceOfType(bar))
            {
                return bar;
            }
            GameObject stop = Give(bar, "stopSpin");
            GameObject stopButton = Child(stop, "StopButton");
            stopButton.AddComponent<tk2dUIItem>();
            stopButton.AddComponent<tk2dSprite>();
            Give(bar, "spinBtn", typeof(tk2dUIItem), typeof(tk2dSprite));
            if (T(G2 + "Controller.FreeSpinControllerV4").IsInstanceOfType(bar))
            {
                Give(bar, "SpinBtnText", typeof(tk2dSprite));
                Give(bar, "SpinBtnText1", typeof(tk2dSprite));
                Give(bar, "StopBtnText", typeof(tk2dSprite));
            }
            return bar;
        }

        /// <summary>
        /// cols reels, each a reel manager over rows visible cells and as many above them (bottom to top, one unit
        /// apart), every cell a symbol manager.
        /// </summary>
        static GameObject[] Reels(GameObject root, int cols, int rows, Type reelType, Type symbolType, params string[] cellChildren)
        {
            GameObject holder = Child(root, "Reels");
            GameObject[] reels = new GameObject[cols];
            for (int i = 0; i < cols; i++)
            {
                GameObject reel = Child(holder, "reel" + (i + 1));
                reel.transform.localPosition = new Vector3(i, 0f, 0f);
                int cells = rows * 2 + 2;
                GameObject[] slotReels = new GameObject[cells];
                for (int c = 0; c < cells; c++)
                {
                    GameObject cell = Child(reel, "symbol" + c);
                    cell.transform.localPosition = new Vector3(0f, c, 0f);
                    GameObject symbol = Child(cell, "symbol");
                    symbol.AddComponent<tk2dSprite>();
                    symbol.AddComponent<tk2dSpriteAnimator>();
                    foreach (string name in cellChildren)
                    {
                        Child(cell, name);
                    }
                    cell.AddComponent(symbolType);
                    slotReels[c] = cell;
                }
                Set(reel.AddComponent(reelType), "slotReels", slotReels);
                reels[i] = reel;
            }
            return reels;
        }

        /// <summary>The play bar: spin, stop, auto spin and max bet buttons, the win and total bet texts.</summary>
        static Component PlayBar(GameObject holder, Type playControllerType)
        {
            Component bar = holder.AddComponent(playControllerType);
            Set(bar, "slotMachineStartButton", Child(holder, "SpinButton"));
            Set(bar, "slotMachineStopButton", Child(holder, "StopButton"));
            Set(bar, "slotMachineAutoStartButton", Child(holder, "AutoSpinButton"));
            Set(bar, "slotMachineAutoStopButton", Child(holder, "AutoStopButton"));
            object panel = Get(bar, "controlPanel");
            GameObject win = Child(holder, "TotalWin");
            win.AddComponent<Text>();
            Set(panel, "textTotalWin", win);
            GameObject bet = Child(holder, "TotalBet");
            bet.AddComponent<Text>();
            Set(panel, "textTotalBet", bet);
            return bar;
        }
    }
}
