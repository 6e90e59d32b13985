/*
 * Base for a game helper that persists across scenes and drives the login chain with
 * OneSGameConnectionManager. Init asks for version info, and its success runs RunLoginToGame. That
 * calls DoLogin when no lobby token is held, otherwise DoGameLogin directly. OnLoginSuccess stores
 * the token and operator and then does the game login. OnGameLoginSuccess stores the ticket and
 * server URL and calls game.OnInitialize the first time after Init, and game.OnNewTicketArrived
 * afterwards, with hasInitialized telling the two apart. It also handles Escape and scene returns,
 * which run the game's cleanup first, reports errors, and has a utility that re-resolves shaders
 * by name.
 */
using System;
using OneSDK;
using OneSDK.Spec;
using OneSDK.StarterPack.Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine;
using TMPro;
using OneSDK.Utility;

namespace OneSDK.StarterPack
{
    public abstract class AGameHelper : MonoBehaviour, IGameHelper, OneSGameConnectionManager.IResponder
    {
        /// <summary>
        /// Rich-text prefix for this class's log messages.
        /// </summary>
        protected string messageHeader = "<color=orange>Game</color> ";

        [Header("Recent Error")]
        [SerializeField] private ErrorCodeHandler.Package error;

        [Header("Login Info")]
        public string gameId;
        public string playerId;
        public string password;
        [SerializeField] private BriveMex.AppKey appKey = BriveMex.AppKey._calmebex;

        [Header("Retrieved info")]
        [ReadOnly]
        public string operatorId;

        public string lobbyToken;
        public string gameTicket;

        [ReadOnly]
        public string gameServiceURL;

        [ReadOnly]
        [SerializeField]
        protected bool hasInitialized;

        [SerializeField]
        protected ValbeTia.Configuration.Environment environment = ValbeTia.Configuration.Environment.UNASSIGNED;

        protected IGame game;

        /// <summary>
        /// Scene BackToLobby tries first before falling back to build index 2.
        /// </summary>
        private string SCENE_SDK_LOBBY = "SDK_LoginLobby";

        protected OneSGameConnectionManager connectionManager;
        protected static AGameHelper instance;

        public static bool hasEnteredLobby = false;

        #region ABSTRACT METHODS

        public abstract void ChangeLanguage(int languageCode);
        public abstract string GetGameIdFromLobby();
        public abstract int GetLanguageCode();
        public abstract float GetMusicVolume();
        public abstract float GetSfxVolume();
        public abstract bool GetFullScreen();
        public abstract void SetFullScreen(bool isFull);
        public abstract bool GetVibrationOn();
        public abstract void SetVibrationOn(bool isOn);
        public abstract void SetMusicVolume(float musicValue);
        public abstract void SetSfxVolume(float sfxValue);

        #endregion

        #region Findbject and Destroy

        public static void FindAndDestroyIt()
        {
            // Destroys the GameObject of the first helper found, at once and not at the end of the
            // frame.
            AGameHelper gameHelper = FindObjectOfType<AGameHelper>();

            if (gameHelper != null)
            {
                DestroyImmediate(gameHelper.gameObject);
            }
        }

        #endregion

        #region MonoBehaviors codes

        protected virtual void Awake()
        {
            // A second helper on a different object destroys its own GameObject. Otherwise this
            // one is kept across scene loads.
            if (instance && instance.gameObject != this.gameObject) // check if there's such an instance already
            { // this lines are for end users, it makes sure, you won't get a duplicated version
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(this);
            }

        }

        void Start()
        {
            InitConnectionManager();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Build indices 1 and 2 quit on Escape, and every other scene returns to the
                // lobby. Application.Quit has no effect in the editor.
                if (SceneManager.GetActiveScene().buildIndex == 1 || SceneManager.GetActiveScene().buildIndex == 2)
                {
                    Application.Quit();
                }
                else
                {
                    BackToLobby();
                }
            }
        }

        #endregion

        #region GameHelper Methods

        public void SetAppkey(BriveMex.AppKey key)
        {
            appKey = key;
        }

        /// <summary>
        /// Returns the enum name after its first underscore; for example "_calmebex" gives
        /// "calmebex". If the name has no underscore, IndexOf gives -1 and the whole name is
        /// returned.
        /// </summary>
        private string GetAppKeyString()
        {
            string appkeyStr = appKey.ToString();

            return appkeyStr.Substring(appkeyStr.IndexOf("_", StringComparison.Ordinal) + 1);
        }

        public BriveMex.AppKey ParseAppKey(string appKeyString)
        {
            // Inverse of GetAppKeyString: "calmebex" becomes "_calmebex". Enum.Parse throws
            // ArgumentException for a name not in the enum.
            return (BriveMex.AppKey)Enum.Parse(typeof(BriveMex.AppKey), "_" + appKeyString);
        }

