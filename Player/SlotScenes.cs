// The Player's slot scenes: what the scene of a slot room holds (root objects, components, the inspector values a job
// needs), for the G3 rooms (7300 with its wild re-spin; 4400 with its pre-free-spin fight, jackpot fight and sticky
// wilds), and the start of the slot server stand-in they talk to.
//
// The slot classes are found by name in the game's assembly: a room whose classes are not in the build yet is
// registered but loads empty (a "[slot]" line says which class is missing).
//
// Pointing a room at the server: ValbeTiaGameManager.GetGameServiceUrl() (LoginGameUrl) is the slot game service URL
// both generations post to. Coming from the lobby it is the game login's URL; a room scene loaded directly gets the
// stand-in's URL (SLOT_SERVER_URL) and the ticket DirectTicket, as if the lobby had sent them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using static Player.SceneKit;

namespace Player
{
    /// <summary>
    /// Builds the G3 slot room scenes by adding components to new GameObjects and filling their
    /// inspector values by name. It also starts and stops the in-process SlotServer that the rooms
    /// post to. Register ties scenes 100 and 110 to their setups. StartServers sets
    /// SLOT_SERVER_URL, which PointAtSlotServer reads later when a room is set up without a lobby
    /// login.
    /// </summary>
    public static class SlotScenes
    {
        /// <summary>
        /// Scene index and name pairs handed to Engine.RegisterScene. The lobby's LobbyGame entries
        /// reuse the scene names, so a rename has to keep both uses matching.
        /// </summary>
        public const int Room7300Index = 100;
        public const string Room7300Scene = "SlotRoom7300";
        public const int Room4400Index = 110;
        public const string Room4400Scene = "SlotRoom4400";

        /// <summary>The game ticket a directly loaded room logs in with (the server opens a guest account for an unknown one).</summary>
        public static string DirectTicket = "direct-ticket";

        /// <summary>
        /// Set only by StartServers, and only when it starts a server itself; StopServers clears
        /// it. It stays null when SLOT_SERVER_URL was already set, and StopServers then does
        /// nothing.
        /// </summary>
        static GameServer.Slot.SlotServer slotServer;

        /// <summary>The slot server stand-in this process started, or null when SLOT_SERVER_URL named another server.</summary>
        public static GameServer.Slot.SlotServer SlotServer { get { return slotServer; } }

        /// <summary>
        /// Binds each scene index and name to its setup method. The setup runs when the scene
        /// loads, so StartServers should have set SLOT_SERVER_URL before a room is opened directly.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(Room7300Index, Room7300Scene, SetupRoom7300);
            Engine.RegisterScene(Room4400Index, Room4400Scene, SetupRoom4400);
        }

        /// <summary>Starts the slot server stand-in unless SLOT_SERVER_URL already names one; the rooms are listed either way.</summary>
        public static void StartServers(GameServer.LobbyService lobby)
        {
            // A missing variable and an empty one both count as unset, and either one starts a new
            // server.
            string url = Environment.GetEnvironmentVariable("SLOT_SERVER_URL");
            GameServer.Slot.SlotServer server = null;
            if (string.IsNullOrEmpty(url))
            {
                // The URL Start returns goes into the process environment, so later readers in
                // this process, such as PointAtSlotServer, see the same address.
                server = new GameServer.Slot.SlotServer();
                slotServer = server;
                url = server.Start();
                Environment.SetEnvironmentVariable("SLOT_SERVER_URL", url);
                Console.WriteLine("[server] slot server stand-in at " + url);
            }
            // The lobby lists the room; its game login hands the server's URL and a ticket the stand-in accepts.
            lobby?.AddGame(new GameServer.LobbyGame
            {
                Id = "7300",
                Title = "Slot 7300",
                Scene = Room7300Scene,
                Category = 0,
                Url = url,
                OnGameLogin = (token, playerId, balance) => server?.AcceptTicket(token, playerId, balance),
                BalanceOf = playerId => { double b = server == null ? -1 : server.BalanceOf(playerId); return b < 0 ? (double?)null : b; },
            });
            // Both rooms are listed with the same URL and share one server. When SLOT_SERVER_URL
            // came from outside, server stays null: OnGameLogin then does nothing and BalanceOf
            // yields null, so the lobby gets no balance for the player. A negative balance from
            // the server also maps to null. The ledger hook below is attached only when both the
            // server and the lobby exist, and it does not pass on the game id.
            lobby?.AddGame(new GameServer.LobbyGame
            {
                Id = "4400",
                Title = "Slot 4400",
                Scene = Room4400Scene,
                Category = 0,
                Url = url,
                OnGameLogin = (token, playerId, balance) => server?.AcceptTicket(token, playerId, balance),
                BalanceOf = playerId => { double b = server == null ? -1 : server.BalanceOf(playerId); return b < 0 ? (double?)null : b; },
            });
            // Each settled spin of a lobby player goes in the lobby's ledger: the statement's turnover is what was bet.
            if (server != null && lobby != null) server.SpinSettled += (playerId, gameId, bet, win) => lobby.RecordRound(playerId, bet, win);
        }

        /// <summary>
        /// Stops only a server this process started. Clearing the variable afterwards makes a later
        /// StartServers start a fresh server instead of reusing the old URL.
        /// </summary>
        public static void StopServers()
        {
            if (slotServer != null)
            {
                slotServer.Stop();
                slotServer = null;
                // Setting the variable to null removes it from the process environment, which is
                // what lets StartServers treat it as unset again.
                Environment.SetEnvironmentVariable("SLOT_SERVER_URL", null);
            }
        }

        // ---------------- scenes 100 and 110: G3 rooms 7300 and 4400 ----------------
        const string UI = "ValbeTia.SlotMachine.UnityUI.";
        /// <summary>
        /// Every controller type name below is built from the UI prefix. SetupRoom passes this name
        /// to Available, so a build without the controller gets an empty room.
        /// </summary>
        const string Controller = UI + "SlotMachineController";

        /// <summary>
        /// Symbol ids used by the default spec (wild, free-spin and bonus ids), by the paytable
        /// rows and by both rooms' wild presenters.
        /// </summary>
        const int WildId = 1;
        const int ScatterId = 2;
        const int BonusId = 3;
        /// <summary>Symbols 1..PayingSymbols pay lines (wild and scatter among them, as the server's rooms pay).</summary>
        const int PayingSymbols = 10;

        /// <summary>What differs between the G3 rooms' scenes: their names, bets, symbols and room features.</summary>
        class RoomDef
        {
            public string Scene;
            public string SlotId;
            /// <summary>
            /// The bet per line that the play bar offers, copied into the spec's
            /// availableBetValues.
            /// </summary>
            public long[] LineBets;
            /// <summary>The room's jackpot symbol (it pays no line; the server's room spec likewise), or 0 for none.</summary>
            public int JackpotId;
            /// <summary>Three scatters ask for the pre-free-spin game before the free spins start.</summary>
            public bool PreFreeSpin;
            /// <summary>
            /// The number of symbol entries in the default spec. With JackpotId 11, both rooms get
            /// 11 entries (ids 1..11). With JackpotId 0 it would be the 10 paying symbols.
            /// </summary>
            public int SymbolCount { get { return JackpotId != 0 ? JackpotId : PayingSymbols; } }
        }

        /// <summary>
        /// Room 7300 has PreFreeSpin false, so it gets the jackpot wheel and no PreFreespin crucial
        /// event.
        /// </summary>
        static readonly RoomDef Room7300 = new RoomDef { Scene = Room7300Scene, SlotId = "7300", LineBets = new long[] { 1, 2, 5, 10, 20, 50, 100 }, JackpotId = 11 };
        /// <summary>
        /// PreFreeSpin makes SetupPopOuts add the jackpot fight and the pre-free-spin fight, and
        /// makes SetupCrucialEvents insert the PreFreespin event first.
        /// </summary>
        static readonly RoomDef Room4400 = new RoomDef { Scene = Room4400Scene, SlotId = "4400", LineBets = new long[] { 1, 2, 5, 10, 25, 50 }, JackpotId = 11, PreFreeSpin = true };

        /// <summary>
        /// Scene 100's setup runs in order. The shared room parts come first. The wild presenter
        /// then sets the reel presenter list, and the climax presenter is appended to that list.
        /// </summary>
        static void SetupRoom7300()
        {
            Component smc = SetupRoom(Room7300);
            // SetupRoom returns null when the room's classes are missing. The scene then stays
            // empty, and nothing else is added to it.
            if (smc == null)
            {
                return;
            }
            GameObject root = smc.gameObject;
            // Must run before AddClimaxPresenter. It sets reelResultPresentExecutors to a
            // one-element array, and the climax presenter is appended after it instead of
            // replacing it.
            SetupWildPresenter(root, smc);
            AddClimaxPresenter(root, smc);

            // The rest of the scene's references, then what the scene's transitions fade.
            FillAll(root);
            // Runs after FillAll, once the hierarchy is complete, so it reaches every
            // UITransitionHandler under root.
            SetupTransitions(root);
        }

        /// <summary>
        /// Room 4400: three scatters start the pre-free-spin fight (each hit on the boss counts a free spin up to the
        /// award), whose end sends the PreFreeSpin request; the free spins follow.
        /// </summary>
        static void SetupRoom4400()
        {
            // Scene 110's setup. After SetupRoom, the pre-free-spin fight and the jackpot fight
            // already exist, because SetupPopOuts made them. The sticky wilds are added next. That
            // order is what lets the FindChild lookups below find all three objects.
            Component smc = SetupRoom(Room4400);
            if (smc == null)
            {
                return;
            }
            GameObject root = smc.gameObject;
            // The same order rule as in room 7300: the sticky wild presenter sets the presenter
            // list, and the climax presenter is appended to it.
            SetupStickyWilds(root, smc);
            AddClimaxPresenter(root, smc);
            // The room's audio controller: the fights and the sticky wilds play through it (no controller of their own).
            Component audio = Child(root, "audioController").AddComponent(T(UI + "Audio.SlotMachineAudioController"));
            Set(Get(smc, "audioHandler"), "audioController", audio);
            // FindChild throws on a missing child. This line relies on SetupPopOuts having created
            // PreFreeSpinFight, which it does only for a PreFreeSpin room.
            GameObject fight = FindChild(root, "PreFreeSpinFight");
            Set(fight.GetComponent(T(UI + "PopOut.Room4400_PreFreeSpinPopOut")), "AudioController", audio);
            Set(fight.GetComponent(T(UI + "PopOut.Room4400_PreFreeSpinManager")), "AudioController", audio);
            // The selection manager sits on the Enemies child that JackpotFight created under
            // JackpotFight.
            Set(FindChild(FindChild(root, "JackpotFight"), "Enemies").GetComponent(T(UI + "Room4400_JackpotSelectionManager")), "AudioController", audio);
            Set(FindChild(root, "StickyWilds").GetComponent(T(UI + "Reel.Room4400_StickyWildManager")), "AudioController", audio);
            // FillAll runs only now, once the audio controller and the fight scripts it is linked
            // to all exist under root.
            FillAll(root);
            SetupTransitions(root);
            // The room's audio requests read "Entity/Key".
            Set(audio, "formatSplitSeperator", '/');
            // Each audio entity's settings (the room's clips are assets the stand-in has none of).
            string ae = UI + "Audio.SlotMachineAudioController+AudioEntityHandler";
            // One EntityProperties per value of AudioEntity, so every entity the room can ask for
            // gets a 0.3 s fade-out. A new enum value is covered without any change here.
            List<object> entities = new List<object>();
            foreach (object entity in Enum.GetValues(T(UI + "Audio.AudioEntity")))
            {
                object props = New(ae + "+EntityProperties");
                Set(props, "entity", entity);
                Set(props, "fadeOutTime", 0.3f);
                entities.Add(props);
            }
            // The entity handler is read from the audio controller, and its properties array is
            // written back onto that same object.
            object entityHandler = Get(audio, "entityHandler");
            Set(entityHandler, "entityPropertieses", ToArray(T(ae + "+EntityProperties"), entities));
        }

