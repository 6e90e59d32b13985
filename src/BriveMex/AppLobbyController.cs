/*
 * Runs the lobby scene. On start it links the player, jackpot and game-list feature controllers to
 * itself, then asks the lobby service for player info, jackpot and game list, with itself as the
 * resolver. Every reply comes back through OnDataReceived, which picks a Resolve method by service
 * type; that method checks the JSON status and either feeds the matching feature controller or
 * raises a connection error. Picking a game goes through TriggerDoGameLogin, which stores the
 * chosen GameData and asks for a game login or a live-casino login when one is needed. On success,
 * OnGameLoginSuccess sends the player to an HTML, external or streamed-scene destination.
 * CurrentSelectedGameData is the state shared between the request and its later callbacks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ValbeTia.Utils;
using BriveMex.Game;
using BriveMex.Network;

namespace BriveMex
{
    public class AppLobbyController : MonoBehaviour, LobbyServiceManager.IServiceDataResolver
    {
        /// <summary>
        /// Each feature controller may be left unassigned in the scene; setup and the resolvers
        /// skip a null reference.
        /// </summary>
        [Header("Lobby features references")]
        [SerializeField] private BasePlayerDataController playerDataController;
        [SerializeField] private BaseGameListController gameListController;
        [SerializeField] private BaseJackpotDataController jackpotController;

        /// <summary>
        /// Set by TriggerDoGameLogin and read later by the login resolvers and the scene callbacks.
        /// It is null until a game is first selected.
        /// </summary>
        private GameData CurrentSelectedGameData { get; set; }

        #region Unity callback

        /// <summary>
        /// Every request and resolver below goes through the ValbeTiaGameManager singleton, so
        /// without a live instance the start scene is loaded instead.
        /// </summary>
        private void Awake()
        {
            if (!Singleton<ValbeTiaGameManager>.IsAlive)
            {
                SceneManager.LoadScene("_newAppStart");
                return;
            }
        }

        private void Start()
        {
            DetectIphoneX();

            // Feature controllers are initialized before any request is sent, so a reply that is
            // resolved into them finds them already given this instance.
            SetupLobbyFeatures();

            TriggerRefeshPlayerData();

            Configuration.SwitchToPortrait = false;

            // Jackpot and game list are requested without the extra true argument that the player
            // info, statement and game login requests pass.
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.jackpot, BestHTTP.HTTPMethods.Get, this);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.gamelist, BestHTTP.HTTPMethods.Get, this);
        }

        #endregion

        #region ServiceDataResolver callback

        /// <summary>
        /// Called for each service reply; the out flag reports whether the reply was accepted. Any
        /// service type without a case here, statement included, resolves to false.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            switch (_serviceType)
            {
                case LobbyServiceAPI.playerinfo:
                    _resolveResult = ResolvePlayerInfoData(_response);
                    break;
                case LobbyServiceAPI.jackpot:
                    _resolveResult = ResolveJackpotData(_response);
                    break;
                case LobbyServiceAPI.gamelist:
                    _resolveResult = ResolveGameListData(_response);
                    break;
                case LobbyServiceAPI.gamelogin:
                    _resolveResult = ResolveGameLoginData(_response);
                    break;
                case LobbyServiceAPI.jCasinoForward:
                    _resolveResult = ResolveLiveCasinoForwardLoginData(_response);
                    break;
                default:
                    _resolveResult = false;
                    break;
            }
        }

        #endregion

        #region Receiver method

        public void TriggerShowStatementPanel()
        {
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.statement, BestHTTP.HTTPMethods.Get, this, true);
        }

        /// <summary>
        /// Games that need no login go straight to OnGameLoginSuccess. Live casino games use the
        /// forward-login call with the locale and provider code, and their reply reaches
        /// ResolveLiveCasinoForwardLoginData. All other categories post a gamelogin request, which
        /// ResolveGameLoginData handles.
        /// </summary>
        public void TriggerDoGameLogin(GameData _currentGameData)
        {
            // Stored before any request because the reply handlers read this property, not the
            // argument.
            CurrentSelectedGameData = _currentGameData;

            if (CurrentSelectedGameData.customData.isLoginRequired)
            {
                if (CurrentSelectedGameData.category == GameData.Category.LIVE_CASINO)
                {
                    ValbeTiaGameManager.mPopupManagerHandler.ShowLoading(1);
                    ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionLiveCasinoForwardLogin(LanguageManager.LocaleString, CurrentSelectedGameData.GetCasinoProviderCode().ToString(), this);
                }
                else
                {
                    RequestGameLogin data = new RequestGameLogin();
                    data.token = Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken;
                    data.clientType = (int)Configuration.ClientPlatform;

                    // Only HTML5 games in the slot, arcade, fun game, tournament or table
                    // categories get clientType 4 and the native-client flag. For example, an
                    // HTML5 SLOT game sends 4, while a native SLOT game or an HTML5 EVENT game
                    // keeps the platform value set above.
                    if (CurrentSelectedGameData.category == GameData.Category.SLOT || CurrentSelectedGameData.category == GameData.Category.ARCADE || 
                        CurrentSelectedGameData.category == GameData.Category.FUN_GAME || CurrentSelectedGameData.category == GameData.Category.TOURNAMENT || 
                        CurrentSelectedGameData.category == GameData.Category.TABLE)
                    {
                        if (CurrentSelectedGameData.type == GameData.Type.HTML5)
                        {
                            data.clientType = 4;
                            data.isNativeClient = true;
                        }
                        else
                            data.clientType = (int)Configuration.ClientPlatform;
                    }
                    else
                        data.clientType = (int)Configuration.ClientPlatform;

                    data.lang = ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleIdString;
                    data.gameId = CurrentSelectedGameData.gameId;
                    data.opId = Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId;

                    // Scene-loading games show the loading overlay while the request runs; other
                    // content hides it.
                    if (CurrentSelectedGameData.gameContentHandle == GameData.GameContentHandling.LoadScene)
                        ValbeTiaGameManager.mPopupManagerHandler.ShowLoading(1);
                    else
                        ValbeTiaGameManager.mPopupManagerHandler.HideLoading(1f);

                    ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.gamelogin, BestHTTP.HTTPMethods.Post, this, true, data);
                }
            }
            else
            {
                OnGameLoginSuccess();
            }
        }

        /// <summary>
        /// Also called once from Start. Each reply is handled by ResolvePlayerInfoData.
        /// </summary>
        public void TriggerRefeshPlayerData()
        {
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.playerinfo, BestHTTP.HTTPMethods.Get, this, true);
        }

        #endregion

        #region Lobby feature initialization

        /// <summary>
        /// Passes this instance to each controller so that it can reach the lobby; a missing
        /// reference is simply skipped.
        /// </summary>
        private void SetupLobbyFeatures()
        {
            if (playerDataController != null)
                playerDataController.Initialize(this);

            if (jackpotController != null)
                jackpotController.Initialize(this);

            if (gameListController != null)
                gameListController.Initialize(this);
        }

        #endregion

        #region Response data resolve

        /// <summary>
        /// The response must be a string, or the cast throws. A status of 200 hands the raw JSON to
        /// the player data controller. Any other status stops that controller's refresh and sends
        /// the player back to app start with the server's description.
        /// </summary>
        private bool ResolvePlayerInfoData(object _response)
        {
            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse((string)_response);
            int status = root["details"]["status"].AsInt;

            if (status == 200)
            {
                if (playerDataController != null)
                    playerDataController.ResolvePlayerData((string)_response);

                return true;
            }
            else
            {
                if (playerDataController != null)
                    playerDataController.StopRefreshPlayerData();

                string description = (string)root["details"]["description"];
                NotifyConnectionError(status, description, ValbeTiaGameManager.ErrorAction.BackToAppStart);

                return false;
            }
        }

        /// <summary>
        /// Returns true whatever the status: a non-200 reply is neither passed on nor reported.
        /// </summary>
        private bool ResolveJackpotData(object _response)
        {
            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse((string)_response);
            int status = root["details"]["status"].AsInt;

            if (status == 200)
            {
                if (jackpotController != null)
                    jackpotController.ResolveJackpotData((string)_response);
            }

            return true;
        }

        /// <summary>
        /// There is no status check here. The whole string goes to the game list controller, which
        /// then reads favourites and recently played games with an empty string and applies the Hot
        /// filter. The loading overlay is hidden only when the controller exists.
        /// </summary>
        private bool ResolveGameListData(object _response)
        {
            if (gameListController != null)
            {
                gameListController.ResolveGameData((string)_response);
                gameListController.ReadFavouriteFromServer(string.Empty);
                gameListController.ReadRecentPlayedFromServer(string.Empty);
                gameListController.FilterGame(FilterType.Hot);

                ValbeTiaGameManager.mPopupManagerHandler.HideLoading(1f);
            }

            return true;
        }

        /// <summary>
        /// On status 200, the new lobby token, game token, URL and balances are copied into the
        /// manager before OnGameLoginSuccess runs, because its routing reads LoginHtmlUrl. The same
        /// gameToken fills both the game and the tournament token. A 401 sends the player back to
        /// app start; other failures only show the error.
        /// </summary>
        private bool ResolveGameLoginData(object _response)
        {
            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse((string)_response);
            int status = root["details"]["status"].AsInt;

            if (status == 200)
            {
                Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken = (string)root["details"]["token"];
                Singleton<ValbeTiaGameManager>.Instance.loginGameToken = (string)root["gameLogin"]["gameToken"];
                Singleton<ValbeTiaGameManager>.Instance.loginTournamentToken = (string)root["gameLogin"]["gameToken"];
                string gameUrl = (string)root["gameLogin"]["url"];

                Singleton<ValbeTiaGameManager>.Instance.CurrentHTMLType = HTMLType.Game;
                Singleton<ValbeTiaGameManager>.Instance.LoginHtmlUrl = gameUrl;
                // LoginHtmlUrl keeps the raw URL, while LoginGameUrl is unescaped only when the
                // URL contains a percent sign; for example, a URL holding %3D gets = in its place.
                Singleton<ValbeTiaGameManager>.Instance.LoginGameUrl = gameUrl.Contains("%") ? WWW.UnEscapeURL(gameUrl) : gameUrl;
                Singleton<ValbeTiaGameManager>.Instance.loginData.playerId = (string)root["gameLogin"]["playerId"];
                Singleton<ValbeTiaGameManager>.Instance.loginData.coinBalance = root["gameLogin"]["coinsBalance"].AsDouble;
                Singleton<ValbeTiaGameManager>.Instance.loginData.fundBalance = root["gameLogin"]["balance"].AsDouble;
                
                OnGameLoginSuccess();

                return true;
            }
            else
            {
                string description = (string)root["details"]["description"];

                if (status == 401)
                {
                    NotifyConnectionError(status, description, ValbeTiaGameManager.ErrorAction.BackToAppStart);
                }
                else
                {
                    NotifyConnectionError(status, description, ValbeTiaGameManager.ErrorAction.DoNothing);
                }

                return false;
            }
        }

        /// <summary>
        /// Only the HTML type and LoginHtmlUrl (from forwardLogin.fH5Url) are set; tokens and
        /// balances are left unchanged.
        /// </summary>
        private bool ResolveLiveCasinoForwardLoginData(object _response)
        {
            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse((string)_response);
            int status = root["details"]["status"].AsInt;

            if (status == 200)
            {
                Singleton<ValbeTiaGameManager>.Instance.CurrentHTMLType = HTMLType.Game;
                Singleton<ValbeTiaGameManager>.Instance.LoginHtmlUrl = (string)root["forwardLogin"]["fH5Url"];

                OnGameLoginSuccess();

                return true;
            }
            else
            {
                string description = (string)root["details"]["description"];
                NotifyConnectionError(status, description, ValbeTiaGameManager.ErrorAction.DoNothing);

                return false;
            }
        }

        #endregion

        #region Scene load on game login success

        /// <summary>
        /// Records the selection as the running game, then branches on its type. HTML5 games open
        /// an in-app HTML scene (the tournament variant when isTour is set) or an external page.
        /// Other games with LoadScene either go straight to the scene when the game list skips
        /// asset bundles, or have the streamed content manager load it first and continue in
        /// OnSceneReceived.
        /// </summary>
        private void OnGameLoginSuccess()
        {
            Singleton<ValbeTiaGameManager>.Instance.CurrentRunningGameData = CurrentSelectedGameData;

            if (CurrentSelectedGameData != null)
            {
                Singleton<ValbeTiaGameManager>.Instance.IsHideMiniGame = CurrentSelectedGameData.IsHideMiniGame;

                if (CurrentSelectedGameData.type == GameData.Type.HTML5)
                {
                    // EVENT games replace whatever URL and HTML type a login reply set with their
                    // own external URL and the Event type.
                    if (CurrentSelectedGameData.category == GameData.Category.EVENT)
                    {
                        Singleton<ValbeTiaGameManager>.Instance.CurrentHTMLType = HTMLType.Event;
                        Singleton<ValbeTiaGameManager>.Instance.LoginHtmlUrl = CurrentSelectedGameData.customData.externalUrl;
                    }

                    if (CurrentSelectedGameData.webContentHandle == GameData.WebContentHandling.OpenInApp)
                    {
                        if (CurrentSelectedGameData.isTour)
                            Singleton<ValbeTiaGameManager>.Instance.GoToHTMLTournamentScene();
                        else
                            Singleton<ValbeTiaGameManager>.Instance.GoToHTMLScene();
                    }
                    else if (CurrentSelectedGameData.webContentHandle == GameData.WebContentHandling.OpenExternal)
                    {
                        // An empty URL, such as an event with no externalUrl, shows a generic
                        // error with code -1 instead of opening anything.
                        if (!string.IsNullOrEmpty(Singleton<ValbeTiaGameManager>.Instance.LoginHtmlUrl))
                        {
                            Singleton<ValbeTiaGameManager>.Instance.GoToExternalHTMLScene(Singleton<ValbeTiaGameManager>.Instance.LoginHtmlUrl);
                            ValbeTiaGameManager.mPopupManagerHandler.HideLoading(1f);
                        }
                        else
                        {
                            NotifyConnectionError(-1, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);
                        }
                    }
                }
                else
                {
                    if (CurrentSelectedGameData.gameContentHandle == GameData.GameContentHandling.LoadScene)
                    {
                        if (gameListController.IsIgnoreLoadAssetBundle)
                        {
                            // Called directly with an empty id and null data; OnSceneReceived
                            // reads neither argument.
                            OnSceneReceived(string.Empty, null);
                        }
                        else
                        {
                            ValbeTiaGameManager.mStreamedContentManager.CreateLoadSceneRequest(CurrentSelectedGameData.gameId, OnSceneReceived);
                        }
                    }
                    else if (CurrentSelectedGameData.gameContentHandle == GameData.GameContentHandling.LoadPrefab)
                    {
                    }
                }
            }
        }

        #endregion

        #region Scene received callback

        /// <summary>
        /// Takes the scene name from CurrentSelectedGameData rather than from the arguments, so the
        /// selection in effect when the load finishes decides the scene.
        /// </summary>
        private void OnSceneReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
            string sceneName = CurrentSelectedGameData.Scene;
            Debug.Log("<color=orange>CHANGE SCENE >> " + sceneName + "</color>");

            Singleton<ValbeTiaGameManager>.Instance.CurrentRunningGameData = CurrentSelectedGameData;
            Singleton<ValbeTiaGameManager>.Instance.GoToGameScene(sceneName);
        }

        /// <summary>
        /// Runs the same steps as OnSceneReceived.
        /// </summary>
        private void OnLoadScene(string _gameId, StreamedContentManager.RequestData _data)
        {
            string sceneName = CurrentSelectedGameData.Scene;
            Debug.Log("<color=orange>CHANGE SCENE >> " + sceneName + "</color>");

            Singleton<ValbeTiaGameManager>.Instance.CurrentRunningGameData = CurrentSelectedGameData;
            Singleton<ValbeTiaGameManager>.Instance.GoToGameScene(sceneName);
        }

        /// <summary>
        /// Runs the same steps as OnSceneReceived.
        /// </summary>
        private void OnSceneLoaded(string _id, StreamedContentManager.RequestData _data)
        {
            string sceneName = CurrentSelectedGameData.Scene;
            Debug.Log("<color=orange>CHANGE SCENE >> " + sceneName + "</color>");

            Singleton<ValbeTiaGameManager>.Instance.CurrentRunningGameData = CurrentSelectedGameData;
            Singleton<ValbeTiaGameManager>.Instance.GoToGameScene(sceneName);
        }

        #endregion

        #region Utilize method

        /// <summary>
        /// Hides the loading overlay first, then passes every argument on to the manager's own
        /// NotifyConnectionError.
        /// </summary>
        public void NotifyConnectionError(int _code, string _message, ValbeTiaGameManager.ErrorAction _action = ValbeTiaGameManager.ErrorAction.DoNothing, System.Action _dismissAction = null)
        {
            ValbeTiaGameManager.mPopupManagerHandler.HideLoading(1f);
            Singleton<ValbeTiaGameManager>.Instance.NotifyConnectionError(_code, _message, _action, _dismissAction);
        }

        private void DetectIphoneX()
        {
        }

        #endregion
    }
}
