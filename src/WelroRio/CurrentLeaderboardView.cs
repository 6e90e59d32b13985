/*
 * A leaderboard page for one tournament room type, set by pageType. When the panel opens, it takes
 * the first room of that type from the manager's list and asks for a leaderboard refresh if the
 * room is ongoing, or a session refresh otherwise. The receivedLeaderboard event brings
 * OnReceiveCurrentLeaderboardData, which fills and grows the pool of rank rows, updates the
 * participants, ticket cost and join button, and restarts the countdown. The flag
 * hasRefreshDataReturn links the stages: opening the panel clears it, applying leaderboard data
 * sets it, and the show completion waits on it. While the view is active, the countdown raises
 * OnTournamentAlmostEnd in its last ten seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using BriveMex;

namespace WelroRio
{
    public class CurrentLeaderboardView : BaseTournamentViewPrototype
    {
        [Header("CurrentLeaderboardView Attributes")]
        [SerializeField]
        protected TournamentRoomType pageType = TournamentRoomType.NONE;
        [SerializeField]
        private CurrentLeaderboardViewPlayerRank currentLeaderboardViewPlayerRankRef;
        [SerializeField]
        private List<CurrentLeaderboardViewPlayerRank> playerRankArray;
        [SerializeField]
        private ScrollRect playerListScrollRect;
        [SerializeField]
        private CanvasRenderer crTopGlow;
        [SerializeField]
        private CanvasRenderer crBottomGlow;
        [SerializeField]
        private GameObject indicatorJoinNow;
        [Header("Event Listener")]
        [SerializeField]
        private UnityEvent OnTournamentAlmostEnd = new UnityEvent();
        [SerializeField]
        private UnityEngine.UI.Extensions.HorizontalScrollSnap scrollSnap;

        private Text _txtParticipant;
        private Text _txtTime;
        private Text _txtTicketAmount;

        private Button _btnJoin;
        private Image _btnJoinBlocker;

        private Coroutine countDownCoroutine;
        /// <summary>
        /// Shared by the countdown coroutine and the lambda that sets the timer color.
        /// </summary>
        private long remainingSec = -1;
        private WaitForSeconds waitOneSec = new WaitForSeconds(1);
        private WaitUntil waitForRefreshCondition;
        /// <summary>
        /// Starts true, so a show that runs before any panel opening does not wait.
        /// </summary>
        private bool hasRefreshDataReturn = true;
        private string strSpinLeft = string.Empty;

        private TournamentRoomData _tournamentData;
        private LeaderboardData _leaderboardData;

        private RectTransform _playerListParent;
        private bool hasStarted = false;

        protected override void Awake()
        {
            base.Awake();
            // Built once and reused by every CoroutineWaitForData. It checks the flag each frame
            // and lets the coroutine go on once the flag is true.
            waitForRefreshCondition = new WaitUntil(()=>{
                bool condition = true;
                return hasRefreshDataReturn == condition;
            });
            _txtParticipant = transform.Find("content/parentParticipant/txtParticipants").GetComponent<Text>();
            _txtTime = transform.Find("content/parentTimer/txtTimer").GetComponent<Text>();
            _btnJoin = transform.Find("content/btnJoin").GetComponent<Button>();
            _btnJoin.onClick.AddListener(OnJoinGame);
            _btnJoinBlocker = _btnJoin.transform.Find("imgBlocker").GetComponent<Image>();
            // The blocker starts opaque. It is hidden only once leaderboard data reports that the
            // tournament is not full.
            _btnJoinBlocker.canvasRenderer.SetAlpha(1);
            _txtTicketAmount = transform.Find("content/btnJoin/txtTicket").GetComponent<Text>();

            _playerListParent = playerListScrollRect.content.GetComponent<RectTransform>();

            // The placed rows need Initialize before UpdateData or Hide can use their widgets.
            for (int i = 0; i < playerRankArray.Count; i++)
            {
                playerRankArray[i].Initialize();
                playerRankArray[i].Hide();
            }

            indicatorJoinNow.SetActive(false);

            // Runs last because it writes to the text, button and indicator fields looked up
            // above.
            OnNewSession();
		}

        protected override void Start()
        {
            base.Start();
            // Stops horizontal dragging of the snap scroll, so pages change only through
            // ChangePage.
            scrollSnap._scroll_rect.horizontal = false;
            hasStarted = true;
            OnEnable();
		}

        /// <summary>
        /// Registers again on each enable what OnDisable removes. The first time runs from Start,
        /// once the tournament manager has made its dispatcher.
        /// </summary>
        private void OnEnable()
        {
            if (!hasStarted) return;

            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.localeChanged, OnLocaleChanged);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedLeaderboard, OnReceiveCurrentLeaderboardData);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.newSession, OnNewSession);
            // Reloads the spin-left text at once, because a locale change while the view was
            // disabled was not received.
            OnLocaleChanged();
        }
        #region override

	    /// <summary>
	    /// Removes the listeners that OnEnable registers.
	    /// </summary>
	    protected override void OnDisable()
	    {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.localeChanged, OnLocaleChanged);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedLeaderboard, OnReceiveCurrentLeaderboardData);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.newSession, OnNewSession);
		}

        #endregion override

        private void OnLocaleChanged()
        {
            // Used as a composite format string, with the player's spin balance as argument {0}.
            strSpinLeft = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_spinLeft");
        }

        private void OnReceiveCurrentLeaderboardData()
        {
            // The leaderboard data is shared by every page, so each page ignores it unless the
            // active room is of its own type.
            if(Singleton<TournamentGameManager>.Instance.currentActiveRoomData == null)
            {
                return;
            }

            if(Singleton<TournamentGameManager>.Instance.currentActiveRoomData.mTournamentType != pageType)
            {
                return;
            }

            _leaderboardData = Singleton<TournamentGameManager>.Instance.resolvedCurrentLeaderboardData;

            // _tournamentData is set only in OnOpeningPanel, so leaderboard data that arrives
            // before this page has opened is ignored.
            if (_tournamentData == null || _leaderboardData == null)
            {
                return;
            }

            // Existing rows are reused by index, and extra ones are instantiated for later
            // indices. Each row starts its flip 0.05s after the one before, so row 4 starts at
            // 0.2s. Rows past the array's length are not touched here.
            for (int i = 0; i < _leaderboardData.playerDataArr.Length; i++)
            {
                if (i >= playerRankArray.Count)
                {
                    CurrentLeaderboardViewPlayerRank _playerData = Instantiate(currentLeaderboardViewPlayerRankRef, _playerListParent, false);
                    _playerData.Initialize();
                    _playerData.Hide();
                    _playerData.UpdateData(_leaderboardData.playerDataArr[i], i * 0.05f);
                    _playerData.UpdateSpinAmountLeft(string.Format(strSpinLeft, _leaderboardData.playerDataArr[i].SpinBalance));
                    _playerData.Show();
                    playerRankArray.Add(_playerData);
                }
                else
                {
                    playerRankArray[i].UpdateData(_leaderboardData.playerDataArr[i], i * 0.05f);
                    playerRankArray[i].UpdateSpinAmountLeft(string.Format(strSpinLeft, _leaderboardData.playerDataArr[i].SpinBalance));
                    playerRankArray[i].Show();
                    playerRankArray[i].EnableDivider(true);
                }
            }

            if(_leaderboardData.playerDataArr.Length > 0)
            {
                // The last filled row has no divider; with 5 players that is row index 4.
                playerRankArray[_leaderboardData.playerDataArr.Length - 1].EnableDivider(false);
            }

            _txtParticipant.text = _leaderboardData.ParticipatedPlayers;
            _txtTicketAmount.text = _tournamentData.RequiredTicket.ToString();
            
            indicatorJoinNow.SetActive(!_leaderboardData.IsTournamentFull);
            _btnJoin.interactable = !_leaderboardData.IsTournamentFull;
            _btnJoinBlocker.canvasRenderer.SetAlpha(_leaderboardData.IsTournamentFull ? 1f : 0f);

            // The leaderboard's server timestamp is passed in before RemainingSecondsEnd is read.
            _tournamentData.SetCurrentServerTimeStamp(_leaderboardData.currentServerTs);

            remainingSec = _tournamentData.RemainingSecondsEnd;
            // Only one countdown runs at a time; each new leaderboard restarts it from the fresh
            // remaining seconds.
            if(countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine((output) => {
                _txtTime.text = output;
                // The timer turns red at 10 seconds or fewer.
                _txtTime.color = (remainingSec <= 10) ? Color.red : Color.white;
            }));

            // Scrolling is on only with more than 6 rows, counting pooled rows that were not
            // filled this time.
            playerListScrollRect.vertical = (playerRankArray != null && playerRankArray.Count > 6);
            // Lets a pending CoroutineWaitForData go on and run the show completion.
            hasRefreshDataReturn = true;
        }

        /// <summary>
        /// Resets the labels to placeholders and blocks joining until leaderboard data arrives.
        /// Called from Awake and on the newSession event.
        /// </summary>
        private void OnNewSession()
        {
            _txtParticipant.text = "-";
            _txtTicketAmount.text = "-";
            _txtTime.text = "00:00";
            _txtTime.color = Color.white;
            _btnJoin.interactable = false;
            indicatorJoinNow.SetActive(false);
        }

        private void OnJoinGame()
        {
            Singleton<TournamentGameManager>.Instance.DoConnectionTournamentJoinRoom();
        }

        protected override void OnOpeningPanel()
        {
            if(Singleton<TournamentGameManager>.Instance.currentShowingRoomDataArray == null)
            {
                return;
            }
            
            TournamentRoomData _filteredRoomData = Singleton<TournamentGameManager>.Instance.currentShowingRoomDataArray.FirstOrDefault(x => x.mTournamentType.Equals(pageType));
            if(_filteredRoomData == null)
            {
                return;
            }
            
            // The room data is replaced when either the session id or the room id differs.
            if(_tournamentData == null || 
               (_tournamentData.SessionId != _filteredRoomData.SessionId || 
                _tournamentData.RoomId != _filteredRoomData.RoomId))
            {
                // A different session or room replaces the data, and its rows stay hidden until
                // new leaderboard data arrives. For the same room, the rows hidden by
                // OnClosedPanel are shown again.
                _tournamentData = _filteredRoomData;
            }
            else if(_leaderboardData != null)
            {
                for (int i = 0; i < _leaderboardData.playerDataArr.Length; i++)
                {
                    playerRankArray[i].Show();
                }
            }

            // Only an ongoing room becomes the manager's active room and gets a leaderboard
            // request, and only that leaderboard response sets hasRefreshDataReturn back to true.
            if(_tournamentData != null && _tournamentData.mTournamentStatus == TournamentStatus.Ongoing)
            {
                Singleton<TournamentGameManager>.Instance.currentActiveRoomData = _tournamentData;
                Singleton<TournamentGameManager>.Instance.currentActiveGameData = Singleton<TournamentGameManager>.Instance.GetGameDataById(_tournamentData.GameId);
                Singleton<TournamentGameManager>.Instance.DoRefreshLeaderboardInfo();
            }
            else
            {
                Singleton<TournamentGameManager>.Instance.DoRefreshSessionInfo();
            }

            playerListScrollRect.vertical = (playerRankArray != null && playerRankArray.Count > 6);
            // Clearing first keeps reopening the panel from stacking handlers, but it also removes
            // any other listeners on this scroll rect.
            playerListScrollRect.onValueChanged.RemoveAllListeners();
            playerListScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
            playerListScrollRect.ScrollToTop();
            // Cleared here so the show completion waits for the leaderboard requested above.
            hasRefreshDataReturn = false;
            // The argument is ignored; the glow reads the scroll position directly, so this sets
            // the starting glow.
            OnScrollRectValueChanged(Vector2.one);
        }

        private void OnScrollRectValueChanged(Vector2 _pos)
        {
            // With fewer than 4 rows, both glows stay fully visible.
            if(playerRankArray == null || playerRankArray.Count < 4)
            {
                crTopGlow.SetAlpha(1);
                crBottomGlow.SetAlpha(1);
            }
            else
            {
                // The top glow fades as the position moves from 0.8 to 1, which is the top: at 0.9
                // its alpha is 0.1/0.2 = 0.5. The bottom glow fades near 0 the same way: at 0.1
                // its alpha is 0.5.
                crTopGlow.SetAlpha(playerListScrollRect.verticalNormalizedPosition > 0.8f ? (1-playerListScrollRect.verticalNormalizedPosition)/0.2f : 1);
                crBottomGlow.SetAlpha(playerListScrollRect.verticalNormalizedPosition < 0.2f ? playerListScrollRect.verticalNormalizedPosition/0.2f : 1);
            }
        }

        protected override void OnOpenedPanel(){ }

        protected override void OnClosedPanel()
        {
            for (int i = 0; i < playerRankArray.Count; i++)
            {
                playerRankArray[i].Hide();
            }
        }

        protected override void OnCustomShowView(Action _onComplete)
        {
            // Moves the snap to this page before the view becomes visible and interactive.
            scrollSnap.ChangePage((int)pageType - 1);
            cgThisCanvasGroup.alpha = 1;
			cgThisCanvasGroup.interactable = true;
			cgThisCanvasGroup.blocksRaycasts = true;

            // _onComplete is held back until hasRefreshDataReturn is true.
            StartCoroutine(CoroutineWaitForData(_onComplete));
        }

        protected override void OnCustomHideView(Action _onComplete)
        {
            if(LeanTween.isTweening(gameObject))
            {
                LeanTween.cancel(gameObject);
            }

            // On hide the alpha stays 1; only interaction and raycasts are switched off, and the
            // completion runs at once.
            cgThisCanvasGroup.alpha = 1f;
            cgThisCanvasGroup.interactable = false;
			cgThisCanvasGroup.blocksRaycasts = false;

            _onComplete.Invoke();
        }

        /// <summary>
        /// Each pass formats remainingSec, reports it, waits one second and counts down by one. For
        /// example, 3725 gives "01:02:05", and 90000 (25 hours) gives "25:00:00".
        /// </summary>
        private IEnumerator RemainingTimeCountDownCoroutine(Action<string> _onUpdateTimer)
        {
            while(true)
            {
                TimeSpan timeSpan = TimeSpan.FromSeconds(remainingSec);
                string result = string.Empty;

                // The hours field holds the total hours, so days are counted in it.
                result = string.Format(  "{0}:{1}:{2}",
                                        Mathf.Max((int)timeSpan.TotalHours, 0).ToString("00"),
                                        Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"),
                                        Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00"));
                
                _onUpdateTimer(result);

                // A start value of zero or below shows "00:00:00" once and stops. A negative
                // TimeSpan gives negative parts, which the Max and Clamp calls above raise to
                // zero.
                if(remainingSec < 1)
                {
                    yield break;
                }

                yield return waitOneSec;
                remainingSec--;

                // This fires on every tick from 10 down to 1 while the view is active, so a
                // countdown that starts at 11 or more raises the event ten times.
                if(remainingSec > 0 && remainingSec <= 10 && IsActiveView == true)
                {
                    ProceedSessionRoomLastAlmostEnd();
                }

                if(remainingSec <= 0)
                {
                    if(IsActiveView == true)
                    {
                        ProceedSessionRoomEnd();
                    }
                    yield break;
                }
            }
        }

        private void ProceedSessionRoomLastAlmostEnd()
        {
            OnTournamentAlmostEnd.Invoke();
        }

        private void ProceedSessionRoomEnd() { }

        /// <summary>
        /// Unity resumes the coroutine on the first frame when the shared WaitUntil finds the flag
        /// true.
        /// </summary>
        private IEnumerator CoroutineWaitForData(Action _completeAction)
        {
            yield return waitForRefreshCondition;
            _completeAction();
        }
    }
}
