/*
 * Unity component that starts the tournament flow and, once a room is joined, loads that room's
 * game. Awake initializes the TournamentGameManager singleton with the serialized connection
 * handler. OnEnable and OnDisable add and remove dispatcher handlers for login, timeout, session
 * expiry, error and room join. Login starts the streamed content manager, and errors go to the
 * lobby manager with an action chosen by status code. A join copies the manager's active room and
 * game data into fields, then opens an HTML5 game in the HTML scene or loads a streamed game
 * scene.
 */
using UnityEngine;
using BriveMex;

namespace WelroRio
{
	public class TournamentGameController : MonoBehaviour
	{
        /// <summary>
        /// When true, non-HTML5 games skip the scene download and go straight to OnSceneReceived.
        /// </summary>
        [SerializeField] private bool isIgnoreLoadAssetBundle;
        [SerializeField] private TournamentConnectionHandler connectionHandler;
        [SerializeField] private NewAppLobbySoundController soundController;

        private TournamentRoomData tournamentRoomData;
        private GameData tournamentGameData;

        private void Awake()
        {
            Debug.Log($"<color=green>{Singleton<TournamentGameManager>.Instance} : Start of tournament.</color>");
            Singleton<TournamentGameManager>.Instance.InitializeTournament(connectionHandler);
        }

        #region Application flow

        private void Start()
        {
            // Drops any downloads of type scene that are still queued when the controller starts.
            TournamentGameManager.mStreamedContentManager.RemoveAllDownloadFromQueue(RequestAssetType.scene);
		}

        /// <summary>
        /// Awake has made the tournament manager and its dispatcher, so each enable registers the
        /// handlers that OnDisable removes.
        /// </summary>
        private void OnEnable()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.login, OnLogin);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.timeout, OnReceivedTimeout);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.sessionExpired, OnReceivedError);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.error, OnReceivedError);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.joinRoom, OnJoinRoom);
        }

		/// <summary>
		/// Removes exactly the handlers added in OnEnable, so a disabled controller no longer reacts
		/// to events.
		/// </summary>
		private void OnDisable()
		{
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.login, OnLogin);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.timeout, OnReceivedTimeout);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.sessionExpired, OnReceivedError);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.error, OnReceivedError);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.joinRoom, OnJoinRoom);
        }


        private void OnLogin()
        {
            // The streamed content manager is initialized only when the login event arrives, not
            // in Awake or Start.
            TournamentGameManager.mStreamedContentManager.Initialize();
		}

        private void OnReceivedTimeout()
        {
            var errorCode = Singleton<TournamentGameManager>.Instance.ErrorStatusCode;
        }

        private void OnReceivedError()
        {
            var errorCode = Singleton<TournamentGameManager>.Instance.ErrorStatusCode;

            // Codes -1, 400, 500 and 800701 send the player back to app start; any other code,
            // such as 404, is reported with DoNothing. Both sessionExpired and error events arrive
            // here.
            switch (errorCode)
            {
                case -1:
                case 400:
                case 500:
                case 800701:
                    TournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError(errorCode, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart, null);
                    break;
                default:
                    TournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError(errorCode, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing, null);
                    break;
            }
        }

        private void OnJoinRoom()
		{
			// These fields are refreshed from the manager on every join, and both
			// ProgressLoadTournamentGame and OnSceneReceived read them, so they must be set before
			// the load call.
			tournamentRoomData = Singleton<TournamentGameManager>.Instance.currentActiveRoomData;
			tournamentGameData = Singleton<TournamentGameManager>.Instance.currentActiveGameData;

			if (soundController != null)
			{
				soundController.PlayAudio("join_succesful");
			}

			ProgressLoadTournamentGame();
		}


        #endregion


        private void ProgressLoadTournamentGame()
        {
            // For HTML5 games, only the OpenInApp handling mode is acted on. The lobby manager
            // receives the game data before GoToHTMLScene, and data refreshing is stopped
            // afterwards.
            if (tournamentGameData.type == GameData.Type.HTML5)
            {
                if (tournamentGameData.webContentHandle == GameData.WebContentHandling.OpenInApp)
                {
					TournamentGameManager.mLobbyGameManagerHandler.IsLoadFromLobby = true;
					TournamentGameManager.mLobbyGameManagerHandler.CurrentRunningGameData = tournamentGameData;
                    TournamentGameManager.mLobbyGameManagerHandler.CurrentHTMLType = HTMLType.Game;
					TournamentGameManager.mLobbyGameManagerHandler.GoToHTMLScene();
                    Singleton<TournamentGameManager>.Instance.StopRefreshData();
                }
            }
            else
            {
                if (isIgnoreLoadAssetBundle)
                {
                    // An empty id and null request data are passed; OnSceneReceived uses neither
                    // and reads only tournamentGameData.Scene.
                    OnSceneReceived(string.Empty, null);
                    return;
                }

                TournamentGameManager.mLobbyGameManagerHandler.CurrentRunningGameData = tournamentGameData;
                // OnSceneReceived is passed as the callback for the scene request made for this
                // gameId.
                TournamentGameManager.mStreamedContentManager.CreateLoadSceneRequest(tournamentGameData.gameId, OnSceneReceived);
            }
        }

        private void OnSceneReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
            var sceneName = tournamentGameData.Scene;

            Debug.Log("<color=orange>CHANGE SCENE >> " + sceneName + "</color>");
            // IsLoadFromLobby and CurrentRunningGameData are set again here, so the
            // isIgnoreLoadAssetBundle path, which skips the earlier assignment, still hands the
            // game data to the lobby manager before GoToGameScene.
            TournamentGameManager.mLobbyGameManagerHandler.IsLoadFromLobby = true;
            TournamentGameManager.mLobbyGameManagerHandler.CurrentRunningGameData = tournamentGameData;
            TournamentGameManager.mLobbyGameManagerHandler.GoToGameScene(sceneName);
        }
    }
}