        /// <summary>
        /// Room 4400's sticky wilds: in free spins each wild landed gets a wild object over its place, kept until the free
        /// spins end. The presenter follows the free spins' start and end, the manager learns the reels once loaded, by event.
        /// </summary>
        static void SetupStickyWilds(GameObject root, Component smc)
        {
            // Everything for the sticky wilds lives under one StickyWilds object: the manager, its
            // layer, the inactive prefab holder and the event reactor.
            string r = UI + "Reel.";
            GameObject go = Child(root, "StickyWilds");
            Component manager = go.AddComponent(T(r + "Room4400_StickyWildManager"));
            Set(manager, "MainCanvas", Child(go, "StickyWildLayer"));
            GameObject prefabs = Child(go, "StickyWildPrefabs");
            // The prefab holder is inactive, so the template wild never shows in the scene itself.
            // The manager gets the template as PrefabToSpawn.
            prefabs.SetActive(false);
            GameObject wild = Child(prefabs, "StickyWild");
            // The template carries the wild's symbol id, 1.
            Set(wild.AddComponent(T(r + "ReelObjectSymbol")), "id", WildId);
            Component wildEvents = wild.AddComponent(T(UI + "GenericUnityEventTriggerHandler"));
            Set(wildEvents, "eventPropertieses", Array.CreateInstance(T(UI + "GenericUnityEventTriggerHandler+EventProperties"), 0));
            Set(manager, "PrefabToSpawn", wild);
            // This is the same ReelController that SetupRoom gave the slot machine controller, so
            // the manager works with the reels that actually spin.
            Component reelController = (Component)Get(smc, "reelController");
            Set(manager, "reelController", reelController);

            Type presenterType = T(r + "Room4400_StickyWildPresenter");
            Component presenter = go.AddComponent(presenterType);
            Set(presenter, "RelevantSymbolsID", WildId);
            Array executors = Array.CreateInstance(T(r + "ReelResultPresentExecutor"), 1);
            executors.SetValue(presenter, 0);
            // Replaces the reel presenter list with one element, the sticky wild presenter.
            // AddClimaxPresenter later grows the list to two.
            Set(smc, "reelResultPresentExecutors", executors);

            Component reactor = Child(go, "StickyWildEvents").AddComponent(T(UI + "EventDispatcherReactor"));
            Set(reactor, "registerOnAwake", true);
            // The dispatcher is looked up under root, inactive objects included. SetupRoom added
            // it before returning, so it is found here.
            Set(reactor, "eventDispatcher", root.GetComponentInChildren(T(UI + "EventDispatcher"), true));
            // Each method is looked up once here and invoked whenever its event fires. A method
            // that is not found gives null, so the error would only show when its event arrives.
            MethodInfo init = manager.GetType().GetMethod("Init");
            MethodInfo reels = reelController.GetType().GetMethod("GetReelObjects", Type.EmptyTypes);
            MethodInfo enter = presenterType.GetMethod("OnEnterFreeSpin");
            MethodInfo exit = presenterType.GetMethod("OnExitFreeSpin");
            // Three links. Loading completed hands the reel objects to the manager's Init. Free
            // spin start and free spin end switch the presenter. The events' argument arrays are
            // ignored.
            Set(reactor, "listenerHandler", Listeners(
                new KeyValuePair<string, Action<object[]>>("Generic_LoadingCompleted", p => init.Invoke(manager, new[] { reels.Invoke(reelController, null) })),
                new KeyValuePair<string, Action<object[]>>("Generic_FreeSpinStarted", p => enter.Invoke(presenter, null)),
                new KeyValuePair<string, Action<object[]>>("Generic_FreeSpinEnded", p => exit.Invoke(presenter, null))));
        }

        /// <summary>The scene parts every G3 room has; returns the room's controller, or null when its classes are not in the build.</summary>
        static Component SetupRoom(RoomDef room)
        {
            // Checks six class names under the room's scene name. If any is missing, it returns
            // null before any object, camera or login setting is created.
            if (!Available(room.Scene, Controller, UI + "Reel.ReelController", UI + "Reel.UIBasedReelObject", UI + "Reel.PlainSpinExecutor",
                UI + "PlayBar.NormalPlayBarInterface", UI + "Line.LineController"))
            {
                return null;
            }
            // Runs before the controller is added, so the game manager already holds a login URL
            // and ticket when the room's scripts start.
            PointAtSlotServer();

            // The scene's camera comes first: the room's Awake looks for it.
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();

            // The root carries a RectTransform and the room's name. Everything else is made a
            // child of it, and the FindChild and GetComponentInChildren lookups start here.
            GameObject root = new GameObject(room.Scene, typeof(RectTransform));
            // The controller is the component SetupRoom returns. Both room setups reach the rest
            // of the scene through it, since smc.gameObject is root.
            Component smc = root.AddComponent(T(Controller));
            // slotId is the same string as the lobby game's Id, "7300" or "4400".
            Set(smc, "slotId", room.SlotId);
            Set(smc, "protocolVersion", "25.0.0");

            // Reels: 5 reels of 3 rows, one symbol object per id to copy from.
            GameObject reels = Child(root, "Reels");
            Component reelController = reels.AddComponent(T(UI + "Reel.ReelController"));
            // Five ReelObject slots. Each holds a UIBasedReelObject whose symbols sit under its
            // Container child, showing three at a time, which gives a 5 x 3 window.
            Array reelObjects = Array.CreateInstance(T(UI + "Reel.ReelObject"), 5);
            for (int i = 0; i < 5; i++)
            {
                GameObject reel = Child(reels, "Reel" + (i + 1));
                Component reelObject = reel.AddComponent(T(UI + "Reel.UIBasedReelObject"));
                Set(reelObject, "container", Child(reel, "Container").transform);
                Set(reelObject, "maxSymbolDisplay", 3);
                reelObjects.SetValue(reelObject, i);
            }
            Set(reelController, "reelObjects", reelObjects);
            Set(smc, "reelController", reelController);
            Set(smc, "normalSpinExecutor", Child(root, "NormalSpinExecutor").AddComponent(T(UI + "Reel.PlainSpinExecutor")));

            GameObject symbolPrefabs = Child(root, "SymbolPrefabs");
            // The symbol templates are kept inactive so they never render. SetupDefaultSpec adds
            // one template per symbol id under this object.
            symbolPrefabs.SetActive(false);
            object defaultSpec = Get(smc, "defaultSpec");
            // The spec is read from the controller and filled on that same object: bets, symbols,
            // paylines and delays.
            SetupDefaultSpec(room, defaultSpec, symbolPrefabs);

            // Play bars: the normal one (spin/stop, bet, auto spin) and the free-spin one.
            object layoutHandler = Get(smc, "mainLayoutHandler");
            Type layoutType = T(Controller + "+MainLayoutHandler+LayoutProperties");
            Type layoutEnum = T(Controller + "+MainLayoutHandler+Layout");
            // Two layouts. Index 0 is Normal with NormalPlayBar; index 1 is FreeSpin with
            // FreeSpinPlayBar. SetupPaytable later finds NormalPlayBar by name.
            Array layouts = Array.CreateInstance(layoutType, 2);
            layouts.SetValue(LayoutEntry(room, root, layoutType, layoutEnum, "Normal", "NormalPlayBar", UI + "PlayBar.NormalPlayBarInterface"), 0);
            layouts.SetValue(LayoutEntry(room, root, layoutType, layoutEnum, "FreeSpin", "FreeSpinPlayBar", UI + "PlayBar.FreeSpinPlayBarInterface"), 1);
            Set(layoutHandler, "layoutPropertieses", layouts);
            Set(layoutHandler, "reelBackgroundImages", new UnityEngine.UI.Image[0]);
            Set(layoutHandler, "playbarEventController", Child(root, "PlayBarEventController").AddComponent(T(UI + "PlayBar.PlayBarEventController")));

            // Win lines drawn line by line.
            GameObject lines = Child(root, "Lines");
            // The line controller is created even when the line-by-line presenter type resolves to
            // null. In that case the block below is skipped, and the controller gets no present
            // executors.
            Component lineController = lines.AddComponent(T(UI + "Line.LineController"));
            Type presenterType = T(UI + "Line.LineByLinePresentExecutor");
            if (presenterType != null)
            {
                Array presenters = Array.CreateInstance(T(UI + "Line.LineResultPresentExecutor"), 1);
                Component presenter = Child(lines, "LineByLine").AddComponent(presenterType);
                presenters.SetValue(presenter, 0);
                // All the win lines at once, then each line in turn.
                Set(presenter, "lineAliveTime", 0.5f);
                Set(presenter, "showNextLineInterval", 0.2f);
                Type groupType = T(UI + "Line.LineByLinePresentExecutor+ActionGroupVriant");
                Type actionType = T(UI + "Line.LineByLinePresentExecutor+ActionIdentifier");
                List<object> groups = new List<object>();
                // The three variants share two first steps: show all lines, then wait the 0.5 s
                // alive time. Normal and Full add one line-by-line pass, giving three steps.
                // ShowAll stops after the two.
                foreach (string variant in new[] { "Normal", "ShowAll", "Full" })
                {
                    // Created with nonPublic true, so a type without a public parameterless
                    // constructor can still be built.
                    object group = Activator.CreateInstance(groupType, true);
                    Set(group, "variantKey", Enum.Parse(T(UI + "Line.LinePresentVariant"), variant));
                    List<object> steps = new List<object> { Enum.Parse(actionType, "ShowAllLine"), Enum.Parse(actionType, "WaitForAliveTime") };
                    if (variant != "ShowAll")
                    {
                        steps.Add(Enum.Parse(actionType, "ShowLineOneByOneOnce"));
                    }
                    Set(group, "actionIdentifiers", ToArray(actionType, steps));
                    groups.Add(group);
                }
                Set(presenter, "actionPropertieses", ToArray(groupType, groups));
                Set(lineController, "presentExecutors", presenters);
            }
            // Set outside the type check, so the win line handler gets the line controller whether
            // or not a presenter was added.
            Set(Get(smc, "winLineHandler"), "lineController", lineController);

            // Crucial events and what the result presentation does for each.
            Component checker = Child(root, "CrucialEventConditionChecker").AddComponent(T(UI + "CrucialEventConditionChecker"));
            // The checker gets its event list from the room definition before the controller is
            // given it.
            SetupCrucialEvents(room, checker);
            Set(smc, "crucialEventConditionChecker", checker);
            // The present handler gets the Crucial and the Normal step lists that run after a
            // spin.
            SetupResultPresent(room, Get(smc, "resultPresentHandler"));
            // The pop-outs are created as children of root here. This is what lets SetupRoom4400
            // find PreFreeSpinFight and JackpotFight afterwards.
            SetupPopOuts(room, root, Get(smc, "popOutHandler"));
            // The jackpot is enabled in both rooms, with a JackpotController on its own child.
            Set(Get(smc, "jackpotHandler"), "jackpotEnabled", true);
            Set(Get(smc, "jackpotHandler"), "jackpotController", Child(root, "JackpotController").AddComponent(T(UI + "Jackpot.JackpotController")));

            // The camera the canvases render with, the loading indicator the room shows first, and the canvases the
            // controller loads from Resources (top bar with balance and home button, error messages).
            Set(Get(smc, "requiredComponentHandler"), "mainCamera", camera);
            // The loading indicator prefab is patched before the required canvases.
            LoadingIndicatorPrefab();
            // Fills the canvas list and patches each canvas prefab found in Resources.
            SetupRequiredCanvases(Get(smc, "requiredComponentHandler"));
            // The dispatcher has to exist before SetupTopBarEvents, SetupPaytable and the rooms'
            // presenters. Each of their reactors finds it with GetComponentInChildren under root.
            Set(smc, "eventDispatcher", Child(root, "EventDispatcher").AddComponent(T(UI + "EventDispatcher")));
            SetupTopBarEvents(root);
            // The paytable's open button is placed under NormalPlayBar, so this step must follow
            // the layout entries.
            SetupPaytable(root, smc);
            return smc;
        }

        /// <summary>The room's pop-outs: the free-spin summary, the jackpot wheel and win, big win and five of a kind.</summary>
        static void SetupPopOuts(RoomDef room, GameObject root, object popOutHandler)
        {
            // Every room gets five pop-outs; a PreFreeSpin room gets six. Each pop-out is matched
            // to a PopOutType parsed by name.
            List<object> all = new List<object>();
            all.Add(PopOutEntry("FreeSpinFinal", FreeSpinSummary(root)));
            // The jackpot mini game depends on the room. Room 4400 (PreFreeSpin) gets the fight;
            // room 7300 gets the wheel.
            all.Add(PopOutEntry("MiniGame_Jackpot", room.PreFreeSpin ? JackpotFight(root) : JackpotWheel(root)));
            all.Add(PopOutEntry("JackpotFinal", JackpotWin(root)));
            all.Add(PopOutEntry("BigWin", BigWin(root)));
            all.Add(PopOutEntry("FiveOfAKind", WinBanner(root, "FiveOfAKind")));
            if (room.PreFreeSpin)
            {
                all.Add(PopOutEntry("MiniGame_PreFreeSpin", PreFreeSpinFight(root)));
            }
            Set(popOutHandler, "popOutPropertieses", ToArray(T(UI + "PopOut.PopOutController+PopOutProperties"), all));
        }

