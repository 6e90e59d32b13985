/*
 * Holds the game's server address, audio volumes and language, and connects the game to either a
 * host lobby or a standalone launch. InitGame finds an IGameHelper by tag and passes it this
 * object as the IGame; OnInitialize then stores the settings, picks the server and starts the data
 * manager with the ticket. StandaloneInitGame instead loads the settings from PlayerPrefs.
 * loadFromOnes records which path ran and decides where the setters write.
 */
using OneSDK.StarterPack;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class GameImpl : MonoBehaviour, IGame
    {
        public enum serverSelection
        {
            PROD,
            UAT,
            LOCAL
        }

        /// <summary>
        /// Set in the inspector. Awake turns it into url and port, and OnInitialize may replace
        /// them later.
        /// </summary>
        public serverSelection server = serverSelection.PROD;

        public string url = string.Empty;
        public int port;

        public string PRODurl = "fish.game-host.example";
        public int PRODport = 8800;

        public string UATurl = "203.0.113.10";
        public int UATport = 5800;

        private FishDataManager dataManager;

        private IGameHelper gameHelper;

        /// <summary>
        /// True after InitGame and false after StandaloneInitGame; the volume and language setters
        /// branch on it.
        /// </summary>
        private bool loadFromOnes;

        public float musicVolume { get; private set; }         // 0 = mute, 1 = 100% music volume

        public float sfxVolume { get; private set; }       // 0 = mute, 1 = 100% sfx volume

        public int languageCode { get; private set; }

        void Awake()
        {
            // Any value other than PROD or UAT takes the local fallback host with port 8800.
            if (server == serverSelection.PROD)
            {
                url = PRODurl;
                port = PRODport;
            }
            else if (server == serverSelection.UAT)
            {
                url = UATurl;
                port = UATport;
            }
            else
            {
                url = "172.18.9.24";
                port = 8800;
            }
        }

        /// <summary>
        /// dataManager must already be set by InitGame or StandaloneInitGame, because the last step
        /// hands url, port and ticket to it. An environment code that is neither UAT nor PROD keeps
        /// the address chosen in Awake.
        /// </summary>
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;

            DontDestroyOnLoad(this);

            if (environment == (int)EnvironmentCode.UAT)
            {
                url = UATurl;
                port = UATport;
            }
            else if (environment == (int)EnvironmentCode.PROD)
            {
                url = PRODurl;
                port = PRODport;
            }

            Debug.Log("On Init : " + code);

            string standInServer = System.Environment.GetEnvironmentVariable("FISH_SERVER"); // stand-in setting: the fish server (host:port) for every environment
            // When FISH_SERVER is set, it overrides every choice above. The text before the first
            // colon becomes the host and the text after it the port, so "host:9000" gives port
            // 9000. A value with no colon or with a non-numeric port throws here.
            if (!string.IsNullOrEmpty(standInServer)) { url = standInServer.Split(':')[0]; port = int.Parse(standInServer.Split(':')[1]); }
            dataManager.InitGame(url, port, ticket);
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive");
            // Reconnects to whatever url and port the last init left in place, using the new
            // ticket.
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup()
        {
            // Cleans up the data manager first, then destroys the whole GameObject rather than
            // just this component.
            if (dataManager != null)
            {
                dataManager.CleanUp();
            }

            Destroy(this.gameObject);
            Debug.Log("Game Helper Clean Up");
        }

        // login from ONES
        public void InitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            // Notes: assume please add "GameMetadata" tag on some game objects that has the attached IGameHelper.cs as Component
            GameObject gameHelperObject = GameObject.FindWithTag("GameMetadata");

            // Without a tagged helper the method stops after storing dataManager, which leaves
            // gameHelper null and loadFromOnes false.
            if (gameHelperObject == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }
            gameHelper = gameHelperObject.GetComponent<IGameHelper>();

            loadFromOnes = true;
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        // login from Arcade
        public void StandaloneInitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            // Seeds defaults on first launch only (music 1, sfx 1, language 0) and leaves existing
            // keys alone.
            if(!PlayerPrefs.HasKey("FishM")) {
                PlayerPrefs.SetInt("FishM", 1);
                PlayerPrefs.Save();
            }

            if (!PlayerPrefs.HasKey("FishS")) {
                PlayerPrefs.SetInt("FishS", 1);
                PlayerPrefs.Save();
            }

            if (!PlayerPrefs.HasKey("FishL")) {
                PlayerPrefs.SetInt("FishL", 0);
                PlayerPrefs.Save();
            }

            // The defaults above are ints; a saved volume is a float and comes back as saved.
            musicVolume = PlayerPrefs.GetFloat("FishM", PlayerPrefs.GetInt("FishM"));
            sfxVolume = PlayerPrefs.GetFloat("FishS", PlayerPrefs.GetInt("FishS"));
            languageCode = PlayerPrefs.GetInt("FishL");

            // gameHelper is not set on this path, so Disconnect, BackToOneS, RequestNewToken and
            // RequestReloadScene rely on InitGame having found a helper.
            loadFromOnes = false;

            DontDestroyOnLoad(this);
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : " + message);
        }

        public void Disconnect()
        {
            gameHelper.RequestGameTicket();
        }

        public void BackToOneS()
        {
            gameHelper.BackToLobby();
        }

        /// <summary>
        /// In standalone mode the value is saved as a float, so 0.5 reads back as 0.5 next launch.
        /// </summary>
        public void SetMusicValume(float value)
        {
            // In host mode the helper is told and the value is cached. In standalone mode it is
            // written to PlayerPrefs under FishM and saved at once; SetSfxValume does the same
            // with FishS.
            if(loadFromOnes) {
                gameHelper.SetMusicVolume(value);
                musicVolume = value;
            } else {
                PlayerPrefs.SetFloat("FishM", value);
                PlayerPrefs.Save();
                musicVolume = value;
            }
        }

        public void SetSfxValume(float value)
        {
            if (loadFromOnes) {
                gameHelper.SetSfxVolume(value);
                sfxVolume = value;
            } else {
                PlayerPrefs.SetFloat("FishS", value);
                PlayerPrefs.Save();
                sfxVolume = value;
            }
        }

        public void SetLanguage(int value)
        {
            // In host mode the change goes only to the helper and languageCode is left as it was.
            // In standalone mode the value is saved under FishL and cached.
            if (loadFromOnes) {
                gameHelper.ChangeLanguage(value);
            } else {
                PlayerPrefs.SetInt("FishL", value);
                PlayerPrefs.Save();
                languageCode = value;
            }
        }

        public void RequestNewToken()
        {
            gameHelper.RequestGameTicket();
        }

        public void RequestReloadScene()
        {
            gameHelper.ReloadScene();
        }
    }
}
