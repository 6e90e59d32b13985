/*
 * Runs a mini-game popup that docks onto its game's thumbnail in the lobby and logs into that game
 * on first open. Start subscribes to lobby scene events and tries to dock at once, and a scene-end
 * event undocks it back to a default parent. Opening the popup while the controller's token equals
 * "-1" connects the proxy and posts a login request. The lobby service hands the reply back
 * through OnDataReceived, which stores tokens and balances on the game manager, starts the
 * controller's game and shows the popup. isProcessingLogin stops a second click from sending
 * another request while one is pending.
 */
using UnityEngine;
using BriveMex;
using BriveMex.Network;
using BriveMex.MiniGames;
using SimpleJSON;
using BriveMex.Game;

namespace BriveMex.Game.MiniGame
{
    public class MiniGameRoom : PopupPanelBehaviour, LobbyServiceManager.IServiceDataResolver
    {
        [SerializeField]
        private MiniGameSicBoController           controller = null;
        [Header("Ui reference")]
        [SerializeField]
        private RectTransform           defaultParent       = null;
        [SerializeField]
        private Vector3                 defaultPosition     = Vector3.one;

        /// <summary>
        /// This id is matched against the thumbnails in MiniGameListController.GetRoom and is also
        /// sent in the login request.
        /// </summary>
        [SerializeField]
        private string                  gameId              = "900001";

        private RectTransform           thisRectTransform   = null;
        private DraggableUI             draggable           = null;

        /// <summary>
        /// True while the popup is parented under a thumbnail. It guards against docking twice and
        /// turns dragging off while docked.
        /// </summary>
        private bool                    isAttachedScene     = false;
        private bool                    isProcessingLogin   = false;
        private GameData                gameData            = null;

        /// <summary>
        /// With mini-games unavailable, base.Start is skipped and only the popup button is hidden.
        /// AttachToScene runs here and again on gamelistReady, since the list parent may not be
        /// registered yet when Start runs.
        /// </summary>
        protected override void Start()
        {
            if (ValbeTiaGameManager.Instance.IsMiniGameAvailable)
            {
                base.Start();

                thisRectTransform   = GetComponent<RectTransform>();
                draggable           = GetComponent<DraggableUI>();
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent(LobbyEventType.sceneStart,     OnSceneFinishLoading);
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent(LobbyEventType.gamelistReady,  AttachToScene);
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent(LobbyEventType.sceneEnd,       DetachFromScene);

                AttachToScene();
            }
            else
            {
                btnShowPopup.gameObject.SetActive(false);
            }
        }

        public override void ShowPopup()
        {
            // Calls OnRadialChildButtonClicked on this object and its ancestors.
            // DontRequireReceiver avoids an error when none of them handles it.
            SendMessageUpwards("OnRadialChildButtonClicked", SendMessageOptions.DontRequireReceiver);

            // A "-1" token sends the click through login, and the popup is then shown only after a
            // successful reply, in OnGameLoginSuccess.
            if (controller.GetGameToken() == "-1")
            {
                if (!isProcessingLogin)
                {
                    isProcessingLogin = true;
                    // DoGameLogin runs as the callback once the proxy connection completes.
                    ValbeTiaGameManager.mLobbyProxyConnManager.ConnectProxy(false, DoGameLogin);
                }
            }
            else
            {
                base.ShowPopup(false);
                controller.DisableTaiXiuBtnClick();
                controller.ResetTaiXiuPos();
            }
        }

        public override void HidePopup()
        {
            base.HidePopup();
        }

