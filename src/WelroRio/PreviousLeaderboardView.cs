/*
 * Shows the final leaderboard for one past room type, chosen by the serialized pageType, inside a
 * horizontal scroll snap. Opening the panel picks the room of that type from the manager's
 * currentShowingRoomDataArray. If that room differs from the cached one, it becomes
 * currentActiveRoomData and a leaderboard request is sent; otherwise the cached leaderboard is
 * redrawn. The reply arrives through the receivedPreviousLeaderboard event, whose handler fills
 * the rank rows (adding rows as needed), the viewer's own row and the match details. Closing the
 * panel hides all of this, so the next opening starts blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using BriveMex;
using Object = UnityEngine.Object;

namespace WelroRio
{
    public class PreviousLeaderboardView : BaseTournamentViewPrototype
    {
        #region SerializedFields & Private Fields
        [SerializeField] private PreviousLeaderboardViewPlayerRank previousLeaderboardViewPlayerRankRef = null;
        /// <summary>
        /// Rank rows in display order. The pre-placed rows come from the inspector, and extra rows
        /// are appended at runtime and never removed.
        /// </summary>
        [SerializeField] private List<PreviousLeaderboardViewPlayerRank> playerRankArray = null;
        /// <summary>
        /// A separate row that repeats the viewing player's own entry.
        /// </summary>
        [SerializeField] private PreviousLeaderboardViewPlayerRank playerSelfRef = null;
        [SerializeField] private ScrollRect playerListScrollRect = null;
        [SerializeField] private CanvasRenderer crTopGlow = null, crBottomGlow = null;
        [SerializeField] private HorizontalScrollSnap scrollSnap = null;

        private CanvasGroup _tournamentDetail;
        private Text _txtParticipant, _txtDate, _txtTime;
        /// <summary>
        /// Room and leaderboard last loaded; together they decide whether opening the panel needs a
        /// new request.
        /// </summary>
        private TournamentRoomData _tournamentData;
        private LeaderboardData _leaderboardData;
        private RectTransform _playerListParent;
        private bool _hasStarted = false;
        #endregion

        [Header("PreviousLeaderboardView Attributes")]
        [SerializeField] protected TournamentRoomType pageType = TournamentRoomType.NONE;
        
        protected override void Awake ()
        {
            base.Awake();
            _tournamentDetail = transform.Find("content/parentMatchDetail").GetComponent<CanvasGroup>();
            // The details stay hidden until leaderboard data has been shown.
            _tournamentDetail.alpha = 0;
            _txtParticipant = transform.Find("content/parentMatchDetail/txtParticipants").GetComponent<Text>();
            _txtDate = transform.Find("content/parentMatchDetail/txtDate").GetComponent<Text>();
            _txtTime = transform.Find("content/parentMatchDetail/txtTimer").GetComponent<Text>();

            // leaderboard
            _playerListParent = playerListScrollRect.content.GetComponent<RectTransform>();
            for (int i = 0; i < playerRankArray.Count; i++)
            {
                playerRankArray[i].Initialize();
                // Rows start hidden, and Hide also turns them edge-on, so their first UpdateData
                // flips them into view.
                playerRankArray[i].Hide();
            }
            playerSelfRef.Initialize();
            playerSelfRef.Hide();
        }

        protected override void Start ()
        {
            base.Start();
            // Horizontal dragging is turned off, so pages change only through ChangePage in
            // OnCustomShowView.
            scrollSnap._scroll_rect.horizontal = false;
            _hasStarted = true;
            OnEnable();
        }

        /// <summary>
        /// Registers again on each enable what OnDisable removes. The first time runs from Start,
        /// once the tournament manager has made its dispatcher.
        /// </summary>
        private void OnEnable ()
        {
            if (!_hasStarted) return;
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedPreviousLeaderboard, OnReceivePreviousLeaderboardData);
        }

        protected override void OnDisable ()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedPreviousLeaderboard, OnReceivePreviousLeaderboardData);
        }
        
        private void OnReceivePreviousLeaderboardData ()
        {
            if (TournamentGameManager.Instance.currentActiveRoomData == null) return;
            // The event carries no data of its own, so each view checks that the active room is of
            // its own type before reading the shared result.
            if (TournamentGameManager.Instance.currentActiveRoomData.mTournamentType != pageType) return;
            _leaderboardData = TournamentGameManager.Instance.resolvedPreviousLeaderboardData;
            // _tournamentData is set only in OnOpeningPanel, so a reply that arrives before this
            // view has ever been opened is ignored.
            if (_tournamentData == null || _leaderboardData == null) return;

            for (int i = 0; i < _leaderboardData.playerDataArr.Length; i++)
            {
                // Existing rows are reused in order, and a row is created from the prefab once the
                // list runs out. If the new list is shorter, rows past its end keep their earlier
                // state.
                if (i >= playerRankArray.Count)
                {
                    PreviousLeaderboardViewPlayerRank newPlayerRank = Instantiate(previousLeaderboardViewPlayerRankRef, _playerListParent, false);
                    newPlayerRank.Initialize();
                    newPlayerRank.Hide();
                    // The delay staggers each row's flip: row 0 starts at once and row 10 starts
                    // after 0.5 seconds.
                    newPlayerRank.UpdateData(_leaderboardData.playerDataArr[i], i * 0.05f);
                    newPlayerRank.Show();
                    playerRankArray.Add(newPlayerRank);
                }
                else
                {
                    playerRankArray[i].UpdateData(_leaderboardData.playerDataArr[i], i * 0.05f);
                    playerRankArray[i].Show();
                    playerRankArray[i].EnableDivider(true);
                }
            }

            if (_leaderboardData.playerDataArr.Length > 0)
            {
                // The last filled row drops its divider. With 8 players that is row 7, even when
                // more rows exist.
                playerRankArray[_leaderboardData.playerDataArr.Length - 1].EnableDivider(false);
            }

            if (_leaderboardData.playerRanking > 0)
            {
                // playerRanking is a 1-based index into playerDataArr, so rank 3 shows element 2.
                // A value of 0 or less takes the else branch and hides the row.
                playerSelfRef.UpdateData(_leaderboardData.playerDataArr[_leaderboardData.playerRanking - 1]);
                playerSelfRef.Show();
            }
            else
            {
                playerSelfRef.Hide();
            }
            
            // details
            _txtParticipant.text = _tournamentData.ParticipatedPlayers;
            _txtDate.text = _tournamentData.EndDate;
            _txtTime.text = _tournamentData.EndTime;
            _tournamentDetail.alpha = 1;
            // The test counts rows rather than players, so it reflects the longest list shown so
            // far; scrolling turns on above six rows.
            playerListScrollRect.vertical = playerRankArray != null && playerRankArray.Count > 6;
        }

        protected override void OnOpeningPanel ()
        {
            if (TournamentGameManager.Instance.currentShowingRoomDataArray == null) return;
            // The more-info click filled this array with rooms of one session. This view takes the
            // first room of its own type and returns if there is none.
            TournamentRoomData tournamentData = TournamentGameManager.Instance.currentShowingRoomDataArray.FirstOrDefault(x => x.mTournamentType == pageType);
            if (tournamentData == null) return;
            // Data is re-requested when nothing is cached, or when the session or the room differs
            // from the cached one.
            if (_tournamentData == null || _leaderboardData == null ||
                (_tournamentData.SessionId != tournamentData.SessionId || _tournamentData.RoomId != tournamentData.RoomId))
            {
                _tournamentData = tournamentData;
                // The room is marked active before the request, so the reply handler's type check
                // passes for this view.
                TournamentGameManager.Instance.currentActiveRoomData =
                    TournamentGameManager.Instance.currentShowingRoomDataArray.First(r => r.SessionId == _tournamentData.SessionId && r.RoomId == _tournamentData.RoomId);
                TournamentGameManager.Instance.DoConnectionGetPreviousLeaderboard();
            }
            else if (_leaderboardData != null)
            {
                // Cached path: the row list already grew to this player count when the data first
                // arrived, so the indexes are in range.
                for (int i = 0; i < _leaderboardData.playerDataArr.Length; i++)
                {
                    playerRankArray[i].UpdateData(_leaderboardData.playerDataArr[i], i * 0.05f);
                    playerRankArray[i].Show();
                }

                if (_leaderboardData.playerRanking > 0)
                {
                    playerSelfRef.UpdateData(_leaderboardData.playerDataArr[_leaderboardData.playerRanking - 1]);
                    playerSelfRef.Show();
                }
                else
                {
                    playerSelfRef.Hide();
                }
                
                _tournamentDetail.alpha = 1;
            }
            
            playerListScrollRect.vertical = playerRankArray != null && playerRankArray.Count > 6;
            
            // Listeners are cleared first so that repeated openings don't stack the handler.
            playerListScrollRect.onValueChanged.RemoveAllListeners();
            playerListScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
            playerListScrollRect.ScrollToTop();
            OnScrollRectValueChanged(Vector2.one);
        }
        
        private void OnScrollRectValueChanged (Vector2 _pos)
        {
            // With fewer than four rows both glows stay at full alpha. Otherwise they fade at the
            // ends of the list as in the session list, so a position of 0.9 gives the top glow
            // 0.5.
            if (playerRankArray == null || playerRankArray.Count < 4)
            {
                crTopGlow.SetAlpha(1);
                crBottomGlow.SetAlpha(1);
            }
            else
            {
                crTopGlow.SetAlpha(playerListScrollRect.verticalNormalizedPosition > 0.8f ? (1 - playerListScrollRect.verticalNormalizedPosition) / 0.2f : 1);
                crBottomGlow.SetAlpha(playerListScrollRect.verticalNormalizedPosition < 0.2f ? playerListScrollRect.verticalNormalizedPosition / 0.2f : 1);
            }
            
        }

        protected override void OnOpenedPanel ()
        {
        }

        protected override void OnClosedPanel ()
        {
            for (int i = 0; i < playerRankArray.Count; i++)
            {
                playerRankArray[i].Hide();
            }
            playerSelfRef.Hide();
            _tournamentDetail.alpha = 0;
        }
        
        protected override void OnCustomShowView (Action _onComplete)
        {
            // The page index is the room type's numeric value minus one, so value 1 shows page 0.
            scrollSnap.ChangePage((int) pageType - 1);
            cgThisCanvasGroup.alpha = 1;
            cgThisCanvasGroup.interactable = true;
            cgThisCanvasGroup.blocksRaycasts = true;
            _onComplete();
        }

        protected override void OnCustomHideView (Action _onComplete)
        {
            // Running tweens on this object are stopped. Alpha stays at 1, so the view remains
            // drawn but ignores input.
            if (LeanTween.isTweening(gameObject))
                LeanTween.cancel(gameObject);
            cgThisCanvasGroup.alpha = 1;
            cgThisCanvasGroup.interactable = false;
            cgThisCanvasGroup.blocksRaycasts = false;
            _onComplete();
        }
    }
}
