/*
 * Shows one tournament room of the current session, chosen by pageType: ticket price, bet and spin
 * counts, prizes for the top three places, a countdown, a ranked player list, and join and
 * spectate buttons. Data arrives through dispatcher events registered in OnEnable. Session and
 * room data go through UpdateData, which picks the matching room and detects a new session, and
 * then through AssignData, which fills the panel and starts a countdown based on status.
 * Leaderboard data rebuilds the rank rows and restarts the end countdown through
 * AssignLeaderboardData. Opening the panel asks for fresh data and clears hasRefreshDataReturn,
 * and showing the view waits in a coroutine until one of the three data handlers sets that flag
 * again.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;
using TMPro;
using BriveMex;
using UnityEngine.Events;
using System;

namespace WelroRio {
    /// <summary>
    /// Every instance receives the same dispatcher events, and its pageType decides which room it
    /// takes. The leaderboard handler drops data whose active room is of another type.
    /// </summary>
    public class CurrentGameView : BaseTournamentViewPrototype {

        #region Attribute

        /// <summary>
        /// Matched against each room's mTournamentType in UpdateData and against the active room in
        /// the leaderboard handler. It also picks the scroll snap page (its value minus one) and
        /// the leaderboard navigator page.
        /// </summary>
        [Header("CurrentGameView Attributes")]
        [SerializeField]
        protected TournamentRoomType pageType = TournamentRoomType.NONE;

        #endregion

        #region Rank

        /// <summary>
        /// Template cloned under the scroll content whenever the leaderboard has more players than
        /// playerRankArray has rows.
        /// </summary>
        [SerializeField] CurrentGameViewPlayerRank currentGameViewPlayerRankRef;
        /// <summary>
        /// Rows are reused by index, so row i shows leaderboard player i. The list grows with new
        /// clones, and no row is ever removed.
        /// </summary>
        [SerializeField] List<CurrentGameViewPlayerRank> playerRankArray;
        [SerializeField] ScrollRect playerListScrollRect;
        /// <summary>
        /// Edge glows whose alpha OnScrollRectValueChanged sets from the list's vertical scroll
        /// position.
        /// </summary>
        [SerializeField] CanvasRenderer crTopGlow;
        [SerializeField] CanvasRenderer crBottomGlow;

        #endregion

        #region Game URL

        // Game Data
        string gameId = string.Empty;

        #endregion

        #region Time Countdown

        /// <summary>
        /// Active only while the room is ongoing and not full.
        /// </summary>
        [SerializeField] GameObject indicatorJoinNow;

        /// <summary>
        /// OnCustomShowView sets its page to pageType minus one, and Start turns off horizontal
        /// dragging, so pages change only from code.
        /// </summary>
        [SerializeField] HorizontalScrollSnap scrollSnap;

        #endregion

        #region CanvasRenderer Reference

        [Header("Canvas Renderer Reference")]
        [SerializeField] CanvasGroup cgStartTimer;

        #endregion

        #region Images

        [Header("Image Reference")]
        [SerializeField] RawImage imgGameThumbnail;
        /// <summary>
        /// fillAmount starts at 1 and falls toward 0 as the scene download runs. Its alpha hides it
        /// once the game is playable or when the room is neither upcoming nor ongoing.
        /// </summary>
        [SerializeField] Image imgDownloadProgressFiller;
        /// <summary>
        /// Lock overlay with alpha 1 while the room is upcoming and 0 once it is ongoing.
        /// </summary>
        [SerializeField] Image imgGameThumbnailLock;

        #endregion

        #region Text

        [Header("Text Reference")]
        [SerializeField] Text txtEndTimer;

        [SerializeField] Text txtStartTimerTitle;

        [SerializeField] Text txtStartTimer;

        [SerializeField] Text txtNumberOfSpin;

        [SerializeField] Text txtBetSize;

        [SerializeField] Text txtSpinBetSize;

        [SerializeField] Text txtParticipant;

        [SerializeField] Text txtTicketAmount;

        // Prize per place
        [SerializeField] Text txtPrizeAmountFirst;
        [SerializeField] Text txtPrizeAmountSecond;
        [SerializeField] Text txtPrizeAmountThird;

        #endregion

        #region Button

        [Header("Button Reference")]
        [SerializeField] Button btnJoin;
        [SerializeField] Button btnSpec;

        /// <summary>
        /// Each blocker is the button's child image named imgBlocker. Alpha 1 covers the button
        /// while it cannot be used, and alpha 0 uncovers it.
        /// </summary>
        private Image _btnJoinBlocker;
        private Image _btnSpecBlocker;

        #endregion

        #region Positive Variables

        TournamentSessionData _sessionData;

        /// <summary>
        /// The room of the current session whose type equals pageType. It stays null until the
        /// first match. UpdateData compares its SessionId and RoomId with each new room to detect a
        /// new session.
        /// </summary>
        private TournamentRoomData _tournamentData;
        /// <summary>
        /// Set by the leaderboard handler and set back to null when UpdateData sees a new session.
        /// </summary>
        private LeaderboardData _leaderboardData;
        /// <summary>
        /// Looked up by the room's GameId. It is cleared on a new session so that the next
        /// UpdateData fetches the new game.
        /// </summary>
        private GameData _gameData;
        /// <summary>
        /// These four localized strings are loaded by OnLocaleChanged and used as format strings,
        /// or as a prefix for the timers.
        /// </summary>
        private string strStartIn = string.Empty;
        private string strEndIn = string.Empty;
        private string strBetSize = string.Empty;
        private string strNumSpin = string.Empty;
        private RectTransform _playerListParent;

        /// <summary>
        /// A single instance reused by every tick of the countdown coroutine.
        /// </summary>
        private WaitForSeconds waitOneSec = new WaitForSeconds(1);
        /// <summary>
        /// Built in Awake and yielded by CoroutineWaitForData. It finishes once
        /// hasRefreshDataReturn is true.
        /// </summary>
        private WaitUntil waitForRefreshCondition;

        /// <summary>
        /// Starts true, so a show before any panel opening does not wait. OnOpeningPanel sets it
        /// false, and each data handler sets it true after assigning data.
        /// </summary>
        private bool hasRefreshDataReturn = true;

        bool _hasActiveSession;
        /// <summary>
        /// Set by UpdateData on a session or room change. It is consumed only while the view is
        /// active, so a change seen while inactive is acted on at a later update made while the
        /// view is active.
        /// </summary>
        bool _isNewSession;

        /// <summary>
        /// Locale id passed with every request-content registration. It is refreshed in
        /// OnLocaleChanged.
        /// </summary>
        private int localeId;

        #endregion

        #region Countdown

        /// <summary>
        /// Holds at most one running countdown. Each place that starts a countdown first stops this
        /// one, so only one coroutine decrements remainingSec.
        /// </summary>
        Coroutine countDownCoroutine;

        #endregion

        #region Game Download

        /// <summary>
        /// Seconds left, shared between the countdown coroutine, which decrements it each second,
        /// and the timer callbacks, which read it to colour the end timer.
        /// </summary>
        private long remainingSec = -1;

        /// <summary>
        /// Counts finished bundles for ShowDownloading, where each counts as 100 progress points.
        /// </summary>
        private int totalBundleDownloaded = 0;

        /// <summary>
        /// Both are set in CheckAvailability. isDownloading makes Update poll the download progress
        /// each frame.
        /// </summary>
        bool isPlayable;
        bool isDownloading;

        private bool hasListenDownloadEvent = false;

        /// <summary>
        /// False until Start, so the OnEnable that Unity calls before Start returns at once and no
        /// event is registered twice.
        /// </summary>
        private bool hasStarted = false;

        /// <summary>
        /// Optional Button on the thumbnail image. A tap plays the lock animation and sound while
        /// the room is upcoming.
        /// </summary>
        private Button btnThumbnail;

        #endregion

        #region Animation

        [Space(5), Header("Animation")]
        [SerializeField]
        Animation animLock;

        #endregion

        #region Audio

        [Space(5), Header("Audio")]
        [SerializeField]
        AudioSource audioSourceLocked;

        #endregion

        #region Unity Callback

        /// <summary>
        /// Starts both buttons disabled with their blockers fully visible, and hides every row,
        /// until AssignData or AssignLeaderboardData decides their state.
        /// </summary>
        protected override void Awake() {
            base.Awake();

            // Holds true only after a data handler has answered the last OnOpeningPanel request.
            this.waitForRefreshCondition = new WaitUntil(() => {
                bool b = true;
                return this.hasRefreshDataReturn == b;
            });

            if (btnJoin != null) {
                btnJoin.onClick.AddListener(OnJoinGame);
                btnJoin.interactable = false;
                // Each button needs a child named imgBlocker that has an Image. Otherwise Find
                // returns null and this line throws.
                this._btnJoinBlocker = btnJoin.transform.Find("imgBlocker").GetComponent<Image>();
                this._btnJoinBlocker.canvasRenderer.SetAlpha(1);
            }
            if (btnSpec != null) {
                btnSpec.onClick.AddListener(OnSpecGame);
                btnSpec.interactable = false;
                this._btnSpecBlocker = btnSpec.transform.Find("imgBlocker").GetComponent<Image>();
                this._btnSpecBlocker.canvasRenderer.SetAlpha(1);
            }

            // New rank rows are parented under the scroll content.
            this._playerListParent = playerListScrollRect.content.GetComponent<RectTransform>();

            for (int i = 0; i < playerRankArray.Count; i++) {
                playerRankArray[i].Initialize();
                playerRankArray[i].Hide();
            }

            // The thumbnail only reacts to taps if its object carries a Button.
            btnThumbnail = imgGameThumbnail.GetComponent<Button>();
            if (btnThumbnail != null) {
                btnThumbnail.onClick.AddListener(OnButtonThumbnailClicked);
            }

            indicatorJoinNow.SetActive(false);
            txtPrizeAmountFirst.text = "0";
            txtPrizeAmountSecond.text = "0";
            txtPrizeAmountThird.text = "0";

            // With no game data, the first successful UpdateData looks the game up.
            this._gameData = null;
        }

        protected override void Start() {
            base.Start();

            // Turns off horizontal dragging, so only ChangePage in OnCustomShowView moves between
            // room pages.
            scrollSnap._scroll_rect.horizontal = false;
            imgDownloadProgressFiller.fillAmount = 1;

            hasStarted = true;
            // Runs the first registration by hand, now that hasStarted lets OnEnable proceed.
            OnEnable();
        }

        /// <summary>
        /// Registers again on each enable what OnDisable removes. The first time runs from Start,
        /// once the tournament manager has made its dispatcher.
        /// </summary>
        private void OnEnable() {
            if (!hasStarted) return;

            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.localeChanged, OnLocaleChanged);

            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedCurrentSession, OnReceiveCurrentSessionData);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedCurrentSessionRoom, OnReceiveCurrentSessionRoomData);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedLeaderboard, OnReceiveCurrentLeaderboardData);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.newSession, OnNewSession);

            // Loads the localized strings at once, so AssignData has its format strings before the
            // first data event arrives.
            OnLocaleChanged();
        }

        protected override void Update() {
            base.Update();

            // Polls progress only while CheckAvailability last found a scene download running.
            if (isDownloading) {
                int progress = TournamentGameManager.mStreamedContentManager.GetDownloadProgress(RequestAssetType.scene);
                imgDownloadProgressFiller.fillAmount = ShowDownloading(progress);
            }
        }

        /// <summary>
        /// Removes the five dispatcher listeners that OnEnable adds. The three download listeners
        /// are removed only if they were added.
        /// </summary>
        protected override void OnDisable() {
            if (hasListenDownloadEvent) {
                TournamentGameManager.mStreamedContentManager.RemoveDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
                TournamentGameManager.mStreamedContentManager.RemoveDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
                TournamentGameManager.mStreamedContentManager.RemoveDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);
                hasListenDownloadEvent = false;
            }

            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.localeChanged, OnLocaleChanged);

            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedCurrentSession, OnReceiveCurrentSessionData);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedCurrentSessionRoom, OnReceiveCurrentSessionRoomData);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedLeaderboard, OnReceiveCurrentLeaderboardData);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.newSession, OnNewSession);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        #endregion

        #region On Event Dispatcher Callback

        private void OnReceiveCurrentSessionData() {
            // Download listeners are added on the first session data after each enable. OnDisable
            // removes them only if this flag is set, and clears it.
            if (!hasListenDownloadEvent) {
                hasListenDownloadEvent = true;
                TournamentGameManager.mStreamedContentManager.AddDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
                TournamentGameManager.mStreamedContentManager.AddDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
                TournamentGameManager.mStreamedContentManager.AddDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);
            }

            // Only the first session is read. Each early return skips setting
            // hasRefreshDataReturn, so a pending show keeps waiting for another handler.
            if (Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionData == null) return;
            if (Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionData.tournamentSessionArr == null) return;
            if (Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionData.tournamentSessionArr.Length == 0) return;
            if (Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionData.tournamentSessionArr[0].tournamentData == null) return;

            // The session's tournamentData is an array of rooms, and UpdateData picks the one
            // matching pageType.
            UpdateData(Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionData.tournamentSessionArr[0].tournamentData);
            AssignData();

            // Releases CoroutineWaitForData so a pending show can complete.
            hasRefreshDataReturn = true;
        }

        private void OnReceiveCurrentSessionRoomData() {
            if (Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionRoomData == null) return;
            if (Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionRoomData.tournamentRoomArr == null) return;

            // Same path as session data, but it reads the room array of the session-room response
            // directly.
            UpdateData(Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionRoomData.tournamentRoomArr);
            AssignData();

            hasRefreshDataReturn = true;
        }

        private void OnReceiveCurrentLeaderboardData() {
            if (Singleton<TournamentGameManager>.Instance.currentActiveRoomData == null) return;
            // Only the view whose pageType matches the manager's active room handles this
            // leaderboard.
            if (Singleton<TournamentGameManager>.Instance.currentActiveRoomData.mTournamentType != this.pageType) return;

            this._leaderboardData = Singleton<TournamentGameManager>.Instance.resolvedCurrentLeaderboardData;

            if (_tournamentData == null || _leaderboardData == null) return;
            // Shows joined players over capacity. For example, 7 players in a room allowing 20
            // gives "7/20".
            txtParticipant.text = _leaderboardData.playerDataArr.Length + "/" + _tournamentData.MaxPlayerAllowed;

            // Player i goes to row i. Rows past the existing count are cloned from the template,
            // initialized, filled and shown. The second argument to UpdateData grows by 0.05 per
            // row, for example 0.2 for the fifth row.
            for (int i = 0; i < _leaderboardData.playerDataArr.Length; i++) {
                if (i >= playerRankArray.Count) {
                    CurrentGameViewPlayerRank cgvpr = Instantiate<CurrentGameViewPlayerRank>(currentGameViewPlayerRankRef, _playerListParent, false);
                    cgvpr.Initialize();
                    cgvpr.Hide();
                    cgvpr.UpdateData(_leaderboardData.playerDataArr[i], i * 0.05f);
                    cgvpr.Show();

                    playerRankArray.Add(cgvpr);
                }
                else {
                    playerRankArray[i].UpdateData(_leaderboardData.playerDataArr[i], i * 0.05f);
                    playerRankArray[i].Show();
                    playerRankArray[i].EnableDivider(true);
                }
            }
            // Turns off the divider under the last filled row. For example, with 5 players, row 4
            // loses its divider.
            if (_leaderboardData.playerDataArr.Length > 0) playerRankArray[_leaderboardData.playerDataArr.Length - 1].EnableDivider(false);

            // The list scrolls vertically only with more than six rows. The count includes rows
            // that are currently hidden.
            playerListScrollRect.vertical = (playerRankArray != null && playerRankArray.Count > 6);

            // Switches the panel to the ongoing state using the leaderboard's own full flag,
            // counts and server time.
            AssignLeaderboardData();

            hasRefreshDataReturn = true;
        }

        private void OnNewSession() {

        }

        /// <summary>
        /// Reloads the localized strings and, once a room is known, redraws the texts that use
        /// them.
        /// </summary>
        private void OnLocaleChanged() {
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;

            this.strStartIn = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_currentStartIn");
            this.strEndIn = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_currentEndIn");
            this.strBetSize = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_betSize");
            this.strNumSpin = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_spinCount");

            if (this._tournamentData != null) {
                // Passing true forces a new thumbnail request, because request content is
                // registered with the locale id.
                SetupThumbnail(true);

                if (txtBetSize != null) {
                    // Both bet texts use the same format string, one with BetAllowed and one with
                    // BetSize.
                    txtBetSize.text = string.Format(this.strBetSize, _tournamentData.BetAllowed);
                }
                if (txtSpinBetSize != null) {
                    txtSpinBetSize.text = string.Format(this.strBetSize, _tournamentData.BetSize);
                }
                txtNumberOfSpin.text = string.Format(this.strNumSpin, _tournamentData.NumberOfSpins);
            }
        }
        #endregion

        #region Game Download Callback

        /// <summary>
        /// Returns the fraction of the whole download still to do, for a filler that empties as it
        /// goes. Each bundle counts 100 points. For example, with 2 bundles, 1 finished and the
        /// current one at 50, the result is 1 - (50 + 100) / 200 = 0.25.
        /// </summary>
        private float ShowDownloading(int _progress) {
            float totalProgress = _gameData.platformBundles.Length * 100;
            float currentProgress = totalBundleDownloaded * 100;

            return 1 - ((_progress + currentProgress) / totalProgress);
        }

        /// <summary>
        /// A non-null _gameData is only ever set in UpdateData after _tournamentData, so past the
        /// first check _tournamentData is set. Only upcoming and ongoing rooms check downloads.
        /// </summary>
        private void CheckAvailability() {
            if (_gameData == null) return;

            if (_tournamentData.mTournamentStatus == TournamentStatus.Upcoming || _tournamentData.mTournamentStatus == TournamentStatus.Ongoing) {
                // HTML5 games opened in the app need no scene download and count as playable.
                if (_gameData.type == GameData.Type.HTML5 && _gameData.webContentHandle == GameData.WebContentHandling.OpenInApp) {
                    isPlayable = true;
                }
                else {
                    isPlayable = !TournamentGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, _gameData.gameId);
                    isDownloading = TournamentGameManager.mStreamedContentManager.GetIsDownloading(RequestAssetType.scene, _gameData.gameId);
                }

                // When the scene is neither available nor loading, shows a full filler and asks
                // the manager to download it. Download events call this method again to update the
                // flags.
                if (!isPlayable && !isDownloading) {
                    imgDownloadProgressFiller.canvasRenderer.SetAlpha(1);
                    imgDownloadProgressFiller.fillAmount = 1;
                    TournamentGameManager.mStreamedContentManager.CreateDownloadSceneRequest(_gameData.gameId);
                }
                if (isPlayable) {
                    imgDownloadProgressFiller.canvasRenderer.SetAlpha(0);
                }
            }
            else {
                imgDownloadProgressFiller.canvasRenderer.SetAlpha(0);
            }
        }

        /// <summary>
        /// All three download events rerun CheckAvailability, which refreshes isPlayable,
        /// isDownloading and the filler from the manager's state.
        /// </summary>
        private void OnDownloadStart() {
            CheckAvailability();
        }

        private void OnDownloadAbort() {
            CheckAvailability();
        }

        private void OnDownloadComplete() {
            CheckAvailability();
        }

        #endregion

        #region Update Data

        /// <summary>
        /// Does nothing for a null or empty array, or when no room matches pageType. In those cases
        /// earlier state is kept.
        /// </summary>
        private void UpdateData(TournamentRoomData[] _roomData) {
            if (_roomData == null || _roomData.Length <= 0) return;

            //Check if have match room type view
            TournamentRoomData tRoom = _roomData.FirstOrDefault(x => x.mTournamentType == pageType);
            if (tRoom == null) {
                return;
            }

            // Detect if new session
            if (_tournamentData != null && (this._tournamentData.SessionId != tRoom.SessionId || this._tournamentData.RoomId != tRoom.RoomId)) {
                for (int i = 0; i < playerRankArray.Count; i++) {
                    playerRankArray[i].Hide();
                }

                this._leaderboardData = null;
                this._gameData = null;

                this._isNewSession = true;
            }

            _tournamentData = tRoom;

            // Looks up game data when there is none, or when the current one has id "-1", and
            // registers request content for it under the current locale.
            if (_gameData == null || _gameData.gameId == "-1") {
                this._gameData = Singleton<TournamentGameManager>.Instance.GetGameDataById(_tournamentData.GameId);
                TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(_gameData, localeId);
            }

            // Only the active view publishes its ongoing room and game as the manager's active
            // data and then asks for a leaderboard.
            if (IsActiveView && _isNewSession) {
                _isNewSession = false;

                if (_tournamentData != null && _tournamentData.mTournamentStatus == TournamentStatus.Ongoing) {
                    Singleton<TournamentGameManager>.Instance.currentActiveRoomData = _tournamentData;
                    Singleton<TournamentGameManager>.Instance.currentActiveGameData = _gameData;

                    Singleton<TournamentGameManager>.Instance.DoRefreshLeaderboardInfo();
                }
            }
        }

        /// <summary>
        /// Fills the panel from _tournamentData and restarts the countdown for its status. Statuses
        /// other than upcoming and ongoing leave buttons and timers as they were.
        /// </summary>
        private void AssignData() {
            if (_tournamentData == null) return;

            txtTicketAmount.text = _tournamentData.RequiredTicket.ToString();
            SetupThumbnail();

            CheckAvailability();

            // Stops the old countdown before a new one starts, so only one coroutine changes
            // remainingSec.
            if (countDownCoroutine != null) {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }
            if (txtBetSize != null) {
                txtBetSize.text = string.Format(this.strBetSize, _tournamentData.BetAllowed);
            }
            if (txtSpinBetSize != null) {
                txtSpinBetSize.text = string.Format(this.strBetSize, _tournamentData.BetSize);
            }
            txtNumberOfSpin.text = string.Format(this.strNumSpin, _tournamentData.NumberOfSpins);
            switch (_tournamentData.mTournamentStatus) {
                case TournamentStatus.Upcoming: {
                        btnSpec.interactable = false;
                        btnJoin.interactable = false;
                        this._btnSpecBlocker.canvasRenderer.SetAlpha(1f);
                        this._btnJoinBlocker.canvasRenderer.SetAlpha(1f);
                        indicatorJoinNow.SetActive(false);
                        imgGameThumbnailLock.canvasRenderer.SetAlpha(1);

                        // Before the start, only the room's capacity is shown.
                        txtParticipant.text = _tournamentData.MaxPlayerAllowed.ToString();

                        remainingSec = _tournamentData.RemainingSecondsStart;
                        // Counts down to the start and shows it in the start timer group. The end
                        // timer is hidden.
                        countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine((output) => {
                            cgStartTimer.alpha = 1f;
                            txtStartTimerTitle.text = strStartIn;
                            txtStartTimer.text = output;
                        }));
                        txtEndTimer.canvasRenderer.SetAlpha(0);

                        // Asks for session info one second after the start time, so the view
                        // receives the room's next state.
                        Singleton<TournamentGameManager>.Instance.DoGlobalTimestampCountdown(_tournamentData.RemainingSecondsStart + 1, () => {
                            Singleton<TournamentGameManager>.Instance.DoRefreshSessionInfo();
                        });

                        UpdateReward();
                        break;
                    }
                case TournamentStatus.Ongoing: {
                        btnSpec.interactable = true;
                        // A full room keeps its join button disabled and covered, while spectating
                        // stays open.
                        btnJoin.interactable = _tournamentData.IsTournamentFull ? false : true;
                        indicatorJoinNow.SetActive(_tournamentData.IsTournamentFull ? false : true);
                        this._btnSpecBlocker.canvasRenderer.SetAlpha(0f);
                        this._btnJoinBlocker.canvasRenderer.SetAlpha(_tournamentData.IsTournamentFull ? 1f : 0f);
                        imgGameThumbnailLock.canvasRenderer.SetAlpha(0);

                        txtParticipant.text = _tournamentData.ParticipatedPlayers;

                        remainingSec = _tournamentData.RemainingSecondsEnd;
                        countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine((output) => {
                            txtEndTimer.canvasRenderer.SetAlpha(1);
                            txtEndTimer.text = string.Format("{0} {1}", this.strEndIn, output);
                            // The end timer turns red in the last ten seconds.
                            txtEndTimer.color = (remainingSec <= 10) ? Color.red : Color.white;
                        }));
                        cgStartTimer.alpha = 0f;

                        // Resets all manager data one second after the end time.
                        Singleton<TournamentGameManager>.Instance.DoGlobalTimestampCountdown(_tournamentData.RemainingSecondsEnd + 1, Singleton<TournamentGameManager>.Instance.ResetAllData);

                        // Prizes are based on the current player count instead of the maximum.
                        UpdateReward(false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Requires _tournamentData, which the leaderboard handler checks before calling this. It
        /// puts the panel in the ongoing state from leaderboard values.
        /// </summary>
        private void AssignLeaderboardData() {
            if (_leaderboardData == null) return;

            if (countDownCoroutine != null) {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            btnSpec.interactable = true;
            btnJoin.interactable = _leaderboardData.IsTournamentFull ? false : true;
            indicatorJoinNow.SetActive(_leaderboardData.IsTournamentFull ? false : true);
            this._btnSpecBlocker.canvasRenderer.SetAlpha(0f);
            this._btnJoinBlocker.canvasRenderer.SetAlpha(_leaderboardData.IsTournamentFull ? 1f : 0f);
            imgGameThumbnailLock.canvasRenderer.SetAlpha(0);

            txtParticipant.text = _leaderboardData.ParticipatedPlayers;

            // The server timestamp must be set before RemainingSecondsEnd is read, so the end
            // countdown starts from the leaderboard's time.
            _tournamentData.SetCurrentServerTimeStamp(_leaderboardData.currentServerTs);
            remainingSec = _tournamentData.RemainingSecondsEnd;
            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine((output) => {
                txtEndTimer.canvasRenderer.SetAlpha(1);
                txtEndTimer.text = string.Format("{0} {1}", this.strEndIn, output);
                txtEndTimer.color = (remainingSec <= 10) ? Color.red : Color.white;
            }));
            cgStartTimer.alpha = 0f;

            Singleton<TournamentGameManager>.Instance.DoGlobalTimestampCountdown(_tournamentData.RemainingSecondsEnd + 1, Singleton<TournamentGameManager>.Instance.ResetAllData);

            UpdateReward(false);
        }

        #endregion

        #region Join Callback

        private void OnJoinGame() {
            Singleton<TournamentGameManager>.Instance.DoConnectionTournamentJoinRoom();
        }

        private void OnSpecGame() {
            // Keeps only the rooms of this room's session for the leaderboard screen. Then it
            // moves the landing navigator to page 2 and the leaderboard navigator to the page
            // numbered by pageType.
            Singleton<TournamentGameManager>.Instance.currentShowingRoomDataArray = Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionRoomData.tournamentRoomArr.Where(r => r.SessionId == this._tournamentData.SessionId).ToArray();
            // Navigate to Leaderboard View
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).NavigateTo(2);
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).AllowOnceNavigateSamePage();
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).NavigateTo((int)pageType);
        }

        private void OnButtonThumbnailClicked() {
            // Taps react only while the room is upcoming, playing the lock animation and sound.
            if (_tournamentData.mTournamentStatus != TournamentStatus.Upcoming) return;

            this.animLock.Play();
            this.audioSourceLocked.Play();
        }

        #endregion

        /// <summary>
        /// The reward table is looked up by room type and by either maximum or current players. The
        /// first three entries fill the three prize texts, so the returned array needs at least
        /// three values.
        /// </summary>
        private void UpdateReward(bool _maxPlayer = true) {
            int[] rewards = Singleton<TournamentGameManager>.Instance.resolvedBonusData.GetBonusRewards(_tournamentData.mTournamentType, _maxPlayer ? _tournamentData.MaxPlayerAllowed : _tournamentData.CurrentPlayer);
            txtPrizeAmountFirst.text = TournamentHelpers.ConvertToFormat((ulong)rewards[0], "###,###,##0");
            txtPrizeAmountSecond.text = TournamentHelpers.ConvertToFormat((ulong)rewards[1], "###,###,##0");
            txtPrizeAmountThird.text = TournamentHelpers.ConvertToFormat((ulong)rewards[2], "###,###,##0");
        }

        #region Base Declaration

        /// <summary>
        /// Ongoing rooms are made the manager's active room and ask for a leaderboard. Any other
        /// state asks for session info. The answering handler sets hasRefreshDataReturn back to
        /// true.
        /// </summary>
        protected override void OnOpeningPanel() {

            if (_tournamentData != null && _tournamentData.mTournamentStatus == TournamentStatus.Ongoing) {
                Singleton<TournamentGameManager>.Instance.currentActiveRoomData = _tournamentData;
                Singleton<TournamentGameManager>.Instance.currentActiveGameData = _gameData;

                Singleton<TournamentGameManager>.Instance.DoRefreshLeaderboardInfo();
            }
            else {
                Singleton<TournamentGameManager>.Instance.DoRefreshSessionInfo();
            }

            // Shows again the rows for the known leaderboard, since OnClosedPanel hid them all.
            if (_leaderboardData != null) {
                for (int i = 0; i < _leaderboardData.playerDataArr.Length; i++) {
                    playerRankArray[i].Show();
                }
            }

            playerListScrollRect.vertical = (playerRankArray != null && playerRankArray.Count > 6);

            // Removing the listeners first keeps repeated openings from adding the scroll handler
            // more than once.
            playerListScrollRect.onValueChanged.RemoveAllListeners();
            playerListScrollRect.onValueChanged.AddListener(this.OnScrollRectValueChanged);
            playerListScrollRect.ScrollToTop();

            this.hasRefreshDataReturn = false;

            // Sets the glows once for the fresh scroll position. The handler reads the scroll rect
            // itself and ignores its argument.
            this.OnScrollRectValueChanged(Vector2.one);
        }

        /// <summary>
        /// Hides every row when the panel closes. OnOpeningPanel shows the ones with leaderboard
        /// data again.
        /// </summary>
        protected override void OnClosedPanel() {
            for (int i = 0; i < playerRankArray.Count; i++) {
                playerRankArray[i].Hide();
            }
        }

        /// <summary>
        /// With fewer than four rows, both glows stay fully visible. Otherwise the top glow fades
        /// above 0.8 (at 0.9 its alpha is (1 - 0.9) / 0.2 = 0.5, and at the top it is 0). The
        /// bottom glow fades below 0.2 (0.1 gives 0.5). Between 0.2 and 0.8 both glows are 1.
        /// </summary>
        private void OnScrollRectValueChanged(Vector2 _pos) {
            if (playerRankArray == null || playerRankArray.Count < 4) {
                this.crTopGlow.SetAlpha(1);
                this.crBottomGlow.SetAlpha(1);
            }
            else {
                this.crTopGlow.SetAlpha(playerListScrollRect.verticalNormalizedPosition > 0.80f ? (1 - playerListScrollRect.verticalNormalizedPosition) / 0.20f : 1);
                this.crBottomGlow.SetAlpha(playerListScrollRect.verticalNormalizedPosition < 0.20f ? playerListScrollRect.verticalNormalizedPosition / 0.20f : 1);
            }
        }

        protected override void OnCustomShowView(Action _onComplete) {
            // Room pages are indexed from zero, so a pageType of value 1 shows page 0.
            scrollSnap.ChangePage((int)pageType - 1);

            this.cgThisCanvasGroup.alpha = 1;
            this.cgThisCanvasGroup.interactable = true;
            this.cgThisCanvasGroup.blocksRaycasts = true;

            // Completion is delayed until a data handler answers the refresh requested when the
            // panel opened.
            StartCoroutine(CoroutineWaitForData(_onComplete));
        }

        protected override void OnCustomHideView(Action _onComplete) {
            // Stops any running tween on this object before disabling input.
            if (LeanTween.isTweening(gameObject)) {
                LeanTween.cancel(gameObject);
            }

            // Alpha stays at 1. Only interaction and raycasts are turned off, and the hide
            // completes at once.
            this.cgThisCanvasGroup.alpha = 1;
            this.cgThisCanvasGroup.interactable = false;
            this.cgThisCanvasGroup.blocksRaycasts = false;

            _onComplete();
        }

        #endregion

        #region Thumbnail Asset

        /// <summary>
        /// gameId remembers the last game whose thumbnail was requested, so a request is made only
        /// when the game changes or the locale changes.
        /// </summary>
        private void SetupThumbnail(bool _localeChanged = false) {
            if (gameId != _tournamentData.GameId || _localeChanged) {
                gameId = _tournamentData.GameId;
                // A temporary GameData carrying only the id registers request content for this
                // locale before the large thumbnail is requested.
                var gameDataTmp = new GameData();
                gameDataTmp.gameId = gameId;
                TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(gameDataTmp, localeId);
                TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(gameId, RequestType.thumbnailTextureLarge, OnThumbnailTextureReceived);
            }
        }

        /// <summary>
        /// A null texture leaves the image and filler unchanged. Otherwise the same texture becomes
        /// the thumbnail and, as a centred sprite at 100 pixels per unit, the filler's sprite, so
        /// the filler draws the game's picture.
        /// </summary>
        private void OnThumbnailTextureReceived(string _gameId, StreamedContentManager.RequestData _data) {
            Texture2D texture2D = StreamedContentManager.HandleRequestTextureData(_data);

            if (imgGameThumbnail != null && texture2D != null) {
                imgGameThumbnail.texture = texture2D;
                Rect rect = new Rect(0f, 0f, texture2D.width, texture2D.height);
                Sprite spr = Sprite.Create(texture2D, rect, new Vector2(0.5f, 0.5f), 100f, 1, SpriteMeshType.FullRect);
                imgDownloadProgressFiller.sprite = spr;
            }
        }

        #endregion

        #region Countdown Coroutine

        /// <summary>
        /// Formats remainingSec, passes the text to the callback, and ends after showing a value
        /// below 1. A value of 90061 seconds (1 day, 1 hour, 1 minute, 1 second) shows as
        /// "25:01:01". A negative value shows "00:00:00" and ends at once.
        /// </summary>
        IEnumerator RemainingTimeCountDownCoroutine(System.Action<string> _onUpdateTimer) {
            while (true) {
                TimeSpan t = TimeSpan.FromSeconds(remainingSec);
                string remainingTimeString = string.Empty;

                // The hours field holds the total hours, so days are counted in it.
                remainingTimeString = string.Format("{0}:{1}:{2}", Mathf.Max((int)t.TotalHours, 0).ToString("00"), Mathf.Clamp(t.Minutes, 0, 60).ToString("00"), Mathf.Clamp(t.Seconds, 0, 60).ToString("00"));

                //Response invoke
                _onUpdateTimer.Invoke(remainingTimeString);

                //yield break checker
                if (remainingSec < 1) {
                    yield break;
                }

                //Delay
                yield return waitOneSec;

                // The decrement comes after the wait, so the callback and its red-colour check see
                // each second's value for one full second.
                remainingSec--;
            }
        }

        #endregion

        /// <summary>
        /// Completes the show only after hasRefreshDataReturn becomes true. If no handler sets it,
        /// the completion action does not run.
        /// </summary>
        IEnumerator CoroutineWaitForData(System.Action _completeAction) {
            yield return this.waitForRefreshCondition;
            _completeAction();
        }
    }
}