        /// <summary>
        /// LobbyServiceManager calls this because DoGameLogin passes this object as the resolver.
        /// Only the mini-game login reply is handled; any other service type resolves as false.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            switch (_serviceType)
            {
                case LobbyServiceAPI.miniGameLogin:
                    {
                        _resolveResult    = ResolveGameLoginData(_response);
                    }
                    break;
                default:
                    {
                        _resolveResult    = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs on sceneStart. The button follows the manager's hide flag, and the canvas is
        /// rebound to the new scene's main camera; that step is skipped when no camera is tagged as
        /// main.
        /// </summary>
        private void OnSceneFinishLoading()
        {
            if (btnShowPopup != null)
            {
                btnShowPopup.gameObject.SetActive(!ValbeTiaGameManager.Instance.IsHideMiniGame);
            }

            if (Camera.main != null)
            {
                GetComponentInParent<Canvas>().worldCamera = Camera.main;
            }
        }

        private void AttachToScene()
        {            
            // If no list parent is registered, nothing happens and the flag stays false, so a
            // later gamelistReady event retries. An unknown gameId only writes a log line.
            if (!isAttachedScene)
            {
                RectTransform parentRect   = ValbeTiaGameManager.Instance.MiniGameButtonParent;

                if (parentRect != null)
                {
                    MiniGameListController ggbp = parentRect.GetComponent<MiniGameListController>();
                    MiniGameRoomDownloader ggb  = ggbp.GetRoom(gameId);

                    if (ggb != null)
                    {
                        // Hides the thumbnail's own default image so that this room shows in its
                        // place, centred and at unit scale.
                        ggb.ShowDefaultThumbnail(false);
                        RectTransform parentTransform   = ggb.GetComponent<RectTransform>();

                        thisRectTransform.SetParent(parentTransform);
                        thisRectTransform.localScale    = Vector3.one;
                        thisRectTransform.localPosition = Vector3.zero;
                        thisRectTransform.pivot         = new Vector2(0.5f, 0.5f);
                        isAttachedScene                 = true;
                        draggable.SetDragEnabled(!isAttachedScene);
                    }
                    else
                    {
                        Debug.LogFormat("Invalid Game Id {0}", gameId);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the object and restores the saved parent and anchored position. The flag makes
        /// repeated sceneEnd events have no effect.
        /// </summary>
        private void DetachFromScene()
        {
            if (isAttachedScene)
            {
                thisRectTransform.gameObject.SetActive(false);
                thisRectTransform.SetParent(defaultParent);
                thisRectTransform.localScale        = Vector3.one;
                thisRectTransform.anchoredPosition3D = defaultPosition;
                isAttachedScene                     = false;
                draggable.SetDragEnabled(!isAttachedScene);
            }
        }

        private void DoGameLogin()
        {
            // gameData is kept so that OnGameLoginSuccess can pass the same id to the controller.
            gameData                = new GameData();
            gameData.gameId         = gameId;

            RequestGameLogin data   = new RequestGameLogin();
            data.token              = ValbeTiaGameManager.Instance.lobbyServiceToken;
            data.clientType         = (int)Configuration.ClientPlatform;
            data.gameId             = gameData.gameId;
            data.opId               = ValbeTiaGameManager.Instance.loginData.operatorId;

            LobbyServiceManager.Instance.DoConnection(LobbyServiceAPI.miniGameLogin, BestHTTP.HTTPMethods.Post, this, true, data);
        }

        private bool ResolveGameLoginData(object _response)
        {
            // The flag is cleared before parsing so that a failed login still lets the next click
            // retry. The response must be a JSON string.
            isProcessingLogin   = false;

            JSONNode jN         = JSONNode.Parse((string)_response);
            int httpStatus      = jN["details"]["status"].AsInt;

            // Success is judged by the status field inside the response body.
            if (httpStatus == 200)
            {                
                ValbeTiaGameManager.Instance.lobbyServiceToken                    = (string)jN["details"]["token"];                
                ValbeTiaGameManager.Instance.loginMiniGameToken                   = (string)jN["gameLogin"]["gameToken"];                
                string url                                                      = (string)jN["gameLogin"]["url"];                
                ValbeTiaGameManager.Instance.CurrentHTMLType                      = HTMLType.Game;
                ValbeTiaGameManager.Instance.LoginHtmlUrl                         = url;
                // LoginHtmlUrl keeps the raw url. The url is unescaped only when it contains '%',
                // so "a%20b" becomes "a b".
                ValbeTiaGameManager.Instance.LoginGameUrl                         = url.Contains("%") ? WWW.UnEscapeURL(url) : url;

                ValbeTiaGameManager.Instance.loginData.playerId                   = (string)jN["gameLogin"]["playerId"];
                ValbeTiaGameManager.Instance.loginData.coinBalance                = jN["gameLogin"]["coinsBalance"].AsDouble;
                ValbeTiaGameManager.Instance.loginData.fundBalance                = jN["gameLogin"]["balance"].AsDouble;

                OnGameLoginSuccess();
                return true;
            }
            else
            {
                string message                                              = (string)jN["details"]["description"];
                // Reports the body's status and description to the manager, and the popup stays
                // closed.
                ValbeTiaGameManager.Instance.NotifyConnectionError(httpStatus, message, ValbeTiaGameManager.ErrorAction.DoNothing, null);
                return false;
            }
        }
        
        private void OnGameLoginSuccess()
        {
            controller.StartSicBoGame(ValbeTiaGameManager.Instance.loginMiniGameToken, gameData.gameId, ValbeTiaGameManager.Instance.loginData.playerName);
            base.ShowPopup(false);
        }
    }
}