        /// <summary>
        /// Room 4400's pre-free-spin fight: the fighter and the boss (DragonBones armatures, the fighter's Animator for its
        /// run), the free-spin count the hits add up, and the fight button that starts it.
        /// </summary>
        static Component PreFreeSpinFight(GameObject root)
        {
            string po = UI + "PopOut.";
            GameObject go = Child(root, "PreFreeSpinFight");
            Component panel = go.AddComponent(T(po + "Room4400_PreFreeSpinPopOut"));
            Component manager = go.AddComponent(T(po + "Room4400_PreFreeSpinManager"));
            GameObject fighter = Child(go, "Fighter");
            // The fighter and the boss each carry a DragonBones armature. Only the fighter also
            // gets an Animator.
            fighter.AddComponent<DragonBones.UnityArmatureComponent>();
            fighter.AddComponent<Animator>();
            GameObject boss = Child(go, "Boss");
            boss.AddComponent<DragonBones.UnityArmatureComponent>();
            Set(manager, "BruceLee", fighter);
            Set(manager, "Boss", boss);
            // The free-spin count that the hits add up is written into this Text.
            Set(manager, "TXT_CurrentFreeSpinAmount", Child(go, "FreeSpinCount").AddComponent<UnityEngine.UI.Text>());
            Set(panel, "PreFreeSpinManager", manager);
            UnityEngine.UI.Button fight = Child(go, "FightButton").AddComponent<UnityEngine.UI.Button>();
            // Added as a persistent call, so a click on the fight button reaches the panel's
            // OnButtonClicked.
            PersistentCalls.Add(fight.onClick, panel, "OnButtonClicked");
            return panel;
        }

        /// <summary>
        /// Room 4400's jackpot game: two enemies (woman and man) come in; each one the player knocks out reveals a tier
        /// (three of the tier won, with a fake among four reveals); the pop-out closes a while after the last reveal.
        /// </summary>
        static Component JackpotFight(GameObject root)
        {
            string po = UI + "PopOut.";
            GameObject go = Child(root, "JackpotFight");
            Component panel = go.AddComponent(T(po + "Room4400_JackpotPopOut"));
            // Two seconds is the delay before the panel hides once the fight completes.
            Set(panel, "DelayHideOnCompleted", 2f);
            GameObject fighter = Child(go, "JackpotFighter");
            fighter.AddComponent<DragonBones.UnityArmatureComponent>();

            // The tiers' reveal slots, in jackpot type order (0 Grand .. 3 Mini), three each.
            GameObject results = Child(go, "JackpotResults");
            Component resultManager = results.AddComponent(T(po + "Room4400_JackpotResultManager"));
            GameObject particle = Child(results, "RevealParticle");
            // One reveal particle serves all four tier handlers, and it starts inactive.
            particle.SetActive(false);
            // The handler array follows the order of Tiers and has four entries. Each handler gets
            // three reveal slots named after its tier, for example GrandReveal1 to GrandReveal3.
            Array resultHandlers = Array.CreateInstance(T(po + "Room4400_JackpotResultHandler"), Tiers.Length);
            for (int i = 0; i < Tiers.Length; i++)
            {
                GameObject tier = Child(results, Tiers[i] + "Reveals");
                Component handler = tier.AddComponent(T(po + "Room4400_JackpotResultHandler"));
                GameObject[] slots = new GameObject[3];
                for (int k = 0; k < 3; k++)
                {
                    slots[k] = Child(tier, Tiers[i] + "Reveal" + (k + 1));
                }
                Set(handler, "ResultGO", slots);
                Set(handler, "ResultParticles", particle);
                resultHandlers.SetValue(handler, i);
            }
            Set(resultManager, "AllHandler", resultHandlers);

            // The enemies: each comes in (its entry animation), then stands as the button the player hits.
            GameObject enemies = Child(go, "Enemies");
            Component selection = enemies.AddComponent(T(UI + "Room4400_JackpotSelectionManager"));
            Set(selection, "BruceLeeGO", fighter);
            Set(selection, "PopOutReference", panel);
            // Two enemies. Each gets an inactive entry object with an Animator, and under the
            // enemy an inactive button with a Button and an Animator. That button becomes the
            // selection handler's Clickable.
            string[] names = { "Woman", "Man" };
            GameObject[] entries = new GameObject[names.Length];
            Array selectionHandlers = Array.CreateInstance(T(UI + "Room4400_JackpotSelectionHandler"), names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                entries[i] = Child(enemies, names[i] + "Entry");
                entries[i].AddComponent<Animator>();
                entries[i].SetActive(false);
                GameObject enemy = Child(enemies, names[i]);
                GameObject button = Child(enemy, names[i] + "Button");
                button.AddComponent<UnityEngine.UI.Button>();
                button.AddComponent<Animator>();
                button.SetActive(false);
                Component handler = enemy.AddComponent(T(UI + "Room4400_JackpotSelectionHandler"));
                Set(handler, "Clickable", button);
                Set(handler, "MyManager", selection);
                selectionHandlers.SetValue(handler, i);
                // The result manager has one field per enemy name, "Woman" and "Man", and each is
                // set to that enemy's object.
                Set(resultManager, names[i], enemy);
            }
            // Entries and handlers follow the order of names: index 0 is Woman, index 1 is Man.
            Set(selection, "EntryBadPeople", entries);
            Set(selection, "AllSelectionHandler", selectionHandlers);
            return panel;
        }

        /// <summary>
        /// Pairs a pop-out type, parsed by name from PopOutType, with its panel. A name that is not
        /// in the enum makes Enum.Parse throw during setup.
        /// </summary>
        static object PopOutEntry(string popOutType, Component panel)
        {
            string po = UI + "PopOut.";
            object props = Activator.CreateInstance(T(po + "PopOutController+PopOutProperties"), true);
            Set(props, "popOutType", Enum.Parse(T(po + "PopOutController+PopOutType"), popOutType));
            Set(props, "popOutBase", panel);
            return props;
        }

        /// <summary>The jackpot wheel: one layer of the four tiers; its spin button turns it onto the tier won.</summary>
        static Component JackpotWheel(GameObject root)
        {
            string mg = UI + "PopOut.MiniGame.";
            GameObject go = Child(root, "JackpotWheel");
            Component panel = go.AddComponent(T(mg + "JackpotWheelGame"));
            Set(panel, "stateTriggerHandler", go.AddComponent(T(UI + "GenericUnityEventTriggerHandler")));
            // The revealer that gives the wheel its string key sits on the same object as the
            // panel.
            Set(panel, "keyGetter", go.AddComponent(T(mg + "RevealResult.StringJackpotResultRevealer")));
            Set(panel, "spinButton", Child(go, "SpinWheelButton").AddComponent<UnityEngine.UI.Button>());
            // The wheel panel hides itself 1 s after its spin finishes.
            Set(panel, "hideAfterSpinFinished", true);
            Set(panel, "postSpinFinishHidePanelDelay", 1f);
            GameObject wheel = Child(go, "Wheel");
            Component rotator = wheel.AddComponent(T(UI + "Utils.CurveRotator"));
            // A flat curve with the value 1 at both ends, evaluated in 8 segments.
            Set(rotator, "curve", AnimationCurve.Linear(0f, 1f, 1f, 1f));
            Set(rotator, "curveSegmentEvaluateCount", 8);
            Set(rotator, "direction", 1);
            string lp = mg + "JackpotWheelGame+LayerProperties";
            object layer = New(lp);
            Set(layer, "spinObject", wheel);
            // Two full turns over 1.5 s in direction 1.
            Set(layer, "totalSpinRound", 2);
            Set(layer, "direction", 1);
            Set(layer, "duration", 1.5f);
            Set(layer, "rotator", rotator);
            List<object> sections = new List<object>();
            // The four sections only get their keys, in Grand, Major, Minor, Mini order. Their
            // angle values are left as constructed.
            foreach (string tier in new[] { "Grand", "Major", "Minor", "Mini" })
            {
                object section = New(lp + "+AngleProperties");
                Set(section, "key", tier);
                sections.Add(section);
            }
            Set(layer, "anglePropertieses", ToArray(T(lp + "+AngleProperties"), sections));
            Set(panel, "layerPropertieses", ToArray(T(lp), new List<object> { layer }));
            return panel;
        }

        /// <summary>
        /// The big win: the tier the win ratio reaches (big 10, mega 25, super 50 times the bet) shows its art while the win counts
        /// up; it closes when the count ends, or at once with its collect button.
        /// </summary>
        static Component BigWin(GameObject root)
        {
            string po = UI + "PopOut.";
            GameObject go = Child(root, "BigWin");
            Component panel = go.AddComponent(T(po + "BigWinPopOutPanel"));
            // Adds the collect button and the count-up text. WinCounter makes the count last 1.5 s
            // and hides the panel when the count ends.
            WinCounter(go, panel, "BigWinAmount", "BigWinCollectButton");
            List<object> tiers = new List<object>();
            List<object> states = new List<object>();
            string[] names = { "BigWin", "MegaWin", "SuperWin" };
            // Ratios line up with names by index: 10 for BigWin, 25 for MegaWin, 50 for SuperWin.
            // Each tier lasts 2 s.
            float[] ratios = { 10f, 25f, 50f };
            List<GameObject> arts = new List<GameObject>();
            for (int i = 0; i < names.Length; i++)
            {
                object tier = New(po + "BigWinPopOutPanel+BinWinProperties");
                Set(tier, "bigWinType", Enum.Parse(T(po + "BigWinType"), names[i]));
                Set(tier, "ratio", ratios[i]);
                Set(tier, "duration", 2f);
                tiers.Add(tier);
                arts.Add(Child(go, names[i] + "Art"));
            }
            // One state per tier, keyed "PreActivePanel/Target:" plus the tier name. Its listener
            // shows that tier's art and hides the other two.
            for (int i = 0; i < names.Length; i++)
            {
                // The art is copied into a local on each pass. Otherwise the lambda would capture
                // the shared for variable i, which is 3 by the time the listeners run, one past
                // the end of arts.
                GameObject shown = arts[i];
                UnityEngine.Events.UnityEvent listener = new UnityEngine.Events.UnityEvent();
                listener.AddListener(() => { foreach (GameObject art in arts) art.SetActive(art == shown); });
                object state = New(UI + "GenericUnityEventTriggerHandler+EventProperties");
                Set(state, "key", "PreActivePanel/Target:" + names[i]);
                Set(state, "listener", listener);
                states.Add(state);
            }
            Set(panel, "bigWinPropertieses", ToArray(T(po + "BigWinPopOutPanel+BinWinProperties"), tiers));
            Component stateHandler = go.AddComponent(T(UI + "GenericUnityEventTriggerHandler"));
            Set(stateHandler, "eventPropertieses", ToArray(T(UI + "GenericUnityEventTriggerHandler+EventProperties"), states));
            Set(panel, "stateTriggerHandler", stateHandler);
            return panel;
        }

        /// <summary>A banner with the win (five of a kind), closed by its collect button.</summary>
        static Component WinBanner(GameObject root, string name)
        {
            // Used only for FiveOfAKind. The name is used both for the object and to name its
            // children, for example FiveOfAKindCollectButton and FiveOfAKindAmount.
            GameObject go = Child(root, name);
            Component panel = go.AddComponent(T(UI + "PopOut.EventWinPopOutPanel"));
            Set(panel, "collectButton", Child(go, name + "CollectButton").AddComponent<UnityEngine.UI.Button>());
            Set(panel, "winAmountText", Child(go, name + "Amount").AddComponent<UnityEngine.UI.Text>());
            // The amount is the one it is shown with: no count-up to another figure.
            Set(panel, "manualSetNumber", true);
            // Same timings as WinCounter: the collect button comes after 0.5 s, and the panel ends
            // 0.5 s after the click.
            Set(panel, "postCollectClickedEndTime", 0.5f);
            Set(panel, "collectButtonAppearDelay", 0.5f);
            return panel;
        }

        /// <summary>
        /// Used by BigWin. Adds a collect button and a count-up text, with the same 0.5 s collect
        /// timings as the banner.
        /// </summary>
        static void WinCounter(GameObject go, Component panel, string amountName, string buttonName)
        {
            Set(panel, "collectButton", Child(go, buttonName).AddComponent<UnityEngine.UI.Button>());
            Component counter = NumberSlider(go, amountName);
            // NumberSlider sets 0.5 s by default; this count lasts 1.5 s instead.
            Set(counter, "slideDuration", 1.5f);
            Set(panel, "winAmountText", counter.GetComponent<UnityEngine.UI.Text>());
            // useSlider makes the amount count up through the slider. hideAfterFinishSlide closes
            // the panel when the count ends.
            Set(panel, "useSlider", true);
            Set(panel, "hideAfterFinishSlide", true);
            Set(panel, "postCollectClickedEndTime", 0.5f);
            Set(panel, "collectButtonAppearDelay", 0.5f);
        }

        /// <summary>The jackpot win: the tier's art, the amount counting up, and a collect button.</summary>
        static Component JackpotWin(GameObject root)
        {
            string po = UI + "PopOut.";
            GameObject go = Child(root, "JackpotWin");
            // hideAfterFinishSlide is not set here, unlike in WinCounter. The count keeps
            // NumberSlider's default of 0.5 s.
            Component panel = go.AddComponent(T(po + "JackpotFinalPopOutPanel"));
            Set(panel, "collectButton", Child(go, "JackpotCollectButton").AddComponent<UnityEngine.UI.Button>());
            Set(panel, "winAmountText", NumberSlider(go, "JackpotWinAmount").GetComponent<UnityEngine.UI.Text>());
            Set(panel, "useSlider", true);
            Set(panel, "collectButtonAppearDelay", 0.5f);
            List<object> arts = new List<object>();
            // One art object per tier, with its JackpotCategory parsed from the tier name.
            foreach (string tier in new[] { "Grand", "Major", "Minor", "Mini" })
            {
                object art = New(po + "JackpotFinalPopOutPanel+Properties");
                Set(art, "jackpotType", Enum.Parse(T(UI + "Jackpot.JackpotCategory"), tier));
                Set(art, "objectReference", Child(go, tier + "JackpotArt"));
                arts.Add(art);
            }
            Set(panel, "propertieses", ToArray(T(po + "JackpotFinalPopOutPanel+Properties"), arts));
            return panel;
        }

