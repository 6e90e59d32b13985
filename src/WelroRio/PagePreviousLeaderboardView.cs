/*
 * Leaderboard page for the previous tournament. Opening it enables the navigator buttons for the
 * tournament types in the rooms currently shown, then swaps the tournament title for the
 * leaderboard title. Both halves of that swap use 0.1-second ease-in-back scale tweens. Closing
 * cancels any running title tweens and swaps back the same way.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

namespace WelroRio
{
	public class PagePreviousLeaderboardView : BaseLandingPageViewPrototype
	{
		[Header("PagePreviousLeaderboardView Attributes")]
		[SerializeField] protected GameObject tournamentTitleObject = default;
		[SerializeField] protected GameObject leaderboardTitleObject = default;

		#region Unity Callback Methods

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		#endregion

		#region Event Methods

		void OnReceivePreviousLeaderboardData()
		{ }

		protected override void OnOpeningPanel()
		{
			// Each entry is the integer tournament type of the shown room at the same index. This
			// page, unlike the current-leaderboard page, does not clear the match-detail navigator
			// first.
			int[] tempArray = new int[TournamentGameManager.Instance.currentShowingRoomDataArray.Length];
			for (int i = 0; i < tempArray.Length; i++)
			{
				tempArray[i] = (int)TournamentGameManager.Instance.currentShowingRoomDataArray[i].mTournamentType;
			}
			BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_PREVIOUS_LEADERBOARD).UpdateButtonActiveCondition(tempArray);

			// The leaderboard title is activated only after the tournament title has reached zero
			// scale, so the two titles never show at once.
			LeanTween.scale(tournamentTitleObject, Vector3.zero, 0.1f).setEaseInBack().setOnComplete(() => {
				tournamentTitleObject.SetActive(false);
				leaderboardTitleObject.SetActive(true);
				LeanTween.scale(leaderboardTitleObject, Vector3.one, 0.1f).setEaseInBack();
			});
		}

		protected override void OnClosingPanel()
		{
			// Cancelling first stops an unfinished opening's callback from reactivating the
			// leaderboard title after the close has begun.
			if (LeanTween.isTweening(leaderboardTitleObject))
			{
				LeanTween.cancel(leaderboardTitleObject);
			}
			if (LeanTween.isTweening(tournamentTitleObject))
			{
				LeanTween.cancel(tournamentTitleObject);
			}

			LeanTween.scale(leaderboardTitleObject, Vector3.zero, 0.1f).setEaseInBack().setOnComplete(()=> {
				leaderboardTitleObject.SetActive(false);
				tournamentTitleObject.SetActive(true);
				LeanTween.scale(tournamentTitleObject, Vector3.one, 0.1f).setEaseInBack();
			});
		}

		#endregion

	}
}
