/*
 * Landing tab for the next tournament. Opening it stops the tournament manager's refresh and
 * countdown, resets session data, then shows the upcoming page view with a null argument.
 */
using BriveMex;
using UnityEngine;

namespace WelroRio
{
    public class TabNextView : BaseLandingTabViewPrototype
    {
        #region TabNextView Attributes
        [Header ("TabNextView Attributes")]
        [SerializeField]
        private BaseTournamentViewPrototype _upcomingPageView;
        #endregion

        protected override void OnOpeningPanel()
        {
            Singleton<TournamentGameManager>.Instance.StopRefreshData();
            Singleton<TournamentGameManager>.Instance.StopCountdown();
            Singleton<TournamentGameManager>.Instance.ResetSessionData();
            
            _upcomingPageView.ShowView(null);
        }
    }
}
