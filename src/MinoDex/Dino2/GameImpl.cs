/*
 * Connects the game to its host through IGame. It picks the server host and port, hands the
 * session ticket to FishDataManager, and keeps music volume, effect volume and language. Settings
 * come either from a helper on the GameMetadata-tagged object (InitGame) or from PlayerPrefs
 * (StandaloneInitGame); loadFromOnes records which source is in use, and the setters write back to
 * it. One init method must run first, because the IGame callbacks use dataManager.
 */
namespace MinoDex.Dino2 {
    using UnityEngine;
    using OneSDK.StarterPack;

    public class GameImpl : MonoBehaviour, IGame {
        public enum serverSelection {
            PROD,
            UAT,
            LOCAL,
        }
        public string url = string.Empty;
        public serverSelection server;
        public int port;
        FishDataManager dataManager;
        public float musicVolume { get; private set; }
        public float sfxVolume { get; private set; }
        public int languageCode { get; private set; }
        IGameHelper gameHelper;
        bool loadFromOnes;

        public static int LANGUAGECODE = 0;
        /// <summary>
        /// The inspector's server field picks a preset host and port; LOCAL keeps the url and port
        /// set in the inspector.
        /// </summary>
        private void Awake() {
            if (server == serverSelection.PROD) {
                url = "prod.game-server.example";
                port = 8800;
            }
            else if (server == serverSelection.UAT) {
                url = "203.0.113.10";
                port = 9850;
            }
            else {

            }
        }
        /// <summary>
        /// environment 1 and 2 apply the same presets as UAT and PROD in Awake; 0 or any other
        /// value keeps what Awake set. DontDestroyOnLoad keeps this object across scene loads.
        /// </summary>
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment) {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            LANGUAGECODE = languageCode;
            DontDestroyOnLoad(this);

            if (environment == 0) {
            } else if (environment == 1) {
                url = "203.0.113.10";
                port = 9850;
            } else if (environment == 2) {
                url = "prod.game-server.example";
                port = 8800;
            }
            
            Debug.Log("On Init : " + code);

            string standInServer = System.Environment.GetEnvironmentVariable("FISH_SERVER"); // stand-in setting: the fish server (host:port) for every environment
            // The value must be host:port, split at the colon: name:9000 gives url name and port
            // 9000. Without a colon, or with a non-numeric port, this line throws and InitGame on
            // dataManager is not reached.
            if (!string.IsNullOrEmpty(standInServer)) { url = standInServer.Split(':')[0]; port = int.Parse(standInServer.Split(':')[1]); }
            dataManager.InitGame(url, port, ticket);
        }

        /// <summary>
        /// Reuses the current url and port; only the ticket changes.
        /// </summary>
        public void OnNewTicketArrived(int code, string ticket) {
            Debug.Log("New Ticket Arrive : " + ticket);
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup() {
            dataManager.CleanUp();
            Destroy(gameObject);
            Debug.Log("Game Helper Clean Up");
        }

        public void InitGame(FishDataManager dataManager) {
            this.dataManager = dataManager;

            // Without a GameMetadata object the method returns early with gameHelper unset and
            // loadFromOnes false, so the setters use PlayerPrefs, and the methods that call
            // gameHelper meet null.
            GameObject gameHelper = GameObject.FindWithTag("GameMetadata");
            if (gameHelper == null) {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }
            this.gameHelper = gameHelper.GetComponent<IGameHelper>();
            loadFromOnes = true;
            this.gameHelper.Init(this.gameHelper.GetGameIdFromLobby(), this);

            LANGUAGECODE = this.gameHelper.GetLanguageCode();
        }

        public void StandaloneInitGame(FishDataManager dataManager) {
            this.dataManager = dataManager;

            // First run seeds the defaults music 1, effects 1, language 0; these are stored as
            // ints, so volumes read back as whole numbers.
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

            musicVolume = PlayerPrefs.GetInt("FishM");
            sfxVolume = PlayerPrefs.GetInt("FishS");
            languageCode = PlayerPrefs.GetInt("FishL");
            LANGUAGECODE = languageCode;
            loadFromOnes = false;
            DontDestroyOnLoad(this);
        }

        public void OnError(int code, string message) {
            Debug.LogError("Game Impl Receive Error : " + message);
        }
        public void Disconnect() {
            gameHelper.RequestGameTicket();
        }

        public void BackToOneS() {
            gameHelper.BackToLobby();
        }
        /// <summary>
        /// In standalone mode the value is stored through an int cast, so only whole volumes
        /// persist across runs, while musicVolume keeps the exact value for this session.
        /// </summary>
        public void SetMusicValume(float value) {
            if (loadFromOnes) {
                gameHelper.SetMusicVolume(value);
                musicVolume = value;
            }
            else {
                PlayerPrefs.SetInt("FishM", (int)value);
                PlayerPrefs.Save();
                musicVolume = value;
            }
        }
        public void SetSfxValume(float value) {
            if (loadFromOnes) {
                gameHelper.SetSfxVolume(value);
                sfxVolume = value;
            }
            else {
                PlayerPrefs.SetInt("FishS", (int)value);
                PlayerPrefs.Save();
                sfxVolume = value;
            }
        }
        /// <summary>
        /// With the helper the change is only forwarded, and languageCode and LANGUAGECODE are not
        /// updated here; in standalone mode both are updated at once.
        /// </summary>
        public void SetLanguage(int value) {
            if (loadFromOnes) {
                gameHelper.ChangeLanguage(value);
            }
            else {
                PlayerPrefs.SetInt("FishL", value);
                PlayerPrefs.Save();
                languageCode = value;
                LANGUAGECODE = value;
            }
        }
        public void RequestNewToken() {
            gameHelper.RequestGameTicket();
        }

        public void RequestReloadScene() {
            gameHelper.ReloadScene();
        }

    }
}