        /// <summary>The free-spin summary pop-out: the total won and a collect button that closes it and goes back to base play.</summary>
        static Component FreeSpinSummary(GameObject root)
        {
            string po = UI + "PopOut.";
            GameObject go = Child(root, "FreeSpinSummary");
            Component panel = go.AddComponent(T(po + "FreeSpinFinalPopOutPanel"));
            Set(panel, "winAmountText", Child(go, "TotalWin").AddComponent<UnityEngine.UI.Text>());
            Set(panel, "collectButton", Child(go, "CollectButton").AddComponent<UnityEngine.UI.Button>());
            // The trigger's collect event is a plain UnityEvent whose listener calls Hide on this
            // panel.
            object trigger = New(po + "FreeSpinFinalPopOutPanel+FreeSpinFinalTriggerEvent");
            UnityEngine.Events.UnityEvent collected = new UnityEngine.Events.UnityEvent();
            // GetMethod with Type.EmptyTypes picks only the parameterless Hide overload.
            MethodInfo hide = panel.GetType().GetMethod("Hide", Type.EmptyTypes);
            collected.AddListener(() => hide.Invoke(panel, null));
            Set(trigger, "onCollectButtonClicked", collected);
            Set(panel, "freeSpinFinalTriggerEvent", trigger);
            return panel;
        }

        /// <summary>
        /// Resources paths of the required canvases. Each path is both the value handed to the
        /// handler and the path its prefab function loads and patches, so the two uses have to stay
        /// in step.
        /// </summary>
        const string TopBarPath = "SlotMachine/TopBarCanvas";
        const string ErrorMessagePath = "SlotMachine/ErrorMessageCanvas";
        const string TopJackpotPath = "SlotMachine/TopJackpotCanvas";
        const string SettingPath = "SlotMachine/SettingCanvas";
        const string JackpotWinnerPath = "SlotMachine/JackpotWinnerCanvas";
        const string TournamentLeaderboardPath = "SlotMachine/TournamentLeaderboardCanvas";
        /// <summary>
        /// Tier order: Grand, Major, Minor, Mini. It is used by the jackpot fight handlers, the top
        /// jackpot texts and the winners pages.
        /// </summary>
        static readonly string[] Tiers = { "Grand", "Major", "Minor", "Mini" };

        /// <summary>
        /// Tells the controller's required-component handler which Resources canvas belongs to each
        /// identifier. It then patches each canvas prefab so that what gets loaded holds its
        /// scripts.
        /// </summary>
        static void SetupRequiredCanvases(object handler)
        {
            string r = Controller + "+RequiredComponentHandler+";
            Type propsType = T(r + "ComponentProperties");
            // Each pair is an identifier name, parsed from ComponentIdentifier, and a Resources
            // path. The leaderboard's identifier is "TournamentLeaderboard", without the Canvas
            // suffix.
            string[][] canvases =
            {
                new[] { "TopBarCanvas", TopBarPath }, new[] { "ErrorMessageCanvas", ErrorMessagePath },
                new[] { "TopJackpotCanvas", TopJackpotPath }, new[] { "JackpotWinnerCanvas", JackpotWinnerPath },
                new[] { "SettingCanvas", SettingPath }, new[] { "TournamentLeaderboard", TournamentLeaderboardPath },
            };
            Array props = Array.CreateInstance(propsType, canvases.Length);
            for (int i = 0; i < canvases.Length; i++)
            {
                // Each ComponentProperties is built by its constructor from the identifier,
                // ComponentType value 0 and the path.
                props.SetValue(Activator.CreateInstance(propsType, Enum.Parse(T(r + "ComponentIdentifier"), canvases[i][0]), Enum.ToObject(T(r + "ComponentType"), 0), canvases[i][1]), i);
            }
            Set(handler, "defaultComponentPropertieses", props);
            // No platform-specific canvases: the array is empty.
            Set(handler, "platformComponentPropertieses", Array.CreateInstance(T(r + "PlatformComponentProperties"), 0));
            // Each prefab function skips a prefab that already has a Canvas, so these calls do not
            // depend on their order.
            TopBarPrefab();
            ErrorMessagePrefab();
            TopJackpotPrefab();
            JackpotWinnerPrefab();
            SettingPrefab();
            TournamentLeaderboardPrefab();
        }

