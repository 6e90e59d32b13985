/*
 * Landing page for the current session's match details. It listens for current-session,
 * session-room and new-session events from the tournament dispatcher. When data arrives, it
 * enables the navigator buttons for the available tournament types and moves the match-detail
 * navigator to a tab. Two flags make each of those actions happen once per opening, or once per
 * new session: closing the page or starting a new session clears them. A remembered tab keeps the
 * same tournament type selected until a new session resets it.
 */
using UnityEngine;
using BriveMex;

namespace WelroRio
{
	public class PageCurrentView : BaseLandingPageViewPrototype
	{
		[Header("PageCurrentView Attributes")]
		[SerializeField] private CurrentGameView[] matchDetailView = default;

		/// <summary>
		/// These latch after the first header refresh and the first redirect, and OnClosedPanel or
		/// OnNewSession clears them.
		/// </summary>
		private bool _hasRefreshHeader = default;
		private bool _hasRedirect = default;
		/// <summary>
		/// Set by OnNewSession so that the next current-session data redirects without waiting for
		/// the page to open.
		/// </summary>
		private bool _isNewSession = default;
		/// <summary>
		/// The tournament type last navigated to. -1 means none yet, and RedirectTo then picks the
		/// middle room.
		/// </summary>
		private int _previousTab = -1;
		/// <summary>
		/// Guards OnEnable so it registers nothing before Start has run.
		/// </summary>
		private bool _hasStarted = default;

		#region Unity Callback Methods

		protected override void Awake()
		{
			base.Awake();
			matchDetailView = GetComponentsInChildren<CurrentGameView>();
		}

		protected override void Start()
		{
			base.Start();
			_hasStarted = true;
			OnEnable();
		}

		/// <summary>
		/// Registers again on each enable what OnDisable removes. The first time runs from Start,
		/// once the tournament manager has made its dispatcher.
		/// </summary>
		private void OnEnable()
		{
			if (!_hasStarted) return;
			TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedCurrentSession, OnReceiveCurrentSessionData);
			TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedCurrentSessionRoom, OnReceiveCurrentSessionRoomData);
			TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.newSession, OnNewSession);
		}

		/// <summary>
		/// Removes the listeners that OnEnable registers.
		/// </summary>
		protected override void OnDisable()
		{
			TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedCurrentSession, OnReceiveCurrentSessionData);
			TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedCurrentSessionRoom, OnReceiveCurrentSessionRoomData);
			TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.newSession, OnNewSession);
		}
		#endregion

		#region Event Methods

		protected override void OnOpeningPanel()
		{
			// Both sources are tried in turn. After the first successful RedirectTo, _hasRedirect
			// makes the second call do nothing.
			BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).DeActiveAllNavigatorElements();
			if (TournamentGameManager.Instance.resolvedCurrentSessionData != null)
			{
				if (TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr != null && TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr.Length > 0)
				{
					if (TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr[0].tournamentData != null)
					{
						RedirectTo(TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr[0].tournamentData);
					}
				}
			}
			if (TournamentGameManager.Instance.resolvedCurrentSessionRoomData != null)
			{
				if (TournamentGameManager.Instance.resolvedCurrentSessionRoomData.tournamentRoomArr!= null)
				{
					RedirectTo(TournamentGameManager.Instance.resolvedCurrentSessionRoomData.tournamentRoomArr);
				}
			}
		}

		protected override void OnClosedPanel()
		{
			_hasRefreshHeader = false;
			_hasRedirect = false;
		}

		/// <summary>
		/// Each missing level of the data ends the method with no change. The header is refreshed
		/// at most once, and a redirect follows only when a new session has been flagged.
		/// </summary>
		private void OnReceiveCurrentSessionData()
		{
			if(TournamentGameManager.Instance.resolvedCurrentSessionData == null)
			{
				return;
			}

			if(TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr == null || TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr.Length == 0)
			{
				return;
			}
			
			if(TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr[0].tournamentData == null)
			{
				return;
			}

			RefreshHeaderButton(TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr[0].tournamentData);
			if (_isNewSession)
			{
				_isNewSession = false;
				RedirectTo(TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr[0].tournamentData);
			}
		}

		private void OnReceiveCurrentSessionRoomData()
		{
			if (TournamentGameManager.Instance.resolvedCurrentSessionRoomData == null)
			{
				return;
			}

			if (TournamentGameManager.Instance.resolvedCurrentSessionRoomData.tournamentRoomArr == null)
			{
				return;
			}

			RefreshHeaderButton(TournamentGameManager.Instance.resolvedCurrentSessionRoomData.tournamentRoomArr);
		}

		private void OnNewSession()
		{
			// Clearing the latches and the remembered tab lets the next data refresh the header
			// and redirect to the middle room again.
			_hasRefreshHeader = false;
			_hasRedirect = false;
			_previousTab = -1;
			_isNewSession = true;
		}

		private void RefreshHeaderButton(TournamentRoomData[] _roomData)
		{
			if (_roomData == null || _roomData.Length <= 0)
			{
				return;
			}

			if(_hasRefreshHeader)
			{
				return;
			}
			_hasRefreshHeader = true;

			// Tournament types are copied into an integer array, one for each room. Both
			// navigators get the same set.
			int[] tempArray = new int[_roomData.Length];
			for (int i = 0; i < tempArray.Length; i++)
			{
				tempArray[i] = (int)_roomData[i].mTournamentType;
			}
			BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_MATCHDETAIL).UpdateButtonActiveCondition(tempArray);
			BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).UpdateButtonActiveCondition(tempArray);
		}

		private void RedirectTo(TournamentRoomData[] _roomData)
		{
			if ((_roomData == null) || (_roomData.Length <= 0) )
			{
				return;
			}

			if (_hasRedirect)
			{
				return;
			}
			_hasRedirect = true;

			// The remembered tab is reused when there is one. Otherwise the middle room's type is
			// chosen: a length of 3 gives index 1, and 4 gives index 2, since the division is
			// already an integer.
			int type = _previousTab;
			if (type < 0)
			{
				int roomDataLength = _roomData.Length;
				int index = Mathf.FloorToInt(roomDataLength / 2);
				type = (int)_roomData[index].mTournamentType;
			}
			
			_previousTab = type;
			// This call comes before NavigateTo on every redirect, including when the chosen type
			// is the tab already shown.
			BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_MATCHDETAIL).AllowOnceNavigateSamePage();
			BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_MATCHDETAIL).NavigateTo(type);
		}
		#endregion

	}
}
