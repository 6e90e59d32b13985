using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using BriveMex.Utils;

namespace BriveMex.Tournament {
    /// <summary>
    /// One tournament session card with a thumbnail, countdown, lock state, download progress and a
    /// paged scroll list of per-game views.
    /// </summary>
    public class TournamentSessionDataViewDetail : MonoBehaviour {
        private TournamentSessionData mData = null;
        
        [Space(5)]
        [Header("Prefab references")]
        [SerializeField]
        private GameObject prefabTournamentSessionGameDetail = null;
        [SerializeField]
        private GameObject prefabTournamentSessionPagination = null;

        [Space(5)]
        [Header("UI info references")]
        [SerializeField]
        private CanvasRenderer crDivider = null;
        [SerializeField]
        private CanvasRenderer crImageLock = null;
        [SerializeField]
        private CanvasGroup cgThumbnailDownloadIndicator = null;
        [SerializeField]
        private ScrollRect srContentScrollRect = null;
        [SerializeField]
        private RectTransform paginationContainer = null;
        [SerializeField]
        private RawImage imgThumbnail = null;
        [SerializeField]
        private Button btnThumbnail = null;
        [SerializeField]
        private Image imgDownloadProgressFiller = null;
        [SerializeField]
        private Text txtRemainingTimeDesc = null;
        [SerializeField]
        private Text txtRemainingTime = null;
        [SerializeField]
        private DropdownMenuGroup giftDescMenuGroup;

        // reference
        private Transform rtContentParent = null;
        private List<TournamentSessionGameDataViewDetail> tournamentSessionGameDataViewDetailReference = new List<TournamentSessionGameDataViewDetail>();

        [Space(5)]
        [Header("UI animation references")]
        [SerializeField]
        private Animator thisAnimator = null;
        [SerializeField]
        private Animation animLock = null;

        [Space(5)]
        [Header("Audio")]
        [SerializeField]
        private AudioSource audioSourceLocked = null;

        // flags
        private bool isAllowedEnter = false;
        private bool isUnlocked = false;
        private TournamentStatus previousStatus = TournamentStatus.Undefined;

        // handlers
        private string gameId = string.Empty;
        private int thisSessionId = -1;
        private int thisRoomId = -1;
        private long remainingSec = 0;
        private GameData tournamentGameData = null;
        private Coroutine countDownCoroutine = null;
        private int totalBundleDownloaded = 0;
        private int totalPage = 0;
        private bool isPlayable = false;
        private bool isDownloading = false;
        private int localeId = -1;

        public TournamentDataEvent OnTournamentUnlock = new TournamentDataEvent();
        public TournamentDataEvent OnJoinTournament = new TournamentDataEvent();
        public TournamentDataEvent OnActiveLeaderboard = new TournamentDataEvent();
        public class TournamentDataEvent : UnityEngine.Events.UnityEvent<TournamentData> {}
        

        // strings handler
        private WaitForSeconds waitOneSec = new WaitForSeconds(1f);
        private string strStartIn = string.Empty;
        private string strEndIn = string.Empty;

        private void OnEnable() {
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.localeChanged, OnLocaleChanged);

            TournamentGameManager.mStreamedContentManager.AddDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
            TournamentGameManager.mStreamedContentManager.AddDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
            TournamentGameManager.mStreamedContentManager.AddDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);

