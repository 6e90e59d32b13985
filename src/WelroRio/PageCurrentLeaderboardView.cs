/*
 * Leaderboard page for the current tournament. Opening it clears the match-detail navigator, turns
 * on the leaderboard navigator buttons for the tournament types in the rooms currently shown, and
 * swaps the tournament title for the leaderboard title with a shrink-then-grow tween. Closing
 * swaps the titles back the same way.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

namespace WelroRio
{
	public class PageCurrentLeaderboardView : BaseLandingPageViewPrototype
	{
		[Header("PageCurrentLeaderboardView Attributes")]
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

		protected override void OnOpeningPanel()
		{
			BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_MATCHDETAIL).DeActiveAllNavigatorElements();
			// Each entry is the integer value of the tournament type of the room at the same
			// index.
			int[] tempArray = new int[TournamentGameManager.Instance.currentShowingRoomDataArray.Length];
			for (int i = 0; i < tempArray.Length; i++)
			{
				tempArray[i] = (int)TournamentGameManager.Instance.currentShowingRoomDataArray[i].mTournamentType;
			}
			BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).UpdateButtonActiveCondition(tempArray);

			// The tournament title shrinks to zero in 0.05 seconds. Only then is it deactivated,
			// the leaderboard title activated, and the leaderboard title grown to full size with
			// an overshoot ease.
			LeanTween.scale(tournamentTitleObject, Vector3.zero, 0.05f).setOnComplete(()=> {
				tournamentTitleObject.SetActive(false);
				leaderboardTitleObject.SetActive(true);
				LeanTween.scale(leaderboardTitleObject, Vector3.one, 0.2f).setEaseOutBack();
			});
		}

		protected override void OnClosingPanel()
		{
			// Running title tweens are cancelled first, so a close during an unfinished open does
			// not leave the opening's callback to reactivate the leaderboard title afterwards.
			if (LeanTween.isTweening(leaderboardTitleObject))
			{
				LeanTween.cancel(leaderboardTitleObject);
			}
			if (LeanTween.isTweening(tournamentTitleObject))
			{
				LeanTween.cancel(tournamentTitleObject);
			}
			LeanTween.scale(leaderboardTitleObject, Vector3.zero, 0.05f).setOnComplete(() => {
				leaderboardTitleObject.SetActive(false);
				tournamentTitleObject.SetActive(true);
				LeanTween.scale(tournamentTitleObject, Vector3.one, 0.2f).setEaseOutBack();
			});
		}

		#endregion

	}
}
