// Project class (was missing): the baccarat game's side of the host SDK: server address, ticket, volumes, language, leaving.
using OneSDK.StarterPack;
using UnityEngine;

namespace CybeTra.Game
{
    /// <summary>
    /// Bridge between the host (IGameHelper on the object tagged "GameMetadata") and
    /// Baccarat_DataManager. The host's ticket starts the socket session on url:port (set in the
    /// scene). Volumes and language go to the host when the game was started from it, and to
    /// PlayerPrefs otherwise. Language code 0 is English, 1 is Chinese.
    /// </summary>
    public class GameImpl : MonoBehaviour, IGame
    {
        private const string KEY_MUSIC = "BaccaratM";
        private const string KEY_SFX = "BaccaratS";
        private const string KEY_LANGUAGE = "BaccaratL";

        public string url = string.Empty;
        public int port;

        public float musicVolume { get; private set; } = 1f;
        public float sfxVolume { get; private set; } = 1f;
        public int languageCode { get; private set; }

        private static GameImpl instance;

        private Baccarat_DataManager dataManager;
        private IGameHelper gameHelper;
        private bool loadFromOnes;

        /// <summary>
        /// Kept across the baccarat scenes (one instance); the lobby scene's own copy goes at once.
        /// </summary>
        private void Awake()
        {
            if (!Baccarat_KeptObject.Keep(ref instance, this))
            {
                return;
            }
            musicVolume = PlayerPrefs.GetFloat(KEY_MUSIC, 1f);
            sfxVolume = PlayerPrefs.GetFloat(KEY_SFX, 1f);
            languageCode = PlayerPrefs.GetInt(KEY_LANGUAGE, 0);
            ApplyLanguage(languageCode);
        }

        /// <summary>
        /// Hands the data manager to the host, which answers with OnInitialize and a ticket. Returns
        /// false when the scene has no host object.
        /// </summary>
        public bool InitGame(Baccarat_DataManager dataManager)
        {
            this.dataManager = dataManager;
            GameObject go = GameObject.FindWithTag("GameMetadata");
            if (go == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return false;
            }
            gameHelper = go.GetComponent<IGameHelper>();
            if (gameHelper == null)
            {
                Debug.LogError("GameMetadata object has no IGameHelper");
                return false;
            }
            loadFromOnes = true;
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
            return true;
        }

        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            ApplyLanguage(languageCode);
            Debug.Log("Baccarat init: " + code);
            if (dataManager != null)
            {
                dataManager.InitGame(url, port, ticket);
            }
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("Baccarat new ticket: " + code);
            if (dataManager != null)
            {
                dataManager.ReconnectToGame(url, port, ticket);
            }
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("Baccarat GameImpl error " + code + ": " + message);
        }

        public void OnCleanup()
        {
            if (dataManager != null)
            {
                dataManager.ForceDisconnect();
            }
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            Baccarat_KeptObject.Release(ref instance, this);
        }

        /// <summary>
        /// Asks the host for a new ticket (after a dropped connection).
        /// </summary>
        public void RequestNewToken()
        {
            if (gameHelper != null)
            {
                gameHelper.RequestGameTicket();
            }
        }

        public void BackToOneS()
        {
            if (gameHelper == null)
            {
                GameObject go = GameObject.FindWithTag("GameMetadata");
                if (go != null)
                {
                    gameHelper = go.GetComponent<IGameHelper>();
                }
            }
            if (gameHelper != null)
            {
                gameHelper.BackToLobby();
            }
            // Leaving baccarat ends its session and its kept objects.
            if (dataManager != null)
            {
                dataManager.ForceDisconnect();
            }
            Destroy(gameObject);
        }

        public void SetMusicVolume(float value)
        {
            musicVolume = value;
            SaveVolume(KEY_MUSIC, value);
        }

        public void SetSfxVolume(float value)
        {
            sfxVolume = value;
            SaveVolume(KEY_SFX, value);
        }

        /// <summary>
        /// To the host when the game was started from it, else to PlayerPrefs under key.
        /// </summary>
        private void SaveVolume(string key, float value)
        {
            if (!loadFromOnes)
            {
                PlayerPrefs.SetFloat(key, value);
                PlayerPrefs.Save();
            }
            else if (key == KEY_MUSIC)
            {
                gameHelper.SetMusicVolume(value);
            }
            else
            {
                gameHelper.SetSfxVolume(value);
            }
        }

        public void SetLanguage(int value)
        {
            languageCode = value;
            ApplyLanguage(value);
            if (loadFromOnes)
            {
                gameHelper.ChangeLanguage(value);
            }
            else
            {
                PlayerPrefs.SetInt(KEY_LANGUAGE, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Switches between full screen and window.
        /// </summary>
        public void SetFullScreen()
        {
            SetFullScreen(!(loadFromOnes ? gameHelper.GetFullScreen() : Screen.fullScreen));
        }

        public void SetFullScreen(bool isFull)
        {
            if (loadFromOnes)
            {
                gameHelper.SetFullScreen(isFull);
            }
            else
            {
                Screen.fullScreen = isFull;
            }
        }

        private static void ApplyLanguage(int code)
        {
            WelleNia.Localization.Localization.language = code == 1 ? "Cn" : "En";
        }
    }
}
