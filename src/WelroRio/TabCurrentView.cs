/*
 * Landing tab for the current tournament. Opening it stops refresh and countdown, resets session
 * data, sends the current navigator to page 1 and clears the leaderboard navigator. While enabled,
 * it repeats that navigation on each newSession event, and it holds back that registration until
 * Start has run.
 */
using BriveMex;

namespace WelroRio
{
    public class TabCurrentView : BaseLandingTabViewPrototype
    {
        private bool _hasStarted = false;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            _hasStarted = true;
            // Calls OnEnable by hand, because the engine's OnEnable call before Start returned
            // early.
            OnEnable();
        }

        /// <summary>
        /// Registers again on each enable what OnDisable removes. The first time runs from Start,
        /// once the tournament manager has made its dispatcher.
        /// </summary>
        private void OnEnable()
        {
            if (!_hasStarted) return;
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.newSession, OnNewSession);
        }

        protected override void OnDisable()
        {
            // Pairs with the registration in OnEnable.
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.newSession, OnNewSession);
        }

        /// <summary>
        /// Refresh and countdown stop and session data resets before navigating, so page 1 opens on
        /// reset session data.
        /// </summary>
        protected override void OnOpeningPanel()
        {
            Singleton<TournamentGameManager>.Instance.StopRefreshData();
            Singleton<TournamentGameManager>.Instance.StopCountdown();
            Singleton<TournamentGameManager>.Instance.ResetSessionData();

            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).AllowOnceNavigateSamePage();
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).NavigateTo(1);
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).DeActiveAllNavigatorElements();
        }

        /// <summary>
        /// On close only the leaderboard navigator is cleared; the current navigator stays on its
        /// page.
        /// </summary>
        protected override void OnClosedPanel()
        {
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).DeActiveAllNavigatorElements();
        }

        /// <summary>
        /// Same navigation as OnOpeningPanel, but without stopping refresh or countdown and without
        /// resetting session data.
        /// </summary>
        private void OnNewSession()
        {
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).AllowOnceNavigateSamePage();
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).NavigateTo(1);
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD).DeActiveAllNavigatorElements();
        }
    }
}
