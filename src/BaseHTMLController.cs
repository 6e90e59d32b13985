/*
 * Shows an HTML game or page in the mobile web view and returns the player to the lobby or the
 * previous scene. Awake builds the game-login and live-casino-forward connectors with this object
 * as their requester, wires the exit buttons and finds the game helper. Start then either loads
 * the `url` field directly or, when the player came through the lobby, sends one of the two
 * requests. OnRequestSuccess tells the replies apart by connector Id and passes the resulting page
 * address to LoadPage. The exit buttons and page messages with path "button" and action
 * "backlobby" all go through BackToLobby.
 */
using ValbeTia;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.Net;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Net.LobbyService;
using ValbeTia.Lobby;
using OneSDK.StarterPack;
using OneSDK.StarterPack.Net;
using SimpleJSON;

public class BaseHTMLController : MonoBehaviour, OneSDK.StarterPack.Net.IRequester {

    /// <summary>
    /// Default sends a login or casino-forward request first, while Test loads the `url` field as
    /// it stands.
    /// </summary>
    private enum OperationType
    {
        Default,
        Test
    }

    
    GameLoginConnector playerGameLoginConnector;
    PlayerLiveCasinoForwardConnector playerCasinoForwardConnector;
    [SerializeField]
    bool debugScreenInfo = false;
    [SerializeField]
    bool portraitMode = false;


    [Header("Target Web Component")]
    [SerializeField]
    protected GameObject desktopBrowser;
    [SerializeField]
    protected GameObject desktopBrowserControls;
    [SerializeField]
    protected GameObject mobileWebview;

    private OperationType type;
    [Header("Supporting Objects")]
    [SerializeField]
    protected Animator transitionAnimator;
    public const string KEY_ANIM_TRAN_IDLE = "LobbyTransitionIdle";
    public const string KEY_ANIM_TRAN_EXIT = "LobbyTransitionExit";

    [SerializeField]
    protected string url;
    [Header("Log/PopUp")]
    [SerializeField]
    GameObject logObject;
    [SerializeField]
    Text message;
    [Header("Exit Lobby Buttons")]
    [SerializeField]
    Button btnOk;
    [SerializeField]
    Button btnLobby;
    [SerializeField]
    Button btnBackLobbyMobile;
    [Header("Extra Button")]
    [SerializeField]
    GameObject buttonHolder;

    public Text testText;
    public GameObject rotationNotification;
    public float offSetValueForMobileWebView = 0f;
    private bool isShowBtn;

    IGameHelper gameHelper;

    /// <summary>
    /// Static, so its value outlives scene loads. It is read only in InitialStartOperation, so
    /// SetCustomData must run before Start to take effect.
    /// </summary>
    static string customData;

    public static void SetCustomData(string data)
    {
        customData = data;
    }

    private void OnEnable()
    { 
        // All three targets are switched off, then only the mobile web view is switched back on,
        // so the desktop browser and its controls always stay hidden.
        mobileWebview.SetActive(false);
        desktopBrowser.SetActive(false);
        desktopBrowserControls.SetActive(false);
        mobileWebview.SetActive(true);
    }

    private void OnDisable()
    {
        // Clears the listeners that Awake added to these two buttons.
        btnOk.onClick.RemoveAllListeners();
        btnLobby.onClick.RemoveAllListeners();
    }

    private void DisplayOffsetNavigationBarForMobile(bool isEnabled)
    {
        // LoadPage scales this offset by the web view height once a page finishes loading.
        offSetValueForMobileWebView = isEnabled ? 30f : 0f;
        btnBackLobbyMobile.transform.parent.gameObject.SetActive(isEnabled);
        Debug.Log("Showing the Navigation Bar for Mobile:" + isEnabled);
    }