        public void CopyDataFrom(AGameHelper gameHelper)
        {
            this.playerId = gameHelper.playerId;
            this.password = gameHelper.password;
            this.appKey = gameHelper.appKey;
            this.gameId = gameHelper.gameId;
            this.lobbyToken = gameHelper.lobbyToken;
            this.operatorId = gameHelper.operatorId;
            this.gameTicket = gameHelper.gameTicket;
            this.gameServiceURL = gameHelper.gameServiceURL;
            this.hasInitialized = gameHelper.hasInitialized;
            // An environment already set on this helper is kept, and only an unassigned one is
            // taken from the source.
            if (environment == ValbeTia.Configuration.Environment.UNASSIGNED)
            {
                this.environment = gameHelper.environment;
            }
        }

        private void InitConnectionManager()
        {
            // Lazy and repeatable. Start and both Init methods call it, so Init works even before
            // Start has run.
            if (connectionManager == null)
            {
                this.connectionManager = new OneSGameConnectionManager(this, this.environment);
                connectionManager.SetResponder(this);
            }
        }

        public void Init(string gameId, IGame game)
        {
            InitConnectionManager();
            // Resetting this makes the next successful game login call game.OnInitialize again.
            hasInitialized = false;
            this.gameId = gameId;
            this.game = game;

            // Starts the chain; OnVersionInfoSuccess continues it.
            connectionManager.DoVersionInfo();
        }

        private void RunLoginToGame()
        {
            // A null or empty lobby token needs a full player login. Otherwise the stored token
            // and operatorId go straight to the game login.
            if (string.IsNullOrEmpty(this.lobbyToken))
            {
                DoLogin();
            }
            else
            {
                DoGameLogin(this.gameId);
            }
        }

        /// <summary>
        /// The gameId parameter is stored, and DoFakeOpLogin sends it from the gameId field.
        /// </summary>
        public void InitWithFakeOpLogin(string gameId, string protocolVersion, IGame game)
        {
            InitConnectionManager();
            hasInitialized = false;
            this.gameId = gameId;
            this.game = game;

            // Skips the version check and the player login steps.
            DoFakeOpLogin(protocolVersion);
        }

        public void RequestGameTicket()
        {
            // call login to game specific information
            DoGameLogin(gameId);
        }

        public void ReportError(int code, string message, string gameId)
        {
            Debug.Log(messageHeader + "Error reported: " + code + " message: " + message);
            // Severity comes from the error code, and the given gameId is added to the
            // description.
            error = new ErrorCodeHandler.Package(code, message,
                "caused by gameId" + gameId, ErrorCode.GetSeverity(code));
            ErrorCodeHandler.Show(error);
        }

        public string GetGameServiceUrl()
        {
            return gameServiceURL;
        }

        public virtual void BackToLobby()
        {
            // The game cleans up before the scene changes, as in BackToAppStart and ReloadScene.
            if (game != null)
            {
                game.OnCleanup();
            }

            // Prefers the named lobby scene and falls back to build index 2. Loading is
            // asynchronous, so this returns before the scene switches.
            if (Application.CanStreamedLevelBeLoaded(SCENE_SDK_LOBBY))
            {
                SceneManager.LoadSceneAsync(SCENE_SDK_LOBBY);
            }
            else if (Application.CanStreamedLevelBeLoaded(2))
            {
                SceneManager.LoadSceneAsync(2);
            }
            else
            {
                Debug.LogError("You're missing either a valid LOBBY SCENE or SDK_LOBBY SCENE for this function");
            }
        }

        public virtual void BackToAppStart()
        {
            if (game != null)
            {
                game.OnCleanup();
            }

            if (Application.CanStreamedLevelBeLoaded(0))
            {
                SceneManager.LoadSceneAsync(0);
            }
            else
            {
                Debug.LogError("You're missing a valid APPSTART SCENE for this function");
            }
        }

        public int EnvironmentCode()
        {
            // Underlying integer of the environment enum; OnGameLoginSuccess passes it to
            // OnInitialize.
            return (int)this.environment;
        }

        public void ReloadScene()
        {
            if (game != null)
            {
                game.OnCleanup();
            }

            // Reloads the active scene by name, asynchronously.
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        }

        #region Private Methods

        private void DoFakeOpLogin(string protocolVersion)
        {
            Debug.Log("Perform Fake OpLogin");
            connectionManager.DoFakeOpLogin(playerId, gameId, (int)ValbeTia.Configuration.ClientPlatform, protocolVersion);
        }
        
        private void DoLogin()
        {
            // Sets the shared current app key before login, then sends the key name without its
            // leading underscore.
            ValbeTia.Configuration.CurrentAppKey = appKey;
            Debug.Log("Perform login since lobby token not available");
            connectionManager.DoLogin(playerId, password, GetAppKeyString());
        }

