/*
 * Runs the client side of a tournament: it logs in, sends tournament service requests through the
 * lobby service manager, and handles every reply in OnDataReceived. Each request carries a string
 * key, and OnDataReceived switches on that key to store the raw JSON, update login data and state
 * flags, dispatch a TournamentEventType, and often send the next request. Polling coroutines
 * repeat one request every REFRESH_INTERVAL seconds, and each waits until hasRefreshDataReturn
 * shows the previous reply came back. A countdown coroutine ends a joined game through
 * ProcessTournamentEnd. Awake must wire the shared handlers and Start must build the cached waits
 * before DoTournamentLogin starts the chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BestHTTP;
using UnityEngine;
using BriveMex.Language;
using BriveMex.Network;
using BriveMex.Utils;

namespace BriveMex.GrandTournament
{
    /// <summary>
    /// Singleton that passes itself as the resolver to every request it sends, so all replies
    /// return to OnDataReceived. It also listens for locale changes.
    /// </summary>
    public class GrandTournamentGameManager : Singleton<GrandTournamentGameManager>, LobbyServiceManager.IServiceDataResolver, ILocaleUpdated
    {
        /// <summary>
        /// These static handles are assigned in SetupManagersHandler during Awake. Apart from the
        /// dispatcher, each is copied from ValbeTiaGameManager, so they hold whatever that manager
        /// exposes at that moment.
        /// </summary>
        public static EventDispatcher<TournamentEventType> mTournamentEventDispatcherHandler { get; internal set; }
        public static LobbyServiceManager mLobbyServiceManagerHandler { get; internal set; }
        public static LocalizationManager mLobbyLocalizationManagerHandler { get; internal set; }
        public static PopupManager mPopupManagerHandler { get; internal set; }
        public static ValbeTiaGameManager mLobbyGameManagerHandler { get; internal set; }
        public static StreamedContentManager mStreamedContentManager { get; internal set; }
        /// <summary>
        /// Filled from the login, join-room and pre-register replies. Each Progress block replaces
        /// the previous Progress object instead of merging into it.
        /// </summary>
        public GrandTournamentPlayerLoginData mTournamentPlayerLoginData = new GrandTournamentPlayerLoginData();
        /// <summary>
        /// Not assigned here. The leaderboard reply reads RemainingSecondsEnd from it,
        /// GetHasCurrentTournamentTimeout compares ClosingTs against it, and ResetGameManager sets
        /// it to null.
        /// </summary>
        public GrandTournamentData mCurrentTournamentData;

        /// <summary>
        /// Previous ids come only from the login reply's LastGameResult block. ResetGameManager
        /// does not touch them.
        /// </summary>
        [HideInInspector] public int PreviousSessionId { get; internal set; }
        [HideInInspector] public int PreviousRoomId { get; internal set; }
        /// <summary>
        /// Active ids go into the room-info, leaderboard, previous-leaderboard and pre-register
        /// requests. ResetGameManager sets them to -1.
        /// </summary>
        [HideInInspector] public int ActiveSessionId { get; internal set; }
        [HideInInspector] public int ActiveRoomId { get; internal set; }
        /// <summary>
        /// Joined ids go into the join, result and player-action requests. They are set by
        /// UpdateCurrentTournamentId or by an unfinished game at login, and reset to -1.
        /// </summary>
        [HideInInspector] public int JoinedSessionId { get; internal set; }
        [HideInInspector] public int JoinedRoomId { get; internal set; }
        [HideInInspector] public string RegisterDisplayName { get; internal set; }
        [HideInInspector] public string LastLoginDisplayName { get; internal set; }
        /// <summary>
        /// Copied from the lobby manager just before the login request and sent as Token in every
        /// later tournament request.
        /// </summary>
        [HideInInspector] public string GameLoginToken { get; internal set; }
        [HideInInspector] public string TournamentGameTicket { get; internal set; }
        [HideInInspector] public string TournamentGameUrl { get; internal set; }
        [HideInInspector] public string TournamentId { get; internal set; }
        [HideInInspector] public string AvatarBaseUrl { get; internal set; }
        [HideInInspector] public string AvatarCode { get; internal set; }
        [HideInInspector] public bool IsLoadFromLobby { get; internal set; }
        /// <summary>
        /// Overwritten from the "Ts" field of every reply whose Status is 200, whatever its key.
        /// </summary>
        [HideInInspector] public long CurrentServerTimeStamp { get; internal set; }
        [HideInInspector] public string CurrentGameId { get; internal set; }
        /// <summary>
        /// Holds the Status of the last failed reply, or -999 when the response could not be read
        /// as custom service data.
        /// </summary>
        [HideInInspector] public int ErrorStatusCode { get; internal set; }
        /// <summary>
        /// Sent as an int ActionCode by DoConnectionTournamentInsertPlayerAction, so the enum's
        /// numeric values are what the service receives.
        /// </summary>
        [HideInInspector] public TournamentPlayerActionType CurrentPlayerAction { get; set; }
        /// <summary>
        /// Passed to the session-info refresh after login and to ResetAllData and the room-info
        /// error fallback.
        /// </summary>
        [HideInInspector] public GrandTournamentSessionType mCurrentTournamentSessionType;

        /// <summary>
        /// Setting the page also restarts data loading for it, but only after the login reply has
        /// set hasLogin. Polling always stops first, so a page with no case here ends up with
        /// nothing polling. Setting the same page again restarts its polling.
        /// </summary>
        public GrandTournamentPage mCurrentTournamentPage
        {
            get
            {
                return currentTournamentPage;
            }
            set
            {
                currentTournamentPage = value;
                if (hasLogin)
                {
                    StopRefreshData();
                    switch (currentTournamentPage)
                    {
                        case GrandTournamentPage.landing:
                            // Polls current-session room info for ActiveSessionId, whichever
                            // session type is passed in.
                            DoRefreshSessionRoomInfo(mCurrentTournamentSessionType);
                            break;
                        case GrandTournamentPage.leaderboard:
                            DoRefreshLeaderboardInfo();
                            break;
                        case GrandTournamentPage.previousLeaderboard:
                            // A single request with no polling. The called method also stops the
                            // countdown.
                            DoConnectionTournamentGetPreviousRoomLeaderboard();
                            break;
                        case GrandTournamentPage.history:
                            // hasReceiveHistory becomes true on the first statement reply, so
                            // after that, returning to this page reuses currentHistoryString
                            // without sending a request.
                            if (!hasReceiveHistory)
                            {
                                DoConnectionTournamentGetStatement();
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Minimum gap in seconds between one poll request and the next. CoroutineRefreshData also
        /// waits for the reply before sending again.
        /// </summary>
        private const float REFRESH_INTERVAL = 5f;

        private GrandTournamentPage currentTournamentPage;
        /// <summary>
        /// Handles kept so the running poll or countdown can be stopped before another one starts.
        /// </summary>
        private Coroutine currentRefreshCoroutine;
        private Coroutine countdownCoroutine;
        /// <summary>
        /// Built once in Start and reused on every coroutine loop. Polling and countdown yield
        /// these, so they rely on Start having already run.
        /// </summary>
        private WaitForSeconds waitForOneSecond;
        private WaitForSeconds waitForRefresh;
        private WaitUntil waitForRefreshCondition;

        private bool hasActiveTournamentSession;
        private bool hasUnfinishedGame;
        private bool hasLastGameResult;
        private bool hasJoinedGame;
        private bool hasLogin;
        private bool hasReceiveHistory;
        /// <summary>
        /// Starts true so the first poll wait passes. Each polled request sets it false; its
        /// success reply and StopRefreshData set it back to true.
        /// </summary>
        private bool hasRefreshDataReturn = true;
        private bool hasRegister;

        /// <summary>
        /// Raw reply bodies kept for the views to parse. Each holds only the latest successful
        /// reply for its key.
        /// </summary>
        public string previousSessionRoomInfoString = string.Empty;
        public string nextSessionRoomInfoString = string.Empty;
        public string currentNormalSessionInfoString = string.Empty;
        public string currentVipSessionInfoString = string.Empty;
        public string currentNormalSessionRoomInfoString = string.Empty;
        public string currentLeaderboardInfoString = string.Empty;
        public string currentPreviousLeaderboardInfoString = string.Empty;
        public string currentResultString = string.Empty;
        public string currentHistoryString = string.Empty;
        public string gamelistInfoString = string.Empty;
        public string bonusValueString = string.Empty;
        public string broadcastAddressString = string.Empty;

        /// <summary>
        /// One service descriptor per endpoint, reused for every call to that endpoint; a new
        /// Request body is built each time.
        /// </summary>
        private GrandTournamentGameLogin tournamentServiceLogin = new GrandTournamentGameLogin();
        private GrandTournamentServiceCurrentSessionInfo tournamentServiceCurrentSession =
            new GrandTournamentServiceCurrentSessionInfo();
        private GrandTournamentServiceCurrentSessionRoomInfo tournamentServiceCurrentSessionRoom =
            new GrandTournamentServiceCurrentSessionRoomInfo();
        private GrandTournamentServicePreviousSessionInfo tournamentServicePreviousSession =
            new GrandTournamentServicePreviousSessionInfo();
        private GrandTournamentServiceNextSessionInfo tournamentServiceNextSession =
            new GrandTournamentServiceNextSessionInfo();
        private GrandTournamentServiceJoinRoom tournamentServiceJoinRoom = new GrandTournamentServiceJoinRoom();
        private GrandTournamenServiceGetLeaderboard tournamenServiceGetLeaderboard =
            new GrandTournamenServiceGetLeaderboard();
        private GrandTournamenServiceGetPreviousRoomLeaderboard tournamenServiceGetPreviousRoomLeaderboard =
            new GrandTournamenServiceGetPreviousRoomLeaderboard();
        private GrandTournamenServiceGetResult tournamenServiceGetResult = new GrandTournamenServiceGetResult();
        private GrandTournamenServiceGetHistory tournamenServiceGetHistory = new GrandTournamenServiceGetHistory();
        private GrandTournamenServiceInsertPlayerAction tournamenServiceInsertPlayerAction =
            new GrandTournamenServiceInsertPlayerAction();
        private TournamenServiceBonusData tournamenServiceBonusData = new TournamenServiceBonusData();
        private TournamentServicePreRegister gTournamentServicePreRegister = new TournamentServicePreRegister();

        /// <summary>
        /// Upper bound on retries of the result request after a 800804 failure.
        /// </summary>
        private const int getResultMaxAttempt = 5;

        private int getResultCurrentAttempt = 0;

        /// <summary>
        /// Replaced on each bonus reply by the list parsed from bonusValueString.
        /// </summary>
        public List<GrandTournamentBonusData> resolvedBonusData = new List<GrandTournamentBonusData>();

        /// <summary>
        /// Set by OnLocaleUpdated. GetGameDataById reads its locale id, so a game lookup needs a
        /// locale update to have arrived first.
        /// </summary>
        private LocaleDataAdapter localeDataAdapter;

        protected override void Awake()
        {
            // The base singleton setup runs first, then the shared handles are copied so later
            // code can use them.
            base.Awake();
            SetupManagersHandler();
        }

        private void Start()
        {
            // Relies on Awake having filled mLobbyLocalizationManagerHandler; Unity runs Awake
            // before Start on the same object.
            mLobbyLocalizationManagerHandler.RegisterListener(this);
            waitForOneSecond = new WaitForSeconds(1f);
            waitForRefresh = new WaitForSeconds(REFRESH_INTERVAL);
            // The predicate becomes true once hasRefreshDataReturn is true, that is, once the last
            // polled request has been answered or polling was stopped.
            waitForRefreshCondition = new WaitUntil(() => { bool a = true; return hasRefreshDataReturn == a; });
        }

        /// <summary>
        /// Chooses how login starts. From the lobby it goes straight to OnLogin(true). Otherwise it
        /// reads FakeLoginProperties from the scene, so one must be present, and pushes its
        /// environment, player and game values into the lobby manager before building a fake login
        /// controller.
        /// </summary>
        public void DoTournamentLogin()
        {
            IsLoadFromLobby = mLobbyGameManagerHandler.IsLoadFromLobby;
            if (!IsLoadFromLobby)
            {
                Utils.FakeLoginProperties loginProperties = FindObjectOfType<Utils.FakeLoginProperties>();
                mLobbyGameManagerHandler.AssignEnvironmentCode(loginProperties.env);
                mLobbyGameManagerHandler.loginData.playerId = loginProperties.playerId;
                mLobbyGameManagerHandler.loginData.playerPassword = loginProperties.playerPassword;
                mLobbyGameManagerHandler.AssignFakeGameId(loginProperties.gameId);

                // OnLogin is passed as this controller's callback.
                FakeOpLoginController fakeLoginController = new FakeOpLoginController(string.Empty, string.Empty,
                    string.Empty, string.Empty, string.Empty, string.Empty, OnLogin);
            }
            else
            {
                OnLogin(true);
            }
        }

        /// <summary>
        /// Reply handler for all tournament requests and the game-list request. A Status of 200
        /// runs the handler for the key. Any other status takes the error path, which may retry,
        /// fall back, or reset state and dispatch a failure event.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            // Stays false unless a branch below handles the reply. An unreadable reply and most
            // error branches leave it false.
            _resolveResult = false;

            switch (_serviceType)
            {
                case LobbyServiceAPI.custom:
                    LobbyServiceManager.CustomConnServiceData cData = _response as LobbyServiceManager.CustomConnServiceData;
                    if (cData != null)
                    {
                        SimpleJSON.JSONNode n = SimpleJSON.JSON.Parse(cData.data as string);
                        // A reply with no Status becomes -1 and goes to the error path.
                        int status = n["Status"] != null ? n["Status"].AsInt : -1;
                        if (status == 200)
                        {
                            CurrentServerTimeStamp = n["Ts"];
                            // The key is the string each DoConnection method passed when it sent
                            // the request.
                            switch (cData.key)
                            {
                                // Login reply. It requests bonus data, marks the player as logged
                                // in, clears the per-login flags, then copies whichever optional
                                // fields the reply contains.
                                case "tournament_login":
                                    DoConnectionGetBonusData();
                                    hasLogin = true;
                                    hasUnfinishedGame = false;
                                    hasLastGameResult = false;
                                    hasRegister = false;

                                    if (n["IsRegistered"] != null)
                                    {
                                        mTournamentPlayerLoginData.isRegister = n["IsRegistered"].AsBool;
                                    }

                                    if (n["Currency"] != null)
                                    {
                                        mTournamentPlayerLoginData.currency = n["Currency"];
                                    }

                                    if (n["Name"] != null)
                                    {
                                        RegisterDisplayName = n["Name"];
                                    }

                                    if (n["TicketExpiry"] != null)
                                    {
                                        mTournamentPlayerLoginData.ticketExpiredDate = n["TicketExpiry"];
                                    }

                                    if (n["ThumbnailImage"] != null)
                                    {
                                        if (n["ThumbnailImage"]["Path"] != null)
                                        {
                                            AvatarBaseUrl = n["ThumbnailImage"]["Path"];
                                        }

                                        if (n["ThumbnailImage"]["Code"] != null)
                                        {
                                            AvatarCode = n["ThumbnailImage"]["Code"];
                                        }
                                    }

                                    if (n["BroadcastAddress"] != null)
                                    {
                                        broadcastAddressString = n["BroadcastAddress"];
                                    }

                                    if (n["Progress"] != null)
                                    {
                                        SimpleJSON.JSONNode node = n["Progress"];
                                        mTournamentPlayerLoginData.progress =
                                            new GrandTournamentPlayerLoginData.Progress();
                                        mTournamentPlayerLoginData.progress.turnoverCurrent = node["Current"].AsInt;
                                        mTournamentPlayerLoginData.progress.turnoverGoal = node["Goal"].AsInt;
                                        mTournamentPlayerLoginData.progress.ticketBalance = node["Balance"].AsInt;
                                        mTournamentPlayerLoginData.progress.vipTicketBalance = node["VipToken"].AsInt;
                                    }

                                    // Resuming an unfinished game makes its session and room both
                                    // active and joined, and only the normal current-session info
                                    // is fetched. Previous and next session info are not requested
                                    // on this path, so the nextSession handler, which dispatches
                                    // tournamentLoginSuccess, does not run here.
                                    if (n["UnfinishedGame"] != null)
                                    {
                                        hasUnfinishedGame = true;
                                        hasJoinedGame = true;

                                        SimpleJSON.JSONNode node = n["UnfinishedGame"];
                                        mTournamentPlayerLoginData.unFinishedGame =
                                            new GrandTournamentPlayerLoginData.UnFinishedGame();
                                        mTournamentPlayerLoginData.unFinishedGame.roomId = node["RoomId"].AsInt;
                                        mTournamentPlayerLoginData.unFinishedGame.sessionId = node["SessionId"].AsInt;
                                        mTournamentPlayerLoginData.unFinishedGame.gameId = node["GameId"];

                                        ActiveSessionId = mTournamentPlayerLoginData.unFinishedGame.sessionId;
                                        ActiveRoomId = mTournamentPlayerLoginData.unFinishedGame.roomId;

                                        JoinedSessionId = mTournamentPlayerLoginData.unFinishedGame.sessionId;
                                        JoinedRoomId = mTournamentPlayerLoginData.unFinishedGame.roomId;

                                        DoConnectionTournamentCurrentSessionInfo(GrandTournamentSessionType.normal);
                                    }
                                    else
                                    {
                                        // Fresh login: requests previous and next session info,
                                        // one normal current-session fetch, and starts polling
                                        // session info for mCurrentTournamentSessionType.
                                        DoConnectionPreviousSessionInfo();
                                        DoConnectionNextSessionInfo();
                                        DoConnectionTournamentCurrentSessionInfo(GrandTournamentSessionType.normal);
                                        DoRefreshSessionInfo(mCurrentTournamentSessionType);

                                        // hasLastGameResult stays true until a previous-room
                                        // leaderboard reply clears it.
                                        if (n["LastGameResult"] != null)
                                        {
                                            hasLastGameResult = true;

                                            SimpleJSON.JSONNode node = n["LastGameResult"];
                                            mTournamentPlayerLoginData.lastGameResult =
                                                new GrandTournamentPlayerLoginData.LastGameResult();
                                            mTournamentPlayerLoginData.lastGameResult.ranking = node["Ranking"].AsInt;
                                            mTournamentPlayerLoginData.lastGameResult.gameWon = node["GameWon"].AsBool;
                                            mTournamentPlayerLoginData.lastGameResult.turnover = node["Payout"].AsInt;
                                            LastLoginDisplayName = node["DisplayName"];

                                            PreviousSessionId = node["SessionId"].AsInt;
                                            PreviousRoomId = node["RoomId"].AsInt;
                                        }
                                    }

                                    break;
                                // Stored only. No event is dispatched and nothing else is
                                // requested.
                                case "tournament_previousSession":
                                    previousSessionRoomInfoString = cData.data as string;
                                    break;
                                // On a fresh login this reply completes the login. It keeps
                                // loading indicator 1 visible when an unfinished game is pending
                                // and hides it otherwise, then signals success.
                                case "tournament_nextSession":
                                    nextSessionRoomInfoString = cData.data as string;

                                    if (hasUnfinishedGame)
                                    {
                                        mPopupManagerHandler.ShowLoading(1);
                                    }
                                    else
                                    {
                                        mPopupManagerHandler.HideLoading(1);
                                    }

                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.tournamentLoginSuccess);
                                    break;
                                // Reopens the poll gate. When SetActiveTournamentSession(true) was
                                // called, it switches polling to room info.
                                // DoRefreshSessionRoomInfo stops the session-info poll, so from
                                // then on only room info is polled.
                                case "tournament_normalCurrentSession":
                                    currentNormalSessionInfoString = cData.data as string;
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedCurrentSession);
                                    hasRefreshDataReturn = true;

                                    if (hasActiveTournamentSession)
                                        DoRefreshSessionRoomInfo(GrandTournamentSessionType.normal);
                                    break;
                                // Stored without any event, though it still reopens the poll gate.
                                case "tournament_vipCurrentSession":
                                    currentVipSessionInfoString = cData.data as string;
                                    hasRefreshDataReturn = true;
                                    break;
                                case "tournament_currentSessionRoom":
                                    currentNormalSessionRoomInfoString = cData.data as string;
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedCurrentSessionRoom);
                                    hasRefreshDataReturn = true;
                                    break;
                                // Writes the game URL and ticket into the lobby manager, where the
                                // game launch reads them. TicketBalance and Progress are updated
                                // only when present in the reply.
                                case "tournament_joinRoom":
                                    mLobbyGameManagerHandler.LoginGameUrl = n["GameUrl"];
                                    mLobbyGameManagerHandler.loginGameToken = n["GameTicket"];

                                    if (n["TicketBalance"] != null)
                                    {
                                        mTournamentPlayerLoginData.ticketBalance = n["TicketBalance"].AsInt;
                                    }

                                    if (n["Progress"] != null)
                                    {
                                        SimpleJSON.JSONNode node = n["Progress"];
                                        mTournamentPlayerLoginData.progress =
                                            new GrandTournamentPlayerLoginData.Progress();
                                        mTournamentPlayerLoginData.progress.turnoverCurrent = node["Current"].AsInt;
                                        mTournamentPlayerLoginData.progress.turnoverGoal = node["Goal"].AsInt;
                                        mTournamentPlayerLoginData.progress.ticketBalance = node["Balance"].AsInt;
                                    }

                                    {
                                        // Joining replaces any resumed or previous-result state.
                                        // Leaderboard polling then starts; its replies arm the
                                        // end-of-game countdown because hasJoinedGame is now true.
                                        mTournamentPlayerLoginData.unFinishedGame = null;
                                        mTournamentPlayerLoginData.lastGameResult = null;

                                        hasJoinedGame = true;
                                        DoRefreshLeaderboardInfo();
                                        mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.joinRoom);
                                    }
                                    break;
                                // Each leaderboard reply while joined restarts the countdown from
                                // the latest RemainingSecondsEnd. For example, if it is 30,
                                // ProcessTournamentEnd runs about 30 seconds later unless a newer
                                // reply restarts it first. Values of 5 or less arm nothing.
                                case "tournament_getLeaderboard":
                                    currentLeaderboardInfoString = cData.data as string;
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedLeaderboard);

                                    if (hasJoinedGame && mCurrentTournamentData != null)
                                    {
                                        DoGlobalTimestampCountdown(mCurrentTournamentData.RemainingSecondsEnd,
                                            ProcessTournamentEnd);
                                    }

                                    hasRefreshDataReturn = true;
                                    break;
                                // Once the previous-room leaderboard has been shown, the last game
                                // result no longer counts as pending.
                                case "tournament_getPreviousRoomLeaderboard":
                                    hasLastGameResult = false;

                                    currentPreviousLeaderboardInfoString = cData.data as string;
                                    mTournamentEventDispatcherHandler.Dispatch(
                                        TournamentEventType.receivedPreviousLeaderboard);
                                    break;
                                // A successful result resets the retry counter, so the next end of
                                // game gets a full set of retries.
                                case "tournament_getResult":
                                    getResultCurrentAttempt = 0;
                                    currentResultString = cData.data as string;
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.tournamentEndResult);
                                    break;
                                // Marks history as loaded so the history page case does not
                                // request it again.
                                case "tournament_getStatement":
                                    hasReceiveHistory = true;
                                    
                                    currentHistoryString = cData.data as string;
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.tournamentHistoryResult);
                                    break;
                                // The reply is only acknowledged. Nothing is stored and no event
                                // is dispatched.
                                case "tournament_insertPlayerAction":
                                    break;
                                case "tournament_bonusData":
                                    bonusValueString = cData.data as string;
                                    resolvedBonusData = GrandTournamentBonusData.ResolveGrandTournamentBonusData(bonusValueString);
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.assignBonus);
                                    break;
                                // Successful registration also refreshes the whole Progress block,
                                // including the VIP token balance.
                                case "tournament_preRegister":
                                    hasRegister = true;

                                    mTournamentPlayerLoginData.isRegister = hasRegister;

                                    if (n["Progress"] != null)
                                    {
                                        SimpleJSON.JSONNode node = n["Progress"];
                                        mTournamentPlayerLoginData.progress =
                                            new GrandTournamentPlayerLoginData.Progress();
                                        mTournamentPlayerLoginData.progress.turnoverCurrent = node["Current"].AsInt;
                                        mTournamentPlayerLoginData.progress.turnoverGoal = node["Goal"].AsInt;
                                        mTournamentPlayerLoginData.progress.ticketBalance = node["Balance"].AsInt;
                                        mTournamentPlayerLoginData.progress.vipTicketBalance = node["VipToken"].AsInt;
                                    }

                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.registerSuccess);

                                    break;
                            }

                            // Set for every successful status, even for a key with no case above.
                            _resolveResult = true;
                        }
                        else
                        {
                            // ErrorStatus Handling
                            ErrorStatusCode = status;

                            // Any failure stops both the poll and the countdown before the
                            // key-specific handling below.
                            StopRefreshData();
                            StopCountdown();

                            // A room-info failure falls back to polling session info. It returns
                            // before ResetGameManager, so ids and tournament data are kept.
                            if (cData.key == "tournament_currentSessionRoom")
                            {
                                DoRefreshSessionInfo(mCurrentTournamentSessionType);
                                _resolveResult = true;
                                return;
                            }
                            else if (cData.key == "tournament_getLeaderboard")
                            {
                                _resolveResult = true;

                                if (hasJoinedGame)
                                {
                                    if (ErrorStatusCode == 800800)
                                    {
                                        hasJoinedGame = false;
                                        hasRegister = false;
                                        mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
                                        DoConnectionTournamentGetResult();
                                        return;
                                    }
                                }
                            }
                            else if (cData.key == "tournament_getResult")
                            {
                                // Only 800804 is retried, up to getResultMaxAttempt times. The
                                // counter is reset when a result reply succeeds.
                                if (getResultCurrentAttempt < getResultMaxAttempt && ErrorStatusCode == 800804)
                                {
                                    // For example, five 800804 failures in a row send five retries
                                    // with the counter reaching 5. A sixth failure falls through
                                    // to reset and a timeout event.
                                    getResultCurrentAttempt++;
                                    DoConnectionTournamentGetResult();
                                    _resolveResult = true;
                                    return;
                                }
                            }
                            else if(cData.key == "tournament_preRegister")
                            {
                                // A registration failure returns before ResetGameManager, so ids
                                // and the display name survive for another attempt. Only status
                                // 8008002 selects the duplicate-name event.
                                hasRegister = false;
                                mTournamentPlayerLoginData.isRegister = hasRegister;

                                if (ErrorStatusCode == 8008002)
                                {
                                    mTournamentEventDispatcherHandler.Dispatch(
                                        TournamentEventType.registerFailDuplicateName);
                                    return;
                                }
                                else
                                {
                                    mTournamentEventDispatcherHandler.Dispatch(
                                        TournamentEventType.registerFail);
                                    return;
                                }
                            }

                            // The remaining failures clear tournament data, ids, display name and
                            // game id before the failure event is dispatched.
                            ResetGameManager();

                            // 800800 and 800804 map to timeout, 800701 maps to sessionExpired, and
                            // every other status maps to a generic error.
                            switch (ErrorStatusCode)
                            {
                                case 800800:
                                case 800804:
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
                                    break;
                                case 800701:
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.sessionExpired);
                                    break;
                                default:
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.error);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Error Resolving Response
                        ErrorStatusCode = -999;
                        // The response was not custom service data. _resolveResult stays false.
                        mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.error);
                    }

                    break;

                case LobbyServiceAPI.gamelist:
                    // The raw body is stored and parsed later, on each GetGameDataById call.
                    ResolveGameListData(_response as string);
                    _resolveResult = true;
                    break;
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            // Stored before the event is dispatched, so listeners that call GetLocaleDataAdapter
            // get the new locale.
            localeDataAdapter = _localeData;
            mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.localeChanged);
        }

        /// <summary>
        /// Copies the token, tournament id and game URL from the lobby manager. The stored
        /// GameLoginToken then becomes the Token for every later tournament request.
        /// </summary>
        public void DoConnectionTournamentLogin()
        {
            GameLoginToken = mLobbyGameManagerHandler.loginTournamentToken;
            TournamentId = mLobbyGameManagerHandler.CurrentGameId;
            TournamentGameUrl = mLobbyGameManagerHandler.LoginGameUrl;

            GrandTournamentGameLogin.Request start = new GrandTournamentGameLogin.Request();
            start.GameId = TournamentId;
            start.Token = GameLoginToken;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceLogin, "tournament_login", tournamentServiceLogin.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        public void DoConnectionTournamentCurrentSessionInfo(GrandTournamentSessionType _type)
        {
            // Closes the poll gate until the matching session reply, or StopRefreshData, opens it
            // again.
            hasRefreshDataReturn = false;

            // Enum value 0 sends service Type 1 with the normal key. Any other value sends Type 2
            // with the VIP key. For example, a value of 1 becomes Type 2 and
            // "tournament_vipCurrentSession".
            int type = (int)_type == 0 ? 1 : 2;
            string key = (int)_type == 0 ? "tournament_normalCurrentSession" : "tournament_vipCurrentSession";

            GrandTournamentServiceCurrentSessionInfo.Request start = new GrandTournamentServiceCurrentSessionInfo.Request();
            start.Token = GameLoginToken;
            start.Type = type;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceCurrentSession, key, tournamentServiceCurrentSession.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        public void DoConnectionCurrentTournamentCurrentSessionRoomInfo()
        {
            // Closes the poll gate. It reopens on a successful room reply or through
            // StopRefreshData; a failed reply stops polling and starts session-info polling
            // instead.
            hasRefreshDataReturn = false;

            GrandTournamentServiceCurrentSessionRoomInfo.Request start = new GrandTournamentServiceCurrentSessionRoomInfo.Request();
            start.SessionId = ActiveSessionId;
            start.Token = GameLoginToken;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceCurrentSessionRoom, "tournament_currentSessionRoom", tournamentServiceCurrentSessionRoom.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        /// <summary>
        /// Not polled; sent at login and from ResetAllData only.
        /// </summary>
        public void DoConnectionPreviousSessionInfo()
        {
            GrandTournamentServicePreviousSessionInfo.Request start = new GrandTournamentServicePreviousSessionInfo.Request();
            start.Token = GameLoginToken;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServicePreviousSession, "tournament_previousSession", tournamentServicePreviousSession.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        /// <summary>
        /// Its reply dispatches tournamentLoginSuccess, so calling this again also signals login
        /// success again.
        /// </summary>
        public void DoConnectionNextSessionInfo()
        {
            GrandTournamentServiceNextSessionInfo.Request start = new GrandTournamentServiceNextSessionInfo.Request();
            start.Token = GameLoginToken;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceNextSession, "tournament_nextSession", tournamentServiceNextSession.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        /// <summary>
        /// Uses the Joined ids, which must be set through UpdateCurrentTournamentId beforehand, or
        /// they are -1 after a reset.
        /// </summary>
        public void DoConnectionTournamentJoinRoom()
        {
            GrandTournamentServiceJoinRoom.Request start = new GrandTournamentServiceJoinRoom.Request();
            start.SessionId = JoinedSessionId;
            start.RoomId = JoinedRoomId;
            start.Token = GameLoginToken;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceJoinRoom, "tournament_joinRoom", tournamentServiceJoinRoom.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        public void DoConnectionTournamentGetLeaderboard()
        {
            // Closes the poll gate until the leaderboard reply arrives.
            hasRefreshDataReturn = false;

            GrandTournamenServiceGetLeaderboard.Request start = new GrandTournamenServiceGetLeaderboard.Request();
            start.SessionId = ActiveSessionId;
            start.RoomId = ActiveRoomId;
            start.Token = GameLoginToken;
            // Tells the service whether this player has joined the room.
            start.IsRoomJoined = hasJoinedGame;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetLeaderboard, "tournament_getLeaderboard", tournamenServiceGetLeaderboard.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        public void DoConnectionTournamentGetPreviousRoomLeaderboard()
        {
            // Stops polling and the countdown first, so viewing a previous leaderboard also ends
            // any running game countdown.
            StopRefreshData();
            StopCountdown();

            GrandTournamenServiceGetPreviousRoomLeaderboard.Request start =
                new GrandTournamenServiceGetPreviousRoomLeaderboard.Request();
            start.SessionId = ActiveSessionId;
            start.RoomId = ActiveRoomId;
            start.Token = GameLoginToken;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetPreviousRoomLeaderboard,
                "tournament_getPreviousRoomLeaderboard", tournamenServiceGetPreviousRoomLeaderboard.GetDebugString(start),
                HTTPMethods.Post, this, true, start);
        }

        public void DoConnectionTournamentGetResult()
        {
            GrandTournamenServiceGetResult.Request start = new GrandTournamenServiceGetResult.Request();
            // Uses the Joined ids. The error handler can call this again for retries.
            start.SessionId = JoinedSessionId;
            start.RoomId = JoinedRoomId;
            start.Token = GameLoginToken;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetResult, "tournament_getResult", tournamenServiceGetResult.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        /// <summary>
        /// Called from the history page case only until the first reply arrives.
        /// </summary>
        public void DoConnectionTournamentGetStatement()
        {
            GrandTournamenServiceGetHistory.Request start = new GrandTournamenServiceGetHistory.Request();
            start.Token = GameLoginToken;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetHistory, "tournament_getStatement", tournamenServiceGetHistory.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        public void DoConnectionTournamentInsertPlayerAction()
        {
            GrandTournamenServiceInsertPlayerAction.Request start = new GrandTournamenServiceInsertPlayerAction.Request();
            start.SessionId = JoinedSessionId;
            start.RoomId = JoinedRoomId;
            start.Token = GameLoginToken;
            start.ActionCode = (int)CurrentPlayerAction;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceInsertPlayerAction, "tournament_insertPlayerAction", tournamenServiceInsertPlayerAction.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        public void DoConnectionGetBonusData()
        {
            // Sent as a GET with no request body.
            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceBonusData, "tournament_bonusData", tournamenServiceBonusData.GetDebugString(null), HTTPMethods.Get, this, true, null);
        }

        public void DoConnectionPreRegisterData()
        {
            TournamentServicePreRegister.Request start = new TournamentServicePreRegister.Request();
            start.SessionId = ActiveSessionId;
            start.RoomId = ActiveRoomId;
            start.Token = GameLoginToken;
            // Sends the name taken from the login reply's Name field. After a reset this is empty
            // unless something sets it again.
            start.DisplayName = RegisterDisplayName;

            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(gTournamentServicePreRegister, "tournament_preRegister", gTournamentServicePreRegister.GetDebugString(start), HTTPMethods.Post, this, true, start);
        }

        /// <summary>
        /// Looks the game up in the stored game list and hands the result to the lobby manager. The
        /// result is null when the id is not listed.
        /// </summary>
        public void UpdateCurrentGameId(GrandTournamentData _data)
        {
            CurrentGameId = _data.GameId;
            mLobbyGameManagerHandler.CurrentRunningGameData = GetGameDataById(CurrentGameId);
        }

        public void UpdateCurrentTournamentId(int _sessionId, int _roomId)
        {
            JoinedSessionId = _sessionId;
            JoinedRoomId = _roomId;
        }

        public LocaleDataAdapter GetLocaleDataAdapter()
        {
            return localeDataAdapter;
        }

        /// <summary>
        /// Parses the whole game list on every call and scans Assets in order; the first entry
        /// whose id matches wins. This needs both the game-list reply and a locale adapter, and
        /// registers an empty streamed-content request for the game it finds.
        /// </summary>
        public GameData GetGameDataById(string _id)
        {
            string content = gamelistInfoString;
            SimpleJSON.JSONNode gameList = SimpleJSON.JSON.Parse(content);
            SimpleJSON.JSONNode assets = gameList["Assets"];
            for (int i = 0; i < assets.Count; i++)
            {
                SimpleJSON.JSONNode gameNode = assets[i];
                string gameId = gameNode["id"];
                if (gameId == _id)
                {
                    GameData gameData = new GameData();
                    gameData.version = gameNode["version"].AsInt;
                    gameData.gameId = gameNode["id"];
                    gameData.originalTitle = gameNode["title"];
                    gameData.title = ReadTitleLocaleArray(gameNode["titleLocale"].AsArray);
                    // For example, a scene value of "main, ui" yields "android_main.unity3d" and
                    // "android_ui.unity3d".
                    gameData.platformBundles = ProcessDelimiterString(gameNode["scene"], "android");

                    gameData.Scene = gameNode["scene"];
                    mStreamedContentManager.AddEmptyRequestContent(gameData, localeDataAdapter.GetLocaleId());

                    return gameData;
                }
            }

            return null;
        }

        /// <summary>
        /// When true, each normal current-session reply switches polling over to room info.
        /// </summary>
        public void SetActiveTournamentSession(bool _value)
        {
            hasActiveTournamentSession = _value;
        }

        public bool GetHasUnfinishedGame()
        {
            return hasUnfinishedGame;
        }

        public bool GetHasLastGameResult()
        {
            return hasLastGameResult;
        }

        /// <summary>
        /// True with no tournament data, or once the server timestamp passes ClosingTs. A timestamp
        /// equal to ClosingTs is not yet a timeout.
        /// </summary>
        public bool GetHasCurrentTournamentTimeout()
        {
            if (mCurrentTournamentData == null)
            {
                return true;
            }
            else
            {
                if (CurrentServerTimeStamp > mCurrentTournamentData.ClosingTs)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Stops any running poll first, so only the coroutine stored in currentRefreshCoroutine
        /// keeps polling.
        /// </summary>
        public void DoRefreshLeaderboardInfo()
        {
            StopRefreshData();
            currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(DoConnectionTournamentGetLeaderboard));
        }

        public void DoRefreshSessionInfo(GrandTournamentSessionType _type)
        {
            StopRefreshData();
            // The lambda captures _type, so every poll iteration requests the same session type.
            currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(() => DoConnectionTournamentCurrentSessionInfo(_type)));
        }

        public void DoRefreshSessionRoomInfo(GrandTournamentSessionType _type)
        {
            StopRefreshData();
            currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(DoConnectionCurrentTournamentCurrentSessionRoomInfo));
        }

        /// <summary>
        /// Starts only when more than 5 seconds remain. Otherwise the call does nothing and any
        /// countdown already running continues.
        /// </summary>
        public void DoGlobalTimestampCountdown(long ts, Action _complete)
        {
            if (ts > 5)
            {
                StopCountdown();
                countdownCoroutine = StartCoroutine(CoroutineCountdown(ts, _complete));
            }
        }

        /// <summary>
        /// Clears ids and tournament data, then reloads the landing data. The next-session reply
        /// dispatches tournamentLoginSuccess again.
        /// </summary>
        public void ResetAllData()
        {
            StopRefreshData();

            ResetGameManager();
            DoConnectionPreviousSessionInfo();
            DoConnectionNextSessionInfo();
            DoRefreshSessionInfo(mCurrentTournamentSessionType);
        }

        public void StopRefreshData()
        {
            // Reopening the gate means a later poll does not wait on a reply from the poll being
            // stopped.
            hasRefreshDataReturn = true;
            StopCurrentCoroutine(currentRefreshCoroutine);
        }

        public void StopCountdown()
        {
            StopCurrentCoroutine(countdownCoroutine);
        }

        /// <summary>
        /// Stores the action first because the request reads it from CurrentPlayerAction.
        /// </summary>
        public void SetPlayerAction(TournamentPlayerActionType _action)
        {
            CurrentPlayerAction = _action;
            DoConnectionTournamentInsertPlayerAction();
        }

        public string GetGameToken()
        {
            return GameLoginToken;
        }

        public string GetBroadcastString()
        {
            return broadcastAddressString;
        }

        public string GetDisplayName()
        {
            return RegisterDisplayName;
        }

        public string GetLastLoginDisplayName()
        {
            return LastLoginDisplayName;
        }

        /// <summary>
        /// Runs in Awake. The event dispatcher is created here, so listeners can only subscribe
        /// after this object has woken.
        /// </summary>
        private void SetupManagersHandler()
        {
            mLobbyGameManagerHandler = ValbeTiaGameManager.Instance;
            mLobbyLocalizationManagerHandler = ValbeTiaGameManager.mLocalizationManagerHandler;
            mLobbyServiceManagerHandler = ValbeTiaGameManager.mLobbyServiceManagerHandler;
            mPopupManagerHandler = ValbeTiaGameManager.mPopupManagerHandler;
            mStreamedContentManager = ValbeTiaGameManager.mStreamedContentManager;

            mTournamentEventDispatcherHandler = new EventDispatcher<TournamentEventType>();
        }

        private void DoConnectionRetrieveGameListData()
        {
            // Uses the lobby's game-list API instead of the custom tournament call. Its reply
            // comes back as LobbyServiceAPI.gamelist.
            mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.gamelist, HTTPMethods.Get, this, false, null);
        }

        /// <summary>
        /// Runs when the countdown reaches zero. It sends one leaderboard request, and a status
        /// 800800 failure on that request leads to the result request.
        /// </summary>
        private void ProcessTournamentEnd()
        {
            StopRefreshData();
            StopCountdown();
            DoConnectionTournamentGetLeaderboard();
        }

        private void ResolveGameListData(string _data)
        {
            gamelistInfoString = _data;
        }

        /// <summary>
        /// On success it dispatches login, then sends the game-list request and the tournament
        /// login request, whose replies arrive independently.
        /// </summary>
        private void OnLogin(bool _success)
        {
            if (_success)
            {
                mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.login);
                DoConnectionRetrieveGameListData();
                DoConnectionTournamentLogin();
            }
            else
            {
                // Handle Fake Login Error
            }
        }

        private static Dictionary<string, int> dct;

        /// <summary>
        /// Returns null for null input. Otherwise the prefix is made to end with "_", the data is
        /// split on commas while ignoring the whitespace around them, and each part is wrapped as
        /// prefix + part + ".unity3d".
        /// </summary>
        private string[] ProcessDelimiterString(string data, string platformPrefix)
        {
            if (data == null)
            {
                return null;
            }

            if (!platformPrefix.EndsWith("_", StringComparison.Ordinal))
            {
                platformPrefix = platformPrefix + "_";
            }

            string suffix = ".unity3d";

            string[] spl = Regex.Split(data, @"\s*,\s*");
            for (int i = 0; i < spl.Length; i++)
            {
                spl[i] = string.Format("{0}{1}{2}",
                    platformPrefix, spl[i], suffix);
            }

            return spl;
        }

        /// <summary>
        /// Copies each locale title into a string array in the same order. This assumes a non-null
        /// array.
        /// </summary>
        private string[] ReadTitleLocaleArray(SimpleJSON.JSONArray localeArray)
        {
            string[] title = new string[localeArray.Count];
            for (int i = 0; i < localeArray.Count; i++)
            {
                title[i] = localeArray[i];
            }

            return title;
        }

        /// <summary>
        /// Sends at once, waits REFRESH_INTERVAL, then waits for the reply gate. For example, a
        /// reply that arrives after 7 seconds puts the next request at about 7 seconds instead of
        /// 5. The loop runs until the coroutine is stopped.
        /// </summary>
        private IEnumerator CoroutineRefreshData(Action _refreshAction)
        {
            while (true)
            {
                _refreshAction();
                yield return waitForRefresh;
                yield return waitForRefreshCondition;
            }
        }

        /// <summary>
        /// Counts down in one-second steps. A start of 10 invokes the callback after about 10
        /// seconds and then ends the coroutine.
        /// </summary>
        private IEnumerator CoroutineCountdown(long _timeStamp, Action _onComplete)
        {
            long timeStamp = _timeStamp;
            while (true)
            {
                yield return waitForOneSecond;
                timeStamp--;

                if (timeStamp <= 0)
                {
                    _onComplete?.Invoke();
                    yield break;
                }
            }
        }

        /// <summary>
        /// Requires lastGameResult to be set. The rank is formatted into a localized won or lose
        /// text; a win shows the tournament popup and a loss shows the plain popup.
        /// </summary>
        [System.Obsolete("Tournament 1.0 winning dialogue")]
        private void ShowWinningDialogue()
        {
            int rank = mTournamentPlayerLoginData.lastGameResult.ranking;
            bool hasWon = mTournamentPlayerLoginData.lastGameResult.gameWon;
            string okayText = mLobbyLocalizationManagerHandler.GetCurrentErrorString("general_okay");
            string bodyText = string.Empty;

            if (hasWon)
            {
                bodyText = string.Format(mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_won"), rank);
                mPopupManagerHandler.ShowTournamentPopup(bodyText, okayText, null);
            } else
            {
                bodyText = string.Format(mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_lose"), rank);
                mPopupManagerHandler.ShowPopup(bodyText, okayText, null);
            }
        }

        /// <summary>
        /// Does nothing for a null handle, so stopping when no coroutine has been started is
        /// harmless.
        /// </summary>
        private void StopCurrentCoroutine(Coroutine _activeCoroutine)
        {
            if (_activeCoroutine != null)
            {
                StopCoroutine(_activeCoroutine);
                _activeCoroutine = null;
            }
        }

        /// <summary>
        /// Clears the current tournament data, sets the active and joined ids to -1, and empties
        /// the display name and game id. Previous ids, flags and stored reply strings are left as
        /// they are.
        /// </summary>
        private void ResetGameManager()
        {
            mCurrentTournamentData = null;

            JoinedSessionId = -1;
            JoinedRoomId = -1;

            ActiveSessionId = -1;
            ActiveRoomId = -1;

            RegisterDisplayName = string.Empty;
            CurrentGameId = string.Empty;
        }
    }
}