        /// <summary>
        /// The in-game tournament leaderboard (a room opened from a tournament shows it): the ranked rows (first, second,
        /// third place and the rest) in a scrolled container, the player's rank, viewers, players and time left, and the
        /// action bar where the other players' big wins and free spins pass.
        /// </summary>
        static void TournamentLeaderboardPrefab()
        {
            // A prefab that already has a Canvas was patched by an earlier room setup and is left
            // alone. This keeps a second room load from adding the parts twice. The Canvas is
            // added right after the check for this reason.
            GameObject prefab = Resources.Load<GameObject>(TournamentLeaderboardPath);
            if (prefab.GetComponent<Canvas>() != null)
            {
                return;
            }
            prefab.AddComponent<Canvas>();
            string t = UI + "Tournament.";
            GameObject go = Child(prefab, "TournamentLeaderboard");
            Component board = go.AddComponent(T(t + "TournamentLeaderboardController"));
            GameObject container = Child(go, "Container");
            GameObject items = Child(container, "Items");
            // The container helper gets the Container's RectTransform and the Items holder.
            Component containerHelper = items.AddComponent(T(UI + "Utils.RectTransformContainerHelper"));
            Set(containerHelper, "containerRT", container.GetComponent<RectTransform>());
            Set(containerHelper, "holderTransform", items.transform);
            // The list moves by tweening its rows' holder (its other references sit beside it, not among the rows).
            Component mover = items.AddComponent(T(UI + "Utils.LeanTweenMotionHelper"));
            // The mover tweens the Items holder between the transforms of the From and To
            // children.
            Set(mover, "targetTransform", items.transform);
            object moves = New(UI + "Utils.LeanTweenMotionHelper+TransformReferenceTween");
            Set(moves, "from", Child(container, "From").transform);
            Set(moves, "to", Child(container, "To").transform);
            Set(mover, "transformReferenceTween", moves);
            Set(board, "itemHolder", items.transform);
            // The viewer count field takes an array of one Text; the other fields take a single
            // Text. All of them start empty.
            Set(board, "viwerCountText", new[] { Label(go, "ViewerCount", "") });
            Set(board, "playerCountText", Label(go, "PlayerCount", ""));
            Set(board, "localRankText", Label(go, "Rank", ""));
            Set(board, "localRankSuffix", Label(go, "RankSuffix", ""));
            // The countdown writes into a Text on its own object.
            Component timer = Child(go, "TimeLeft").AddComponent(T(UI + "Utils.TextComponentTimerCountdown"));
            Set(timer, "text", timer.gameObject.AddComponent<UnityEngine.UI.Text>());
            Set(board, "timerComponent", timer);

            // One row prefab per place; the rows show name, score, rank and picture.
            string lb = t + "TournamentLeaderboardController+";
            // The keys the rows' ContentSectionItem entries are looked up by. They match the keys
            // Row is given below.
            object keys = Get(board, "keyProperties");
            Set(keys, "nodeNameKey", "Name");
            Set(keys, "nodeCoinsKey", "Coins");
            Set(keys, "nodeRankNumberKey", "Rank");
            Set(keys, "NodeProfilePicKey", "ProfilePic");
            GameObject rowPrefabs = Child(go, "RowPrefabs");
            rowPrefabs.SetActive(false);
            List<object> references = new List<object>();
            // One row prefab per NodeVariant, all with the same four keys, under the inactive
            // RowPrefabs holder.
            foreach (string variant in new[] { "Normal", "FirstPlacer", "SecondPlacer", "ThirdPlacer" })
            {
                object reference = New(lb + "ObjectPool+ObjectReference");
                Set(reference, "variant", Enum.Parse(T(lb + "NodeVariant"), variant));
                Set(reference, "reference", Row(rowPrefabs, variant, "Name", "Coins", "Rank", "ProfilePic"));
                references.Add(reference);
            }
            // Spare pooled rows are parented under RowPool.
            object pool = Get(board, "objectPool");
            Set(pool, "holder", Child(go, "RowPool").transform);
            Set(pool, "objectReferences", ToArray(T(lb + "ObjectPool+ObjectReference"), references));

            // The action bar: a row per action shown, with the action's picture.
            GameObject bar = Child(go, "ActionBar");
            // The action row template shares the inactive RowPrefabs holder with the leaderboard
            // rows.
            Component actionBar = bar.AddComponent(T(t + "TournamentActionBarController"));
            Set(actionBar, "itemPrefab", Row(rowPrefabs, "ActionRow", "PlayerName", "ProfileImage", "ActionImage"));
            Set(actionBar, "holder", Child(bar, "Holder").GetComponent<RectTransform>());
            Set(actionBar, "poolHolder", Child(bar, "Pool").GetComponent<RectTransform>());
            List<object> actions = new List<object>();
            // Each of the six action types gets a blank 1x1 sprite made from a new texture.
            foreach (string action in new[] { "BigWin", "MegaWin", "SuperWin", "UltraWin", "Bonus", "FreeSpin" })
            {
                object reference = New(t + "TournamentActionBarController+ActionSpriteReference");
                Set(reference, "actionType", Enum.Parse(typeof(BriveMex.Tournament.TournamentPlayerActionType), action));
                Set(reference, "targetSprite", Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
                actions.Add(reference);
            }
            Set(actionBar, "actionSpriteReferences", ToArray(T(t + "TournamentActionBarController+ActionSpriteReference"), actions));
            Set(board, "actionBarController", actionBar);

            // The reward panel: its transition fades a graphic of its own.
            GameObject reward = Child(go, "RewardPanel");
            // The reward panel's fade gets its Image set here. SetupTransitions only walks the
            // room root, and this prefab is not under it.
            Component rewardPanel = reward.AddComponent(T(t + "TournamentRewardPanelController"));
            ValbeTia.Utils.UI.UITransitionHandler rewardFade = reward.AddComponent<ValbeTia.Utils.UI.UITransitionHandler>();
            rewardFade.graphicFadeTransitionExecutor = new ValbeTia.Utils.UI.UITransitionHandler.GraphicFadeTransitionExecutor { graphic = reward.AddComponent<UnityEngine.UI.Image>() };
            Set(rewardPanel, "transitionHandler", rewardFade);
            Set(board, "rewardPanelController", rewardPanel);

            // The result panel shown at the time-out: the won and lost lines (a line's text is the rank's format where no
            // language key gives one), the player's name and prize, and the button that leaves the room. The won lines and
            // prize are a group the panel turns on for a win, the lost lines one it turns on for a loss.
            GameObject result = Child(go, "ResultPanel");
            // The result panel starts hidden, and so do its Won and Lost groups.
            result.SetActive(false);
            Component resultPanel = result.AddComponent(T(t + "TournamentResultPanelController"));
            GameObject won = Child(result, "Won");
            GameObject lost = Child(result, "Lost");
            won.SetActive(false);
            lost.SetActive(false);
            object triggers = New(t + "TournamentResultPanelController+TriggerEvent");
            // Both trigger events get fresh UnityEvents first, so the persistent calls below have
            // an event to add to.
            foreach (string e in new[] { "OnPlayerWin", "OnPlayerNotWin" }) Set(triggers, e, new UnityEngine.Events.UnityEvent());
            // Persistent calls with the argument true: a win turns the Won group on, and a loss
            // turns the Lost group on.
            PersistentCalls.Add((UnityEngine.Events.UnityEvent)Get(triggers, "OnPlayerWin"), won, "SetActive", true);
            PersistentCalls.Add((UnityEngine.Events.UnityEvent)Get(triggers, "OnPlayerNotWin"), lost, "SetActive", true);
            Set(resultPanel, "triggerEvent", triggers);
            object texts = New(t + "TournamentResultPanelController+TextHandler");
            // The two loading lines sit on the result panel itself, not in Won or Lost.
            foreach (string line in new[] { "loadingText", "loadingButtonText" }) Set(texts, line, Label(result, line, ""));
            Set(texts, "wonTextSection2", Label(won, "wonTextSection2", ""));
            foreach (string line in new[] { "loseTextSection1", "loseTextSection3" }) Set(texts, line, Label(lost, line, ""));
            // Only the two rank lines start with a text of their own, "Rank {0}". Every other line
            // starts empty.
            Set(texts, "wonTextSection1", Label(won, "wonTextSection1", "Rank {0}"));
            Set(texts, "loseTextSection2", Label(lost, "loseTextSection2", "Rank {0}"));
            Set(texts, "nameText", new[] { Label(result, "PlayerName", "") });
            Set(texts, "winAmountText", new[] { Label(won, "Prize", "") });
            Set(resultPanel, "textHandler", texts);
            // One confirm button, labeled OK.
            Set(resultPanel, "confirmButtons", new[] { TextButton(result, "ResultConfirmButton", "OK") });
            Set(board, "resultPanelController", resultPanel);
        }

        /// <summary>A list row: a text per key, but the keys ending in Pic/Image (a picture); its state reporter has no states.</summary>
        static Component Row(GameObject parent, string name, params string[] keys)
        {
            // Each key gets a child object of the same name under the row.
            GameObject row = Child(parent, name);
            Component item = row.AddComponent(T("ValbeTia.Utils.UI.ContentSectionItem"));
            Type propsType = T("ValbeTia.Utils.UI.ContentSectionItem+Properties");
            Type kind = T("ValbeTia.Utils.UI.ContentSectionItem+PropertiesType");
            List<object> props = new List<object>();
            foreach (string key in keys)
            {
                object p = Activator.CreateInstance(propsType, true);
                Set(p, "key", key);
                GameObject field = Child(row, key);
                // ActionImage is tested first, because it also ends in "Image" and would otherwise
                // get a RawImage. Other Pic/Image keys get a RawImage, and the rest get a Text
                // with propertiesType left unset. For example, ActionRow gives PlayerName a Text,
                // ProfileImage a RawImage and ActionImage an Image.
                if (key == "ActionImage")
                {
                    Set(p, "component", field.AddComponent<UnityEngine.UI.Image>());
                    Set(p, "propertiesType", Enum.Parse(kind, "Image"));
                }
                else if (key.EndsWith("Pic") || key.EndsWith("Image"))
                {
                    Set(p, "component", field.AddComponent<UnityEngine.UI.RawImage>());
                    Set(p, "propertiesType", Enum.Parse(kind, "RawImage"));
                }
                else
                {
                    Set(p, "component", field.AddComponent<UnityEngine.UI.Text>());
                }
                props.Add(p);
            }
            Set(item, "properties", ToArray(propsType, props));
            // The row's state reporter is a handler with an empty event list.
            Component reporter = row.AddComponent(T(UI + "GenericUnityEventTriggerHandler"));
            Set(reporter, "eventPropertieses", Array.CreateInstance(T(UI + "GenericUnityEventTriggerHandler+EventProperties"), 0));
            Set(item, "stateReporter", reporter);
            return item;
        }

        /// <summary>The settings panel (the top bar's setting button): music, sound effects and quick spin toggles.</summary>
        static void SettingPrefab()
        {
            GameObject prefab = Resources.Load<GameObject>(SettingPath);
            if (prefab.GetComponent<Canvas>() != null)
            {
                return;
            }
            prefab.AddComponent<Canvas>();
            string sp = UI + "Setting.SettingPanelControl";
            GameObject go = Child(prefab, "SettingPanel");
            Component panel = go.AddComponent(T(sp));
            Set(panel, "exitMask", Child(prefab, "SettingExitMask").AddComponent<UnityEngine.UI.Button>());
            Set(panel, "transitionHandler", FadeTransition(go));
            List<object> nodes = new List<object>();
            // Three toggles. Each is a ToggleNode with its own Toggle, mapped by the OptionType
            // parsed from the same name.
            foreach (string option in new[] { "ToggleBGM", "ToggleSFX", "ToggleQuickSpin" })
            {
                GameObject node = Child(go, option);
                Component toggleNode = node.AddComponent(T(UI + "Setting.ToggleNode"));
                UnityEngine.UI.Toggle toggle = node.AddComponent<UnityEngine.UI.Toggle>();
                // Each toggle is authored opposite to the value the room starts it with (music and sound on, quick spin off),
                // so the node's start-up change is the one it skips (SettingPanelNode.Setup).
                Set(toggle, "m_IsOn", option == "ToggleQuickSpin");
                Set(toggleNode, "toggleComponent", toggle);
                object reference = New(sp + "+NodeHandler+ReferenceProperties");
                Set(reference, "optionType", Enum.Parse(T(UI + "Setting.OptionType"), option));
                Set(reference, "nodeControl", toggleNode);
                nodes.Add(reference);
            }
            object handler = New(sp + "+NodeHandler");
            Set(handler, "referencePropertieses", ToArray(T(sp + "+NodeHandler+ReferenceProperties"), nodes));
            Set(panel, "nodeHandler", handler);
        }

        /// <summary>The jackpot meter under the top bar: the four tiers (scaled by the bet) and the button that folds it.</summary>
        static void TopJackpotPrefab()
        {
            GameObject prefab = Resources.Load<GameObject>(TopJackpotPath);
            if (prefab.GetComponent<Canvas>() != null)
            {
                return;
            }
            prefab.AddComponent<Canvas>();
            string j = UI + "Jackpot.JackPotTopBarController";
            GameObject bar = Child(prefab, "TopJackpot");
            Component controller = bar.AddComponent(T(j));
            List<object> categories = new List<object>();
            // One Text per tier under the bar, named after the tier.
            foreach (string tier in Tiers)
            {
                object category = New(j + "+CategoryProperties");
                Set(category, "category", Enum.Parse(T(UI + "Jackpot.JackpotCategory"), tier));
                Set(category, "textComponent", Child(bar, tier).AddComponent<UnityEngine.UI.Text>());
                categories.Add(category);
            }
            Set(controller, "categoryPropertieses", ToArray(T(j + "+CategoryProperties"), categories));
            // Both sprite collections start with no sprites.
            Set(controller, "iconImage", Sprites(bar, "Icon"));
            Set(controller, "pointingDirectionImage", Sprites(bar, "PointingDirection"));
            Set(controller, "toggleViewButton", Child(bar, "ToggleJackpotButton").AddComponent<UnityEngine.UI.Button>());
            Set(controller, "transitionHandler", FadeTransition(Child(bar, "Bar")));
            // The bar slides over 0.5 s on a linear curve, and the bet-amount sliding gets 0.3 s.
            Set(controller, "usualSlideDuration", 0.5f);
            Set(controller, "usualSlideCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            object sliding = New(j + "+BetAmountSlidingProperties");
            Set(sliding, "duration", 0.3f);
            Set(controller, "betAmountSlidingProperties", sliding);
        }

        /// <summary>
        /// A SpriteCollection with its Image on the same object and an empty sprite list.
        /// </summary>
        static Component Sprites(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            Component sprites = go.AddComponent(T(UI + "SpriteCollection"));
            Set(sprites, "imageComponent", go.AddComponent<UnityEngine.UI.Image>());
            Set(sprites, "propertieses", Array.CreateInstance(T(UI + "SpriteCollection+Properties"), 0));
            return sprites;
        }

        /// <summary>The jackpot winners panel (the top bar's jackpot button): a page per tier listing its last winners.</summary>
        static void JackpotWinnerPrefab()
        {
            GameObject prefab = Resources.Load<GameObject>(JackpotWinnerPath);
            if (prefab.GetComponent<Canvas>() != null)
            {
                return;
            }
            prefab.AddComponent<Canvas>();
            string j = UI + "Jackpot.VerticalJackpotPanelController";
            GameObject go = Child(prefab, "JackpotPanel");
            Component panel = go.AddComponent(T(j));
            Set(panel, "exitMask", Child(prefab, "JackpotExitMask").AddComponent<UnityEngine.UI.Button>());
            Set(panel, "transitionHandler", FadeTransition(go));
            GameObject scroll = Child(go, "Pages");
            // The pages scroll in a snapping scroll rect. Its Content snaps along a linear curve
            // in 0.2 s and is laid out by a grid.
            ValbeTia.Utils.UI.SnappableScrollRect scrollRect = scroll.AddComponent<ValbeTia.Utils.UI.SnappableScrollRect>();
            GameObject content = Child(scroll, "Content");
            content.AddComponent<ValbeTia.Utils.UI.UISnapper>();
            Set(content.GetComponent<ValbeTia.Utils.UI.UISnapper>(), "snapCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Set(content.GetComponent<ValbeTia.Utils.UI.UISnapper>(), "snapDuration", 0.2f);
            Set(scrollRect, "contentHolder", content.AddComponent<UnityEngine.UI.GridLayoutGroup>());
            Set(panel, "scrollRect", scrollRect);
            // Each string in the loop is both the child's name and the panel field it fills. Each
            // button's target graphic is an Image on its own object.
            foreach (string button in new[] { "nextButton", "previousButton" })
            {
                GameObject b = Child(go, button);
                UnityEngine.UI.Button reference = b.AddComponent<UnityEngine.UI.Button>();
                reference.targetGraphic = b.AddComponent<UnityEngine.UI.Image>();
                Set(panel, button, reference);
            }
            // Each tier's page lists its last three winners: name, amount, date, time and the game's thumbnail.
            string setter = UI + "Utils.GenericPropertiesSetter";
            List<object> pages = new List<object>();
            // Four pages, one per tier, each with three winner rows of five fields: 4 x 3 x 5 = 60
            // field objects.
            foreach (string tier in Tiers)
            {
                GameObject page = Child(content, tier + "Winners");
                object node = New(j + "+JackpotWinnersNodeReference");
                Set(node, "jackpotType", Enum.Parse(T(UI + "Jackpot.JackpotCategory"), tier));
                Array setters = Array.CreateInstance(T(setter), 3);
                for (int i = 0; i < 3; i++)
                {
                    GameObject row = Child(page, "Winner" + (i + 1));
                    Component rowSetter = row.AddComponent(T(setter));
                    List<object> fields = new List<object>();
                    foreach (string key in new[] { "Username", "Amount", "Date", "Time", "Thumbnail" })
                    {
                        GameObject field = Child(row, key);
                        object prop = New(setter + "+Properties");
                        Set(prop, "key", key);
                        Set(prop, "gameObject", field);
                        // Thumbnail is a GameObject field carrying GrabThumbnailUtility. The other
                        // four fields are Text fields.
                        if (key == "Thumbnail")
                        {
                            field.AddComponent<ValbeTia.Utils.GrabThumbnailUtility>();
                            Set(prop, "propertiesType", Enum.Parse(T(setter + "+PropertiesType"), "GameObject"));
                        }
                        else
                        {
                            field.AddComponent<UnityEngine.UI.Text>();
                            Set(prop, "propertiesType", Enum.Parse(T(setter + "+PropertiesType"), "Text"));
                        }
                        fields.Add(prop);
                    }
                    Set(rowSetter, "properties", ToArray(T(setter + "+Properties"), fields));
                    setters.SetValue(rowSetter, i);
                }
                Set(node, "nodePropertiesSetters", setters);
                pages.Add(node);
            }
            Set(panel, "jackpotWinnersNodeReferences", ToArray(T(j + "+JackpotWinnersNodeReference"), pages));
        }

        /// <summary>The top bar canvas: user name, coin balance, total jackpot, and the setting, jackpot and home buttons.</summary>
        static void TopBarPrefab()
        {
            GameObject prefab = Resources.Load<GameObject>(TopBarPath);
            if (prefab.GetComponent<Canvas>() != null)
            {
                return;
            }
            prefab.AddComponent<Canvas>();
            string tb = UI + "TopBar.";
            GameObject bar = Child(prefab, "TopBar");
            Component controller = bar.AddComponent(T(tb + "TopBarController"));
            object buttons = New(tb + "TopBarController+TopBarButtonHandler");
            Type propType = T(tb + "TopBarController+TopBarButtonHandler+Properties");
            // Three top-bar buttons. Each is a TopBarButton wrapping its own Button, typed by the
            // TopBarButtonType parsed from the same name.
            string[] names = { "Setting", "Jackpot", "Home" };
            Array props = Array.CreateInstance(propType, names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                GameObject go = Child(bar, names[i] + "Button");
                Component button = go.AddComponent(T(tb + "TopBarButton"));
                Set(button, "buttonReference", go.AddComponent<UnityEngine.UI.Button>());
                object p = Activator.CreateInstance(propType, true);
                Set(p, "buttonType", Enum.Parse(T(tb + "TopBarButtonType"), names[i]));
                Set(p, "buttonControl", button);
                props.SetValue(p, i);
            }
            Set(buttons, "propertieses", props);
            Set(controller, "topBarButtonHandler", buttons);
            Set(controller, "userNameText", Child(bar, "UserName").AddComponent<UnityEngine.UI.Text>());
            // The balance and the total jackpot are number sliders, so their changes count over
            // NumberSlider's 0.5 s.
            Set(controller, "coinsBalanceTextSlider", NumberSlider(bar, "CoinsBalance"));
            Set(controller, "totalJackpotTextSlider", NumberSlider(bar, "TotalJackpot"));
        }

        /// <summary>
        /// The room's events the top bar reacts to: the jackpot status gives the total jackpot. (The scene links them to the
        /// top bar the room generates; the stand-in engine keeps no argument-passing links, so the link finds it when called.)
        /// </summary>
        static void SetupTopBarEvents(GameObject root)
        {
            // The reactor finds the dispatcher under root; SetupRoom adds it before calling this.
            Component reactor = Child(root, "TopBarEvents").AddComponent(T(UI + "EventDispatcherReactor"));
            Set(reactor, "registerOnAwake", true);
            Set(reactor, "eventDispatcher", root.GetComponentInChildren(T(UI + "EventDispatcher"), true));
            Type topBar = T(UI + "TopBar.TopBarController");
            MethodInfo jackpotUpdated = topBar.GetMethod("JackpotDataUpdated");
            // The top bar is searched under root, inactive objects included, each time the event
            // fires. The event's argument array is passed to the method as its only argument.
            Set(reactor, "listenerHandler", Listeners(new KeyValuePair<string, Action<object[]>>("Jackpot_JackpotStatusUpdated",
                p => jackpotUpdated.Invoke(root.GetComponentInChildren(topBar, true), new object[] { p }))));
        }

        /// <summary>
        /// The paytable (the play bar's paytable button): a page of each paying symbol's pays for 3, 4 and 5 at the current bet,
        /// and a page of the paylines; next/previous turn the pages, the exit mask closes it. The bet reaches it by event.
        /// </summary>
        static void SetupPaytable(GameObject root, Component smc)
        {
            string pt = UI + "PayTable.";
            GameObject go = Child(root, "Paytable");
            Component paytable = go.AddComponent(T(pt + "PaytableController"));
            // The controller is given its paytable. Opening, closing and page turning are wired
            // with non-persistent listeners.
            Set(smc, "paytableController", paytable);
            Set(paytable, "panelTransitionHandler", FadeTransition(go));
            Set(paytable, "actionExecutor", go.AddComponent(T(UI + "GenericActionListExecutor")));
            GameObject content = Child(go, "Content");
            Set(paytable, "contentTransitionHandler", FadeTransition(content));
            GameObject pays = Child(content, "SymbolPays");
            GameObject paylines = Child(content, "Paylines");
            // Two pages in order: symbol pays, then paylines. ChangeItem(true) moves forward and
            // ChangeItem(false) moves back.
            Set(paytable, "contents", new[] { pays, paylines });
            MethodInfo hide = paytable.GetType().GetMethod("Hide", Type.EmptyTypes);
            MethodInfo toggle = paytable.GetType().GetMethod("Toggle", Type.EmptyTypes);
            MethodInfo change = paytable.GetType().GetMethod("ChangeItem", new[] { typeof(bool) });
            GameObject exitMask = Child(root, "PaytableExitMask");
            // The exit mask is a child of root, not of the paytable. Its Button calls Hide.
            exitMask.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => hide.Invoke(paytable, null));
            Set(paytable, "exitMask", exitMask);
            GameObject next = Child(go, "PaytableNext");
            next.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => change.Invoke(paytable, new object[] { true }));
            Set(paytable, "nextButton", next);
            GameObject previous = Child(go, "PaytablePrevious");
            previous.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => change.Invoke(paytable, new object[] { false }));
            Set(paytable, "previousButton", previous);
            // FindChild throws if NormalPlayBar is missing. LayoutEntry created it earlier in
            // SetupRoom.
            GameObject open = Child(FindChild(root, "NormalPlayBar"), "PaytableButton");
            open.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => toggle.Invoke(paytable, null));

