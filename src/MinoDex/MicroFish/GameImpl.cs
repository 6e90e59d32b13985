/*
 * Links the game to an external host through the IGame interface and an IGameHelper found in the
 * scene, and holds the music, sound effect and language settings. InitGame is the hosted path: it
 * stores the FishDataManager, finds the helper and calls its Init. OnInitialize receives a ticket
 * and settings, stores them and connects the data manager. StandaloneInitGame instead loads the
 * settings from PlayerPrefs. The loadFromOnes flag set by these two paths decides whether later
 * setting changes go to the host or to PlayerPrefs.
 */
using OneSDK.StarterPack;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class GameImpl : MonoBehaviour, IGame
    {
        public string url = string.Empty;
        /// <summary>
        /// Chosen in the inspector. Awake maps it to a host and port before any other setup.
        /// </summary>
        public serverSelection server;
        public int port;
        private FishDataManager dataManager;
        private IGameHelper gameHelper;
        private bool loadFromOnes;
        public enum serverSelection
        {
            PROD,
            UAT,
            LOCAL
        }

        private void Awake()
        {
            if (server == serverSelection.PROD)
            {
                url = "fish.game-server.example";
                port = 8800;
            }
            else if (server == serverSelection.UAT)
            {
                url = "203.0.113.10";
                port = 7800;
            }
            else
            {
                // LOCAL keeps whatever url is already set and only fixes the port.
                port = 8800;
            }
            
            
        }
        public float musicVolume { get; private set; }
        public float sfxVolume { get; private set; }
        public int languageCode { get; private set; }

        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume,
            int languageCode,int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;

            // Keeps this object alive across scene loads once it has been initialised.
            DontDestroyOnLoad(this);
            
            // The environment code is compared with the enum's integer values: PROD 0, UAT 1,
            // LOCAL 2. For PROD the values from Awake stay in place.
            if (environment == (int)serverSelection.PROD)
            {

            }
            else if(environment == (int)serverSelection.UAT)
            {

                url = "203.0.113.10";
                port = 7800;

            }else if (environment == (int)serverSelection.LOCAL)
            {
                url = "fish.game-server.example";
                port = 8800;
            }
            // A non-empty FISH_SERVER environment variable in host:port form overrides both values
            // for every environment. For example, "host:9000" gives url "host" and port 9000. A
            // value without a colon, or with a non-numeric port, throws.
            string standInServer = System.Environment.GetEnvironmentVariable("FISH_SERVER"); // stand-in setting: the fish server (host:port) for every environment
            if (!string.IsNullOrEmpty(standInServer)) { url = standInServer.Split(':')[0]; port = int.Parse(standInServer.Split(':')[1]); }
            // dataManager must already be set by InitGame or StandaloneInitGame before this call.
            dataManager.InitGame(url, port, ticket);
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " +  ticket);
            // Reconnects with the new ticket to the url and port kept from startup.
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup()
        {
            if (dataManager != null)
            {
                dataManager.CleanUp();
            }

            if(gameObject != null)
                Destroy(gameObject);
            
            Debug.Log("Game Helper Clean Up");
        }
        
        public void InitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            GameObject g = GameObject.FindWithTag("GameMetadata");
            // Without an object tagged GameMetadata, the method returns early and leaves
            // gameHelper null and loadFromOnes unchanged.
            if (g == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }
            gameHelper = g.GetComponent<IGameHelper>();

            // Set before calling Init, so setting changes from then on are routed to the helper.
            loadFromOnes = true;
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public void StandaloneInitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;
            // First-run defaults are music 1, sound effects 1 and language 0. Each is written only
            // when its key is missing, so stored choices survive.
            if (!PlayerPrefs.HasKey("FishM")) {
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

            // The values are stored as ints, so standalone volumes hold only whole numbers such as
            // 0 or 1.
            musicVolume = PlayerPrefs.GetInt("FishM");
            sfxVolume = PlayerPrefs.GetInt("FishS");
            languageCode = PlayerPrefs.GetInt("FishL");
            loadFromOnes = false;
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

        public void SetMusicValume(float value)
        {

            if (loadFromOnes)
            {
                gameHelper.SetMusicVolume(value);
                musicVolume = value;
            }
            else
            {
                // The cast truncates, so 0.7 is stored as 0, while musicVolume keeps 0.7 until the
                // next standalone start.
                PlayerPrefs.SetInt("FishM", (int)value);
                PlayerPrefs.Save();
                musicVolume = value;
            }
            
        }

        public void SetSfxValume(float value)
        {
            if (loadFromOnes)
            {
                gameHelper.SetSfxVolume(value);
                sfxVolume = value;
            }
            else
            {
                PlayerPrefs.SetInt("FishS", (int)value);
                PlayerPrefs.Save();
                sfxVolume = value;
            }
            
        }

        public void SetLanguage(int value)
        {
            if (loadFromOnes)
            {
                // In hosted mode languageCode is not updated here; only the helper is told.
                gameHelper.ChangeLanguage(value);
            }
            else
            {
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
