/*
 * Landing tab for previous tournaments. Opening it stops refresh and countdown, resets session
 * data, sends the previous navigator to page 3 and clears its leaderboard navigator. Closing
 * returns that navigator to its initial page.
 */
using BriveMex;

namespace WelroRio
{
    public class TabPreviousView : BaseLandingTabViewPrototype
    {
        protected override void OnOpeningPanel()
        {
            Singleton<TournamentGameManager>.Instance.StopRefreshData();
            Singleton<TournamentGameManager>.Instance.StopCountdown();
            Singleton<TournamentGameManager>.Instance.ResetSessionData();

            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_PREVIOUS).AllowOnceNavigateSamePage();
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_PREVIOUS).NavigateTo(3);
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_PREVIOUS_LEADERBOARD).DeActiveAllNavigatorElements();
        }

        protected override void OnClosedPanel()
        {
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_PREVIOUS).NavigateToInitial();
        }
    }
}
