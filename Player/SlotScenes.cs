// The Player's slot scenes: what the scene of a slot room holds (root objects, components, the inspector values a job
// needs), for the G3 rooms (7300), and the start of the slot server stand-in they talk to.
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
    public static class SlotScenes
    {
        public const int Room7300Index = 100;
        public const string Room7300Scene = "SlotRoom7300";

        /// <summary>The game ticket a directly loaded room logs in with (the server opens a guest account for an unknown one).</summary>
        public static string DirectTicket = "direct-ticket";

        static GameServer.Slot.SlotServer slotServer;

        /// <summary>The slot server stand-in this process started, or null when SLOT_SERVER_URL named another server.</summary>
        public static GameServer.Slot.SlotServer SlotServer { get { return slotServer; } }

        public static void Register()
        {
            Engine.RegisterScene(Room7300Index, Room7300Scene, SetupRoom7300);
        }

        /// <summary>Starts the slot server stand-in unless SLOT_SERVER_URL already names one.</summary>
        public static void StartServers(GameServer.LobbyService lobby)
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SLOT_SERVER_URL")))
            {
                return;
            }
            slotServer = new GameServer.Slot.SlotServer();
            string url = slotServer.Start();
            Environment.SetEnvironmentVariable("SLOT_SERVER_URL", url);
            Console.WriteLine("[server] slot server stand-in at " + url);
        }

        public static void StopServers()
        {
            if (slotServer != null)
            {
                slotServer.Stop();
                slotServer = null;
                Environment.SetEnvironmentVariable("SLOT_SERVER_URL", null);
            }
        }

        // ---------------- scene 100: G3 room 7300 ----------------
        const string UI = "ValbeTia.SlotMachine.UnityUI.";
        const string Controller = UI + "SlotMachineController";

        static readonly long[] LineBets = { 1, 2, 5, 10, 20, 50, 100 };
        const int SymbolCount = 10;
        const int WildId = 1;
        const int ScatterId = 2;
        const int BonusId = 3;

        static void SetupRoom7300()
        {
            if (!Available(Room7300Scene, Controller, UI + "Reel.ReelController", UI + "Reel.UIBasedReelObject", UI + "Reel.PlainSpinExecutor",
                UI + "PlayBar.NormalPlayBarInterface", UI + "Line.LineController"))
            {
                return;
            }
            PointAtSlotServer();

            GameObject root = new GameObject(Room7300Scene, typeof(RectTransform));
            Component smc = root.AddComponent(T(Controller));
            Set(smc, "slotId", "7300");
            Set(smc, "protocolVersion", "25.0.0");

            // Reels: 5 reels of 3 rows, one symbol object per id to copy from.
            GameObject reels = Child(root, "Reels");
            Component reelController = reels.AddComponent(T(UI + "Reel.ReelController"));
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
            symbolPrefabs.SetActive(false);
            object defaultSpec = Get(smc, "defaultSpec");
            SetupDefaultSpec(defaultSpec, symbolPrefabs);

            // Play bars: the normal one (spin/stop, bet, auto spin) and the free-spin one.
            object layoutHandler = Get(smc, "mainLayoutHandler");
            Type layoutType = T(Controller + "+MainLayoutHandler+LayoutProperties");
            Type layoutEnum = T(Controller + "+MainLayoutHandler+Layout");
            Array layouts = Array.CreateInstance(layoutType, 2);
            layouts.SetValue(LayoutEntry(root, layoutType, layoutEnum, "Normal", "NormalPlayBar", UI + "PlayBar.NormalPlayBarInterface"), 0);
            layouts.SetValue(LayoutEntry(root, layoutType, layoutEnum, "FreeSpin", "FreeSpinPlayBar", UI + "PlayBar.FreeSpinPlayBarInterface"), 1);
            Set(layoutHandler, "layoutPropertieses", layouts);
            Set(layoutHandler, "playbarEventController", Child(root, "PlayBarEventController").AddComponent(T(UI + "PlayBar.PlayBarEventController")));

            // Win lines drawn line by line.
            GameObject lines = Child(root, "Lines");
            Component lineController = lines.AddComponent(T(UI + "Line.LineController"));
            Type presenterType = T(UI + "Line.LineByLinePresentExecutor");
            if (presenterType != null)
            {
                Array presenters = Array.CreateInstance(T(UI + "Line.LineResultPresentExecutor"), 1);
                presenters.SetValue(Child(lines, "LineByLine").AddComponent(presenterType), 0);
                Set(lineController, "presentExecutors", presenters);
            }
            Set(Get(smc, "winLineHandler"), "lineController", lineController);

            // Crucial events and what the result presentation does for each.
            Component checker = Child(root, "CrucialEventConditionChecker").AddComponent(T(UI + "CrucialEventConditionChecker"));
            SetupCrucialEvents(checker);
            Set(smc, "crucialEventConditionChecker", checker);
            SetupResultPresent(Get(smc, "resultPresentHandler"));
        }

        static void SetupDefaultSpec(object spec, GameObject symbolPrefabs)
        {
            string s = UI + "DefaultSpec+";
            object betValue = New(s + "BetValue");
            Set(betValue, "availableBetValues", LineBets);
            Set(spec, "betValue", betValue);

            object autoSpin = New(s + "AutoSpin");
            Set(autoSpin, "availableAutoSpinCount", new[] { 10, 25, 50, 100 });
            Set(spec, "autoSpin", autoSpin);

            object symbol = New(s + "Symbol");
            Set(symbol, "wildIds", new[] { WildId });
            Set(symbol, "freeSpinId", ScatterId);
            Set(symbol, "bonusId", BonusId);
            Set(symbol, "jackpotId", 0);
            Type propsType = T(s + "Symbol+SymbolProperties");
            Type payType = T(s + "Symbol+SymbolProperties+PayInfo");
            Array props = Array.CreateInstance(propsType, SymbolCount);
            for (int id = 1; id <= SymbolCount; id++)
            {
                GameObject symbolObject = Child(symbolPrefabs, "Symbol" + id);
                Component reelSymbol = symbolObject.AddComponent(T(UI + "Reel.ReelObjectSymbol"));
                Set(reelSymbol, "id", id);
                object p = Activator.CreateInstance(propsType, true);
                Set(p, "symbolId", id);
                Set(p, "reelObjectSymbol", reelSymbol);
                // The paytable the server pays (SlotRoomSpec.Build): 3, 4 and 5 of a kind per line bet.
                int rank = SymbolCount - id + 1;
                int[] pays = { 2 + rank, 5 + rank * 4, 20 + rank * 20 };
                Array payInfos = Array.CreateInstance(payType, 3);
                for (int k = 0; k < 3; k++)
                {
                    object pay = Activator.CreateInstance(payType, true);
                    Set(pay, "count", k + 3);
                    Set(pay, "amount", pays[k]);
                    payInfos.SetValue(pay, k);
                }
                Set(p, "payInfos", payInfos);
                props.SetValue(p, id - 1);
            }
            Set(symbol, "symbolPropertieses", props);
            Set(spec, "symbol", symbol);

            // The 20 standard paylines, the rows the client draws (row 0 at the top).
            object line = New(s + "Line");
            Type lineType = T(UI + "Line.LineController+LinePropertiesHandler+LineProperties");
            int[][] standard = GameServer.Slot.SlotRoomSpec.StandardLines;
            Array lineProps = Array.CreateInstance(lineType, standard.Length);
            for (int i = 0; i < standard.Length; i++)
            {
                lineProps.SetValue(Activator.CreateInstance(lineType, new object[] { standard[i] }), i);
            }
            Set(line, "winLineProperties", lineProps);
            Set(spec, "line", line);

            object delay = New(s + "Delay");
            Set(delay, "preCrucialEventTriggerDelay", 0.2f);
            Set(delay, "minReelSpinDuration", 0.5f);
            Set(delay, "minResultPresentMatureTime", 0.5f);
            object autoSpinDelay = New(s + "Delay+AutoSpin");
            Set(autoSpinDelay, "hitDelay", 1f);
            Set(autoSpinDelay, "missDelay", 0.3f);
            Set(autoSpinDelay, "crucialDelay", 1.5f);
            Set(delay, "autoSpinDelay", autoSpinDelay);
            Set(spec, "delay", delay);
        }

        static object LayoutEntry(GameObject root, Type layoutType, Type layoutEnum, string layout, string barName, string barType)
        {
            object entry = Activator.CreateInstance(layoutType, true);
            Set(entry, "layout", Enum.Parse(layoutEnum, layout));
            GameObject bar = Child(root, barName);
            Set(entry, "playBarInterface", bar.AddComponent(T(barType)));
            // The scene's play-bar event script: the one concrete PlayBarEventExecutor the build holds.
            Type executor = Concrete(UI + "PlayBar.PlayBarEventExecutor");
            if (executor != null)
            {
                Set(entry, "eventExecutor", bar.AddComponent(executor));
            }
            else
            {
                Console.WriteLine("[slot] " + Room7300Scene + ": no concrete PlayBarEventExecutor in the build");
            }
            return entry;
        }

        // Events as constant checkers: a live value (left) compared with a constant (right, key Undefined, never updated).
        static void SetupCrucialEvents(Component checker)
        {
            string c = UI + "CrucialEventConditionChecker+";
            const int Spin = 1, FreeSpin = 3;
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
            Set(checker, "crucialEventPropertieses", ToArray(T(c + "CrucialEventProperties"), events));

            Type keyType = T(c + "ConditionChecker");
            List<object> keys = new List<object>();
            foreach (object key in Enum.GetValues(keyType))
            {
                object k = New(c + "ConditionCheckerProperties");
                Set(k, "key", key);
                keys.Add(k);
            }
            Set(checker, "conditionCheckerPropertieses", ToArray(T(c + "ConditionCheckerProperties"), keys));
        }

        static object CrucialEvent(string c, string eventType, params object[] conditions)
        {
            object e = New(c + "CrucialEventProperties");
            Set(e, "crucialEvent", Enum.Parse(T(c + "CrucialEventType"), eventType));
            Set(e, "conditions", ToArray(T(c + "CrucialEventProperties+ConditionProperties"), new List<object>(conditions)));
            return e;
        }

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

        // "Crucial": pop-outs of the triggered events, then the lines; "Normal": the lines.
        static void SetupResultPresent(object handler)
        {
            string r = Controller + "+ResultPresentHandler+";
            Type setType = T(r + "ActionPropertiesSet");
            Type propType = T(r + "ActionPropertiesSet+Properties");
            Type id = T(r + "ActionIdentifier");
            string[] crucial = { "FreeSpinFinish", "Jackpot", "BonusGame", "BigWin", "FiveOfKind", "PresentLineNormal", "FreeSpinRetrigger", "FreeSpin" };
            string[] normal = { "PresentLineNormal" };
            List<object> sets = new List<object>();
            foreach (KeyValuePair<string, string[]> kv in new[] { new KeyValuePair<string, string[]>("Crucial", crucial), new KeyValuePair<string, string[]>("Normal", normal) })
            {
                object set = Activator.CreateInstance(setType, true);
                Set(set, "variantKey", kv.Key);
                List<object> steps = new List<object>();
                foreach (string step in kv.Value)
                {
                    object p = Activator.CreateInstance(propType, true);
                    Set(p, "actionIdentifier", Enum.Parse(id, step));
                    Set(p, "skipable", true);
                    steps.Add(p);
                }
                Set(set, "propertieses", ToArray(propType, steps));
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
            Type gmType = T("BriveMex.ValbeTiaGameManager");
            if (gmType == null)
            {
                return;
            }
            object gm = gmType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
            if (!string.IsNullOrEmpty((string)Get(gm, "loginGameToken")))
            {
                return;
            }
            Set(gm, "IsLoadFromLobby", true);
            Set(gm, "lobbyServiceToken", "direct");
            Set(gm, "loginGameToken", DirectTicket);
            Set(gm, "LoginGameUrl", Environment.GetEnvironmentVariable("SLOT_SERVER_URL"));
        }
    }
}
