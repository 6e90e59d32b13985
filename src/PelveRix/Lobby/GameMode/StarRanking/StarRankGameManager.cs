/*
 * Holds the star-ranking state for one schedule. Init stores the connection handler and schedule
 * id and creates the event dispatcher. The Connect methods send requests through that handler for
 * sessions, leaderboards, bonus and history. Replies return through OnDataReceived: each first
 * passes the bonus parser, then Status 200 goes to the success handler and any other status to the
 * error handler. The success handler stores the parsed result, chains a leaderboard request after
 * an accepted session, and dispatches a StarRankEventType. Countdown and refresh loops run as
 * coroutines on this component.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriveMex;
using BriveMex.Language;
using BriveMex.Network;
using BriveMex.Utils;
using WelroRio;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankGameManager : MonoBehaviour, LobbyServiceManager.IServiceDataResolver, ILocaleUpdated
    {
        /// <summary>
        /// Events that listeners receive through mStarRankEventDispatcherHandler after replies,
        /// errors and locale changes.
        /// </summary>
        public enum StarRankEventType
        {
            error,
            receivedCurrentSession,
            receivedPreviousSession,
            receivedLeaderboard,
            receivedPreviousLeaderboard,
            receiveBonus,
            localeChanged,
            sessionExpired,
            timeout,
            tournamentHistoryResult
        }

        /// <summary>
        /// Server clock in seconds, taken from the Ts field of the latest Status 200 reply;
        /// RemainingSecondsEnd adds timeDiffernt to it.
        /// </summary>
        [HideInInspector]
        public long CurrentServerTimeStamp
        {
            get; internal set;
        }

        /// <summary>
        /// A session counts as present when the first session in its reply has an id above zero.
        /// hasBonusRange is set when a GET_BONUS_DATA reply has Rwrd, and hasBonus only when it
        /// also has Bonus. ResetAllData clears all four.
        /// </summary>
        private bool hasActiveStarRankSession;
        private bool hasPreviousStarRankSession;
        private bool hasBonus;
        private bool hasBonusRange;

        /// <summary>
        /// First session of the latest accepted current-session reply, and the first room of that
        /// session.
        /// </summary>
        [HideInInspector]
        public StarRankingSessionData currentActiveSessionData;
        [HideInInspector]
        public StarRankingRoomData currentActiveRoomData;

        /// <summary>
        /// All rooms of that first session, not one entry per session.
        /// </summary>
        [HideInInspector]
        public StarRankingRoomData[] currentShowingRoomDataArray;

        [HideInInspector]
        public StarRankingSessionData previousSessionData;

        [HideInInspector]
        public StarRankingRoomData previousRoomData;

        [HideInInspector]
        public StarRankingRoomData[] previousShowingRoomDataArray;

        [HideInInspector]
        public StarRankingPlayerHistoryData[] historyDataArray;

        [HideInInspector]
        public HistoryStarRankDataList resolvedHistoryData = null;

        [HideInInspector]
        public StarRankingSessionDataList resolvedPreviousSessionDataList;
        [HideInInspector]
        public StarRankLeaderboardData resolvedPreviousLeaderboardData;

        [HideInInspector]
        public StarRankingPlayerData[] previousLeaderboardDataList;

        [HideInInspector]
        public StarRankingPlayerData[] currentLeaderboardDataList;

        [HideInInspector]
        public StarRankingSessionDataList resolvedCurrentSessionDataList;
        [HideInInspector]
        public StarRankLeaderboardData resolvedCurrentLeaderboardData;

        [HideInInspector]
        public int ErrorStatusCode { get; internal set; }
        [HideInInspector]
        public int CurrentScheduleID { get; internal set; }
        [HideInInspector]
        public int CurrentSessionID { get; internal set; }
        [HideInInspector]
        public int CurrentRoomID { get; internal set; }
        /// <summary>
        /// Set to 1 each time a session reply is accepted, and sent with the session and room ids
        /// on every leaderboard request.
        /// </summary>
        [HideInInspector]
        public int CurrentLeaderboardType { get; internal set; }
        [HideInInspector]
        public int PreviousSessionID { get; internal set; }
        [HideInInspector]
        public int PreviousRoomID { get; internal set; }
        [HideInInspector]
        public int PreviousLeaderboardType { get; internal set; }

        /// <summary>
        /// -1 until an accepted session reply stores its first room's total; the TotalPlayers
        /// properties format these values.
        /// </summary>
        private long currentTotalPlayer = -1;
        private long previousTotalPlayer = -1;

        private long epochStart;
        private long epochDiffWithServer;
        private long currentSessionStartDate;
        private long currentSessionEndDate;
        private long previousSessionStartDate;
        private long previousSessionEndDate;
        /// <summary>
        /// Maps each row index of the Bonus array to that row's values as ints; the whole
        /// collection is replaced on each bonus reply.
        /// </summary>
        public Dictionary<int, int[]> bonusDataCollection;
        /// <summary>
        /// Value pairs from Rwrd for the login currency: row 0 fills payLuxury, row 1 fills
        /// paySupreme, and any later row fills payCommon.
        /// </summary>
        public long[] payLuxury;
        public long[] paySupreme;
        public long[] payCommon;

        private Coroutine countdownCoroutine = null;
        private Coroutine currentRefreshLeaderboardCoroutine = null;

        private LocaleDataAdapter localeDataAdapter;

        private StarRankingConnectionHandler connectionHandler;
        [HideInInspector]
        public LocalizationManager mLobbyLocalizationManagerHandler { get; internal set; }

        [HideInInspector]
        public EventDispatcher<StarRankEventType> mStarRankEventDispatcherHandler { get; internal set; }

        private const float REFRESH_INTERVAL = 30;
        /// <summary>
        /// Set to false while a leaderboard request from the refresh loop is outstanding; the
        /// current-leaderboard reply sets it back to true.
        /// </summary>
        private bool hasRefreshDataReturn = true;
        WaitForSeconds waitForOneSecond;
        WaitForSeconds waitForRefresh;
        WaitUntil waitForRefreshCondition;
        /// <summary>
        /// CoroutineCountdown ticks on this one-second wait, which is created when the component
        /// starts.
        /// </summary>
        private void Start()
        {
            waitForOneSecond = new WaitForSeconds(1);
        }

        /// <summary>
        /// Handles a Status 200 reply. The key holds the ConnectionType as an integer and the data
        /// holds raw JSON, which the connection handler turns into the typed result. Returns true
        /// for every connection type, including ones it ignores.
        /// </summary>
        private bool DoProcessStarRankResponseSuccess(LobbyServiceManager.CustomConnServiceData _data)
        {
            string strResponse = (string)_data.data;

            ConnectionType connection = (ConnectionType)int.Parse(_data.key);

            switch (connection)
            {
                case ConnectionType.CURRENT_SESSION_INFO:
                    resolvedCurrentSessionDataList = connectionHandler.ResolveData<
                        StarRankingSessionDataList>(connection, strResponse);

                    // Only the first session is checked. If its id is 0 or less, nothing is stored
                    // and no event is sent.
                    hasActiveStarRankSession =
                    resolvedCurrentSessionDataList.StarRankingSessionArr[0].sessionId > 0;
                    if (hasActiveStarRankSession)
                    {
                        int lenStarRankAPIInfo = resolvedCurrentSessionDataList.StarRankingSessionArr.Length;
                        currentShowingRoomDataArray = new StarRankingRoomData[lenStarRankAPIInfo];
                        currentShowingRoomDataArray = resolvedCurrentSessionDataList.StarRankingSessionArr[0].StarRankingRoomInfo;

                        // The first room becomes the active room. Its id goes into the leaderboard
                        // request, and its total feeds CurrentTotalPlayers.
                        currentActiveRoomData = currentShowingRoomDataArray[0];
                        currentActiveSessionData = resolvedCurrentSessionDataList.StarRankingSessionArr[0];
                        currentSessionStartDate = resolvedCurrentSessionDataList.StarRankingSessionArr[0].startTs;
                        currentSessionEndDate = resolvedCurrentSessionDataList.StarRankingSessionArr[0].endTs;
                        currentTotalPlayer = resolvedCurrentSessionDataList.StarRankingSessionArr[0].StarRankingRoomInfo[0].GetTotalPlayer();

                        CurrentSessionID = resolvedCurrentSessionDataList.StarRankingSessionArr[0].sessionId;
                        CurrentRoomID = resolvedCurrentSessionDataList.StarRankingSessionArr[0].StarRankingRoomInfo[0].GetRoomId();
                        CurrentLeaderboardType = 1;
                        // Uses the session id, room id and type 1 set just above.
                        ConnectCurrentLeaderBoard();

                        // Round trip in seconds since the send time recorded by
                        // ConnectCurrentSession or RefreshGetCurrentLeaderboard. For example, a
                        // start of 1000 and an end of 1002 gives 2, which RemainingSecondsEnd adds
                        // to the server time.
                        endRequestSessionTS = CurrentLocalEpoch;
                        timeDiffernt = endRequestSessionTS - startRequestSessionTS;

                        mStarRankEventDispatcherHandler.Dispatch(StarRankEventType.receivedCurrentSession);
                    }
                    break;
                case ConnectionType.PREVIOUS_SESSION_INFO:
                    resolvedPreviousSessionDataList = connectionHandler.ResolveData
                        <StarRankingSessionDataList>(connection, strResponse);

                    // Same rule as for the current session; when it holds, the previous
                    // leaderboard for the first room is requested.
                    hasPreviousStarRankSession =
                    resolvedPreviousSessionDataList.StarRankingSessionArr[0].sessionId > 0;
                    if (hasPreviousStarRankSession)
                    {
                        int lenStarRankAPIInfo = resolvedPreviousSessionDataList.StarRankingSessionArr.Length;
                        previousShowingRoomDataArray = new StarRankingRoomData[lenStarRankAPIInfo];
                        previousShowingRoomDataArray = resolvedPreviousSessionDataList.StarRankingSessionArr[0].StarRankingRoomInfo;

                        previousSessionData = resolvedPreviousSessionDataList.StarRankingSessionArr[0];
                        previousSessionStartDate = resolvedPreviousSessionDataList.StarRankingSessionArr[0].startTs;
                        previousSessionEndDate = resolvedPreviousSessionDataList.StarRankingSessionArr[0].endTs;
                        previousTotalPlayer = resolvedPreviousSessionDataList.StarRankingSessionArr[0].StarRankingRoomInfo[0].GetTotalPlayer();

                        PreviousSessionID = resolvedPreviousSessionDataList.StarRankingSessionArr[0].sessionId;
                        PreviousRoomID = resolvedPreviousSessionDataList.StarRankingSessionArr[0].StarRankingRoomInfo[0].GetRoomId();
                        PreviousLeaderboardType = 1;
                        ConnectPreviousLeaderboard();

                        mStarRankEventDispatcherHandler.Dispatch(StarRankEventType.receivedPreviousSession);
                    }
                    break;
                case ConnectionType.GET_CURRENT_LEADERBOARD:
                    // Marks the refresh loop's request as answered before the reply is parsed.
                    hasRefreshDataReturn = true;
                    resolvedCurrentLeaderboardData = connectionHandler.ResolveData<StarRankLeaderboardData>(connection, strResponse);

                    int lenCurrentLBInfo = resolvedCurrentLeaderboardData.playerDataArr.Length;
                    currentLeaderboardDataList = new StarRankingPlayerData[lenCurrentLBInfo];
                    currentLeaderboardDataList = resolvedCurrentLeaderboardData.playerDataArr;

                    mStarRankEventDispatcherHandler.Dispatch(StarRankEventType.receivedLeaderboard);
                    break;
                case ConnectionType.GET_PREVIOUS_LEADERBOARD:
                    resolvedPreviousLeaderboardData = connectionHandler
                        .ResolveData<StarRankLeaderboardData>(connection, strResponse);

                    int lenPreviousLBInfo = resolvedPreviousLeaderboardData.playerDataArr.Length;
                    previousLeaderboardDataList = new StarRankingPlayerData[lenPreviousLBInfo];
                    previousLeaderboardDataList = resolvedPreviousLeaderboardData.playerDataArr;

                    mStarRankEventDispatcherHandler.Dispatch(StarRankEventType.receivedPreviousLeaderboard);
                    break;
                case ConnectionType.GET_HISTORY:
                    // resolvedHistoryData keeps the parsed list, sorted by descending StartTimeTs;
                    // historyDataArray gets a new array of the same length.
                    resolvedHistoryData = connectionHandler.ResolveData<HistoryStarRankDataList>(connection, strResponse);
                    int lenHistoryData = resolvedHistoryData.historyDataArr.Length;
                    historyDataArray = new StarRankingPlayerHistoryData[lenHistoryData];
                    mStarRankEventDispatcherHandler.Dispatch(StarRankEventType.tournamentHistoryResult);
                    break;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Every failure logs, dispatches the error event and returns true, so the service manager treats the reply as
        /// handled. ErrorStatusCode keeps the last failing status, and -1 means the reply had no
        /// Status field.
        /// </summary>
        private bool DoProcessStarRankResponseError(LobbyServiceManager.CustomConnServiceData _data, int _status)
        {
            string strResponse = (string)_data.data;
            JSONNode jsonResponse = JSON.Parse(strResponse);
            ConnectionType connection = (ConnectionType)int.Parse(_data.key);
            ErrorStatusCode = _status;

            Debug.LogWarning("Status: " + _status + "connectionType: " + connection);
            // The error event fires before the per-type log line, for every connection type.
            mStarRankEventDispatcherHandler.Dispatch(StarRankEventType.error);

            switch (connection)
            {
                case ConnectionType.GET_HISTORY:
                    Debug.LogWarning("GET_HISTORY -> Status: " + _status);
                    return true;

                case ConnectionType.GET_CURRENT_LEADERBOARD:
                    Debug.LogWarning("GET_CURRENT_LEADERBOARD -> Status: " + _status);
                    return true;

                case ConnectionType.GET_PREVIOUS_LEADERBOARD:
                    Debug.LogWarning("GET_PREVIOUS_LEADERBOARD -> Status: " + _status);
                    return true;

                case ConnectionType.PREVIOUS_SESSION_INFO:
                    Debug.LogWarning("PREVIOUS_SESSION_INFO -> Status: " + _status);
                    return true;
                case ConnectionType.CURRENT_SESSION_INFO:
                    Debug.LogWarning("CURRENT_SESSION_INFO -> Status: " + _status);
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Sets session flags, ids, parsed leaderboards, history, timing values and player totals
        /// back to -1, 0, false or null. CurrentScheduleID, the leaderboard types,
        /// currentLeaderboardDataList, both parsed session lists and the bonus and payout data keep
        /// their values.
        /// </summary>
        public void ResetAllData()
        {
            ResetGameManager();
            startRequestSessionTS = 0;
            endRequestSessionTS = 0;
            timeDiffernt = 0;
            hasBonus = false;
            hasBonusRange = false;
            hasActiveStarRankSession = false;
            hasPreviousStarRankSession = false;
            CurrentRoomID = -1;
            CurrentSessionID = -1;
            PreviousSessionID = -1;
            PreviousRoomID = -1;
            currentShowingRoomDataArray = null;
            previousShowingRoomDataArray = null;
            resolvedCurrentLeaderboardData = null;
            resolvedPreviousLeaderboardData = null;
            previousLeaderboardDataList = null;
            previousSessionData = null;
            currentActiveSessionData = null;
            resolvedHistoryData = null;
            currentTotalPlayer = -1;
            previousTotalPlayer = -1;
        }

        private void ResetGameManager()
        {
        }

        /// <summary>
        /// Called for every custom reply before the status check. It parses only when the key is
        /// GET_BONUS_DATA and Rwrd is present, and reads Bonus only inside that case. receiveBonus
        /// is dispatched on every call, whatever the connection type.
        /// </summary>
        private void ResolveBonusData(SimpleJSON.JSONNode jsonResponse, LobbyServiceManager.CustomConnServiceData _data)
        {
            ConnectionType connectionType = (ConnectionType)int.Parse(_data.key);
            if (connectionType == ConnectionType.GET_BONUS_DATA)
            {
                if(jsonResponse["Rwrd"] != null)
                {
                    if (jsonResponse["Bonus"] != null)
                    {
                        hasBonus = true;
                        JSONNode rawBonuData = jsonResponse["Bonus"];
                        int rowBonusCount = rawBonuData.Count;
                        Dictionary<int, int[]> tempBonusDataCollection = new Dictionary<int, int[]>();
                        // Each Bonus row becomes an int array keyed by its index. For example,
                        // Bonus [[5,3],[2]] gives {0:[5,3], 1:[2]}.
                        for (int index = 0; index < rowBonusCount; index++)
                        {
                            JSONArray rankBonusData = rawBonuData[index].AsArray;
                            int[] _rankBonus = new int[rankBonusData.Count];
                            string data = (string)rawBonuData[index];
                            int rank = index;
                            for (int i = 0; i < _rankBonus.Length; i++)
                            {
                                _rankBonus[i] = (int)rankBonusData[i];
                            }

                            tempBonusDataCollection.Add(rank, _rankBonus);
                        }
                        // Built in a temporary dictionary and then copied, so the earlier
                        // collection is replaced whole.
                        bonusDataCollection = new Dictionary<int, int[]>(tempBonusDataCollection);
                    }

                    if (jsonResponse["Rwrd"] != null)
                    {
                        // Rwrd is keyed by the logged-in player's currency, and the rows under
                        // that key are pairs.
                        string currency = ValbeTiaGameManager.Instance.loginData.currency;
                        hasBonusRange = true;
                        JSONNode data = jsonResponse["Rwrd"][currency];
                        JSONArray rankBonusData = data.AsArray;
                        payLuxury = new long[2];
                        paySupreme = new long[2];
                        payCommon = new long[2];
                        int len = rankBonusData.Count;
                        int[] _rankBonus = new int[len];
                        // Row 0 fills payLuxury, row 1 fills paySupreme, and every later row
                        // overwrites payCommon. For example, [[10,20],[5,8],[1,2]] gives {10,20},
                        // {5,8}, {1,2}. With fewer rows, the remaining arrays stay at the zeros
                        // they were allocated with above.
                        for (int i = 0; i < len; i++)
                        {
                            if (i == 0)
                            {
                                // do Luxury
                                payLuxury[0] = (int)data[i][0];
                                payLuxury[1] = (int)data[i][1];
                            }
                            else if (i == 1)
                            {
                                // do Supreme
                                paySupreme[0] = (int)data[i][0];
                                paySupreme[1] = (int)data[i][1];
                            }
                            else
                            {
                                // do common
                                payCommon[0] = (int)data[i][0];
                                payCommon[1] = (int)data[i][1];
                            }
                        }
                    }
                }
            }

            mStarRankEventDispatcherHandler.Dispatch(StarRankEventType.receiveBonus);
        }

        /// <summary>
        /// Stops any running refresh loop and starts a new one. Each pass flags a request as
        /// outstanding and asks for the current leaderboard with the current session, room and
        /// type.
        /// </summary>
        void DoRefreshCurrentLeaderboardInfo()
        {
            StopRefreshData(hasRefreshDataReturn, currentRefreshLeaderboardCoroutine);
            currentRefreshLeaderboardCoroutine = StartCoroutine(CoroutineRefreshData(delegate {
                hasRefreshDataReturn = false;
                connectionHandler.DoConnectionStarRankGetLeaderboard(this, true, CurrentSessionID, CurrentRoomID, CurrentLeaderboardType);
            }));
        }

        void StopRefreshData(bool targetBool, Coroutine targetCoroutine)
        {
            targetBool = true;
            if (targetCoroutine != null)
            {
                StopCurrentCoroutine(targetCoroutine);
            }
        }
        /// <summary>
        /// Repeats until the coroutine is stopped: run the action, then wait on the two yield
        /// instructions in turn.
        /// </summary>
        IEnumerator CoroutineRefreshData(Action _refreshAction)
        {
            while (true)
            {
                _refreshAction();
                yield return waitForRefresh;
                yield return waitForRefreshCondition;
            }
        }
        /// <summary>
        /// Counts whole seconds down from _timeStamp and calls _onComplete once on reaching zero.
        /// For example, 6 completes after six one-second waits; 0 or less completes after the first
        /// wait.
        /// </summary>
        IEnumerator CoroutineCountdown(long _timeStamp, Action _onComplete)
        {
            long timeStamp = _timeStamp;
            while (true)
            {
                yield return waitForOneSecond;
                timeStamp--;
                if (timeStamp <= 0)
                {
                    if (_onComplete != null)
                    {
                        _onComplete();
                    }
                    yield break;
                }
            }
        }

        private void StopCurrentCoroutine(Coroutine _activeCoroutine)
        {
            if (_activeCoroutine != null)
            {
                StopCoroutine(_activeCoroutine);
                _activeCoroutine = null;
            }
        }
        /// <summary>
        /// Must run before any Connect method or reply, because it supplies the connection handler
        /// and the dispatcher every handler uses. A later call makes a new dispatcher, so listeners
        /// on the old one get no further events.
        /// </summary>
        public void Init(StarRankingConnectionHandler _connectionHandler, int _scheduleId)
        {
            connectionHandler = _connectionHandler;
            CurrentScheduleID = _scheduleId;
            mLobbyLocalizationManagerHandler = ValbeTiaGameManager.mLocalizationManagerHandler;
            mStarRankEventDispatcherHandler = new EventDispatcher<StarRankEventType>();

            ResetAllData();
        }

        public void ConnectPreviousSession()
        {
            connectionHandler.DoConnectionStarRankGetPrevSession(this, CurrentScheduleID);
        }

        public void ConnectReward()
        {
            connectionHandler.DoConnectionStarRankGetBonus(this, CurrentScheduleID);
        }

        /// <summary>
        /// Entry point for service replies. Non-custom services, and responses that are not
        /// CustomConnServiceData, leave _resolveResult false; otherwise it holds the handler's
        /// result. A missing Status becomes -1 and takes the error path.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            _resolveResult = false;
            if (_serviceType != LobbyServiceAPI.custom)
            {
                return;
            }

            LobbyServiceManager.CustomConnServiceData cData = _response as LobbyServiceManager.CustomConnServiceData;
            if (cData != null)
            {
                SimpleJSON.JSONNode jsonResponse = JSON.Parse((string)cData.data);
                int status = jsonResponse["Status"] == null ? -1 : jsonResponse["Status"].AsInt;

                ResolveBonusData(jsonResponse, cData);

                if (status == 200)
                {
                    if (jsonResponse["Ts"] != null)
                    {
                        // Only Status 200 replies update the server clock, and the value is read
                        // as an int.
                        CurrentServerTimeStamp = (int)jsonResponse["Ts"];
                    }

                    _resolveResult = DoProcessStarRankResponseSuccess(cData);
                }
                else
                {
                    _resolveResult = DoProcessStarRankResponseError(cData, status);
                }
            }
        }
        public void ConnectPlayerHistory()
        {

            if (connectionHandler != null)
            {
                connectionHandler.DoConnectionStarRankGetPlayerHistory(this);
            }
        }
        /// <summary>
        /// Records the local send time so the session reply can measure the round trip into
        /// timeDiffernt.
        /// </summary>
        public void ConnectCurrentSession()
        {
            startRequestSessionTS = CurrentLocalEpoch;
            connectionHandler.DoConnectionStarRankGetSession(this, CurrentScheduleID);
        }
        public void ConnectCurrentLeaderBoard()
        {
            connectionHandler.DoConnectionStarRankGetLeaderboard(this, true, CurrentSessionID, CurrentRoomID, CurrentLeaderboardType);
        }
        public void ConnectPreviousLeaderboard()
        {
            connectionHandler.DoConnectionStarRankGetLeaderboard(this, false, PreviousSessionID, PreviousRoomID, PreviousLeaderboardType);
        }
        Coroutine coRefreshNewSession;
        /// <summary>
        /// Restarts the delayed reload by stopping any pending one, so several calls within ten
        /// seconds produce a single reload.
        /// </summary>
        public void RefreshNewSession()
        {
            if (coRefreshNewSession != null)
            {
                this.StopCoroutine(coRefreshNewSession);
            }
            coRefreshNewSession = this.StartCoroutine(RefreshGetCurrentLeaderboard());
        }
        /// <summary>
        /// After ten seconds it clears all state, then requests both the current and the previous
        /// session; their accepted replies then request the leaderboards.
        /// </summary>
        public IEnumerator RefreshGetCurrentLeaderboard()
        {
            yield return new WaitForSeconds(10);
            ResetAllData();
            startRequestSessionTS = CurrentLocalEpoch;
            connectionHandler.DoConnectionStarRankGetSession(this, CurrentScheduleID);
            connectionHandler.DoConnectionStarRankGetPrevSession(this, CurrentScheduleID);
        }
        public bool hasPreviousSession()
        {
            return hasPreviousStarRankSession;
        }

        public bool hasCurrentSession()
        {
            return hasActiveStarRankSession;
        }

        public bool HasBonuData()
        {
            return hasBonus;
        }
        public bool HasBonuRange()
        {
            return hasBonusRange;
        }

        /// <summary>
        /// Formats the total stored from the first room of the accepted session using the pattern
        /// ###,###,##0.
        /// </summary>
        public string CurrentTotalPlayers
        {
            get
            {
                return TournamentHelpers.ConvertToHundredThousand((ulong)currentTotalPlayer, "###,###,##0");
            }
        }

        public string PreviousTotalPlayers
        {
            get
            {
                return TournamentHelpers.ConvertToHundredThousand((ulong)previousTotalPlayer, "###,###,##0");
            }
        }
        /// <summary>
        /// Session bounds are epoch values shown as local dates in dd/MM/yyyy.
        /// </summary>
        public string StartDateCurrentSession
        {
            get
            {
                return TournamentHelpers.ConvertEpoch(currentSessionStartDate).ToLocalTime().ToString("dd/MM/yyyy");
            }
        }
        public string EndDateCurrentSession
        {
            get
            {
                return TournamentHelpers.ConvertEpoch(currentSessionEndDate).ToLocalTime().ToString("dd/MM/yyyy");
            }
        }
        public string StartDatePreviousSession
        {
            get
            {
                return TournamentHelpers.ConvertEpoch(previousSessionStartDate).ToLocalTime().ToString("dd/MM/yyyy");
            }
        }
        public string EndDatePreviousSession
        {
            get
            {
                return TournamentHelpers.ConvertEpoch(previousSessionEndDate).ToLocalTime().ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Unix time in whole seconds from the device clock, with the fraction dropped.
        /// </summary>
        public long CurrentLocalEpoch
        {
            get
            {
                return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            }
        }

        /// <summary>
        /// Seconds left in the current session: the end timestamp minus (server time plus measured
        /// round trip). For example, end 5000, server 4800 and round trip 2 gives 198. The value
        /// goes negative once the end has passed.
        /// </summary>
        public long RemainingSecondsEnd
        {
            get
            {
                long expireDateEpoch = currentSessionEndDate;
                long epochLeft = expireDateEpoch - (this.CurrentServerTimeStamp + this.timeDiffernt);
                return epochLeft;
            }
        }
        /// <summary>
        /// Only counts above 5 seconds start a countdown, replacing any running one. For 5 or less
        /// nothing runs and _complete is never called.
        /// </summary>
        public void DoGlobalTimestampCountdown(long ts, Action _complete)
        {
            if (ts > 5)
            {
                StopCountdown();
                countdownCoroutine = StartCoroutine(CoroutineCountdown(ts, _complete));
            }
        }

        public void StopCountdown()
        {
            StopCurrentCoroutine(countdownCoroutine);
        }

        /// <summary>
        /// Stores the new locale data and tells listeners through localeChanged.
        /// </summary>
        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            localeDataAdapter = _localeData;
            mStarRankEventDispatcherHandler.Dispatch(StarRankEventType.localeChanged);
        }

        /// <summary>
        /// Device-clock send and receive times of the current-session request and their difference,
        /// all in seconds.
        /// </summary>
        long startRequestSessionTS = 0;
        long endRequestSessionTS = 0;
        long timeDiffernt = 0;
    }
}
