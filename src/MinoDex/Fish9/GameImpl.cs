using UnityEngine;
using OneSDK.StarterPack;

namespace MinoDex.Fish9
{
    /// <summary>
    /// Bridges the game and the host lobby through IGameHelper. It can also run standalone and keep
    /// settings in PlayerPrefs. loadFromOnes decides which of the two receives every setting
    /// change.
    /// </summary>
    public class GameImpl : MonoBehaviour, IGame

    {
        public serverSelection server;
        public int port = 0;

        private FishDataManager dataManager;

        private IGameHelper gameHelper;

        private bool loadFromOnes ;

        public enum serverSelection {
            PROD,
            UAT,
            LOCAL
        }

        public string url = string.Empty;

        /// <summary>
        /// Chooses url and port from the Inspector selection. OnInitialize may overwrite them later
        /// when the lobby supplies an environment.
        /// </summary>
        private void Awake()
        {
            if (server == serverSelection.PROD)
            {
                url = "fish-server.example";
                port = 8800;
            }
            else if (server == serverSelection.UAT) {
                url = "203.0.113.10";
                port = 5850;
            }
            else {
                url = "172.18.9.24";
                port = 8800;
            }
        }

        /// <summary>
        /// Current volume of music, indicate in the range from 0 to 1.
        /// </summary>
        public float musicVolume {
            get; private set;
        }

        /// <summary>
        /// Current volume of sfx, indicate in the range from 0 to 1.
        /// </summary>
        public float sfxVolume {
            get; private set;
        }

        public int languageCode { get; private set; }

        /// <summary>
        /// Environments 1 and 2 replace the server picked in Awake; 0 or any other value keeps it.
        /// The url and port left here are reused by OnNewTicketArrived for reconnects.
        /// </summary>
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            // Keeps this object across scene loads so the audio controllers can still find it with
            // FindObjectOfType.
            DontDestroyOnLoad(this);
            if (environment == 0) {
            } else if (environment == 1) {
                url  = "203.0.113.10";
                port = 5850;
            } else if (environment == 2) {
                url = "fish-server.example";
                port = 8800;
            }
            Debug.Log("On Init : " + code);
            // dataManager is set only by InitGame or StandaloneInitGame, so one of them must run
            // first.
            string standInServer = System.Environment.GetEnvironmentVariable("FISH_SERVER"); // stand-in setting: the fish server (host:port) for every environment
            if (!string.IsNullOrEmpty(standInServer)) { url = standInServer.Split(':')[0]; port = int.Parse(standInServer.Split(':')[1]); }
            dataManager.InitGame(url, port, ticket);
        }

        /// <summary>
        /// This method is triggered when there is a new ticket in memory.
        /// </summary>
        /// <param name="code">Current code of ticket.</param>
        /// <param name="ticket">Current ticket.</param>
        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " + ticket);
            // Reconnects to the same url and port chosen in Awake or OnInitialize.
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup() {
            //should close all network io here
            if (dataManager != null) {
                dataManager.CleanUp();
            }
            Destroy(gameObject);
            Debug.Log("Game Helper Clean Up");
        }
        /// <summary>
        /// Lobby mode. It needs an object tagged "GameMetadata" that carries an IGameHelper.
        /// Without one it returns early, gameHelper stays null and loadFromOnes stays false.
        /// </summary>
        public void InitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;
            GameObject gameHelpherObj = GameObject.FindWithTag("GameMetadata");
            if (gameHelpherObj == null)
            {
                Debug.LogError(@"missing gameHelper object in this scene");
                return;
            }

            gameHelper = gameHelpherObj.GetComponent<IGameHelper>();
            loadFromOnes = true;
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }


        /// <summary>
        /// Standalone mode. On first run it seeds missing keys with music 1, sfx 1 and language 0,
        /// then loads all three. The seeds are ints; saved volumes are floats.
        /// </summary>
        public void StandaloneInitGame(FishDataManager dataManager) {
            this.dataManager = dataManager;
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
            musicVolume = PlayerPrefs.GetFloat("FishM", PlayerPrefs.GetInt("FishM"));
            sfxVolume = PlayerPrefs.GetFloat("FishS", PlayerPrefs.GetInt("FishS"));
            languageCode = PlayerPrefs.GetInt("FishL");
            // Later Set* calls then write to PlayerPrefs instead of the lobby.
            loadFromOnes = false ;
            DontDestroyOnLoad(this);
        }


        public void OnError(int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : " +message);
        }


        /// <summary>
        /// This method is triggered when 1S client disconnect from server.
        /// </summary>
        public void Disconnect()
        {
            gameHelper.RequestGameTicket();
        }

        /// <summary>
        /// This method is triggered when user click on back button.
        /// </summary>
        public void BackToOneS()
        {
            gameHelper.BackToLobby();
        }

        /// <summary>
        /// This method is triggered when user drag slide at music slider.
        /// </summary>
        /// <param name="value">Value of progress bar in range from 0 to 1.</param>
        public void SetMusicValume(float value)
        {
            if (loadFromOnes)
            {
                gameHelper.SetMusicVolume(value);
                musicVolume = value;
            } else {
                PlayerPrefs.SetFloat("FishM", value);
                PlayerPrefs.Save();
                musicVolume = value;
            }
        }

        /// <summary>
        /// This method is triggered when user click on sfx slider.
        /// </summary>
        /// <param name="value">Value of progress bar in range from 0 to 1.</param>
        public void SetSfxValume(float value)
        {
            if (loadFromOnes)
            {
                gameHelper.SetSfxVolume(value);
                sfxVolume = value;
            } else {
                PlayerPrefs.SetFloat("FishS", value);
                PlayerPrefs.Save();
                sfxVolume = value;
            }
        }

        /// <summary>
        /// This method is triggered when user change the language code.
        /// </summary>
        /// <param name="value">Language code.</param>
        public void SetLanguage(int value)
        {
            // In lobby mode languageCode is left unchanged here and keeps the value given to
            // OnInitialize.
            if (loadFromOnes)
            {
                gameHelper.ChangeLanguage(value);
            } else {
                PlayerPrefs.SetInt("FishL", value);
                PlayerPrefs.Save();
                languageCode = value;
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
