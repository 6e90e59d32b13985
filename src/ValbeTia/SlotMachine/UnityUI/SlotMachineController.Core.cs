// Project class part (was missing): the central part of SlotMachineController: start, login, spin requests, reply handling and the result flow.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using BriveMex;
using OneSDK.StarterPack.Net;
using ValbeTia.SlotMachine.UnityUI.ErrorMessage;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.PlayBar;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.TopBar;
using ValbeTia.SlotMachine.UnityUI.Tournament;
using EventType = ValbeTia.SlotMachine.UnityUI.PlayBar.EventType;
using RequestExecutor = ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : SlotMachineGame
    {
        #region Inspector
        /// <summary>
        /// Holds the room's configuration: bet values, delays, symbol and line data, auto spin
        /// options and free-spin settings. It is also one of the flow executors wired to the event
        /// dispatcher in Awake, and is sent out with the Generic_AppliedDefaultSepcs event.
        /// </summary>
        [SerializeField] private DefaultSpec defaultSpec = new DefaultSpec();
        /// <summary>
        /// Builds the prefab canvases (error message, top bar, setting, jackpot, tournament).
        /// GenerateComponent asks it first, and ExecuteCleanUp calls its CleanUp when the room
        /// closes.
        /// </summary>
        [SerializeField] private RequiredComponentHandler requiredComponentHandler = new RequiredComponentHandler();
        [SerializeField] private AudioHandler audioHandler = new AudioHandler();
        [SerializeField] private LoadingHandler loadingHandler = new LoadingHandler();
        [SerializeField] private MainLayoutHandler mainLayoutHandler = new MainLayoutHandler();
        [SerializeField] private AutoSpinHandler autoSpinHandler = new AutoSpinHandler();
        [SerializeField] private SettingHandler settingHandler = new SettingHandler();
        [SerializeField] private JackpotHandler jackpotHandler = new JackpotHandler();
        [SerializeField] private WinLineHandler winLineHandler = new WinLineHandler();
        [SerializeField] private ResultPresentHandler resultPresentHandler = new ResultPresentHandler();
        /// <summary>
        /// The pop-out layer. Start registers a message callback for every PopOutType, and
        /// TriggerPopOut is the only path in this class that shows a pop-out.
        /// </summary>
        [SerializeField] private PopOutController popOutHandler = new PopOutController();
        /// <summary>
        /// Sends respin requests back through RequestSpin. It can also tell RequestSpin to leave
        /// the reels still, and tell OnReelPresentationEnded not to update the balance.
        /// </summary>
        [SerializeField] private ReSpinHandler reSpinHandler = new ReSpinHandler();
        /// <summary>
        /// Has no default value, so it must be assigned in the Inspector. SetupNetworkRequests
        /// rebuilds its request set at login and after each unknown error status.
        /// </summary>
        [SerializeField] private NetworkRequestHandler networkRequestHandler;
        /// <summary>
        /// Receives condition values (request type, highest win symbol count, and values forwarded
        /// from the slot data). After every spin reply it is asked for the crucial events those
        /// values triggered.
        /// </summary>
        [SerializeField] private CrucialEventConditionChecker crucialEventConditionChecker;
        [SerializeField] private EventDispatcher eventDispatcher;
        /// <summary>
        /// The single reel set used when the flow handler has no controllers of its own. It is also
        /// what GetReelController returns when there is no flow handler.
        /// </summary>
        [SerializeField] private ReelController reelController;
        /// <summary>
        /// If left empty in the Inspector, SetupReels adds one at runtime, so every later use finds
        /// it set.
        /// </summary>
        [SerializeField] private ReelFlowHandler reelFlowHandler;
        /// <summary>
        /// Chosen by RequestSpin unless fast spin is on and a quick executor exists. When neither
        /// executor is set, the flow handler spins the reels itself.
        /// </summary>
        [SerializeField] private ReelSpinExecutor normalSpinExecutor;
        [SerializeField] private ReelSpinExecutor quickSpinExecutor;
        /// <summary>
        /// Room-specific presenters. They see each result before the reels land and go through the
        /// Spinning and Stopped states. An empty array makes AllExecutorsStopped true at once.
        /// </summary>
        [SerializeField] private ReelResultPresentExecutor[] reelResultPresentExecutors = new ReelResultPresentExecutor[0];
        [SerializeField] private TournamentHandler tournamentHandler = new TournamentHandler();
        [SerializeField] private PayTable.PaytableController paytableController;
        /// <summary>
        /// The jackpot status is polled only when this is on and SetupPanels found a jackpot panel.
        /// </summary>
        [SerializeField] private bool pollJackpotStatus = true;
        [SerializeField] private float jackpotStatusInterval = 10f;
        /// <summary>
        /// Seconds that DelayedRequest waits before each chained free spin request.
        /// </summary>
        [SerializeField] private float freeSpinNextSpinDelay = 0.5f;
        #endregion

        private SlotDataController slotDataHandler;
        private LineBetHandler lineBetHandler;
        private SkipPresentHandler skipPresentHandler;
        private ErrorMessageController errorMessageController;
        private TopBarController topBarController;
        private TournamentLeaderboardController tournamentLeaderboardController;
        /// <summary>
        /// The spin cycle runs Idle, SpinStarted, PresentSpining, PresentResult, ResultMatured,
        /// then back to Idle. RequestSpin accepts a new spin only in Idle or ResultMatured.
        /// BackToLobby sets BackLobbyRequested, which no spin passes.
        /// </summary>
        private SlotMachineState state = SlotMachineState.Idle;
        /// <summary>
        /// Cleared when each spin is sent and filled by its reply. When it is still null at landing
        /// time, StopReelsOnResult skips applying a result and does not wait for the reels.
        /// </summary>
        private ReelResultData pendingReelResult;
        private NetworkRequestHandler.RequestType lastRequestType;
        /// <summary>
        /// The server's balance after the spin. It is held back until the reels have landed, and is
        /// not applied at all when the respin handler disables balance updates.
        /// </summary>
        private long pendingCoinBalance;
        /// <summary>
        /// The running sum of FreeSpin wins. It is reset when free spins start, seeded at login
        /// from the server's TotalWin, and shown in place of the single win while the free-spin
        /// layout is on.
        /// </summary>
        private long accumulatedFreeSpinWin;
        /// <summary>
        /// Time.time when the reels started. StopReelsOnResult measures the minimum spin duration
        /// from this value.
        /// </summary>
        private float spinStartTime;
        /// <summary>
        /// Set by OnAllReelsStopped and reset on every spin. StopReelsOnResult waits on it after
        /// applying the result.
        /// </summary>
        private bool reelStopped;
        /// <summary>
        /// True after the last free spin has been presented. If no FreeSpinFinal pop-out clears it
        /// first, OnResultPresentCompleted uses it to return to the normal layout.
        /// </summary>
        private bool freeSpinFinishPending;
        /// <summary>
        /// Set in SetupPanels from whether a jackpot panel exists. It gates jackpot polling, bet
        /// updates to the jackpot handler and the jackpot top-bar button.
        /// </summary>
        private bool jackpotReady;
        /// <summary>
        /// The free type picked in the pre-free-spin pop-out. A value of -1 means nothing was
        /// picked, so the stored free type is used. It is reset when free spins end.
        /// </summary>
        private int chosenFreeType = -1;
        /// <summary>
        /// Replaced on every spin reply. The crucial-event lookups, the coin loop duration and the
        /// crucial/non-crucial variant choice all read this same list.
        /// </summary>
        private List<CrucialEventConditionChecker.EventTriggerProperties> triggeredEvents = new List<CrucialEventConditionChecker.EventTriggerProperties>();

        #region Accessors used by other classes
        public SlotDataController SlotDataHandler { get { return slotDataHandler; } }
        public DefaultSpec DefaultSpec { get { return defaultSpec; } }
        public MainLayoutHandler GetMainLayoutHandler { get { return mainLayoutHandler; } }
        public AutoSpinHandler GetAutoSpinHandler { get { return autoSpinHandler; } }
        public SettingHandler GetSettingHandler { get { return settingHandler; } }
        public JackpotHandler GetJackpotHandler { get { return jackpotHandler; } }
        public AudioHandler GetAudioHandler { get { return audioHandler; } }
        public PopOutController GetPopOutHandler { get { return popOutHandler; } }
        public NetworkRequestHandler GetNetworkRequestHandler { get { return networkRequestHandler; } }
        public EventDispatcher GetEventDispatcher { get { return eventDispatcher; } }
        public CrucialEventConditionChecker GetCrucialEventConditionChecker { get { return crucialEventConditionChecker; } }
        public TournamentHandler GetTournamentHandler { get { return tournamentHandler; } }
        public TopBarController GetTopBarController { get { return topBarController; } }
        /// <summary>
        /// Prefers the flow handler's first reel set, so callers see any controllers that were
        /// swapped in. It falls back to the Inspector controller only when no flow handler exists.
        /// </summary>
        public ReelController GetReelController { get { return reelFlowHandler != null ? reelFlowHandler.GetReelController(0) : reelController; } }
        public SlotMachineState CurrentState { get { return state; } }

        public MainLayoutHandler.Layout GetCurrentLayout()
        {
            return mainLayoutHandler.CurrentLayout;
        }
        #endregion

        #region Lifecycle
        /// <summary>
        /// Runs before Start. The dispatcher is set up first so the Generic_Awaked event at the end
        /// has a receiver. The slot data must exist before login fills it.
        /// </summary>
        protected virtual void Awake()
        {
            if (eventDispatcher != null)
            {
                eventDispatcher.Setup(this);
            }
            slotDataHandler = new SlotDataController();
            // Condition values reported by the slot data are forwarded to the crucial event
            // checker through OnConditionValueUpdated.
            slotDataHandler.Setup(false, OnConditionValueUpdated, this);
            slotDataHandler.SetAvailableBetAmounts(defaultSpec.availableBetValues, this);

            // Must run before the GenerateComponent calls below, which ask this handler whether
            // each canvas is loaded.
            requiredComponentHandler.Setup(BriveMex.Configuration.ClientPlatform, audioHandler.AudioController, transform);
            // The audio controller updates every frame from here on; the app's volumes are applied at login.
            audioHandler.Setup(musicVolume, sfxVolume, defaultSpec.GeneralDelay.AutoSpinDelay);
            // A generated canvas is preferred. Only the error controller falls back to a child of
            // this object, including inactive children.
            errorMessageController = GenerateComponent<ErrorMessageController>(RequiredComponentHandler.ComponentIdentifier.ErrorMessageCanvas);
            topBarController = GenerateComponent<TopBarController>(RequiredComponentHandler.ComponentIdentifier.TopBarCanvas);
            if (errorMessageController == null)
            {
                errorMessageController = GetComponentInChildren<ErrorMessageController>(true);
            }
            if (errorMessageController != null)
            {
                // Any error ends auto spin; the ones that leave the game take the player back to the lobby when closed,
                // the others only close.
                errorMessageController.Setup(OnErrorTriggered, () => { });
                errorMessageController.RegisterErrorHandler(ErrorMessageType.UnAuthorize, OnErrorTriggered, new Action[] { BackToLobby });
                errorMessageController.RegisterErrorHandler(ErrorMessageType.UnsupportedProtocol, OnErrorTriggered, new Action[] { BackToLobby });
                errorMessageController.RegisterErrorHandler(ErrorMessageType.ConnectionTimeOut, OnErrorTriggered, new Action[] { BackToLobby });
                errorMessageController.RegisterErrorHandler(ErrorMessageType.ForceExitGame, OnErrorTriggered, new Action[] { BackToLobby, () => { } });
            }

            // Every flow executor gets the same event sink and error controller. The error
            // controller may still be null here when neither a canvas nor a child supplied one.
            FlowExecutor[] executors = { defaultSpec, mainLayoutHandler, autoSpinHandler, settingHandler, jackpotHandler, winLineHandler, popOutHandler };
            for (int i = 0; i < executors.Length; i++)
            {
                executors[i].AuthorizeEventDispatcher(UpdateDispatcherEvent, errorMessageController);
            }
            if (crucialEventConditionChecker != null)
            {
                crucialEventConditionChecker.Setup();
            }
            // OnLoadingCompleted is called back later, and it starts the Initialize presentation.
            loadingHandler.Setup(this, OnLoadingCompleted);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_Awaked, new object[0]);
        }

        /// <summary>
        /// Runs after every Awake, so the handlers built there already exist. InitializeGame comes
        /// last, once all callbacks and reels are wired.
        /// </summary>
        protected virtual void Start()
        {
            SetupMainLayout();
            autoSpinHandler.Setup(this);
            autoSpinHandler.requestSpinAction = OnAutoSpinRequestSpin;
            autoSpinHandler.autoSpinStartedCallback = OnAutoSpinStarted;
            autoSpinHandler.autoSpinFinishedCallback = OnAutoSpinEnded;
            autoSpinHandler.spinCountChangedCallback = OnAutoSpinCountChanged;
            autoSpinHandler.stopAutoSpinRequestedCallback = OnAutoSpinStopRequested;
            popOutHandler.Setup(this, OnPopOutCompleted, null);
            // Every pop-out type is routed to OnPopOutCustomMessage with its own type attached.
            // The copy gives each lambda its own value of the loop variable.
            foreach (PopOutController.PopOutType popOutType in Enum.GetValues(typeof(PopOutController.PopOutType)))
            {
                PopOutController.PopOutType registeredType = popOutType;
                popOutHandler.RegisterCallback(registeredType, parameters => OnPopOutCustomMessage(registeredType, parameters), null);
            }
            // Each crucial event type waits the general pre-trigger delay plus its own delay. For
            // example, a general delay of 0.5 and a per-type delay of 1 give 1.5 for that type.
            Dictionary<CrucialEventConditionChecker.CrucialEventType, float> triggerDelays = new Dictionary<CrucialEventConditionChecker.CrucialEventType, float>();
            foreach (CrucialEventConditionChecker.CrucialEventType eventType in Enum.GetValues(typeof(CrucialEventConditionChecker.CrucialEventType)))
            {
                triggerDelays[eventType] = defaultSpec.GeneralDelay.PreCrucialEventTriggerDelay + defaultSpec.GeneralDelay.CrucialEventDelay.GetPreTriggerEventDelay(eventType);
            }
            // The result presenter calls back into this class. It asks which crucial events fired,
            // shows pop-outs and lines, and reports maturity and completion. Those callbacks drive
            // the end of each spin cycle.
            resultPresentHandler.Setup(this, defaultSpec.GeneralDelay.MinResultPresentMatureTime, triggerDelays, CheckCrucialEventTriggered,
                TriggerCrucialEventHandler, TriggerShowLine, OnResultPresentCompleted, OnResultMatured, OnResultPresentActionTriggered,
                IsLinePresentationAvailable);
            SetupSkipPresentHandler();
            // Respin requests carry at most one parameter: the first element, or null when none is
            // given.
            reSpinHandler.Setup((requestType, parameters) => RequestSpin(requestType, parameters != null && parameters.Length > 0 ? parameters[0] : null));
            SetupReels();
            // The executors report each reel reaching speed, but OnIndividualReelSpinMatured does
            // nothing with it. Landing is driven by StopReelsOnResult.
            if (normalSpinExecutor != null) normalSpinExecutor.Setup(null, OnIndividualReelSpinMatured);
            if (quickSpinExecutor != null) quickSpinExecutor.Setup(null, OnIndividualReelSpinMatured);
            InitializeGame();
        }

        /// <summary>
        /// The reels in play go through a ReelFlowHandler (rooms with several reel sets swap its controllers); a room with
        /// one reel set gets one built around its ReelController.
        /// </summary>
        private void SetupReels()
        {
            if (reelFlowHandler == null)
            {
                reelFlowHandler = gameObject.AddComponent<ReelFlowHandler>();
            }
            reelFlowHandler.Setup(defaultSpec.SymbolData.GetReelObjectSymbols(), OnAllReelsStopped);
            // The Inspector reel controller is used only when the flow handler came up with no
            // controllers of its own.
            if (reelFlowHandler.ActiveReelControllers.Length == 0 && reelController != null)
            {
                reelFlowHandler.ReplaceReelControllers(new ReelController[] { reelController });
            }
            // Without a first reel set, the win lines and presenters are left without setup.
            ReelController mainReels = reelFlowHandler.GetReelController(0);
            if (mainReels == null)
            {
                return;
            }
            // The win line handler is given one entry: the reel count of set 0.
            int[] reelCounts = new int[] { mainReels.GetReelObjects().Length };
            // Every callback looks the controller up by set index at the moment of the call, so a
            // swapped reel set is always the one read. A missing symbol object gives position
            // Vector3.zero.
            winLineHandler.Setup(reelCounts, defaultSpec.LineData.WinLinePorperties, defaultSpec.SymbolData.WildIds,
                setIndex => reelFlowHandler.GetReelController(setIndex).GetSymbolIds(),
                (setIndex, x, y) => reelFlowHandler.GetReelController(setIndex).GetSymbolObject(x, y) != null ? reelFlowHandler.GetReelController(setIndex).GetSymbolObject(x, y).transform.position : Vector3.zero,
                (symbolId, setIndex, x, y) => reelFlowHandler.GetReelController(setIndex).GetSymbolIds()[x][y] == symbolId,
                (setIndex, x, y) => reelFlowHandler.GetReelController(setIndex).GetSymbolObject(x, y),
                OnLinePresentCompleted,
                setIndex => reelFlowHandler.GetReelController(setIndex).GetSymbolObjects(),
                OnLineAppeared,
                (setIndex, symbolState, count) => SetAllSymbolsState(reelFlowHandler.GetReelController(setIndex), symbolState, count));
            // Every room presenter is set up on the first reel set with the same symbol climax
            // infos.
            ReelResultPresentExecutor.SymbolCrucialInfo[] crucialInfos = defaultSpec.SymbolData.GetSymbolsClimaxInfos().ToArray();
            for (int i = 0; i < reelResultPresentExecutors.Length; i++)
            {
                reelResultPresentExecutors[i].Setup(mainReels, crucialInfos);
            }
        }

        /// <summary>
        /// Puts the shown symbols of a reel set in a state (all of them, or the first count).
        /// </summary>
        private void SetAllSymbolsState(ReelController controller, ReelSymbolState symbolState, int count)
        {
            List<ReelObjectSymbol> symbols = controller.GetSymbolObjects();
            // A negative count means all symbols. Otherwise the count is capped at the number
            // shown: with 15 symbols, a count of 3 covers the first 3, and a count of 20 covers
            // all 15.
            int limit = count < 0 ? symbols.Count : Mathf.Min(count, symbols.Count);
            for (int i = 0; i < limit; i++)
            {
                symbols[i].TriggerState(symbolState);
            }
        }

        private T GenerateComponent<T>(RequiredComponentHandler.ComponentIdentifier identifier) where T : UnityEngine.Component
        {
            // Returns null when the canvas was not loaded. The callers then look in this object's
            // children instead.
            if (!requiredComponentHandler.IsComponentLoaded(identifier))
            {
                return null;
            }
            GameObject generated = requiredComponentHandler.GenerateAndGetPrefabCanvasComponent(identifier);
            // Searches the generated canvas, including inactive children. It returns null if
            // generation gave no object.
            return generated != null ? generated.GetComponentInChildren<T>(true) : null;
        }

        private void SetupMainLayout()
        {
            // OnLayoutSwitched is called after each switch to change the spin music.
            mainLayoutHandler.Setup(OnLayoutSwitched);
            NormalPlayBarInterface normalPlayBar = mainLayoutHandler.NormalPlayBar;
            normalPlayBar.Setup();
            // The normal play bar gets every control callback. The free-spin play bar below gets
            // only the stop button, because free spins are requested by this class.
            normalPlayBar.SetCallbacks(OnStartSpinClicked, OnStopSpinClicked, OnAutoSpinDropDownValueChanged, OnFastSpinToggled,
                OnStopAutoSpinClicked, OnBetAmountUpdated, OnChangeBetButtonClicked, null);
            normalPlayBar.SetupAutoSpin(defaultSpec.AutoSpinOptionStrings);
            if (mainLayoutHandler.FreeSpinPlayBar != null)
            {
                mainLayoutHandler.FreeSpinPlayBar.SetCallbacks(null, OnStopSpinClicked, null);
            }
        }
        #endregion

        #region Login
        /// <summary>
        /// The order matters. Data is applied first, then the line bet is fixed, then requests are
        /// built with it. The panels come next, then the layout and bets, and the resumed free or
        /// pre-free spin starts last.
        /// </summary>
        protected override void OnLoggedIn(JSONNode loginResponse)
        {
            NetworkRequestHandler.RespondResolver resolver = networkRequestHandler.GetResolver();
            // TotalCoins is read as a double and truncated to a whole number of coins.
            slotDataHandler.SetCoinBalance((long)loginResponse["TotalCoins"].AsDouble, this);
            slotDataHandler.ApplyMData((SlotDataController.MData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.MData, loginResponse), this);
            slotDataHandler.SetBetData((SlotDataController.BetData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.BetData, loginResponse), this);
            slotDataHandler.ApplyFreeSpinData((SlotDataController.FreeSpinData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.FreeSpinData, loginResponse), this);
            slotDataHandler.ApplySubFeatureData((SlotDataController.SubFeatureData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.SubFeatureData, loginResponse), this);
            slotDataHandler.ApplyRespinData((SlotDataController.RespinData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.RespinData, loginResponse), this);
            slotDataHandler.ApplyGameData((SlotDataController.GameData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.GameData, loginResponse), this);
            // With no line bet from the server, the MData default is used. Failing that, the first
            // available bet is used, and 1 when the list is empty.
            if (slotDataHandler.LineBet == 0)
            {
                long defaultLineBet = slotDataHandler.GetMDataClone.defaultLineBet;
                slotDataHandler.SetLineBet(defaultLineBet != 0 ? defaultLineBet : (slotDataHandler.AvailableBetAmounts.Length > 0 ? slotDataHandler.AvailableBetAmounts[0] : 1), this);
            }
            // A line bet missing from the list falls back to the first entry. For example, with
            // {10, 20, 50} a line bet of 30 becomes 10.
            if (slotDataHandler.AvailableBetAmounts.Length > 0 && !slotDataHandler.AvailableBetAmounts.IsListContainsItem(slotDataHandler.LineBet))
            {
                slotDataHandler.SetLineBet(slotDataHandler.AvailableBetAmounts[0], this);
            }
            // Free spins resumed at login go on from the total the server kept for them.
            accumulatedFreeSpinWin = slotDataHandler.IsFreeSpinMode ? long.Parse(slotDataHandler.GetFreeSpinDataClone.freeSpinStateData["TotalWin"]) : 0;

            // Runs before SetupPanels, so jackpotReady is still false on the first login and its
            // poll is started further down.
            SetupNetworkRequests();

            audioHandler.SetVolume(AudioHandler.AudioType.Music, musicVolume);
            audioHandler.SetVolume(AudioHandler.AudioType.SoundEffect, sfxVolume);
            settingHandler.SetCallbacks(volume => audioHandler.SetVolume(AudioHandler.AudioType.Music, volume),
                volume => audioHandler.SetVolume(AudioHandler.AudioType.SoundEffect, volume), null);

            // The last reels are shown as the game left them.
            string reelKey = loginResponse["LastSpinResult"] != null && loginResponse["LastSpinResult"].Count > 0 ? "LastSpinResult" : "SpinResult";
            // The last reels are restored only when the chosen key holds data. Otherwise the reels
            // keep their default symbols.
            if (loginResponse[reelKey] != null && loginResponse[reelKey].Count > 0)
            {
                ReelResultData lastResult = (ReelResultData)resolver.ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.ReelResultData, loginResponse, reelKey);
                // The flag is true, as StopReelsOnResult passes when the player skipped.
                reelFlowHandler.ApplyResult(lastResult, true);
                for (int i = 0; i < reelResultPresentExecutors.Length; i++)
                {
                    // Each presenter is handed set 0's data from the restored result.
                    reelResultPresentExecutors[i].PostLoginExecution(lastResult.GetReelData(0));
                }
            }

            SetupPanels();
            SetupTournament();
            // A pre-free-spin game left pending (mode 2) is played again first: its end starts the free spins.
            bool resumePreFreeSpin = slotDataHandler.GetFreeSpinDataClone.mode == 2;
            // A pending pre-free-spin game rules out resuming free spins directly. Its pop-out
            // starts them instead.
            bool resumeFreeSpin = !resumePreFreeSpin && slotDataHandler.IsFreeSpinMode && slotDataHandler.remainingFreeSpinCount > 0;
            SwitchLayout(resumeFreeSpin ? MainLayoutHandler.Layout.FreeSpin : MainLayoutHandler.Layout.Normal);
            // The play bar lists total bets (line bet x lines), index for index with the available line bets.
            List<long> totalBets = new List<long>();
            for (int i = 0; i < slotDataHandler.AvailableBetAmounts.Length; i++)
            {
                // For example, 25 lines with line bets {1, 2, 5} give the totals {25, 50, 125}.
                totalBets.Add(slotDataHandler.AvailableBetAmounts[i] * slotDataHandler.TotalLines);
            }
            // Saved before the play bar is given its list, which changes the bet. It is set back
            // right after.
            long loginLineBet = slotDataHandler.LineBet;
            mainLayoutHandler.NormalPlayBar.SetupAvailableBetAmount(totalBets);
            // Listing the bets selects the highest one on the play bar; the bet the game left off with comes back.
            slotDataHandler.SetLineBet(loginLineBet, this);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_AvailableBetAmountsSetted, new object[] { slotDataHandler.AvailableBetAmounts });
            UpdateDispatcherEvent(SlotMachineEvent.Generic_LoggedIn, new object[] { slotDataHandler });
            mainLayoutHandler.ExecuteEvent(EventType.LoginSucced, slotDataHandler);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_AppliedDefaultSepcs, new object[] { defaultSpec });
            mainLayoutHandler.ExecuteEvent(EventType.ApplyDefaultSpec, defaultSpec);
            SetupLineBetHandler();
            UpdateDispatcherEvent(SlotMachineEvent.Generic_MDataUpdated, new object[] { slotDataHandler.GetMDataClone });
            UpdateCoinBalanceDisplay();
            // The first check in SetupNetworkRequests ran before jackpotReady was known, so the
            // poll starts here on login.
            if (pollJackpotStatus && jackpotReady)
            {
                networkRequestHandler.SetRequestToRecursive(NetworkRequestHandler.RequestType.JackpotStatus, jackpotStatusInterval);
            }
            loadingHandler.PostLoginHandler();
            if (resumeFreeSpin)
            {
                // A resumed free-spin session asks for its next free spin after one second, using
                // the stored free type.
                StartCoroutine(DelayedRequest(NetworkRequestHandler.RequestType.FreeSpin, slotDataHandler.GetFreeSpinDataClone.freeType, 1f));
            }
            else if (resumePreFreeSpin)
            {
                // The pre-free-spin pop-out is shown directly, with no spin result to present
                // first.
                TriggerCrucialEventHandler(CrucialEventConditionChecker.CrucialEventType.PreFreespin, 0);
            }
        }

        /// <summary>
        /// Top bar (balance, settings, jackpot, home), settings panel and jackpot meter, from the generated canvases or the scene.
        /// </summary>
        private void SetupPanels()
        {
            Setting.SettingPanelControl settingPanel = GenerateComponent<Setting.SettingPanelControl>(RequiredComponentHandler.ComponentIdentifier.SettingCanvas);
            if (settingPanel == null)
            {
                settingPanel = GetComponentInChildren<Setting.SettingPanelControl>(true);
            }
            // Each panel comes from its generated canvas, or from this object's children when the
            // canvas is missing.
            settingHandler.Setup(settingPanel, defaultSpec.SupportedLanguages, musicVolume, sfxVolume, false, languageCode);

            Jackpot.JackpotPanelController jackpotPanel = GenerateComponent<Jackpot.JackpotPanelController>(RequiredComponentHandler.ComponentIdentifier.JackpotWinnerCanvas);
            if (jackpotPanel == null)
            {
                jackpotPanel = GetComponentInChildren<Jackpot.JackpotPanelController>(true);
            }
            Jackpot.JackPotTopBarController jackpotTopBar = GenerateComponent<Jackpot.JackPotTopBarController>(RequiredComponentHandler.ComponentIdentifier.TopJackpotCanvas);
            if (jackpotTopBar == null)
            {
                jackpotTopBar = GetComponentInChildren<Jackpot.JackPotTopBarController>(true);
            }
            // The paytable pays for the bet the room opens with; later bets reach it by the scene's event links.
            if (paytableController != null)
            {
                // The paytable is set up when one is assigned in the Inspector.
                paytableController.Setup(slotDataHandler.TotalLines, slotDataHandler.TotalBet, defaultSpec.SymbolData.GetPaytableSymbolSetupPropertieses(), defaultSpec.SymbolData.WildIds);
            }

            // The jackpot feature depends only on the winner panel. The jackpot top bar may be
            // missing.
            jackpotReady = jackpotPanel != null;
            if (jackpotReady)
            {
                long[] bets = slotDataHandler.AvailableBetAmounts;
                // The maximum bet is the last available line bet times the lines: 5 × 25 = 125 for
                // {1, 2, 5}. With no list, it is the current total bet.
                long maxBet = bets.Length > 0 ? bets[bets.Length - 1] * slotDataHandler.TotalLines : slotDataHandler.TotalBet;
                jackpotHandler.Setup(jackpotPanel, jackpotTopBar, maxBet, slotDataHandler.TotalBet, defaultSpec.GetJackpotIconSprite());
                jackpotHandler.SetSlotId(slotId);
            }

            if (topBarController != null)
            {
                List<TopBarController.ButtonCallbackSetupProperties> responders = new List<TopBarController.ButtonCallbackSetupProperties>();
                responders.Add(new TopBarController.ButtonCallbackSetupProperties(TopBarButtonType.Setting, settingHandler.ShowSettingPanel, settingHandler.AttemptHide));
                responders.Add(new TopBarController.ButtonCallbackSetupProperties(TopBarButtonType.Home, BackToLobby, null));
                // The jackpot button is added only when the jackpot panel exists.
                if (jackpotReady)
                {
                    responders.Add(new TopBarController.ButtonCallbackSetupProperties(TopBarButtonType.Jackpot, jackpotHandler.ToggleJackpotPanel, jackpotHandler.AttempHide));
                }
                topBarController.Setup(responders.ToArray(), OnTopBarButtonClicked);
                // The balance is passed to the top bar as a double.
                topBarController.LoggedIn(new object[] { username, (double)slotDataHandler.CoinBalance });
            }
        }

        /// <summary>
        /// A room opened from a tournament (its lobby manager is alive) shows the leaderboard canvas, fed by the
        /// manager's leaderboard polls; the manager's time-out notices end play with the result panel, which its result fills.
        /// </summary>
        private void SetupTournament()
        {
            TournamentGameInterface tournament = tournamentHandler.TournamentDataInterface;
            // Rooms opened outside a tournament register nothing, and ExecuteCleanUp makes the
            // same check before unregistering.
            if (!tournament.HasTournament())
            {
                return;
            }
            tournamentLeaderboardController = GenerateComponent<TournamentLeaderboardController>(RequiredComponentHandler.ComponentIdentifier.TournamentLeaderboard);
            tournament.RegisterEvent(WelroRio.TournamentEventType.receivedLeaderboard, OnTournamentLeaderboardReceived);
            tournament.RegisterEvent(WelroRio.TournamentEventType.timeout, OnTournamentTimeOutNotified);
            tournament.RegisterEvent(WelroRio.TournamentEventType.tournamentEndResult, OnTournamentResultReceived);
            // Called once right away, so the leaderboard shows before the first poll arrives.
            OnTournamentLeaderboardReceived();
        }

        private void OnTournamentLeaderboardReceived()
        {
            TournamentGameInterface tournament = tournamentHandler.TournamentDataInterface;
            string leaderboard = tournament.GetCurrentLeaderboardInfoString();
            // An empty leaderboard string is ignored until the next poll.
            if (string.IsNullOrEmpty(leaderboard))
            {
                return;
            }
            TournamentHandler.TournamentLeaderboardNetworkData data = (TournamentHandler.TournamentLeaderboardNetworkData)networkRequestHandler.GetResolver()
                .ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.TournamentLeaderboardData, JSON.Parse(leaderboard));
            // The first leaderboard sets the tournament up, and every later one only updates it.
            // The getter passed in reads the live machine state on each call.
            if (tournamentHandler.TournamentEnabled)
            {
                tournamentHandler.UpdateTournamentData(data);
                return;
            }
            tournamentHandler.Setup(true, tournament.ClosingTs, tournament.TotalDuration, tournamentLeaderboardController, tournament.MaxPlayerAllowed, data,
                tournament.AvatarBaseUrl, tournamentHandler.TriggerResultPanel, () => state, BackToLobby, this);
        }

        private void OnTournamentTimeOutNotified()
        {
            tournamentHandler.OnTournamentTimeOut();
            tournamentHandler.LobbyTournamnetTimeoutNotification();
        }

        private void OnTournamentResultReceived()
        {
            // An empty result string leaves the result panel as it was.
            string result = tournamentHandler.TournamentDataInterface.GetCurrentLeaderboardResultString();
            if (string.IsNullOrEmpty(result))
            {
                return;
            }
            tournamentHandler.ApplyResultPanelData((TournamentHandler.TournamentResultNetworkData)networkRequestHandler.GetResolver()
                .ResolveResponse(NetworkRequestHandler.RespondResolver.ResolverType.TournamentResultData, JSON.Parse(result)));
        }

        private void OnTopBarButtonClicked(TopBarButtonType buttonType)
        {
            UpdateDispatcherEvent(SlotMachineEvent.Generic_TopBarButtonClicked, new object[] { buttonType });
        }

        private void UpdateCoinBalanceDisplay()
        {
            // Tells the dispatcher and, when it exists, the top bar.
            UpdateDispatcherEvent(SlotMachineEvent.Generic_CoinsBalanceUpdated, new object[] { slotDataHandler.CoinBalance });
            if (topBarController != null)
            {
                topBarController.CoinBalanceUpdated(new object[] { slotDataHandler.CoinBalance });
            }
        }

        protected override void OnLoginFailed(int code)
        {
            FireErrorCode(code);
        }

        /// <summary>
        /// Builds the game requests for this session. A request the server refused keeps its executor waiting (and its
        /// expiry running), so after an error they are built anew for the player to play on.
        /// </summary>
        private void SetupNetworkRequests()
        {
            // Stops everything the handler was running, including the jackpot poll and any request
            // expiry, before the requests are rebuilt.
            networkRequestHandler.StopAllCoroutines();
            string host = BaseConnector.GameServiceUrl;
            List<NetworkRequestHandler.ConstructProperties> requests = new List<NetworkRequestHandler.ConstructProperties>();
            // Spin and FreeSpin replies share OnSpinResponded. Only the bonus request is given its
            // own address, built from the game service URL.
            requests.Add(new NetworkRequestHandler.ConstructProperties(NetworkRequestHandler.RequestType.Spin, true, true, OnSpinResponded, null));
            requests.Add(new NetworkRequestHandler.ConstructProperties(NetworkRequestHandler.RequestType.FreeSpin, true, true, OnSpinResponded, null));
            requests.Add(new NetworkRequestHandler.ConstructProperties(NetworkRequestHandler.RequestType.PreFreeSpin, true, true, OnPreFreeSpinResponded, null));
            requests.Add(new NetworkRequestHandler.ConstructProperties(NetworkRequestHandler.RequestType.JackpotStatus, false, false, OnJackpotStatusResponded, null));
            requests.Add(new NetworkRequestHandler.ConstructProperties(NetworkRequestHandler.RequestType.BonusGame, true, true, OnBonusResponded, host + "Bonus"));
            networkRequestHandler.Setup(requests, OnUnknownRespond, OnRequestExpired);
            int slotNumber;
            // TryParse leaves 0 when slotId is not a number.
            int.TryParse(slotId, out slotNumber);
            networkRequestHandler.SetConnectionRequiredProperties(BriveMex.Configuration.ClientPlatform, slotNumber, sessionId, protocolVersion);
            // The current line bet, line count and bet value are sent with requests. RequestSpin
            // and OnBetAmountUpdated refresh them.
            networkRequestHandler.SetLinesProperties(slotDataHandler.LineBet, slotDataHandler.TotalLines, slotDataHandler.BetValue);
            if (pollJackpotStatus && jackpotReady)
            {
                networkRequestHandler.SetRequestToRecursive(NetworkRequestHandler.RequestType.JackpotStatus, jackpotStatusInterval);
            }
        }

        private void OnLoadingCompleted()
        {
            UpdateDispatcherEvent(SlotMachineEvent.Generic_LoadingCompleted, new object[0]);
            // Once loading ends, the Initialize presentation runs.
            resultPresentHandler.ExecutePresentation(ResultPresentHandler.Variant.Initialize);
        }

        public void HideLoading()
        {
            // Hides the loading screen when called, through the loading handler's manual hide.
            loadingHandler.ManualHideLoading();
        }
        #endregion

        #region Spin
        /// <summary>
        /// Sends a game request to the server. A spin is refused while another one is still being played out.
        /// </summary>
        public override void RequestSpin(NetworkRequestHandler.RequestType requestType, object parameter)
        {
            // Pre-free-spin and bonus requests skip the state check and the reel flow. Their
            // replies go to their own handlers.
            if (requestType == NetworkRequestHandler.RequestType.PreFreeSpin || requestType == NetworkRequestHandler.RequestType.BonusGame)
            {
                networkRequestHandler.SendRequest(requestType, parameter);
                return;
            }
            // The && binds first. A spin is refused when the state is neither Idle nor
            // ResultMatured, or when the tournament reports a time-out.
            if (state != SlotMachineState.Idle && state != SlotMachineState.ResultMatured || tournamentHandler.IsTimeOutedChecking())
            {
                return;
            }
            if (requestType == NetworkRequestHandler.RequestType.ReSpin)
            {
                // A respin becomes a FreeSpin or a Spin depending on the layout, and its parameter
                // is dropped.
                requestType = mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.FreeSpin ? NetworkRequestHandler.RequestType.FreeSpin : NetworkRequestHandler.RequestType.Spin;
                parameter = null;
            }
            if (requestType == NetworkRequestHandler.RequestType.Spin)
            {
                // A Spin always sends the current line bet, whatever parameter came in, and the
                // line properties are refreshed just before.
                networkRequestHandler.SetLinesProperties(slotDataHandler.LineBet, slotDataHandler.TotalLines, slotDataHandler.BetValue);
                parameter = slotDataHandler.LineBet;
            }
            else if (requestType == NetworkRequestHandler.RequestType.FreeSpin && !(parameter is int))
            {
                // An int parameter is sent as the free type unchanged. Anything else uses the
                // pop-out's pick, or the stored free type when nothing was picked.
                parameter = chosenFreeType >= 0 ? chosenFreeType : slotDataHandler.GetFreeSpinDataClone.freeType;
            }
            lastRequestType = requestType;
            // Set before the request goes out, so a second call made meanwhile is refused by the
            // state check.
            state = SlotMachineState.SpinStarted;
            reelStopped = false;
            pendingReelResult = null;
            // The previous result's presentation, mature timer, win lines and skip state are all
            // cleared before the new spin.
            resultPresentHandler.CancelMatureCoroutine();
            resultPresentHandler.StopPresentation();
            winLineHandler.StopPresentWinLines();
            skipPresentHandler.DeactiveSkipPresentChecking();
            networkRequestHandler.SendRequest(requestType, parameter);
            UpdateDispatcherEvent(SlotMachineEvent.Spin_SpinRequested, new object[] { requestType });
            mainLayoutHandler.ExecuteEvent(EventType.SpinRequestSent);
            audioHandler.SpinStartAudioHandler(mainLayoutHandler.CurrentLayout.ToString());

            // A respin that should not spin the reels also leaves the presenters out of the
            // Spinning state.
            if (!reSpinHandler.ShouldSkipReelSpin())
            {
                ReelSpinExecutor executor = settingHandler.FastSpin && quickSpinExecutor != null ? quickSpinExecutor : normalSpinExecutor;
                if (executor != null)
                {
                    executor.SpinReel(settingHandler.FastSpin ? ReelSpinExecutor.SpinVariant.QuickSpin : ReelSpinExecutor.SpinVariant.NormalSpin, reelFlowHandler.GetReelObjects());
                }
                else
                {
                    reelFlowHandler.StartSpin();
                }
                ChangeExecutorsState(ReelResultPresentExecutor.ExecutorState.Spinning);
            }
            spinStartTime = Time.time;
            // The reply comes later through OnSpinResponded. StopReelsOnResult then moves the
            // state to PresentResult.
            state = SlotMachineState.PresentSpining;
            UpdateDispatcherEvent(SlotMachineEvent.Spin_Reel_StartedSpin, new object[0]);
            mainLayoutHandler.ExecuteEvent(EventType.ReelSpinStarted);
        }

        private void OnSpinResponded(NetworkRequestHandler.RequestType requestType, object[] result)
        {
            // The reply is positional. Slot 0 holds the balance, 1 the reels, 2 the win lines, 3
            // free spin, 4 jackpot, 5 sub-feature, 6 scatters, 7 respin, 8 MData, 9 multiplier, 10
            // bonus, 11 the win format, 12 pre-free spin and 13 game data.
            pendingCoinBalance = (long)result[0];
            pendingReelResult = (ReelResultData)result[1];
            RequestExecutor.WinLineSetformat[] winLines = (RequestExecutor.WinLineSetformat[])result[2];
            RequestExecutor.WinScatterSetFormat[] winScatters = (RequestExecutor.WinScatterSetFormat[])result[6];
            RequestExecutor.WinFormat winFormat = (RequestExecutor.WinFormat)result[11];

            // The request type goes to the checker first. The slot data below was set up with
            // OnConditionValueUpdated as its condition callback.
            crucialEventConditionChecker.UpdateChecker(CrucialEventConditionChecker.ConditionChecker.NetworkRequestType, (int)requestType);
            slotDataHandler.ApplyMData((SlotDataController.MData)result[8], this);
            slotDataHandler.ApplyFreeSpinData((SlotDataController.FreeSpinData)result[3], this);
            slotDataHandler.ApplyJackpotData((SlotDataController.JackpotData)result[4], this);
            slotDataHandler.ApplySubFeatureData((SlotDataController.SubFeatureData)result[5], this);
            slotDataHandler.ApplyRespinData((SlotDataController.RespinData)result[7], this);
            slotDataHandler.ApplyMultiplierData((SlotDataController.MultiplierData)result[9], this);
            slotDataHandler.ApplyBonusData((SlotDataController.BonusData)result[10], this);
            slotDataHandler.ApplyPreFreeSpinData((SlotDataController.PreFreeSpinData)result[12], this);
            slotDataHandler.ApplyGameData((SlotDataController.GameData)result[13], this);
            slotDataHandler.SetWinScatterFormats(winScatters, this);
            winLineHandler.ProcessWinLineNetworkRequest(winLines, winScatters);
            // The server's total win is used when it is non-zero. Otherwise the win lines are
            // summed.
            long totalWin = winFormat != null && winFormat.totalCoinsWin != 0 ? winFormat.totalCoinsWin : winLineHandler.GetPendingWinLineTotalWinAmount();
            slotDataHandler.SetTotalWin(totalWin, this);
            crucialEventConditionChecker.UpdateChecker(CrucialEventConditionChecker.ConditionChecker.HighestWinSymbolCount, HighestWinSymbolCount(winLines));
            if (requestType == NetworkRequestHandler.RequestType.FreeSpin)
            {
                // Only FreeSpin replies add to the free-spin total. A normal spin's win never
                // does.
                accumulatedFreeSpinWin += totalWin;
            }
            // Each triggered event is passed to the line bet handler and the dispatcher. The
            // layout gets the whole list once.
            triggeredEvents = crucialEventConditionChecker.RetreiveTriggeredEvent();
            for (int i = 0; i < triggeredEvents.Count; i++)
            {
                lineBetHandler.OnConditionFulfilled(triggeredEvents[i].crucialEvent);
                UpdateDispatcherEvent(SlotMachineEvent.Generic_CrucialEventDetected, new object[] { triggeredEvents[i].crucialEvent });
            }
            if (triggeredEvents.Count > 0)
            {
                mainLayoutHandler.ExecuteEvent(EventType.CrucialEventDetected, triggeredEvents);
            }

            UpdateDispatcherEvent(SlotMachineEvent.Spin_SpinResultRetrieved, new object[] { slotDataHandler });
            mainLayoutHandler.ExecuteEvent(EventType.ReceivedSpinResult, slotDataHandler);
            // The presenters get the result here, before the reels land. The landing coroutine
            // starts right after.
            PresentResultToExecutors();
            StartCoroutine(StopReelsOnResult());
        }

        private int HighestWinSymbolCount(RequestExecutor.WinLineSetformat[] winLines)
        {
            // Gives 0 when there are no win lines. For example, lines with counts 3 and 5 give 5.
            int highest = 0;
            for (int i = 0; i < winLines.Length; i++)
            {
                for (int j = 0; j < winLines[i].winLineFormat.Length; j++)
                {
                    highest = Mathf.Max(highest, winLines[i].winLineFormat[j].symbolCount);
                }
            }
            return highest;
        }

        /// <summary>
        /// Keeps the reels turning for the minimum spin time (shorter on quick spin), then lands them on the result.
        /// </summary>
        private IEnumerator StopReelsOnResult()
        {
            // For example, a 2-second minimum becomes 1 second on quick spin.
            float minDuration = defaultSpec.GeneralDelay.MinReelSpinDuration * (settingHandler.FastSpin ? 0.5f : 1f);
            // Pressing stop ends the wait early.
            while (Time.time - spinStartTime < minDuration && !skipPresentHandler.SkipActivated)
            {
                yield return null;
            }
            UpdateDispatcherEvent(SlotMachineEvent.Spin_Reel_ResultPresentStarted, new object[0]);
            mainLayoutHandler.ExecuteEvent(EventType.ReelStartedToPresentResult, true);
            state = SlotMachineState.PresentResult;
            if (pendingReelResult != null)
            {
                reelFlowHandler.ApplyResult(pendingReelResult, skipPresentHandler.SkipActivated);
                // Waits for the flow handler's all-stopped callback. Without a result, nothing is
                // applied and there is no wait.
                yield return new WaitUntil(() => reelStopped);
            }
            ChangeExecutorsState(ReelResultPresentExecutor.ExecutorState.Stopped);
            // The presenters finish their own stop before the result is presented. An empty array
            // passes at once.
            yield return new WaitUntil(AllExecutorsStopped);
            OnReelPresentationEnded();
        }

        /// <summary>
        /// The room presenters see the result as soon as it arrives (before the reels land).
        /// </summary>
        private void PresentResultToExecutors()
        {
            if (pendingReelResult == null)
            {
                return;
            }
            // Every reel set's data in the result is gathered, so multi-set rooms show all of
            // them.
            ReelResultData.ReelData[] reelDatas = new ReelResultData.ReelData[pendingReelResult.GetTotalDataCount()];
            for (int i = 0; i < reelDatas.Length; i++)
            {
                reelDatas[i] = pendingReelResult.GetReelData(i);
            }
            for (int i = 0; i < reelResultPresentExecutors.Length; i++)
            {
                reelResultPresentExecutors[i].PresentResult(new ReelResultPresentExecutor.ResultPresentProperties(reelDatas));
            }
        }

        private void ChangeExecutorsState(ReelResultPresentExecutor.ExecutorState targetState)
        {
            for (int i = 0; i < reelResultPresentExecutors.Length; i++)
            {
                reelResultPresentExecutors[i].ChangeState(targetState);
            }
            // The layout hears each state change as well.
            mainLayoutHandler.ExecuteEvent(EventType.ReelResultDisplayStateChanged, targetState, true);
        }

        private bool AllExecutorsStopped()
        {
            for (int i = 0; i < reelResultPresentExecutors.Length; i++)
            {
                if (!reelResultPresentExecutors[i].IsStateCompleted)
                {
                    return false;
                }
            }
            return true;
        }

        private void OnAllReelsStopped()
        {
            // Set through the callback given to the flow handler in SetupReels, and awaited by
            // StopReelsOnResult.
            reelStopped = true;
        }

        /// <summary>
        /// A reel reached full speed; it lands once the result is in (StopReelsOnResult).
        /// </summary>
        private void OnIndividualReelSpinMatured(ReelObject reelObject)
        {
        }

        private void OnReelPresentationEnded()
        {
            long totalWin = slotDataHandler.TotalWin;
            // Free spins are recognised by the current layout.
            bool freeSpining = mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.FreeSpin;
            UpdateDispatcherEvent(SlotMachineEvent.Spin_Reel_ResultPresentEnded, new object[0]);
            // In free spins the display gets the running total as well as this spin's win.
            mainLayoutHandler.ExecuteEvent(EventType.ReelReusltDisplayFinished, totalWin, freeSpining ? accumulatedFreeSpinWin : totalWin, slotDataHandler.TotalBet);

            // The balance moves to the server's figure; the win counter rolls up meanwhile.
            if (!reSpinHandler.DisableBalanceUpdate)
            {
                slotDataHandler.SetCoinBalance(pendingCoinBalance, this);
                UpdateCoinBalanceDisplay();
            }
            if (totalWin > 0)
            {
                // The counter roll time depends on layout, win ratio and the triggered events. Win
                // music plays only when something was won.
                float loopDuration = defaultSpec.GeneralDelay.GetCoinLoopDuration(mainLayoutHandler.CurrentLayout, slotDataHandler.WinRatio, triggeredEvents);
                mainLayoutHandler.RequestSlideWinAmountNumber(freeSpining ? accumulatedFreeSpinWin : totalWin, loopDuration);
                UpdateDispatcherEvent(SlotMachineEvent.Generic_CoinsLoopDurationUpdated, new object[] { loopDuration });
                audioHandler.PlayWinBgm(mainLayoutHandler.CurrentLayout, slotDataHandler.WinRatio, autoSpinHandler.IsAutoSpining(), freeSpining);
            }
            // True when this was the last free spin.
            freeSpinFinishPending = freeSpining && slotDataHandler.remainingFreeSpinCount == 0;

            bool crucial = triggeredEvents.Count > 0;
            ResultPresentHandler.Variant variant;
            if (freeSpining)
            {
                // For example, a free spin with no events and zero win gives
                // FreeSpin_NonCrucial_NonWin.
                variant = crucial ? ResultPresentHandler.Variant.FreeSpin_Crucial : (totalWin > 0 ? ResultPresentHandler.Variant.FreeSpin_NonCrucial_Win : ResultPresentHandler.Variant.FreeSpin_NonCrucial_NonWin);
            }
            else
            {
                variant = crucial ? ResultPresentHandler.Variant.Normal_Crucial : (totalWin > 0 ? ResultPresentHandler.Variant.Normal_NonCrucial_Win : ResultPresentHandler.Variant.Normal_NonCrucial_NonWin);
            }
            if (crucial)
            {
                UpdateDispatcherEvent(SlotMachineEvent.Generic_EnterCrucialMode, new object[0]);
            }
            string reSpinKey = reSpinHandler.ResolvePostReelStopPresentKey();
            // An empty key means the respin handler has nothing to show, so the normal variant
            // runs.
            if (reSpinKey != string.Empty)
            {
                resultPresentHandler.ExecutePresentation(reSpinKey);
            }
            else
            {
                resultPresentHandler.ExecutePresentation(variant);
            }
        }

        private void OnResultMatured()
        {
            // A short presentation may complete before the minimum mature time is over: the room is idle by then.
            if (state == SlotMachineState.PresentResult)
            {
                state = SlotMachineState.ResultMatured;
            }
            UpdateDispatcherEvent(SlotMachineEvent.Spin_ResultPresentMatured, new object[0]);
            mainLayoutHandler.ExecuteEvent(EventType.ReelResultDisplayMatured);
        }

        /// <summary>
        /// After the whole presentation: the next free spin, the next auto spin, or back to idle.
        /// </summary>
        private void OnResultPresentCompleted()
        {
            // Read before the state goes back to Idle.
            bool wasCrucial = resultPresentHandler.IsCurrentVariantCrucial();
            state = SlotMachineState.Idle;
            if (wasCrucial)
            {
                UpdateDispatcherEvent(SlotMachineEvent.Generic_ExitCrucialMode, new object[0]);
            }
            lineBetHandler.OnDeactiveDetectionChecking();
            // A pending respin takes priority over free spins and auto spin alike.
            if (slotDataHandler.GetRespinDataClone.nextRespin != 0)
            {
                reSpinHandler.HandleRespin(mainLayoutHandler.CurrentLayout);
                return;
            }
            // Without a free-spin finish pop-out configured, the last free spin still leads back to the base game.
            if (freeSpinFinishPending)
            {
                freeSpinFinishPending = false;
                chosenFreeType = -1;
                SwitchLayout(MainLayoutHandler.Layout.Normal);
                UpdateDispatcherEvent(SlotMachineEvent.Generic_FreeSpinEnded, new object[] { accumulatedFreeSpinWin });
            }
            // Without a free-spin starter pop-out configured, a free-spin award still starts the free spins (not while a
            // pre-free-spin choice is pending, mode 2: its end starts them).
            if (mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.Normal && slotDataHandler.IsFreeSpinMode && slotDataHandler.remainingFreeSpinCount > 0
                && slotDataHandler.GetFreeSpinDataClone.freeSpinExecutedCount == 0 && slotDataHandler.GetFreeSpinDataClone.mode != 2)
            {
                // The total starts at zero for the new session. The first free spin follows after
                // freeSpinNextSpinDelay.
                accumulatedFreeSpinWin = 0;
                SwitchLayout(MainLayoutHandler.Layout.FreeSpin);
                UpdateDispatcherEvent(SlotMachineEvent.Generic_FreeSpinStarted, new object[] { slotDataHandler });
                StartCoroutine(DelayedRequest(NetworkRequestHandler.RequestType.FreeSpin, slotDataHandler.GetFreeSpinDataClone.freeType, freeSpinNextSpinDelay));
                return;
            }
            // Free spins chain by themselves while any remain.
            if (mainLayoutHandler.CurrentLayout == MainLayoutHandler.Layout.FreeSpin && slotDataHandler.remainingFreeSpinCount > 0)
            {
                StartCoroutine(DelayedRequest(NetworkRequestHandler.RequestType.FreeSpin, slotDataHandler.GetFreeSpinDataClone.freeType, freeSpinNextSpinDelay));
                return;
            }
            // A tournament time-out that came during the spin (or its jackpot fight) shows its panel now the room is at rest.
            if (tournamentHandler.IsTimeOutedChecking())
            {
                return;
            }
            if (autoSpinHandler.IsAutoSpining())
            {
                DefaultSpec.Delay.AutoSpin delay = defaultSpec.GeneralDelay.AutoSpinDelay;
                // A crucial result waits the crucial delay. Otherwise a win waits the hit delay
                // and a miss waits the miss delay.
                autoSpinHandler.AutoSpinNextInterationHandler(wasCrucial ? delay.CrucialDelay : (slotDataHandler.TotalWin > 0 ? delay.HitDelay : delay.MissDelay));
            }
        }

        private IEnumerator DelayedRequest(NetworkRequestHandler.RequestType requestType, object parameter, float delay)
        {
            // When the wait ends, RequestSpin runs its usual checks. ExecuteCleanUp's
            // StopAllCoroutines cancels a request still waiting.
            yield return new WaitForSeconds(delay);
            RequestSpin(requestType, parameter);
        }
        #endregion

        #region Crucial events and pop-outs
        private void OnConditionValueUpdated(CrucialEventConditionChecker.ConditionChecker checker, float value)
        {
            // Values arriving before or without a checker are dropped.
            if (crucialEventConditionChecker != null)
            {
                crucialEventConditionChecker.UpdateChecker(checker, value);
            }
        }

        private bool CheckCrucialEventTriggered(CrucialEventConditionChecker.CrucialEventType eventType, out int modifier)
        {
            // The first matching event gives the modifier. When nothing matches, the modifier is 0
            // and the result is false.
            for (int i = 0; i < triggeredEvents.Count; i++)
            {
                if (triggeredEvents[i].crucialEvent == eventType)
                {
                    modifier = triggeredEvents[i].eventModifier;
                    return true;
                }
            }
            modifier = 0;
            return false;
        }

        private void TriggerCrucialEventHandler(CrucialEventConditionChecker.CrucialEventType eventType, int modifier)
        {
            UpdateDispatcherEvent(SlotMachineEvent.Generic_CrucialEventTriggered, new object[] { eventType, modifier });
            switch (eventType)
            {
                case CrucialEventConditionChecker.CrucialEventType.PreFreespin:
                    TriggerPopOut(PopOutController.PopOutType.MiniGame_PreFreeSpin, slotDataHandler);
                    break;
                case CrucialEventConditionChecker.CrucialEventType.FreeSpin:
                    // The free-spin total starts over when the starter pop-out is shown.
                    accumulatedFreeSpinWin = 0;
                    TriggerPopOut(PopOutController.PopOutType.FreeSpinStarter, slotDataHandler);
                    break;
                case CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger:
                    TriggerPopOut(PopOutController.PopOutType.FreeSpin_Retrigger, slotDataHandler);
                    break;
                case CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish:
                    TriggerPopOut(PopOutController.PopOutType.FreeSpinFinal, accumulatedFreeSpinWin);
                    break;
                case CrucialEventConditionChecker.CrucialEventType.BigWin:
                    TriggerPopOut(PopOutController.PopOutType.BigWin, slotDataHandler.WinRatio, slotDataHandler.TotalWin);
                    break;
                case CrucialEventConditionChecker.CrucialEventType.FiveOfAKind:
                    TriggerPopOut(PopOutController.PopOutType.FiveOfAKind, slotDataHandler.TotalWin);
                    break;
                case CrucialEventConditionChecker.CrucialEventType.Jackpot:
                    // A jackpot shows two pop-outs in this order: the mini game, then the final.
                    TriggerPopOut(PopOutController.PopOutType.MiniGame_Jackpot, slotDataHandler.GetJackpotDataClone);
                    TriggerPopOut(PopOutController.PopOutType.JackpotFinal, slotDataHandler.GetJackpotDataClone);
                    break;
                case CrucialEventConditionChecker.CrucialEventType.BonusGame:
                    TriggerPopOut(PopOutController.PopOutType.BonusGame, slotDataHandler.GetBonusDataClone, slotDataHandler.TotalBet);
                    break;
                case CrucialEventConditionChecker.CrucialEventType.ReSpin:
                    // A respin shows no pop-out. It only moves the presentation past its current
                    // line step.
                    resultPresentHandler.CurrentLinePresentCompleted();
                    break;
            }
        }

        private void TriggerPopOut(PopOutController.PopOutType popOutType, params object[] parameters)
        {
            // The layout and dispatcher are told before the pop-out opens.
            mainLayoutHandler.ExecuteEvent(EventType.PopOutConfirmedToTrigger, popOutType);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_PopOutPanelShowed, new object[] { popOutType });
            popOutHandler.TriggerPopOut(popOutType, parameters);
        }

        /// <summary>
        /// Pop-outs talk back by message: the pre-free-spin choice sends its request, the starter switches the layout.
        /// </summary>
        private void OnPopOutCustomMessage(PopOutController.PopOutType popOutType, object[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
            {
                // A blank message is the pop-out's cue to switch the layout under it.
                if (popOutType == PopOutController.PopOutType.FreeSpinStarter && mainLayoutHandler.CurrentLayout != MainLayoutHandler.Layout.FreeSpin)
                {
                    SwitchLayout(MainLayoutHandler.Layout.FreeSpin);
                }
                else if (popOutType == PopOutController.PopOutType.FreeSpinFinal && mainLayoutHandler.CurrentLayout != MainLayoutHandler.Layout.Normal)
                {
                    SwitchLayout(MainLayoutHandler.Layout.Normal);
                }
                return;
            }
            // Pre-free-spin choices arrive as "Action/value", e.g. "SendRequest/2" for free type 2.
            string message = parameters[0] as string;
            if (message == null)
            {
                return;
            }
            // For example, "SetFreeType/3" sets chosenFreeType to 3, and "SendRequest" alone sends
            // 0. An unknown action or a non-number value is dropped.
            string[] parts = message.Split('/');
            PreFreeSpinCustomActionIdentifier action;
            int value = 0;
            if (!Enum.TryParse(parts[0], out action) || (parts.Length > 1 && !int.TryParse(parts[1], out value)))
            {
                return;
            }
            switch (action)
            {
                case PreFreeSpinCustomActionIdentifier.SendRequest:
                    RequestSpin(NetworkRequestHandler.RequestType.PreFreeSpin, value);
                    break;
                case PreFreeSpinCustomActionIdentifier.SetFreeType:
                    chosenFreeType = value;
                    break;
                case PreFreeSpinCustomActionIdentifier.SetFreeSpinTotalCount:
                    // The count comes back in the PreFreeSpin reply; the pop-out shows it.
                    break;
            }
        }

        private void OnPopOutCompleted(PopOutController.PopOutType popOutType, bool blankComplete)
        {
            UpdateDispatcherEvent(SlotMachineEvent.Generic_PopOutPanelHided, new object[] { popOutType });
            mainLayoutHandler.ExecuteEvent(EventType.PopOutCompleted, popOutType);
            switch (popOutType)
            {
                case PopOutController.PopOutType.FreeSpinStarter:
                    // Read before entering the free-spin presentation.
                    bool presentationStopped = resultPresentHandler.StopPresentationWhenEnterFreeSpin;
                    resultPresentHandler.EnterFreeSpinPresentationHandler();
                    if (mainLayoutHandler.CurrentLayout != MainLayoutHandler.Layout.FreeSpin)
                    {
                        SwitchLayout(MainLayoutHandler.Layout.FreeSpin);
                    }
                    mainLayoutHandler.ExecuteEvent(EventType.SpecialSpinSpinSetup, slotDataHandler);
                    RefreshFreeSpinBetAmount();
                    UpdateDispatcherEvent(SlotMachineEvent.Generic_FreeSpinStarted, new object[] { slotDataHandler });
                    if (presentationStopped || state == SlotMachineState.Idle)
                    {
                        // The stopped presentation never reports its end (nor does a pre-free-spin game resumed at
                        // login run one), so the free spins start from here.
                        state = SlotMachineState.Idle;
                        UpdateDispatcherEvent(SlotMachineEvent.Generic_ExitCrucialMode, new object[0]);
                        StartCoroutine(DelayedRequest(NetworkRequestHandler.RequestType.FreeSpin, slotDataHandler.GetFreeSpinDataClone.freeType, freeSpinNextSpinDelay));
                    }
                    break;
                case PopOutController.PopOutType.FreeSpin_Retrigger:
                    mainLayoutHandler.ExecuteEvent(EventType.SpecialSpinRetrigger, slotDataHandler);
                    break;
                case PopOutController.PopOutType.FreeSpinFinal:
                    mainLayoutHandler.ExecuteEvent(EventType.SpecialSpinCleanUp, slotDataHandler);
                    if (mainLayoutHandler.CurrentLayout != MainLayoutHandler.Layout.Normal)
                    {
                        SwitchLayout(MainLayoutHandler.Layout.Normal);
                    }
                    UpdateDispatcherEvent(SlotMachineEvent.Generic_FreeSpinEnded, new object[] { accumulatedFreeSpinWin });
                    freeSpinFinishPending = false;
                    chosenFreeType = -1;
                    break;
            }
            // In every case, the presenter is told last that the pop-out has closed.
            resultPresentHandler.CurrentPopOutCompleted(popOutType);
        }

        private void OnPreFreeSpinResponded(NetworkRequestHandler.RequestType requestType, object[] result)
        {
            slotDataHandler.ApplyFreeSpinData((SlotDataController.FreeSpinData)result[0], this);
            slotDataHandler.ApplyPreFreeSpinData((SlotDataController.PreFreeSpinData)result[1], this);
            // The reply is positional: free spin data, pre-free-spin data, then the balance, which
            // is applied at once.
            slotDataHandler.SetCoinBalance((long)result[2], this);
            UpdateCoinBalanceDisplay();
            if (IsPopOutShowing(PopOutController.PopOutType.MiniGame_PreFreeSpin))
            {
                popOutHandler.NotifyPopOut(PopOutController.PopOutType.MiniGame_PreFreeSpin, slotDataHandler.GetPreFreeSpinDataClone);
                if (defaultSpec.PreFreeSpinData.ExitPreFreeSpinWhenReceiveRespond)
                {
                    // The pre-free-spin pop-out is updated when it is showing, and closed when the
                    // spec says so.
                    popOutHandler.NotifyStop(PopOutController.PopOutType.MiniGame_PreFreeSpin);
                }
            }
            // The pre-free-spin final is triggered first, then the free-spin starter.
            TriggerPopOut(PopOutController.PopOutType.PreFreeSpinFinal, slotDataHandler);
            TriggerPopOut(PopOutController.PopOutType.FreeSpinStarter, slotDataHandler);
        }

        private void OnBonusResponded(NetworkRequestHandler.RequestType requestType, object[] result)
        {
            slotDataHandler.ApplyBonusData((SlotDataController.BonusData)result[0], this);
            // Bonus data is stored in every case. An open bonus pop-out is updated with it.
            if (IsPopOutShowing(PopOutController.PopOutType.BonusGame))
            {
                popOutHandler.NotifyPopOut(PopOutController.PopOutType.BonusGame, slotDataHandler.GetBonusDataClone);
            }
        }

        private bool IsPopOutShowing(PopOutController.PopOutType popOutType)
        {
            // False when no pop-out is showing.
            return popOutHandler.CurrentTriggeredPopOut != null && popOutHandler.CurrentTriggeredPopOut.popOutType == popOutType;
        }

        private void OnJackpotStatusResponded(NetworkRequestHandler.RequestType requestType, object[] result)
        {
            // The reply is positional: four amounts, then four lists of jackpot winners.
            jackpotHandler.ApplyData((long)result[0], (long)result[1], (long)result[2], (long)result[3],
                (List<OneSDK.Slot.JackpotWinnerData>)result[4], (List<OneSDK.Slot.JackpotWinnerData>)result[5],
                (List<OneSDK.Slot.JackpotWinnerData>)result[6], (List<OneSDK.Slot.JackpotWinnerData>)result[7]);
        }

        private void OnUnknownRespond(int statusCode)
        {
            // 708: a request already in flight; the first one still answers.
            if (statusCode == 708)
            {
                return;
            }
            // The error is shown and any spin in progress is dropped. The requests are then
            // rebuilt so play can go on.
            FireErrorCode(statusCode);
            AbortSpin();
            SetupNetworkRequests();
        }

        private void OnRequestExpired()
        {
            // An expired request shows error 40004 and drops the spin. The requests are not
            // rebuilt here.
            FireErrorCode(40004);
            AbortSpin();
        }

        private void AbortSpin()
        {
            EndAutoSpin();
            // Only a spin still waiting for its result is cut short. The reels stop, a zero win is
            // reported, and the room goes back to Idle.
            if (state == SlotMachineState.SpinStarted || state == SlotMachineState.PresentSpining)
            {
                reelFlowHandler.StopSpin();
                ChangeExecutorsState(ReelResultPresentExecutor.ExecutorState.Stopped);
                state = SlotMachineState.Idle;
                mainLayoutHandler.ExecuteEvent(EventType.ReelReusltDisplayFinished, 0L, 0L, slotDataHandler.TotalBet);
                // Nothing is left to present: the play bar is the player's again.
                mainLayoutHandler.ExecuteEvent(EventType.ReelResultDisplayMatured);
            }
        }

        private void OnErrorTriggered()
        {
            EndAutoSpin();
        }

        private void EndAutoSpin()
        {
            if (autoSpinHandler.IsAutoSpining())
            {
                // OnAutoSpinEnded is called here as well as KillAutoSpin.
                autoSpinHandler.KillAutoSpin();
                OnAutoSpinEnded();
            }
        }

        private void FireErrorCode(int code)
        {
            Debug.Log("SlotMachineController -> error code " + code);
            if (errorMessageController != null)
            {
                // Passes true along with the code.
                errorMessageController.HandleUnExpectedErrorCode(code, true);
            }
        }
        #endregion

        #region Lines
        private bool IsLinePresentationAvailable()
        {
            // Lines are shown only when there are line properties and the pending lines hold a
            // win.
            return winLineHandler.HaveShowLineProperties() && winLineHandler.IsPendingWinLineWin();
        }

        private void TriggerShowLine(LinePresentVariant variant)
        {
            // The audio gets the line count before the lines start to show.
            audioHandler.SetWinLineSymbolPlayCount(winLineHandler.ShowLinePropertiesCount());
            UpdateDispatcherEvent(SlotMachineEvent.Spin_WinLine_ResultPresentStarted, new object[] { variant });
            if (variant == LinePresentVariant.ShowAll)
            {
                UpdateDispatcherEvent(SlotMachineEvent.Spin_WinLine_ShowAllWinLine, new object[0]);
            }
            winLineHandler.PresentWinLines(variant);
        }

        private void OnLinePresentCompleted()
        {
            UpdateDispatcherEvent(SlotMachineEvent.Spin_WinLine_ResultPresentEnded, new object[0]);
            resultPresentHandler.CurrentLinePresentCompleted();
        }

        private void OnLineAppeared(LinePresentVariant variant, WinPresentController.WinShowPropertiesSet.Properties[] lineProps, WinPresentController.WinSymbolProperties[][] symbolProps)
        {
            audioHandler.PlayWinLineSymbol(variant, lineProps, symbolProps);
            if (lineProps.Length == 1)
            {
                // The server counts lines from one; the play bar takes them from zero.
                mainLayoutHandler.ExecuteEvent(EventType.LineStartedShowing, lineProps[0].lineIndex - 1, lineProps[0].coinWin);
                // The dispatcher gets the server's line index unchanged.
                UpdateDispatcherEvent(SlotMachineEvent.BetInfoPanel_SingleWinLineShown, new object[] { lineProps[0].lineIndex, lineProps[0].coinWin });
            }
        }

        private void OnResultPresentActionTriggered(ResultPresentHandler.ActionIdentifier actionIdentifier, bool skipable)
        {
            // The skip control follows whether the current step can be skipped.
            mainLayoutHandler.ExecuteEvent(EventType.ResultPresentationSkipEnabilitySetted, skipable);
        }
        #endregion

        #region Play bar
        private void OnStartSpinClicked(int betIndex)
        {
            // An index out of range keeps the current line bet.
            if (betIndex >= 0 && betIndex < slotDataHandler.AvailableBetAmounts.Length)
            {
                slotDataHandler.SetLineBet(slotDataHandler.AvailableBetAmounts[betIndex], this);
            }
            if (state == SlotMachineState.ResultMatured)
            {
                // A matured presentation is skipped so the new spin can start at once.
                resultPresentHandler.SkipCurrentPresentation();
            }
            RequestSpin(NetworkRequestHandler.RequestType.Spin, slotDataHandler.LineBet);
        }

        /// <summary>
        /// Stop: lands the reels at once when the result is in, and shortens the presentation.
        /// </summary>
        private void OnStopSpinClicked()
        {
            // Skips are passed to the spin executors, the presenters and, once the result is in,
            // the result presentation.
            skipPresentHandler.ActiveSkipPresent();
            UpdateDispatcherEvent(SlotMachineEvent.Generic_SkipReelPresentationRequested, new object[0]);
            mainLayoutHandler.ExecuteEvent(EventType.ReelResultSkipRequested);
            if (normalSpinExecutor != null) normalSpinExecutor.SkipExecution();
            if (quickSpinExecutor != null) quickSpinExecutor.SkipExecution();
            for (int i = 0; i < reelResultPresentExecutors.Length; i++)
            {
                reelResultPresentExecutors[i].Skip();
            }
            if (state == SlotMachineState.PresentResult || state == SlotMachineState.ResultMatured)
            {
                resultPresentHandler.SkipCurrentPresentation();
            }
        }

        private void OnAutoSpinDropDownValueChanged(int optionIndex)
        {
            // The dropdown index is turned into a spin count by the spec.
            StartAutoSpin(defaultSpec.GetAutoSpinCountByIndex(optionIndex));
        }

        private void OnFastSpinToggled(bool isOn)
        {
            settingHandler.FastSpin = isOn;
            UpdateDispatcherEvent(SlotMachineEvent.SettingPanel_FastSpinUpdated, new object[] { isOn });
        }

        private void OnStopAutoSpinClicked()
        {
            autoSpinHandler.StopAutoSpin();
        }

        private void OnBetAmountUpdated(long totalBet)
        {
            // The total is divided back into a line bet with integer division: 125 / 25 = 5, and
            // 130 / 25 is also 5. With no lines, the total is used as it is.
            slotDataHandler.SetLineBet(slotDataHandler.TotalLines > 0 ? totalBet / slotDataHandler.TotalLines : totalBet, this);
            networkRequestHandler.SetLinesProperties(slotDataHandler.LineBet, slotDataHandler.TotalLines, slotDataHandler.BetValue);
            mainLayoutHandler.CurrentPlayBarInterface.SetBetAmountText(slotDataHandler.TotalBet);
            if (jackpotReady)
            {
                // The jackpot handler is told the new total bet only when the jackpot feature is
                // set up.
                jackpotHandler.UpdateCurrentBetAmount(slotDataHandler.TotalBet);
            }
            mainLayoutHandler.ExecuteEvent(EventType.BetAmountUpdated, slotDataHandler.TotalBet);
            UpdateDispatcherEvent(SlotMachineEvent.Generic_TotalBetAmountUpdated, new object[] { slotDataHandler.TotalBet });
        }

        /// <summary>
        /// The player pressed +, - or max bet.
        /// </summary>
        private void OnChangeBetButtonClicked()
        {
            UpdateDispatcherEvent(SlotMachineEvent.Generic_PlayerUpdatedTotalLineBet, new object[] { slotDataHandler.LineBet });
        }

        private void SwitchLayout(MainLayoutHandler.Layout layout)
        {
            // The layout hears whether the presentation stops on entering free spins, then the
            // switch is requested.
            mainLayoutHandler.ExecuteEvent(EventType.SwitchLayoutRequested, layout, resultPresentHandler.StopPresentationWhenEnterFreeSpin);
            mainLayoutHandler.RequestSwitchLayout(layout);
        }

        private void OnLayoutSwitched(MainLayoutHandler.Layout layout)
        {
            // Spin music follows every layout switch.
            audioHandler.PlaySpinBgm(layout);
            mainLayoutHandler.ExecuteEvent(EventType.LayoutSwitched);
        }

        /// <summary>
        /// During free spins the play bar shows the bet the free spins are played with (total or average bet).
        /// </summary>
        public void RefreshFreeSpinBetAmount()
        {
            long amount = slotDataHandler.TotalBet;
            if (defaultSpec.FreeSpinData.GetEnterBetIdentifier() == DefaultSpec.FreeSpin.EnterBetIdentifier.AverageBet && slotDataHandler.GetMDataClone.averageLineBet > 0)
            {
                // The average line bet is cast to a whole number before it is multiplied. For
                // example, 3.6 and 25 lines give 75. It applies only when the spec chooses the
                // average bet and the average is positive.
                amount = (long)slotDataHandler.GetMDataClone.averageLineBet * slotDataHandler.TotalLines;
            }
            if (mainLayoutHandler.FreeSpinPlayBar != null)
            {
                mainLayoutHandler.FreeSpinPlayBar.SetBetAmountText(amount);
            }
            UpdateDispatcherEvent(SlotMachineEvent.FreeSpin_FreeSpinBetIdentifierUpdated, new object[] { defaultSpec.FreeSpinData.GetEnterBetIdentifier() });
        }

        public void UpdateAutoSpinHitDelay(float delay)
        {
            // Changes the shared spec value that OnResultPresentCompleted reads for auto spin
            // after a win.
            defaultSpec.GeneralDelay.AutoSpinDelay.HitDelay = delay;
        }

        public void FadeInNormalEmpBGM()
        {
            audioHandler.SetSpinEmpBgmVolume(MainLayoutHandler.Layout.Normal, 1f);
        }

        public void FadeOutNormalEmpBGM()
        {
            audioHandler.SetSpinEmpBgmVolume(MainLayoutHandler.Layout.Normal, 0f);
        }

        /// <summary>
        /// Leaves the room: polling and auto spin stop and the app goes back to the lobby.
        /// </summary>
        public void BackToLobby()
        {
            // Set first, so no spin passes RequestSpin's state check afterwards.
            state = SlotMachineState.BackLobbyRequested;
            UpdateDispatcherEvent(SlotMachineEvent.Generic_ExitGameRequested, new object[0]);
            ExecuteCleanUp();
            if (gameHelper != null)
            {
                gameHelper.BackToLobby();
            }
        }
        #endregion

        #region Events
        public override void UpdateDispatcherEvent(SlotMachineEvent eventIdentifier, object[] parameters)
        {
            if (eventDispatcher != null)
            {
                // Without a dispatcher every event is dropped.
                eventDispatcher.UpdateEvent(this, eventIdentifier, parameters);
            }
        }

        protected override void ExecuteCleanUp()
        {
            autoSpinHandler.KillAutoSpin();
            // Also cancels a waiting DelayedRequest and a running StopReelsOnResult.
            StopAllCoroutines();
            if (networkRequestHandler != null)
            {
                networkRequestHandler.StopAllCoroutines();
            }
            UpdateDispatcherEvent(SlotMachineEvent.Generic_CleanUpCalled, new object[0]);
            // Unregisters the same three tournament events that SetupTournament registered.
            if (tournamentHandler.TournamentDataInterface.HasTournament())
            {
                tournamentHandler.TournamentDataInterface.UnRegisterEvent(WelroRio.TournamentEventType.receivedLeaderboard, OnTournamentLeaderboardReceived);
                tournamentHandler.TournamentDataInterface.UnRegisterEvent(WelroRio.TournamentEventType.timeout, OnTournamentTimeOutNotified);
                tournamentHandler.TournamentDataInterface.UnRegisterEvent(WelroRio.TournamentEventType.tournamentEndResult, OnTournamentResultReceived);
            }
            if (tournamentHandler.TournamentEnabled)
            {
                tournamentHandler.CleanUp();
            }
            requiredComponentHandler.CleanUp();
        }
        #endregion
    }
}
