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
            GameServer.Slot.SlotServer server = new GameServer.Slot.SlotServer();
            slotServer = server;
            string url = server.Start();
            Environment.SetEnvironmentVariable("SLOT_SERVER_URL", url);
            Console.WriteLine("[server] slot server stand-in at " + url);
            // The lobby lists the room; its game login hands this server's URL and a ticket the server accepts.
            lobby?.AddGame(new GameServer.LobbyGame
            {
                Id = "7300",
                Title = "Slot 7300",
                Scene = Room7300Scene,
                Category = 0,
                Url = server.GameServiceUrl,
                OnGameLogin = (token, playerId, balance) => server.AcceptTicket(token, playerId, (long)balance),
                BalanceOf = playerId => { long b = server.BalanceOf(playerId); return b < 0 ? (double?)null : b; },
            });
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

            // The scene's camera comes first: the room's Awake looks for it.
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();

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
            Set(layoutHandler, "reelBackgroundImages", new UnityEngine.UI.Image[0]);
            Set(layoutHandler, "playbarEventController", Child(root, "PlayBarEventController").AddComponent(T(UI + "PlayBar.PlayBarEventController")));

            // Win lines drawn line by line.
            GameObject lines = Child(root, "Lines");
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
                foreach (string variant in new[] { "Normal", "ShowAll", "Full" })
                {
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
            Set(Get(smc, "winLineHandler"), "lineController", lineController);

            // Crucial events and what the result presentation does for each.
            Component checker = Child(root, "CrucialEventConditionChecker").AddComponent(T(UI + "CrucialEventConditionChecker"));
            SetupCrucialEvents(checker);
            Set(smc, "crucialEventConditionChecker", checker);
            SetupResultPresent(Get(smc, "resultPresentHandler"));
            SetupFreeSpinSummary(root, Get(smc, "popOutHandler"));

            // The camera the canvases render with, the loading indicator the room shows first, and the canvases the
            // controller loads from Resources (top bar with balance and home button, error messages).
            Set(Get(smc, "requiredComponentHandler"), "mainCamera", camera);
            LoadingIndicatorPrefab();
            SetupRequiredCanvases(Get(smc, "requiredComponentHandler"));

            // The rest of the scene's references, then what the scene's transitions fade.
            FillAll(root);
            SetupTransitions(root);
        }

        /// <summary>The free-spin summary pop-out: the total won and a collect button that closes it and goes back to base play.</summary>
        static void SetupFreeSpinSummary(GameObject root, object popOutHandler)
        {
            string po = UI + "PopOut.";
            GameObject go = Child(root, "FreeSpinSummary");
            Component panel = go.AddComponent(T(po + "FreeSpinFinalPopOutPanel"));
            Set(panel, "winAmountText", Child(go, "TotalWin").AddComponent<UnityEngine.UI.Text>());
            Set(panel, "collectButton", Child(go, "CollectButton").AddComponent<UnityEngine.UI.Button>());
            object trigger = New(po + "FreeSpinFinalPopOutPanel+FreeSpinFinalTriggerEvent");
            UnityEngine.Events.UnityEvent collected = new UnityEngine.Events.UnityEvent();
            MethodInfo hide = panel.GetType().GetMethod("Hide", Type.EmptyTypes);
            collected.AddListener(() => hide.Invoke(panel, null));
            Set(trigger, "onCollectButtonClicked", collected);
            Set(panel, "freeSpinFinalTriggerEvent", trigger);

            Type propsType = T(po + "PopOutController+PopOutProperties");
            object props = Activator.CreateInstance(propsType, true);
            Set(props, "popOutType", Enum.Parse(T(po + "PopOutController+PopOutType"), "FreeSpinFinal"));
            Set(props, "popOutBase", panel);
            Array all = Array.CreateInstance(propsType, 1);
            all.SetValue(props, 0);
            Set(popOutHandler, "popOutPropertieses", all);
        }

        const string TopBarPath = "SlotMachine/TopBarCanvas";
        const string ErrorMessagePath = "SlotMachine/ErrorMessageCanvas";

        static void SetupRequiredCanvases(object handler)
        {
            string r = Controller + "+RequiredComponentHandler+";
            Type propsType = T(r + "ComponentProperties");
            Array props = Array.CreateInstance(propsType, 2);
            props.SetValue(Activator.CreateInstance(propsType, Enum.Parse(T(r + "ComponentIdentifier"), "TopBarCanvas"), Enum.ToObject(T(r + "ComponentType"), 0), TopBarPath), 0);
            props.SetValue(Activator.CreateInstance(propsType, Enum.Parse(T(r + "ComponentIdentifier"), "ErrorMessageCanvas"), Enum.ToObject(T(r + "ComponentType"), 0), ErrorMessagePath), 1);
            Set(handler, "defaultComponentPropertieses", props);
            Set(handler, "platformComponentPropertieses", Array.CreateInstance(T(r + "PlatformComponentProperties"), 0));
            TopBarPrefab();
            ErrorMessagePrefab();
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
            Set(controller, "coinsBalanceTextSlider", NumberSlider(bar, "CoinsBalance"));
            Set(controller, "totalJackpotTextSlider", NumberSlider(bar, "TotalJackpot"));
        }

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
            Set(controller, "fallbackErrorType", Enum.Parse(T(em + "ErrorMessageType"), "UnknwonError"));

            string lr = em + "ErrorMessageController+LanguageTextReference";
            object texts = New(lr);
            object en = Enum.Parse(Get(texts, "fallbackLocale").GetType(), "EN");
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
            Set(texts, "fallbackProperties", Array.CreateInstance(langType, 0));
            Set(texts, "fallbackLocale", en);
            Set(controller, "languageTextReference", texts);

            // The panel copied for each error, kept inactive.
            GameObject node = Child(holder, "ErrorPanel");
            node.SetActive(false);
            Component panel = node.AddComponent(T(em + "ErrorMessageNode"));
            Set(panel, "titleText", Child(node, "Title").AddComponent<UnityEngine.UI.Text>());
            Set(panel, "descriptionText", Child(node, "Description").AddComponent<UnityEngine.UI.Text>());
            Set(panel, "exitMask", Child(node, "ExitMask"));
            Set(panel, "transitionHandler", FadeTransition(node));
            string[][] layouts = { new[] { "Confirm", "ConfirmButton" }, new[] { "YesNo", "YesButton", "NoButton" } };
            Type refType = T(em + "ErrorMessageNode+LayoutReference");
            Array refs = Array.CreateInstance(refType, layouts.Length);
            for (int i = 0; i < layouts.Length; i++)
            {
                object lref = Activator.CreateInstance(refType, true);
                GameObject layoutHolder = Child(node, layouts[i][0]);
                Set(lref, "layout", Enum.Parse(T(em + "ErrorMessageLayout"), layouts[i][0]));
                Set(lref, "layoutHolder", layoutHolder);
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
            GameObject prefab = Resources.Load<GameObject>("LoadingIndicatorManager");
            if (prefab.GetComponent<LoadingIndicatorManager>() == null)
            {
                LoadingIndicatorManager manager = prefab.AddComponent<LoadingIndicatorManager>();
                GameObject title = Child(prefab, "title");
                title.AddComponent<UnityEngine.UI.Text>();
                manager.title = title;
                Engine.FillSerializedFields(manager);
            }
        }

        /// <summary>Fills every script's scene references now (as the scene loads), so the setup can finish what they hold.</summary>
        static void FillAll(GameObject root)
        {
            HashSet<Component> done = new HashSet<Component>();
            bool more = true;
            while (more)
            {
                more = false;
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                {
                    if (c is Transform || !done.Add(c))
                    {
                        continue;
                    }
                    Engine.FillSerializedFields(c);
                    more = true;
                }
            }
        }

        /// <summary>The scene's transitions fade a graphic of their own object (an image) along a straight curve.</summary>
        static void SetupTransitions(GameObject root)
        {
            foreach (ValbeTia.Utils.UI.UITransitionHandler transition in root.GetComponentsInChildren<ValbeTia.Utils.UI.UITransitionHandler>(true))
            {
                if (Get(transition, "curve") == null)
                {
                    Set(transition, "curve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
                }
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
            // The win counter rolls for 1 s, 2 s from 5 times the bet, 3 s from 10 times.
            string loop = s + "Delay+WinAmountCoinLoop+";
            object coinLoop = New(s + "Delay+WinAmountCoinLoop");
            List<object> loopLayouts = new List<object>();
            foreach (string layout in new[] { "Normal", "FreeSpin" })
            {
                object lp = New(loop + "LayoutProperties");
                Set(lp, "layout", Enum.Parse(T(Controller + "+MainLayoutHandler+Layout"), layout));
                List<object> measures = new List<object>();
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

        static object LayoutEntry(GameObject root, Type layoutType, Type layoutEnum, string layout, string barName, string barType)
        {
            object entry = Activator.CreateInstance(layoutType, true);
            Set(entry, "layout", Enum.Parse(layoutEnum, layout));
            Set(entry, "objectsToEnable", new GameObject[0]);
            GameObject bar = Child(root, barName);
            Component playBar = bar.AddComponent(T(barType));
            Set(entry, "playBarInterface", playBar);
            Set(playBar, "betInfoPanel", BetInfo(bar));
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
                Set(group, "itemTemplate", template.AddComponent<UnityEngine.UI.Button>());
                Set(playBar, "autoSpinDropDown", group);
            }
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

        /// <summary>The play bar's message line and win counter, with the message of each situation.</summary>
        static Component BetInfo(GameObject bar)
        {
            GameObject go = Child(bar, "BetInfo");
            Component panel = go.AddComponent(T(UI + "BetInfoPanel"));
            Set(panel, "messageText", Child(go, "Message").AddComponent<UnityEngine.UI.Text>());
            Set(panel, "winAmountText", Child(go, "WinAmount").AddComponent<UnityEngine.UI.Text>());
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
                Set(p, "aliveTime", 0f);
                props.Add(p);
            }
            Set(panel, "messagePropertieses", ToArray(propType, props));
            return panel;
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
