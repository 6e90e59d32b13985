/*
 * Connects the lobby scene to the shared tournament manager singleton. Awake makes sure a manager
 * exists. Start then pushes the inspector's display type into the manager, clears the
 * tournament-active flag and subscribes to three dispatcher events. A login-data update asks the
 * manager to refresh the session, but only while the player is logged in. A session-expired or
 * error event reads the manager's stored error code and reports it through the lobby game manager.
 * OnDestroy removes the same three subscriptions.
 */
using UnityEngine;
using BriveMex.Tournament.Utils;

namespace BriveMex.MINITournament.Lobby
{
    public class MINITournamentLobbyController : MonoBehaviour
    {
        [Header("Display Type")]
        [SerializeField] private DisplayType displayType = DisplayType.mobile;

        void Awake()
        {
            // The resource-instance accessor is called only when no live manager singleton exists,
            // and its result is written to the log.
            if (!Singleton<MINITournamentManager>.IsAlive)
            {
                Debug.Log("Start MINITournamentManager !!! " + MINITournamentManager.GetManagerResourcesInstance());
            }
        }

        // Use this for initialization
        void Start()
        {
            // Runs once directly so that a player who is already logged in gets a session refresh
            // without waiting for the next loginDataUpdated event.
            OnLoginDataUpdated();

            Singleton<MINITournamentManager>.Instance.IsTournamentActive = false;
            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.loginDataUpdated, OnLoginDataUpdated);
            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.sessionExpired, OnReceivedError);
            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.error, OnReceivedError);
            Singleton<MINITournamentManager>.Instance.CurrentDisplayType = displayType;
        }

        void OnDestroy()
        {
            // These must match the three registrations in Start exactly: same event types and same
            // handler methods. Otherwise the dispatcher keeps references to this destroyed
            // component.
            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.loginDataUpdated, OnLoginDataUpdated);
            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.sessionExpired, OnReceivedError);
            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.error, OnReceivedError);
        }

        #region  Game Media
        private void OnLoginDataUpdated()
        {
            if (Singleton<MINITournamentManager>.Instance.IsLoggedIn)
            {
                Singleton<MINITournamentManager>.Instance.DoRefreshGetSession();
            }
        }

        private void OnReceivedError()
        {
            // The four listed codes send the player back to app start; any other code, including
            // an unexpected one, is reported with DoNothing. For example, code 404 shows the error
            // but leaves the player where they are.
            switch (Singleton<MINITournamentManager>.Instance.ErrorStatusCode)
            {
                case -1: // Sever time out.
                case 400: // Invalid session.
                case 800701: // Host is down.
                case 500: // Internal Server Error
                    MINITournamentManager.mLobbyGameManagerHandler.NotifyConnectionError(Singleton<MINITournamentManager>.Instance.ErrorStatusCode, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart, null);
                    break;
                default:
                    MINITournamentManager.mLobbyGameManagerHandler.NotifyConnectionError(Singleton<MINITournamentManager>.Instance.ErrorStatusCode, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing, null);
                    break;
            }
        }
        #endregion // Game Media
    }
}
