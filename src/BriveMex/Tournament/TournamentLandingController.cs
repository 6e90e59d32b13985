/*
 * Drives the tournament landing popup, which has previous, current (normal), VIP and next tabs,
 * each with its own CanvasGroup page and scrolling content. Init registers handlers on the
 * tournament event dispatcher. A login-success event parses the previous and next tournament data
 * held by TournamentGameManager.Instance, fills the ticket and turnover widgets, and builds those
 * two lists. Current-session events resolve either the normal or the VIP session list, chosen by
 * the session type that ChangeTab last set, then either rebuild that list and schedule a countdown
 * or rejoin an unfinished game. Row views are pooled in reference lists and reused by index, and
 * tab changes fade pages and may request fresh data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace BriveMex.Tournament
{
    public class TournamentLandingController : PopupPanelBehaviour
    {
        /// <summary>
        /// Serializable so each tab's button, sprites and colours can be assigned in the Inspector;
        /// SetActive switches the whole set between its active and inactive look.
        /// </summary>
        [System.Serializable]
        public class TabButton
        {
            public Button targetButton;
            public Sprite activeBackground;
            public Sprite deactiveBackground;
            public Sprite activeIcon;
            public Sprite deactiveIcon;
            public Color activeColor;
            public Color deactiveColor;
            Image imgIcon;

            /// <summary>
            /// True selects the active background, text colour and icon sprite, and false selects
            /// the inactive ones. The text colour changes only if the button has a Text somewhere
            /// below it. The icon changes only if Transform.Find locates a child named "imgIcon".
            /// </summary>
            public void SetActive(bool _value)
            {
                targetButton.GetComponent<Image>().sprite = _value ? activeBackground : deactiveBackground;
                if (targetButton.GetComponentInChildren<Text>()) targetButton.GetComponentInChildren<Text>().color = _value ? activeColor : deactiveColor;

                Transform icon = targetButton.transform.Find("imgIcon");
                // GetComponentInChildren also checks the icon object itself, so an Image on
                // "imgIcon" is the one found first.
                if (icon != null) icon.GetComponentInChildren<Image>().sprite = _value ? activeIcon : deactiveIcon;
            }
        }

        /// <summary>
        /// undefined is the first member, so it is the default value of the currentTab field; that
        /// lets the first ChangeTab(current) call from Start pass its same-tab guard.
        /// </summary>
        public enum TournamentTabType
        {
            undefined,
            previous,
            current,
            next,
            vip
        }

        [Space(5)]
        [Header("Prefab references")]
        [SerializeField] GameObject prefabCurrentTournamentDetail;
        [SerializeField] GameObject prefabPreviousTournamentDetail;
        [SerializeField] GameObject prefabTournamentSummaryPage;
        [SerializeField] GameObject prefabTournamentSummaryParent;
        [SerializeField] GameObject prefabDividerVertical;
        [SerializeField] GameObject prefabDividerHorizontal;

        [Space(5)]
        [Header("Page references")]
        [SerializeField] TabButton btnActivePagePrevious;
        [SerializeField] TabButton btnActivePageCurrent;
        [SerializeField] TabButton btnActivePageVip;
        [SerializeField] TabButton btnActivePageNext;

        [SerializeField] CanvasGroup cgPagePrevious;
        [SerializeField] CanvasGroup cgPageCurrent;
        [SerializeField] CanvasGroup cgPageVip;
        [SerializeField] CanvasGroup cgPageNext;

        /// <summary>
        /// Empty-state overlays. cgEmptyPrevious is hidden once any previous entry is rendered.
        /// cgEmptyVip is shown exactly when the VIP session list resolves to zero sessions.
        /// </summary>
        [SerializeField] CanvasGroup cgEmptyPrevious;
        [SerializeField] CanvasGroup cgEmptyVip;

        [SerializeField] Text txtRemainingTicket;
        [SerializeField] Text txtRemainingVipTicket;
        [SerializeField] Text txtExpiryDate;
        [SerializeField] Text txtTurnover;
        [SerializeField] Image imgTurnoverFill;

        /// <summary>
        /// The highlighted tab button and the visible page. Both start null, so the first change
        /// only activates a page and deactivates nothing.
        /// </summary>
        TabButton currentTabButton;
        CanvasGroup currentCanvasGroupPage;

        /// <summary>
        /// True while a LeanTween fade is running; ChangePage and ChangeTabButton ignore requests
        /// until the completion callback clears it. A page swap is two 0.1 s fades, so it takes
        /// about 0.2 s.
        /// </summary>
        bool isTransitioning;
        const float transitionDuration = .1f;

        [Space(5)]
        [Header("Content parent references")]
        [SerializeField] ScrollRect srPrevious;
        [SerializeField] ScrollRect srCurrent;
        [SerializeField] ScrollRect srVip;
        /// <summary>
        /// Next-tournament pages are laid out horizontally inside this snap scroller; its
        /// _scroll_rect.content holds one page object for every itemPerPage entries.
        /// </summary>
        [SerializeField] UnityEngine.UI.Extensions.HorizontalScrollSnap scrollSnapNext;
        [SerializeField] ScrollSnapPagination mPagination;
        [SerializeField] HorizontalLayoutGroup paginationContentParentLayout;

        /// <summary>
        /// Cached from the scroll rects in Start. The generate methods parent new rows under these,
        /// so they rely on Start having run before the first data event.
        /// </summary>
        RectTransform rtPreviousContent;
        RectTransform rtCurrentContent;
        RectTransform rtVipContent;
        RectTransform rtNextContent;
        /// <summary>
        /// Entries per next-tournament page; for example, 7 entries give CeilToInt(7/3) = 3 pages.
        /// </summary>
        const int itemPerPage = 3;

        [Space(5)]
        [Header("UI animation references")]
        [SerializeField] ParticleSystem titleParticleBack;
        [SerializeField] ParticleSystem titleParticleFront;
        [SerializeField] Animator panelBgAnimator;

        TournamentTabType currentTab;
        
        TournamentController mTournamentController;

        /// <summary>
        /// Data lists are replaced wholesale each time an event parses new data.
        /// previousTournamentDataList stays null until OnLoginSuccess runs.
        /// </summary>
        List<TournamentData> previousTournamentDataList;
        List<TournamentSessionData> currentNormalTournamentSessionList;
        List<TournamentSessionData> currentVipTournamentSessionList;
        List<TournamentSessionData> nextTournamentDataGroupList;

        /// <summary>
        /// View pools indexed by display position. New views are added when a list outgrows its
        /// pool, and existing ones receive new data through InsertData; this code never removes
        /// entries.
        /// </summary>
        List<TournamentSessionDataViewDetail> currentNormalTournamentDataReference = new List<TournamentSessionDataViewDetail>();
        List<TournamentSessionDataViewDetail> currentVipTournamentDataReference = new List<TournamentSessionDataViewDetail>();
        List<TournamentDataViewDetail> previousTournamentDataReference = new List<TournamentDataViewDetail>();
        List<TournamentDataViewSummaryParent> nextTournamentDataReference = new List<TournamentDataViewSummaryParent>();
        List<GameObject> nextTournamentPageObject = new List<GameObject>();

        /// <summary>
        /// Set by OnLoginSuccess. It keeps ChangeTab from stopping timers or requesting data before
        /// login, as happens when Start first calls ChangeTab.
        /// </summary>
        bool hasLogin;
        bool hasTournamentEnd;
        bool hasTournamentStart;

        /// <summary>
        /// Set when a current list meets a new session id, and consumed the next time the previous
        /// or next tab opens. As a result, those lists are re-requested at most once per new
        /// session.
        /// </summary>
        bool doRefreshPrevious;
        bool doRefreshNext;

        float currRefreshTime;
        /// <summary>
        /// Starts at 0, so the first rendered session with a non-zero id raises both refresh flags.
        /// </summary>
        int currentSessionId;
        /// <summary>
        /// One-shot latches. When the first resolved session has sessionId -1 and its latch is 0,
        /// the matching views are reset once and the latch goes to 1. OnReceiveCurrentSessionRoom
        /// sets it back to 0 when it rebuilds the list.
        /// </summary>
        [SerializeField] int tempNormalSessionId;
        [SerializeField] int tempVIPSessionId;
        
        /// <summary>
        /// Every tab button starts inactive and gets a click listener, then the current tab is
        /// opened. Because hasLogin is still false, only the highlight, page fade and session type
        /// change here, and no data is requested.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            btnActivePagePrevious.SetActive(false);
            btnActivePagePrevious.targetButton.onClick.AddListener(delegate { ChangeTab(TournamentTabType.previous); });

            btnActivePageCurrent.SetActive(false);
            btnActivePageCurrent.targetButton.onClick.AddListener(delegate { ChangeTab(TournamentTabType.current); });

            btnActivePageVip.SetActive(false);
            btnActivePageVip.targetButton.onClick.AddListener(delegate { ChangeTab(TournamentTabType.vip); });

            btnActivePageNext.SetActive(false);
            btnActivePageNext.targetButton.onClick.AddListener(delegate { ChangeTab(TournamentTabType.next); });
            
            ChangeTab(TournamentTabType.current);

            if (srPrevious != null) rtPreviousContent = srPrevious.content;
            if (srCurrent != null) rtCurrentContent = srCurrent.content;
            if (srVip != null) rtVipContent = srVip.content;
            if (scrollSnapNext != null) rtNextContent = scrollSnapNext._scroll_rect.content;
        }

        /// <summary>
        /// Only the button listeners are removed here; dispatcher handlers are removed separately
        /// through Cleanup.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            btnActivePagePrevious.targetButton.onClick.RemoveAllListeners();
            btnActivePageCurrent.targetButton.onClick.RemoveAllListeners();
            btnActivePageNext.targetButton.onClick.RemoveAllListeners();
            btnActivePageVip.targetButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Stores the controller used for the leaderboard, join-room and unlock actions, then
        /// registers five dispatcher handlers. It must run before login completes, or
        /// OnLoginSuccess never fires.
        /// </summary>
        public void Init(TournamentController _sceneController)
        {
            mTournamentController = _sceneController;

            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.tournamentLoginSuccess, OnLoginSuccess); //start
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.error, OnLoginFailed);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedCurrentSession, OnReceiveCurrentSession);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedCurrentSessionRoom, OnReceiveCurrentSessionRoom); //end
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.localeChanged, UpdateExpiryDate);
        }

        /// <summary>
        /// Removes exactly the five handlers that Init registered, including the localeChanged
        /// handler.
        /// </summary>
        public void Cleanup()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.tournamentLoginSuccess, OnLoginSuccess); //start
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.error, OnLoginFailed);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedCurrentSession, OnReceiveCurrentSession);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedCurrentSessionRoom, OnReceiveCurrentSessionRoom); //end

            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.localeChanged, UpdateExpiryDate);
        }

        /// <summary>
        /// The title particles are switched on and off with the popup's visibility.
        /// </summary>
        public override void ShowPopup()
        {
            base.ShowPopup();
            titleParticleBack.gameObject.SetActive(true);
            titleParticleFront.gameObject.SetActive(true);
        }

        public override void HidePopup()
        {
            base.HidePopup();
            titleParticleBack.gameObject.SetActive(false);
            titleParticleFront.gameObject.SetActive(false);
        }

        /// <summary>
        /// Parses previous and next data from the raw info strings on the manager, then fills the
        /// ticket balances, turnover text and turnover fill from the player's login progress.
        /// </summary>
        void OnLoginSuccess()
        {
            previousTournamentDataList = TournamentData.ResolvePreviousTournamentData(TournamentGameManager.Instance.previousSessionRoomInfoString);
            nextTournamentDataGroupList = TournamentSessionData.ResolveNextTournamentSession(TournamentGameManager.Instance.nextSessionRoomInfoString);

            txtRemainingTicket.text = TournamentGameManager.Instance.mTournamentPlayerLoginData.progress.ticketBalance.ToString();
            txtRemainingVipTicket.text = TournamentGameManager.Instance.mTournamentPlayerLoginData.progress.vipTicketBalance.ToString();
            txtTurnover.text = TournamentGameManager.Instance.mTournamentPlayerLoginData.progress.GetTurnover();
            imgTurnoverFill.fillAmount = TournamentGameManager.Instance.mTournamentPlayerLoginData.progress.GetTurnoverProgress();
            // Set before the lists are generated, so any later ChangeTab call stops old timers and
            // issues refresh requests.
            hasLogin = true;

            GeneratePastTournamentList();
            GenerateNextTournamentList();
            UpdateExpiryDate();
        }

        void OnLoginFailed()
        {
        }

        /// <summary>
        /// The session type was set by ChangeTab before it asked for a refresh, so the response is
        /// parsed into the list of the tab that requested it; any unknown type falls through to
        /// normal.
        /// </summary>
        void OnReceiveCurrentSession()
        {
            switch (TournamentGameManager.Instance.mCurrentTournamentSessionType)
            {
                default:
                case TournamentSessionType.normal:
                    currentNormalTournamentSessionList = TournamentSessionData.ResolveCurrentTournamentSession(TournamentGameManager.Instance.currentNormalSessionInfoString);
                    // current room session is refreshing when player is playing game. DO NOT allow to generate the list if not returning to landing.
                    if (!TournamentGameManager.Instance.GetHasUnfinishedGame()) GenerateCurrentNormalTournamentList();
                    // A first session with sessionId -1 resets every pooled normal view. The latch
                    // stops this from repeating on each refresh until a room update rebuilds the
                    // list.
                    if (currentNormalTournamentSessionList.Count > 0 && currentNormalTournamentSessionList[0].sessionId == -1 && tempNormalSessionId==0)
                    {
                        for (int i = 0; i < currentNormalTournamentDataReference.Count; i++)
                        {
                            currentNormalTournamentDataReference[i].Reset();
                        }
                        tempNormalSessionId++;
                    }
                    break;

                case TournamentSessionType.vip:
                    currentVipTournamentSessionList = TournamentSessionData.ResolveCurrentTournamentSession(TournamentGameManager.Instance.currentVipSessionInfoString);
                    if (!TournamentGameManager.Instance.GetHasUnfinishedGame())GenerateCurrentVipTournamentList();
                    // Same one-shot reset as the normal branch, applied to the VIP views with the
                    // VIP latch.
                    if (currentVipTournamentSessionList.Count > 0 && currentVipTournamentSessionList[0].sessionId == -1 && tempVIPSessionId == 0)
                    {
                        for (int i = 0; i < currentVipTournamentDataReference.Count; i++)
                        {
                            currentVipTournamentDataReference[i].Reset();
                        }
                        tempVIPSessionId++;
                    }
                    break;
            }

            // Looks for the previous entry whose session id and room id match the last game
            // played, then opens its leaderboard followed by the winning popup. Only the first
            // match is used, and nothing opens if none matches. This reads
            // previousTournamentDataList, which OnLoginSuccess fills.
            if (TournamentGameManager.Instance.GetHasLastGameResult())
            {
                for (int i = 0; i < previousTournamentDataList.Count; i++)
                {
                    // find the match data and call detail panel
                    if (previousTournamentDataList[i].SessionId == TournamentGameManager.Instance.PreviousSessionId &&
                        previousTournamentDataList[i].RoomId == TournamentGameManager.Instance.PreviousRoomId)
                    {
                        mTournamentController.DoEnterLeaderboard(previousTournamentDataList[i]);
                        mTournamentController.DoEnterWinningPopup();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Merges room info into the session list already resolved by OnReceiveCurrentSession, so
        /// that event must have arrived first.
        /// </summary>
        void OnReceiveCurrentSessionRoom()
        {
            switch (TournamentGameManager.Instance.mCurrentTournamentSessionType)
            {
                default:
                case TournamentSessionType.normal:
                    currentNormalTournamentSessionList = TournamentSessionData.ResolveCurrentTournamentSessionRooms(currentNormalTournamentSessionList, TournamentGameManager.Instance.currentNormalSessionRoomInfoString);
                    if (TournamentGameManager.Instance.GetHasUnfinishedGame())
                    {
                        // Locates the joined session and room by their ids and rejoins them.
                        // Enumerable.First throws InvalidOperationException when either lookup
                        // finds no match.
                        TournamentData data =
                           currentNormalTournamentSessionList
                           .First(x => x.sessionId == TournamentGameManager.Instance.JoinedSessionId)
                           .tournamentData
                           .First(x => x.RoomId == TournamentGameManager.Instance.JoinedRoomId);
                        mTournamentController.DoJoinRoom(data);
                    }
                    else{
                        GenerateCurrentNormalTournamentList();
                        tempNormalSessionId = 0;
                    }
                    break;

                case TournamentSessionType.vip:
                    // Same flow as the normal branch, using the VIP list and the VIP latch.
                    currentVipTournamentSessionList = TournamentSessionData.ResolveCurrentTournamentSessionRooms(currentVipTournamentSessionList, TournamentGameManager.Instance.currentNormalSessionRoomInfoString);
                    if (TournamentGameManager.Instance.GetHasUnfinishedGame())
                    {
                        TournamentData data =
                           currentVipTournamentSessionList
                           .First(x => x.sessionId == TournamentGameManager.Instance.JoinedSessionId)
                           .tournamentData
                           .First(x => x.RoomId == TournamentGameManager.Instance.JoinedRoomId);
                        mTournamentController.DoJoinRoom(data);
                    }
                    else{
                        GenerateCurrentVipTournamentList();
                        tempVIPSessionId = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each previous entry is shown in the pooled view at the same index; a new view is
        /// instantiated only when the index is past the end of the pool. With an empty list the
        /// loop never runs, so the empty overlay keeps whatever state it had.
        /// </summary>
        void GeneratePastTournamentList()
        {
            for (int i = 0; i < previousTournamentDataList.Count; i++)
            {
                cgEmptyPrevious.EnableCanvasGroup(false, true);

                TournamentDataViewDetail currentData = null;
                if (i >= previousTournamentDataReference.Count)
                {
                    GameObject _obj = GameObject.Instantiate(prefabPreviousTournamentDetail);
                    currentData = _obj.GetComponent<TournamentDataViewDetail>();
                    // SetParent keeps the world transform, so the local position and scale are
                    // reset afterwards to let the row sit correctly in the content layout.
                    currentData.transform.SetParent(rtPreviousContent.transform);
                    currentData.transform.localPosition = Vector3.zero;
                    currentData.transform.localScale = Vector3.one;

                    currentData.OnEnterTournamentDataClick.AddListener(OnActiveLeaderboardClick);
                    currentData.InsertData(previousTournamentDataList[i]);
                    // The divider is chosen when the view is created, and is shown for every index
                    // except the last.
                    currentData.ShowDivider((i < previousTournamentDataList.Count - 1) ? true : false);
                    previousTournamentDataReference.Add(currentData);
                }
                else
                {
                    currentData = previousTournamentDataReference[i];
                    currentData.InsertData(previousTournamentDataList[i]);
                }
            }
            // Vertical scrolling is turned off when there are two entries or fewer.
            if (previousTournamentDataList.Count <= 2) srPrevious.vertical = false;

        }

        /// <summary>
        /// Exits unless the current tab is open and the game is on the landing page. Sessions with
        /// null tournamentData are skipped, and the pool is indexed by showItemCount rather than i.
        /// For example, sessions [A, null, B] render A in view 0 and B in view 1.
        /// </summary>
        void GenerateCurrentNormalTournamentList()
        {
            if (currentTab != TournamentTabType.current) return;
            if (TournamentGameManager.Instance.mCurrentTournamentPage != TournamentPage.landing) return;

            int showItemCount = 0;
            for (int i = 0; i < currentNormalTournamentSessionList.Count; i++)
            {
                if (currentNormalTournamentSessionList[i].tournamentData == null) continue;

                TournamentSessionDataViewDetail currentData = null;
                if (showItemCount >= currentNormalTournamentDataReference.Count)
                {
                    GameObject _obj = GameObject.Instantiate(prefabCurrentTournamentDetail);
                    currentData = _obj.GetComponent<TournamentSessionDataViewDetail>();
                    currentData.transform.SetParent(rtCurrentContent.transform);
                    currentData.transform.localPosition = Vector3.zero;
                    currentData.transform.localScale = Vector3.one;

                    currentData.OnActiveLeaderboard.AddListener(OnActiveLeaderboardClick);
                    currentData.OnJoinTournament.AddListener(OnJoinRoomClick);
                    currentData.OnTournamentUnlock.AddListener(OnTournamentUnlock);
                    currentData.InsertData(currentNormalTournamentSessionList[i]);
                    // The divider test uses the raw index and the full list count, not the count
                    // of rendered rows.
                    currentData.ShowDivider((i < currentNormalTournamentSessionList.Count - 1) ? true : false);

                    currentNormalTournamentDataReference.Add(currentData);
                }
                else
                {
                    currentData = currentNormalTournamentDataReference[showItemCount];
                    currentData.InsertData(currentNormalTournamentSessionList[i]);
                }

                // A change of session id marks the previous and next tabs for a refetch the next
                // time they open.
                if (currentNormalTournamentSessionList[i].sessionId != currentSessionId)
                {
                    currentSessionId = currentNormalTournamentSessionList[i].sessionId;
                    doRefreshPrevious = doRefreshNext = true;
                }

                showItemCount++;
            }

            // The countdown follows the first room of the first session. Upcoming refreshes
            // session info after RemainingSecondsStart + 1 seconds, for example 31 s when the
            // start is 30 s away. Ongoing calls ResetAllData after RemainingSecondsEnd + 1
            // seconds. Other statuses schedule nothing.
            if (currentNormalTournamentSessionList.Count > 0 && currentNormalTournamentSessionList[0].tournamentData!=null && currentNormalTournamentSessionList[0].tournamentData.Length > 0)
            {
                TournamentData data = currentNormalTournamentSessionList[0].tournamentData[0];
                switch (data.mTournamentStatus)
                {
                    case TournamentStatus.Upcoming:
                        TournamentGameManager.Instance.DoGlobalTimestampCountdown(data.RemainingSecondsStart + 1, delegate {
                            TournamentGameManager.Instance.DoRefreshSessionInfo(TournamentGameManager.Instance.mCurrentTournamentSessionType);
                        });
                        break;
                    case TournamentStatus.Ongoing:
                        TournamentGameManager.Instance.DoGlobalTimestampCountdown(data.RemainingSecondsEnd + 1, TournamentGameManager.Instance.ResetAllData);
                        break;
                }
            }
            // With two items or fewer, vertical scrolling is turned off. It is turned back on
            // when the list grows beyond that.
            srCurrent.vertical = showItemCount > 2;
        }

        /// <summary>
        /// VIP counterpart of the normal builder. It is guarded by the VIP tab, shows the empty
        /// overlay when there are no sessions, and fills the VIP pool under the VIP content.
        /// </summary>
        void GenerateCurrentVipTournamentList()
        {
            if (currentTab != TournamentTabType.vip) return;
            if (TournamentGameManager.Instance.mCurrentTournamentPage != TournamentPage.landing) return;

            // The overlay checks the session count, so a list whose sessions all have null
            // tournamentData renders no rows and still hides the overlay.
            if (cgEmptyVip!=null)cgEmptyVip.EnableCanvasGroup(currentVipTournamentSessionList.Count == 0, false);

            int showItemCount = 0;
            for (int i = 0; i < currentVipTournamentSessionList.Count; i++)
            {
                if (currentVipTournamentSessionList[i].tournamentData == null) continue;

                TournamentSessionDataViewDetail currentData = null;
                if (showItemCount >= currentVipTournamentDataReference.Count)
                {
                    GameObject _obj = GameObject.Instantiate(prefabCurrentTournamentDetail);
                    currentData = _obj.GetComponent<TournamentSessionDataViewDetail>();
                    currentData.transform.SetParent(rtVipContent.transform);
                    currentData.transform.localPosition = Vector3.zero;
                    currentData.transform.localScale = Vector3.one;

                    currentData.OnActiveLeaderboard.AddListener(OnActiveLeaderboardClick);
                    currentData.OnJoinTournament.AddListener(OnJoinRoomClick);
                    currentData.OnTournamentUnlock.AddListener(OnTournamentUnlock);
                    currentData.InsertData(currentVipTournamentSessionList[i]);
                    currentData.ShowDivider((i < currentVipTournamentSessionList.Count - 1) ? true : false);

                    currentVipTournamentDataReference.Add(currentData);
                }
                else
                {
                    currentData = currentVipTournamentDataReference[showItemCount];
                    currentData.InsertData(currentVipTournamentSessionList[i]);
                }

                if (currentVipTournamentSessionList[i].sessionId != currentSessionId)
                {
                    currentSessionId = currentVipTournamentSessionList[i].sessionId;
                    doRefreshPrevious = doRefreshNext = true;
                }
                showItemCount++;
            }

            // Same countdown rules as the normal list, based on the first VIP room.
            if (currentVipTournamentSessionList.Count > 0 && currentVipTournamentSessionList[0].tournamentData != null && currentVipTournamentSessionList[0].tournamentData.Length > 0)
            {
                TournamentData data = currentVipTournamentSessionList[0].tournamentData[0];
                switch (data.mTournamentStatus)
                {
                    case TournamentStatus.Upcoming:
                        TournamentGameManager.Instance.DoGlobalTimestampCountdown(data.RemainingSecondsStart + 1, delegate {
                            TournamentGameManager.Instance.DoRefreshSessionInfo(TournamentGameManager.Instance.mCurrentTournamentSessionType);
                        });
                        break;
                    case TournamentStatus.Ongoing:
                        TournamentGameManager.Instance.DoGlobalTimestampCountdown(data.RemainingSecondsEnd + 1, TournamentGameManager.Instance.ResetAllData);
                        break;
                }
            }
            srVip.vertical = showItemCount > 2;
        }

        /// <summary>
        /// The page count is CeilToInt(count / itemPerPage). Surplus page objects are deactivated,
        /// missing pages are created or reactivated, and entries are then placed three per page.
        /// For example, 7 entries fall on pages 0,0,0,1,1,1,2.
        /// </summary>
        void GenerateNextTournamentList()
        {
            int totalPage = Mathf.CeilToInt((float)nextTournamentDataGroupList.Count / itemPerPage);
            // childCount includes inactive children, so pages hidden earlier still count here.
            int currentPage = rtNextContent.childCount;

            // deactive unuse page
            if (currentPage > totalPage)
            {
                for (int i = currentPage - 1; i >= totalPage; i--)
                {
                    if (rtNextContent.GetChild(i).gameObject.activeInHierarchy) rtNextContent.GetChild(i).gameObject.SetActive(false);
                }
            }
            // generate page
            for (int i = 0; i < totalPage; i++)
            {
                if (i >= nextTournamentPageObject.Count)
                {
                    GameObject _obj = GameObject.Instantiate(prefabTournamentSummaryPage);
                    _obj.transform.SetParent(rtNextContent.transform);
                    _obj.transform.localPosition = Vector3.zero;
                    _obj.transform.localScale = Vector3.one;

                    nextTournamentPageObject.Add(_obj);
                }
                else
                {
                    //reuse
                    if (!(rtNextContent.GetChild(i).gameObject.activeInHierarchy)) rtNextContent.GetChild(i).gameObject.SetActive(true);
                }
            }

            // render data
            int currPage = 0;
            int currItemPerPage = 0;
            for (int i = 0; i < nextTournamentDataGroupList.Count; i++)
            {
                // The page index advances before the entry is placed once the current page already
                // holds itemPerPage rows.
                if (currItemPerPage >= itemPerPage)
                {
                    currPage++;
                    currItemPerPage = 0;
                }

                if (i >= nextTournamentDataReference.Count)
                {
                    GameObject _obj = GameObject.Instantiate(prefabTournamentSummaryParent);
                    TournamentDataViewSummaryParent currentData = _obj.GetComponent<TournamentDataViewSummaryParent>();
                    currentData.InsertData(nextTournamentDataGroupList[i]);
                    _obj.transform.SetParent(nextTournamentPageObject[currPage].transform);
                    _obj.transform.localPosition = Vector3.zero;
                    _obj.transform.localScale = Vector3.one;
                    nextTournamentDataReference.Add(currentData);
                    // The divider is hidden for the last slot on a page and for the last entry
                    // overall. For example, with 5 entries, slots 0 and 1 on page 0 get a divider
                    // while slot 2 does not.
                    currentData.ShowDivider((currItemPerPage < itemPerPage - 1 && i < nextTournamentDataGroupList.Count - 1) ? true : false);
                }
                else
                {
                    // Reused rows keep the page parent they were created under; only their data is
                    // replaced.
                    nextTournamentDataReference[i].InsertData(nextTournamentDataGroupList[i]);
                }

                currItemPerPage++;
            }
            // currPage is the index of the last page used, so horizontal scrolling is enabled only
            // when there are more than itemPerPage entries. With no entries it stays 0.
            scrollSnapNext._scroll_rect.horizontal = currPage >= 1;
            scrollSnapNext.UpdateLayout();
            mPagination.Init(scrollSnapNext, totalPage);
        }

        /// <summary>
        /// Returns on the same tab. currentTab is updated before the switch so that the builders'
        /// tab guard accepts the refresh responses triggered below. After login, the refresh loop
        /// and countdown are stopped first, so timers scheduled for the old tab do not fire.
        /// </summary>
        void ChangeTab(TournamentTabType _tab)
        {
            if (currentTab == _tab) return;
            currentTab = _tab;

            if (hasLogin)
            {
                TournamentGameManager.Instance.StopRefreshData();
                TournamentGameManager.Instance.StopCountdown();
            }

            switch (currentTab)
            {
                case TournamentTabType.previous:
                    ChangeTabButton(btnActivePagePrevious);
                    ChangePage(cgPagePrevious);
                    for (int i = 0; i < currentNormalTournamentDataReference.Count; i++)
                    {
                        currentNormalTournamentDataReference[i].Reset();
                    }
                    // The previous list is re-requested only when a new session was seen since the
                    // last request.
                    if (hasLogin && doRefreshPrevious)
                    {
                        doRefreshPrevious = false;
                        TournamentGameManager.Instance.DoConnectionPreviousSessionInfo();
                    }
                    break;
                case TournamentTabType.current:
                    ChangeTabButton(btnActivePageCurrent);
                    ChangePage(cgPageCurrent);
                    // The session type is set before the refresh, because OnReceiveCurrentSession
                    // uses it to pick which list to parse.
                    TournamentGameManager.Instance.mCurrentTournamentSessionType = TournamentSessionType.normal;
                    if (hasLogin) TournamentGameManager.Instance.DoRefreshSessionInfo(TournamentGameManager.Instance.mCurrentTournamentSessionType);
                    break;
                case TournamentTabType.vip:
                    ChangeTabButton(btnActivePageVip);
                    ChangePage(cgPageVip);
                    TournamentGameManager.Instance.mCurrentTournamentSessionType = TournamentSessionType.vip;
                    if (hasLogin) TournamentGameManager.Instance.DoRefreshSessionInfo(TournamentGameManager.Instance.mCurrentTournamentSessionType);
                    break;
                case TournamentTabType.next:
                    ChangeTabButton(btnActivePageNext);
                    ChangePage(cgPageNext);

                    // Disabling and re-enabling the layout group marks the pagination row for a
                    // layout rebuild.
                    paginationContentParentLayout.enabled = false;
                    paginationContentParentLayout.enabled = true;
                    
                    for (int i = 0; i < currentNormalTournamentDataReference.Count; i++)
                    {
                        currentNormalTournamentDataReference[i].Reset();
                    }
                    for (int i = 0; i < nextTournamentDataReference.Count; i++)
                    {
                        // Each next-tournament row is scrolled back to the top whenever this tab
                        // opens.
                        nextTournamentDataReference[i].ScrollTop();
                    }
                    if (hasLogin && doRefreshNext)
                    {
                        doRefreshNext = false;
                        TournamentGameManager.Instance.DoConnectionNextSessionInfo();
                    }
                    break;
            }
        }

        /// <summary>
        /// Deactivates the previously highlighted button and activates the target. Nothing happens
        /// when the target is already highlighted or a fade is running.
        /// </summary>
        void ChangeTabButton(TournamentLandingController.TabButton _target)
        {
            if (currentTabButton == _target || isTransitioning) return;
            if (currentTabButton != null) currentTabButton.SetActive(false);

            currentTabButton = _target;
            currentTabButton.SetActive(true);
        }

        /// <summary>
        /// The first page shown simply fades in. Later changes go through the two-step swap, and
        /// isTransitioning stays true until the last completion callback runs.
        /// </summary>
        void ChangePage(CanvasGroup _target)
        {
            if (currentCanvasGroupPage == _target || isTransitioning) return;

            isTransitioning = true;
            if (currentCanvasGroupPage == null)
            {
                LeanTween.alphaCanvas(_target, 1, transitionDuration).setOnComplete(delegate {
                    currentCanvasGroupPage = _target;
                    currentCanvasGroupPage.EnableCanvasGroup(true, false);
                    isTransitioning = false;
                });
            }
            else
            {
                ChangePage(currentCanvasGroupPage, _target);
            }
        }

        /// <summary>
        /// Fades _from out, disables the page recorded as current (the same page as _from when
        /// called from ChangePage), fades _to in, then records _to and enables it.
        /// </summary>
        void ChangePage(CanvasGroup _from, CanvasGroup _to)
        {
            LeanTween.alphaCanvas(_from, 0, transitionDuration).setOnComplete(delegate {
                currentCanvasGroupPage.EnableCanvasGroup(false, false);
                LeanTween.alphaCanvas(_to, 1, transitionDuration).setOnComplete(delegate {
                    isTransitioning = false;

                    currentCanvasGroupPage = _to;
                    currentCanvasGroupPage.EnableCanvasGroup(true, false);
                    // Moving the page's parent to the last sibling draws it above the other pages.
                    currentCanvasGroupPage.transform.parent.SetAsLastSibling();
                });
            });
        }

        /// <summary>
        /// Resets the pooled normal views before the controller opens the leaderboard for the
        /// chosen entry.
        /// </summary>
        void OnActiveLeaderboardClick(TournamentData _data)
        {
            for (int i = 0; i < currentNormalTournamentDataReference.Count; i++)
            {
                currentNormalTournamentDataReference[i].Reset();
            }
            mTournamentController.DoEnterLeaderboard(_data);
        }

        void OnJoinRoomClick(TournamentData _data)
        {
            mTournamentController.DoJoinRoom(_data);
        }

        /// <summary>
        /// Fires the background animator's "blast" trigger, then passes the unlock to the
        /// controller.
        /// </summary>
        void OnTournamentUnlock(TournamentData _data)
        {
            panelBgAnimator.SetTrigger("blast");
            mTournamentController.DoTournamentUnlocked(_data);
        }

        /// <summary>
        /// The localized "tournament_expired" string is used as a format whose first argument is
        /// the ticket expiry date from the login data. It runs after login and again on each
        /// localeChanged event.
        /// </summary>
        void UpdateExpiryDate()
        {
            txtExpiryDate.text = string.Format(TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_expired"),
                TournamentGameManager.Instance.mTournamentPlayerLoginData.ticketExpiredDate);
        }

        void OnTournamentStart(TournamentData _data)
        {

        }

        void OnTournamentEnd(TournamentData _data)
        {

        }
    }
}