            // A row per paying symbol (wild and 4..10; scatter, bonus and jackpot pay no line): count and amount for 3, 4, 5.
            Component dynamicPay = pays.AddComponent(T(pt + "DynamicPayController"));
            string ds = pt + "DynamicPaySymbol";
            List<object> symbols = new List<object>();
            // Ids 1..10 without 2 and 3 give eight rows: ids 1 and 4..10. The jackpot id 11 lies
            // beyond PayingSymbols and gets no row.
            for (int id = 1; id <= PayingSymbols; id++)
            {
                if (id == ScatterId || id == BonusId)
                {
                    continue;
                }
                GameObject row = Child(pays, "Pays" + id);
                Component paySymbol = row.AddComponent(T(ds));
                Set(paySymbol, "symbolIds", new[] { id });
                List<object> payObjects = new List<object>();
                // Three pay objects per row, for 3, 4 and 5 of a kind. Each uses WinN as its
                // indicator, CountN for the count text and PayN for the amount text.
                for (int count = 3; count <= 5; count++)
                {
                    object payObject = New(ds + "+PayObject");
                    object refs = New(ds + "+PayObject+ComponentReference");
                    Set(refs, "indicatorObject", Child(row, "Win" + count));
                    Set(refs, "symbolCountText", Child(row, "Count" + count).AddComponent<UnityEngine.UI.Text>());
                    Set(refs, "winAmountText", Child(row, "Pay" + count).AddComponent<UnityEngine.UI.Text>());
                    Set(payObject, "payObjectProperties", refs);
                    payObjects.Add(payObject);
                }
                Set(paySymbol, "payObjects", ToArray(T(ds + "+PayObject"), payObjects));
                symbols.Add(paySymbol);
            }
            Set(dynamicPay, "paySymbolObjects", ToArray(T(ds), symbols));
            Set(paytable, "dynamicPayHandler", dynamicPay);

