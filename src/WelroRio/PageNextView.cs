/*
 * Landing page that lists upcoming sessions. Each next-session reply reuses, creates or destroys
 * list items so that their count matches the reply, and each item gets its session's data. The
 * scroll content's height is the sum of item heights plus padding, recalculated when the count
 * shrinks and whenever an item reports through the callback it got at creation. Top and bottom
 * glows fade as the scroll nears each end.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;

namespace WelroRio
{
	public class PageNextView : BaseLandingPageViewPrototype
	{
		[Header("PageNextView Attributes")]
		[SerializeField] private UpcomingGameList upcomingGameListReference = default;
		[SerializeField] private ScrollRect gamelistScrollRect = default;
		[SerializeField] private CanvasRenderer crTopGlow = default;
		[SerializeField] private CanvasRenderer crBottomGlow = default;

		private RectTransform _gamelistParent = default;
		private UpcomingGameList[] _gamelistArray = default;
		private bool _hasStarted = default;

		#region Unity Callback Methods

		protected override void Awake()
		{
			base.Awake();
			_gamelistParent = gamelistScrollRect.content.GetComponent<RectTransform>();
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
			// OnEnable also runs before Start, so the dispatcher is only used after Start has set
			// _hasStarted.
			if (!_hasStarted) return;
			TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedNextSession, OnReceiveNextSessionData);
		}

		protected override void OnDisable()
		{
			TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedNextSession, OnReceiveNextSessionData);
		}
		#endregion

		#region Event Methods

		protected override void OnOpeningPanel()
		{
			// Scrolling is enabled only once at least one list exists.
			gamelistScrollRect.enabled = !(_gamelistArray == null || _gamelistArray.Length == 0);
			// Existing listeners are removed first, so that repeated openings do not add
			// OnScrollRectValueChanged more than once.
			gamelistScrollRect.onValueChanged.RemoveAllListeners();
			gamelistScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
			gamelistScrollRect.ScrollToTop();
			// The glows are set once for the top position without waiting for a scroll event. The
			// argument is unused, since the handler reads the scroll position itself.
			OnScrollRectValueChanged(Vector2.one);
		}

		private void OnScrollRectValueChanged(Vector2 _pos)
		{
			// The top glow fades out over the top tenth. At a position of 0.95 its alpha is 0.5,
			// at 1 it is 0, and at 0.9 or below it is 1. The bottom glow mirrors this near 0, so a
			// position of 0.05 gives it an alpha of 0.5.
			crTopGlow.SetAlpha(gamelistScrollRect.verticalNormalizedPosition > 0.9f ? (1f - gamelistScrollRect.verticalNormalizedPosition) / 0.1f : 1f);
			crBottomGlow.SetAlpha(gamelistScrollRect.verticalNormalizedPosition < 0.1f ? gamelistScrollRect.verticalNormalizedPosition / 0.1f : 1f);
		}

		private void OnReceiveNextSessionData()
		{
			TournamentSessionDataList tempNextTournamentSessionData = TournamentGameManager.Instance.resolvedNextTournamentSessionData;
			// The array follows the session count of each reply; surplus lists are destroyed.
			if (_gamelistArray == null)
			{
				_gamelistArray = new UpcomingGameList[tempNextTournamentSessionData.tournamentSessionArr.Length];
			}
			else if (_gamelistArray.Length != tempNextTournamentSessionData.tournamentSessionArr.Length)
			{
				// When the count falls from 5 to 3, items 3 and 4 are destroyed before the resize
				// drops their slots. When it grows, the resize adds null slots, and the loop below
				// fills them.
				for (int i = tempNextTournamentSessionData.tournamentSessionArr.Length; i < _gamelistArray.Length; i++)
				{
					if (_gamelistArray[i] != null)
					{
						Destroy(_gamelistArray[i].gameObject);
					}
				}
				System.Array.Resize(ref _gamelistArray, tempNextTournamentSessionData.tournamentSessionArr.Length);
				UpdateSize();
			}
			gamelistScrollRect.enabled = !(_gamelistArray == null || _gamelistArray.Length == 0);

			for (int i = 0; i < _gamelistArray.Length; i++)
			{
				if (_gamelistArray[i] == null)
				{
					// New items are parented to the scroll content without keeping world position,
					// and each gets UpdateSize to call when its height changes.
					_gamelistArray[i] = Instantiate(upcomingGameListReference,_gamelistParent,false);
					_gamelistArray[i].Initialize(UpdateSize);
				}

				_gamelistArray[i].UpdateData(tempNextTournamentSessionData.tournamentSessionArr[i]);
			}
		}

		private void UpdateSize()
		{
			// 35 is fixed padding. Two items with heights of 100 and 150 give a content height of
			// 285, and the width is left as it is.
			float tempHeight = 35;
			for (int i = 0; i < _gamelistArray.Length; i++)
			{
				if (_gamelistArray[i] != null)
				{
					tempHeight += _gamelistArray[i].TotalHeight;
				}
			}
			_gamelistParent.sizeDelta = new Vector2(_gamelistParent.sizeDelta.x, tempHeight);
		}
		#endregion

	}
}
