/*
 * Runs a mini tournament client as a singleton. It posts login, session, room, leaderboard, result
 * and player-action requests through the lobby service manager, and every reply comes back to
 * OnDataReceived, which switches on the request key. Successful replies are cached as raw JSON
 * strings and announced through a static event dispatcher so views can parse them; several replies
 * also start the next step, such as a joined room starting leaderboard polling. Poll loops repeat
 * a request every three seconds, but each pass also waits until hasRefreshDataReturn is set again
 * by a reply or by StopRefreshData. A one-second countdown ends the tournament locally, and error
 * replies stop both loops and then either retry result fetches or clear tournament data before
 * raising timeout, session-expired or error events.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriveMex.Network;
using BriveMex.Utils;
using SimpleJSON;

namespace BriveMex.MINITournament
{
    public class MINITournamentManager : Singleton<MINITournamentManager>, LobbyServiceManager.IServiceDataResolver
    {
		/// <summary>
		/// Game list searched by GetAvailableGames; editable in the Inspector and replaced
		/// wholesale by SetAvailableGames.
		/// </summary>
		[SerializeField]
        private List<GameProperties> PAGETournamentGameProperties;

        /// <summary>
        /// Set when a join-room reply carries launch info; cleared when a session poll finds the
        /// room gone or a mobile leaderboard poll fails with 800800. It decides whether leaderboard
        /// replies start the countdown and whether some errors fall back to polling instead of a
        /// reset.
        /// </summary>
        [HideInInspector]
        public bool HasJoinedGame;

        //Service requests
        public LobbyServiceGameLogin lobbyServiceGameLogin = new LobbyServiceGameLogin();
        /// <summary>
        /// Each request object is passed, together with its own key string, to the lobby service
        /// manager by the matching DoConnection method below.
        /// </summary>
        public TournamenServiceGetSession tournamentServiceGetSession = new TournamenServiceGetSession();
        public TournamenServiceJoinRoom tournamentServiceJoinRoom = new TournamenServiceJoinRoom();
        public TournamenServiceLastGameResult tournamentServiceLastGameResult = new TournamenServiceLastGameResult();
        public TournamenServiceGetLeaderboard tournamenServiceGetLeaderboard = new TournamenServiceGetLeaderboard();
        public TournamenServiceInsertPlayerAction tournamenServiceInsertPlayerAction = new TournamenServiceInsertPlayerAction();
        public TournamenServiceGetHisLeaderboard tournamenServiceGetHisLeaderboard = new TournamenServiceGetHisLeaderboard();

        //Service response caches; to be accessed by views for for parsing
        [HideInInspector]
        public string gamelistInfoString = string.Empty;
        /// <summary>
        /// Filled from tournament_getSession replies before receivedGetSession is dispatched; a
        /// failing reply leaves the previous text in place.
        /// </summary>
        [HideInInspector]
        public string getSessionInfoString = string.Empty;
        [HideInInspector]
        public string lastGameResultInfoString = string.Empty;
        [HideInInspector]
        public string getLeaderboardInfoString = string.Empty;
        [HideInInspector]
        public string getHisLeaderboardInfoString = string.Empty;

        //Auto refresh, Countdown
        private const float REFRESH_INTERVAL = 3f;
        /// <summary>
        /// Handle of the running poll loop; only one poll loop runs at a time because both
        /// DoRefresh methods stop it before starting a new one.
        /// </summary>
        private Coroutine currentRefreshCoroutine;
        private Coroutine countdownCoroutine;
        /// <summary>
        /// Yield instructions built once in Start and reused on every coroutine pass, so the
        /// coroutines need Start to have run first.
        /// </summary>
        private WaitForSeconds waitForOneSecond;
        private WaitForSeconds waitForRefresh;
        /// <summary>
        /// Gate for the poll loop: each poll request sets it false, getSession and getLeaderboard
        /// replies and StopRefreshData set it true, and the loop waits on it after every
        /// three-second pause.
        /// </summary>
        private bool hasRefreshDataReturn = true;
        private WaitUntil waitForRefreshCondition;

        //Tournament Session Props
        private bool hasSession = false;

        //result retries
        private int getResultCurrentAttempt = 0;
        /// <summary>
        /// Limit on immediate re-requests for last-game-result and historic-leaderboard replies
        /// that fail with 800804. The counter is shared by both and reset by a success of either or
        /// by ResetGameManager.
        /// </summary>
        private const int getResultMaxAttempt = 10;

        private static Dictionary<string, int> ddl;

        #region Singleton Methods
        /// <summary>
        /// Returns the live singleton, or, when IsAlive is false, instantiates the
        /// MINITournamentManager prefab from Resources and returns its component. The prefab must
        /// carry this component, or GetComponent yields null.
        /// </summary>
        public static MINITournamentManager GetManagerResourcesInstance()
        {
            if (!IsAlive)
            {
                GameObject tourMannagerGO = (GameObject)Instantiate(Resources.Load("Prefabs/MINITournamentManager"));
                return tourMannagerGO.GetComponent<MINITournamentManager>();
            }
            else
                return Instance;
        }

        /// <summary>
        /// Restores the settings that AssignEnviromentVariables persisted, using the same
        /// PlayerPrefs keys. Player id and name default to empty, so IsLoggedIn stays false until
        /// they are assigned; the two URLs and the operator id fall back to built-in defaults.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            CurrentPlayerId = PlayerPrefs.GetString("pagePlayerId", string.Empty);
            CurrentPlayerName = PlayerPrefs.GetString("pagePlayerName", string.Empty);
            TournamentServiceUrl = PlayerPrefs.GetString("pageTournamentServiceUrl", "https://www.tournament-host.example:6778");
            GameLoginServiceUrl = PlayerPrefs.GetString("pageGameLoginUrl", "https://www.tournament-host.example:7001");
            CurrentOperatorId = PlayerPrefs.GetString("pageOperatorId", "WalletLite");
            // Any stored nonzero value counts as true; AssignEnviromentVariables only writes 0 or
            // 1.
            IsDisableBack = PlayerPrefs.GetInt("pageDisableBack", 0) == 0 ? false : true;
            // Wired in Awake so the static handlers exist before any request is sent.
            SetupManagersHandler();
        }

        private void Start()
        {
            // Built once here; CoroutineRefreshData and CoroutineCountdown yield these same
            // instances on every pass.
            waitForOneSecond = new WaitForSeconds(1);
            waitForRefresh = new WaitForSeconds(REFRESH_INTERVAL);
            // Lets the poll loop resume only once hasRefreshDataReturn is true again.
            waitForRefreshCondition = new WaitUntil(() => {
				bool condition = true;
                return hasRefreshDataReturn == condition;
            });
        }
        #endregion

        #region Global Managers Handlers
        /// <summary>
        /// Static handles shared with views and assigned in SetupManagersHandler; the dispatcher is
        /// created fresh each time Awake runs.
        /// </summary>
        public static EventDispatcher<TournamentEventType> mTournamentEventDispatcherHandler { get; internal set; }
        public static LobbyServiceManager mLobbyServiceManagerHandler { get; internal set; }
        public static PopupManager mPopupManagerHandler { get; internal set; }
        public static ValbeTiaGameManager mLobbyGameManagerHandler { get; internal set; }
        #endregion

        #region Cached Data Props
        [HideInInspector]
        public string GameLoginServiceUrl { get; internal set; }
        [HideInInspector]
        public string TournamentLocalIpAddress { get; internal set; }
        [HideInInspector]
        public string TournamentServiceUrl { get; internal set; }
        [HideInInspector]
        public string TournamentGameUrl { get; internal set; }
        [HideInInspector]
        public string TournamentGameTicket { get; internal set; }
        [HideInInspector]
        public string CurrentPlayerId { get; set; }
        [HideInInspector]
        public string CurrentOperatorId { get; set; }
        [HideInInspector]
        public bool IsDisableBack { get; set; }
        [HideInInspector]
        public TournamentPlayerActionType CurrentPlayerAction { get; set; }
        [HideInInspector]
        public string CurrentPlayerName { get; set; }
        /// <summary>
        /// Server time from the latest successful reply; copied into
        /// CurrentTournamentData.currTimeStamp on leaderboard replies.
        /// </summary>
        [HideInInspector]
        public long CurrentServerTimeStamp { get; internal set; }
        [HideInInspector]
        public GameProperties CurrentGameData { get; set; }
        /// <summary>
        /// Source of session id and room id for every tournament request except getSession, so it
        /// must be set before those requests are sent. ResetGameManager sets it to null.
        /// </summary>
        [HideInInspector]
        public MiniTournamentData CurrentTournamentData { get; set; }
        [HideInInspector]
        public bool HasActiveSession { get { return hasSession; } }
        [HideInInspector]
        public bool IsTournamentActive { get; set; }
        /// <summary>
        /// Status of the last failing reply; successful replies leave it unchanged.
        /// </summary>
        [HideInInspector]
        public int ErrorStatusCode { get; internal set; }
        [HideInInspector]
        public DisplayType CurrentDisplayType { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the tournament flow: raises the login event, then begins polling the session
        /// every three seconds.
        /// </summary>
        public void DoTournamentLogin()
        {
            OnLogin(true);
        }

        /// <summary>
        /// Callback for every request this class sends. A reply with Status 200 updates server time
        /// and is handled by its key. Any other status, including a missing Status read as -1,
        /// stops both loops and is then handled per key or by clearing data and raising an event.
        /// _resolveResult reports whether this method handled the reply; it stays false for
        /// non-custom or unreadable responses and for errors that end in the generic reset.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            // Default for every path that does not set it explicitly.
            _resolveResult = false;
			if(_serviceType == LobbyServiceAPI.custom) 
            {
                LobbyServiceManager.CustomConnServiceData serverResponse = _response as LobbyServiceManager.CustomConnServiceData;
                if (serverResponse != null)
                {
                    JSONNode jsonResponse = JSON.Parse((string)serverResponse.data);
                    // A reply without Status becomes -1 and so takes the error path.
                    int statusCode = jsonResponse["Status"] == null ? -1 : jsonResponse["Status"].AsInt;
                    if (statusCode == 200)
                    {
                        if (jsonResponse["CurrDt"] != null)
                        {
                            // Both fields are read; when a reply has both, Ts is assigned last and
                            // wins.
                            CurrentServerTimeStamp = (int)jsonResponse["CurrDt"];
                        }
                        if (jsonResponse["Ts"] != null)
                        {
                            CurrentServerTimeStamp = (int)jsonResponse["Ts"];
                        }
                        switch (serverResponse.key)
                        {
                            // Hands the returned game url and ticket to the game manager, then
                            // shows loading and loads the current game's scene, so CurrentGameData
                            // must already be set.
                            case "lobby_gameLogin":

                                GameData gameData = new GameData { gameId = CurrentGameData.GameId, Scene = CurrentGameData.GameSceneName };
                                mLobbyGameManagerHandler.CurrentRunningGameData = gameData;
                                mLobbyGameManagerHandler.lobbyServiceToken = "hahaha";
                                mLobbyGameManagerHandler.LoginGameUrl = (string)jsonResponse["Url"];
                                mLobbyGameManagerHandler.loginGameToken = (string)jsonResponse["Ticket"];
                                mLobbyGameManagerHandler.loginData.playerName = CurrentPlayerName;
                                mLobbyGameManagerHandler.IsLoadFromLobby = true;
                                mPopupManagerHandler.ShowLoading(1);
                                GoCurrentGameScene();

                                break;
                            case "tournament_getSession":

                                // hasSession still holds the previous reply's state here, so this
                                // detects a room that was present and is now gone.
                                getSessionInfoString = (string)serverResponse.data;
                                if (hasSession && jsonResponse["CurrRoom"] == null)
                                {
                                    hasSession = false;
                                    // If the player had joined, only the joined flag is cleared.
                                    // Otherwise session polling is restarted, which stops the
                                    // current loop and sends a fresh request at once.
                                    if (HasJoinedGame)
                                    {
                                        HasJoinedGame = false;
                                    }
                                    else
                                    {
                                        DoRefreshGetSession();
                                    }
                                }
                                hasSession = jsonResponse["CurrRoom"] != null;
                                mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedGetSession);
                                // Runs after any restart above, so the gate reads true even while
                                // the restarted loop's first request is outstanding. The loop's
                                // three-second pause still spaces out the next request.
                                hasRefreshDataReturn = true;
                                break;

                            case "tournament_joinRoom":

                                // Without GameLaunchInfo nothing is stored, but receivedJoinRoom
                                // is still dispatched so views can react.
                                JSONNode gameLaunchInfo = jsonResponse["GameLaunchInfo"];

                                if (gameLaunchInfo != null)
                                {
                                    TournamentGameUrl = (string)gameLaunchInfo["GameUrl"];
                                    TournamentGameTicket = (string)gameLaunchInfo["Ticket"];
                                    // Marking the player as joined makes later leaderboard replies
                                    // start the end-of-tournament countdown.
                                    HasJoinedGame = true;
                                    mLobbyGameManagerHandler.lobbyServiceToken = "hahaha";
                                    mLobbyGameManagerHandler.LoginGameUrl = TournamentGameUrl;
                                    mLobbyGameManagerHandler.loginGameToken = TournamentGameTicket;
                                    mLobbyGameManagerHandler.loginData.playerName = CurrentPlayerName;
                                    mLobbyGameManagerHandler.IsLoadFromLobby = true;
                                    GameData gameData1 = new GameData { gameId = CurrentGameData.GameId, Scene = CurrentGameData.GameSceneName };
                                    mLobbyGameManagerHandler.CurrentRunningGameData = gameData1;
                                    // Replaces any running poll loop, such as session polling,
                                    // with leaderboard polling.
                                    DoRefreshGetLeaderboard();
                                }
                                mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedJoinRoom);
                                break;

                            case "tournament_lastGameResult":

                                lastGameResultInfoString = (string)serverResponse.data;
                                // A success ends any retry run, so the next failure gets the full
                                // ten re-requests again.
                                getResultCurrentAttempt = 0;
                                mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedLastGameResult);
                                break;

                            case "tournament_getLeaderboard":

                                getLeaderboardInfoString = (string)serverResponse.data;
                                if (CurrentTournamentData != null)
                                {
                                    // Stamps the tournament data with this reply's server time
                                    // before views are told to parse it.
                                    CurrentTournamentData.currTimeStamp = CurrentServerTimeStamp;
                                }
                                mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedGetLeaderboard);
                                // Restarts the countdown from the reply's remaining seconds on
                                // each poll. When the player has joined and the display is
                                // big-screen, the second call stops the first coroutine and starts
                                // again with the same value, so only one countdown runs. Values of
                                // five or less start nothing.
                                if (CurrentTournamentData != null && HasJoinedGame)
                                {
                                    DoGlobalTimestampCountdown(CurrentTournamentData.CurrentRemainingSec, ProcessTournamentEnd);
                                }
                                if (CurrentTournamentData != null && CurrentDisplayType == DisplayType.bigScreen)
                                {
                                    DoGlobalTimestampCountdown(CurrentTournamentData.CurrentRemainingSec, ProcessTournamentEnd);
                                }
                                hasRefreshDataReturn = true;

                                break;

                            // Success needs no handling here; only the error path below reacts to
                            // this key.
                            case "tournament_insertPlayerAction":
                                break;

                            case "tournament_getHisLeaderboard":
                                getHisLeaderboardInfoString = (string)serverResponse.data;
                                getResultCurrentAttempt = 0;
                                mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedHisLeaderboard);
                                break;
                        }
                        _resolveResult = true;
                    }
                    else
                    {
                        // Recorded before the branches below, which test it.
                        ErrorStatusCode = statusCode;
                        // Both loops stop on any error, so polling resumes only where a branch
                        // below restarts it.
                        StopRefreshData();
                        StopCountdown();

                        // Leaderboard failures always count as handled and return before
                        // ResetGameManager, so tournament data survives. On 800800, a mobile
                        // player who had joined gets a timeout event and a request for the last
                        // game result, and a big screen gets the timeout and the historic
                        // leaderboard. Other codes just leave polling stopped.
                        if (serverResponse.key == "tournament_getLeaderboard")
                        {
                            _resolveResult = true;
                            switch (CurrentDisplayType)
                            {
                                case DisplayType.mobile:
                                    if (HasJoinedGame && ErrorStatusCode == 800800)
                                    {
                                        HasJoinedGame = false;
                                        mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
                                        DoConnectionTournamentLastGameResult();
                                    }
                                    break;
                                case DisplayType.bigScreen:
                                    if (ErrorStatusCode == 800800)
                                    {
                                        mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
                                        DoConnectionTournamentGetHisLeaderboard();
                                    }
                                    break;
                            }

                            return;
                        }
                        else if (serverResponse.key == "tournament_lastGameResult")
                        {
                            // Re-requests at once, with no delay, while fewer than ten attempts
                            // are used. Example: across ten failing replies with 800804 the
                            // counter goes from 0 to 10 and each reply is retried; the eleventh
                            // such reply falls through to the reset and the timeout event.
                            if (getResultCurrentAttempt < getResultMaxAttempt && ErrorStatusCode == 800804)
                            {
                                getResultCurrentAttempt++;
                                _resolveResult = true;
                                DoConnectionTournamentLastGameResult();
                                return;
                            }
                        }
                        else if (serverResponse.key == "tournament_getHisLeaderboard")
                        {
                            if (getResultCurrentAttempt < getResultMaxAttempt && ErrorStatusCode == 800804)
                            {
                                getResultCurrentAttempt++;
                                _resolveResult = true;
                                DoConnectionTournamentGetHisLeaderboard();
                                return;
                            }
                        }
                        else if (serverResponse.key == "tournament_insertPlayerAction")
                        {
                            // A failed action while in a room resumes leaderboard polling instead
                            // of resetting; outside a room it falls through to the reset.
                            if (HasJoinedGame)
                            {
                                _resolveResult = true;
                                DoRefreshGetLeaderboard();
                                return;
                            }
                        }

                        // Reached by every other error. Tournament and game data are cleared and
                        // the retry counter is zeroed before views hear about it, so their
                        // handlers cannot rely on CurrentTournamentData.
                        ResetGameManager();
                        // Maps status codes to events: 800800 and 800804 both raise timeout, and
                        // any code not listed, including -1, raises error.
                        switch (ErrorStatusCode)
                        {
                            case 800800:
                                {
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
                                    break;
                                }
                            case 800701:
                                {
                                    //session expired
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.sessionExpired);
                                    break;
                                }
                            case 800804:
                                mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
                                break;
                            default:
                                {
                                    mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.error);
                                    break;
                                }
                        }

                    }
                }
            }
        }

        //get session
        public void DoRefreshGetSession()
        {
            // Stopping before starting keeps a single poll loop. StartCoroutine runs the loop's
            // first pass at once, so the first request goes out during this call.
            StopRefreshData();
            currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(DoConnectionTournamentGetSession));
        }

        //get leaderboards
        public void DoRefreshGetLeaderboard()
        {
            StopRefreshData();
            currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(DoConnectionTournamentGetLeaderboard));
        }

        #region Service Connections for Account/Logins
        /// <summary>
        /// Builds the player as id@operator; for example "p1" and "op" give "p1@op". It clears the
        /// poll gate, and the lobby_gameLogin reply does not set it back, so a running poll loop
        /// waits until another reply or StopRefreshData reopens it.
        /// </summary>
        public void DoConnectionGameLogin()
        {
            mPopupManagerHandler.ShowLoading(1);
            hasRefreshDataReturn = false;
            LobbyServiceGameLogin.Request clientRequest = new LobbyServiceGameLogin.Request { ClientType = 1, GameId = CurrentGameData.GameId, Player = CurrentPlayerId + "@" + CurrentOperatorId, DisplayName = CurrentPlayerName };
            // The key string is the one OnDataReceived switches on, and passing this makes this
            // class the reply resolver.
            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(lobbyServiceGameLogin, "lobby_gameLogin", lobbyServiceGameLogin.GetDebugString(clientRequest), BestHTTP.HTTPMethods.Post, this, true, clientRequest);
        }
        #endregion

        #region Service Connections for Tournament
        public void DoConnectionTournamentGetSession()
        {
            hasRefreshDataReturn = false;
            // The session lookup sends a fixed schedule id and needs no tournament data.
            TournamenServiceGetSession.Request clientRequest = new TournamenServiceGetSession.Request() { ScheduleId = "1" };
            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceGetSession, "tournament_getSession", tournamentServiceGetSession.GetDebugString(clientRequest), BestHTTP.HTTPMethods.Post, this, true, clientRequest);
        }

        public void DoConnectionTournamentGetLeaderboard()
        {
            hasRefreshDataReturn = false;
            // Needs CurrentTournamentData with currentGame set; it is null after ResetGameManager.
            TournamenServiceGetLeaderboard.Request clientRequest = new TournamenServiceGetLeaderboard.Request() { SessionId = CurrentTournamentData.sessionId, RoomId = CurrentTournamentData.currentGame.roomId, Token = CurrentPlayerId };
            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetLeaderboard, "tournament_getLeaderboard", tournamenServiceGetLeaderboard.GetDebugString(clientRequest), BestHTTP.HTTPMethods.Post, this, true, clientRequest);
        }

        public void DoConnectionTournamentJoinRoom()
        {
            mPopupManagerHandler.ShowLoading(1);
            TournamenServiceJoinRoom.Request clientRequest = new TournamenServiceJoinRoom.Request { SessionId = CurrentTournamentData.sessionId, RoomId = CurrentTournamentData.currentGame.roomId, Player = CurrentPlayerId, DisplayName = CurrentPlayerName, ClientId = 1, IpAddress = TournamentLocalIpAddress };
            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceJoinRoom, "tournament_joinRoom", tournamentServiceJoinRoom.GetDebugString(clientRequest), BestHTTP.HTTPMethods.Post, this, true, clientRequest);
        }

        /// <summary>
        /// Also called repeatedly by the retry branch in OnDataReceived. It does not touch the poll
        /// gate, so it can run while a poll loop is active.
        /// </summary>
        public void DoConnectionTournamentLastGameResult()
        {
            TournamenServiceLastGameResult.Request clientRequest = new TournamenServiceLastGameResult.Request { SessionId = CurrentTournamentData.sessionId, RoomId = CurrentTournamentData.currentGame.roomId, Token = CurrentPlayerId };
            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceLastGameResult, "tournament_lastGameResult", tournamentServiceLastGameResult.GetDebugString(clientRequest), BestHTTP.HTTPMethods.Post, this, true, clientRequest);
        }

        public void DoConnectionTournamentInsertPlayerAction()
        {
            // The enum value is sent as its integer code.
            TournamenServiceInsertPlayerAction.Request clientRequest = new TournamenServiceInsertPlayerAction.Request { SessionId = CurrentTournamentData.sessionId, RoomId = CurrentTournamentData.currentGame.roomId, Token = CurrentPlayerId, ActionCode = (int)CurrentPlayerAction };
            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceInsertPlayerAction, "tournament_insertPlayerAction", tournamenServiceInsertPlayerAction.GetDebugString(clientRequest), BestHTTP.HTTPMethods.Post, this, true, clientRequest);
        }

        public void DoConnectionTournamentGetHisLeaderboard()
        {
            TournamenServiceGetHisLeaderboard.Request clientRequest = new TournamenServiceGetHisLeaderboard.Request { SessionId = CurrentTournamentData.sessionId, RoomId = CurrentTournamentData.currentGame.roomId };
            mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetHisLeaderboard, "tournament_getHisLeaderboard", tournamenServiceGetHisLeaderboard.GetDebugString(clientRequest), BestHTTP.HTTPMethods.Post, this, true, clientRequest);
        }

        #endregion

        #region Timer and Timestamp Methods
        /// <summary>
        /// Starts a countdown only for more than five seconds. For example, 8 runs about eight
        /// one-second ticks and then calls _complete, while 5 or less leaves any running countdown
        /// untouched.
        /// </summary>
        public void DoGlobalTimestampCountdown(long ts, Action _complete)
        {
            if (ts > 5L)
            {
                StopCountdown();
                countdownCoroutine = StartCoroutine(CoroutineCountdown(ts, _complete));
            }
        }

        /// <summary>
        /// Resets the gate to true, the state the poll loop waits for, along with stopping the
        /// loop.
        /// </summary>
        public void StopRefreshData()
        {
            hasRefreshDataReturn = true;
            StopCurrentCoroutine(currentRefreshCoroutine);
        }

        public void StopCountdown()
        {
            StopCurrentCoroutine(countdownCoroutine);
        }

        /// <summary>
        /// Replaces the whole list with a new one built from the given array's elements.
        /// </summary>
        public void SetAvailableGames(GameProperties[] _games)
        {
            PAGETournamentGameProperties = new List<GameProperties>(_games);
        }

        /// <summary>
        /// Stores the action before sending, because the request reads CurrentPlayerAction.
        /// </summary>
        public void SetPlayerAction(TournamentPlayerActionType _action)
        {
            CurrentPlayerAction = _action;
            DoConnectionTournamentInsertPlayerAction();
        }

        #endregion

        #region State Methods
        /// <summary>
        /// Returns the first game with a matching GameId, or null when none matches.
        /// </summary>
        public GameProperties GetAvailableGames(string _id)
        {

            return PAGETournamentGameProperties.FirstOrDefault(x => x.GameId == _id);
        }

        public void GoCurrentGameScene()
        {
            mLobbyGameManagerHandler.GoToGameScene(CurrentGameData.GameSceneName);
        }

        /// <summary>
        /// Stops both loops before leaving, so no poll or countdown keeps running into the lobby
        /// scene.
        /// </summary>
        public void GoLobby()
        {
            StopRefreshData();
            StopCountdown();
			mLobbyGameManagerHandler.GoToGameScene("_eventPAGELobbyMobile");
        }

        /// <summary>
        /// Sets the login values and persists them under the keys Awake reads. It then saves and
        /// dispatches loginDataUpdated so listeners can check IsLoggedIn again.
        /// </summary>
        public void AssignEnviromentVariables(string _playerId, string _playerName, string _tournamentServiceUrl, string _gameLoginUrl, string _operatorId, bool _disableBack)
        {
            CurrentPlayerId = _playerId;
            CurrentPlayerName = _playerName;
            TournamentServiceUrl = _tournamentServiceUrl;
            GameLoginServiceUrl = _gameLoginUrl;
            CurrentOperatorId = _operatorId;
            IsDisableBack = _disableBack;
            PlayerPrefs.SetString("pagePlayerId", CurrentPlayerId);
            PlayerPrefs.SetString("pagePlayerName", CurrentPlayerName);
            PlayerPrefs.SetString("pageTournamentServiceUrl", TournamentServiceUrl);
            PlayerPrefs.SetString("pageGameLoginUrl", GameLoginServiceUrl);
            PlayerPrefs.SetString("pageOperatorId", CurrentOperatorId);
            PlayerPrefs.SetInt("pageDisableBack", _disableBack ? 1 : 0);
            PlayerPrefs.Save();
            mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.loginDataUpdated);

        }

        /// <summary>
        /// True only when all five values are non-empty; after a fresh Awake with nothing stored,
        /// the empty player id and name make it false.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return !string.IsNullOrEmpty(CurrentPlayerId) && !string.IsNullOrEmpty(CurrentPlayerName) && !string.IsNullOrEmpty(TournamentServiceUrl) && !string.IsNullOrEmpty(GameLoginServiceUrl)
                && !string.IsNullOrEmpty(CurrentOperatorId); }
        }
        #endregion

        #endregion

        #region Internal Methods
        /// <summary>
        /// Pulls the lobby service and popup managers from the game manager singleton, so that
        /// singleton must be available when this Awake runs; the tournament dispatcher is created
        /// new.
        /// </summary>
        private void SetupManagersHandler()
        {
            mLobbyGameManagerHandler = ValbeTiaGameManager.Instance;
            mLobbyServiceManagerHandler = ValbeTiaGameManager.mLobbyServiceManagerHandler;
            mPopupManagerHandler = ValbeTiaGameManager.mPopupManagerHandler;
            mTournamentEventDispatcherHandler = new EventDispatcher<TournamentEventType>();
        }

        void OnLogin(bool _success)
        {
            if (_success)
            {
                mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.login);
                DoRefreshGetSession();
            }
        }

        /// <summary>
        /// Countdown completion: stops both loops and restarts leaderboard polling, whose next
        /// reply then reports the tournament state, including the 800800 timeout handling.
        /// </summary>
        private void ProcessTournamentEnd()
        {
            StopRefreshData();
            StopCountdown();
            DoRefreshGetLeaderboard();
        }
        #endregion

        #region Coroutines
        /// <summary>
        /// Runs the request, waits three seconds, then waits for the gate, and repeats until
        /// stopped. With a prompt reply the request repeats every three seconds; a slow reply
        /// stretches the gap until the reply arrives.
        /// </summary>
        IEnumerator CoroutineRefreshData(Action _refreshAction)
        {
            while (true)
            {
                _refreshAction.Invoke();
                yield return waitForRefresh;
                yield return waitForRefreshCondition;
            }
        }

        /// <summary>
        /// Counts down whole seconds, waiting one second before each decrement. On reaching zero it
        /// calls the completion once and ends.
        /// </summary>
        IEnumerator CoroutineCountdown(long _timeStamp, Action _onComplete)
        {
            long timeStamp = _timeStamp;
            while (true)
            {
                yield return waitForOneSecond;
                timeStamp--;
                if (timeStamp <= 0L)
                {
                    if (_onComplete != null)
                    {
                        _onComplete.Invoke();
                    }
                    yield break;
                }
            }
        }

        /// <summary>
        /// Stops the given coroutine when one is passed.
        /// </summary>
        void StopCurrentCoroutine(Coroutine _activeCoroutine)
        {
            if (_activeCoroutine != null)
            {
                StopCoroutine(_activeCoroutine);
                _activeCoroutine = null;
            }
        }

        /// <summary>
        /// Clears per-tournament state after a generic error; CurrentTournamentData and
        /// CurrentGameData must be set again before more tournament requests are sent.
        /// </summary>
        void ResetGameManager()
        {
            CurrentTournamentData = null;
            CurrentGameData = null;
            getResultCurrentAttempt = 0;
        }
        #endregion

    }
}
