using BriveMex;

namespace WelroRio
{
    public class TabCurrentView : BaseLandingTabViewPrototype
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.newSession, OnNewSession);
        }

        protected override void OnDisable()
        {
            // Pairs with the registration in Start; after a disable and re-enable Start does not
            // run again, so newSession is no longer heard.
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.newSession, OnNewSession);
        }

        protected override void OnOpeningPanel()
        {
            // Each tab stops polling and countdowns and clears session data before showing its own
            // content, so no stale data from another tab leaks in.
            Singleton<TournamentGameManager>.Instance.StopRefreshData();
            Singleton<TournamentGameManager>.Instance.StopCountdown();
            Singleton<TournamentGameManager>.Instance.ResetSessionData();

            // Needed because the navigator may already be on page 1; without it, re-opening the
            // tab would not refresh the page.
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).AllowOnceNavigateSamePage();
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).NavigateTo(1);
            // Leaderboard elements are cleared so they do not stay open from a previous visit.
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).DeActiveAllNavigatorElements();
        }

        protected override void OnClosedPanel()
        {
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).DeActiveAllNavigatorElements();
        }

        private void OnNewSession()
        {
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).AllowOnceNavigateSamePage();
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).NavigateTo(1);
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).DeActiveAllNavigatorElements();
        }
    }
}
