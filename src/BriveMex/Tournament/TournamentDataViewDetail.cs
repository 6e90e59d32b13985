/*
 * Drives one tournament's detail panel. InsertData is the entry point: it remembers the status of
 * the data being replaced, looks up the tournament's game, hides everything through Reset, then
 * shows one type badge and the panel for the current status, and requests a thumbnail. Each status
 * panel starts at most one countdown coroutine, and that coroutine raises OnTournamentStart or
 * OnTournamentEnd when it reaches zero. A switch from Upcoming to Ongoing plays an Animator
 * unlock, and the Animator's state behaviours then fade in the ongoing panel. CheckAvailability
 * decides whether the game can be entered or its scene must be downloaded, and Update animates the
 * download filler while a download runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using BriveMex.Network;

namespace BriveMex.Tournament
{
    public class TournamentDataViewDetail : MonoBehaviour
    {
        /// <summary>
        /// The tournament currently shown. InsertData reads its status before replacing it, so it
        /// must keep its old value until that read.
        /// </summary>
        private TournamentData mData;

        [Space(5f)]
        [Header("UI parent references")]
        [SerializeField]
        private CanvasRenderer crTypePremier;
        [SerializeField]
        private CanvasRenderer crTypeOrdinary;
        [SerializeField]
        private CanvasRenderer crTypeMytical;
        [SerializeField]
        private CanvasRenderer crTypeVip;
        [SerializeField]
        private CanvasRenderer crDivider;

        [SerializeField]
        private CanvasGroup cgInfoPrevious;
        [SerializeField]
        private CanvasGroup cgInfoCurrent;
        [SerializeField]
        private CanvasGroup cgInfoCurrentOngoing;
        [SerializeField]
        private CanvasGroup cgThumbnailDownloadIndicator;
        [SerializeField]
        private CanvasRenderer crSpinning;
        [SerializeField]
        private CanvasRenderer crImageDim;
        [SerializeField]
        private CanvasRenderer crImageLock;

        [Space(5f)]
        [Header("UI info references")]
        [SerializeField]
        private RawImage imgThumbnail;
        [SerializeField]
        private Image imgDownloadProgressFiller;
        [SerializeField]
        private Text txtEndDate;
        [SerializeField]
        private Text txtEndTime;
        [SerializeField]
        private Text txtTotalPlayers;
        [SerializeField]
        private Text txtCountDownTime;
        [SerializeField]
        private Text txtMaxPlayers;
        [SerializeField]
        private Text txtTicketNeed;
        [SerializeField]
        private Text txtBetRange;
        [SerializeField]
        private Text txtRemainingTime;
        [SerializeField]
        private Text txtCurrentPlayers;

        [Space(5f)]
        [Header("Rank UI info references")]
        [SerializeField]
        private TournamentDataViewRank[] dataRanks;

        [Space(5f)]
        [Header("UI animation references")]
        [SerializeField]
        private Animator thisAnimator;

        /// <summary>
        /// Each of the events below passes the view's current mData to its listeners.
        /// </summary>
        public class TournamentDataEvent : UnityEvent<TournamentData> { }

        /// <summary>
        /// Raised by a click on an Ongoing entry that is allowed and playable, or on any Previous
        /// entry.
        /// </summary>
        public TournamentDataEvent OnEnterTournamentDataClick = new TournamentDataEvent();
        /// <summary>
        /// Raised when the Animator enters the state that carries TournamentDetailUnlock, after the
        /// "unlock" trigger fires.
        /// </summary>
        public TournamentDataEvent OnTournamentUnlock = new TournamentDataEvent();
        /// <summary>
        /// Raised by the two countdown coroutines when their counter drops below one second.
        /// </summary>
        public TournamentDataEvent OnTournamentStart = new TournamentDataEvent();
        public TournamentDataEvent OnTournamentEnd = new TournamentDataEvent();

        /// <summary>
        /// Status of the data that the last InsertData replaced, or Undefined on the first call. It
        /// detects Upcoming to Ongoing (play the unlock) and Ongoing to Upcoming (shrink the
        /// thumbnail).
        /// </summary>
        private TournamentStatus previousStatus;

        /// <summary>
        /// Game whose thumbnail was last requested. SetupThumbnail skips the request when the game
        /// is unchanged and the locale has not changed.
        /// </summary>
        private string gameId = string.Empty;
        private string thumbnailBaseUrl = string.Empty;

        private int localeId = -1;

        /// <summary>
        /// A single cached wait, reused by both countdowns on every tick.
        /// </summary>
        private WaitForSeconds waitOneSec = new WaitForSeconds(1);

        /// <summary>
        /// Seeded from the data when a panel is filled, then decremented once per second by the
        /// matching coroutine.
        /// </summary>
        private long remainingSecToEnd = 0;
        private long remainingSecToStart = 0;
        private int thisSessionId = -1;
        private int thisRoomId = -1;

        /// <summary>
        /// Handle to the one running countdown. Every Update*Data method stops it before starting
        /// its own, so two countdowns never write to the panel at the same time.
        /// </summary>
        private Coroutine countDownCoroutine = null;

        /// <summary>
        /// The handlers added to the Animator's behaviours are kept here so that the next unlock
        /// can remove them before adding new ones.
        /// </summary>
        private UnityAction unlockIdleAction = null;
        private UnityAction unlockAction = null;

        /// <summary>
        /// Set to true only in UpdateTournamentOngoingData. The click handler enters an Ongoing
        /// tournament only when this is true.
        /// </summary>
        private bool isAllowedEnter = false;
        /// <summary>
        /// True once the ongoing panel is shown. It is false only while an Upcoming to Ongoing
        /// switch still has to play its unlock animation.
        /// </summary>
        private bool isUnlocked = false;
        private Button btnActiveLeaderboard;
        private GameData tournamentGameData = null;
        /// <summary>
        /// Number of bundles already finished. ShowDownloading weighs it as 100 units per bundle.
        /// </summary>
        private int totalBundleDownloaded = 0;

        /// <summary>
        /// Both flags are set by CheckAvailability. isDownloading makes Update poll the download
        /// progress.
        /// </summary>
        private bool isPlayable = false;
        private bool isDownloading = false;

        private void Start()
        {
            // Requires a Button on the same GameObject. The whole panel acts as the click target.
            btnActiveLeaderboard = GetComponent<Button>();
            btnActiveLeaderboard.onClick.AddListener(OnTournamentEventClicked);

            imgDownloadProgressFiller.fillAmount = 1f;
        }

        /// <summary>
        /// Polls every frame only while a scene download runs, so the filler shrinks as progress
        /// grows.
        /// </summary>
        private void Update()
        {
            if (isDownloading)
            {
                var progress = TournamentGameManager.mStreamedContentManager.GetDownloadProgress(RequestAssetType.scene);
                imgDownloadProgressFiller.fillAmount = ShowDownloading(progress);
            }
        }

        /// <summary>
        /// Each enable registers the listeners that OnDisable removes.
        /// </summary>
        private void OnEnable()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.localeChanged, OnLocaleChanged);

            TournamentGameManager.mStreamedContentManager.AddDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
            TournamentGameManager.mStreamedContentManager.AddDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
            TournamentGameManager.mStreamedContentManager.AddDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);
        }

        /// <summary>
        /// Listeners are registered in OnEnable and removed here.
        /// </summary>
        private void OnDisable()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.localeChanged, OnLocaleChanged);

            TournamentGameManager.mStreamedContentManager.RemoveDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
            TournamentGameManager.mStreamedContentManager.RemoveDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
            TournamentGameManager.mStreamedContentManager.RemoveDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);
        }

        public void InsertData(TournamentData _data)
        {
            // Must run before mData is reassigned, because it captures the old status for the
            // transition checks.
            previousStatus = mData != null ? mData.mTournamentStatus : TournamentStatus.Undefined;

            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;

            mData = _data;

            // May be null. CheckAvailability then returns early and leaves the download state
            // untouched.
            tournamentGameData = Singleton<TournamentGameManager>.Instance.GetGameDataById(mData.GameId);

            thumbnailBaseUrl = TournamentGameManager.mLobbyServiceManagerHandler.GetUrlWithServiceType(LobbyServiceAPI.grabThumbnail);

            // Hides every badge and panel so that the two Handle* calls below leave only the
            // chosen ones visible.
            Reset();

            HandleTournamentTypeData(mData.mTournamentType);
            HandleTournamentStatusData(mData.mTournamentStatus);

            SetupThumbnail(false);
        }

        public void ShowDivider(bool _show)
        {
            crDivider.SetAlpha(_show ? 1f : 0f);
        }

        /// <summary>
        /// Only the badge for the matching type is shown. Any other type leaves all four badges
        /// hidden by Reset.
        /// </summary>
        private void HandleTournamentTypeData(TournamentType _type)
        {
            switch (_type)
            {
                case TournamentType.Heroic:
                    crTypePremier.SetAlpha(1f);
                    break;
                case TournamentType.Classic:
                    crTypeOrdinary.SetAlpha(1f);
                    break;
                case TournamentType.Mytical:
                    crTypeMytical.SetAlpha(1f);
                    break;
                case TournamentType.Vip:
                    crTypeVip.SetAlpha(1f);
                    break;
            }
        }

        private void HandleTournamentStatusData(TournamentStatus _status)
        {
            switch (_status)
            {
                case TournamentStatus.Previous:
                    cgInfoPrevious.alpha = 1f;
                    UpdateTournamentPreviousData();
                    break;
                case TournamentStatus.Upcoming:
                    cgInfoCurrent.alpha = 1f;
                    UpdateTournamentComingSoonData();
                    CheckAvailability();
                    break;
                case TournamentStatus.Ongoing:
                    // False only when this insert moved the tournament from Upcoming to Ongoing.
                    // For example, a first insert that is already Ongoing (previous Undefined)
                    // gives true and shows the ongoing panel at once.
                    isUnlocked = mData.mTournamentStatus == TournamentStatus.Ongoing && previousStatus == TournamentStatus.Upcoming ? false : true;

                    if (isUnlocked)
                    {
                        cgInfoCurrentOngoing.alpha = 1f;
                        UpdateTournamentOngoingData();
                        UnlockTournament(null);
                    }
                    else
                    {
                        // The coming-soon panel is shown first so that the unlock animation can
                        // fade it out and replace it with the ongoing panel.
                        cgInfoCurrent.alpha = 1f;
                        UpdateTournamentComingSoonData();
                        UnlockTournament(null);
                    }

                    CheckAvailability();
                    break;
            }
        }

        /// <summary>
        /// Shows the spinner. When the entry is locked, it fires the "unlock" trigger and attaches
        /// handlers to the two behaviours on the Animator's controller, which must carry both.
        /// Entering the unlock state raises OnTournamentUnlock. Entering the idle state scales the
        /// thumbnail, waits 1 s, fades the current panel out over 0.3 s, fills the ongoing data,
        /// fades that panel in over 0.3 s, and then calls _onComplete. When the entry is already
        /// unlocked, only the thumbnail is scaled.
        /// </summary>
        public void UnlockTournament(Action _onComplete)
        {
            crSpinning.SetAlpha(1f);

            if (!isUnlocked)
            {
                thisAnimator.SetTrigger("unlock");

                // The handlers added by an earlier unlock are removed first, so only one of each
                // stays on the Animator.
                var unlockIdleEvent = thisAnimator.GetBehaviour<TournamentDetailUnlockIdle>().OnTournamentDetailUnlockIdleStateEnter;
                if (unlockIdleAction != null)
                    unlockIdleEvent.RemoveListener(unlockIdleAction);
                unlockIdleAction = () =>
                {
                    thisAnimator.SetBool("thumbnailScale", true);
                    LeanTween.alphaCanvas(cgInfoCurrent, 0f, 0.3f).setOnComplete(() =>
                    {
                        UpdateTournamentOngoingData();
                        LeanTween.alphaCanvas(cgInfoCurrentOngoing, 1f, 0.3f).setOnComplete(_onComplete);
                    }).setDelay(1f);
                };
                unlockIdleEvent.AddListener(unlockIdleAction);

                var unlockEvent = thisAnimator.GetBehaviour<TournamentDetailUnlock>().OnTournamentDetailUnlockStateEnter;
                if (unlockAction != null)
                    unlockEvent.RemoveListener(unlockAction);
                unlockAction = () =>
                {
                    if (OnTournamentUnlock != null)
                    {
                        OnTournamentUnlock.Invoke(mData);
                    }
                };
                unlockEvent.AddListener(unlockAction);
            }
            else
            {
                thisAnimator.SetBool("thumbnailScale", true);
            }
        }

        /// <summary>
        /// Updates the stored locale and forces a new thumbnail request even though the game has
        /// not changed.
        /// </summary>
        private void OnLocaleChanged()
        {
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;
            SetupThumbnail(true);
        }

        private void SetupThumbnail(bool _localeChanged = false)
        {
            // Registers empty request content for the game in the current locale, then asks for
            // the small thumbnail texture, which arrives in OnThumbnailTextureReceived.
            if (gameId != mData.GameId || _localeChanged)
            {
                gameId = mData.GameId;

                var newData = new GameData();
                newData.gameId = gameId;

                TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(newData, localeId);
                TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(gameId, RequestType.thumbnailTextureSmall, OnThumbnailTextureReceived, 0f, false, true, false, false);
            }
        }

        private void OnThumbnailTextureReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
            var texture = StreamedContentManager.HandleRequestTextureData(_data);

            // The download indicator stays visible unless a texture was decoded and the image
            // still exists.
            if (imgThumbnail != null && texture != null)
            {
                cgThumbnailDownloadIndicator.alpha = 0f;
                imgThumbnail.texture = texture;
            }
        }

        private void OnThumbnailReceived(string _id, Texture2D _texture)
        {
            if (imgThumbnail != null && _texture != null)
            {
                cgThumbnailDownloadIndicator.alpha = 0f;
                imgThumbnail.texture = _texture;
            }
        }

        private void UpdateTournamentPreviousData()
        {
            // Previous tournaments have no countdown, so any running one is stopped.
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            txtEndDate.text = mData.EndDate;
            // Lowercases the time and strips spaces, for example "10:30 PM" becomes "10:30pm".
            txtEndTime.text = mData.EndTime.ToLower().Replace(" ", "");
            txtTotalPlayers.text = mData.ParticipatedPlayers;

            // The number of slots comes from dataRanks. Slots beyond PlayerList get null, which
            // they show as "-" and "0".
            for (int i = 0; i < dataRanks.Length; i++)
            {
                if (i < mData.PlayerList.Count)
                {
                    dataRanks[i].UpdatePlayerInfo(mData.PlayerList[i]);
                }
                else
                {
                    dataRanks[i].UpdatePlayerInfo(null);
                }

                dataRanks[i].ApplyPlayerRankInfo();
                dataRanks[i].ShowPlayerInfo();
            }

            // Hides the download filler and dims the image for a finished tournament.
            imgDownloadProgressFiller.canvasRenderer.SetAlpha(0f);
            crImageDim.SetAlpha(1f);
        }

        private void UpdateTournamentComingSoonData()
        {
            remainingSecToStart = mData.RemainingSecondsStart;

            txtCountDownTime.text = mData.RemainingTimeStart;
            txtMaxPlayers.text = mData.MaxPlayerAllowed.ToString();
            txtTicketNeed.text = mData.RequiredTicket.ToString();
            txtBetRange.text = mData.BetAllowed;

            // Player data is cleared first, so ShowRewardInfo shows the reward for each slot's
            // rank.
            for (int i = 0; i < dataRanks.Length; i++)
            {
                dataRanks[i].UpdatePlayerInfo(null);
                dataRanks[i].ShowRewardInfo(mData.mTournamentType);
            }

            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            // A tournament that went back from Ongoing to Upcoming (its next round) undoes the
            // thumbnail scaling.
            if (previousStatus == TournamentStatus.Ongoing && mData.mTournamentStatus == TournamentStatus.Upcoming)
            {
                thisAnimator.SetBool("thumbnailScale", false);
            }

            crImageLock.SetAlpha(1f);

            countDownCoroutine = StartCoroutine(RemainingStartCountDownCoroutine());
        }

        private void UpdateTournamentOngoingData()
        {
            isAllowedEnter = true;
            isUnlocked = true;

            // Marks the entry as enterable and unlocked before filling the ongoing panel and its
            // end countdown.
            remainingSecToEnd = mData.RemainingSecondsEnd;

            txtRemainingTime.text = mData.RemainingTimeEnd;
            txtCurrentPlayers.text = mData.ParticipatedPlayers;

            // Slots with a player flip in one after another, 0.2 s apart (0, 0.2, 0.4 s ...), each
            // half flip taking 0.3 s. Slots without a player keep their reward info.
            for (int i = 0; i < dataRanks.Length; i++)
            {
                dataRanks[i].ShowRewardInfo(mData.mTournamentType);

                if (mData.PlayerList.Count > i)
                {
                    dataRanks[i].UpdatePlayerInfo(mData.PlayerList[i]);
                    dataRanks[i].RefreshPlayerInfo(i * 0.2f, 0.3f);
                    dataRanks[i].ShowPlayerInfo();
                }
            }

            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            crImageLock.SetAlpha(0f);

            countDownCoroutine = StartCoroutine(RemainingEndCountDownCoroutine());
        }

        /// <summary>
        /// Writes the text before checking for zero, so "00s" is shown before OnTournamentStart is
        /// raised and the coroutine ends.
        /// </summary>
        private IEnumerator RemainingStartCountDownCoroutine()
        {
            while (true)
            {
                var timeSpan = TimeSpan.FromSeconds(remainingSecToStart);

                string result = string.Empty;
                // Above 60 s, the text from the data is kept. From 60 s down it shows two-digit
                // seconds, so 61 keeps the data's text and 45 gives "45s".
                result = remainingSecToStart > 60 ? txtCountDownTime.text :
                    $"{Mathf.Clamp((int)timeSpan.TotalSeconds, 0, 61).ToString("00")}s";

                txtCountDownTime.text = result;

                if (remainingSecToStart < 1)
                {
                    OnTournamentStart.Invoke(mData);
                    yield break;
                }

                yield return waitOneSec;

                remainingSecToStart--;
            }
        }

        /// <summary>
        /// Formats minutes and seconds on every tick. At 0 it shows "00:00", then raises
        /// OnTournamentEnd and stops.
        /// </summary>
        private IEnumerator RemainingEndCountDownCoroutine()
        {
            while (true)
            {
                var timeSpan = TimeSpan.FromSeconds(remainingSecToEnd);

                string result = string.Empty;
                // Minutes include whole hours, so 3725 s (1 h 2 m 5 s) displays "62:05".
                result = $"{Mathf.Max((int)timeSpan.TotalMinutes, 0).ToString("00")}:{Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00")}";

                txtRemainingTime.text = result;

                if (remainingSecToEnd < 1)
                {
                    OnTournamentEnd.Invoke(mData);
                    yield break;
                }

                yield return waitOneSec;

                remainingSecToEnd--;
            }
        }

        /// <summary>
        /// An Ongoing click enters only when isAllowedEnter is set. If the game is not playable
        /// yet, it raises a connection error with a fixed code and DoNothing instead. Upcoming
        /// clicks are ignored, and a view without data only logs an error.
        /// </summary>
        private void OnTournamentEventClicked()
        {
            if (mData != null)
            {
                switch (mData.mTournamentStatus)
                {
                    case TournamentStatus.Ongoing:
                        if (isAllowedEnter)
                        {
                            if (isPlayable)
                            {
                                if (OnEnterTournamentDataClick != null)
                                {
                                    OnEnterTournamentDataClick.Invoke(mData);
                                }
                            }
                            else
                            {
                                TournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError(8888, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing, null);
                            }
                        }

                        break;
                    case TournamentStatus.Previous:

                        if (OnEnterTournamentDataClick != null)
                        {
                            OnEnterTournamentDataClick.Invoke(mData);
                        }

                        break;
                }
            }
            else
            {
                Debug.LogError("No tournament data assigned to this data view...");
            }
        }

        /// <summary>
        /// Leaves the divider and the download filler as they are, because ShowDivider and
        /// CheckAvailability own them.
        /// </summary>
        private void Reset()
        {
            cgInfoPrevious.alpha = 0f;
            cgInfoCurrent.alpha = 0f;
            cgInfoCurrentOngoing.alpha = 0f;

            crTypePremier.SetAlpha(0f);
            crTypeOrdinary.SetAlpha(0f);
            crTypeMytical.SetAlpha(0f);
            crTypeVip.SetAlpha(0f);

            crImageDim.SetAlpha(0f);
            crImageLock.SetAlpha(0f);
            crSpinning.SetAlpha(0f);
        }

        /// <summary>
        /// An HTML5 game opened in the app counts as playable without any download. Otherwise the
        /// streamed content manager decides whether a scene download is needed and whether one is
        /// running. When the game is neither playable nor downloading, it shows a full filler and
        /// requests the download. The start listener then calls this method again, which sets
        /// isDownloading so that Update takes over. Any other status hides the filler.
        /// </summary>
        private void CheckAvailability()
        {
            if (tournamentGameData == null)
                return;

            if ((mData.mTournamentStatus == TournamentStatus.Upcoming ||
                mData.mTournamentStatus == TournamentStatus.Ongoing))
            {
                if (tournamentGameData.type == GameData.Type.HTML5 &&
                    tournamentGameData.webContentHandle == GameData.WebContentHandling.OpenInApp)
                {
                    isPlayable = true;
                }
                else
                {
                    isPlayable = !TournamentGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, tournamentGameData.gameId);
                    isDownloading = TournamentGameManager.mStreamedContentManager.GetIsDownloading(RequestAssetType.scene, tournamentGameData.gameId);
                }

                if (!isPlayable && !isDownloading)
                {
                    imgDownloadProgressFiller.canvasRenderer.SetAlpha(1f);
                    imgDownloadProgressFiller.fillAmount = 1f;

                    TournamentGameManager.mStreamedContentManager.CreateDownloadSceneRequest(tournamentGameData.gameId);
                }

                if (isPlayable)
                {
                    imgDownloadProgressFiller.canvasRenderer.SetAlpha(0f);
                }
            }
            else
            {
                imgDownloadProgressFiller.canvasRenderer.SetAlpha(0f);
            }
        }

        /// <summary>
        /// _progress is the current bundle's percentage. For example, with 2 bundles, 0 finished
        /// and progress 50: 1 - (50 + 0) / 200 = 0.75 of the filler remains.
        /// </summary>
        private float ShowDownloading(int _progress)
        {
            var totalBundleToDownload = tournamentGameData.platformBundles.Length * 100f;
            var totalBundleDownloaded = this.totalBundleDownloaded * 100f;

            return 1f - ((_progress + totalBundleDownloaded) / totalBundleToDownload);
        }

        /// <summary>
        /// These three listeners are registered without a game id, so any scene download event
        /// re-runs CheckAvailability, which queries the state again for this entry's game.
        /// </summary>
        private void OnDownloadStart()
        {
            CheckAvailability();
        }

        private void OnDownloadAbort()
        {
            CheckAvailability();
        }

        private void OnDownloadComplete()
        {
            CheckAvailability();
        }
    }
}
