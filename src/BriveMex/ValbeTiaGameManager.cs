/*
 * Acts as the persistent singleton that runs scene navigation, error popups and game-session
 * startup. Awake resolves the build indices of the shell scenes and caches shared managers in
 * static properties, which the rest of the class reads. Index-based scene changes go through
 * LoadScene, which records a back target, fires sceneEnd and can drive a loading bar from a
 * coroutine. OnSceneFinishLoading then re-enables Escape, clears queued popups, tears down
 * sessions and tournament singletons on shell scenes, and fires sceneStart. A game scene calls
 * Init, which starts its session through a test login, through lobby tokens, or by requesting a
 * new ticket.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using BriveMex.MINITournament;
using BriveMex.Network;
using BriveMex.Tournament;
using OneSDK.StarterPack;
using BriveMex.Utils;
using BriveMex.Language;
using BriveMex.GrandTournament;
using System;
using TMPro;
using WelroRio;
using TournamentGameManager = BriveMex.Tournament.TournamentGameManager;

/// <summary>Master class of whole application, act like bridge between each scene and protected core. <para>Controll whole game flow and window.componentController</para></summary>
namespace BriveMex
{
    public class ValbeTiaGameManager : Singleton<ValbeTiaGameManager>, IGameHelper
    {
        /// <summary>
        /// Session handed in by Init. It is cleaned up and cleared when stepping back a scene, or
        /// when a shell scene loads with no back target recorded.
        /// </summary>
        private IGame currentRunningGameSession;
        private GameData currentRunningGameData;
        private List<GameData> fullGameList;

        private HTMLType htmlType;
        private RectTransform miniGameButtonParent;
        
        [HideInInspector] public List<string> specialEventIds;
        /// <summary>
        /// Gates the Escape handling in FixedUpdate. The index overload of LoadScene clears it
        /// while a load is pending, and any finished scene load sets it again.
        /// </summary>
        bool hasBackButtonEnable = false;
        const float MIN_LOADING_TIME = 1f;
        /// <summary>
        /// Popup now on screen. While it is non-null, FixedUpdate leaves the queue alone, so only
        /// one queued popup shows at a time.
        /// </summary>
        PopupPanelBehaviour currentPopupPanel;

        // Managers & Components
        public PlayerData loginData = new PlayerData();
        /// <summary>
        /// These static handles are filled by SetupManagersHandler during Awake, and the rest of
        /// this class reaches the managers only through them.
        /// </summary>
        public static EventDispatcher<LobbyEventType> mLobbyEventDispatcherHandler { get; internal set; }
        public static LobbyServiceManager mLobbyServiceManagerHandler { get; internal set; }
        public static LobbyProxyConnManager mLobbyProxyConnManager { get; internal set; }
        public static PopupManager mPopupManagerHandler { get; internal set; }
        public static GamePropertiesManager mGamePropertiesManagerHandler { get; internal set; }
        public static SettingManager mSettingManagerHandler { get; internal set; }
        public static LocalizationManager mLocalizationManagerHandler { get; internal set; }
        public static StreamedContentManager mStreamedContentManager { get; internal set; }
        /// <summary>
        /// When both lobbyServiceToken and loginGameToken are non-empty, Init from the lobby can
        /// initialize the session at once. ReloadScene empties loginGameToken.
        /// </summary>
        [HideInInspector]   public string lobbyServiceToken { get; set;}
        [HideInInspector]   public string loginGameToken { get; set;}
        [HideInInspector]   public string loginMiniGameToken { get; set;}
        [HideInInspector]   public string loginTournamentToken { get; set;}

        // URLs
        private string loginGameUrl = string.Empty;
        private string loginHtmlUrl = string.Empty;
        public string LoginGameUrl { get { return loginGameUrl; } set { loginGameUrl = value;} }
        public string LoginHtmlUrl { get { return loginHtmlUrl; } set { loginHtmlUrl = value; } }

        // Flags
        [HideInInspector]   public bool IsLoadFromLobby { get; set; }
        [HideInInspector]   public bool isReloadScene { get; set; }
        [HideInInspector]   public bool IsEnteredGame { get; set; }
        [HideInInspector]   public bool IsShownAnnouncement { get; set; }
        [HideInInspector]   public bool IsShownPromotion { get; set; }
        [HideInInspector]   public bool IsTournament { get; set; }
        [HideInInspector]   public bool IsAvailableForAutoLogin { get; set; }
        [HideInInspector]   public bool IsAgentLogin { get; set; }

        public List<GameData> FullGameList
        {
            get { return fullGameList; }
            set
            {
                fullGameList = new List<GameData>();
                fullGameList = value;
            }
        }

        // Game Recover
        Configuration.Environment environment = Configuration.Environment.UNASSIGNED;
        /// <summary>
        /// Set by the CurrentRunningGameData setter, by AssignFakeGameId or by test data in Init.
        /// ResetGameManager empties it whenever a shell scene loads.
        /// </summary>
        string currentGameId = string.Empty;
        public string CurrentGameId { get { return currentGameId; } }

        // Scene Ids
        int SCENE_ID_APPSTART = -1;
        int SCENE_ID_APPLOGIN = -1;
        int SCENE_ID_APPLOADING = -1;
        int SCENE_ID_APPLOBBY = -1;
        int SCENE_ID_APPHTML = -1;
        int SCENE_ID_APPTOURNAMENTHTML = -1;
        /// <summary>
        /// Scene the back action returns to. At -1, GoToPreviousScene does nothing, and
        /// OnSceneFinishLoading treats a shell scene load as a real game quit.
        /// </summary>
        int previousSceneIndex = -1;

        /// <summary>
        /// FIFO of popups waiting to show. FixedUpdate drains it one at a time, and every scene
        /// load empties it.
        /// </summary>
        Queue<PopupPanelBehaviour> popupPanelList = new Queue<PopupPanelBehaviour>();

        public GameData CurrentRunningGameData
        {
            get { return currentRunningGameData; }
            set
            {
                // The value must be non-null, because its gameId is copied into currentGameId
                // right away.
                currentRunningGameData = value;
                currentGameId = currentRunningGameData.gameId;
            }
        }

        public HTMLType CurrentHTMLType
        {
            get { return htmlType; }
            set { htmlType = value; }
        }

        [HideInInspector] public bool IsHideMiniGame { get; set; }
        [HideInInspector] public bool IsMiniGameAvailable { get; set; }
        /// <summary>
        /// Assignments are silently dropped while IsMiniGameAvailable is false, so that flag must
        /// be set before the parent is.
        /// </summary>
        public RectTransform MiniGameButtonParent { get { return miniGameButtonParent; } set { if (IsMiniGameAvailable) { miniGameButtonParent = value; } } }


        // version flags
        [HideInInspector] public bool IsMobileServiceOffline { get; set; }
        [HideInInspector] public bool IsUpdateNeeded { get; set; }
        [HideInInspector] public bool IsMaintenance { get; set; }
        [HideInInspector] public bool IsStatementAvailable { get; set; }
        [HideInInspector] public bool IsShowPatchNotes { get; set; }



        [HideInInspector] public int ServerLatestVersion { get; set; }
        [HideInInspector] public int ServerLocaleVersion { get; set; }
        [HideInInspector] public string ServerAppIdentifier { get; set; }

        [HideInInspector] public string CurrentThemeId { get; set; }
        [HideInInspector] public Dictionary<string, string> GiftVersions { get; set; }
        [HideInInspector] public string[] PatchNotes { get; set; }
        [HideInInspector] public string[] BrandPatchNotes { get; set; }
        [HideInInspector]
        public string CurrentLocalePatchNote
        {
            get
            {
                // Joins the patch note and the brand patch note found at the current locale index.
                // Both arrays must be assigned and must hold an entry at that index.
                return PatchNotes[mLocalizationManagerHandler.CurrentLocaleId] + BrandPatchNotes[mLocalizationManagerHandler.CurrentLocaleId];
            }
            set
            {

            }
        }

        // Tournament Tickets
        [HideInInspector] public bool IsTournamentDataLoaded { get; set; }
        [HideInInspector] public int LastTournamentTicketBalance { get; set; }
        [HideInInspector] public int LastTournamentTicketProgress { get; set; }
        [HideInInspector] public int LastGrandTournamentTicketBalance { get; set; }
        [HideInInspector] public int LastGrandTournamentTicketProgress { get; set; }

        //Tournament Game Mode
        [HideInInspector] public long CurrentServerTS { get; set; }
        [HideInInspector] public long CurrentGameModeEndTime { get; set; }
        [HideInInspector] public long CurrentGameModeEndTimeUTC { get; set; }
        [HideInInspector] public long CurrentGameModeRemainingTime { get; set; }
        [HideInInspector] public int CurrentGameMode { get; set; }


        // MINI-Tournament secondary login
        [HideInInspector] public bool IsMaintenanceForSecondaryLogin { get; set; }

        protected override void Awake()
        {
			base.Awake();
            gameObject.tag = "GameMetadata";  // webGl useful reference, keep prefab always alive
            Application.targetFrameRate = 60;
            CurrentThemeId = "0";
            IsAvailableForAutoLogin = true;
            IsStatementAvailable = true;
            IsHideMiniGame=false;
            IsMiniGameAvailable = false;
            // Shows patch notes by default when NewPatch was never saved. GetIsUpdateNeeded later
            // rewrites the key to 1 or 0.
            IsShowPatchNotes = PlayerPrefs.GetInt("NewPatch",1) == 1 ? true : false;
            IsEnteredGame = false;
            IsTournamentDataLoaded = false;
            CurrentGameMode = -99;// OutOfService
            // Scene ids and manager handles are set up here before any scene-loaded callback runs.
            // OnSceneFinishLoading compares against these ids and calls the cached managers.
            SetupSceneId();
            SetupManagersHandler();
            ResetGameManager();
        }

        /// <summary>
        /// Polls Escape and the popup queue on every physics step. On a shell scene Escape quits
        /// the app; on any other scene it shows the loading overlay and steps back to
        /// previousSceneIndex.
        /// </summary>
        void FixedUpdate()
        {
            if (hasBackButtonEnable)
            {
                if(Singleton<MINITournamentManager>.IsAlive)
                {
                    // This early return also skips the popup queue below. Queued popups therefore
                    // wait while a mini-tournament is alive and the back button is enabled.
                    return;
                }

                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    // For example, Escape in the lobby quits. In a game scene it reloads the
                    // recorded back target, which is the loading scene.
                    int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
                    // back App Auto Login
                    if (currentSceneIndex == SCENE_ID_APPSTART ||
                        currentSceneIndex == SCENE_ID_APPLOGIN ||
                        currentSceneIndex == SCENE_ID_APPLOADING ||
                        currentSceneIndex == SCENE_ID_APPLOBBY)
                    {
                        Application.Quit();
                    }
                    else
                    {
                        mPopupManagerHandler.ShowLoading(1);
                        GoToPreviousScene();
                    }
                }
            }

            if (popupPanelList.Count > 0)
            {
                if (currentPopupPanel == null)
                {
                    currentPopupPanel = popupPanelList.Dequeue();
					// Removing before adding stops a popup that is queued again from registering
					// ResetCurrentPopup twice.
					currentPopupPanel.OnPopupDeActivated.RemoveListener(ResetCurrentPopup);
					currentPopupPanel.OnPopupDeActivated.AddListener(ResetCurrentPopup);
					// The slot stays taken until the popup raises OnPopupDeActivated, which calls
					// ResetCurrentPopup and lets the next queued popup show.
					currentPopupPanel.ShowPopup();
                }
            }
        }

        void OnEnable()
        {
            // The handler is registered here and removed in OnDisable, so a disabled manager stops
            // reacting to scene loads.
            SceneManager.sceneLoaded += OnSceneFinishLoading;
        }

        void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneFinishLoading;
        }

        /// <summary>
        /// As a side effect it writes the NewPatch preference, which Awake reads on the next launch
        /// to set IsShowPatchNotes. For example, ServerLatestVersion 1005 returns true and stores 1
        /// even when IsUpdateNeeded is false. With 1004 and IsUpdateNeeded false, it returns false
        /// and stores 0.
        /// </summary>
        public bool GetIsUpdateNeeded()
        {
            if (IsUpdateNeeded || ServerLatestVersion > 1004)
            {
                // so we will force show even if it do not enable check update
                PlayerPrefs.SetInt("NewPatch", 1);
                PlayerPrefs.Save();
                return true;
            }
            else
            {
                PlayerPrefs.SetInt("NewPatch", 0 );
                PlayerPrefs.Save();
                return false;
            }
        }

        public void AssignEnvironmentCode(Configuration.Environment env)
        {
            environment = env;
        }

        /// <summary>
        /// Sets currentGameId without touching currentRunningGameData. The next shell scene load
        /// clears it again through ResetGameManager.
        /// </summary>
        public void AssignFakeGameId(string _gameId)
        {
            currentGameId = _gameId;
        }

        /// <summary>
        /// Forgets the back target and the game id. It is called from Awake and whenever a shell
        /// scene finishes loading.
        /// </summary>
        public void ResetGameManager()
        {
            previousSceneIndex = -1;
            currentGameId = string.Empty;
        }

        /// <summary>
        /// Looks up each material's shader again by name with Shader.Find and assigns the result.
        /// This covers renderer materials and TextMeshPro font materials under every active
        /// GameObject, inactive children included, and then logs how many were reassigned.
        /// </summary>
        public void FixShaders()
        {
            int cnt = 0;
            GameObject[] objs = FindObjectsOfType<GameObject>();
            foreach (GameObject o in objs)
            {
                Renderer[] render = o.GetComponentsInChildren<Renderer>(true);
                foreach (Renderer r in render)
                {
                    // sharedMaterials holds the shared assets, so a changed shader affects every
                    // object that uses the same material.
                    Material[] mats = r.sharedMaterials;
                    string[] shaderList = new string[mats.Length];
                    for (int i = 0; i < mats.Length; ++i)
                    {
                        // Empty material slots are skipped and are not counted.
                        if (mats[i] == null)
                            continue;

                        shaderList[i] = mats[i].shader.name;
                        mats[i].shader = Shader.Find(shaderList[i]);
                        cnt++;
                    }
                }

                TextMeshProUGUI[] texts = o.GetComponentsInChildren<TextMeshProUGUI>(true);
                foreach (TextMeshProUGUI text in texts)
                {
                    Material[] texts_mat = text.fontSharedMaterials;
                    string[] shaderList = new string[texts_mat.Length];
                    for (int i = 0; i < texts_mat.Length; ++i)
                    {
                        if (texts_mat[i] == null)
                            continue;

                        shaderList[i] = texts_mat[i].shader.name;
                        texts_mat[i].shader = Shader.Find(shaderList[i]);
                        cnt++;
                    }
                }
            }

            string s = "Burrrrp.. end of re-applying shaders, this is labourous work, for {0} works.";
            s = string.Format(s, cnt);
            Debug.Log("<color=lime>" + s + "</color>");
        }

        /// <summary>
        /// Builds the error text and shows a popup whose dismiss behaviour depends on _action. An
        /// empty _message falls back to the localized ErrorCode_&lt;code&gt; string. A title line
        /// with the code is prefixed only when _code is positive and a non-empty message was
        /// passed. For example, code 503 with message "timeout" gives "&lt;title&gt; 503\ntimeout",
        /// while code 503 with no message gives only the localized ErrorCode_503 text.
        /// </summary>
        public void NotifyConnectionError(int _code, string _message, ErrorAction _action = ErrorAction.DoNothing, Action _dismissAction = null)
        {
            string msg = _message;

            if (string.IsNullOrEmpty(msg))
            {
                string langKey = "ErrorCode_" + _code.ToString();
                msg = mLocalizationManagerHandler.GetCurrentErrorString(langKey);
            }

            if (_code > 0 && !string.IsNullOrEmpty(_message))
            {
                string codeMsg = mLocalizationManagerHandler.GetLocaleStrings("ErrorCode_title")[mLocalizationManagerHandler.CurrentLocaleId] + " " + _code;
                msg = codeMsg + "\n" + msg;
            }

            switch (_action)
            {
                // Unknown action values fall through to the DoNothing handling.
                default:
                case ErrorAction.DoNothing:
                    {
                        string buttonLabel = mLocalizationManagerHandler.GetCurrentLocaleStrings("general_okay");
                        buttonLabel = string.IsNullOrEmpty(buttonLabel) ? "ok" : buttonLabel;
                        // If _dismissAction is null, += simply yields the new handler. Otherwise
                        // the caller's action runs first, then the error event fires.
                        _dismissAction += delegate
                        {
                            mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.error);
                        };

                        mPopupManagerHandler.ShowPopup(msg, buttonLabel, _dismissAction);
                    }
                    break;

                case ErrorAction.BackToAppStart:
                    {
                        string buttonLabel = mLocalizationManagerHandler.GetCurrentLocaleStrings("general_retry"); ;
                        buttonLabel = string.IsNullOrEmpty(buttonLabel) ? "retry" : buttonLabel;
                        // Order on dismiss: the caller's action, then the synchronous load of the
                        // start scene, then errorCritical.
                        _dismissAction += GoToAppStart;
                        _dismissAction += delegate
                        {
                            mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.errorCritical);
                        };

                        mPopupManagerHandler.ShowPopup(msg, buttonLabel, _dismissAction);
                    }
                    break;

                case ErrorAction.BackToAppLogin:
                    {
                        string buttonLabel = mLocalizationManagerHandler.GetCurrentLocaleStrings("general_retry"); ;
                        buttonLabel = string.IsNullOrEmpty(buttonLabel) ? "retry" : buttonLabel;
                        // Same as the app-start case, but it reloads the login scene before
                        // errorCritical fires.
                        _dismissAction += GoToAppLogin;
                        _dismissAction += delegate
                        {
                            mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.errorCritical);
                        };

                        mPopupManagerHandler.ShowPopup(msg, buttonLabel, _dismissAction);
                    }
                    break;

                case ErrorAction.BlockEverything:
                    // Only the message is passed here, so _dismissAction is not used and no event
                    // is dispatched.
                    mPopupManagerHandler.ShowPopup(msg);
                    break;
            }

            Debug.LogFormat("<color=red>Calling Error Code : {0} System Error Message {1} </color>", _code.ToString(), _message);
        }
        
        /// <summary>
        /// Clears the game-entry flags, then loads the start scene synchronously without the
        /// loading overlay.
        /// </summary>
        public void GoToAppStart()
        {
            IsEnteredGame = false;
            IsTournamentDataLoaded = false;
            LoadScene(SCENE_ID_APPSTART, false);
        }

        /// <summary>
        /// Clears the same flags as GoToAppStart and loads the login scene the same way.
        /// </summary>
        public void GoToAppLogin()
        {
            IsEnteredGame = false;
            IsTournamentDataLoaded = false;
            LoadScene(SCENE_ID_APPLOGIN, false);
        }

        public void GoToAppLoading()
        {
            LoadScene(SCENE_ID_APPLOADING, true);
        }

        public void GoToAppLobby()
        {
            LoadScene(SCENE_ID_APPLOBBY, true);
        }

        /// <summary>
        /// Only hands the URL to the platform. No scene is loaded and no state changes.
        /// </summary>
        public void GoToExternalHTMLScene(string _externalUrl)
        {
            Application.OpenURL(_externalUrl);
        }

        public void GoToHTMLScene()
        {
            LoadScene(SCENE_ID_APPHTML, true);
        }

        public void GoToHTMLTournamentScene()
        {
            LoadScene(SCENE_ID_APPTOURNAMENTHTML, true);
        }

        // Use this only when previousSceneIndex assigned correctly
        public void GoToPreviousScene()
        {
            // With no back target recorded, this does nothing.
            if (previousSceneIndex < 0)
                return;

            // also make sure game session quit completed, and destory 
            if (currentRunningGameSession != null)
            {
                // The session is cleaned up before the load, so it does not outlive the scene it
                // ran in.
                currentRunningGameSession.OnCleanup();
                currentRunningGameSession = null;
            }

			LoadScene(previousSceneIndex, true);
        }

        /// <summary>
        /// Loads by name through the string overload, which leaves previousSceneIndex untouched.
        /// OnSceneFinishLoading sets the back target to the loading scene once this scene arrives
        /// with game data set. IsEnteredGame stays true until GoToAppStart or GoToAppLogin.
        /// </summary>
        public void GoToGameScene(string _sceneName)
        {
            IsEnteredGame = true;

            IsTournamentDataLoaded = false;
            LoadScene(_sceneName, true);
        }

        public void LogAnalyticsData(FabricAnalyticsLogType _type, string _identifier)
        {
            switch(_type)
            {
                case FabricAnalyticsLogType.levelStart:
                    break;
            }
        }
        
        /// <summary>
        /// Popups show from FixedUpdate in the order they were queued. Any still queued are dropped
        /// when the next scene loads.
        /// </summary>
        public void AddPopup(PopupPanelBehaviour _popup)
        {
            popupPanelList.Enqueue(_popup);
        }
        
        public void ResetCurrentPopup()
        {
            currentPopupPanel = null;
        }

        #region PRIVATE METHODS

        /// <summary>
        /// Runs for every loaded scene. Start, login, loading and lobby scenes reset state and tear
        /// down game and tournament leftovers. HTML scenes only log. Any other scene is handled as
        /// a game scene when game data is set, and gets the loading scene as its back target.
        /// </summary>
        void OnSceneFinishLoading(Scene _scene, LoadSceneMode _mode)
        {
            hasBackButtonEnable = true;          // availble for all scene
            AGameHelper.FindAndDestroyIt();
            // Popups still queued belong to the scene that was unloaded.
            popupPanelList.Clear();

            int _buildIndex = _scene.buildIndex;
            if (_buildIndex == SCENE_ID_APPSTART || _buildIndex == SCENE_ID_APPLOGIN || _buildIndex == SCENE_ID_APPLOADING || _buildIndex == SCENE_ID_APPLOBBY)
            {
                ResetGameManager();

                // The mini-game stays visible only in the lobby. Start, login and loading hide it.
                IsHideMiniGame = _buildIndex == SCENE_ID_APPLOBBY ? false : true;

                //make sure the game scene and assetbundle is cleared
                if (previousSceneIndex < 0 && currentRunningGameData != null)
                {
                    // Streamed scene content is cleared only for games that declare bundle URLs.
                    if (currentRunningGameData.GetBundleUrls() != null &&
                        currentRunningGameData.GetBundleUrls().Length > 0)
                    {
                        mStreamedContentManager.ClearContentData(currentRunningGameData.gameId, RequestType.scene);
                    }
                    
                    // because it's previousSceneIndex < 0, it means that's actual game quit scenario, so force quit should call
                    // also make sure game session quit completed, and destory 
                    if (currentRunningGameSession != null)
                    {
                        currentRunningGameSession.OnCleanup();
                        currentRunningGameSession = null;
                    }
                }

                // Each tournament manager still alive has its queued scene downloads removed and
                // is destroyed, so a shell scene starts with none of them running.
                if (Singleton<TournamentGameManager>.IsAlive)
                {
                    TournamentGameManager.mStreamedContentManager.RemoveAllDownloadFromQueue(RequestAssetType.scene);
                    Singleton<TournamentGameManager>.DestroySingleton();
                }

                if (Singleton<WelroRio.TournamentGameManager>.IsAlive)
                {
                    WelroRio.TournamentGameManager.mStreamedContentManager.RemoveAllDownloadFromQueue(RequestAssetType.scene);
                    Singleton<WelroRio.TournamentGameManager>.DestroySingleton();
                }

                if (Singleton<GrandTournamentGameManager>.IsAlive)
                {
                    GrandTournamentGameManager.mStreamedContentManager.RemoveAllDownloadFromQueue(RequestAssetType.scene);
                    Singleton<GrandTournamentGameManager>.DestroySingleton();
                }

                if (Singleton<MINITournamentManager>.IsAlive)
                {
                    Singleton<MINITournamentManager>.DestroySingleton();
                }
            }
            else if (_buildIndex == SCENE_ID_APPHTML || _buildIndex == SCENE_ID_APPTOURNAMENTHTML)
            {
                if (currentRunningGameData != null && IsLoadFromLobby)
                {
                    LogAnalyticsData(FabricAnalyticsLogType.levelStart, currentRunningGameData.gameId);
                }
            }
            else if (currentRunningGameData != null)
            {
                if (IsLoadFromLobby)
                {
                    LogAnalyticsData(FabricAnalyticsLogType.levelStart, currentRunningGameData.gameId);
                }

                // Back from a game scene always leads to the loading scene, whatever LoadScene
                // recorded.
                previousSceneIndex = SCENE_ID_APPLOADING;
                // For tournament games the overlay is not hidden here.
                if (currentRunningGameData.type != GameData.Type.TOURNAMENT)
                {
                    mPopupManagerHandler.HideLoading(1f);
                }
            }
            else
            {
                mPopupManagerHandler.HideLoading(1f);
            }

            // Fired after all handling, pairing with the sceneEnd fired in LoadScene.
            mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.sceneStart);
        }

        #region Session
        /// <summary>
        /// Answers the test-login path of Init. On success it initializes the session with code 200
        /// and language code 0.
        /// </summary>
        void OnFakeLogin(bool _success)
        {
            if (_success)
            {
                currentRunningGameSession.OnInitialize(200, loginGameToken, GetMusicVolume(), GetSfxVolume(), 0, EnvironmentCode());
            }
        }
        /// <summary>
        /// Answers the reconnect login started by RequestGameTicket. On success it always passes
        /// the ticket to the session. If Init flagged a reload, it also initializes the session
        /// once and clears the flag, so later reconnects only deliver the ticket.
        /// </summary>
        void DoReconnect(bool _success)
        {
            if (_success)
            {
                     currentRunningGameSession.OnNewTicketArrived(200, loginGameToken);
                if (isReloadScene)
                {
                    isReloadScene = false;
                    currentRunningGameSession.OnInitialize(200, loginGameToken, GetMusicVolume(), GetSfxVolume(), GetLanguageCode(), EnvironmentCode());
                }
            }
        }
        #endregion

        void SetupSceneId()
        {
            SCENE_ID_APPSTART = SceneUtility.GetBuildIndexByScenePath("_newAppStart");
            SCENE_ID_APPLOADING = SceneUtility.GetBuildIndexByScenePath("_newAppLoading");
            SCENE_ID_APPLOGIN = SceneUtility.GetBuildIndexByScenePath("_newAppLoginMobile");
            SCENE_ID_APPLOBBY = SceneUtility.GetBuildIndexByScenePath("_newAppLobbyMobile");
            SCENE_ID_APPHTML = SceneUtility.GetBuildIndexByScenePath("_newAppHtmlMobile");
            SCENE_ID_APPTOURNAMENTHTML = SceneUtility.GetBuildIndexByScenePath("_newAppHtmlTournamentMobile");
        }

        void SetupManagersHandler()
        {
            mLocalizationManagerHandler = LocalizationManager.Instance;
            mLobbyEventDispatcherHandler = new EventDispatcher<LobbyEventType>();
            mLobbyServiceManagerHandler = LobbyServiceManager.Instance;
            mLobbyProxyConnManager = LobbyProxyConnManager.Instance; ;
            mGamePropertiesManagerHandler = GamePropertiesManager.Instance;
            mSettingManagerHandler = SettingManager.Instance;
            mStreamedContentManager = StreamedContentManager.Instance;
            mPopupManagerHandler = PopupManager.GetPopupResourcesInstance();
        }

        #region Scene Controller

        /// <summary>
        /// Records the back target, disables Escape, fires sceneEnd, then loads. Loading the
        /// recorded back target sets it to -1; otherwise the active scene is recorded, and the
        /// lobby is swapped for the loading scene. For example, going from the lobby to the HTML
        /// scene records the loading scene. Going back then loads that same index, so the target
        /// becomes -1.
        /// </summary>
        void LoadScene(int _buildIndex, bool _withLoading = true)
        {
            if (_withLoading)
            {
                mPopupManagerHandler.ShowLoading(1);
            }

            //make sure currentSceneIndex is not being reduplicated
            previousSceneIndex = previousSceneIndex == _buildIndex ? -1 : SceneManager.GetActiveScene().buildIndex;
            previousSceneIndex = previousSceneIndex == SCENE_ID_APPLOBBY ? SCENE_ID_APPLOADING : previousSceneIndex;
            hasBackButtonEnable = false;

            mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.sceneEnd);

            if (_withLoading)
            {
                StartCoroutine(CoroutineLoadScene(SceneManager.LoadSceneAsync(_buildIndex)));
            }
            else
            {
                SceneManager.LoadScene(_buildIndex);
            }

        }

        /// <summary>
        /// Unlike the index overload, this leaves previousSceneIndex and hasBackButtonEnable
        /// unchanged.
        /// </summary>
        void LoadScene(string _sceneName, bool _withLoading = true)
        {
            if(_withLoading)
            {
                mPopupManagerHandler.ShowLoading(1);
            }

            mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.sceneEnd);

            if (_withLoading)
            {
                StartCoroutine(CoroutineLoadScene(SceneManager.LoadSceneAsync(_sceneName)));
            }
            else
            {
                SceneManager.LoadScene(_sceneName);
            }

        }

        /// <summary>
        /// Holds scene activation until a display counter reaches 1, so the bar fills smoothly. The
        /// counter gains 0.01 per frame while it does not exceed the real progress, and every frame
        /// once it reaches 0.9, where Unity's progress stops while activation is held. Activation
        /// therefore comes about 100 frames after the start, roughly 1.7 s at 60 fps, even for an
        /// instant load.
        /// </summary>
        IEnumerator CoroutineLoadScene(AsyncOperation _asyncLoad)
        {
            _asyncLoad.allowSceneActivation = false;
            float loadingCounter = 0;
            while (!_asyncLoad.isDone)
            {
                if (loadingCounter <= _asyncLoad.progress || loadingCounter >= 0.9f)
                {
                    loadingCounter += 0.01f;
                }

                if (loadingCounter >= 1)
                {
                    _asyncLoad.allowSceneActivation = true;
                  
                }

                mPopupManagerHandler.UpdateProgressBar(loadingCounter);
                yield return null;
            }
        }
        #endregion
         
        #endregion

        #region Game Manager Interface Methods
        /// <summary>
        /// Called by a game scene with its session. Without a lobby load, it builds fresh test
        /// login data and starts a test login that answers through OnFakeLogin. From the lobby with
        /// both tokens set, it initializes at once. From the lobby with a token missing, for
        /// example after ReloadScene, it flags a reload and requests a new ticket that DoReconnect
        /// uses.
        /// </summary>
        public void Init(string gameId, IGame game)
        {
            currentRunningGameSession = game;
            isReloadScene = false;

            if (!IsLoadFromLobby)
            {
                loginData = new PlayerData();
                // The fields are passed by ref, so this call may replace the player, operator, URL
                // and game id.
                mGamePropertiesManagerHandler.ProcessTestEnviromentData(ref loginData.playerId, ref loginData.playerPassword, ref loginGameUrl, ref loginData.operatorId, ref currentGameId);
                string protocolVer = mGamePropertiesManagerHandler.getProtocolVersion();
                string clientVer = ((int)Configuration.ClientPlatform).ToString();
                FakeOpLoginController fakelogin = new FakeOpLoginController(loginGameUrl, protocolVer, currentGameId, clientVer,
                    loginData.playerId, loginData.operatorId, OnFakeLogin);
            }
            else if (IsLoadFromLobby && !string.IsNullOrEmpty(lobbyServiceToken) && !string.IsNullOrEmpty(loginGameToken))
            {
                currentRunningGameSession.OnInitialize(200, loginGameToken, GetMusicVolume(), GetSfxVolume(), GetLanguageCode(), EnvironmentCode());
            }
            else
            {
                isReloadScene = true;
                RequestGameTicket();
            }
        }

        public bool CheckTournamentAlive()
        {
            return Singleton<GrandTournamentGameManager>.IsAlive || Singleton<TournamentGameManager>.IsAlive || Singleton<MINITournamentManager>.IsAlive || Singleton<WelroRio.TournamentGameManager>.IsAlive;
        }

        /// <summary>
        /// currentRunningGameData must be set, because its gameId is read here. The reconnect
        /// controller reports back through DoReconnect.
        /// </summary>
        public void RequestGameTicket()
        {
             GameData inforGame = currentRunningGameData;
            Debug.Log("<color=cyan>ValbeTia Game Manager</color> Started GameLogin Process");
            RequestGameLogin reqLogin = new RequestGameLogin();
            reqLogin.token = ValbeTiaGameManager.Instance.lobbyServiceToken;
            reqLogin.clientType = (int)Configuration.ClientPlatform;
            reqLogin.gameId = inforGame.gameId;
            reqLogin.opId = ValbeTiaGameManager.Instance.loginData.operatorId;
            ReconnectLoginController reconnectLogin = new ReconnectLoginController(loginGameUrl, currentGameId, Configuration.ClientPlatform.ToString(),
                loginData.playerId, loginData.operatorId, DoReconnect);
        }

        public int GetLobbySceneID()
        {
            return SCENE_ID_APPLOBBY;
        }

        public int EnvironmentCode()
        {
            return (int)environment;
        }

        /// <summary>
        /// While a mini-tournament is alive, this loads build index 0 with the overlay. Otherwise
        /// it returns through the loading scene instead of going straight to the lobby.
        /// </summary>
        public void BackToLobby()
        {
            if (Singleton<MINITournamentManager>.IsAlive)
            {
                LoadScene(0);   // back to first scene directly
            }
            else
            {
                GoToAppLoading();
            }
        }

        public void BackToAppStart()
        {
            GoToAppStart();
        }
        public string GetGameIdFromLobby()
        {
            return CurrentGameId;
        }
        /// <summary>
        /// Volumes are binary: the on/off settings map to 1 or 0, and the setters treat any value
        /// above 0 as on. For example, SetMusicVolume(0.3f) followed by GetMusicVolume() returns 1.
        /// </summary>
        public float GetMusicVolume()
        {
            return (mSettingManagerHandler.Sound.HasMusic) ? 1 : 0;
        }

        public float GetSfxVolume()
        {
            return (mSettingManagerHandler.Sound.HasSfx) ? 1 : 0;
        }

        public void SetMusicVolume(float musicValue)
        {
            mSettingManagerHandler.Sound.HasMusic = (musicValue > 0);
        }

        public void SetSfxVolume(float sfxValue)
        {
            mSettingManagerHandler.Sound.HasSfx = (sfxValue > 0);
        }

        public bool GetFullScreen()
        {
            return mSettingManagerHandler.Setting.IsFullScreen;
        }

        /// <summary>
        /// Windowed mode always uses 1024x576. The chosen state is stored in settings after the
        /// resolution change.
        /// </summary>
        public void SetFullScreen(bool isFull)
        {
            if (isFull)
            {
                int resHight = Screen.currentResolution.width, resWidth = Screen.currentResolution.height;
                Screen.SetResolution(resHight, resWidth, true);
            }
            else
            {
                Screen.SetResolution(1024, 576, false);
            }
            mSettingManagerHandler.Setting.IsFullScreen = isFull;
            Debug.Log("Is current full screen ??: " + mSettingManagerHandler.Setting.IsFullScreen);
        }

        /// <summary>
        /// Each language method updates the locale before dispatching the change event, so
        /// listeners read the new locale.
        /// </summary>
        public void ChangeLanguage(int languageCode)
        {
            mLocalizationManagerHandler.UpdateLocaleWithLocaleCount(languageCode);
            mLocalizationManagerHandler.DispatchLanguageChangedEvent();
        }

        public void ChangeLanguageWithLocaleID(string languageCode)
        {
            mLocalizationManagerHandler.UpdateLocaleWithLocaleId(languageCode);
            mLocalizationManagerHandler.DispatchLanguageChangedEvent();
        }

        public int GetLanguageCode()
        {
            return (int)mLocalizationManagerHandler.CurrentLocale;
        }

        public string GetGameServiceUrl()
        {
            return LoginGameUrl;
        }

        /// <summary>
        /// Reports with the default DoNothing action, so dismissing only dispatches the error
        /// event.
        /// </summary>
        public void ReportError(int code, string message, string gameId)
        {
            NotifyConnectionError(code, message);
        }

        /// <summary>
        /// Cleans up the session but keeps its reference. Because loginGameToken is emptied, a
        /// later Init from the lobby takes the ticket-request path. This reload skips LoadScene, so
        /// it shows no loading bar and does not touch previousSceneIndex.
        /// </summary>
        public void ReloadScene()
        {
            if(currentRunningGameSession != null)
            {
                currentRunningGameSession.OnCleanup();
            }
            loginGameToken = string.Empty;
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Selects what dismissing a NotifyConnectionError popup does.
        /// </summary>
        public enum ErrorAction
        {
            DoNothing, BackToAppStart, BackToAppLogin, BlockEverything
        }
        #endregion
    }
}
