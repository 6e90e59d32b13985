/*
 * Connects the fish game to its host. It picks a server address and port, keeps the music, effects
 * and language settings, and starts or reconnects the FishDataManager. In hosted mode, InitGame
 * finds the object tagged GameMetadata and registers this instance as the IGame whose
 * OnInitialize, OnNewTicketArrived, OnError and OnCleanup callbacks drive the connection. In
 * standalone mode, StandaloneInitGame reads the settings from PlayerPrefs instead. The
 * loadFromOnes flag set by these entry points decides whether later setting changes go to the
 * helper or to PlayerPrefs. Disconnect, BackToOneS, RequestNewToken and RequestReloadScene need
 * the helper that InitGame found.
 */
using OneSDK;
using OneSDK.StarterPack;
using UnityEngine;

namespace MinoDex.Fish5{
    public class GameImpl : MonoBehaviour, IGame{
        public enum serverSelection{
            PROD,
            UAT,
            LOCAL
        };

        /// <summary>
        /// Chosen in the Inspector. Awake turns it into a default url and port.
        /// </summary>
        public serverSelection server;
        public int port;

        private FishDataManager dataManager;
        private IGameHelper gameHelper;

        public float musicVolume {get; private set;}
        public float sfxVolume {get; private set;}
        public int languageCode {get; private set;}

        /// <summary>
        /// True only after InitGame found the helper. When false, settings are saved to
        /// PlayerPrefs.
        /// </summary>
        private bool loadFromOnes;

        public string url = string.Empty;

        /// <summary>
        /// LOCAL and any value other than PROD or UAT fall into the last branch. OnInitialize or
        /// the FISH_SERVER variable can replace this address later.
        /// </summary>
        private void Awake(){
            
            if(server == serverSelection.PROD)
            {
                url = "game-server.example";
                port = 8800;
            }
            else if(server == serverSelection.UAT)
            {
                url = "203.0.113.10";
                port = 5840;
            }
            else
            {
                url = "172.18.9.24";
                port = 8800;
            }
            
        }

        public void OnInitialize (int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            // Keeps this object across scene loads, so the settings and address stay available
            // after the scene changes.
            DontDestroyOnLoad(this);
            // Environment 0, and any value other than 1 or 2, keeps the address chosen in Awake.
            if(environment == 0)
            {
                
            }else if(environment == 1)
            {
                url = "203.0.113.10";
                port = 5840;
            }else if(environment == 2)
            {
                url = "game-server.example";
                port = 8800;
            }

            Debug.Log("On Init : " + code);

            string standInServer = System.Environment.GetEnvironmentVariable("FISH_SERVER"); // stand-in setting: the fish server (host:port) for every environment
            // When FISH_SERVER is set, it replaces the address for every environment. It must be
            // host:port: for example, "h:9000" gives url "h" and port 9000. A value without a
            // colon, or with a port that is not a number, throws.
            if (!string.IsNullOrEmpty(standInServer)) { url = standInServer.Split(':')[0]; port = int.Parse(standInServer.Split(':')[1]); }
            // The connection starts only after the settings and the final address are stored.
            dataManager.InitGame(url, port, ticket);

        }

        public void OnNewTicketArrived (int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " + ticket);
            // Reconnects to the same url and port, using the new ticket in place of the old one.
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup ()
        {
            // dataManager is null if neither init method ran. Cleanup is then skipped, but the
            // object is still destroyed.
            if(dataManager != null){
                dataManager.CleanUp();
            }
            
            Destroy(gameObject);
            Debug.Log("Game Helper Clean Up");
        }

        public void InitGame (FishDataManager dataManager)
        {
            this.dataManager = dataManager;
            GameObject obj = GameObject.FindWithTag("GameMetadata");
            
            // Without the tagged object, the helper stays null and loadFromOnes stays false, so
            // setting changes go to PlayerPrefs.
            if(obj == null){
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }
            gameHelper = obj.GetComponent<IGameHelper>();
            loadFromOnes = true;
            // Registers this instance with the helper under the game id the helper reports for the
            // lobby.
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public void StandaloneInitGame(FishDataManager dataManager){

            this.dataManager = dataManager;

            // First-run defaults: music and effects at 1, and language 0. Each key is written and
            // saved only when it is missing.
            if(!PlayerPrefs.HasKey("FishM"))
            {
                PlayerPrefs.SetInt("FishM", 1);
                PlayerPrefs.Save();
            }

            if(!PlayerPrefs.HasKey("FishS"))
            {
                PlayerPrefs.SetInt("FishS", 1);
                PlayerPrefs.Save();
            }

            if(!PlayerPrefs.HasKey("FishL"))
            {
                PlayerPrefs.SetInt("FishL", 0);
                PlayerPrefs.Save();
            }

            // The defaults above are ints; a saved volume is a float and comes back as saved.
            musicVolume = PlayerPrefs.GetFloat("FishM", PlayerPrefs.GetInt("FishM"));
            sfxVolume = PlayerPrefs.GetFloat("FishS", PlayerPrefs.GetInt("FishS"));
            languageCode = PlayerPrefs.GetInt("FishL");

            loadFromOnes = false;

            DontDestroyOnLoad(this);
        }

        public void OnError (int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : " + message);
        }

        public void Disconnect(){

            gameHelper.RequestGameTicket();
        }

        public void BackToOneS(){

            gameHelper.BackToLobby();
        }

        /// <summary>
        /// Standalone mode saves the volume as a float, so 0.6 comes back as 0.6 on the next run.
        /// </summary>
        public void SetMusicValume(float value){

            // In hosted mode the helper is told first, and then the local value is updated.
            if(loadFromOnes){
                gameHelper.SetMusicVolume(value);
                this.musicVolume = value;
            }else{
                PlayerPrefs.SetFloat("FishM", value);
                PlayerPrefs.Save();
                this.musicVolume = value;
            }
        }

        public void SetSfxValume(float value){

            if(loadFromOnes){
                gameHelper.SetSfxVolume(value);
                this.sfxVolume = value;
            }else{
                PlayerPrefs.SetFloat("FishS", value);
                PlayerPrefs.Save();
                this.sfxVolume = value;
            }
        }

        public void SetLanguage(int value){

            // In hosted mode only the helper is told, and languageCode keeps its old value here.
            if(loadFromOnes){
                gameHelper.ChangeLanguage(value);
            }else{
                PlayerPrefs.SetInt("FishL", value);
                PlayerPrefs.Save();
                this.languageCode = value;
            }

        }

        public void RequestNewToken(){

            gameHelper.RequestGameTicket();
        }

        public void RequestReloadScene(){

            gameHelper.ReloadScene();
        }
    }
}