            // The bet the player sets reaches the pays.
            Component reactor = Child(go, "PaytableEvents").AddComponent(T(UI + "EventDispatcherReactor"));
            Set(reactor, "registerOnAwake", true);
            Set(reactor, "eventDispatcher", root.GetComponentInChildren(T(UI + "EventDispatcher"), true));
            MethodInfo betChanged = paytable.GetType().GetMethod("ReceivedBetAmountChanged");
            // Each total bet update is passed to ReceivedBetAmountChanged as its only argument.
            Set(reactor, "listenerHandler", Listeners(new KeyValuePair<string, Action<object[]>>("Generic_TotalBetAmountUpdated", p => betChanged.Invoke(paytable, new object[] { p }))));
        }

        /// <summary>
        /// Room 7300's wild presenter: a reel landing all wilds gets a wild reel over it, held through the re-spin the
        /// server sends and removed after. It follows the room's spin start, maturity and login by event.
        /// </summary>
        static void SetupWildPresenter(GameObject root, Component smc)
        {
            Type presenterType = T(UI + "SlotRoom7300.Room7300WildPresenter");
            GameObject go = Child(root, "WildPresenter");
            Component presenter = go.AddComponent(presenterType);
            // The presenter looks for id 1, the wild, and presents over 1 s.
            Set(presenter, "targetId", WildId);
            Set(presenter, "presentationDuration", 1f);
            Set(presenter, "smc", smc);
            Set(presenter, "targetReelController", Get(smc, "reelController"));
            // The wild reel copied over each reel of wilds; it removes itself when told the wilds are gone.
            GameObject wildReel = Child(go, "WildReel");
            // The wild reel is an inactive template. The OnDestroyed key of its event handler
            // calls DestroySelf on its presenter behaviour.
            wildReel.SetActive(false);
            Component events = wildReel.AddComponent(T(UI + "GenericUnityEventTriggerHandler"));
            Component destroyer = wildReel.AddComponent<ValbeTia.SlotMachine.UnityUI.ResultPresent.HoneyGold.HoneyGoldWildPresenterBehaviour>();
            UnityEngine.Events.UnityEvent destroyed = new UnityEngine.Events.UnityEvent();
            PersistentCalls.Add(destroyed, destroyer, "DestroySelf");
            object destroyedEvent = New(UI + "GenericUnityEventTriggerHandler+EventProperties");
            Set(destroyedEvent, "key", "OnDestroyed");
            Set(destroyedEvent, "listener", destroyed);
            Set(events, "eventPropertieses", ToArray(T(UI + "GenericUnityEventTriggerHandler+EventProperties"), new List<object> { destroyedEvent }));
            // This field takes the template's event handler component, not its GameObject.
            Set(presenter, "wildReelPrefab", events);
            Array executors = Array.CreateInstance(T(UI + "Reel.ReelResultPresentExecutor"), 1);
            executors.SetValue(presenter, 0);
            // Replaces the presenter list with the wild presenter alone. AddClimaxPresenter
            // appends to the list afterwards.
            Set(smc, "reelResultPresentExecutors", executors);

            Component reactor = Child(go, "WildPresenterEvents").AddComponent(T(UI + "EventDispatcherReactor"));
            Set(reactor, "registerOnAwake", true);
            Set(reactor, "eventDispatcher", root.GetComponentInChildren(T(UI + "EventDispatcher"), true));
            MethodInfo spinStarted = presenterType.GetMethod("OnSpinStarted");
            MethodInfo matured = presenterType.GetMethod("OnResultMatured");
            MethodInfo initChecking = presenterType.GetMethod("DoInitChecking");
            // The presenter is driven by three events: spin requested, result matured and loading
            // completed. The events' arguments are ignored.
            Set(reactor, "listenerHandler", Listeners(
                new KeyValuePair<string, Action<object[]>>("Spin_SpinRequested", p => spinStarted.Invoke(presenter, null)),
                new KeyValuePair<string, Action<object[]>>("Spin_ResultPresentMatured", p => matured.Invoke(presenter, null)),
                new KeyValuePair<string, Action<object[]>>("Generic_LoadingCompleted", p => initChecking.Invoke(presenter, null))));
        }

        /// <summary>The reel-by-reel presenter that holds the climax reels before they stop, next to the room's own presenters.</summary>
        static void AddClimaxPresenter(GameObject root, Component smc)
        {
            // Appends instead of replacing. With the room presenter already set, the one-element
            // array becomes two: [room presenter, climax].
            Component climax = Child(root, "ClimaxPresenter").AddComponent(T(UI + "Reel.ReelByReelReelResultPresentor"));
            // The list is read back from the controller, so this must run after the room's own
            // presenter has been set.
            Array own = (Array)Get(smc, "reelResultPresentExecutors");
            Array executors = Array.CreateInstance(T(UI + "Reel.ReelResultPresentExecutor"), own.Length + 1);
            // Copies the existing presenters in their order, then puts the climax presenter last,
            // at index own.Length.
            Array.Copy(own, executors, own.Length);
            executors.SetValue(climax, own.Length);
            Set(smc, "reelResultPresentExecutors", executors);
        }

        /// <summary>
        /// Finds a child by name with Transform.Find. A missing child gives null, and the
        /// .gameObject access then throws, so callers only use it for children created earlier.
        /// </summary>
        static GameObject FindChild(GameObject root, string name)
        {
            return root.transform.Find(name).gameObject;
        }

        /// <summary>An EventDispatcherReactor's listeners: each slot machine event with what it calls.</summary>
        static object Listeners(params KeyValuePair<string, Action<object[]>>[] links)
        {
            string r = UI + "EventDispatcherReactor+";
            object handler = New(r + "ListenerHandler");
            List<object> props = new List<object>();
            foreach (KeyValuePair<string, Action<object[]>> link in links)
            {
                object p = New(r + "ListenerHandler+Properties");
                // The event id is parsed from the key's name in SlotMachineEvent. A key not in
                // that enum makes Enum.Parse throw during setup.
                Set(p, "eventId", Enum.Parse(T(UI + "SlotMachineEvent"), link.Key));
                // Each pair gets its own listener, created as an EventListener and used through
                // UnityEvent<object[]>.
                UnityEngine.Events.UnityEvent<object[]> listener = (UnityEngine.Events.UnityEvent<object[]>)New(r + "EventListener");
                listener.AddListener(new UnityEngine.Events.UnityAction<object[]>(link.Value));
                Set(p, "eventListener", listener);
                props.Add(p);
            }
            Set(handler, "listenerPropertieses", ToArray(T(r + "ListenerHandler+Properties"), props));
            return handler;
        }

        /// <summary>
        /// Slides over 0.5 s by default; callers that need another duration set it afterwards.
        /// </summary>
        static Component NumberSlider(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            Component slider = go.AddComponent(T(UI + "UITextNumberSlider"));
            Set(slider, "textComponent", go.AddComponent<UnityEngine.UI.Text>());
            Set(slider, "slideDuration", 0.5f);
            return slider;
        }

        /// <summary>The error message canvas: its panel (title, code and text, confirm or yes/no buttons) and the English texts.</summary>
        static void ErrorMessagePrefab()
        {
            GameObject prefab = Resources.Load<GameObject>(ErrorMessagePath);
            if (prefab.GetComponent<Canvas>() != null)
            {
                return;
            }
            prefab.AddComponent<Canvas>();
            string em = UI + "ErrorMessage.";
            GameObject holder = Child(prefab, "ErrorMessage");
            Component controller = holder.AddComponent(T(em + "ErrorMessageController"));
            // An unknown error type falls back to UnknwonError, which has its own text below.
            Set(controller, "fallbackErrorType", Enum.Parse(T(em + "ErrorMessageType"), "UnknwonError"));

            string lr = em + "ErrorMessageController+LanguageTextReference";
            object texts = New(lr);
            // The locale enum type is taken from the runtime type of the current fallbackLocale
            // value, and EN is parsed from it.
            object en = Enum.Parse(Get(texts, "fallbackLocale").GetType(), "EN");
            // Nine error types. Each entry holds the enum name, a title and a description, in
            // English only.
            string[][] messages =
            {
                new[] { "BadRequest", "Error", "The request could not be handled." },
                new[] { "UnAuthorize", "Session expired", "Please log in again." },
                new[] { "InvalidBet", "Invalid bet", "This bet is not allowed." },
                new[] { "InsufficientCoin", "Insufficient coins", "You do not have enough coins for this bet." },
                new[] { "UnsupportedProtocol", "Update required", "Please update the game." },
                new[] { "IntervalServerError", "Server error", "Please try again later." },
                new[] { "ForceExitGame", "Exit game", "The game will close." },
                new[] { "ConnectionTimeOut", "Connection lost", "Please check your connection." },
                new[] { "UnknwonError", "Error", "Something went wrong." },
            };
            Type propType = T(lr + "+Properties");
            Type langType = T(lr + "+LanguageProperties");
            Array props = Array.CreateInstance(propType, messages.Length);
            for (int i = 0; i < messages.Length; i++)
            {
                // One LanguageProperties per error, with locale EN, wrapped in a one-element
                // array.
                object lang = Activator.CreateInstance(langType, true);
                Set(lang, "locale", en);
                Set(lang, "titleString", messages[i][1]);
                Set(lang, "descriptionString", messages[i][2]);
                Array langs = Array.CreateInstance(langType, 1);
                langs.SetValue(lang, 0);
                object p = Activator.CreateInstance(propType, true);
                Set(p, "errorType", Enum.Parse(T(em + "ErrorMessageType"), messages[i][0]));
                Set(p, "languageProperties", langs);
                props.SetValue(p, i);
            }
            Set(texts, "errorTypePropertieses", props);
            // No locale-independent texts (the array is empty); EN is set as the fallback locale.
            Set(texts, "fallbackProperties", Array.CreateInstance(langType, 0));
            Set(texts, "fallbackLocale", en);
            Set(controller, "languageTextReference", texts);

            // The panel copied for each error, kept inactive.
            GameObject node = Child(holder, "ErrorPanel");
            // The template panel is inactive, so the template itself never shows.
            node.SetActive(false);
            Component panel = node.AddComponent(T(em + "ErrorMessageNode"));
            Set(panel, "titleText", Child(node, "Title").AddComponent<UnityEngine.UI.Text>());
            Set(panel, "descriptionText", Child(node, "Description").AddComponent<UnityEngine.UI.Text>());
            Set(panel, "exitMask", Child(node, "ExitMask"));
            Set(panel, "transitionHandler", FadeTransition(node));
            // Two button layouts: Confirm with one button and YesNo with two. The first string of
            // each entry is the layout name.
            string[][] layouts = { new[] { "Confirm", "ConfirmButton" }, new[] { "YesNo", "YesButton", "NoButton" } };
            Type refType = T(em + "ErrorMessageNode+LayoutReference");
            Array refs = Array.CreateInstance(refType, layouts.Length);
            for (int i = 0; i < layouts.Length; i++)
            {
                object lref = Activator.CreateInstance(refType, true);
                GameObject layoutHolder = Child(node, layouts[i][0]);
                Set(lref, "layout", Enum.Parse(T(em + "ErrorMessageLayout"), layouts[i][0]));
                Set(lref, "layoutHolder", layoutHolder);
                // The reactor count is the entry's length minus the name. For YesNo, 3 entries
                // give 2 reactors: YesButton at 0 and NoButton at 1.
                Array reactors = Array.CreateInstance(T(UI + "SelectableEventReactor"), layouts[i].Length - 1);
                for (int b = 1; b < layouts[i].Length; b++)
                {
                    reactors.SetValue(Child(layoutHolder, layouts[i][b]).AddComponent(T(UI + "SelectableEventReactor")), b - 1);
                }
                Set(lref, "buttons", reactors);
                refs.SetValue(lref, i);
            }
            Set(panel, "layoutReferences", refs);
            Set(controller, "errorMessageNode", panel);
        }

        /// <summary>A canvas-group fade, as the scene's panels show and hide.</summary>
        static ValbeTia.Utils.UI.UITransitionHandler FadeTransition(GameObject go)
        {
            // Each panel faded this way gets its own CanvasGroup, fading from alpha 0 to 1 over
            // 0.2 s on a linear curve.
            ValbeTia.Utils.UI.UITransitionHandler transition = go.AddComponent<ValbeTia.Utils.UI.UITransitionHandler>();
            Set(transition, "transitionType", ValbeTia.Utils.UI.UITransitionHandler.TransitionType.CanvasFade);
            Set(transition, "curve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Set(transition, "transitionDuration", 0.2f);
            transition.canvasFadeTransitionExecutor = new ValbeTia.Utils.UI.UITransitionHandler.CanvasFadeTransitionExecutor { startAlpha = 0f, endAlpha = 1f, canvasGroup = go.AddComponent<CanvasGroup>() };
            return transition;
        }

        /// <summary>The loading indicator prefab (Resources "LoadingIndicatorManager") with what it holds.</summary>
        static void LoadingIndicatorPrefab()
        {
            // Patched once. A prefab that already has the manager is left alone.
            GameObject prefab = Resources.Load<GameObject>("LoadingIndicatorManager");
            if (prefab.GetComponent<LoadingIndicatorManager>() == null)
            {
                LoadingIndicatorManager manager = prefab.AddComponent<LoadingIndicatorManager>();
                GameObject title = Child(prefab, "title");
                title.AddComponent<UnityEngine.UI.Text>();
                manager.title = title;
                // The manager's fields are filled only after title has been set.
                Engine.FillSerializedFields(manager);
            }
        }

        /// <summary>Fills every script's scene references now (as the scene loads), so the setup can finish what they hold.</summary>
        static void FillAll(GameObject root)
        {
            // Repeats full passes over the hierarchy, inactive objects included, until a pass
            // finds no component it has not filled yet. Components that appear during one pass are
            // filled on the next.
            HashSet<Component> done = new HashSet<Component>();
            bool more = true;
            while (more)
            {
                more = false;
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                {
                    // Transforms are skipped. When done.Add returns false, the component was
                    // already filled in an earlier pass.
                    if (c is Transform || !done.Add(c))
                    {
                        continue;
                    }
                    Engine.FillSerializedFields(c);
                    // Any new fill forces another pass. For example, a hierarchy that gains
                    // nothing takes two passes: the first fills everything, and the second finds
                    // nothing new.
                    more = true;
                }
            }
        }

        /// <summary>The scene's transitions fade a graphic of their own object (an image) along a straight curve.</summary>
        static void SetupTransitions(GameObject root)
        {
            // Walks every UITransitionHandler under root, inactive ones too, after FillAll.
            foreach (ValbeTia.Utils.UI.UITransitionHandler transition in root.GetComponentsInChildren<ValbeTia.Utils.UI.UITransitionHandler>(true))
            {
                // A handler without a curve gets a linear 0 to 1 curve. One already set, for
                // example by FadeTransition, keeps its own.
                if (Get(transition, "curve") == null)
                {
                    Set(transition, "curve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
                }
                // Only GraphicFade handlers are given a graphic: an Image already on the same
                // object, or else a new one, fading to alpha 1. A handler that already has a
                // graphic is left unchanged.
                if (transition.CurrentTransitionType == ValbeTia.Utils.UI.UITransitionHandler.TransitionType.GraphicFade)
                {
                    if (transition.graphicFadeTransitionExecutor == null)
                    {
                        transition.graphicFadeTransitionExecutor = new ValbeTia.Utils.UI.UITransitionHandler.GraphicFadeTransitionExecutor();
                    }
                    if (transition.graphicFadeTransitionExecutor.graphic == null)
                    {
                        UnityEngine.UI.Image image = transition.GetComponent<UnityEngine.UI.Image>() ?? transition.gameObject.AddComponent<UnityEngine.UI.Image>();
                        transition.graphicFadeTransitionExecutor.graphic = image;
                        transition.graphicFadeTransitionExecutor.endAlpha = 1f;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the controller's DefaultSpec on that same object: bets, auto-spin counts, symbols
        /// with their pays, the scatter climax, paylines and delays.
        /// </summary>
        static void SetupDefaultSpec(RoomDef room, object spec, GameObject symbolPrefabs)
        {
            string s = UI + "DefaultSpec+";
            object betValue = New(s + "BetValue");
            Set(betValue, "availableBetValues", room.LineBets);
            Set(spec, "betValue", betValue);

            object autoSpin = New(s + "AutoSpin");
            // The auto-spin counts the drop-down offers.
            Set(autoSpin, "availableAutoSpinCount", new[] { 10, 25, 50, 100 });
            Set(spec, "autoSpin", autoSpin);

            object symbol = New(s + "Symbol");
            // One wild id. Scatter 2 is the free-spin id, 3 is the bonus id, and the jackpot id
            // comes from the room (11).
            Set(symbol, "wildIds", new[] { WildId });
            Set(symbol, "freeSpinId", ScatterId);
            Set(symbol, "bonusId", BonusId);
            Set(symbol, "jackpotId", room.JackpotId);
            Type propsType = T(s + "Symbol+SymbolProperties");
            Type payType = T(s + "Symbol+SymbolProperties+PayInfo");
            // Index id - 1 holds symbol id, so ids 1..SymbolCount fill indexes 0..SymbolCount-1
            // with no gap.
            Array props = Array.CreateInstance(propsType, room.SymbolCount);
            for (int id = 1; id <= room.SymbolCount; id++)
            {
                GameObject symbolObject = Child(symbolPrefabs, "Symbol" + id);
                Component reelSymbol = symbolObject.AddComponent(T(UI + "Reel.ReelObjectSymbol"));
                Set(reelSymbol, "id", id);
                object p = Activator.CreateInstance(propsType, true);
                Set(p, "symbolId", id);
                Set(p, "reelObjectSymbol", reelSymbol);
                // The paytable the server pays (SlotRoomSpec.Build): 3, 4 and 5 of a kind per line bet.
                int rank = PayingSymbols + 1 - id;
                // Rank falls as the id rises. Id 1 gives rank 10 and pays 12, 45 and 220. Id 10
                // gives rank 1 and pays 3, 9 and 40. Id 11 gives rank 0, and the next line gives
                // it no pays.
                int[] pays = { 2 + rank, 5 + rank * 4, 20 + rank * 20 };
                // Symbols above PayingSymbols (the jackpot, 11) get an empty pay list, so they pay
                // no line.
                Array payInfos = Array.CreateInstance(payType, id > PayingSymbols ? 0 : 3);
                for (int k = 0; k < payInfos.Length; k++)
                {
                    object pay = Activator.CreateInstance(payType, true);
                    // Counts 3, 4 and 5 sit at k = 0, 1 and 2.
                    Set(pay, "count", k + 3);
                    Set(pay, "amount", pays[k]);
                    payInfos.SetValue(pay, k);
                }
                Set(p, "payInfos", payInfos);
                props.SetValue(p, id - 1);
            }
            Set(symbol, "symbolPropertieses", props);
            // The climax: two scatters landed make the reels after them wait (three start the free spins).
            object climax = New(s + "Symbol+ClimaxInfo");
            // Only the scatter has a climax, and no reel index is listed as active.
            Set(climax, "ids", new[] { ScatterId });
            Set(climax, "activeReelIndexes", new int[0]);
            Set(climax, "countRequiredToTrigger", 3);
            // The array's element type is taken from climax's own runtime type.
            Set(symbol, "climaxInfos", ToArray(climax.GetType(), new List<object> { climax }));
            Set(spec, "symbol", symbol);

            // The 20 standard paylines, the rows the client draws (row 0 at the top).
            object line = New(s + "Line");
            Type lineType = T(UI + "Line.LineController+LinePropertiesHandler+LineProperties");
            // The paylines are read from the server's SlotRoomSpec, so the lines the client draws
            // are the server's lines.
            int[][] standard = GameServer.Slot.SlotRoomSpec.StandardLines;
            Array lineProps = Array.CreateInstance(lineType, standard.Length);
            for (int i = 0; i < standard.Length; i++)
            {
                // Each LineProperties is built by its constructor from one line's row array.
                lineProps.SetValue(Activator.CreateInstance(lineType, new object[] { standard[i] }), i);
            }
            Set(line, "winLineProperties", lineProps);
            Set(spec, "line", line);

            object delay = New(s + "Delay");
            Set(delay, "preCrucialEventTriggerDelay", 0.2f);
            Set(delay, "minReelSpinDuration", 0.5f);
            Set(delay, "minResultPresentMatureTime", 0.5f);
            object autoSpinDelay = New(s + "Delay+AutoSpin");
            // Between auto spins the room waits 1 s after a hit, 0.3 s after a miss and 1.5 s
            // after a crucial event.
            Set(autoSpinDelay, "hitDelay", 1f);
            Set(autoSpinDelay, "missDelay", 0.3f);
            Set(autoSpinDelay, "crucialDelay", 1.5f);
            Set(delay, "autoSpinDelay", autoSpinDelay);
            // The win counter rolls for 1 s, 2 s from 5 times the bet, 3 s from 10 times.
            string loop = s + "Delay+WinAmountCoinLoop+";
            object coinLoop = New(s + "Delay+WinAmountCoinLoop");
            List<object> loopLayouts = new List<object>();
            // Base play and free spins get the same three count tiers.
            foreach (string layout in new[] { "Normal", "FreeSpin" })
            {
                object lp = New(loop + "LayoutProperties");
                Set(lp, "layout", Enum.Parse(T(Controller + "+MainLayoutHandler+Layout"), layout));
                List<object> measures = new List<object>();
                // Pairs of amount and duration. A win of 7 times the bet is past 5 but below 10,
                // so its count rolls for 2 s.
                float[][] tiers = { new[] { 0f, 1f }, new[] { 5f, 2f }, new[] { 10f, 3f } };
                foreach (float[] tier in tiers)
                {
                    object m = New(loop + "LayoutProperties+AmountMeasureProperties");
                    Set(m, "amount", tier[0]);
                    Set(m, "duration", tier[1]);
                    measures.Add(m);
                }
                Set(lp, "measurePropertieses", ToArray(T(loop + "LayoutProperties+AmountMeasureProperties"), measures));
                loopLayouts.Add(lp);
            }
            Set(coinLoop, "layoutPropertieses", ToArray(T(loop + "LayoutProperties"), loopLayouts));
            Set(delay, "winAmountCoinLoop", coinLoop);
            Set(spec, "delay", delay);
        }

        /// <summary>
        /// Builds one layout entry with its play bar, a child of root named barName. The play bar
        /// interface type is given by name.
        /// </summary>
        static object LayoutEntry(RoomDef room, GameObject root, Type layoutType, Type layoutEnum, string layout, string barName, string barType)
        {
            object entry = Activator.CreateInstance(layoutType, true);
            Set(entry, "layout", Enum.Parse(layoutEnum, layout));
            // Neither layout turns on any extra objects.
            Set(entry, "objectsToEnable", new GameObject[0]);
            GameObject bar = Child(root, barName);
            Component playBar = bar.AddComponent(T(barType));
            Set(entry, "playBarInterface", playBar);
            Set(playBar, "betInfoPanel", BetInfo(bar));
            // Only the Normal layout gets the auto-spin drop-down and the stop-auto-spin button;
            // the free-spin bar gets neither.
            if (layout == "Normal")
            {
                // The auto-spin choice: a button that opens the list of counts ("Item0".., each showing its count).
                GameObject dropDown = Child(bar, "AutoSpinDropDown");
                Component group = dropDown.AddComponent(T(UI + "SelectableItemGroup"));
                Set(group, "toggleButton", Child(dropDown, "AutoSpinButton").AddComponent<UnityEngine.UI.Button>());
                GameObject items = Child(dropDown, "AutoSpinItems");
                Set(group, "itemHolder", items.transform);
                GameObject template = Child(items, "ItemTemplate");
                Child(template, "Text").AddComponent<UnityEngine.UI.Text>();
                // The item template is a Button with a Text child, and the group's items are built
                // from it.
                Set(group, "itemTemplate", template.AddComponent<UnityEngine.UI.Button>());
                Set(playBar, "autoSpinDropDown", group);
                // The remaining count shows on the stop-auto-spin button and hides with it when the auto spin ends.
                GameObject stop = Child(bar, "stopAutoSpinButton");
                Set(playBar, "stopAutoSpinButton", stop.AddComponent(T(UI + "SelectableEventReactor")));
                Set(playBar, "autoSpinRemainingCountText", Child(stop, "autoSpinRemainingCountText").AddComponent<UnityEngine.UI.Text>());
                Set(playBar, "autoSpinRemainingCountImage", Child(stop, "autoSpinRemainingCountImage").AddComponent<UnityEngine.UI.Image>());
            }
            // The scene's play-bar event script: the one concrete PlayBarEventExecutor the build holds.
            Type executor = Concrete(UI + "PlayBar.PlayBarEventExecutor");
            // Without a concrete executor the entry gets no eventExecutor. The room still loads,
            // and the log line names the scene.
            if (executor != null)
            {
                Set(entry, "eventExecutor", bar.AddComponent(executor));
            }
            else
            {
                Console.WriteLine("[slot] " + room.Scene + ": no concrete PlayBarEventExecutor in the build");
            }
            return entry;
        }

        /// <summary>The play bar's message line and win counter, with the message of each situation.</summary>
        static Component BetInfo(GameObject bar)
        {
            GameObject go = Child(bar, "BetInfo");
            Component panel = go.AddComponent(T(UI + "BetInfoPanel"));
            Set(panel, "messageText", Child(go, "Message").AddComponent<UnityEngine.UI.Text>());
            Set(panel, "winAmountText", Child(go, "WinAmount").AddComponent<UnityEngine.UI.Text>());
            // Six situations with English texts. "Line {0} wins {1}" takes two values.
            string[][] messages =
            {
                new[] { "Idle", "Press spin to play" }, new[] { "PreSpin", "Good luck!" }, new[] { "WinBet", "You win!" },
                new[] { "ShowWinLine", "Line {0} wins {1}" }, new[] { "NotWinBet", "Better luck next time" }, new[] { "EventWin", "Feature win!" },
            };
            Type propType = T(UI + "BetInfoPanel+MessageProperties");
            List<object> props = new List<object>();
            foreach (string[] m in messages)
            {
                object p = Activator.CreateInstance(propType, true);
                Set(p, "situation", Enum.Parse(T(UI + "BetInfoPanel+Situation"), m[0]));
                Set(p, "message", m[1]);
                // Every message gets aliveTime 0.
                Set(p, "aliveTime", 0f);
                props.Add(p);
            }
            Set(panel, "messagePropertieses", ToArray(propType, props));
            return panel;
        }

        // Events as constant checkers: a live value (left) compared with a constant (right, key Undefined, never updated).
        static void SetupCrucialEvents(RoomDef room, Component checker)
        {
            string c = UI + "CrucialEventConditionChecker+";
            // The values NetworkRequestType is compared with: 1 for a spin and 3 for a free spin.
            const int Spin = 1, FreeSpin = 3;
            // Each event lists its conditions. FreeSpin lists AddFreeSpinCount above 0 and request
            // type 1. FreeSpinRetrigger lists AddFreeSpinCount above 0 and request type 3. BigWin
            // lists WinAmountRatio of 10 or more, so a win of 12 times the bet satisfies it.
            List<object> events = new List<object>
            {
                CrucialEvent(c, "FreeSpin", Cond(c, "AddFreeSpinCount", "MoreThan", 0), Cond(c, "NetworkRequestType", "Equals", Spin)),
                CrucialEvent(c, "FreeSpinRetrigger", Cond(c, "AddFreeSpinCount", "MoreThan", 0), Cond(c, "NetworkRequestType", "Equals", FreeSpin)),
                CrucialEvent(c, "FreeSpinFinish", Cond(c, "NetworkRequestType", "Equals", FreeSpin), Cond(c, "FreeSpinMode", "Equals", 0)),
                CrucialEvent(c, "Jackpot", Cond(c, "JackpotType", "MoreThanOrEquals", 0)),
                CrucialEvent(c, "BonusGame", Cond(c, "BonusWinAmount", "MoreThan", 0)),
                CrucialEvent(c, "BigWin", Cond(c, "WinAmountRatio", "MoreThanOrEquals", 10)),
                CrucialEvent(c, "FiveOfAKind", Cond(c, "HighestWinSymbolCount", "MoreThanOrEquals", 5)),
            };
            // PreFreespin goes in at index 0, ahead of the other seven events.
            if (room.PreFreeSpin)
            {
                // The server answers the trigger with the free spins pending (mode 2) until the PreFreeSpin request.
                events.Insert(0, CrucialEvent(c, "PreFreespin", Cond(c, "FreeSpinMode", "Equals", 2), Cond(c, "NetworkRequestType", "Equals", Spin)));
            }
            Set(checker, "crucialEventPropertieses", ToArray(T(c + "CrucialEventProperties"), events));

            Type keyType = T(c + "ConditionChecker");
            List<object> keys = new List<object>();
            // One ConditionCheckerProperties for each value of the ConditionChecker enum,
            // Undefined included.
            foreach (object key in Enum.GetValues(keyType))
            {
                object k = New(c + "ConditionCheckerProperties");
                Set(k, "key", key);
                keys.Add(k);
            }
            Set(checker, "conditionCheckerPropertieses", ToArray(T(c + "ConditionCheckerProperties"), keys));
        }

        /// <summary>
        /// Builds one event: its type is parsed by name, and its conditions keep the order they
        /// were given in.
        /// </summary>
        static object CrucialEvent(string c, string eventType, params object[] conditions)
        {
            object e = New(c + "CrucialEventProperties");
            Set(e, "crucialEvent", Enum.Parse(T(c + "CrucialEventType"), eventType));
            Set(e, "conditions", ToArray(T(c + "CrucialEventProperties+ConditionProperties"), new List<object>(conditions)));
            return e;
        }

        /// <summary>
        /// For example, Cond(c, "WinAmountRatio", "MoreThanOrEquals", 10) gives a WinAmountRatio
        /// left side with value 0 and an Undefined right side holding 10, compared by
        /// MoreThanOrEquals.
        /// </summary>
        static object Cond(string c, string key, string comparer, float constant)
        {
            Type entity = T(c + "CheckerEntity");
            Type keyType = T(c + "ConditionChecker");
            object cond = New(c + "CrucialEventProperties+ConditionProperties");
            Set(cond, "leftChecker", Activator.CreateInstance(entity, Enum.Parse(keyType, key), 0f, -1));
            Set(cond, "comparer", Enum.Parse(T(c + "ConditionType"), comparer));
            Set(cond, "rightChecker", Activator.CreateInstance(entity, Enum.Parse(keyType, "Undefined"), constant, -2));
            return cond;
        }

        // "Crucial": pop-outs of the triggered events, then the lines, then the free spins' summary or start; "Normal": the lines.
        static void SetupResultPresent(RoomDef room, object handler)
        {
            string r = Controller + "+ResultPresentHandler+";
            Type setType = T(r + "ActionPropertiesSet");
            Type propType = T(r + "ActionPropertiesSet+Properties");
            Type id = T(r + "ActionIdentifier");
            // Nine steps in this order. PresentLineNormal is fifth, after the Jackpot, BonusGame,
            // BigWin and FiveOfKind steps; the free-spin steps follow it.
            string[] crucial = { "Jackpot", "BonusGame", "BigWin", "FiveOfKind", "PresentLineNormal", "FreeSpinFinish", "FreeSpinRetrigger", "PreFreeSpin", "FreeSpin" };
            string[] normal = { "PresentLineNormal" };
            List<object> sets = new List<object>();
            // maturedOnwardIndex is the index of PresentLineNormal in each list: 4 in Crucial and
            // 0 in Normal.
            foreach (KeyValuePair<string, string[]> kv in new[] { new KeyValuePair<string, string[]>("Crucial", crucial), new KeyValuePair<string, string[]>("Normal", normal) })
            {
                object set = Activator.CreateInstance(setType, true);
                Set(set, "variantKey", kv.Key);
                List<object> steps = new List<object>();
                foreach (string step in kv.Value)
                {
                    object p = Activator.CreateInstance(propType, true);
                    Set(p, "actionIdentifier", Enum.Parse(id, step));
                    // Every step in both lists is skippable.
                    Set(p, "skipable", true);
                    steps.Add(p);
                }
                Set(set, "propertieses", ToArray(propType, steps));
                // The player may play on (the play bar comes back) once the lines have started.
                Set(set, "maturedOnwardIndex", Array.IndexOf(kv.Value, "PresentLineNormal"));
                sets.Add(set);
            }
            Set(handler, "actionPropertieses", ToArray(setType, sets));
        }

        // ---------------- pointing a room at the stand-in ----------------
        /// <summary>
        /// A room loaded without the lobby gets the stand-in's URL and DirectTicket through the game manager, as the
        /// lobby's game login would have set them.
        /// </summary>
        internal static void PointAtSlotServer()
        {
            // The game manager type is looked up by name; if it isn't there, nothing is set.
            Type gmType = T("BriveMex.ValbeTiaGameManager");
            if (gmType == null)
            {
                return;
            }
            // Instance is read through the static property, including one declared on a base class
            // (FlattenHierarchy).
            object gm = gmType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
            // A non-empty login token means the lobby has already set the login, and it is kept.
            // Only a null or empty token is replaced.
            if (!string.IsNullOrEmpty((string)Get(gm, "loginGameToken")))
            {
                return;
            }
            Set(gm, "IsLoadFromLobby", true);
            Set(gm, "lobbyServiceToken", "direct");
            // DirectTicket is read at this moment, so assigning it before a room is set up changes
            // the ticket sent.
            Set(gm, "loginGameToken", DirectTicket);
            // Read at call time. If StartServers has not run and the variable was never set,
            // LoginGameUrl gets null.
            Set(gm, "LoginGameUrl", Environment.GetEnvironmentVariable("SLOT_SERVER_URL"));
        }
    }
}
