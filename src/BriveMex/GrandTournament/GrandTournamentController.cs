/*
 * Runs the grand tournament screen. It wires the buttons and the child panel controllers to
 * itself, subscribes to tournament events on the game manager's dispatcher, asks for a tournament
 * login and opens the landing panel. Child controllers call back into the public Do* methods to
 * switch panels, and every switch goes through ShowPopup, which remembers one previous panel for
 * ShowPreviousPopup. DoJoinRoom stores the chosen tournament and its GameData. When the joinRoom
 * event arrives, the game scene is loaded through a streamed-content request, or directly when
 * isIgnoreLoadAssetBundle is set. Error, timeout and registration events become connection-error
 * notices or changes to the register panel.
 */
namespace BriveMex.GrandTournament {
    using Coffee.UIExtensions;
    using UnityEngine;
    using UnityEngine.UI;
    using BriveMex.Network;

    public class GrandTournamentController : MonoBehaviour {

        /// <summary>
        /// When ticked in the inspector, ProgressLoadTournamentGame skips the scene load request
        /// and changes scene straight away.
        /// </summary>
        [SerializeField]
        bool isIgnoreLoadAssetBundle;
        [SerializeField]
        Button btnActiveReplay;
        [SerializeField]
        Button btnActiveHistory;
        [SerializeField]
        Button btnActiveInfo;
        [SerializeField]
        Button btnBackLobby;
        [SerializeField]
        CanvasGroup cgLeftHeader;
        [SerializeField]
        NewAppLobbySoundController soundController;
        [SerializeField]
        GrandTournamentLeaderboardController grandTournamentLeaderboard;
        [SerializeField]
        GrandTournamentLandingController grandTournamentLanding;
        [SerializeField]
        GrandTournamentRegisterLandingController ctrlRegister;
        [SerializeField]
        GrandTournamentInfoController tournamentInfoController;
        [SerializeField]
        GrandTournamentHistoryController tournamentHistoryController;
        [SerializeField]
        GrandTournamentPopupController tournamentPopupController;

        /// <summary>
        /// Looked up in DoJoinRoom and read later by ProgressLoadTournamentGame and
        /// OnSceneReceived, so a room must be chosen through DoJoinRoom before the joinRoom event
        /// is handled.
        /// </summary>
        GameData tournamentGameData;
        /// <summary>
        /// Last tournament given to DoEnterLeaderboard or DoJoinRoom; ShowPreviousPopup passes it
        /// again to rebuild the leaderboard.
        /// </summary>
        GrandTournamentData mData;
        /// <summary>
        /// One-step panel history kept by ShowPopup: previousPanel is the panel that was on screen
        /// before currentPanel.
        /// </summary>
        PopupPanelBehaviour previousPanel;
        PopupPanelBehaviour currentPanel;
        /// <summary>
        /// Set by DoJoinRoom: true only when the game's scene needs no download.
        /// </summary>
        bool isPlayable;

        void Awake ( ) {

            Debug.Log ("<color=green>" + Singleton<GrandTournamentGameManager>.Instance + " : Start of tournament.</color>");
        }

        void Start ( ) {

            // Each child controller receives this controller before the login request, so their
            // callbacks can reach the Do* methods.
            btnBackLobby.onClick.AddListener (DoBackLobby);
            btnActiveInfo.onClick.AddListener (DoEnterInfo);
            btnActiveReplay.onClick.AddListener (DoEnterReplay);
            btnActiveHistory.onClick.AddListener (DoEnterHistory);

            grandTournamentLanding.Init (this);
            tournamentInfoController.Init (this);
            tournamentHistoryController.InitGrand (this);
            grandTournamentLeaderboard.Init (this);
            ctrlRegister.Init (this);
            tournamentPopupController.InitGrand (this);

            // Clears any scene downloads still queued before the tournament screen starts its own
            // work.
            GrandTournamentGameManager.mStreamedContentManager.RemoveAllDownloadFromQueue (RequestAssetType.scene);

            // The handlers are registered before DoTournamentLogin below, so the login event
            // already has a listener whenever it is raised.
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent (TournamentEventType.login, OnLogin);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent (TournamentEventType.registerSuccess, OnRegisterSuccess);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent (TournamentEventType.timeout, OnReceivedTimeout);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent (TournamentEventType.registerFail, OnRegisterFail);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent (TournamentEventType.sessionExpired, OnReceivedError);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent (TournamentEventType.error, OnReceivedError);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent (TournamentEventType.joinRoom, OnJoinRoom);

            Singleton<GrandTournamentGameManager>.Instance.DoTournamentLogin ( );

            // currentPanel is still null here, so ShowPopup hides nothing and only shows the
            // landing panel.
            DoEnterLanding ( );
        }

