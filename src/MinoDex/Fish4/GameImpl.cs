/*
 * Holds the player's music, sound and language settings and the game server address, and links the
 * fish game to a lobby helper when one is present. InitGame finds the helper on the object tagged
 * GameMetadata and registers this object with it. OnInitialize then stores the settings, chooses
 * the server for the given environment and starts the data manager's connection, and
 * OnNewTicketArrived reconnects with a fresh ticket. StandaloneInitGame reads the settings from
 * PlayerPrefs instead. The loadFromOnes flag set by these two paths decides whether the volume and
 * language setters forward to the helper or write PlayerPrefs.
 */
using UnityEngine;
using OneSDK.StarterPack;

namespace MinoDex.Fish4
{
    public class GameImpl : MonoBehaviour, IGame
    {
        public float musicVolume { get; private set; }
        public float sfxVolume { get; private set; }
        public int languageCode { get; private set; }

        public string url = string.Empty;
        public serverSelection server;
        public int port;
        FishDataManager dataManager;
        IGameHelper gameHelper;
        bool loadFromOnes;

        /// <summary>
        /// Picks the host and port from the server choice set in the inspector. LOCAL keeps
        /// whatever url the inspector holds and sets only the port. OnInitialize may later replace
        /// both.
        /// </summary>
        private void Awake()
        {
            if (server == serverSelection.PROD)
            {
                url = "fishgame.example";
                port = 8800;
            }
            else if (server == serverSelection.UAT)
            {
                url = "203.0.113.10";
                port = 6800;
            }
            else
            {
                port = 8800;
            }
        }
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            DontDestroyOnLoad(this);

            // Environment 0 keeps the address chosen in Awake, and 1 and 2 overwrite it. Any other
            // value also keeps the Awake address.
            if (environment == 0) //dev

            {

            }
            else if (environment == 1) //uat
            {
                url = "203.0.113.10";
                port = 6800;
            }
            else if (environment == 2) //prod
            {
                url = "fishgame.example";
                port = 8800;
            }


            Debug.Log("On Init : " + code);
            string standInServer = System.Environment.GetEnvironmentVariable("FISH_SERVER"); // stand-in setting: the fish server (host:port) for every environment
            // When the variable is set, the text before the first colon becomes the host and the
            // text after it is parsed as the port, overriding the choice above. For example,
            // "host:9000" gives port 9000.
            if (!string.IsNullOrEmpty(standInServer)) { url = standInServer.Split(':')[0]; port = int.Parse(standInServer.Split(':')[1]); }
            // dataManager must already be set. Both InitGame and StandaloneInitGame assign it, and
            // InitGame does so before handing this object to the helper.
            dataManager.InitGame(url, port, ticket);
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " + ticket);
            // Reuses the url and port chosen in OnInitialize, so the reconnection targets the same
            // server.
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup()
        {
            if (dataManager != null)
            {
                // The data manager is cleaned up before this object, which DontDestroyOnLoad had
                // kept alive across scenes, is destroyed.
                dataManager.CleanUp();
            }
            Destroy(gameObject);
            Debug.Log("Game Helper Clean Up");
        }

        public void InitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;
            GameObject go = GameObject.FindWithTag("GameMetadata");

            // Without the tagged object this returns with gameHelper null and loadFromOnes still
            // false, so the setters keep writing PlayerPrefs.
            if (go == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }
            gameHelper = go.GetComponent<IGameHelper>();
            loadFromOnes = true;
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public void StandaloneInitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            // Seeds each missing key once so the reads below always find a value: full music and
            // sound volume (1) and language 0.
            if (!PlayerPrefs.HasKey("FishM"))
            {
                PlayerPrefs.SetInt("FishM", 1);
                PlayerPrefs.Save();
            }

            if (!PlayerPrefs.HasKey("FishS"))
            {
                PlayerPrefs.SetInt("FishS", 1);
                PlayerPrefs.Save();
            }

            if (!PlayerPrefs.HasKey("FishL"))
            {
                PlayerPrefs.SetInt("FishL", 0);
                PlayerPrefs.Save();
            }
            // The defaults above are ints; a saved volume is a float, so a saved 0.5 comes back as 0.5.
            musicVolume = PlayerPrefs.GetFloat("FishM", PlayerPrefs.GetInt("FishM"));
            sfxVolume = PlayerPrefs.GetFloat("FishS", PlayerPrefs.GetInt("FishS"));
            languageCode = PlayerPrefs.GetInt("FishL");
            loadFromOnes = false;
            DontDestroyOnLoad(this);
        }

        #region Game Metadata method
        public void OnError(int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : "+message);
        }
        #endregion

        public void Disconnect()
        {
            gameHelper.RequestGameTicket();
        }

        public void BackToOneS()
        {
            GameObject go = GameObject.FindWithTag("GameMetadata");
            // The helper is looked up only when none is cached. If no tagged object exists,
            // nothing happens.
            if (go != null&&gameHelper==null)
            {
                gameHelper = go.GetComponent<IGameHelper>();
            }
            if (gameHelper != null)
            {
                gameHelper.BackToLobby();
            }
        }

        public void SetMusicValume(float value)
        {
            // Lobby mode hands the value to the helper, and standalone mode stores it under FishM.
            // Both keep musicVolume in step so FishMusicController.CheckMusicStatus reads the new
            // value.
            if (loadFromOnes)
            {
                gameHelper.SetMusicVolume(value);
                musicVolume = value;
            }
            else
            {
                PlayerPrefs.SetFloat("FishM", value);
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
                PlayerPrefs.SetFloat("FishS", value);
                PlayerPrefs.Save();
                sfxVolume = value;
            }
        }

        public void SetLanguage(int value)
        {
            // Lobby mode only tells the helper. languageCode is updated here only in standalone
            // mode.
            if (loadFromOnes)
            {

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

        public enum serverSelection
        {
            PROD,
            UAT,
            LOCAL
        }
    }

}
