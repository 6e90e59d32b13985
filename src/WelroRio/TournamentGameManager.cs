/*
 * Runs the client side of a tournament as a singleton. It logs in, requests session, room,
 * leaderboard, history and result data through a connection handler, stores each resolved reply in
 * public fields and announces it on a static event dispatcher that UI components listen to. Awake
 * wires the static handles and creates the dispatcher. InitializeTournament then starts the login
 * chain. Replies return through OnDataReceived, which sends status 200 to the success handler and
 * anything else to the error handler. A polling loop and a one-second countdown can run side by
 * side.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using BriveMex.Network;
using BriveMex.Language;
using BriveMex;
using BriveMex.Utils;
using System.Collections.Generic;
using System.Linq;

namespace WelroRio
{
	/// <summary>
	/// Also implements IServiceDataResolver, whose OnDataReceived receives the connection handler's
	/// replies, and ILocaleUpdated, whose OnLocaleUpdated handles language switches.
	/// </summary>
	public class TournamentGameManager : Singleton<TournamentGameManager>, LobbyServiceManager.IServiceDataResolver, ILocaleUpdated
	{
		// global event dispatcher handler
		public static EventDispatcher<TournamentEventType> mTournamentEventDispatcherHandler { get; internal set; }
		/// <summary>
		/// Static handles copied from the lobby game manager in SetupManagersHandler; they stay
		/// null until this object's Awake has run.
		/// </summary>
		public static LobbyServiceManager mLobbyServiceManagerHandler { get; internal set; }
		public static LocalizationManager mLobbyLocalizationManagerHandler { get; internal set; }
		public static PopupManager mPopupManagerHandler { get; internal set; }
		public static ValbeTiaGameManager mLobbyGameManagerHandler { get; internal set; }
		public static StreamedContentManager mStreamedContentManager { get; internal set; }

        #region Runtime Properties
        [HideInInspector] public string GameLoginToken { get; internal set; }
		[HideInInspector] public string TournamentGameTicket { get; internal set; }
		[HideInInspector] public string TournamentGameUrl { get; internal set; }
		[HideInInspector] public string TournamentId { get; internal set; }
		/// <summary>
		/// Server time taken from the Ts field of the last successful custom reply;
		/// GetHasCurrentTournamentTimeout compares it with a room's ClosingTs.
		/// </summary>
		[HideInInspector] public long CurrentServerTimeStamp { get; internal set; }
		[HideInInspector] public bool IsLoadFromLobby { get; internal set; }
		/// <summary>
		/// Status of the most recent error reply; it is kept after the error has been handled.
		/// </summary>
		[HideInInspector] public int ErrorStatusCode { get; internal set; }

		// joined game status
		[HideInInspector]
		public bool HasJoinedGame
        {
			get { return hasJoinedGame; }
			internal set
            {
				hasJoinedGame = value;
			}
		}
		[HideInInspector]
		public bool HasLastGameResult
		{
			get { return hasLastGameResult;  }
			internal set
            {
				hasLastGameResult = value;
            }
		}

		/// <summary>
		/// Set by SetPlayerAction immediately before the insert-player-action request is sent.
		/// </summary>
		[HideInInspector]
		public TournamentPlayerActionType CurrentPlayerAction { get; set; }
        #endregion Runtime Properties

        #region Private / Internal Variables
        private const float REFRESH_INTERVAL = 5;				// time interval to refresh game info

		private Coroutine currentRefreshCoroutine;
		private Coroutine countdownCoroutine;
		private WaitForSeconds waitForOneSecond;
		private WaitForSeconds waitForRefresh;
		/// <summary>
		/// Gate for the polling loop: it resumes only when hasRefreshDataReturn is true again.
		/// </summary>
		private WaitUntil waitForRefreshCondition;

		private bool hasLogin;
		private bool hasUnfinishedGame;

		private bool hasJoinedGame;
		private bool hasLastGameResult;
		private bool hasActiveTournamentSession;
		private bool hasEnterTournamentLanding;
		/// <summary>
		/// Starts true. Each polling request sets it to false, and the matching success reply or
		/// StopRefreshData sets it back to true.
		/// </summary>
		private bool hasRefreshDataReturn = true;

		/// <summary>
		/// Counts GET_RESULT retries after status 800804; it is reset to 0 on a successful result
		/// and when a leaderboard timeout triggers a fresh result request.
		/// </summary>
		private int getResultCurrentAttempt;                    // get result counter
		private const int getResultMaxAttempt = 5;              // maximum attempt to get result

		// ---------- global resolved response
		public TournamentSessionData currentActiveSessionData;
		/// <summary>
		/// Room the player is in or resuming; DoProcessEnterTournament sets it on resume, and
		/// ResetSessionData clears it.
		/// </summary>
		public TournamentRoomData currentActiveRoomData;
		/// <summary>
		/// Rooms of the first current session, stored even when no session is active;
		/// PlayerActionController looks up its room type here.
		/// </summary>
		public TournamentRoomData[] currentShowingRoomDataArray;
		public GameData currentActiveGameData;

		public LoginData resolvedLoginData;
		public LoginData resolvedJoinRoomData;

		public HistoryDataList resolvedHistoryData;

		public TournamentSessionDataList resolvedNextTournamentSessionData;
		public TournamentRoomDataList resolvedPreviousRoomData;
		public LeaderboardData resolvedPreviousLeaderboardData;

		public TournamentSessionDataList resolvedCurrentSessionData;
		public TournamentRoomDataList resolvedCurrentSessionRoomData;
		public LeaderboardData resolvedCurrentLeaderboardData;						// leaderboard data

		public GameData[] resolvedGameListData;

		public BonusData resolvedBonusData;
		/// <summary>
		/// Raw reply strings kept alongside the parsed objects.
		/// </summary>
		public string currentLeaderboardInfoString = string.Empty;
		public string currentResultString = string.Empty;
		public string bonusValueString = string.Empty;
		public LastGameResult resolvedLastGameResult;

		private LocaleDataAdapter localeDataAdapter;
		private TournamentConnectionHandler connectionHandler;
        #endregion Private / Internal Variables

        #region Unity's Function Callback

        /// <summary>
        /// The static handles and the dispatcher exist from Awake onward; Start then registers for
        /// locale changes and builds the cached wait objects.
        /// </summary>
        protected override void Awake()
        {
			base.Awake();

			SetupManagersHandler();
        }

        private void Start()
        {
			mLobbyLocalizationManagerHandler.RegisterListener(this);

			// The wait objects are created once and reused by every loop iteration.
			waitForOneSecond = new WaitForSeconds(1);
			waitForRefresh = new WaitForSeconds(REFRESH_INTERVAL);
			// Compares against a local true, so the condition is simply whether
			// hasRefreshDataReturn is true.
			waitForRefreshCondition = new WaitUntil(() =>
			{
				var mIsTrue = true;
				return hasRefreshDataReturn == mIsTrue;
			});
			HasJoinedGame = false;
		}
        #endregion Unity's Function Callback

        #region Public Methods
        /// <summary>
        /// For first time initialize only !!!
        /// </summary>
        /// <param name="_connectionHandler"></param>
        public void InitializeTournament(TournamentConnectionHandler _connectionHandler)
		{
			connectionHandler = _connectionHandler;
			IsLoadFromLobby = mLobbyGameManagerHandler.IsLoadFromLobby;

			// -------- for first time ---------
			if (!IsLoadFromLobby)
			{
				// FindObjectOfType returns null when no such object is in the scene, so one must
				// be present when the tournament is not loaded from the lobby.
				FakeLoginProperties getLoginProperties = FindObjectOfType<FakeLoginProperties>();
				mLobbyGameManagerHandler.AssignEnvironmentCode(getLoginProperties.env);
				mLobbyGameManagerHandler.loginData.playerId = getLoginProperties.playerId;
				mLobbyGameManagerHandler.loginData.playerPassword = getLoginProperties.playerPassword;
				mLobbyGameManagerHandler.AssignFakeGameId(getLoginProperties.gameId);
				// The controller is constructed only for its effect; its completion callback
				// drives the tournament login.
				var fakeOpLoginController = new FakeOpLoginController(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, DoConnectionTournamentLogin);
			}
			else
			{
				DoConnectionTournamentLogin(true);
			}
		}

		/// <summary>
		/// call from connection handler
		/// data structure is array of GameData
		/// </summary>
		/// <param name="_serviceType"></param>
		/// <param name="_response"></param>
		/// <param name="_resolveResult"></param>
		public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
			// _resolveResult stays false for unknown service types and for custom replies that are
			// not CustomConnServiceData.
			_resolveResult = false;

			switch (_serviceType)
			{
				case LobbyServiceAPI.gamelist:
					resolvedGameListData = connectionHandler.ResolveData<GameData[]>(ConnectionType.GET_GAME_LIST, (string)_response);
					_resolveResult = true;
					break;
				case LobbyServiceAPI.custom:
					var mCustomData = _response as LobbyServiceManager.CustomConnServiceData;
					if (mCustomData != null)
					{
						var mNode = SimpleJSON.JSON.Parse((string)mCustomData.data);
						// A missing Status field is read as -1, which takes the error path.
						var mResponseStatusInt = mNode["Status"] == null ? -1 : mNode["Status"].AsInt;
						if (mResponseStatusInt == 200)
						{
							// update server time stamp
							CurrentServerTimeStamp = (int)mNode["Ts"];                   // to get your server time

							_resolveResult = DoProcessTournamentResponseSuccess(mCustomData);
						}
						else
						{
							_resolveResult = DoProcessTournamentResponseError(mCustomData, mResponseStatusInt);
						}
					}
					break;
			}
		}

		/// <summary>
		/// get previous round leaderboard
		/// </summary>
		public void DoConnectionGetPreviousLeaderboard()
		{
			// stop coroutine but not the calling coroutine
			StopRefreshData();
			// Both loops stop before the previous leaderboard is requested, so no periodic request
			// runs alongside it.
			StopCountdown();

			connectionHandler.DoConnectionGetPreviousRoomLeaderboard(this);
		}

		public void DoConnectionTournamentJoinRoom()
		{
			if(currentActiveGameData == null)
			{
				Debug.LogError("Nothing assign to current active game data !!!");
				mLobbyGameManagerHandler.NotifyConnectionError(8888, string.Empty);
				return;
			}

			// A game is playable when it is an HTML5 game opened in the app, or when its scene
			// content needs no download.
			var hasActiveGame = false;
			
			// case 1, framework checking
			if (currentActiveGameData.type == GameData.Type.HTML5 &&
					currentActiveGameData.webContentHandle == GameData.WebContentHandling.OpenInApp)
			{
				hasActiveGame = true;
			}
			else    // case 2, streamed asset checking
			{
				var mNotRequiredDownload = !mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, currentActiveGameData.gameId);
				hasActiveGame = mNotRequiredDownload;
			}

			if (hasActiveGame)
			{
				// Polling and the countdown stop before joining; a successful JOIN_ROOM reply
				// restarts polling through DoRefreshLeaderboardInfo.
				StopRefreshData();
				StopCountdown();

				mLobbyGameManagerHandler.CurrentRunningGameData = currentActiveGameData;
				mPopupManagerHandler.ShowLoading(1);
				connectionHandler.DoConnectionTournamentJoinRoom(this);

			}
			else
			{
				Debug.LogError("Current game not playable !!!");
				mLobbyGameManagerHandler.NotifyConnectionError(8888, string.Empty);       //go to selected game again
			}
		}
			
		// activate when switch language
		public void OnLocaleUpdated(LocaleDataAdapter _localeData)
		{
			localeDataAdapter = _localeData;
			// Listeners are told only that the locale changed; the adapter itself is kept in
			// localeDataAdapter.
			mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.localeChanged);
		}

		// start a coroutine to refresh leaderboard info periodically
		public void DoRefreshLeaderboardInfo()
		{
			StopRefreshData();
			// Each cycle clears hasRefreshDataReturn before sending, so the loop's condition wait
			// blocks until the GET_LEADERBOARD reply sets the flag back to true.
			currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(() =>
			{
				hasRefreshDataReturn = false;
				connectionHandler.DoConnectionTournamentGetLeaderboard(this);
			}));
		}

		public void DoRefreshSessionInfo()
		{
			StopRefreshData();
			currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(() =>
			{
				// Same gate as the leaderboard loop, reopened here by the CURRENT_SESSION_INFO
				// reply.
				hasRefreshDataReturn = false;
				connectionHandler.DoConnectionCurrentSessionInfo(this);
			}));
		}

		// start a coroutine for countdown function
		public void DoGlobalTimestampCountdown(long ts, Action _complete)
		{
			// Countdowns of 5 or less are not started, and their callback is not invoked; for
			// example, ts 6 fires the callback after six one-second waits, while ts 5 is ignored.
			if (ts > 5)
			{
				StopCountdown();
				countdownCoroutine = StartCoroutine(CoroutineCountdown(ts, _complete));
			}
		}

		// ============================================= reset data
		public void ResetAllData()
		{
			// Clears the current session, rooms, leaderboard and active game, announces newSession
			// and restarts session polling; previous, next and history data are kept.
			StopRefreshData();
			StopCountdown();

			ResetSessionData();
			ResetGameManager();

			resolvedCurrentSessionData = null;
			resolvedCurrentSessionRoomData = null;
			resolvedCurrentLeaderboardData = null;

			currentActiveGameData = null;

			mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.newSession);
			DoRefreshSessionInfo();
		}

		public void ResetSessionData()
		{
			currentActiveSessionData = null;
			currentActiveRoomData = null;
			currentShowingRoomDataArray = null;
		}

		public void StopRefreshData()
		{
			// Opens the polling gate in addition to stopping the loop.
			hasRefreshDataReturn = true;
			StopCurrentCoroutine(currentRefreshCoroutine);
		}

		public void StopCountdown()
		{
			StopCurrentCoroutine(countdownCoroutine);
		}

		public GameData GetGameDataById(string _id)
		{
			// Linear search by gameId that returns null when no game matches; the game list reply
			// must have arrived first, since resolvedGameListData is unset before then.
			for (int i = 0; i < resolvedGameListData.Length; i++)
			{
				if (resolvedGameListData[i].gameId == _id)
				{
					return resolvedGameListData[i];
				}
			}

			return null;
		}

		public bool GetHasCurrentTournamentTimeout()
        {
			// current data nothing
			if (currentActiveRoomData == null)
            {
				// Having no active room counts as timed out.
				return true;
            }

			// The comparison is strict, so a room whose ClosingTs equals the server time still
			// counts as open.
			if(CurrentServerTimeStamp > currentActiveRoomData.ClosingTs)
            {
				return true;
            }

			return false;
        }

		// get action from player after checking leaderboard
		public void SetPlayerAction(TournamentPlayerActionType _action)
        {
			CurrentPlayerAction = _action;
			connectionHandler.DoConnectionTournamentInsertPlayerAction(this);
        }
        #endregion Public Methods

        /// <summary>
		/// setup all necessary handler
		/// </summary>
		void SetupManagersHandler()
		{
			// Every handle except the dispatcher comes from the lobby manager; the dispatcher is
			// created here, so earlier listeners would be lost if this ran twice.
			mLobbyGameManagerHandler = Singleton<ValbeTiaGameManager>.Instance;
			mLobbyLocalizationManagerHandler = ValbeTiaGameManager.mLocalizationManagerHandler;
			mLobbyServiceManagerHandler = ValbeTiaGameManager.mLobbyServiceManagerHandler;
			mPopupManagerHandler = ValbeTiaGameManager.mPopupManagerHandler;
			mStreamedContentManager = ValbeTiaGameManager.mStreamedContentManager;

			mTournamentEventDispatcherHandler = new EventDispatcher<TournamentEventType>();
			mStreamedContentManager.Initialize();
		}
		
		void DoConnectionTournamentLogin(bool _success)
		{
			// On success, copies the token, game id and URL from the lobby manager, dispatches
			// login and then requests the game list and the tournament login; the LOGIN reply
			// continues the chain.
			if (_success)
			{
				GameLoginToken = mLobbyGameManagerHandler.loginTournamentToken;
				TournamentId = mLobbyGameManagerHandler.CurrentGameId;
				TournamentGameUrl = mLobbyGameManagerHandler.LoginGameUrl;

				mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.login);

				connectionHandler.DoConnectionRetrieveGameListData(this);
				connectionHandler.DoConnectionTournamentLogin(this);
			}
			else
			{
				Debug.LogError("Fake login failed !!!");
			}
		}

		/// <summary>
		/// process response, return flags, return true = refresh ui, return false = stop refresh ui 
		/// </summary>
		/// <param name="_data"></param>
		/// <returns></returns>
		bool DoProcessTournamentResponseSuccess(LobbyServiceManager.CustomConnServiceData _data)
		{
			var mResponseData = (string)_data.data;
			// The reply's key holds the ConnectionType as an integer string; Int32.Parse throws if
			// it is not numeric.
			var mConnType = (ConnectionType)Int32.Parse(_data.key);

			switch (mConnType)
			{
				case ConnectionType.LOGIN:
					// Bonus data is requested before the login reply is parsed. With an unfinished
					// game, only current session info is requested and DoProcessEnterTournament
					// later resumes that room; otherwise history, previous session and next
					// session are fetched once and the current session is polled.
					connectionHandler.DoConnectionRetrieveBonusData(this);				// retrieve bonus data from server
					hasLogin = true;
					hasUnfinishedGame = false;
					hasJoinedGame = false;
					hasLastGameResult = false;
					
					resolvedLoginData = connectionHandler.ResolveData<LoginData>(mConnType, mResponseData);
					if (resolvedLoginData.unFinishedGame != null)
					{
						hasUnfinishedGame = true;									// is true, it show resume popup
						hasJoinedGame = true;
						connectionHandler.DoConnectionCurrentSessionInfo(this);     // directly go to current info
					}
					else
					{
						connectionHandler.DoConnectionTournamentGetHistory(this);
						connectionHandler.DoConnectionPreviousSessionInfo(this);
						connectionHandler.DoConnectionNextSessionInfo(this);
						DoRefreshSessionInfo();
					}
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.tournamentLoginSuccess);         // no matter get data from loginProcessStage
					break;
				case ConnectionType.PREVIOUS_SESSION_INFO:
					resolvedPreviousRoomData = connectionHandler.ResolveData<TournamentRoomDataList>(mConnType, mResponseData);
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedPreviousSession);
					break;
				case ConnectionType.NEXT_SESSION_INFO:
					resolvedNextTournamentSessionData = connectionHandler.ResolveData<TournamentSessionDataList>(mConnType, mResponseData);
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedNextSession);
					break;
				case ConnectionType.CURRENT_SESSION_INFO:
					hasRefreshDataReturn = true;
					resolvedCurrentSessionData = connectionHandler.ResolveData<TournamentSessionDataList>(mConnType, mResponseData);
					// Only the first session in the array is used, so the array must hold at least
					// one entry; a sessionId above 0 marks an active session.
					hasActiveTournamentSession = (resolvedCurrentSessionData.tournamentSessionArr[0].sessionId > 0) ? true : false;
					currentShowingRoomDataArray = resolvedCurrentSessionData.tournamentSessionArr[0].tournamentData;				// partial data is correct, then use it to show opened tournament
					if (hasActiveTournamentSession)
					{
						// Polling stops once an active session is found; the room-info reply then
						// calls DoProcessEnterTournament.
						StopRefreshData();
						currentActiveSessionData = resolvedCurrentSessionData.tournamentSessionArr[0];
						connectionHandler.DoConnectionCurrentSessionRoomInfo(this);
					}
					else
					{
						DoProcessEnterTournament();
					}
					// hasLastGameResult is true only during the receivedCurrentSession dispatch,
					// and the login's last result is then cleared, so later session replies report
					// false.
					hasLastGameResult = (resolvedLoginData.lastGameResult == null) ? false : true;
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedCurrentSession);
					hasLastGameResult = false;         // reset
					resolvedLoginData.lastGameResult = null;

					break;
				case ConnectionType.CURRENT_SESSION_ROOM_INFO:
					hasRefreshDataReturn = true;
					resolvedCurrentSessionRoomData = connectionHandler.ResolveData<TournamentRoomDataList>(mConnType, mResponseData);
					// The room reply's list is written into the first session, replacing the
					// partial room data that came with the session reply.
					resolvedCurrentSessionData.tournamentSessionArr[0].tournamentData = resolvedCurrentSessionRoomData.tournamentRoomArr;

					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedCurrentSessionRoom);
					DoProcessEnterTournament();
					break;
				case ConnectionType.GET_HISTORY:
					resolvedHistoryData = connectionHandler.ResolveData<HistoryDataList>(mConnType, mResponseData);
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.tournamentHistoryResult);
					break;
				case ConnectionType.GET_PREVIOUS_LEADERBOARD:
					resolvedPreviousLeaderboardData = connectionHandler.ResolveData<LeaderboardData>(mConnType, mResponseData);
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedPreviousLeaderboard);
					break;
				case ConnectionType.GET_LEADERBOARD:
					hasRefreshDataReturn = true;
					// The raw leaderboard string is kept next to the parsed data.
					currentLeaderboardInfoString = mResponseData;
					resolvedCurrentLeaderboardData = connectionHandler.ResolveData<LeaderboardData>(mConnType, mResponseData);
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedLeaderboard);
					break;
				case ConnectionType.JOIN_ROOM:
					resolvedJoinRoomData = connectionHandler.ResolveData<LoginData>(mConnType, mResponseData);
					// The game URL and ticket from the join reply go to the lobby manager. The
					// login's unfinished game and last result are cleared, so a later session
					// reply neither resumes nor reports them.
					mLobbyGameManagerHandler.LoginGameUrl = resolvedJoinRoomData.gameUrl;
					mLobbyGameManagerHandler.LoginHtmlUrl = resolvedJoinRoomData.gameUrl;
					mLobbyGameManagerHandler.loginGameToken = resolvedJoinRoomData.gameTicket;
					resolvedLoginData.unFinishedGame = null;
					resolvedLoginData.lastGameResult = null;
					
					hasJoinedGame = true;
					// After joining, polling switches from session info to the leaderboard, whose
					// replies drive PlayerActionController.
					DoRefreshLeaderboardInfo();
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.joinRoom);
					break;
				case ConnectionType.GET_BONUS_DATA:
					bonusValueString = mResponseData;
					resolvedBonusData = connectionHandler.ResolveData<BonusData>(mConnType, mResponseData);
					break;
				case ConnectionType.GET_RESULT:
					// A successful result resets the retry counter.
					getResultCurrentAttempt = 0;
					currentResultString = mResponseData;
					resolvedLastGameResult = connectionHandler.ResolveData<LastGameResult>(mConnType, mResponseData);
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.tournamentEndResult);
					break;
			}

			return true;
		}

		/// <summary>
		/// process response, return flags, return true = refresh ui, return false = stop refresh ui 
		/// </summary>
		/// <param name="_data"></param>
		/// <returns>true means continue for refresh ui when error, false means stop refresh ui after error</returns>
		bool DoProcessTournamentResponseError(LobbyServiceManager.CustomConnServiceData _data, int _status)
		{
			var mResponseData = (string)_data.data;
			var mConnType = (ConnectionType)Int32.Parse(_data.key);

			var mNode = SimpleJSON.JSON.Parse(mResponseData);

			// The status is recorded before any branch, so it is available to listeners of every
			// error event below.
			ErrorStatusCode = _status;

			// stop always when error response return
			StopRefreshData();
			StopCountdown();

			// ---------- ignorable error -----------------
			if (mConnType == ConnectionType.CURRENT_SESSION_ROOM_INFO)
			{
				// A failed room-info request falls back to polling session info.
				DoRefreshSessionInfo();
				return true;																				// refresh ui
			}
			
			// auto exit current round for user in-game, because has already joined and session expired
			if (mConnType == ConnectionType.GET_LEADERBOARD && hasJoinedGame && _status == 800800)
			{
				hasJoinedGame = false;  // reset
				mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
				// The retry counter restarts, so GET_RESULT gets up to getResultMaxAttempt
				// retries.
				getResultCurrentAttempt = 0;
				connectionHandler.DoConnectionTournamentGetResult(this);                  // get result
				return true;																				// refresh ui
			}

			// just keep try until get result
			if (mConnType == ConnectionType.GET_RESULT && getResultCurrentAttempt < getResultMaxAttempt && _status == 800804)
            {
				// Retries happen while the counter is 0 to 4; an 800804 reply after the fifth
				// retry falls through to the switch below, where all data is reset.
				getResultCurrentAttempt++;
				mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
				connectionHandler.DoConnectionTournamentGetResult(this);              // get result
				return true;                                                                                // refresh ui
            }

			// ---------- critical error -----------------
			switch (_status)
			{
				case 800800: // time out
				case 800804: // when get result return
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
					// ResetAllData restarts session polling, so this branch ends by returning
					// true.
					ResetAllData();
					break;
				case 800701: // not join game, token expired
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.sessionExpired);
					ResetGameManager();
					// Token-expired and other errors return false, and polling is not restarted.
					return false;
				default:
					mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.error);
					ResetGameManager();
					return false;
			}

			return true;
		}

		void DoProcessEnterTournament()
		{
			// only update once
			if (!hasEnterTournamentLanding)
			{
				// Nothing in this class clears the flag, so the landing or resume step runs once
				// per manager lifetime.
				hasEnterTournamentLanding = true;
				if (hasUnfinishedGame)											// for directly resume
				{
					// First throws if no room matches the unfinished game's session and room ids,
					// and currentActiveSessionData has to be set, which happens only when the
					// session reply reported an active session.
					currentActiveRoomData = currentActiveSessionData.tournamentData.First(r => r.SessionId == resolvedLoginData.unFinishedGame.sessionId && r.RoomId == resolvedLoginData.unFinishedGame.roomId);
					currentActiveGameData = GetGameDataById(currentActiveRoomData.GameId);
					DoConnectionTournamentJoinRoom();
				}
				else
				{
					mPopupManagerHandler.HideLoading(1);						// close initialize popup
					BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_TAB).NavigateTo(1);			//enter tournament tab directly
				}
			}
		}

		/// <summary>
		/// Sends at once, then waits REFRESH_INTERVAL seconds and after that until the gate flag is
		/// true, so a new request goes out only after at least five seconds and an open gate.
		/// </summary>
		IEnumerator CoroutineRefreshData(Action _refreshAction)
		{
			while (true)
			{
				_refreshAction.Invoke();
				yield return waitForRefresh;
				yield return waitForRefreshCondition;               // wait until get response, then countdown again, reduce the risk of server response data return random by several times
			}
		}

		/// <summary>
		/// Counts down whole seconds; e.g. _timeStamp 10 invokes _onComplete after about ten
		/// one-second waits and then ends the coroutine.
		/// </summary>
		IEnumerator CoroutineCountdown(long _timeStamp, Action _onComplete)
		{
			var mTimeStamp = _timeStamp;
			while (true)
			{
				yield return waitForOneSecond;
				mTimeStamp--;
				if (mTimeStamp <= 0)
				{
					_onComplete?.Invoke();
					yield break;
				}
			}
		}

		void StopCurrentCoroutine(Coroutine _activeCoroutine)
		{
			if (_activeCoroutine != null)
			{
				StopCoroutine(_activeCoroutine);
				_activeCoroutine = null;
			}
		}

		void ResetGameManager()
		{

		}
	}
}