    void Awake()
    {
        // Both connectors report back to this object, so OnRequestSuccess and OnRequestFailed must
        // check the connector Id to know which request answered.
        playerGameLoginConnector = new GameLoginConnector();
        playerGameLoginConnector.SetRequester(this);
        playerCasinoForwardConnector = new PlayerLiveCasinoForwardConnector();
        playerCasinoForwardConnector.SetRequester(this);

        transitionAnimator.Play(KEY_ANIM_TRAN_IDLE);
        logObject.SetActive(false);

        btnOk.onClick.AddListener(BackToLobby);
        btnLobby.onClick.AddListener(BackToLobby);
        btnBackLobbyMobile.onClick.AddListener(BackToLobby);

        // Every lobby return goes through this helper, so the scene needs one for BackToLobby and
        // error reports.
        // In the current app the persistent ValbeTiaGameManager (tagged GameMetadata) is the helper.
        GameObject metadata = GameObject.FindWithTag("GameMetadata");
        gameHelper = metadata != null ? metadata.GetComponent<IGameHelper>() : AGameHelper.FindGameHelper();
        isShowBtn = false;
    }

    // Use this for initialization
    void Start()
    {
        // The mode comes from a DataManager flag, so it must be set before this scene's Start
        // runs.
        type = DataManager.hasGoneThroughGameLobby == true ? OperationType.Default : OperationType.Test;
        DisplayOffsetNavigationBarForMobile(false);

        // In the current app the lobby or login scene has logged in already and hands over the page to open.
        if (BriveMex.Singleton<BriveMex.ValbeTiaGameManager>.IsAlive && !string.IsNullOrEmpty(BriveMex.ValbeTiaGameManager.Instance.LoginHtmlUrl))
        {
            // Replaces the serialized `url` only when the manager is alive and holds a non-empty
            // address. In Test mode this is the page that gets loaded.
            url = BriveMex.ValbeTiaGameManager.Instance.LoginHtmlUrl;
        }

        switch ((int)type)
        {
            case (int)OperationType.Default:
                InitialStartOperation();
                break;
            case (int)OperationType.Test:
                LoadPage(url);
                break;
        }
    }

    public void ShowButton()
    {
        // isShowBtn starts false in Awake, so the first call plays "Show" and each later call
        // alternates.
        isShowBtn = !isShowBtn;

        if (isShowBtn)
        {
            buttonHolder.GetComponent<Animator>().Play("Show");
        }
        else
        {
            buttonHolder.GetComponent<Animator>().Play("Hide");
        }
    }

    #region IRequester implementation
    public void OnRequestFailed(int code, string message, string connectorId)
    {
        ShowError(message);
    }

    public void OnRequestSuccess(string response, string connectorId)
    {
        // A reply from any other connector Id is ignored.
        if (playerGameLoginConnector.Id == connectorId)
        {
            GameLoginConnector.Response resultData = playerGameLoginConnector.ResponseData;
            // A login reply without status 200 goes to the helper's ReportError instead of the
            // local popup.
            if (resultData.status == 200)
            {
                DataManager.Instance.lobbyToken = resultData.token;
                DataManager.Instance.gameTicket = resultData.gameTicket;
                DataManager.Instance.gameServiceURL = resultData.gameUrl;
                DataManager.Instance.playerName = resultData.playerId;
                // The cast to long drops any fractional part of the coin balance.
                DataManager.Instance.totalCoins = (long)resultData.coinBalance;
                DataManager.Instance.currencyBalance = resultData.balance;

                // The platform number and locale are joined with "&", not "?", so they are added
                // after whatever query string HtmlGameUrl already carries.
                LoadPage(playerGameLoginConnector.HtmlGameUrl + "&cid=" + (int)Configuration.ClientPlatform + "&param7=" + LanguageManager.LocaleString);
            }
            else
            {
                gameHelper.ReportError(resultData.status, resultData.message, string.Empty);
            }

        }
        else if(playerCasinoForwardConnector.Id == connectorId)
        {
            var json = JSON.Parse(response);
            // Both keys are read from the "details" object. A status other than 200 is sent on as
            // code -999 so that the description appears in the error popup.
            var status = json["details"]["status"].AsInt;
            if (status != 200)
            {
                OnRequestFailed(-999, json["details"]["description"], connectorId);
                return;
            }
            var url = (string)json["forwardLogin"]["fH5Url"];
            Debug.Log("Launching H5 content using url: " + url);
            LoadPage(url);
        }
    }
    #endregion

