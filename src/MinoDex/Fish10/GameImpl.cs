/*
 * Connects the fish game to its host environment and to the data manager. InitGame finds the
 * scene's helper tagged GameMetadata and hands this object to it, while StandaloneInitGame runs
 * without a helper and keeps volume and language in PlayerPrefs. The loadFromOnes flag records
 * which path was taken, and the audio and language setters use it to choose between forwarding a
 * change to the helper and saving it locally. OnInitialize settles the server url and port and
 * opens the connection through the data manager, so one of the two init methods must have set
 * dataManager first.
 */
using UnityEngine;
using OneSDK.StarterPack;
using MinoDex.Fish10;

namespace MinoDex.Fish10
{
    public class GameImpl : MonoBehaviour, IGame
    {
        public enum serverSelection {
            PROD,
            UAT,
            LOCAL
        }
        public serverSelection server;
        public string url = string.Empty;
        public int port;
		public FishSfxController sfxController;
		public FishMusicController musicController;
        public SideBarController sideBarController;

        private FishDataManager dataManager;
        private IGameHelper gameHelper;
        private bool loadFromOnes;
        
        private void Awake()
        {
            if (server == serverSelection.PROD) {
                this.url = "fish-game.server.example";
                this.port = 8800;
            }else if (server == serverSelection.UAT) {
                this.url = "203.0.113.10";
                this.port = 5860;
            }else {
                // LOCAL keeps the url entered in the inspector and only sets the port.
                this.port = 8800;
            }
        }

        public float musicVolume { get; private set; }
        public float sfxVolume { get; private set; }
        public int languageCode { get; private set; }
        
        /// <summary>
        /// Stores the start-up values it receives. Environment 1 or 2 replaces the address chosen
        /// in Awake, and any other value keeps it.
        /// </summary>
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;

            // Passing the component keeps its whole game object alive across scene loads.
            DontDestroyOnLoad(this);
            
            if (environment == 0) {
            }
            else if (environment == 1) {
         
                url = "203.0.113.10";
                port = 5860;
                
            }
            else if (environment == 2) {
                url = "fish-game.server.example";
                port = 8800;
            }

            Debug.Log($"On Init : {code}");

            string standInServer = System.Environment.GetEnvironmentVariable("FISH_SERVER"); // stand-in setting: the fish server (host:port) for every environment
            // Text before the first colon becomes the url and the text after it the port, so
            // "host:9000" gives url "host" and port 9000. A value with no colon or with a
            // non-numeric port makes the index or int.Parse throw.
            if (!string.IsNullOrEmpty(standInServer)) { url = standInServer.Split(':')[0]; port = int.Parse(standInServer.Split(':')[1]); }
            // The connection opens only after url and port are final; dataManager must already be
            // set by InitGame or StandaloneInitGame.
            this.dataManager.InitGame(this.url,this.port,ticket);
            this.sideBarController.SetupAudio(); 
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log($"New Ticket Arrive : {ticket}");
            // Reconnects to the url and port chosen at start-up, using the new ticket.
            dataManager.ReconnectToGame (url , port , ticket);
        }

        /// <summary>
        /// Cleans up the data manager if one was set, then destroys this object, which
        /// DontDestroyOnLoad had kept across scenes.
        /// </summary>
        public void OnCleanup()
        {
            if (this.dataManager != null) {
                this.dataManager.CleanUp();
            }

            Destroy(gameObject);
            Debug.Log("Game Helper Clean Up");
        }
        
        public void InitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            GameObject gameHelperObject = GameObject.FindWithTag("GameMetadata");

            // Without the tagged object the method stops before gameHelper is set, so loadFromOnes
            // stays false and the setters use PlayerPrefs.
            if (gameHelperObject == null) {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }

            gameHelper = gameHelperObject.GetComponent<IGameHelper>();
            
            loadFromOnes = true;
            
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);

        }

        public void StandaloneInitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            // The first run seeds music and sound as 1 and language as 0; later runs keep the
            // saved values.
            if (!PlayerPrefs.HasKey("FishM")) {
                PlayerPrefs.SetInt("FishM" , 1);
                PlayerPrefs.Save();
            }
            
            if (!PlayerPrefs.HasKey("FishS")) {
                PlayerPrefs.SetInt("FishS" , 1);
                PlayerPrefs.Save();
            }

            if (!PlayerPrefs.HasKey("FishL")) {
                PlayerPrefs.SetInt("FishL" , 0);
                PlayerPrefs.Save();
            }
            
            this.musicVolume = PlayerPrefs.GetInt("FishM");
            this.sfxVolume = PlayerPrefs.GetInt("FishS");
            this.languageCode = PlayerPrefs.GetInt("FishL");
            this.loadFromOnes = false;

            DontDestroyOnLoad(this);
        }

        public void OnError(int code, string message)
        {
            Debug.LogError($"Game Impl Receive Error : {message}");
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
        /// In helper mode the volume goes to the helper. Otherwise it is saved truncated to an int:
        /// 0.5 is saved as 0, while musicVolume keeps 0.5 for this session. Either way the music
        /// controller gets the exact value.
        /// </summary>
        public void SetMusicValume(float value)
        {
            if (this.loadFromOnes) {
                gameHelper.SetMusicVolume(value);
                musicVolume = value;
            }
            else {
                PlayerPrefs.SetInt("FishM" ,(int) value);
                PlayerPrefs.Save();
                musicVolume = value;
            }

            musicController.ApplyVolume(value);
        }

        /// <summary>
        /// Same flow as SetMusicValume, applied to sound effects and the sfx controller.
        /// </summary>
        public void SetSfxValume(float value)
        {
            if (this.loadFromOnes) {
                gameHelper.SetSfxVolume(value);
                sfxVolume  = value;
            }
            else {
                PlayerPrefs.SetInt("FishS" ,(int) value);
                PlayerPrefs.Save();
                sfxVolume = value;
            }

            sfxController.ApplyVolume(value);
        }

        /// <summary>
        /// In helper mode the change is only forwarded to the helper; languageCode is updated here
        /// only in standalone mode.
        /// </summary>
        public void SetLanguage(int value)
        {
            if (this.loadFromOnes) {
                gameHelper.ChangeLanguage(value);
            }
            else {
                PlayerPrefs.SetInt("FishL",value);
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