            if (btnThumbnail != null) btnThumbnail.onClick.AddListener(OnButtonThumbnailClicked);
        }

        private void Start() {
            imgDownloadProgressFiller.fillAmount = 1;

            OnLocaleChanged();
        }

        private void Update() {
#if UNITY_EDITOR
            // In the editor, releasing the L key forces the unlock path, whatever the session status.
            if (Input.GetKeyUp(KeyCode.L) && mData != null) {
                UnlockTournament(null);
            }
#endif

            if (isDownloading) {
                int _progress = TournamentGameManager.mStreamedContentManager.GetDownloadProgress(RequestAssetType.scene);
                // The filler counts down from 1 toward 0 as bundles finish.
                imgDownloadProgressFiller.fillAmount = ShowDownloading(_progress);
            }
        }

        /// <summary>
        /// Listeners are added in OnEnable and removed here, so the card receives locale and
        /// download events only while enabled.
        /// </summary>
        private void OnDisable() {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.localeChanged, OnLocaleChanged);

            TournamentGameManager.mStreamedContentManager.RemoveDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
            TournamentGameManager.mStreamedContentManager.RemoveDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
            TournamentGameManager.mStreamedContentManager.RemoveDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);

            if (btnThumbnail != null) btnThumbnail.onClick.RemoveListener(OnButtonThumbnailClicked);
        }

        #region Public Method
        public void InsertData(TournamentSessionData _data) {
            // The old status is captured before mData is replaced, so an Upcoming to Ongoing
            // change can be detected and animated.
            previousStatus = (mData != null) ? mData.tournamentData[0].mTournamentStatus : TournamentStatus.Undefined;
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;

            mData = _data;

            tournamentGameData = Singleton<TournamentGameManager>.Instance.GetGameDataById(mData.tournamentData[0].GameId);
            rtContentParent = srContentScrollRect.content;

            HandleTournamentTypeData(mData.tournamentData[0].mTournamentType);
            HandleTournamentStatusData(mData.tournamentData[0].mTournamentStatus);
            SetupThumbnail();

            int _page = 0;
            int _horizontalPageIndex = 0;
            GameObject _contentParentinstance = null;

            for (int i = 0; i < mData.tournamentData.Length; ++i) {
                TournamentSessionGameDataViewDetail _view = null;

                if (i >= tournamentSessionGameDataViewDetailReference.Count) {
                    // Each content parent holds two game views; a new parent and a pagination dot
                    // are created at the start and after every second view.
                    if (_contentParentinstance == null || _page >= 2) { 
                        if (_page >= 2) totalPage++;
                        _page = 0;

                        //setup parent prefab
                        _contentParentinstance = new GameObject("contentParent", typeof(RectTransform));
                        _contentParentinstance.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                        // The parent is twice the width of the scroll content, matching two views
                        // per page.
                        _contentParentinstance.GetComponent<RectTransform>().sizeDelta = new Vector2(rtContentParent.GetComponent<RectTransform>().sizeDelta.x * 2f, rtContentParent.GetComponent<RectTransform>().sizeDelta.y);
                        _contentParentinstance.GetComponent<RectTransform>().SetParent(rtContentParent.transform);
                        _contentParentinstance.GetComponent<RectTransform>().localPosition = Vector3.zero;
                        _contentParentinstance.GetComponent<RectTransform>().localScale = Vector3.one;

                        //setup pagination
                        GameObject _paginationInstance = GameObject.Instantiate(prefabTournamentSessionPagination);
                        _paginationInstance.GetComponent<RectTransform>().SetParent(paginationContainer);
                        _paginationInstance.GetComponent<RectTransform>().localPosition = Vector3.zero;
                        _paginationInstance.GetComponent<RectTransform>().localScale = Vector3.one;
                    }

                    GameObject instance = GameObject.Instantiate(prefabTournamentSessionGameDetail);
                    // The x offset advances one view width less 10 for each view in its parent, so
                    // neighbouring views overlap by 10 units.
                    Vector3 targetPos = new Vector3((instance.GetComponent<RectTransform>().rect.width - 10) * _page, 0, 0);

                    _view = instance.GetComponent<TournamentSessionGameDataViewDetail>();
                    // Views parent to the newest content parent, two views per parent.
                    _view.transform.SetParent(_contentParentinstance.transform);
                    _view.transform.localPosition = targetPos;
                    _view.transform.localScale = Vector3.one;

                    _view.OnJoinTournament.AddListener(DoInvokeEventJoinTournament);
                    _view.OnActiveLeaderboard.AddListener(DoInvokeEventActiveLeaderboard);

                    _view.InsertData(mData.tournamentData[i]);
                    _view.InsertPage(totalPage);

                    DropdownMenuBehaviour[] _menuBehaviours = _view.GetComponentsInChildren<BriveMex.Utils.DropdownMenuBehaviour>();
                    for (int j = 0; j < _menuBehaviours.Length; ++j) {
                        _menuBehaviours[j].RegisterGroup(giftDescMenuGroup);
                    }

                    tournamentSessionGameDataViewDetailReference.Add(_view);

                    _page++;
                    _horizontalPageIndex++;

                } else {
                    _view = tournamentSessionGameDataViewDetailReference[i];
                    _view.InsertData(mData.tournamentData[i]);
                }
            }

            // Horizontal scrolling turns on only when there are more than two views, one page's
            // worth.
            srContentScrollRect.horizontal = tournamentSessionGameDataViewDetailReference.Count > 2;
            srContentScrollRect.GetComponent<HorizontalScrollSnap>().UpdateLayout();
        }

        public void Reset() {
            crImageLock.SetAlpha(0);

            totalPage = 0;

            // destroy all prefab gameobject
            for (int i = 0; i < tournamentSessionGameDataViewDetailReference.Count; i++) {
                Destroy(tournamentSessionGameDataViewDetailReference[i].gameObject);
            }

            // destroy all content parents
            for (int i = 0; i < rtContentParent.transform.childCount; i++) {
                Destroy(rtContentParent.transform.GetChild(i).transform.gameObject);
            }

            // destroy all pagination indicator
            for (int i = 0; i < paginationContainer.childCount; i++) {
                Destroy(paginationContainer.GetChild(i).gameObject);
            }

            // scroll to 1st page
            srContentScrollRect.GetComponent<HorizontalScrollSnap>().ChangePage(0);

            // reset to empty list
            tournamentSessionGameDataViewDetailReference = new List<TournamentSessionGameDataViewDetail>();
        }

        public void ShowDivider(bool _show) {
            crDivider.SetAlpha(_show ? 1f : 0f);
        }
        #endregion

        #region Utilities

        private void HandleTournamentTypeData(TournamentType _type) {
            switch (_type) {
                case TournamentType.Heroic:
                    break;
                case TournamentType.Classic:
                    break;
            }
        }

        private void HandleTournamentStatusData(TournamentStatus _status) {
            switch (_status) {
                case TournamentStatus.Upcoming:
                    UpdateTournamentComingSoonData();
                    CheckAvailability();
                    break;
                case TournamentStatus.Ongoing:
                    // isUnlocked is false only on an Upcoming to Ongoing change; the card then
                    // shows the start countdown and plays the unlock animation.
                    isUnlocked = (mData.tournamentData[0].mTournamentStatus == TournamentStatus.Ongoing && previousStatus == TournamentStatus.Upcoming) ? false : true;

                    if (isUnlocked) {
                        UpdateTournamentOngoingData();
                        UnlockTournament(null);
                    } else {
                        UpdateTournamentComingSoonData();
                        UnlockTournament(null);
                    }

                    CheckAvailability();
                    break;
            }
        }

        public void UnlockTournament(System.Action _onComplete) {
            if (!isUnlocked) {
                thisAnimator.SetTrigger("unlock");
                // Listeners are added on every call and never removed, so repeated unlocks run
                // each callback more than once.
                thisAnimator.GetBehaviour<TournamentDetailUnlockIdle>().OnTournamentDetailUnlockIdleStateEnter.AddListener(() => {
                    thisAnimator.SetBool("thumbnailScale", true);
                });

                thisAnimator.GetBehaviour<TournamentDetailUnlock>().OnTournamentDetailUnlockStateEnter.AddListener(() => {
                    if (OnTournamentUnlock != null) {
                        // Listeners receive the first game's data as the representative of the
                        // session.
                        OnTournamentUnlock.Invoke(mData.tournamentData[0]);
                    }
                });
            } else {
                thisAnimator.SetBool("thumbnailScale", true);
            }
        }

        //update tournament info
        private void UpdateTournamentComingSoonData() {
            remainingSec = mData.tournamentData[0].RemainingSecondsStart;
            txtRemainingTimeDesc.text = strStartIn;

            if (countDownCoroutine != null) {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            crImageLock.SetAlpha(1);
            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        private void UpdateTournamentOngoingData() {
            isAllowedEnter = true;
            isUnlocked = true;

            remainingSec = mData.tournamentData[0].RemainingSecondsEnd;
            txtRemainingTimeDesc.text = strEndIn;

            if (countDownCoroutine != null) {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            crImageLock.SetAlpha(0);
            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        //localization text
        private void OnLocaleChanged() {
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;
            strStartIn = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_currentStartIn");
            strEndIn = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_currentEndIn");

            SetupThumbnail(true);
        }

        private float ShowDownloading(int _progress) {
            // Each bundle counts as 100 progress units. For example, 3 bundles with 1 done and 50
            // in progress gives 1 - 150/300 = 0.5.
            float bundleProgress = tournamentGameData.platformBundles.Length * 100;
            float bundleCountProgress = totalBundleDownloaded * 100;
            
            return 1 - ((_progress + bundleCountProgress) / bundleProgress);
        }

        private void CheckAvailability() {
            if (tournamentGameData == null) return;

            if (mData.tournamentData[0].mTournamentStatus == TournamentStatus.Upcoming || mData.tournamentData[0].mTournamentStatus == TournamentStatus.Ongoing) {
                // HTML5 games opened in the app need no download and are always playable.
                if (tournamentGameData.type == GameData.Type.HTML5 && tournamentGameData.webContentHandle == GameData.WebContentHandling.OpenInApp) {
                    isPlayable = true;
                } else {
                    isPlayable = !TournamentGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, tournamentGameData.gameId);
                    isDownloading = TournamentGameManager.mStreamedContentManager.GetIsDownloading(RequestAssetType.scene, tournamentGameData.gameId);
                }

                // A download request is made only when the game is neither playable nor already
                // downloading, so the same scene is not requested twice.
                if (!isPlayable && !isDownloading) {
                    imgDownloadProgressFiller.canvasRenderer.SetAlpha(1);
                    imgDownloadProgressFiller.fillAmount = 1;

                    TournamentGameManager.mStreamedContentManager.CreateDownloadSceneRequest(tournamentGameData.gameId);
                } 

                if (isPlayable) {
                    imgDownloadProgressFiller.canvasRenderer.SetAlpha(0);
                }
            } else {
                imgDownloadProgressFiller.canvasRenderer.SetAlpha(0);
            }
        }

        /// <summary>
        /// Download start, abort and completion all re-run the availability check to update the
        /// playable state and the progress bar.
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

        private void SetupThumbnail(bool _localeChanged = false) {
            // The thumbnail is requested again only when the game changes or the locale changes,
            // since the large thumbnail is requested per locale.
            if (gameId != mData.tournamentData[0].GameId || _localeChanged) {
                gameId = mData.tournamentData[0].GameId;
                GameData _tournamentGameData = new GameData();
                _tournamentGameData.gameId = gameId;

                TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(_tournamentGameData, localeId);
                TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(gameId, RequestType.thumbnailTextureLarge, OnThumbnailTextureReceived, 0f, false, true);
            }
        }

        private void OnThumbnailTextureReceived(string _gameId, StreamedContentManager.RequestData _data) {
            Texture2D _texture = StreamedContentManager.HandleRequestTextureData(_data);

            // A null texture leaves the download indicator showing.
            if (imgThumbnail != null && _texture != null) {
                cgThumbnailDownloadIndicator.alpha = 0f;
                imgThumbnail.texture = _texture;
            }
        }

        private IEnumerator RemainingTimeCountDownCoroutine() { 
            while (true) {
                System.TimeSpan t = System.TimeSpan.FromSeconds(remainingSec);
                string _countDownTxt = string.Empty;
                    // Hours include whole days, because TimeSpan.Hours alone drops them. For
                    // example, 90000 seconds shows 25:00:00.
                    _countDownTxt = System.String.Format("{0}:{1}:{2}", Mathf.Max((int)t.TotalHours, 0).ToString("00"), Mathf.Clamp(t.Minutes, 0, 60).ToString("00"), Mathf.Clamp(t.Seconds, 0, 60).ToString("00"));
                txtRemainingTime.text = _countDownTxt;

                // The countdown stops after showing 00:00:00; status changes come from new data,
                // not from this coroutine.
                if (remainingSec < 1) {
                    yield break;
                }

                yield return waitOneSec;
                remainingSec--;
            }
        }

        private void DoInvokeEventJoinTournament(TournamentData _data) {
            OnJoinTournament.Invoke(_data);
        }

        private void DoInvokeEventActiveLeaderboard(TournamentData _data) {
            OnActiveLeaderboard.Invoke(_data);
        }

        private void OnButtonThumbnailClicked() {
            // Clicks on a card that is not ongoing play the lock shake and the locked sound.
            if (mData != null && mData.tournamentData[0].mTournamentStatus != TournamentStatus.Ongoing) {
                animLock.Play();
                audioSourceLocked.Play();
            }
        }
        #endregion
    }
}