        void OnDisable ( ) {

            // Unsubscribes the dispatcher handlers added in Start, so a disabled screen stops
            // reacting to tournament events.
            btnBackLobby.onClick.RemoveListener (() => {
                GrandTournamentGameManager.mLobbyGameManagerHandler.BackToLobby ( );
            });
            btnActiveInfo.onClick.RemoveListener (DoEnterInfo);
            btnActiveReplay.onClick.RemoveListener (DoEnterReplay);

            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener (TournamentEventType.login, OnLogin);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener (TournamentEventType.timeout, OnReceivedTimeout);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener (TournamentEventType.registerFail, OnRegisterFail);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener (TournamentEventType.sessionExpired, OnReceivedError);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener (TournamentEventType.error, OnReceivedError);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener (TournamentEventType.joinRoom, OnJoinRoom);
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener (TournamentEventType.registerSuccess, OnRegisterSuccess);

        }
        void OnDestroy ( ) {

            // Only these three panels are given Cleanup when the screen is destroyed.
            grandTournamentLanding.Cleanup ( );
            tournamentHistoryController.Cleanup ( );
            grandTournamentLeaderboard.Cleanup ( );
        }

        public void DoBackLobby ( ) {

            GrandTournamentGameManager.mLobbyGameManagerHandler.BackToLobby ( );
        }

        public void DoEnterInfo ( ) {

            Singleton<GrandTournamentGameManager>.Instance.mCurrentTournamentPage = GrandTournamentPage.info;
            ShowPopup (tournamentInfoController);
        }
        public void DoEnterHistory ( ) {

            Singleton<GrandTournamentGameManager>.Instance.mCurrentTournamentPage = GrandTournamentPage.history;
            ShowPopup (tournamentHistoryController);
        }
        public void DoEnterRegister ( ) {

            // The register panel is re-initialised through OnInit on every entry;
            // DoEnterRegisterLanding shows it without doing this.
            Singleton<GrandTournamentGameManager>.Instance.mCurrentTournamentPage = GrandTournamentPage.register;
            ctrlRegister.OnInit ( );
            ShowPopup (ctrlRegister);
        }
        public void DoEnterReplay ( ) {

            // The replay URL comes from the lobby service data. An empty URL turns the button off,
            // and the URL is still passed to GoToExternalHTMLScene.
            string url = Singleton<LobbyServiceManager>.Instance.serviceData.tourReplayUrl;
            if (url == string.Empty) {
                btnActiveReplay.interactable = false;
            }
            Singleton<ValbeTiaGameManager>.Instance.GoToExternalHTMLScene (url);
        }

        /// <summary>
        /// Landing, leaderboard and register are reopened through their Do* methods, so page state,
        /// header and rank particle are set again. The leaderboard is rebuilt from mData. Because
        /// ShowPopup moves the current panel into previousPanel, repeated calls switch back and
        /// forth: with info current and landing previous, one call shows landing and makes info the
        /// previous panel.
        /// </summary>
        public void ShowPreviousPopup ( ) {

            if (previousPanel != null) {
                if (previousPanel == grandTournamentLanding) {
                    DoEnterLanding ( );
                }
                else if (previousPanel == grandTournamentLeaderboard) {
                    DoEnterLeaderboard (mData);
                }
                else if (previousPanel == ctrlRegister) {
                    DoEnterRegisterLanding ( );
                }
                else {
                    ShowPopup (previousPanel);
                }

            }
        }

        public void DoReset ( ) {

            grandTournamentLanding.Reset ( );
            ctrlRegister.Reset ( );
        }

