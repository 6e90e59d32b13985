/*
 * Drives a lobby popup for a scheduled ranking tournament, showing the ongoing session, the
 * previous session, a personal history list and payout ranges. Start resets the view and waits for
 * the lobby's game-list event. OnReceiveGameListEvent then initialises gameManager, asks it for
 * the previous session and rewards, and subscribes to its six result events. Each event handler
 * caches the data and builds rows, and the Init*View methods redraw from those caches, so a
 * leaderboard handler must run before its view is initialised. While an ongoing session exists, a
 * one-second countdown coroutine drives the timer text, re-requests the current session
 * periodically and resets the view as the session ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using BriveMex.Network;
using BriveMex.Language;
using BriveMex.Game;
using UnityEngine.Events;
using UnityEngine.Networking;


namespace PelveRix.Lobby.GameMode.StarRanking
{
    /// <summary>
    /// Show and close buttons plus ShowPopup and HidePopup come from PopupPanelBehaviour. Reset and
    /// the view methods touch most of the inspector references below without null checks, so they
    /// must be assigned in the scene.
    /// </summary>
    public class LobbyModeStarRankingController : PopupPanelBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private StarRankingConnectionHandler connectionHandler;
        /// <summary>
        /// Does the requests and raises the result events this controller listens to; its
        /// dispatcher is subscribed in OnReceiveGameListEvent and unsubscribed in OnDestroy.
        /// </summary>
        [SerializeField]
        private StarRankGameManager gameManager;
        /// <summary>
        /// Passed with connectionHandler to gameManager.Init once the game list is ready.
        /// </summary>
        [SerializeField]
        private int ScheduleId = -1;
        /// <summary>
        /// Put back on the ongoing thumbnail by ResetCurrentSessionView when a session ends.
        /// </summary>
        [SerializeField]
        private Texture2D spriteUnknown;


        [SerializeField]
        private Button btnHistory;
        [SerializeField]
        private Button btnHistoryClosed;
        [SerializeField]
        private Button btnJoin;
        [SerializeField]
        private Button btnInfo;
        [SerializeField]
        private Button btnInfoClosed;
        [SerializeField]
        private Button btnPreviousSession;
        [SerializeField]
        private Button btnOnGoingSession;
        [SerializeField]
        private Button btnInstruction;
        [SerializeField]
        private Button btnInstructionClosed;

        [Header("Payout info content")]
        [SerializeField]
        private CanvasGroup cgPayoutInfo;
        /// <summary>
        /// Filled in order from gameManager.bonusDataCollection; with 5 items and 3 bonus entries
        /// only the first 3 are updated.
        /// </summary>
        [SerializeField]
        private StarRankPayInfoItem[] arrPayInfos;
        /// <summary>
        /// The three amount texts each show a "min - max" range built from the matching two-element
        /// pay array on gameManager.
        /// </summary>
        [SerializeField]
        private Text txtAmountLuxury;
        [SerializeField]
        private Text txtAmountSupreme;
        [SerializeField]
        private Text txtAmountCommon;

        [Header("History info content")]
        [SerializeField]
        private CanvasGroup cgPersonalHistory;
        [SerializeField]
        private CanvasGroup cgEmptyHistory;
        [SerializeField]
        private ScrollRect historyScrollRect;
        [SerializeField]
        private CanvasRenderer crHistoryTopGlow;
        /// <summary>
        /// Bottom glow alpha follows the history scroll position in
        /// OnScrollRectValueHistoryChanged.
        /// </summary>
        [SerializeField]
        private CanvasRenderer crHistoryBottomGlow;
        /// <summary>
        /// Template cloned once per history entry into objRefParentHistory.
        /// </summary>
        [SerializeField]
        private StarRankingPlayerHistoryItem refHistoryItem;
        /// <summary>
        /// HideHistoryView destroys every child of this parent before a new history result is
        /// drawn.
        /// </summary>
        [SerializeField]
        private RectTransform objRefParentHistory;

        [Header("Previous session")]
        [SerializeField]
        private CanvasGroup cgPrevious;
        [SerializeField]
        private CanvasGroup cgPreviousEmpty;
        /// <summary>
        /// HidePreviousView destroys only the children from index 3 on, so the first three children
        /// survive a redraw.
        /// </summary>
        [SerializeField]
        private RectTransform objRefParentPrevious;
        [SerializeField]
        private Text txtPrevGameTitle;
        [SerializeField]
        private Text txtPreviousPlayerCount;
        [SerializeField]
        private Text txtPreviousDateTime;
        [SerializeField]
        private Text txtPreviousEmptySession;
        [SerializeField]
        private Text txtPreviousEmptyPlayer;
        [SerializeField]
        private Image imgBasePrevious;
        [SerializeField]
        private RawImage imgGamePreviousSession;
        [SerializeField]
        private StarRankingLeaderboardPlayerInfoController refLeaderboardPlayerItemPrevious;
        /// <summary>
        /// The three podium controllers are reused for ranks 1 to 3 instead of cloning the row
        /// template.
        /// </summary>
        [SerializeField]
        private StarRankingLeaderboardPlayerInfoController previousPlayerChampion;
        [SerializeField]
        private StarRankingLeaderboardPlayerInfoController previousPlayerSecond;
        [SerializeField]
        private StarRankingLeaderboardPlayerInfoController previousPlayerThird;
        [SerializeField]
        private ScrollRect previousPlayerListScrollRect;
        [SerializeField]
        private CanvasRenderer crPreviousTopGlow;
        [SerializeField]
        private CanvasRenderer crPreviousBottomGlow;

        [Header("On going session")]
        [SerializeField]
        private CanvasGroup cgOnGoing;
        [SerializeField]
        private CanvasGroup cgCurrentEmpty;
        [SerializeField]
        private CanvasGroup cgInstruction;
        [SerializeField]
        private RectTransform objRefParentOnGoing;
        [SerializeField]
        private Text txtCurrentEmptySession;
        [SerializeField]
        private Text txtCurrentEmptyPlayer;
        [SerializeField]
        private Text txtCurrentGameTitle;
        /// <summary>
        /// Both timer and player-count arrays are written at indices 0 and 1 with the same value,
        /// so each needs at least two entries.
        /// </summary>
        [SerializeField]
        private Text[] txtOnGoingPlayerCount;
        [SerializeField]
        private Text[] txtOnGoingDateTime;
        [SerializeField]
        private Image imgBaseOnGoing;
        [SerializeField]
        private RawImage imgGameOnGoingSession;
        [SerializeField]
        private Image imgDownloadProgressFiller;      
        /// <summary>
        /// Row template cloned for every rank from the fourth on, in both the ongoing and the
        /// previous leaderboard.
        /// </summary>
        [SerializeField]
        private StarRankingLeaderboardPlayerInfoController refLeaderboardPlayerItemOnGoing;
        [SerializeField]
        private StarRankingLeaderboardPlayerInfoController onGoingPlayerChampion;
        [SerializeField]
        private StarRankingLeaderboardPlayerInfoController onGoingPlayerSecond;
        [SerializeField]
        private StarRankingLeaderboardPlayerInfoController onGoingPlayerThird;
        [SerializeField]
        private ScrollRect currentPlayerListScrollRect;
        [SerializeField]
        private CanvasRenderer crCurrentTopGlow;
        [SerializeField]
        private CanvasRenderer crCurrentBottomGlow;

        [Header("Loading")]
        [SerializeField]
        private CanvasGroup cgLoading;

        /// <summary>
        /// Stopped by the countdown just before it resets the ongoing view.
        /// </summary>
        private Coroutine coRefreshCurrentLeaderboard;
        /// <summary>
        /// Compared for equality with the integer tick counter timeRefresh: with 10, every tenth
        /// countdown tick calls ConnectCurrentSession and the counter starts again at 0.
        /// </summary>
        public float timeRefreshCurrentLeaderboard = 10.0f;
        /// <summary>
        /// These four flags are set by the matching event handlers and cleared by Reset.
        /// </summary>
        private bool receiveCurrentSession = false;
        private bool receivePreviousSession = false;
        private bool receiveCurrentLeaderboard = false;
        private bool receivePreviousLeaderboard = false;

        private StarRankingSessionData currentActiveSession;
        private StarRankingSessionData previousSession;
        /// <summary>
        /// Parallel to arrPreviousPlayerInfo: index i holds the data drawn by the controller at the
        /// same index, and index 0 is the champion.
        /// </summary>
        private StarRankingPlayerData[] previousPlayerDataList;
        private StarRankingPlayerData[] onGoingPlayerDataList;
        /// <summary>
        /// Cached copy of the history entries; InitHistoryView reads its length to decide whether
        /// the list or the empty placeholder is shown.
        /// </summary>
        private StarRankingPlayerHistoryData[] historyDataArr;
        private StarRankingPlayerHistoryItem[] arrHistoryInfo;
        private StarRankingLeaderboardPlayerInfoController[] arrPreviousPlayerInfo;
        private StarRankingLeaderboardPlayerInfoController[] arrOnGoingPlayerInfo;

        /// <summary>
        /// Id of the game whose thumbnail was last requested, per tab; SetupThumbnail compares it
        /// with the target id so an unchanged game is not fetched again.
        /// </summary>
        private int onGoingGameId = -1;
        private int previousGameId = -1;

        private NewAppLobbySoundController lobbyAudioController;
        private AudioClip acBgm;

        /// <summary>
        /// Seconds before the history button may send a new history request; clicks in between only
        /// redraw cached data.
        /// </summary>
        [SerializeField]
        private float historyCoolDownTimer = 60.0f;
        /// <summary>
        /// Seconds before ShowPopup may send another current-session request.
        /// </summary>
        [SerializeField]
        private float getSessionCoolDownTimer = 60.0f;

        private Coroutine coHistoryCoolDown;
        private Coroutine coGetSessionCoolDown;

        /// <summary>
        /// Set by Init from the lobby service; while it is empty, OnLocaleUpdated skips any
        /// thumbnail refetch.
        /// </summary>
        private string thumbnailBaseUrl = string.Empty;
        private Coroutine countDownCoroutine;

        /// <summary>
        /// Game ids parsed from the first room of each session; -1 means no game for that tab.
        /// </summary>
        private int targetOnGoingGameId = -1;
        private int targetPreviousGameId = -1;
        private string targetGameId = string.Empty;

        /// <summary>
        /// Created once in Start and yielded on every countdown tick.
        /// </summary>
        private WaitForSeconds waitOneSec;
        /// <summary>
        /// Seconds until the ongoing session ends, loaded from gameManager.RemainingSecondsEnd and
        /// lowered by one per tick; the timer callback also reads it to turn the text red.
        /// </summary>
        private long remainingSec = -1;
        /// <summary>
        /// Passed to the thumbnail file name helpers, so a change of locale gives different file
        /// names.
        /// </summary>
        private int localeId;
        /// <summary>
        /// Counts whole bundles in the progress fraction computed by ShowDownloading.
        /// </summary>
        private int totalBundleDownloaded;


        private bool isPlayable = false;
        private bool isDownloading = false;

        /// <summary>
        /// Game entry handed to the lobby login by BtnJoinClicked; ShowDownloading also reads its
        /// bundle count.
        /// </summary>
        private GameData currentActiveGameData;
        private GameData onGoingGameData;
        private GameData previousGameData;

        /// <summary>
        /// Toggle states for the three overlays; each open click flips its flag, and each close
        /// handler flips it back.
        /// </summary>
        private bool isInstructionClick = false;
        private bool isInfoClick = false;
        private bool isHistoryClick = false;
        private bool isHistoryCoolDown = false;

        /// <summary>
        /// Ticks counted since the last periodic current-session request in the countdown.
        /// </summary>
        private int timeRefresh;
        /// <summary>
        /// Set when the countdown disables Join in the last minute, so that a session result
        /// arriving then does not enable it again; cleared by ResetCurrentSessionView and by the
        /// game-list event when the game is available.
        /// </summary>
        private bool isTimeRefreshBlock = false;

        private RectTransform _currentPlayerListParent;

        private AppLobbyController lobbyController;
        /// <summary>
        /// True while getSessionCoolDownTimer runs after ShowPopup requested the current session.
        /// </summary>
        private bool isCurrentSessionCoolDown = false;
        /// <summary>
        /// Becomes true once the full game list holds an entry whose gameModeIndex is 9; ShowPopup
        /// only requests the current session when this is set.
        /// </summary>
        private bool isGameAvailable = false;
        private bool isSessionEndRefresh = false;
        private bool isRoutineRefresh = false;

        private void Awake()
        {
            
        }

        /// <summary>
        /// Listeners are added here and removed in OnDisable with the same method groups, so
        /// disabling and re-enabling the popup does not stack handlers.
        /// </summary>
        protected override void OnEnable()
        {
            if (btnInfo != null)
            {
                btnInfo.onClick.AddListener(BtnInfoClicked);
            }

            if (btnInfoClosed != null)
            {
                btnInfoClosed.onClick.AddListener(ClosedInfo);
            }

            if (btnInstruction != null)
            {
                btnInstruction.onClick.AddListener(BtnInstructionClicked);
            }

            if (btnInstructionClosed != null)
            {
                btnInstructionClosed.onClick.AddListener(ClosedInstruction);
            }

            if (btnHistory != null)
            {
                btnHistory.onClick.AddListener(BtnHistoryOnClick);
            }

            if (btnHistoryClosed != null)
            {
                btnHistoryClosed.onClick.AddListener(ClosedHistory);
            }

            if (btnPreviousSession != null)
            {
                btnPreviousSession.onClick.AddListener(BtnPreviousSessionOnClick);
            }

            if (btnOnGoingSession != null)
            {
                btnOnGoingSession.onClick.AddListener(BtnOnGoingSessionOnClick);
            }

            if (btnJoin != null)
            {
                btnJoin.onClick.AddListener(BtnJoinClicked);
            }

            // Base enable runs after this class's buttons are wired.
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            if (btnInfo != null)
            {
                btnInfo.onClick.RemoveListener(BtnInfoClicked);
            }

            if (btnInfoClosed != null)
            {
                btnInfoClosed.onClick.RemoveListener(ClosedInfo);
            }

            if (btnInstruction != null)
            {
                btnInstruction.onClick.RemoveListener(BtnInstructionClicked);
            }

            if (btnInstructionClosed != null)
            {
                btnInstructionClosed.onClick.RemoveListener(ClosedInstruction);
            }

            if (btnHistory != null)
            {
                btnHistory.onClick.RemoveListener(BtnHistoryOnClick);
            }

            if (btnHistoryClosed != null)
            {
                btnHistoryClosed.onClick.RemoveListener(ClosedHistory);
            }

            if (btnPreviousSession != null)
            {
                btnPreviousSession.onClick.RemoveListener(BtnPreviousSessionOnClick);
            }

            if (btnOnGoingSession != null)
            {
                btnOnGoingSession.onClick.RemoveListener(BtnOnGoingSessionOnClick);
            }

            if (btnJoin != null)
            {
                btnJoin.onClick.RemoveListener(BtnJoinClicked);
            }

            base.OnDisable();
        }

        /// <summary>
        /// Removes the handlers registered in OnReceiveGameListEvent and Start; gameManager itself
        /// is dereferenced without a null check, so it must still be assigned here.
        /// </summary>
        protected override void OnDestroy()
        {
            if (gameManager.mStarRankEventDispatcherHandler != null)
            {
                gameManager.mStarRankEventDispatcherHandler.RemoveEventListener(StarRankGameManager.StarRankEventType.receivedPreviousSession, OnReceivePreviousSessionData);
            }

            if (gameManager.mStarRankEventDispatcherHandler != null)
            {
                gameManager.mStarRankEventDispatcherHandler.RemoveEventListener(StarRankGameManager.StarRankEventType.receivedCurrentSession, OnReceiveOnGoingSessionData);
            }

            if (gameManager.mStarRankEventDispatcherHandler != null)
            {
                gameManager.mStarRankEventDispatcherHandler.RemoveEventListener(StarRankGameManager.StarRankEventType.receivedLeaderboard, OnReceiveCurrentLeaderboard);
            }

            if (gameManager.mStarRankEventDispatcherHandler != null)
            {
                gameManager.mStarRankEventDispatcherHandler.RemoveEventListener(StarRankGameManager.StarRankEventType.receivedPreviousLeaderboard, OnReceivePreviousLeaderboard);
            }

            if (gameManager.mStarRankEventDispatcherHandler != null)
            {
                gameManager.mStarRankEventDispatcherHandler.RemoveEventListener(StarRankGameManager.StarRankEventType.tournamentHistoryResult, OnReceivePlayerHistoryData);
            }

            if (gameManager.mStarRankEventDispatcherHandler != null)
            {
                gameManager.mStarRankEventDispatcherHandler.RemoveEventListener(StarRankGameManager.StarRankEventType.receiveBonus, OnReceiveBonusData);
            }

            if (ValbeTiaGameManager.mLobbyEventDispatcherHandler != null)
            {
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RemoveEventListener(LobbyEventType.gamelistReady, OnReceiveGameListEvent);
            }

            base.OnDestroy();
        }

        protected override void Start()
        {
            // Puts placeholders, glows and cached ids into their empty state before any data
            // arrives.
            Reset();

            waitOneSec = new WaitForSeconds(1f);
            
            lobbyController = FindObjectOfType<AppLobbyController>();
            lobbyAudioController = FindObjectOfType<NewAppLobbySoundController>();
            // Needs an AudioSource on the same object; its clip becomes the custom background
            // music for the popup.
            acBgm = GetComponent<AudioSource>().clip;


            // The show button is made visible only when a ranking domain URL is configured.
            if (ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankDomainUrl != null)
            {
                btnShowPopup.gameObject.SetActive(true);
            }

            if (btnShowPopup != null)
            {
                btnShowPopup.onClick.AddListener(ShowPopup);
            }

            if (btnClosePopup != null)
            {
                btnClosePopup.onClick.AddListener(HidePopup);
            }

            // All further setup waits for the game list, because availability and titles are
            // looked up in FullGameList.
            ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent(LobbyEventType.gamelistReady, OnReceiveGameListEvent);
        }

        protected void Update()
        {
            
        }

        /// <summary>
        /// Switches the lobby music to this popup's clip and always opens on the ongoing tab. The
        /// current session is requested only when the game is available and no cooldown is running.
        /// </summary>
        public override void ShowPopup()
        {
            base.ShowPopup();
            lobbyAudioController.PlayCustomBgm(true, acBgm);

            if (!isCurrentSessionCoolDown && isGameAvailable)
            {
                isCurrentSessionCoolDown = true;
                gameManager.ConnectCurrentSession();

                if (coGetSessionCoolDown != null)
                {
                    StopCoroutine(coGetSessionCoolDown);
                }
                // CoolDownHistory serves here as a plain delayed callback that clears the flag
                // after getSessionCoolDownTimer seconds; any older cooldown is stopped first so
                // only one runs.
                coGetSessionCoolDown = StartCoroutine(CoolDownHistory(getSessionCoolDownTimer, () =>
                {
                    isCurrentSessionCoolDown = false;
                }));
            }

            ActiveOnGoingSessionView(true);
        }

        public override void HidePopup()
        {
            base.HidePopup();
            // Passing false returns the lobby to its normal music.
            lobbyAudioController.PlayCustomBgm(false, acBgm);
        }

        /// <summary>
        /// Thumbnails with a known game id are forced to refetch, since their file names depend on
        /// the locale.
        /// </summary>
        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            // Stores the new locale before SetupThumbnail builds file names from it.
            localeId = ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleId;
            if (!string.IsNullOrEmpty(thumbnailBaseUrl))
            {
                // The force flag bypasses the unchanged-id check, so both tabs reload even for the
                // same game.
                if (targetOnGoingGameId != -1)
                {
                    SetupThumbnail(true, true);
                }
                if (targetPreviousGameId != -1)
                {
                    SetupThumbnail(true, false);
                }
            }
        }


        #region Callback to broadcast
        /// <summary>
        /// Reads the thumbnail base URL; both session handlers call it first, so download URIs are
        /// never built from an empty base.
        /// </summary>
        public void Init()
        {
            thumbnailBaseUrl = ValbeTiaGameManager.mLobbyServiceManagerHandler.GetUrlWithServiceType(LobbyServiceAPI.grabThumbnail);
        }
        #endregion

        #region Event received
        private void OnReceiveGameListEvent()
        {
            // Without a configured ranking domain nothing is initialised or subscribed, and the
            // popup stays without data.
            if ((ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.starRankDomainUrl != null))
            {
                // Stops at the first game list entry with gameModeIndex 9.
                foreach (var itemGameData in Singleton<ValbeTiaGameManager>.Instance.FullGameList)
                {
                    if (itemGameData.gameModeIndex == 9)
                    {
                        isGameAvailable = true;
                        break;
                    }
                }

                // The game manager is initialised before the previous-session and reward requests
                // and before its dispatcher is used for the subscriptions below.
                gameManager.Init(connectionHandler, ScheduleId);
                gameManager.ConnectPreviousSession();
                gameManager.ConnectReward();

                gameManager.mStarRankEventDispatcherHandler.RegisterEvent(StarRankGameManager.StarRankEventType.receivedPreviousSession, OnReceivePreviousSessionData);
                gameManager.mStarRankEventDispatcherHandler.RegisterEvent(StarRankGameManager.StarRankEventType.receivedPreviousLeaderboard, OnReceivePreviousLeaderboard);
                gameManager.mStarRankEventDispatcherHandler.RegisterEvent(StarRankGameManager.StarRankEventType.tournamentHistoryResult, OnReceivePlayerHistoryData);
                gameManager.mStarRankEventDispatcherHandler.RegisterEvent(StarRankGameManager.StarRankEventType.receiveBonus, OnReceiveBonusData);
                gameManager.mStarRankEventDispatcherHandler.RegisterEvent(StarRankGameManager.StarRankEventType.receivedCurrentSession, OnReceiveOnGoingSessionData);
                gameManager.mStarRankEventDispatcherHandler.RegisterEvent(StarRankGameManager.StarRankEventType.receivedLeaderboard, OnReceiveCurrentLeaderboard);


                // A blocked Join from an earlier session is released once the game is known to
                // exist.
                if (isGameAvailable)
                {
                    isTimeRefreshBlock = false;
                }
            }
        }

        /// <summary>
        /// Reward items are filled one per bonus entry. Items beyond the bonus collection's count
        /// are left unfilled. Each range array is read as [min, max],
        /// formatted with thousands separators: 1500000 becomes "1,500,000".
        /// </summary>
        private void OnReceiveBonusData()
        {
            if (gameManager.HasBonuData() && gameManager.bonusDataCollection != null && gameManager.bonusDataCollection.Count > 0)
            {
                int arrLenght = gameManager.bonusDataCollection.Count;

                for (int i = 0; i < arrPayInfos.Length && i < arrLenght; i++)
                {
                    // Each item is initialised again before it receives its bonus entry, so
                    // repeated bonus results redraw items rather than adding to them.
                    arrPayInfos[i].Init();
                    arrPayInfos[i].UpdateBallStatus(gameManager.bonusDataCollection[i]);
                }

                if (gameManager.HasBonuRange())
                {
                    if (txtAmountLuxury != null && gameManager.payLuxury != null)
                    {
                        // Index 0 is read as the minimum and index 1 as the maximum; a value of 0
                        // prints as "0" because the last placeholder in the format is a 0.
                        string luxuryMinVal = gameManager.payLuxury[0].ToString("###,###,##0");
                        string luxuryMaxVal = gameManager.payLuxury[1].ToString("###,###,##0");

                        txtAmountLuxury.text = luxuryMinVal + " - " + luxuryMaxVal;
                    }

                    if (txtAmountSupreme != null &&  gameManager.paySupreme != null)
                    {
                        string supMinVal = gameManager.paySupreme[0].ToString("###,###,##0");
                        string supMaxVal = gameManager.paySupreme[1].ToString("###,###,##0");

                        txtAmountSupreme.text = supMinVal + " - " + supMaxVal;
                    }

                    if (txtAmountCommon != null && gameManager.payCommon != null)
                    {
                        string commonMinVal = gameManager.payCommon[0].ToString("###,###,##0");
                        string commonMaxVal = gameManager.payCommon[1].ToString("###,###,##0");

                        txtAmountCommon.text = commonMinVal + " - " + commonMaxVal;
                    }
                }
            }
        }

        private void OnReceivePreviousSessionData()
        {
            Init();
            receivePreviousSession = true;

            // With no previous session, the dashes and the empty-session text are shown instead.
            if (!gameManager.hasPreviousSession())
            {
                ResetPreviousSessionView();
            }
            else
            {
                if (gameManager.previousSessionData != null)
                {
                    // A session with no rooms shows the empty panel and leaves the cached previous
                    // session unchanged.
                    if (gameManager.previousSessionData.StarRankingRoomInfo.Length > 0)
                    {
                        cgPreviousEmpty.EnableCanvasGroup(false);
                        txtPreviousEmptySession.canvasRenderer.SetAlpha(0);

                        previousSession = gameManager.previousSessionData;
                        txtPreviousPlayerCount.text = gameManager.PreviousTotalPlayers;
                        // The game id is a string parsed with int.Parse, which throws on text that
                        // is not a whole number.
                        targetPreviousGameId = int.Parse(previousSession.StarRankingRoomInfo[0].GetGameId());

                        // String target on UI
                        txtPreviousDateTime.text = gameManager.EndDatePreviousSession;
                        // The loop does not break, so if several list entries share the id, the
                        // last one sets the title.
                        foreach (var itemGameData in Singleton<ValbeTiaGameManager>.Instance.FullGameList)
                        {
                            if (itemGameData.gameId == previousSession.StarRankingRoomInfo[0].GetGameId() && itemGameData != null)
                            {
                                previousGameData = itemGameData;
                                txtPrevGameTitle.text = itemGameData.TitleLocalized;
                            }
                        }

                        // Defaults request the previous-tab thumbnail, fetched only if its id
                        // changed.
                        SetupThumbnail();
                    }
                    else
                    {
                        cgPreviousEmpty.EnableCanvasGroup(true);
                        txtPreviousEmptySession.canvasRenderer.SetAlpha(1);
                    }
                }
            }
        }

        private void OnReceiveOnGoingSessionData()
        {
            Init();
            receiveCurrentSession = true;

            // Nothing is updated when there is no session or it holds no rooms; the countdown
            // keeps its last state.
            if (gameManager.currentActiveSessionData != null && gameManager.currentActiveSessionData.StarRankingRoomInfo.Length > 0)
            {
                foreach (var itemGameData in Singleton<ValbeTiaGameManager>.Instance.FullGameList)
                {
                    // The title match uses gameManager.currentActiveRoomData, while the target id
                    // below comes from the first room of the session data.
                    if (itemGameData.gameId == gameManager.currentActiveRoomData.GetGameId() && itemGameData != null)
                    {
                        onGoingGameData = itemGameData;
                        txtCurrentGameTitle.text = itemGameData.TitleLocalized;

                        // Join becomes clickable only if the countdown has not locked it in the
                        // final minute.
                        if (!isTimeRefreshBlock)
                        {
                            btnJoin.interactable = true;
                        }                        
                    }
                }

                currentActiveSession = gameManager.currentActiveSessionData;
                txtOnGoingPlayerCount[0].text = gameManager.CurrentTotalPlayers;
                txtOnGoingPlayerCount[1].text = gameManager.CurrentTotalPlayers;
                targetOnGoingGameId = int.Parse(currentActiveSession.StarRankingRoomInfo[0].GetGameId());         

                // Requests the ongoing-tab thumbnail; it is fetched only when the game id differs
                // from the last one requested.
                SetupThumbnail(false, true);
                remainingSec = gameManager.RemainingSecondsEnd;

                // Any running countdown is stopped before a new one starts from the fresh
                // remaining seconds, so only one ever ticks.
                if (countDownCoroutine != null)
                {
                    StopCoroutine(countDownCoroutine);
                }

                countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine((string output) => {
                    txtOnGoingDateTime[0].canvasRenderer.SetAlpha(1);
                    txtOnGoingDateTime[0].text = string.Format("{0}", output);
                    // Both timer texts turn red once 10 seconds or fewer remain, for example at
                    // 00:00:09.
                    txtOnGoingDateTime[0].color = remainingSec <= 10 ? Color.red : Color.white;

                    txtOnGoingDateTime[1].canvasRenderer.SetAlpha(1);
                    txtOnGoingDateTime[1].text = string.Format("{0}", output);
                    txtOnGoingDateTime[1].color = remainingSec <= 10 ? Color.red : Color.white;
                }));
            }
        }

        private void OnReceivePreviousLeaderboard()
        {
            // Clears the old rows first, using the previous list's length, before the cached list
            // is replaced.
            HidePreviousView();

            // Row count comes from the resolved leaderboard, while row data comes from
            // previousLeaderboardDataList, so both must have the same length.
            int lobArrLen = gameManager.resolvedPreviousLeaderboardData.playerDataArr.Length;
            // This array only tests the count for zero and is replaced by the manager's list at
            // 636.
            previousPlayerDataList = new StarRankingPlayerData[lobArrLen];

            if (previousPlayerDataList.Length > 0)
            {
                receivePreviousLeaderboard = true;
                previousPlayerDataList = gameManager.previousLeaderboardDataList;
                // The array is newly allocated, so every slot starts null and each rank takes the
                // first branch below.
                arrPreviousPlayerInfo = new StarRankingLeaderboardPlayerInfoController[lobArrLen];

                for (int i = 0; i < previousPlayerDataList.Length; i++)
                {
                    if (arrPreviousPlayerInfo[i] == null)
                    {
                        // Ranks 1 to 3 reuse the fixed podium controllers, and every later rank
                        // gets a fresh clone.
                        if (i < 3)
                        {
                            if (i == 0)
                            {
                                previousPlayerChampion.Initialize();
                                previousPlayerChampion.UpdateData(previousPlayerDataList[i]);
                                arrPreviousPlayerInfo[i] = previousPlayerChampion;
                            }
                            else if (i == 1)
                            {
                                previousPlayerSecond.Initialize();
                                previousPlayerSecond.UpdateData(previousPlayerDataList[i]);
                                arrPreviousPlayerInfo[i] = previousPlayerSecond;
                            }
                            else
                            {
                                previousPlayerThird.Initialize();
                                previousPlayerThird.UpdateData(previousPlayerDataList[i]);
                                arrPreviousPlayerInfo[i] = previousPlayerThird;
                            }
                        }
                        else
                        {
                            StarRankingLeaderboardPlayerInfoController _obj = Instantiate(refLeaderboardPlayerItemOnGoing, objRefParentPrevious, false);
                            _obj.gameObject.SetActive(true);
                            _obj.Initialize();
                            _obj.UpdateData(previousPlayerDataList[i]);
                            _obj.Show();

                            arrPreviousPlayerInfo[i] = _obj;
                        }
                    }
                }

                // Scrolling is enabled only when there are more than 11 rows: 11 rows stay fixed,
                // 12 scroll.
                previousPlayerListScrollRect.vertical = arrPreviousPlayerInfo != null && arrPreviousPlayerInfo.Length > 11;

            }
        }

        private void OnReceiveCurrentLeaderboard()
        {
            // Hides and drops the previous rows before the row count changes.
            HideOnGoingView();

            int lobArrLen = gameManager.resolvedCurrentLeaderboardData.playerDataArr.Length;
            // Set even when the leaderboard is empty, unlike the previous-leaderboard handler.
            receiveCurrentLeaderboard = true;
            onGoingPlayerDataList = new StarRankingPlayerData[lobArrLen];

            if (onGoingPlayerDataList.Length > 0)
            {
                onGoingPlayerDataList = gameManager.currentLeaderboardDataList;
                // Newly allocated, so all slots start null and each row is built as in the
                // previous-leaderboard handler.
                arrOnGoingPlayerInfo = new StarRankingLeaderboardPlayerInfoController[lobArrLen];

                for (int i = 0; i < onGoingPlayerDataList.Length; i++)
                {
                    if (arrOnGoingPlayerInfo[i] == null)
                    {
                        if (i < 3)
                        {
                            if (i == 0)
                            {
                                onGoingPlayerChampion.Initialize();
                                onGoingPlayerChampion.UpdateData(onGoingPlayerDataList[i]);
                                arrOnGoingPlayerInfo[i] = onGoingPlayerChampion;
                            }
                            else if (i == 1)
                            {
                                onGoingPlayerSecond.Initialize();
                                onGoingPlayerSecond.UpdateData(onGoingPlayerDataList[i]);
                                arrOnGoingPlayerInfo[i] = onGoingPlayerSecond;
                            }
                            else
                            {
                                onGoingPlayerThird.Initialize();
                                onGoingPlayerThird.UpdateData(onGoingPlayerDataList[i]);
                                arrOnGoingPlayerInfo[i] = onGoingPlayerThird;
                            }
                        }
                        else
                        {
                            StarRankingLeaderboardPlayerInfoController _obj = Instantiate(refLeaderboardPlayerItemOnGoing, objRefParentOnGoing, false);
                            _obj.gameObject.SetActive(true);
                            _obj.Initialize();
                            _obj.UpdateData(onGoingPlayerDataList[i]);
                            _obj.Show();

                            arrOnGoingPlayerInfo[i] = _obj;
                        }
                    }
                    else
                    {
                        if (i < 3)
                        {
                            if (i == 0)
                            {
                                onGoingPlayerChampion.Initialize();
                                onGoingPlayerChampion.UpdateData(onGoingPlayerDataList[i]);
                                arrOnGoingPlayerInfo[i] = onGoingPlayerChampion;
                            }
                            else if (i == 1)
                            {
                                onGoingPlayerSecond.Initialize();
                                onGoingPlayerSecond.UpdateData(onGoingPlayerDataList[i]);
                                arrOnGoingPlayerInfo[i] = onGoingPlayerSecond;
                            }
                            else
                            {
                                onGoingPlayerThird.Initialize();
                                onGoingPlayerThird.UpdateData(onGoingPlayerDataList[i]);
                                arrOnGoingPlayerInfo[i] = onGoingPlayerThird;
                            }
                        }
                        else
                        {
                            arrOnGoingPlayerInfo[i].gameObject.SetActive(true);
                            arrOnGoingPlayerInfo[i].Initialize();
                            arrOnGoingPlayerInfo[i].UpdateData(onGoingPlayerDataList[i]);
                            arrOnGoingPlayerInfo[i].Show();
                        }
                    }
                }

                currentPlayerListScrollRect.vertical = arrOnGoingPlayerInfo != null && arrOnGoingPlayerInfo.Length > 11;
                // Redraws the tab, which also applies the alternating row backgrounds and wires
                // the scroll glow.
                InitOnGoingView();
            }
        }

        private void OnReceivePlayerHistoryData()
        {
            // Destroys the old history rows and clears the cached data before the new result is
            // read.
            HideHistoryView();

            int lobArrLen = gameManager.resolvedHistoryData.historyDataArr.Length;
            historyDataArr = new StarRankingPlayerHistoryData[lobArrLen];

            if (historyDataArr.Length > 0)
            {
                cgEmptyHistory.EnableCanvasGroup(false);
                arrHistoryInfo = new StarRankingPlayerHistoryItem[lobArrLen];

                // Every entry is copied and given a new clone of the history template, since
                // HideHistoryView destroyed the old ones.
                for (int i = 0; i < lobArrLen; i++)
                {
                    historyDataArr[i] = gameManager.resolvedHistoryData.historyDataArr[i];

                    if (arrHistoryInfo[i] == null)
                    {
                        StarRankingPlayerHistoryItem obj = Instantiate(refHistoryItem, objRefParentHistory, false);
                        obj.gameObject.SetActive(true);
                        obj.Init();
                        arrHistoryInfo[i] = obj;
                    }
                }

                // History scrolls only when there are more than 6 entries.
                historyScrollRect.vertical = arrHistoryInfo != null && arrHistoryInfo.Length > 6;
            }
            // Called even when the history is empty, so the scroll position and glow are reset.
            InitHistoryView();
        }

        #endregion


        #region ScrollRect handler

        private void OnScrollRectValueCurrentLeaderboardChanged(Vector2 _pos)
        {
            // More children than fit shows the bottom glow at full strength; the next block may
            // then lower it.
            if (currentPlayerListScrollRect.content.childCount > 11)
            {
                crCurrentBottomGlow.SetAlpha(1f);
            }

            if (currentPlayerListScrollRect.vertical)
            {
                // A normalized position of 0 is the bottom, so the glow fades out over the last
                // fifth of the list: at 0.1 the alpha is 0.5, at 0 it is 0, and from 0.2 up it is
                // 1.
                crCurrentBottomGlow.SetAlpha(currentPlayerListScrollRect.verticalNormalizedPosition < 0.2f ? currentPlayerListScrollRect.verticalNormalizedPosition / 0.2f : 1f);
            }
        }

        private void OnScrollRectValuePreviousLeaderboardChanged(Vector2 _pos)
        {
            if (previousPlayerListScrollRect.content.childCount > 11)
            {
                crPreviousBottomGlow.SetAlpha(1f);
            }

            if (previousPlayerListScrollRect.vertical)
            {
                // Same fade as the current leaderboard: alpha is position divided by 0.2 below
                // 0.2, otherwise 1.
                crPreviousBottomGlow.SetAlpha(previousPlayerListScrollRect.verticalNormalizedPosition < 0.2f ? previousPlayerListScrollRect.verticalNormalizedPosition / 0.2f : 1f);
            }
        }

        private void OnScrollRectValueHistoryChanged(Vector2 _pos)
        {
            if (historyScrollRect.content.childCount > 6)
            {
                crHistoryBottomGlow.SetAlpha(1f);
            }

            if (historyScrollRect.vertical)
            {
                // Same bottom fade for the history list, with a six-row threshold above.
                crHistoryBottomGlow.SetAlpha(historyScrollRect.verticalNormalizedPosition < 0.2f ? historyScrollRect.verticalNormalizedPosition / 0.2f : 1f);
            }
        }

        #endregion

        #region OnClick Handle

        private void BtnInfoClicked()
        {
            isInfoClick = !isInfoClick;
            cgPayoutInfo.EnableCanvasGroup(isInfoClick);
            // While open, the panel ignores the alpha and interactivity of parent CanvasGroups, so
            // a dimmed parent cannot hide it.
            cgPayoutInfo.ignoreParentGroups = isInfoClick;
        }

        private void BtnInstructionClicked()
        {
            isInstructionClick = !isInstructionClick;
            cgInstruction.EnableCanvasGroup(isInstructionClick);
            cgInstruction.ignoreParentGroups = isInstructionClick;
        }

        private void BtnHistoryOnClick()
        {
            // The overlay opens showing the empty placeholder and no glow until data is drawn.
            isHistoryClick = !isHistoryClick;
            cgPersonalHistory.EnableCanvasGroup(isHistoryClick);
            cgPersonalHistory.ignoreParentGroups = isHistoryClick;
            cgEmptyHistory.EnableCanvasGroup(true);
            crHistoryBottomGlow.SetAlpha(0f);

            // Requests history at most once per historyCoolDownTimer; inside that window the
            // cached result is drawn again instead.
            if (!isHistoryCoolDown)
            {
                isHistoryCoolDown = true;
                gameManager.ConnectPlayerHistory();

                if (coHistoryCoolDown != null)
                {
                    StopCoroutine(coHistoryCoolDown);
                }
                coHistoryCoolDown = StartCoroutine(CoolDownHistory(historyCoolDownTimer, () => {
                    isHistoryCoolDown = false;
                }));
            }
            else
            {
                InitHistoryView();
            }
        }

        /// <summary>
        /// Waits cdTime seconds, then runs the callback; both cooldowns use it, and stopping the
        /// coroutine cancels the callback.
        /// </summary>
        private IEnumerator CoolDownHistory(float cdTime, Action doAction)
        {
            yield return new WaitForSeconds(cdTime);
            doAction();
        }

        private void ClosedInfo()
        {
            // Flips the toggle back so the next info click opens the panel again instead of
            // closing it.
            isInfoClick = !isInfoClick;
            cgPayoutInfo.EnableCanvasGroup(false);
        }

        private void ClosedInstruction()
        {
            isInstructionClick = !isInstructionClick;
            cgInstruction.EnableCanvasGroup(false);
        }

        private void ClosedHistory()
        {
            isHistoryClick = !isHistoryClick;
            cgPersonalHistory.EnableCanvasGroup(false);
        }

        private void BtnPreviousSessionOnClick()
        {
            ActivePreviousSessionView(true);
        }

        private void BtnOnGoingSessionOnClick()
        {
            ActiveOnGoingSessionView(true);
        }

        private void BtnJoinClicked()
        {
            // Looks up the ongoing game by its numeric id as a string; if nothing matches, the
            // game data from an earlier join is passed on unchanged.
            foreach (var itemGameData in Singleton<ValbeTiaGameManager>.Instance.FullGameList)
            {
                if (itemGameData.gameId == targetOnGoingGameId.ToString())
                {
                    currentActiveGameData = itemGameData;
                    break;
                }
            }

            if (lobbyController != null)
            {
                // Login starts only if an AppLobbyController was found in Start.
                lobbyController.TriggerDoGameLogin(currentActiveGameData);
            }
        }

        #endregion

        #region SessionView

        /// <summary>
        /// The two tabs are mutually exclusive: the shown tab's button is disabled, the other is
        /// enabled, and the hidden tab's base image is made fully transparent.
        /// </summary>
        private void ActivePreviousSessionView(bool isActive)
        {
            if (btnPreviousSession != null)
            {
                btnPreviousSession.interactable = !isActive;
            }

            if (btnOnGoingSession != null)
            {
                btnOnGoingSession.interactable = isActive;
            }

            cgOnGoing.EnableCanvasGroup(!isActive);
            imgBaseOnGoing.color = isActive ? new Color(0, 0, 0, 0) : Color.white;
            cgPrevious.EnableCanvasGroup(isActive);
            imgBasePrevious.color = isActive ? Color.white : new Color(0, 0, 0, 0);

            // Redraws the previous tab from cached data each time it is shown.
            InitPreviousView();
        }

        private void ActiveOnGoingSessionView(bool isActive)
        {
            if (btnPreviousSession != null)
            {
                btnPreviousSession.interactable = isActive;
            }

            if (btnOnGoingSession != null)
            {
                btnOnGoingSession.interactable = !isActive;
            }

            cgPrevious.EnableCanvasGroup(!isActive);
            imgBasePrevious.color = isActive ? new Color(0, 0, 0, 0) : Color.white;
            cgOnGoing.EnableCanvasGroup(isActive);
            imgBaseOnGoing.color = isActive ? Color.white : new Color(0, 0, 0, 0);

            // Redraws the ongoing tab each time it is shown; ShowPopup reaches here even before
            // any session data has arrived.
            InitOnGoingView();
        }

        #endregion

        #region InitView

        private void InitOnGoingView()
        {
            // Starts from the placeholder state (dashes, empty text, Join disabled), then fills in
            // only what the manager holds.
            cgOnGoing.transform.localPosition = Vector3.zero;

            cgCurrentEmpty.EnableCanvasGroup(true);
            txtCurrentEmptySession.canvasRenderer.SetAlpha(1);

            txtOnGoingPlayerCount[0].text = "-";
            txtOnGoingPlayerCount[1].text = "-";
            txtOnGoingDateTime[0].text = "-";
            txtOnGoingDateTime[1].text = "-";

            btnJoin.interactable = false;

            if (gameManager.hasCurrentSession())
            {
                txtCurrentEmptySession.canvasRenderer.SetAlpha(0);
                txtCurrentEmptyPlayer.canvasRenderer.SetAlpha(1);

                // Join is enabled only when the matched game entry has the same id as the
                // session's first room.
                btnJoin.interactable = onGoingGameData != null && onGoingGameData.gameId == currentActiveSession.StarRankingRoomInfo[0].GetGameId();
                txtOnGoingPlayerCount[0].text = gameManager.CurrentTotalPlayers;
                txtOnGoingPlayerCount[1].text = gameManager.CurrentTotalPlayers;

                // Reads currentActiveSession, which is set by the ongoing-session handler, so that
                // handler must have run when a session exists.
                targetOnGoingGameId = int.Parse(currentActiveSession.StarRankingRoomInfo[0].GetGameId());

                if (onGoingGameData != null)
                {
                    txtCurrentGameTitle.text = onGoingGameData.TitleLocalized;
                }
            }

            if (gameManager.resolvedCurrentLeaderboardData != null)
            {
                int lobArrLen = gameManager.resolvedCurrentLeaderboardData.playerDataArr.Length;

                // Uses the row count left by the current-leaderboard handler; the list must
                // already exist, so that handler must have run once.
                if (onGoingPlayerDataList.Length > 0)
                {
                    onGoingPlayerDataList = gameManager.currentLeaderboardDataList;

                    cgCurrentEmpty.EnableCanvasGroup(false);
                    txtCurrentEmptyPlayer.canvasRenderer.SetAlpha(0);

                    for (int i = 0; i < onGoingPlayerDataList.Length; i++)
                    {
                        arrOnGoingPlayerInfo[i].gameObject.SetActive(true);
                        // The second argument grows by 0.05 per row: row index 9 gets 0.45.
                        arrOnGoingPlayerInfo[i].UpdateData(onGoingPlayerDataList[i], i * 0.05f);
                        arrOnGoingPlayerInfo[i].Show();

                        // Even indices (0, 2, 4…) drop their base image, giving alternating row
                        // backgrounds.
                        if (i % 2 == 0)
                        {
                            arrOnGoingPlayerInfo[i].DisableBaseImage();
                        }
                    }

                    currentPlayerListScrollRect.vertical = arrOnGoingPlayerInfo != null && arrOnGoingPlayerInfo.Length > 11;                    
                    // Listeners are cleared before adding, so repeated redraws keep a single
                    // scroll handler.
                    currentPlayerListScrollRect.onValueChanged.RemoveAllListeners();
                    currentPlayerListScrollRect.onValueChanged.AddListener(OnScrollRectValueCurrentLeaderboardChanged);
                    currentPlayerListScrollRect.ScrollToTop();
                    // Called once by hand to set the glow for the freshly scrolled list, since the
                    // scroll event may not fire.
                    OnScrollRectValueCurrentLeaderboardChanged(Vector2.one);
                }
            }
        }

        private void InitPreviousView()
        {
            // Puts the dashes and empty text back before the cached session is drawn.
            ResetPreviousSessionView();

            if (gameManager.hasPreviousSession())
            {
                cgPreviousEmpty.EnableCanvasGroup(true);
                txtPreviousEmptySession.canvasRenderer.SetAlpha(0);
                txtPreviousEmptyPlayer.canvasRenderer.SetAlpha(1);
                txtPreviousPlayerCount.text = gameManager.PreviousTotalPlayers;
                // Reads previousSession, set by the previous-session handler, so that handler must
                // have run when a session exists.
                targetPreviousGameId = int.Parse(previousSession.StarRankingRoomInfo[0].GetGameId());

                // String target on UI
                txtPreviousDateTime.text = gameManager.EndDatePreviousSession;
            }

            cgPrevious.transform.localPosition = Vector3.zero;

            if (gameManager.resolvedPreviousLeaderboardData != null)
            {
                int lobArrLen = gameManager.resolvedPreviousLeaderboardData.playerDataArr.Length;
                // Temporary array used only to test the count for zero; it is replaced at 1078.
                previousPlayerDataList = new StarRankingPlayerData[lobArrLen];

                if (previousPlayerDataList.Length > 0)
                {
                    cgPreviousEmpty.EnableCanvasGroup(false);
                    txtPreviousEmptyPlayer.canvasRenderer.SetAlpha(0);

                    previousPlayerDataList = gameManager.previousLeaderboardDataList;

                    for (int i = 0; i < previousPlayerDataList.Length; i++)
                    {
                        // The controllers come from OnReceivePreviousLeaderboard, which must have
                        // built one per row.
                        arrPreviousPlayerInfo[i].gameObject.SetActive(true);
                        arrPreviousPlayerInfo[i].Initialize();
                        // Same per-row step of 0.05 as the ongoing list.
                        arrPreviousPlayerInfo[i].UpdateData(previousPlayerDataList[i], i * 0.05f);
                        arrPreviousPlayerInfo[i].Show();

                        if (i % 2 == 0)
                        {
                            arrPreviousPlayerInfo[i].DisableBaseImage();
                        }
                    }

                    if (previousGameData != null)
                    {
                        txtPrevGameTitle.text = previousGameData.TitleLocalized;
                    }

                    previousPlayerListScrollRect.vertical = arrPreviousPlayerInfo != null && arrPreviousPlayerInfo.Length > 11;
                    previousPlayerListScrollRect.onValueChanged.RemoveAllListeners();
                    previousPlayerListScrollRect.onValueChanged.AddListener(OnScrollRectValuePreviousLeaderboardChanged);
                    previousPlayerListScrollRect.ScrollToTop();
                    OnScrollRectValuePreviousLeaderboardChanged(Vector2.one);
                }
            }           
        }

        private void InitHistoryView()
        {
            // Nothing happens until a history result exists.
            if (gameManager.resolvedHistoryData != null)
            {
                int lobArrLen = gameManager.resolvedHistoryData.historyDataArr.Length;

                // Uses the cached array filled by OnReceivePlayerHistoryData; the controller array
                // built there supplies the row at each index.
                if (historyDataArr.Length > 0)
                {
                    cgEmptyHistory.EnableCanvasGroup(false);

                    historyDataArr = gameManager.resolvedHistoryData.historyDataArr;

                    for (int i = 0; i < historyDataArr.Length; i++)
                    {
                        arrHistoryInfo[i].gameObject.SetActive(true);
                        arrHistoryInfo[i].Init();
                        arrHistoryInfo[i].UpdateData(historyDataArr[i], i * 0.05f);
                        arrHistoryInfo[i].Show();

                        if (i % 2 == 0)
                        {
                            arrHistoryInfo[i].DisableBaseImage();
                        }
                    }

                    historyScrollRect.vertical = arrHistoryInfo != null && arrHistoryInfo.Length > 6;
                    historyScrollRect.onValueChanged.RemoveAllListeners();
                    historyScrollRect.onValueChanged.AddListener(OnScrollRectValueHistoryChanged);
                }

                // Scrolls to the top and sets the glow even when the list is empty.
                historyScrollRect.ScrollToTop();
                OnScrollRectValueHistoryChanged(Vector2.one);
            }
        }

        #endregion

        #region HideView
        private void HideOnGoingView()
        {
            // Each row is hidden, deactivated and its slot cleared, then clones past the first
            // three children are destroyed.
            if (onGoingPlayerDataList != null && onGoingPlayerDataList.Length > 0)
            {
                for (int i = 0; i < onGoingPlayerDataList.Length; i++)
                {
                    onGoingPlayerDataList[i] = null;
                    arrOnGoingPlayerInfo[i].Hide();
                    arrOnGoingPlayerInfo[i].gameObject.SetActive(false);
                    arrOnGoingPlayerInfo[i] = null;
                }

                // The loop reads childCount on each pass, and Destroy takes effect at the end of
                // the frame, so every child from index 3 is reached.
                for (int i = 3; i < objRefParentOnGoing.childCount; i++)
                {
                    Destroy(objRefParentOnGoing.GetChild(i).gameObject);
                }
            }
        }

        private void HideHistoryView()
        {
            if (arrHistoryInfo != null && arrHistoryInfo.Length > 0)
            {
                for (int i = 0; i < arrHistoryInfo.Length; i++)
                {
                    historyDataArr = null;
                    arrHistoryInfo[i].Hide();
                    arrHistoryInfo[i].gameObject.SetActive(false);
                    arrHistoryInfo[i] = null;
                }
            }

            // Unlike the leaderboards, every child of the history parent is destroyed, since all
            // history rows are clones.
            for (int i = 0; i < objRefParentHistory.childCount; i++)
            {
                Destroy(objRefParentHistory.GetChild(i).gameObject);
            }
        }

        private void HidePreviousView()
        {
            if (arrPreviousPlayerInfo != null && previousPlayerDataList.Length > 0)
            {
                for (int i = 0; i < previousPlayerDataList.Length; i++)
                {
                    previousPlayerDataList[i] = null;
                    arrPreviousPlayerInfo[i].Hide();
                    arrPreviousPlayerInfo[i].gameObject.SetActive(false);
                    arrPreviousPlayerInfo[i] = null;
                }
            }

            // Children from index 3 on are destroyed; the first three are kept.
            for (int i = 3; i < objRefParentPrevious.childCount; i++)
            {
                Destroy(objRefParentPrevious.GetChild(i).gameObject);
            }
        }

        #endregion

        #region Local forced handler

        /// <summary>
        /// Unity also calls a method with this signature in the editor when the component is reset.
        /// Here Start calls it so the empty-state texts and podiums start hidden and every cached
        /// id reads as none.
        /// </summary>
        private void Reset()
        {
            txtPreviousEmptySession.canvasRenderer.SetAlpha(0);
            txtPreviousEmptyPlayer.canvasRenderer.SetAlpha(0);
            txtCurrentEmptySession.canvasRenderer.SetAlpha(0);
            txtCurrentEmptyPlayer.canvasRenderer.SetAlpha(0);

            cgCurrentEmpty.EnableCanvasGroup(false);
            cgPreviousEmpty.EnableCanvasGroup(false);

            // The podium entries are hidden through their CanvasGroups, which each podium object
            // must therefore have.
            previousPlayerChampion.GetComponent<CanvasGroup>().EnableCanvasGroup(false);
            previousPlayerSecond.GetComponent<CanvasGroup>().EnableCanvasGroup(false);
            previousPlayerThird.GetComponent<CanvasGroup>().EnableCanvasGroup(false);
            onGoingPlayerChampion.GetComponent<CanvasGroup>().EnableCanvasGroup(false);
            onGoingPlayerSecond.GetComponent<CanvasGroup>().EnableCanvasGroup(false);
            onGoingPlayerThird.GetComponent<CanvasGroup>().EnableCanvasGroup(false);

            crHistoryBottomGlow.SetAlpha(0f);
            crCurrentBottomGlow.SetAlpha(0f);
            crPreviousBottomGlow.SetAlpha(0f);

            onGoingGameId = -1;
            targetGameId = string.Empty;
            previousGameId = -1;
            targetPreviousGameId = -1;
            targetOnGoingGameId = -1;
            receiveCurrentSession = false;
            receivePreviousSession = false;
            receiveCurrentLeaderboard = false;
            receivePreviousLeaderboard = false;
            isHistoryCoolDown = false;
        }

        /// <summary>
        /// Builds the local file path and the download URI for the game's thumbnail and loads from
        /// disk if the file exists, otherwise from the URL. The result goes to the ongoing or the
        /// previous tab's callback.
        /// </summary>
        private void SetupThumbnail(bool _localeChanged = false, bool isOngoing = false)
        {
            if (isOngoing)
            {
                // Skips the request when the same game was already requested, unless the locale
                // changed.
                if (onGoingGameId != targetOnGoingGameId || _localeChanged)
                {
                    onGoingGameId = targetOnGoingGameId;
                    string _id = onGoingGameId.ToString();

                    ThumbnailData thumbnailData = new ThumbnailData();
                    thumbnailData.fullPathFileName = GrabThumbnailService.GetThumbnailFullPathFileName(_id, false, localeId);
                    thumbnailData.thumbnailLocalUri = new Uri("file://" + thumbnailData.fullPathFileName);
                    thumbnailData.thumbnailDownloadUri = new Uri(thumbnailBaseUrl + GrabThumbnailService.GetThumbnailFileName(_id, false, localeId));
                    thumbnailData.isLocalExist = System.IO.File.Exists(thumbnailData.fullPathFileName);

                    // The service instance is not kept; its result arrives only through
                    // OnThumbnailReceived.
                    GrabThumbnailService _ = new GrabThumbnailService(_id, thumbnailData.isLocalExist ? thumbnailData.thumbnailLocalUri : thumbnailData.thumbnailDownloadUri, OnThumbnailReceived);
                }
            }
            else
            {
                if (previousGameId != targetPreviousGameId || _localeChanged)
                {
                    previousGameId = targetPreviousGameId;
                    string _id = previousGameId.ToString();

                    ThumbnailData thumbnailData = new ThumbnailData();
                    thumbnailData.fullPathFileName = GrabThumbnailService.GetThumbnailFullPathFileName(_id, false, localeId);
                    thumbnailData.thumbnailLocalUri = new Uri("file://" + thumbnailData.fullPathFileName);
                    thumbnailData.thumbnailDownloadUri = new Uri(thumbnailBaseUrl + GrabThumbnailService.GetThumbnailFileName(_id, false, localeId));
                    thumbnailData.isLocalExist = System.IO.File.Exists(thumbnailData.fullPathFileName);

                    // Same as the ongoing branch, but results go to the previous-session callback.
                    GrabThumbnailService _ = new GrabThumbnailService(_id, thumbnailData.isLocalExist ? thumbnailData.thumbnailLocalUri : thumbnailData.thumbnailDownloadUri, OnThumbnaiPreviousessionlReceived);
                }
            }
        }

        private void OnThumbnailReceived(string _id, Texture2D _texture)
        {
            if (imgGameOnGoingSession != null && _texture != null)
            {
                // The text title is a fallback that is hidden once a thumbnail texture arrives.
                txtCurrentGameTitle.canvasRenderer.SetAlpha(0);
                imgGameOnGoingSession.texture = _texture;
            }
        }

        private void OnThumbnaiPreviousessionlReceived(string _id, Texture2D _texture)
        {
            if (imgGamePreviousSession != null && _texture != null)
            {
                // The previous tab's title is hidden the same way once its thumbnail arrives.
                txtPrevGameTitle.canvasRenderer.SetAlpha(0);
                imgGamePreviousSession.texture = _texture;
            }
        }

        /// <summary>
        /// Returns the fraction still to download, over 100 points per bundle. Example: 4 bundles,
        /// 1 done and progress 50 gives 1 - (50 + 100) / 400 = 0.625.
        /// </summary>
        private float ShowDownloading(int _progress)
        {
            float maxValue = 100 * currentActiveGameData.platformBundles.Length;
            float newValue = totalBundleDownloaded * 100;
            return 1f - (_progress + newValue) / maxValue;
        }

        /// <summary>
        /// Ticks once per second while more than one second remains. Under 60 s it locks the join
        /// button; under 5 s it clears the ongoing view and asks for a new session, then exits.
        /// Example: 3725 s shows "01:02:05". The hours field holds the total hours, so a day or
        /// more is counted in it.
        /// </summary>
        IEnumerator RemainingTimeCountDownCoroutine(Action<string> _onUpdateTimer)
        {
            // The loop ends once one second or less remains; only the under-5-seconds branch below
            // triggers a new session request.
            while (remainingSec > 1)
            {
                TimeSpan t = TimeSpan.FromSeconds(remainingSec);
                string result = string.Empty;
                result = string.Format("{0}:{1}:{2}", Mathf.Max((int)t.TotalHours, 0).ToString("00"),
                    Mathf.Clamp(t.Minutes, 0, 60).ToString("00"), Mathf.Clamp(t.Seconds, 0, 60).ToString("00"));

                _onUpdateTimer(result);

                // In the last minute Join is turned off and the block flag stops session results
                // from turning it back on.
                if (remainingSec < 60 && btnJoin.interactable)
                {
                    isTimeRefreshBlock = true;
                    btnJoin.interactable = false;
                }

                // Below 5 seconds the refresh and countdown coroutines are stopped, the ongoing
                // view is reset and a new session is requested.
                if (remainingSec < 5)
                {
                    if (coRefreshCurrentLeaderboard != null)
                    {
                        StopCoroutine(coRefreshCurrentLeaderboard);
                    }

                    if (countDownCoroutine != null)
                    {
                        StopCoroutine(countDownCoroutine);
                    }

                    ResetCurrentSessionView();
                    gameManager.RefreshNewSession();

                    // Exits right after the reset, so the tick counter and periodic request below
                    // do not run again.
                    yield break;
                }

                yield return waitOneSec;
                // Seconds are counted down only after the wait, so the text shown during a tick is
                // the value before it.
                remainingSec--;
                timeRefresh++;

                // Every timeRefreshCurrentLeaderboard ticks the current session is requested
                // again, which also restarts this countdown from the new remaining time.
                if (timeRefresh == timeRefreshCurrentLeaderboard)
                {
                    timeRefresh = 0;
                    gameManager.ConnectCurrentSession();
                }
            }
        }

        /// <summary>
        /// Clears the previous tab's texts and target id and shows the empty-session panel; the
        /// cached leaderboard rows are left as they are.
        /// </summary>
        private void ResetPreviousSessionView()
        {
            txtPreviousPlayerCount.text = "-";
            targetPreviousGameId = -1;
            txtPreviousDateTime.text = "-";

            cgPreviousEmpty.EnableCanvasGroup(true);
            txtPreviousEmptySession.canvasRenderer.SetAlpha(1);
        }

        /// <summary>
        /// Releases the Join block, puts back the unknown thumbnail and clears the target id, so
        /// the next session always fetches its thumbnail again.
        /// </summary>
        private void ResetCurrentSessionView()
        {
            isTimeRefreshBlock = false;
            imgGameOnGoingSession.texture = spriteUnknown;

            txtOnGoingPlayerCount[0].text = "-";
            txtOnGoingPlayerCount[1].text = "-";
            targetOnGoingGameId = -1;

            txtOnGoingDateTime[0].text = "-";
            txtOnGoingDateTime[1].text = "-";
        }
        #endregion
    }
}
