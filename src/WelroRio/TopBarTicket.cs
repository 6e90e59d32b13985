/*
 * Shows the player's ticket balance and ticket expiry text from the resolved login data each time
 * the login success event fires; the handler is subscribed in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;

namespace WelroRio
{
    public class TopBarTicket : MonoBehaviour
    {
        [SerializeField]
        private Text txtTicketAmount;

        [SerializeField]
        private Text txtExpiry;

        protected void Start()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler
                .RegisterEvent(TournamentEventType.tournamentLoginSuccess, OnUpdatePlayerTicket);
        }

        protected void onDisable()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(
                TournamentEventType.tournamentLoginSuccess, OnUpdatePlayerTicket);
        }

        void OnUpdatePlayerTicket()
        {
            // Either text may be left unassigned, and an unassigned one is skipped.
            if (txtTicketAmount != null)
            {
                txtTicketAmount.text = Singleton<TournamentGameManager>.Instance.resolvedLoginData.progress
                    .ticketBalance.ToString();
            }

            if (txtExpiry != null)
            {
                // The expiry string is shown exactly as received, with no formatting.
                txtExpiry.text = Singleton<TournamentGameManager>.Instance.resolvedLoginData.ticketExpiredDate;
            }
        }
    }
}