        /// <summary>
        /// Makes this tournament's session and room the active ones before showing its leaderboard.
        /// </summary>
        public void DoEnterLeaderboard (GrandTournamentData _mData) {

            mData = _mData;
            Singleton<GrandTournamentGameManager>.Instance.ActiveSessionId = _mData.SessionId;
            Singleton<GrandTournamentGameManager>.Instance.ActiveRoomId = _mData.RoomId;

            // Only Ongoing and Previous change the page; any other status leaves
            // mCurrentTournamentPage as it was.
            if (mData.mTournamentStatus == TournamentStatus.Ongoing) {
                Singleton<GrandTournamentGameManager>.Instance.mCurrentTournamentPage = GrandTournamentPage.leaderboard;
            }

            if (mData.mTournamentStatus == TournamentStatus.Previous) {
                Singleton<GrandTournamentGameManager>.Instance.mCurrentTournamentPage = GrandTournamentPage.previousLeaderboard;
            }

            soundController.PlayAudio ("enter_leaderboard");

            grandTournamentLeaderboard.InsertTournamanetData (_mData);
            // The leaderboard passes false to HideRankParticle and hides the left header;
            // DoEnterLanding reverses both settings.
            grandTournamentLeaderboard.HideRankParticle (false);
            cgLeftHeader.EnableCanvasGroup (false);
            ShowPopup (grandTournamentLeaderboard);
        }
        public void DoEnterLanding ( ) {

            Singleton<GrandTournamentGameManager>.Instance.mCurrentTournamentPage = GrandTournamentPage.landing;
            grandTournamentLeaderboard.HideRankParticle (true);
            cgLeftHeader.EnableCanvasGroup (true);
            ShowPopup (grandTournamentLanding);
        }

        public void DoEnterRegisterLanding ( ) {

            ShowPopup (ctrlRegister);
        }

        /// <summary>
        /// Stores the tournament and its game data first, because OnJoinRoom later loads the scene
        /// from them.
        /// </summary>
        public void DoJoinRoom (GrandTournamentData _mData) {

            mData = _mData;
            tournamentGameData = Singleton<GrandTournamentGameManager>.Instance.GetGameDataById (mData.GameId);
            isPlayable = !GrandTournamentGameManager.mStreamedContentManager.GetIsRequiredDownload (RequestType.scene, tournamentGameData.gameId);

            // Playable path: hide landing, set the active ids, stop the countdown and the data
            // refresh, update the current game and tournament ids, then request the join and show
            // loading. The scene loads only when the joinRoom event arrives.
            if (isPlayable) {
                grandTournamentLanding.Hide (true);
                Singleton<GrandTournamentGameManager>.Instance.ActiveSessionId = mData.SessionId;
                Singleton<GrandTournamentGameManager>.Instance.ActiveRoomId = mData.RoomId;
                Singleton<GrandTournamentGameManager>.Instance.StopCountdown ( );
                Singleton<GrandTournamentGameManager>.Instance.StopRefreshData ( );
                Singleton<GrandTournamentGameManager>.Instance.UpdateCurrentGameId (mData);
                Singleton<GrandTournamentGameManager>.Instance.UpdateCurrentTournamentId (mData.SessionId, mData.RoomId);
                Singleton<GrandTournamentGameManager>.Instance.DoConnectionTournamentJoinRoom ( );
                GrandTournamentGameManager.mPopupManagerHandler.ShowLoading ( );
            }
            else {
                // The game's scene still needs a download, so an error notice with DoNothing is
                // shown and no join is requested.
                GrandTournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError (8888, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);
            }
        }

        public void DoRegister (string name) {

            // The display name is set on the manager before the pre-register connection call is
            // made.
            Singleton<GrandTournamentGameManager>.Instance.RegisterDisplayName = name;
            Singleton<GrandTournamentGameManager>.Instance.DoConnectionPreRegisterData ( );
        }

        public void DoEnterWinningPopup ( ) {

            // The popup gets the last game result from the player's login data and is then shown.
            tournamentPopupController.InsertLastGameResultData (Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.lastGameResult);
            tournamentPopupController.ShowPopup ( );
        }

        /// <summary>
        /// Returns to landing, then rechecks the register status and the start button, which may
        /// have changed after registering.
        /// </summary>
        public void OnRegisterOkClick ( ) {

            DoEnterLanding ( );
            grandTournamentLanding.CheckRegisterStatus ( );
            grandTournamentLanding.CheckStartBtnStatus ( );
        }

