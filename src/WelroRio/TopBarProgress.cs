/*
 * Fills the top bar's progress text and fill image from the resolved login data each time the
 * tournament dispatcher raises the login success event, which it subscribes to in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;

namespace WelroRio
{
    public class TopBarProgress : MonoBehaviour
    {
        [SerializeField]
        private Text txtProgressAmount;

        [SerializeField]
        private Image txtProgressFill;

        protected void Start()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler
                .RegisterEvent(TournamentEventType.tournamentLoginSuccess, OnUpdatePlayerProgress);
        }

        protected void onDisable()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(
                TournamentEventType.tournamentLoginSuccess, OnUpdatePlayerProgress);
        }

        void OnUpdatePlayerProgress()
        {
            // Either target may be left unassigned, and an unassigned one is skipped.
            if (txtProgressAmount != null)
            {
                txtProgressAmount.text = Singleton<TournamentGameManager>.Instance.resolvedLoginData.progress.GetTurnover();
            }

            if (txtProgressFill != null)
            {
                // Image clamps fillAmount to the range 0 to 1, so the progress value is shown
                // within that range.
                txtProgressFill.fillAmount = Singleton<TournamentGameManager>.Instance.resolvedLoginData.progress.GetTurnoverProgress();
            }
        }
    }
}