        public void DoGameLogin(string gameId)
        {
            Debug.Log("<color=cyan>GameHelper</color> Started GameLogin Process");

            // Needs operatorId and lobbyToken, which come from OnLoginSuccess or CopyDataFrom.
            connectionManager.DoGameLogin(gameId, (int)ValbeTia.Configuration.ClientPlatform, operatorId, lobbyToken);
        }

        public static IGameHelper FindGameHelper()
        {
            // Search order: a DataManager in the scene, then any AGameHelper, then
            // DataManager.Instance. The result is the first IGameHelper component on the chosen
            // object.
            AGameHelper gameHelper = FindObjectOfType<DataManager>();

            if (gameHelper == null)
            {
                gameHelper = FindObjectOfType<AGameHelper>();
            }

            if (gameHelper == null)
            {
                gameHelper = DataManager.Instance;
                Debug.LogWarning("Missing thus, created the DataManagergameHelper object in this scene, with DEV");
            }

            return gameHelper.GetComponent<IGameHelper>();
        }

        private string ThisMessage(object message)
        {
            return messageHeader + message;
        }

        public static void FixShaders()
        {

            int worksNum = 0;

            // FindObjectsOfType returns only active objects, but each child search includes
            // inactive ones.
            GameObject[] gameObjects = FindObjectsOfType<GameObject>();

            foreach (GameObject gameObject in gameObjects)
            {
                // Every object searches its own children, so a nested renderer is visited once for
                // each ancestor, and worksNum counts each visit.
                Renderer[] rendererList = gameObject.GetComponentsInChildren<Renderer>(true);

                foreach (Renderer renderer in rendererList)
                {
                    Material[] sharedMaterials = renderer.sharedMaterials;
                    string[] shaderNameList = new string[sharedMaterials.Length];

                    for (int i = 0; i < sharedMaterials.Length; i++)
                    {
                        if (sharedMaterials[i] == null)
                        {
                            continue;
                        }
                        shaderNameList[i] = sharedMaterials[i].shader.name;
                        // Looks up the shader by its own name and assigns it, so the material
                        // points to the shader the runtime has loaded under that name. Shared
                        // materials are changed, which affects every renderer using them.
                        sharedMaterials[i].shader = Shader.Find(shaderNameList[i]);
                        worksNum++;
                    }
                }

                // do the same for TextMeshProUGUI font materials
                TextMeshProUGUI[] textMeshProUGUIs = gameObject.GetComponentsInChildren<TextMeshProUGUI>(true);

                foreach (TextMeshProUGUI text in textMeshProUGUIs)
                {
                    Material[] fontSharedMaterials = text.fontSharedMaterials;
                    string[] shaderNameList = new string[fontSharedMaterials.Length];

                    for (int i = 0; i < fontSharedMaterials.Length; i++)
                    {
                        if (fontSharedMaterials[i] == null)
                        {
                            continue;
                        }
                        shaderNameList[i] = fontSharedMaterials[i].shader.name;
                        // Same lookup for TextMeshPro font materials.
                        fontSharedMaterials[i].shader = Shader.Find(shaderNameList[i]);
                        worksNum++;
                    }
                }
            }

            string message = "Burrrrp.. end of re-applying shaders, this is labourous work, for {0} works.";
            message = string.Format(message, worksNum);

            Debug.Log("<color=lime>" + message + "</color>");
        }

        #endregion

        #endregion

        #region Responder

        public void OnVersionInfoSuccess(string response)
        {
            // Version check passed; goes on to player or game login.
            RunLoginToGame();
        }

        public void OnLoginSuccess(string token, string operatorId)
        {
            // Stored for later game logins and ticket refreshes.
            this.lobbyToken = token;
            this.operatorId = operatorId;

            DoGameLogin(gameId);
        }

        public void OnGameLoginSuccess(string gameToken, string gameServerUrl)
        {
            gameTicket = gameToken;
            gameServiceURL = gameServerUrl;

            Debug.Log(ThisMessage("OnGameLogin Success, we send back ticket:" + gameTicket));

            if (!hasInitialized)
            {
                hasInitialized = true;

                // 1st step: operator will call initialize just once for a whole SDK session
                game.OnInitialize(200, gameTicket, GetMusicVolume(), GetSfxVolume(), GetLanguageCode(), EnvironmentCode());

            }
            else
            {
                //2nd step: operator will call to refresh ticket
                game.OnNewTicketArrived(200, gameTicket);
            }
        }

        public void OnFailed(int code, string message)
        {
            // The game is told first, then the error is logged, stored and shown through
            // ReportError.
            game.OnError(code, message);
            ReportError(code, message, gameId);
        }

        #endregion
    }
}
