/*
 * Implements the IGame callbacks and forwards them to an IDataConnect connection and to an
 * IGameHelper component found in the scene. Awake picks a server address and port from the
 * Inspector's server selection. OnInitialize may override that pair using the environment number
 * it receives, stores the volume and language values, then opens the connection with the ticket.
 * Later tickets reconnect to the same address, while errors, returning to the lobby and ticket
 * requests go to the helper. InitGame has to run first, since the other callbacks use the
 * dataManager and gameHelper it stores.
 */
using OneSDK;
using OneSDK.StarterPack;
using UnityEngine;

namespace Fenrivia.Slot{
    public class GameImpl : MonoBehaviour, IGame
    {
        public serverSelection server;

        public string url = string.Empty;
        public int port;
        IDataConnect dataManager;
        IGameHelper gameHelper;

        bool loadFromOnes;
        
        public void InitGame(IDataConnect dataManager)
        {
            this.dataManager = dataManager;
            // The helper is found by the GameMetadata tag. Without that object this method returns
            // early and gameHelper stays null, so the methods that call the helper would throw.
            var metadata = GameObject.FindWithTag("GameMetadata");
            if(metadata == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }

            gameHelper = metadata.GetComponent<IGameHelper>();
            loadFromOnes = true;
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public float musicVolume
        {
            get;
            private set;
        }

        public float sfxVolume { get; private set; }
        
        public int languageCode { get; private set; }

        public enum serverSelection
        {
            PROD,
            UAT,
            LOCAL
        }

        /// <summary>
        /// Runs before OnInitialize, which can then replace these values.
        /// </summary>
        private void Awake()
        {   
            // 0 = prod, 1 = uat, 2 = local.
            if (server == serverSelection.PROD)
            {
                url = "game-server.example";
                port = 8800;
            }
            else if (server == serverSelection.UAT)
            {
                url = "203.0.113.20";
                port = 8989;
            }
            else
            {
                url = "172.18.9.18";
                port = 8800;
            }
        }
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            // Keeps this GameObject alive across scene loads until OnCleanup destroys it.
            DontDestroyOnLoad(this);

            // Environment 0 and any unlisted value keep the address chosen in Awake; 1 and 2
            // replace it, and 2 sets the same address and port that Awake uses for PROD.
            switch (environment)
            {
                case 0:
                    break;//prod
                case 1:
                    url = "203.0.113.20";
                    port = 8989;
                    break;//uat
                case 2:
                    url = "game-server.example";
                    port = 8800;
                    break;//pp
            }

            Debug.Log("On Init : " + code);
            dataManager.InitGame(url, port, ticket, environment);
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " + ticket);
            // Reuses the address and port chosen during initialization.
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup()
        {
            // The connection is cleaned up before the object that owns the reference is destroyed.
            dataManager.CleanUp();
            Destroy(gameObject);
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : " + message);
            gameHelper.ReportError(code, message, gameHelper.GetGameIdFromLobby());
        }

        public void Disconnect()
        {
        }

        public void BackToOneS()
        {
            gameHelper.BackToLobby();
        }

        public void RequestNewToken()
        {
            gameHelper.RequestGameTicket();
        }
    }
}
