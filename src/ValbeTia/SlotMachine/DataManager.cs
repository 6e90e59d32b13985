using OneSDK.Spec;
using OneSDK.StarterPack;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Game helper that keeps player settings in PlayerPrefs and serves one lasting instance
    /// through Instance, which finds or spawns it on first access.
    /// </summary>
    public class DataManager : AGameHelper
    {
        public const string KEY_MUSIC_VOLUME = "volumeMusic";
        public const string KEY_SFX_VOLUME = "sfxVolume";
        public const string KEY_FULLSCREEN_MODE = "fullScreen";
        public const string KEY_VIBRATION = "vibration";

        #region GameStart Scene
        /// <summary>
        /// if true. game starter will not download network texture and instead tries to read from local disk.
        /// along with a modified assetbundle PC
        /// </summary>
        [Header("Editor Option for Developers")]
        public bool skipDownload;


        /// <summary>
        /// Allow use of local resources when the AssetbundlePC version does not matched with our local persist data folder
        /// EG: use this to run once a newer assetbundle file has just been downloaded, then our local PC version is behind
        /// </summary>
        public bool ignoreVersion;

        /// <summary>
        /// what is the server or contexts to used when fetching game list
        /// </summary>
        public bool useMobileGameList;


        /// <summary>
        /// indicates that we are on lobby testing mode,where the flow starts at gamestart then to game scene.
        /// indicates that we are on game tesing mode, where flow starts at game scene instead of gamestart,so we need to supply sandbox runner for the game directly
        /// </summary>
        [SerializeField] bool launchEditorScene = false;

        /// <summary>
        /// Always returns false, whatever launchEditorScene is set to in the inspector.
        /// </summary>
        public bool IsLaunchEditorScene { get { return false; } }

        [Tooltip("Jump to the first scene to get complete flow when start from lobby scene")]
        [SerializeField] bool alwaysAppStart = false;

        /// <summary>
        /// Always returns false, whatever alwaysAppStart is set to in the inspector.
        /// </summary>
        public bool IsUsingAppStartScene { get { return false; } }


        [Tooltip("launch the SDK Scene in editor to test the integration flow. required LAUNCH_EDITOR_SCENE = true")]
        public bool addSDKSceneTest = false;



        /// <summary>
        /// Name of the prefab loaded from Resources when no DataManager exists in the scene.
        /// </summary>
        public const string GAMEOBJECT_NAME = "_DataManagerGameHelper";


        /// <summary>
        /// is any login action ready to start
        /// </summary>
        public static bool isReadyAutoLogin = true;

        [Space(10)]
        public GameServicesManager serviceManager;

        #endregion

        [Space(10)]
        [Header("Music & Sound")]
        [SerializeField] SoundSystem sound;

        [Header("Game Setting")]
        [SerializeField] SettingSystem setting;



        /// <summary>
        /// Filled in Awake from PlayerPrefs, defaulting to 1 when no value is saved.
        /// </summary>
        public float musicVolume;
        public float sfxVolume;

        public long totalCoins;
        public string currencyName;
        public float currencyRate;
        public double currencyBalance;


        [Header("Game Flags")]
        public bool isFreshLogin;
        public static bool hasGoneThroughGameLobby;


        [Header("Server Data")]

        [ReadOnly] public string themeId;
        [ReadOnly] public List<string> specialEventIds;
        public bool isMaintenance;
        public bool isMaintenanceForSecondaryLogin;

        /// <summary>
        /// playerName used for auto generating login
        /// </summary>
        [Header("Player Information")]
        public string playerName = "-";

        #region Holder Class to group related settings
        [System.Serializable]
        public class SettingSystem
        {
            /// <summary>
            /// Saved as the text of the bool ("True" or "False"), which bool.Parse reads back
            /// regardless of case; a missing key reads as true.
            /// </summary>
            public bool IsFullScreen
            {
                set
                {
                    PlayerPrefs.SetString(KEY_FULLSCREEN_MODE, value.ToString());
                    // Save writes to disk at once so the choice survives a crash or forced quit.
                    PlayerPrefs.Save();
                }
                get
                {
                    // bool.Parse throws if the stored string is anything other than a true or
                    // false word.
                    return bool.Parse(PlayerPrefs.GetString(KEY_FULLSCREEN_MODE, "true"));
                }
            }

            public bool Vibration
            {
                set
                {
                    PlayerPrefs.SetString(KEY_VIBRATION, value.ToString());
                    PlayerPrefs.Save();
                }
                get
                {
                    // A missing key defaults to true, so vibration is on for a new player.
                    return bool.Parse(PlayerPrefs.GetString(KEY_VIBRATION, "true"));
                }
            }
        }


        [System.Serializable]
        public class SoundSystem
        {
            public delegate void SoundSettingChanged(bool hasMusic, bool hasSfx);
            /// <summary>
            /// Static event, so listeners stay subscribed no matter which SoundSystem instance
            /// fires it.
            /// </summary>
            public static event SoundSettingChanged OnSoundSettingChanged;

            /// <summary>
            /// Sends both current flags on every change, so a listener never has to track which one
            /// changed.
            /// </summary>
            void DispatchEvent()
            {
                if (OnSoundSettingChanged != null)
                {
                    OnSoundSettingChanged(HasMusic, HasSfx);
                }
            }

            public const string KEY_MUSIC_MODE = "musicMode";
            public const string KEY_SFX_MODE = "sfxmode";


            /// <summary>
            /// true mean turning on the music
            /// </summary>
            public bool HasMusic
            {
                set
                {
                    PlayerPrefs.SetString(KEY_MUSIC_MODE, value.ToString());
                    PlayerPrefs.Save();
                    // Dispatch comes after Save so listeners that read HasMusic see the new value.
                    DispatchEvent();
                }

                get
                {
                    return bool.Parse(PlayerPrefs.GetString(KEY_MUSIC_MODE, "true")); //modified default value since standard prefs is float
                }
            }


            /// <summary>
            /// true mean turning on the sfx
            /// </summary>
            public bool HasSfx
            {
                set
                {
                    PlayerPrefs.SetString(KEY_SFX_MODE, value.ToString());
                    PlayerPrefs.Save();
                    DispatchEvent();
                }


                get
                {
                    return bool.Parse(PlayerPrefs.GetString(KEY_SFX_MODE, "true"));  //modified default value since standard prefs is float

                }
            }
        }


        [System.Serializable]
        public class GameServicesManager
        {
            public string downloadUrl;
            public string appUrl;
            public string roomUrl;
            public string assetAPI;
            public string lobbyServiceUrl;
            public string iosPlistAPI;


            public enum LobbyServiceAPI
            {
                status = 0, login, createShortLogin, logout, balance, playerinfo, statement, jackpot, gamelogin, gamelist, jCasinoForward, cashOut
            }

            /// <summary>
            /// Starts empty; nothing here fills it, so lookups fail until entries are added.
            /// </summary>
            public Dictionary<LobbyServiceAPI, string> lobbyServiceApiDict = new Dictionary<LobbyServiceAPI, string>();


        }
        #endregion

        #region Singleton related equipment
        public static SoundSystem Sound
        {
            get
            {
                return Instance.sound;
            }
        }

        public static SettingSystem Setting
        {
            get
            {
                return Instance.setting;
            }
        }

        /// <summary>
        /// Lazily finds or creates the one DataManager; the fallback is only reached when the scene
        /// has none.
        /// </summary>
        public static DataManager Instance
        {
            get
            {
                if (!instance)
                {

                    instance = FindObjectOfType<DataManager>();

                    if (instance == null)
                    {
                        // Looked up before the spawn so the new DataManager cannot be found as the
                        // other helper.
                        AGameHelper otherHelper = FindObjectOfType<AGameHelper>();

                        // Resources.Load returns null if the prefab is missing, and then
                        // GetComponent throws.
                        GameObject DataManagerGameHelper = Instantiate(Resources.Load(GAMEOBJECT_NAME)) as GameObject;
                        instance = DataManagerGameHelper.GetComponent<DataManager>();
                        
                        /*If we are using different type of gameHelper,spawn and provide necessary data from the active helper*/
                        if(otherHelper != null)
                        {
                            // Takes over state from whichever other helper was already active.
                            instance.CopyDataFrom(otherHelper);
                            Debug.Log("<color=magenta>DataManagerGameHelper took over from other gameHelper</color>");

                        }

                    }
                }

                // Cast is needed because instance is typed as the base helper.
                return (DataManager)instance;
            }
        }

        #endregion

        #region Enable & Disable Event

        private void OnEnable()
        {
            // Matched by the unsubscribe in OnDisable so a destroyed object never gets scene
            // callbacks.
            SceneManager.sceneLoaded += OnSceneFinishLoading;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneFinishLoading;
        }

        private void OnSceneFinishLoading(Scene scene, LoadSceneMode mode)
        {
              //Import: since we are using big character table,when too many texts are cached, we can gets crash 
              //when exiting play mode at some situation,thus we remove any text that was ever added to cache
            LanguageManager.Instance.CleanUp();


        }

        #endregion


        // Use this for initialization
        protected override void Awake()
        {
            // Base Awake runs first; the Instance reads below rely on the singleton it sets up.
            base.Awake();
            
            // Keeps the device screen awake for the whole session.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Instance.musicVolume = PlayerPrefs.GetFloat(KEY_MUSIC_VOLUME, 1f);
            Instance.sfxVolume = PlayerPrefs.GetFloat(KEY_SFX_VOLUME, 1f);

        }

        /// <summary>
        /// called by main controller, if there is multiple configuration panel
        /// </summary>
        /// <param name="env"></param>
        public void AssignEnvironmentCode(Configuration.Environment env)
        {
            Debug.Log("Main DataManagerGameHelper was assigned environment from Configuration:" + env);
            this.environment = env;
        }



        public void Reset()
        {
            gameId = string.Empty;
        }

        #region Game Settings
        public override string GetGameIdFromLobby()
        {
            return gameId;
        }

        public override float GetMusicVolume()
        {
            // Sound is on or off only, so the volume is reported as exactly 1 or 0.
            return sound.HasMusic ? 1 : 0;
        }
        public override float GetSfxVolume()
        {
            return sound.HasSfx ? 1 : 0;
        }

        public override bool GetFullScreen()
        {
            return Setting.IsFullScreen;
        }

        public override void SetFullScreen(bool isFull)
        {
            if (isFull)
            {
                int screenWidth = Screen.currentResolution.width;
                int screenHeight = Screen.currentResolution.height;
                Screen.SetResolution(screenWidth, screenHeight, true);
            }
            else
            {
                // Windowed mode uses a fixed 1024x576 size, a 16:9 shape.
                Screen.SetResolution(1024,576, false);
            }

            // Logs the old saved value, because the save happens on the next line.
            Debug.Log("run full screen width:" + Setting.IsFullScreen);
            Setting.IsFullScreen = isFull;
        }

        public override bool GetVibrationOn()
        {
            return Setting.Vibration;
        }

        public override void SetVibrationOn(bool isOn)
        {
            Setting.Vibration = isOn;
        }

        public override void SetMusicVolume(float musicValue)
        {
            // Any positive value turns music on; 0 or a negative value turns it off, e.g. 0.3
            // becomes on.
            sound.HasMusic = musicValue > 0;
        }

        public override void SetSfxVolume(float sfxValue)
        {
            sound.HasSfx = sfxValue > 0;
        }

        public override void ChangeLanguage(int languageCode)
        {
            LanguageManager.Locale = LanguageManager.GetLocaleCode(languageCode);
            LanguageManager.Instance.ApplyChanges();

        }

        public override int GetLanguageCode()
        {
            return LanguageManager.CurrentLocaleId;
        }
        #endregion

    }
}
