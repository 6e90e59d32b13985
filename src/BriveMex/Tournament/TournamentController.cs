/*
 * Hosts the tournament screen: it wires the header buttons, starts each panel controller with a
 * reference back to itself, logs in, and switches between the landing, info, history and
 * leaderboard panels. Joining a room runs in two halves. DoJoinRoom checks that the game can run,
 * stores the room and sends the join request. The joinRoom event then enters OnJoinRoom, which
 * opens the HTML5 view or loads the game scene. Event handlers live only while the component is
 * enabled. Panel switching keeps just the current panel and the one before it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using BriveMex.Tournament.Utils;

namespace BriveMex.Tournament
{
    public class TournamentController : MonoBehaviour
    {
        /// <summary>
        /// When true, a non-HTML5 game skips the streamed scene request and changes scene straight
        /// from tournamentGameData.Scene.
        /// </summary>
        [SerializeField]
        private bool isIgnoreLoadAssetBundle;
        [SerializeField]
        Button btnActiveHistory;
        [SerializeField]
        Button btnActiveInfo;
        [SerializeField]
        Button btnBackLobby;
        /// <summary>
        /// Shown by DoEnterLanding and hidden by DoEnterLeaderboard; the info and history panels
        /// leave it as they find it.
        /// </summary>
        [SerializeField]
        CanvasGroup cgLeftHeader;

        [SerializeField]
        TournamentLandingController tournamentLandingController;
        [SerializeField]
        TournamentInfoController tournamentInfoController;
        [SerializeField]
        History.TournamentHistoryController tournamentHistoryController;
        [SerializeField]
        Leaderboard.LeaderboardLandingController leaderboardLandingController;
        [SerializeField]
        TournamentPopupController tournamentPopupController;

        [SerializeField]
        NewAppLobbySoundController soundController;

        /// <summary>
        /// Last tournament passed to DoJoinRoom or DoEnterLeaderboard. ShowPreviousPopup rebuilds
        /// the leaderboard from it, and the scene-load path stores it as the manager's current
        /// tournament.
        /// </summary>
        TournamentData mData;
        /// <summary>
        /// DoJoinRoom must set this before a joinRoom event reaches OnJoinRoom, because
        /// ProgressLoadTournamentGame and OnSceneReceived read it without checking.
        /// </summary>
        GameData tournamentGameData;//store current using game data reference
        /// <summary>
        /// Only one step of history is kept: each ShowPopup moves currentPanel here before
        /// replacing it, so two calls to ShowPreviousPopup in a row switch back and forth between
        /// the same two panels.
        /// </summary>
        private PopupPanelBehaviour previousPanel;
        private PopupPanelBehaviour currentPanel;

        /// <summary>
        /// Decided fresh in each DoJoinRoom call; a false value stops the join request from being
        /// sent.
        /// </summary>
        bool isPlayable = false;
        int totalBundleDownloaded = 0;

        void Awake() 
        {
            Debug.Log("<color=green>"+TournamentGameManager.Instance+" : Start of tournament.</color>");
        }

        // Use this for initialization
        void Start()
        {
            // Button listeners are added once here, so a disable and enable cycle does not add
            // duplicates; only the dispatcher handlers are re-registered.
            btnBackLobby.onClick.AddListener(TournamentGameManager.mLobbyGameManagerHandler.BackToLobby);
            btnActiveInfo.onClick.AddListener(DoEnterInfo);
            btnActiveHistory.onClick.AddListener(DoEnterHistory);

            // Each panel gets this controller so it can call back into DoEnterLeaderboard,
            // DoJoinRoom, ShowPreviousPopup and the other entry points.
            tournamentLandingController.Init(this);
            tournamentInfoController.Init(this);
            tournamentHistoryController.Init(this);
            leaderboardLandingController.Init(this);
            tournamentPopupController.Init(this);

            //Make sure no download will be in the queue
            TournamentGameManager.mStreamedContentManager.RemoveAllDownloadFromQueue(RequestAssetType.scene);

            // The login reply raises the login event, and OnLogin answers it by initializing the
            // streamed content manager, so content requests are only meaningful after that point.
            Singleton<TournamentGameManager>.Instance.DoTournamentLogin();

            // On the first call both panel fields are null, so ShowPopup only shows the landing
            // panel and has nothing to hide.
            DoEnterLanding();
        }

        /// <summary>
        /// Handlers are registered here, before Start calls DoTournamentLogin, so a login, error or
        /// timeout reply cannot arrive unhandled; a re-enabled controller registers them again.
        /// </summary>
        void OnEnable()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.login, OnLogin);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.timeout, OnReceivedTimeout);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.sessionExpired, OnReceivedError);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.error, OnReceivedError);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.joinRoom, OnJoinRoom);
        }

        /// <summary>
        /// Removes exactly the handlers added in OnEnable so the dispatcher keeps no reference to this
        /// object once it is disabled.
        /// </summary>
        void OnDisable()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.login, OnLogin);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.timeout, OnReceivedTimeout);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.sessionExpired, OnReceivedError);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.error, OnReceivedError);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.joinRoom, OnJoinRoom);
        }

        /// <summary>
        /// Only the landing, history and leaderboard panels get Cleanup; the info and popup
        /// controllers are not called here.
        /// </summary>
        void OnDestroy()
        {
            //Making sure active coroutines eg. refreshing panel, in leaderboard are cleaned
            tournamentLandingController.Cleanup();
            tournamentHistoryController.Cleanup();
            leaderboardLandingController.Cleanup();
        }

        /// <summary>
        /// A room is joined only if its game can run right now. An HTML5 game that opens in the app
        /// always can; any other game can only when its scene needs no download. If so, the room
        /// ids are recorded, the manager's countdown and refresh are stopped, and the join request
        /// is sent. The rest of the flow continues in OnJoinRoom.
        /// </summary>
        public void DoJoinRoom(TournamentData _mData)
        {
            mData = _mData;

            tournamentGameData = Singleton<TournamentGameManager>.Instance.GetGameDataById(mData.GameId);

            // Example: an HTML5 game with a different web handling mode still falls through to the
            // download check, and if no scene download is required it counts as playable.
            if (tournamentGameData.type == GameData.Type.HTML5 && tournamentGameData.webContentHandle == GameData.WebContentHandling.OpenInApp)
            {
                isPlayable = true;
            }
            else
            {
                isPlayable = !TournamentGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, tournamentGameData.gameId);
            }


            if (isPlayable)
            {
                Singleton<TournamentGameManager>.Instance.ActiveSessionId = mData.SessionId;
                Singleton<TournamentGameManager>.Instance.ActiveRoomId = mData.RoomId;

                // The countdown and refresh are stopped before the join request is sent, so
                // periodic updates do not run while the join is pending.
                Singleton<TournamentGameManager>.Instance.StopCountdown();

                Singleton<TournamentGameManager>.Instance.StopRefreshData();
                Singleton<TournamentGameManager>.Instance.UpdateCurrentGameId(mData);
                Singleton<TournamentGameManager>.Instance.UpdateCurrentTournamentId(mData.SessionId, mData.RoomId);
                Singleton<TournamentGameManager>.Instance.DoConnectionTournamentJoinRoom();

                TournamentGameManager.mPopupManagerHandler.ShowLoading((int)LoadingIcon.TournamentAnimated);
            }
            else
            {
                // Not playable: an error is reported with DoNothing, no join request is sent and
                // the visible panel stays as it is.
                TournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError(8888, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);
            }
        }

        public void DoTournamentUnlocked(TournamentData _data)
        {
            soundController.PlayAudio("tournament_unlock");
        }

        public void DoEnterInfo()
        {
            TournamentGameManager.Instance.mCurrentTournamentPage = TournamentPage.info;
            ShowPopup(tournamentInfoController);
        }

        public void DoEnterHistory()
        {
            TournamentGameManager.Instance.mCurrentTournamentPage = TournamentPage.history;
            ShowPopup(tournamentHistoryController);
        }

        public void DoEnterLanding()
        {
            TournamentGameManager.Instance.mCurrentTournamentPage = TournamentPage.landing;
            cgLeftHeader.EnableCanvasGroup(true);
            ShowPopup(tournamentLandingController);
        }

        /// <summary>
        /// The active session and room are updated even when the status is neither Ongoing nor
        /// Previous; in that case mCurrentTournamentPage keeps its earlier value.
        /// </summary>
        public void DoEnterLeaderboard(TournamentData _mData)
        {
            mData = _mData;

            Singleton<TournamentGameManager>.Instance.ActiveSessionId = _mData.SessionId;
            Singleton<TournamentGameManager>.Instance.ActiveRoomId = _mData.RoomId;
            if (mData.mTournamentStatus == TournamentStatus.Ongoing)
            {
                TournamentGameManager.Instance.mCurrentTournamentPage = TournamentPage.leaderboard;
            }

            if (mData.mTournamentStatus == TournamentStatus.Previous)
            {
                TournamentGameManager.Instance.mCurrentTournamentPage = TournamentPage.previousLeaderboard;
            }

            soundController.PlayAudio("enter_leaderboard");

            // The data is handed to the leaderboard before ShowPopup, so the panel has its
            // tournament when ShowPopup opens it.
            leaderboardLandingController.InsertTournamanetData(_mData);
            cgLeftHeader.EnableCanvasGroup(false);
            ShowPopup(leaderboardLandingController);
        }

        /// <summary>
        /// Reads lastGameResult from the manager's login data, so it depends on the login reply
        /// having been stored first.
        /// </summary>
        public void DoEnterWinningPopup()
        {
            tournamentPopupController.InsertLastGameResultData( Singleton<TournamentGameManager>.Instance.mTournamentPlayerLoginData.lastGameResult);
            tournamentPopupController.ShowPopup();
        }

        /// <summary>
        /// Landing and leaderboard go back through their Do methods so the header and page state
        /// are reset. Example: landing then info, then ShowPreviousPopup, leads to DoEnterLanding;
        /// landing becomes current and info becomes previous. With no previous panel nothing
        /// happens.
        /// </summary>
        public void ShowPreviousPopup()
        {
            if (previousPanel != null)
            {
                if (previousPanel == tournamentLandingController)
                {
                    DoEnterLanding();
                }
                else if (previousPanel == leaderboardLandingController)
                {
                    DoEnterLeaderboard(mData);
                }
                else
                {
                    ShowPopup(previousPanel);
                }
            }
        }

        private void OnLogin()
        {
            TournamentGameManager.mStreamedContentManager.Initialize();
        }

        /// <summary>
        /// Asking for a panel that is already active does nothing, so the history fields stay
        /// unchanged. Otherwise the old panel is hidden before the new one is shown.
        /// </summary>
        private void ShowPopup(PopupPanelBehaviour _panel)
        {
            if (!_panel.IsPanelActive)
            {
                previousPanel = currentPanel;
                currentPanel = _panel;

                if (previousPanel != null)
                {
                    previousPanel.HidePopup();
                }

                if (currentPanel != null)
                {
                    currentPanel.ShowPopup();
                }
            }
        }

        //SERVICES ERROR STARTS HERE
        private void OnReceivedTimeout()
        {
            // Every timeout is reported with DoNothing, whatever its status code.
            int id = Singleton<TournamentGameManager>.Instance.ErrorStatusCode;
            TournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError(id, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);
        }

        private void OnReceivedError()
        {
            int id = Singleton<TournamentGameManager>.Instance.ErrorStatusCode;
            // The codes listed below send the player back to app start; any other code is only
            // reported.
            switch (id)
            {
                default:
                    TournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError(id, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);
                    break;
                case -1:
                case 400:
                case 500:
                case 800701:
                    TournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError(id, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart);
                    break;
            }
        }
        //END

        private void OnJoinRoom()
        {
            soundController.PlayAudio("join_succesful");
            ProgressLoadTournamentGame();
        }

        /// <summary>
        /// An HTML5 game that is not set to open in the app does nothing here, so its join leaves
        /// the screen as it was. A non-HTML5 game records the running game and waits for
        /// OnSceneReceived.
        /// </summary>
        private void ProgressLoadTournamentGame()
        {
            if (tournamentGameData.type == GameData.Type.HTML5)
            {
                if (tournamentGameData.webContentHandle == GameData.WebContentHandling.OpenInApp)
                {
                    TournamentGameManager.mLobbyGameManagerHandler.IsLoadFromLobby = true;

                    TournamentGameManager.mLobbyGameManagerHandler.CurrentRunningGameData = tournamentGameData;

                    TournamentGameManager.mLobbyGameManagerHandler.CurrentHTMLType = HTMLType.Game;
                    TournamentGameManager.mLobbyGameManagerHandler.GoToHTMLScene();

                    //Stop the countdown and refresh routine in Tournament Service
                    Singleton<TournamentGameManager>.Instance.StopRefreshData();
                }
            }
            else
            {
                // The shortcut bypasses the streamed content manager, and mCurrentTournamentData
                // is not updated on this path.
                if (isIgnoreLoadAssetBundle)
                {
                    OnSceneReceived(string.Empty, null);
                    return;
                }

                Singleton<TournamentGameManager>.Instance.mCurrentTournamentData = mData;
                TournamentGameManager.mLobbyGameManagerHandler.CurrentRunningGameData = tournamentGameData;
                TournamentGameManager.mStreamedContentManager.CreateLoadSceneRequest(tournamentGameData.gameId, OnSceneReceived);
            }
        }

        /// <summary>
        /// Both arguments are ignored; the scene name always comes from the stored
        /// tournamentGameData.
        /// </summary>
        private void OnSceneReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
            string scene = tournamentGameData.Scene;

            Debug.Log("<color=orange>CHANGE SCENE >> " + scene + "</color>");

            TournamentGameManager.mLobbyGameManagerHandler.IsLoadFromLobby = true;
            TournamentGameManager.mLobbyGameManagerHandler.CurrentRunningGameData = tournamentGameData;
            TournamentGameManager.mLobbyGameManagerHandler.GoToGameScene(scene);
        }
    }
}
