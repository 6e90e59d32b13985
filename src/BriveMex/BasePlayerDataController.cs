/*
 * Keeps a lobby view's player data current: ResolvePlayerData parses a server response, copies it
 * into the game manager's login data and lobby token, and calls the subclass's Setup to draw it.
 * FixedUpdate then polls on a timer. Each poll goes through OnRefreshPlayerData to the lobby
 * controller, which Initialize must set first. The refresh button is hidden at each poll or
 * response and shown again once half the interval has passed without one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
    public abstract class BasePlayerDataController : MonoBehaviour
    {
        protected AppLobbyController appLobbyController;
        protected Network.ResponsePlayerInfo playerInfo;

        [Header("Info refresh properties")]
        [SerializeField] private Button btnRefresh;
        /// <summary>
        /// Seconds between polls. Half of this value is the delay before the refresh button
        /// reappears, so 30 shows the button after 15 s and sends a new poll after 30 s.
        /// </summary>
        [SerializeField] private float refreshInterval = 30f;

        private float lastRefreshTime;
        private float showRefreshButtonDuration;
        /// <summary>
        /// Polling runs only while this is true; ResolvePlayerData sets it and
        /// StopRefreshPlayerData clears it.
        /// </summary>
        private bool isRefreshing;

        private void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
            lastRefreshTime = Time.realtimeSinceStartup;
            showRefreshButtonDuration = refreshInterval / 2f;
        }

        protected virtual void FixedUpdate() 
        {
            // Real time since startup is used throughout, so the timer keeps running when
            // Time.timeScale is changed.
            if (isRefreshing)
            {
                if (Time.realtimeSinceStartup - lastRefreshTime > showRefreshButtonDuration)
                {
                    EnableRefreshButton(true);
                }
                if (Time.realtimeSinceStartup - lastRefreshTime > refreshInterval)
                {
                    OnRefreshPlayerData();
                }
            }
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
            Cleanup();
        }

        public void Initialize(AppLobbyController _appLobby)
        {
            appLobbyController = _appLobby;
        }

        public void ResolvePlayerData(string _response)
        {
            EnableRefreshButton(false);

            lastRefreshTime = Time.realtimeSinceStartup;
            isRefreshing = true;
            playerInfo = JsonUtility.FromJson<Network.ResponsePlayerInfo>(_response);
            Singleton<ValbeTiaGameManager>.Instance.loginData.CopyFromResponseData(playerInfo);
            Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken = playerInfo.details.token;
            Setup();
        }

        public void StopRefreshPlayerData()
        {
            Debug.Log("Stop refreshing data");
            isRefreshing = false;
        }

        public void StartRefreshPlayerData()
        {
            OnRefreshPlayerData();
        }

        public void Cleanup()
        {
            appLobbyController = null;
        }

        protected virtual void OnRefreshPlayerData()
        {
            EnableRefreshButton(false);

            lastRefreshTime = Time.realtimeSinceStartup;
            appLobbyController.TriggerRefeshPlayerData();
        }

        protected void EnableRefreshButton(bool _value)
        {
            if (btnRefresh != null)
            {
                btnRefresh.gameObject.SetActive(_value);
            }
        }

        protected abstract void Setup();
    }
}