    private void InitialStartOperation()
    {
        Debug.LogFormat("We're loading gameId:{0}, with customData:{1}", DataManager.Instance.gameId, customData);
        // The live-casino path needs both a non-empty customData and a gameId that starts with
        // "casino_". For example, customData "3" selects provider 3, and a non-numeric value
        // leaves provider at 0.
        if (!string.IsNullOrEmpty(customData) && DataManager.Instance.gameId.StartsWith("casino_"))
        {
            Debug.Log("Loading Live Casino in App");
            int provider = 0; int.TryParse(customData, out provider);
            playerCasinoForwardConnector.SetProvider(provider);
            StartCoroutine(playerCasinoForwardConnector.Connect());
        }
        else
        {
            // Otherwise the stored lobby token, game id, operator id and platform number are sent
            // as a game login request.
            playerGameLoginConnector.SetGameData(
            DataManager.Instance.lobbyToken, DataManager.Instance.gameId, DataManager.Instance.operatorId, (int)Configuration.ClientPlatform);
            StartCoroutine(playerGameLoginConnector.Connect());
        }
    }

    protected virtual void BackToLobby()
    {
        // Register, wallet and live-support pages go back where they were opened from (login or lobby).
        if (BriveMex.Singleton<BriveMex.ValbeTiaGameManager>.IsAlive)
        {
            BriveMex.HTMLType htmlType = BriveMex.ValbeTiaGameManager.Instance.CurrentHTMLType;
            if (htmlType == BriveMex.HTMLType.Register || htmlType == BriveMex.HTMLType.Wallet || htmlType == BriveMex.HTMLType.LiveSupport)
            {
                BriveMex.ValbeTiaGameManager.Instance.GoToPreviousScene();
                return;
            }
        }
        // Every other HTML type, and the case where no manager is alive, returns through the game
        // helper.
        gameHelper.BackToLobby();
    }

    protected virtual void ShowError(string errorMessage)
    {
        Debug.Log("errorMessage:" + errorMessage);
        // The popup's OK button is wired to BackToLobby, so closing an error always leaves this
        // page.
        logObject.SetActive(true);
        message.text = errorMessage;
    }

    protected virtual void LoadPage(string targetURL = null)
    {
        UniWebView uWebView = mobileWebview.GetComponent<UniWebView>();

        if (uWebView != null)
        {
            if (targetURL == null)
                url = uWebView.Url;

            Debug.Log("Ready to load URL:" + targetURL);
            uWebView.Load(targetURL);
            uWebView.OnMessageReceived += OnReceivedMessage;
            uWebView.OnPageFinished += (UniWebView webView, int status, string errorMessage) =>
            {
                Debug.LogWarning(status.ToString());
                // Only status 200 plays the exit transition and shows the view. With any other
                // status the idle transition stays up and the view stays hidden.
                if (status == 200)
                {
                // For example, a frame height of 1440 and an offset of 30 give 1440 / 720 * 30 =
                // 60, which is only logged.
                float height = uWebView.Frame.height;
                    float targetHeight = 720f;
                    float topRatio = (float)height / targetHeight;
                    topRatio *= offSetValueForMobileWebView;

                    Debug.Log("the top value set to:" + topRatio);

                    Debug.Log("<color=green>Load Completed</color>");
                    transitionAnimator.Play(KEY_ANIM_TRAN_EXIT);

                    uWebView.Show();
                }
            };
            uWebView.OnPageErrorReceived += (UniWebView view, int error, string message) =>
            {
                // Load errors appear in the same popup as request failures, with the error code on
                // the first line and the message on the second.
                ShowError("Error: " + error + "\n" + message);
            };
        }
    }

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage webViewMessage)
    {
        Debug.Log("Received from UniWebView: " + webViewMessage.RawMessage);

        // Only a message with path "button" and action "backlobby" leads anywhere. Every other
        // message is just logged.
        if (webViewMessage.Path.Equals("button") && webViewMessage.Args["action"] == "backlobby")
        {
            BackToLobby();
        }
    }
}
