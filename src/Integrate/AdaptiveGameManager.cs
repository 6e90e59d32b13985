/*
 * Acts as the persistent bridge between the lobby shell and a loaded game session, implementing
 * IGameHelper. Login code fills the URL and token properties, AnticipateLoadGameScene arms a
 * one-shot scene-loaded hook, and the game then calls Init, which caches the localization and
 * popup managers and hands the stored token, sound flags, language and environment to the IGame.
 * Errors flow through NotifyConnectionError, which localizes the text and picks a popup and
 * dismiss chain from ErrorAction. Settings persist in PlayerPrefs through SettingSystem and
 * SoundSystem, and the Tournament namespace turns an encrypted lobby string into TournamentData.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using OneSDK.StarterPack;
using BriveMex;
using Integrate.Tournament;
using BriveMex.Utils;
using BriveMex.Language;
using TMPro;

namespace Integrate
{
    public class AdaptiveGameManager : Singleton<AdaptiveGameManager>, IGameHelper
    {
        //default Vars
        private GameData currentRunningGameData;
        /// <summary>
        /// Player profile created with the manager; its fields keep the PlayerData defaults
        /// (coinRate 1, empty currency) until callers set them.
        /// </summary>
        public PlayerData loginData = new PlayerData();
        private string tournamentRawData;
        // === for login section ======
        private string loginHtmlUrl = string.Empty;
        /// <summary>
        /// Login state starts as empty strings rather than null, so string.IsNullOrEmpty checks
        /// such as the one in Init treat unset and cleared values alike.
        /// </summary>
        private string loginGameUrl = string.Empty;
        private string lobbyServiceToken = string.Empty;
        /// <summary>
        /// Init only starts the game session when this token is non-empty, and ReloadScene clears
        /// it, so it must be set again before the next Init.
        /// </summary>
        private string loginGameToken = string.Empty;
        /// <summary>
        /// Has no setter of its own; it only changes through the CurrentRunningGameData setter.
        /// </summary>
        private string currentGameId = string.Empty;

        // === adaptive data ======
        private IGame currentRunningGameSession;
        /// <summary>
        /// Set by AnticipateLoadGameScene and applied to the popup blocker both after the next
        /// scene load and again in Init.
        /// </summary>
        private bool showBlackBar;
        private BackLobbyData backLobbyData; // this is used for tournament game backslash.
        /// <summary>
        /// Neither wrapper keeps state of its own; every read goes back to PlayerPrefs, so any
        /// instance sees the same values.
        /// </summary>
        SettingSystem settingSystem = new SettingSystem();
        private SoundSystem soundSystem = new SoundSystem();

        private const string KEY_MUSIC_VOLUME = "volumeMusic";
        private const string KEY_SFX_VOLUME = "sfxVolume";
        /// <summary>
        /// Keys used by SettingSystem; booleans are stored as the strings bool.ToString produces,
        /// "True" or "False", which bool.Parse reads back regardless of case.
        /// </summary>
        private const string KEY_FULLSCREEN_MODE = "fullScreen";
        private const string KEY_VIBRATION = "vibration";

        #region Data Access
        /// <summary>
        /// Login html page url.
        /// </summary>
        public string LoginHtmlUrl
        {
            get { return loginHtmlUrl; }
            set { loginHtmlUrl = value; }
        }
        /// <summary>
        /// Login game url for connection.
        /// </summary>
        public string LoginGameUrl
        {
            get { return loginGameUrl; }
            set { loginGameUrl = value; }
        }
        /// <summary>
        /// Lobby service token.
        /// </summary>
        public string LobbyServiceToken
        {
            get { return lobbyServiceToken; }
            set { lobbyServiceToken = value; }
        }
        /// <summary>
        /// Game token used to initialize game.
        /// </summary>
        public string LoginGameToken
        {
            get { return loginGameToken; }
            set { loginGameToken = value; }
        }
        /// <summary>
        /// Current game Id.
        /// </summary>
        public string CurrentGameId
        {
            get { return currentGameId; }
        }
        /// <summary>
        /// Last game clicked or game selected.
        /// </summary>
        public GameData CurrentRunningGameData
        {
            get { return currentRunningGameData; }
            // Stores the value first and then copies its gameId into currentGameId, so assigning
            // null throws a NullReferenceException after the field is already null.
            set
            {
                currentRunningGameData = value;
                currentGameId = currentRunningGameData.gameId;
            }
        }
        /// <summary>
        /// Tournament info passed from lobby entry.
        /// </summary>
        public string TournamentRawData
        {
            get { return tournamentRawData; }
            set { tournamentRawData = value; }
        }
        #endregion

        [HideInInspector] public int CurrentGameMode { get; set; }
        public long CurrentGameModeRemainingTime { get; set; }

        protected override void Awake()
        {
            // Singleton setup runs first; the tag must exist in the project's tag list, or Unity
            // reports an error on assignment.
            base.Awake();
            this.gameObject.tag = "GameMetadata";
        }

        /// <summary>
        /// Anticipate game is ready to load, using scene loader.
        /// </summary>
        public void AnticipateLoadGameScene(bool showBlackBar)
        {
            // The handler removes itself, so it fires for exactly one scene load; the flag is kept
            // both for that handler and for a later Init.
            SceneManager.sceneLoaded += PostGameSceneLoadedInit;
            this.showBlackBar = showBlackBar;
        }

        void PostGameSceneLoadedInit(Scene scene, LoadSceneMode mode)
        {
            AGameHelper.FindAndDestroyIt();
            // Unsubscribing here makes the hook one-shot whichever scene was loaded.
            SceneManager.sceneLoaded -= PostGameSceneLoadedInit;
            // The popup manager is only cached by Init, so on a first load this step can be
            // skipped and Init applies the same flag instead.
            if (mPopupManagerHandler != null)
                mPopupManagerHandler.SetBlockerActive(showBlackBar);
        }

        /// <summary>
        /// Web socket game service url for connection.
        /// </summary>
        public string GetGameServiceUrl()
        {
            // Returns the login game URL unchanged; it stays empty until login code sets
            // LoginGameUrl.
            return LoginGameUrl;
        }
        /// <summary>
        /// Back to the default lobby.
        /// </summary>
        public void BackToLobby()
        {
            Shell.SceneLoader.ChangeScene("AppLobby", true);
        }


        #region Localization services 
        /// <summary>
        /// Static handlers shared by every caller; Init assigns the first two, and the language and
        /// error methods below use them without a null check, so they rely on these having been set
        /// first.
        /// </summary>
        public static PopupManager mPopupManagerHandler { get; internal set; }
        public static LocalizationManager mLocalizationManagerHandler { get; internal set; }

        /// <summary>
        /// Change locale the index of the languages set.
        /// </summary>
        public void ChangeLanguage(int languageCode)
        {
            //the localization manager is used in multiple project, and have different method call. so here must check the source code to see what method uses.
            mLocalizationManagerHandler.UpdateLocaleWithLocaleCount(languageCode);
            // Dispatch comes after the update so listeners read the new locale.
            mLocalizationManagerHandler.DispatchLanguageChangedEvent();
        }
        /// <summary>
        /// The locale id, following naming agreed;  ex:en, sc.
        /// </summary>
        public void ChangeLanguageWithLocaleID(string languageCode)
        {
            mLocalizationManagerHandler.UpdateLocaleWithLocaleId(languageCode);
            mLocalizationManagerHandler.DispatchLanguageChangedEvent();
        }
        #endregion

        #region Error Handling
        /// <summary>
        /// Read only inside the dismiss actions built by NotifyConnectionError, so it is used when
        /// the player closes the popup, not when the error is posted.
        /// </summary>
        public static EventDispatcher<LobbyEventType> mLobbyEventDispatcherHandler { get; internal set; }

        /// <summary>
        /// The action taken after an error.
        /// </summary>
        public enum ErrorAction
        {
            /// <summary>
            /// DoNothing only logs; each other value selects a popup form and dismiss chain in
            /// NotifyConnectionError.
            /// </summary>
            DoNothing = 0,
            BackToAppStart = 1,
            BackToAppLogin = 2,
            BlockEverything = 3,
            QuitApps = 4
        }

        /// <summary>
        /// The event type for game listening.
        /// </summary>
        public enum LobbyEventType
        {
            /// <summary>
            /// Of these values, only error and errorCritical are dispatched in this class, from the
            /// error popups.
            /// </summary>
            loginSuccess,
            loginFailed,
            sceneStart,
            sceneEnd,
            gamelistReady,
            logout,
            error,
            errorCritical,
            proxyOpen,
            proxyClose,
            tournamentStart,
            tournamentEnd
        }

        #region // === just for button and android backbutton action, by default if no action, then no need to call these function ============, still can explore more in the future.
        /// <summary>
        /// This is a general error handler for the lobby handling system.
        /// _action controls the default behaviour of each error for the lobby
        /// _dismissAction is the coding for custom delegation after dismissing the error popup - say you want the machine to force logout.
        /// NOTE that -1 is reserved for in-game notification message. The case should NOT be posted in here. Similarly, 990 is reserved for Tournament mode causing app to restart. Note that 999 is reserved as well
        /// </summary>
        public void NotifyConnectionError(int _code, string _message, ErrorAction _action = ErrorAction.DoNothing, Action _dismissAction = null)
        {
            string errorMessage = _message;
            Debug.LogWarning("code: " + _code + ", msg: " + _message);

            // An empty message falls back to localized text under "ErrorCode_" plus the code, so
            // code 404 looks up "ErrorCode_404".
            if (string.IsNullOrEmpty(errorMessage))
            {
                string key = "ErrorCode_" + _code.ToString();
                errorMessage = mLocalizationManagerHandler.GetCurrentErrorString(key);
            }

            // Tests the caller's original message, not the resolved one, so the title and code
            // prefix are added only when a message was passed: code 12 with "Timeout" gives the
            // localized title, a space, 12, a newline, then Timeout, while an empty message shows
            // the looked-up text bare.
            if (_code > 0 && !string.IsNullOrEmpty(_message))
            {
                // The returned locale strings are indexed by CurrentLocaleId to pick the title in
                // the active language.
                errorMessage = mLocalizationManagerHandler.GetLocaleStrings("ErrorCode_title")[mLocalizationManagerHandler.CurrentLocaleId] + " " + _code + "\n" + errorMessage;
            }
            ErrorAction usedErrorAction = _action;
            Action dismissAction = _dismissAction;
            string btnLabel = string.Empty;
            // Extra handlers are appended to the caller's delegate with +=, which also works when
            // it is null, so the caller's action runs first; DoNothing shows no popup and only the
            // two log lines remain.
            switch (usedErrorAction)
            {
                case ErrorAction.DoNothing:
                    break;

                case ErrorAction.BackToAppStart:

                    // Falls back to a fixed English label when the localized one is missing or
                    // empty.
                    btnLabel = mLocalizationManagerHandler.GetCurrentLocaleStrings("general_retry");
                    btnLabel = string.IsNullOrEmpty(btnLabel) ? "retry" : btnLabel;

                    // On dismiss the order is: caller action, scene change to AppStart, then the
                    // errorCritical event.
                    dismissAction += GoToAppStart;
                    dismissAction += () => { mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.errorCritical); };
                    mPopupManagerHandler.ShowPopup(errorMessage, btnLabel, dismissAction);
                    break;

                case ErrorAction.BackToAppLogin:
                    btnLabel = mLocalizationManagerHandler.GetCurrentLocaleStrings("general_okay");
                    btnLabel = string.IsNullOrEmpty(btnLabel) ? "ok" : btnLabel;

                    dismissAction += () => { mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.error); };
                    mPopupManagerHandler.ShowPopup(errorMessage, btnLabel, dismissAction);
                    break;

                case ErrorAction.BlockEverything:
                    // No button label or dismiss action is passed, and the caller's _dismissAction
                    // is ignored in this branch.
                    mPopupManagerHandler.ShowPopup(errorMessage);
                    break;

                case ErrorAction.QuitApps:

                    // Unlike the other branches, this label is not localized.
                    btnLabel = "Quit";

                    dismissAction += Application.Quit;
                    mPopupManagerHandler.ShowPopup(errorMessage, btnLabel, dismissAction);

                    break;
            }

            Debug.LogFormat("<color=red>Calling Error Code : {0} System Error Message {1} </color>",_code.ToString(),_message );
        }

        /// <summary>
        /// Performs the same scene change as BackToAppStart and is chained as a delegate onto the
        /// retry popup's dismiss action.
        /// </summary>
        private void GoToAppStart()
        {
            Shell.SceneLoader.ChangeScene("AppStart", true);
        }
        /// <summary>
        /// This will replace all the animation uses of the shader under all gameobject in the scene and refresh.. very slow method, don't run too often
        /// </summary>
        public void FixShaders()
        {
            int count = 0;
            // FindObjectsOfType returns only active objects, yet GetComponentsInChildren(true)
            // also walks their inactive children; a renderer nested under several active ancestors
            // is visited once per ancestor, so count tallies visits rather than distinct
            // materials.
            GameObject[] goarray = (GameObject[])FindObjectsOfType(typeof(GameObject));
            for (var j = 0; j < goarray.Length; j++)
            {
                var rendererarray = goarray[j].GetComponentsInChildren<Renderer>(true);
                for (var i = 0; i < rendererarray.Length; i++)
                {
                    // sharedMaterials are the material assets themselves, so a reassigned shader
                    // affects every object using that material.
                    var mats = rendererarray[i].sharedMaterials;
                    var shaderNames = new string[mats.Length];
                    for (var k = 0; k < mats.Length; k++)
                    {
                        if (mats[k] == null)
                            continue;

                        shaderNames[k] = mats[k].shader.name;
                        // Looks the shader up again by its own name and reassigns it; null
                        // material slots are skipped and not counted.
                        mats[k].shader = Shader.Find(shaderNames[k]);
                        count++;
                    }
                }
        
                // TextMeshPro text keeps its own font materials, so it gets the same pass
                // separately from the renderers.
                var tmpTextArray = goarray[j].GetComponentsInChildren<TextMeshProUGUI>(true);
                for (var i = 0; i < tmpTextArray.Length; i++)
                {
                    var mats = tmpTextArray[i].fontSharedMaterials;
        
                    var shaderNames = new string[mats.Length];
                    for (var k = 0; k < mats.Length; k++)
                    {
                        if (mats[k] == null)
                            continue;
        
                        shaderNames[k] = mats[k].shader.name;
                        mats[k].shader = Shader.Find(shaderNames[k]);
                        count++;
                    }
                }
            }
            string str = "Burrrrp.. end of re-applying shaders, this is labourous work, for {0} works.";
            str = string.Format(str, count);
            Debug.Log("<color=lime>" + str + "</color>");
        }

        #endregion
        #endregion

        #region backLobbyData
        /// <summary>
        /// Lobby return data; the constructor stores lobbyToken in playerToken and opId in
        /// operatorId.
        /// </summary>
        [Serializable]
        public class BackLobbyData
        {
            public string lobbyUrl;
            public string playerToken;
            public string operatorId;
            public BackLobbyData(string lobbyUrl, string lobbyToken, string opId)
            {
                this.lobbyUrl = lobbyUrl;
                this.playerToken = lobbyToken;
                this.operatorId = opId;
            }
        }

        public BackLobbyData CurrentBackLobbyData
        {
            get
            {
                return backLobbyData;
            }
            set
            {
                backLobbyData = value;
            }
        }
        #endregion

        #region settings
        /// <summary>
        /// Our sound module, call this to change so that other game will be affected.
        /// </summary>
        public SoundSystem Sound
        {
            // The private setter is empty, so the SoundSystem created with the manager is always
            // the one returned.
            get { return soundSystem; }
            private set { }
        }

        /// <summary>
        /// Our setting storer, with PlayerPreference included .Always call this while adding feature and game
        /// </summary>
        public class SettingSystem
        {
            /// <summary>
            /// Getters default to "true" when the key is absent, and a stored value that is not a
            /// boolean string makes bool.Parse throw FormatException; setters save immediately.
            /// </summary>
            public bool IsFullScreen
            {
                get { return bool.Parse(PlayerPrefs.GetString(KEY_FULLSCREEN_MODE, "true")); }
                set
                {
                    PlayerPrefs.SetString(KEY_FULLSCREEN_MODE, value.ToString());
                    PlayerPrefs.Save();
                }
            }

            public bool Vibration
            {
                get { return bool.Parse(PlayerPrefs.GetString(KEY_VIBRATION, "true")); }
                set
                {
                    PlayerPrefs.SetString(KEY_VIBRATION, value.ToString());
                    PlayerPrefs.Save();
                }
            }
        }

        public bool GetVibrationOn()
        {
            return settingSystem.Vibration;
        }

        public void SetVibrationOn(bool toOn)
        {
            settingSystem.Vibration = toOn;
        }

        /// <summary>
        /// Volumes are kept as on/off only: any value above zero turns music on, so
        /// SetMusicVolume(0.3f) followed by GetMusicVolume returns 1, while zero or a negative
        /// value turns it off.
        /// </summary>
        public float GetMusicVolume()
        {
            return soundSystem.HasMusic ? 1f : 0f;
        }

        public float GetSfxVolume()
        {
            return soundSystem.HasSfx ? 1f : 0f;
        }

        public void SetMusicVolume(float musicValue)
        {
            soundSystem.HasMusic = (musicValue > 0);
        }

        public void SetSfxVolume(float sfxValue)
        {
            soundSystem.HasSfx = sfxValue > 0;
        }

        public bool GetFullScreen()
        {
            return settingSystem.IsFullScreen;
        }

        public void SetFullScreen(bool isFull)
        {
            // True uses the monitor's current resolution in full screen; false always switches to
            // a 1024 by 576 window, whatever the previous size.
            if (isFull)
            {
                // full screen kept only for desktop :(
                int mWidth = Screen.currentResolution.width;
                int mHeight = Screen.currentResolution.height;
                Screen.SetResolution(mWidth, mHeight, true);
            }
            else
                Screen.SetResolution(1024, 576, false);

            // The preference is saved after the resolution change, then read back from PlayerPrefs
            // for the log.
            settingSystem.IsFullScreen = isFull;
            Debug.Log("Is current full screen ??: " + settingSystem.IsFullScreen);
        }

        /// <summary>
        /// The getter reports only 1 (portrait autorotation allowed) or 0, never 2. Setter: 1
        /// allows portrait and upside-down only and forces Portrait; 2 allows portrait and both
        /// landscapes but not upside-down; any other value allows only the two landscapes. For 2
        /// and other values the orientation ends as AutoRotation.
        /// </summary>
        public static int SwitchToPortrait
        {
            get
            {
                if (Screen.autorotateToPortrait) return 1;
                else return 0;
            }
            set
            {
                bool isVertical = (value == 1);
                bool isUnity2017 = (value == 2);

                Screen.autorotateToPortrait = isUnity2017 ? isUnity2017 : isVertical; //1->t
                Screen.autorotateToPortraitUpsideDown = isVertical; //1->t 2->f
                Screen.autorotateToLandscapeLeft = isUnity2017 ? isUnity2017 : !isVertical; //1->f
                Screen.autorotateToLandscapeRight = isUnity2017 ? isUnity2017 : !isVertical; //1->f
                // When not vertical, the mapped orientation set here is replaced by AutoRotation
                // on the next line, so only AutoRotation remains.
                Screen.orientation = isVertical ? ScreenOrientation.Portrait : DeviceOrientationToScreenOrientation(Input.deviceOrientation);
                if (!isVertical) Screen.orientation = ScreenOrientation.AutoRotation;
            }
        }

        /// <summary>
        /// Returns LandscapeRight only for a LandscapeRight device whose autorotation to that side
        /// is allowed; every other case, including unknown, face-up and face-down, yields
        /// Landscape.
        /// </summary>
        static ScreenOrientation DeviceOrientationToScreenOrientation(DeviceOrientation deviceOrientation)
        {
            switch (deviceOrientation)
            {
                case DeviceOrientation.Portrait:
                    return Screen.autorotateToPortrait ? ScreenOrientation.Landscape : ScreenOrientation.Landscape;
                case DeviceOrientation.PortraitUpsideDown:
                    return Screen.autorotateToPortraitUpsideDown ? ScreenOrientation.Landscape : ScreenOrientation.Landscape;
                case DeviceOrientation.LandscapeLeft:
                    return Screen.autorotateToLandscapeLeft ? ScreenOrientation.Landscape : ScreenOrientation.Landscape;
                case DeviceOrientation.LandscapeRight:
                    return Screen.autorotateToLandscapeRight ? ScreenOrientation.LandscapeRight : ScreenOrientation.Landscape;
                default:
                    return ScreenOrientation.Landscape;
            }
        }

        #endregion


        #region Adaptive pack services

        /// <summary>
        /// Store current widget of the game and setup the game session reference.
        /// </summary>
        public void Init(string gameId, IGame game)
        {
            // Caches the localization and popup managers in the static handlers; the language,
            // error and GetLanguageCode paths all depend on this running first.
            mLocalizationManagerHandler = LocalizationManager.Instance;
            mPopupManagerHandler = PopupManager.GetPopupResourcesInstance();
            if (mPopupManagerHandler != null)
                mPopupManagerHandler.SetBlockerActive(showBlackBar);

            // Kept so ReloadScene can call OnCleanup on it later.
            currentRunningGameSession = game;

            // for tournament and normal game loaded ONLY
            if (!string.IsNullOrEmpty(loginGameToken))
            {
                //initialize the game with initialized PlayerPrefs values ;
                currentRunningGameSession.OnInitialize(200, loginGameToken, GetMusicVolume(), GetSfxVolume(), GetLanguageCode(),EnvironmentCode());
            }
            else
            {
                // Reached when no login token is set, for example after ReloadScene cleared it;
                // the session is stored but OnInitialize is not called.
                Debug.LogError("Adaptive Game manager init failed!");
            }
        }

        public void RequestGameTicket()
        {
        }

        /// <summary>
        /// Get the current environment code, as configured.
        /// </summary>
        public int EnvironmentCode()
        {
            // Casts the configured environment enum to its integer value, which Init passes to
            // OnInitialize.
            return (int) Shell.Data.Configuration.Instance.CurrentEnvironment;
        }

        /// <summary>
        /// Navigate back start page.
        /// </summary>
        public void BackToAppStart()
        {
            //this will reload the whole game. the game will be start from appstart screen.
            Shell.SceneLoader.ChangeScene("AppStart", true);
        }

        /// <summary>
        /// Request last clicked game id.
        /// </summary>
        public string GetGameIdFromLobby()
        {
            // for upper system info only.
            return currentGameId;
        }

        /// <summary>
        /// Request current language switch from our manager.
        /// </summary>
        public int GetLanguageCode()
        {
            // Casts the current locale enum; Init sends this to the game, so the localization
            // handler must already be cached.
            return (int) mLocalizationManagerHandler.CurrentLocale;
        }

        /// <summary>
        /// Reports an error raised by the game through NotifyConnectionError.
        /// </summary>
        public void ReportError(int code, string message, string gameId)
        {
            // Uses the default DoNothing action, so game-reported errors are only logged with no
            // popup, and gameId is not used.
            NotifyConnectionError(code, message);
        }

        /// <summary>
        /// Launch loading scene, allow this case for game who loads controller to socket layer.
        /// </summary>
        public void ReloadScene()
        {
            // Cleans up the running session first, then clears the token so a following Init does
            // not restart the session with the old one, then reloads the active scene by name.
            if (currentRunningGameSession != null)
                currentRunningGameSession.OnCleanup();
            loginGameToken = "";
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
        #endregion
    }

    /// <summary>
    /// Music and sound effect flags kept in PlayerPrefs; the change event is static, so listeners
    /// hear changes made through any instance.
    /// </summary>
    public class SoundSystem
    {
        public const string KEY_MUSIC_MODE = "musicMode";
        public const string KEY_SFX_MODE = "sfxmode";

        public delegate void SoundSettingChanged(bool hasMusic, bool hasSfx);

        public static event SoundSettingChanged OnSoundSettingChanged;

        void DispatchEvent()
        {
            if (OnSoundSettingChanged != null)
            {
                // Both flags are read back from PlayerPrefs, so listeners receive the saved
                // values.
                OnSoundSettingChanged(HasMusic, HasSfx);
            }
        }

        public bool HasMusic
        {
            get { return bool.Parse(PlayerPrefs.GetString(KEY_MUSIC_MODE, "true")); }
            // Every assignment saves and raises the event, even when the value is unchanged.
            set
            {
                PlayerPrefs.SetString(KEY_MUSIC_MODE, value.ToString());
                PlayerPrefs.Save();
                DispatchEvent();
            }
        }

        public bool HasSfx
        {
            get { return bool.Parse(PlayerPrefs.GetString(KEY_SFX_MODE, "true")); }
            set
            {
                PlayerPrefs.SetString(KEY_SFX_MODE, value.ToString());
                PlayerPrefs.Save();
                DispatchEvent();
            }
        }
    }

    public class PlayerData
    {
        public string playerName;
        public double coinBalance;
        public float coinRate = 1f;
        public string currency = "";
    }

    public class RequestGameLogin
    {
        public string token;
        public string gameId;
        public int clientType;
        public string opId;
        public string lang;
        public bool isNativeClient;
        //true = iOS / Android 
        //false = Web
    }

    [Serializable] public class GameData
    {
        [SerializeField] string scene = null;
        public string Scene
        {
            // Returns the part before the first comma, so "Lobby,extra" gives "Lobby" and a value
            // with no comma comes back whole; a null scene throws NullReferenceException.
            get { return scene.Split(',')[0]; }
            set { scene = value; }
        }

        [SerializeField] string prefab = null;
        public bool isVertical;
        public string gameId = string.Empty;
    }

    namespace Tournament
    {
        /// <summary>
        /// Decrypts the lobby tournament string in the constructor and maps its '|'-separated parts
        /// by position: API, token, session id, room id, image url, mode, room type, currency.
        /// Fewer than eight parts throws IndexOutOfRangeException, a null input leaves sa null so
        /// the first index throws, and ThumbnailImage is never filled.
        /// </summary>
        public class TournamentDataDecryptor
        {
            TournamentData data = new TournamentData();

            public TournamentDataDecryptor(string tStr)
            {
                string aes256Key = "PLACEHOLDER_KEY_";

                string[] sa = RetrieveEncryptedRequestArray(tStr, aes256Key);
                //store arry into object

                data.TourAPI = sa[0];
                data.Token = sa[1];
                data.SessionId = sa[2];
                data.RoomId = sa[3];
                data.ImageUrl = sa[4];
                data.Mode = sa[5];
                data.RoomType = sa[6];
                data.PlayerCurrency = sa[7];
            }

            public TournamentData GetTournamentData()
            {
                return data;
            }


            /// <summary>
            /// Base64-decodes the input, runs it through an AES decryptor in ECB mode with PKCS7
            /// padding, reads the plain text with StreamReader's default UTF-8 decoding and splits
            /// it on '|'; invalid Base64 throws FormatException.
            /// </summary>
            public string[] RetrieveEncryptedRequestArray(string targetStr, string key)
            {
                if (targetStr == null)
                    return null;

                // setup IO layer
                System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream(System.Convert.FromBase64String(targetStr));

                // setup AES
                System.Security.Cryptography.AesManaged AesEncoder = new System.Security.Cryptography.AesManaged();
                AesEncoder.Mode = System.Security.Cryptography.CipherMode.ECB;
                // The key string becomes bytes through UTF-16 (Encoding.Unicode), two bytes per
                // character, so its byte length must be a valid AES key size.
                AesEncoder.Key = System.Text.Encoding.Unicode.GetBytes(key);
                AesEncoder.IV = new byte[16];
                AesEncoder.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

                System.Security.Cryptography.ICryptoTransform ic = AesEncoder.CreateDecryptor();
                System.Security.Cryptography.CryptoStream csWriter = new System.Security.Cryptography.CryptoStream(msEncrypt, ic, System.Security.Cryptography.CryptoStreamMode.Read);
                System.IO.StreamReader sWriter = new System.IO.StreamReader(csWriter);
                // StringSplitOptions.None keeps empty parts, so an empty field still holds its
                // position in the array.
                return sWriter.ReadToEnd().Split(new string[] { "|" }, System.StringSplitOptions.None);
            }
        }

        /// <summary>
        /// Plain holder filled by TournamentDataDecryptor.
        /// </summary>
        public class TournamentData
        {
            /// <summary>
            /// Local Tournament API
            /// </summary>
            public string TourAPI
            {
                get;
                set;
            }

            /// <summary>
            /// User Token Use In Send Request To Authorize Use
            /// </summary>
            public string Token
            {
                get;
                set;
            }

            /// <summary>
            /// GameId + OperatorId 
            /// </summary>
            public string SessionId
            {
                get;
                set;
            }

            /// <summary>
            /// Tournament Room GUID 
            /// </summary>
            public string RoomId
            {
                get;
                set;
            }

            /// <summary>
            /// S3 Export ImageUrl
            /// </summary>
            public string ImageUrl
            {
                get;
                set;
            }

            /// <summary>
            /// Future Use For Tournament Image
            ///  If Null Use Default Banner
            ///  If Not Use Source From Banner Files
            /// </summary>
            public string ThumbnailImage
            {
                get;
                set;
            }

            /// <summary>
            /// PlayerVSTime
            /// </summary>
            public string Mode
            {
                get;
                set;
            }

            /// <summary>
            /// Hyper Or Regular
            /// </summary>
            public string RoomType
            {
                get;
                set;
            }

            /// <summary>
            /// Player Account Currency
            /// </summary>
            public string PlayerCurrency
            {
                get;
                set;
            }
        }
    }

    namespace Tournament
    {
        /// <summary>
        /// Despite the method names, this only Base64-encodes and decodes ASCII bytes; characters
        /// outside ASCII become '?' when encoding.
        /// </summary>
        public class Base64
        {
            public static string Encrypt(string clearText)
            {
                // Null input returns an empty string; Decrypt has no such check and passes null to
                // Convert.FromBase64String, which throws ArgumentNullException.
                if (clearText == null) return "";
                byte[] tArrByte = System.Text.ASCIIEncoding.ASCII.GetBytes(clearText);
                string tStr = System.Convert.ToBase64String(tArrByte);

                return tStr;
            }

            public static string Decrypt(string enText)
            {
                byte[] tArrByte = System.Convert.FromBase64String(enText);
                string tStr = System.Text.ASCIIEncoding.ASCII.GetString(tArrByte);

                return tStr;
            }
        }
    }
}