        public void DoTournamentUnlocked (BriveMex.GrandTournament.GrandTournamentData _data) {

            // Only plays the unlock sound.
            soundController.PlayAudio ("tournament_unlock");
        }

        void OnJoinRoom ( ) {

            soundController.PlayAudio ("join_succesful");
            ProgressLoadTournamentGame ( );
        }
        void OnLogin ( ) {

            // The streamed content manager is initialised only after login.
            GrandTournamentGameManager.mStreamedContentManager.Initialize ( );

            string url = Singleton<LobbyServiceManager>.Instance.serviceData.tourReplayUrl;
            // With no replay URL, the button's shine effect is turned off and the button is made
            // non-interactive.
            if (string.IsNullOrEmpty (url)) {

                btnActiveReplay.GetComponent<UIShiny> ( ).enabled = false;
                btnActiveReplay.interactable = false;
            }
            
        }
        void OnReceivedTimeout ( ) {

            // The status code stored on the manager is forwarded with DoNothing, so the player
            // stays on the tournament screen.
            int status = Singleton<GrandTournamentGameManager>.Instance.ErrorStatusCode;

            GrandTournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError (status, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);

        }
        void OnRegisterFail ( ) {

            ctrlRegister.ActiveSuccesRespondObj (false);
        }
        void OnRegisterSuccess ( ) {

            // The landing ticket balance is refreshed and the register panel switches to its
            // success state, hiding the failure object.
            grandTournamentLanding.UpdateBalanceTicket ( );
            ctrlRegister.EnableRespondField (true);
            ctrlRegister.ActiveSuccesRespondObj (true);
            ctrlRegister.ActiveFailRespondObject (false);
        }
        /// <summary>
        /// Shared by the sessionExpired and error events.
        /// </summary>
        void OnReceivedError ( ) {

            int status = Singleton<GrandTournamentGameManager>.Instance.ErrorStatusCode;

            switch (status) {
                // Codes -1, 400, 500 and 800701 send the player back to app start. Any other code,
                // for example 404, only shows the notice.
                case -1:
                case 400:
                case 500:
                case 800701:
                    GrandTournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError (status, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart);
                    break;
                default:
                    GrandTournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError (status, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);
                    break;
            }
        }

        /// <summary>
        /// Asking for the panel that is already active changes nothing, including the history.
        /// Otherwise the current panel becomes previous and is hidden, and the new one is shown.
        /// Example: with landing current, showing the leaderboard hides landing and records it as
        /// previousPanel.
        /// </summary>
        void ShowPopup (PopupPanelBehaviour _panel) {

            if (!_panel.IsPanelActive) {

                previousPanel = currentPanel;
                currentPanel = _panel;

                if (previousPanel != null) {
                    previousPanel.HidePopup ( );
                }
                if (currentPanel != null) {

                    currentPanel.ShowPopup ( );
                }
            }
        }

        void ProgressLoadTournamentGame ( ) {

            // Passes empty arguments to OnSceneReceived, which reads only tournamentGameData and
            // ignores its parameters.
            if (isIgnoreLoadAssetBundle) {
                OnSceneReceived (string.Empty, null);
                return;
            }

            // The chosen tournament and game data are published to the managers before the load
            // request, and OnSceneReceived is the callback.
            Singleton<GrandTournamentGameManager>.Instance.mCurrentTournamentData = mData;
            GrandTournamentGameManager.mLobbyGameManagerHandler.CurrentRunningGameData = tournamentGameData;
            GrandTournamentGameManager.mStreamedContentManager.CreateLoadSceneRequest (tournamentGameData.gameId, OnSceneReceived);
        }

        /// <summary>
        /// The target scene comes from tournamentGameData, not from the arguments. The lobby
        /// handler is marked as loading from the lobby and given the running game before the scene
        /// changes.
        /// </summary>
        void OnSceneReceived (string _gameId, StreamedContentManager.RequestData _data) {

            var scene = tournamentGameData.Scene;
            Debug.Log ("<color=orange>CHANGE SCENE >> " + scene + "</color>");
            GrandTournamentGameManager.mLobbyGameManagerHandler.IsLoadFromLobby = true;
            GrandTournamentGameManager.mLobbyGameManagerHandler.CurrentRunningGameData = tournamentGameData;
            GrandTournamentGameManager.mLobbyGameManagerHandler.GoToGameScene (scene);
        }
    }
}
