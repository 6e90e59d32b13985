/*
 * A per-scene controller that links the landing, leaderboard and developer popup to itself and
 * passes their requests on to the MINITournamentManager singleton. Awake makes sure a manager
 * exists, and Start initialises the child controllers, clears the tournament-active flag, passes
 * the display type to the manager and runs the login check. While enabled it listens for
 * join-room, login-data, session-expired and error events. DoJoinRoom stores the chosen game,
 * player name and tournament and asks to join; the join reply moves to the game scene.
 * DoCompleteAnimationCountdown either resets the landing or turns on the tournament and
 * leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;
using BarcodeScanner;
using BriveMex.Language;

namespace BriveMex.MINITournament
{
    /// <summary>
    /// Game controller for each of the game, will be put into their scene after the default GameController
    /// </summary>
    public class MINITournamentGameController : MonoBehaviour
    {
        #region Inspector Assignable
        [Header("Local Controller")]
        [SerializeField]
        private MINITournamentGameLanding tournamentLandingController;

        [SerializeField]
        private MINITournamentLeaderboardController tournamentLeaderboardController;

        [SerializeField]
        private MINITournamentDevInputPopup tournamentDevInputPopup;

        [Header("Display Type")]
        [SerializeField]
        private DisplayType displayType = DisplayType.mobile;
        #endregion Inspector Assignable

        #region Private variables

        #endregion Private variables

        #region Properties
        #endregion Properties

        #region Inherited Methods

        // Use this for initialization
        void Awake()
        {
            // The manager call sits inside the log message, so it runs only when no
            // MINITournamentManager singleton is alive yet.
            if(!Singleton<MINITournamentManager>.IsAlive)
            {
                Debug.Log("Start MINITournamentManager !!! " + MINITournamentManager.GetManagerResourcesInstance());
            }
        }

        void Start()
        {
            // Init landing controller
            if (tournamentLandingController != null)
            {
                tournamentLandingController.Init(this,displayType);
            }

            if (tournamentLeaderboardController != null)
            {
                tournamentLeaderboardController.Init(this);
            }

            if (tournamentDevInputPopup != null)
            {
                tournamentDevInputPopup.Init(this);
            }

            // The flag is cleared every time this scene starts; it is set again only when a
            // join-room reply arrives.
            MINITournamentManager.Instance.IsTournamentActive = false;
            MINITournamentManager.Instance.CurrentDisplayType = displayType;
            // Runs the same check as the loginDataUpdated handler, so a player who is already
            // logged in starts the tournament login without waiting for that event.
            OnLoginDataUpdated();

        }

        private void OnEnable()
        {
            // These listeners are added in OnEnable and removed in OnDisable, so the controller
            // is subscribed once whenever it is enabled.
            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedJoinRoom, OnReceivedJoinRoom);
            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.loginDataUpdated, OnLoginDataUpdated);
            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.sessionExpired, OnReceivedError);
            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.error, OnReceivedError);
        }

        private void OnDisable()
        {
            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedJoinRoom, OnReceivedJoinRoom);
            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.loginDataUpdated, OnLoginDataUpdated);
            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.sessionExpired, OnReceivedError);
            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.error, OnReceivedError);
        }

        #endregion Inherited Methods

        #region Public Methods

        public void DoJoinRoom(GameProperties _gameData, MiniTournamentData _tournamentData, string _playerName)
        {
            // The running countdown and data refresh are stopped before the new game, name and
            // tournament are stored, and only then is the join request sent.
            MINITournamentManager.Instance.StopCountdown();
            MINITournamentManager.Instance.StopRefreshData();
            MINITournamentManager.Instance.CurrentGameData = _gameData;
            MINITournamentManager.Instance.CurrentPlayerName = _playerName;
            MINITournamentManager.Instance.CurrentTournamentData = _tournamentData;
            MINITournamentManager.Instance.DoConnectionTournamentJoinRoom();
        }

        public void DoCompleteAnimationCountdown(GameProperties _gameData, MiniTournamentData _tournamentData)
        {
            // A tournament with no current game resets the landing and marks it inactive, then
            // returns without changing any manager data.
            if (_tournamentData.currentGame == null)
            {
                tournamentLandingController.Reset();
                tournamentLandingController.SetTournamentActive(false);
                return;
            }
            MINITournamentManager.Instance.CurrentGameData = _gameData;
            MINITournamentManager.Instance.CurrentTournamentData = _tournamentData;
            tournamentLandingController.SetTournamentActive(true);
            // The leaderboard's canvas group is enabled before the show is triggered, and a
            // leaderboard refresh is requested last.
            tournamentLeaderboardController.GetComponent<CanvasGroup>().EnableCanvasGroup(true);
            tournamentLeaderboardController.TriggerShowLeaderboard();
            MINITournamentManager.Instance.DoRefreshGetLeaderboard();
        }
        #endregion Public Methods

        #region Private Methods

        private void OnReceivedJoinRoom()
        {
            // The game scene is entered first and then the tournament is marked active on the
            // manager.
            MINITournamentManager.Instance.GoCurrentGameScene();
            MINITournamentManager.Instance.IsTournamentActive = true;
        }

        private void OnLoginDataUpdated()
        {
            //If logged in, start login flow
            if (MINITournamentManager.Instance.IsLoggedIn)
            {
                // Nothing happens when the manager reports no login, so the developer popup can
                // gather the details first.
                MINITournamentManager.Instance.DoTournamentLogin();
            }
        }

        private void OnReceivedError()
        {
            // Both the session-expired and the error events come here, so the manager's
            // ErrorStatusCode alone decides the action: -1, 400, 500 and 800701 send the player
            // back to the app start, and any other code reports with DoNothing; both paths pass an
            // empty message.
            switch (MINITournamentManager.Instance.ErrorStatusCode)
            {
                case -1:
                case 400:
                case 500:
                case 800701: //session expired
                    MINITournamentManager.mLobbyGameManagerHandler.NotifyConnectionError(MINITournamentManager.Instance.ErrorStatusCode, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart);
                    break;
                default:
                    MINITournamentManager.mLobbyGameManagerHandler.NotifyConnectionError(MINITournamentManager.Instance.ErrorStatusCode, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);
                    break;
            }
        }

        #endregion Private Methods
    }
}
