/*
 * Sends the lobby's HTTP calls through BestHTTP one at a time from a queue, builds each endpoint
 * URL from ServiceData and Configuration, and hands each response to the caller's
 * IServiceDataResolver. The public DoConnection methods build a RequestData and queue it.
 * OnStartProcessRequestQueue sends the head of the queue or replays a cached response. The
 * BestHTTP callback either retries or passes the result to OnRequestFinished(RequestData), and
 * OnNotifyNextRequest removes the head and starts the next request. Thumbnail requests join only
 * when the main queue is empty. A successful text response is stored by service key and replayed
 * until a caller forces a reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using BestHTTP;
using UnityEngine.SceneManagement;
using BriveMex.Network;

namespace BriveMex.Network
{
public partial class LobbyServiceManager : Singleton<LobbyServiceManager>
{
    [System.Serializable]
    public partial class ServiceData
    {
        /// <summary>
        /// Base for thumbnails; GetUrl adds "/thumbnails/" to it.
        /// </summary>
        public string downloadUrl;
        public string downloadAppUrl;
        public string appUrl;
        public string roomUrl;
        public string giftUrl;
        public string loadingUrl;
        public string assetAPI;
        public string lobbyServiceUrl;
        public string tournamentServiceUrl;
        public string iosPlistAPI;
        public string registerUrl;
        public string walletUrl;
        public string fbUrl;
        public string statementUrl;
        public string miniGameHubUrl;
        public string miniGameHubName;
        public string liveSupportUrl;
        public string liveShowUrl;
        public string tourReplayUrl;
        public string freeGiftUrl;
        /// <summary>
        /// Maps each API to the path suffix that GetUrl appends to lobbyServiceUrl or statementUrl.
        /// GetUrl uses the indexer, so a used API with no entry throws KeyNotFoundException.
        /// </summary>
        public Dictionary<LobbyServiceAPI, string> lobbyServiceApiDict = new Dictionary<LobbyServiceAPI, string>();
    }

    /// <summary>
    /// One queued call: the BestHTTP request plus how to decode and route its response. After a
    /// success the same instance is kept in serviceRequestDataDict and queued again for cached
    /// replays, so its request still holds the earlier response.
    /// </summary>
    [System.Serializable]
    public class RequestData
    {
        public LobbyServiceAPI serviceApiType;
        /// <summary>
        /// The cache key. It equals the service type name except for custom calls, which all share
        /// one type and tag, so the caller's key is what tells them apart.
        /// </summary>
        public string serviceApiKey;
        public string requestMsg = string.Empty;
        public HTTPRequest request;
        public IServiceDataResolver resolver;
        public ResponseDataType responseDataType;
        /// <summary>
        /// Both flags default to true. Thumbnail requests turn them off, so their failures are
        /// neither logged nor shown as connection errors.
        /// </summary>
        public bool hasEnableLogging = true;
        public bool hasConnectionErrorHandling = true;
    }

    public ServiceData serviceData = new ServiceData();

    /// <summary>
    /// Holds requests whose text response succeeded. An entry makes later calls with the same key,
    /// when they do not force a reset, replay the stored response without a network call.
    /// </summary>
    private Dictionary<string, RequestData> serviceRequestDataDict = new Dictionary<string, RequestData>();
    /// <summary>
    /// Index 0 is the request in flight or waiting for a retry; only that one is ever sent.
    /// </summary>
    private List<RequestData> serviceQueue = new List<RequestData>();
    /// <summary>
    /// Thumbnail requests wait here until serviceQueue empties, then move over one at a time.
    /// </summary>
    private List<RequestData> imageServiceQueue = new List<RequestData>();
    /// <summary>
    /// True while a processing chain is running, so that a new request added meanwhile does not
    /// start a second chain.
    /// </summary>
    private bool isProcessingQueue = false;
    private float timeStamp;
    private float connectionTimeout = 30f;
    private float timeout = 30f;
    private float retryDelay = 3f;
    /// <summary>
    /// Counts failures of the current request; -1 means none has been counted yet.
    /// </summary>
    private int currentAttempt = -1;
    private int maxAttempt = 3;

    protected override void Awake()
    {
        base.Awake();

        // Makes BestHTTP open at most two connections to any one server.
        HTTPManager.MaxConnectionPerServer = 2;
    }
    
    //  09/12/17 updated for unified response handling
    public void DoConnection(LobbyServiceAPI _serviceType, HTTPMethods _method, IServiceDataResolver _resolver, bool _forceReset, object _postParams)
    {
        // The key is the service type name, so repeated calls to the same API share one cache
        // entry.
        LobbyServiceAPI serviceType = _serviceType;
        string url = AppendHttpProtocol(GetUrl(serviceType));
        DoConnection(url, serviceType, serviceType.ToString(), string.Empty, _method, _resolver, _forceReset, _postParams);
    }

    /// <summary>
    /// Builds a GET whose response is decoded as a Texture2D, with logging and error handling off.
    /// It is never cached, because the cache keeps only text responses.
    /// </summary>
    public void DoConnectionGrabThumbnail(Uri _uri, IServiceDataResolver _resolver)
    {
        LobbyServiceAPI serviceType = LobbyServiceAPI.grabThumbnail;

        HTTPRequest request;

        request = new HTTPRequest(_uri, HTTPMethods.Get);
        request.Tag = serviceType.ToString();
        request.Priority = 2;

        RequestData reqData = new LobbyServiceManager.RequestData();
        reqData.serviceApiType = serviceType;
        reqData.serviceApiKey = serviceType.ToString();
        reqData.request = request;
        reqData.resolver = _resolver;
        reqData.responseDataType = ResponseDataType.image;
        reqData.hasEnableLogging = false;
        reqData.hasConnectionErrorHandling = false;

        reqData.request.Callback = OnRequestFinished;

        // When the main queue is empty the thumbnail runs directly; otherwise it waits so that API
        // calls already queued go first.
        if (serviceQueue.Count == 0) serviceQueue.Add(reqData);
        else imageServiceQueue.Add(reqData);

        // A chain that is already running reaches this request later through OnNotifyNextRequest.
        if (!isProcessingQueue)
        {
            if (serviceQueue.Count > 0 || imageServiceQueue.Count > 0)
            {
                isProcessingQueue = true;
                OnStartProcessRequestQueue();
            }
        }
    }

    public void DoConnectionGrabThumbnail(string _url, IServiceDataResolver _resolver)
    {
        LobbyServiceAPI serviceType = LobbyServiceAPI.grabThumbnail;
        string url = _url;
        bool isFile = true;

        //if not starting with 'file', client should append download server prefix...
        if (!url.StartsWith("file", StringComparison.Ordinal)) 
        {
            isFile = false;
            url = AppendHttpProtocol(GetUrl(serviceType) + url);
        }

        DoConnectionGrabThumbnail(new Uri(url), _resolver);
    }

    public void DoConnectionFakeOpLogin(string _gameServiceUrl, IServiceDataResolver _resolver, object _postParams)
    {
        LobbyServiceAPI serviceType = LobbyServiceAPI.fakeOpLogin;
        // GetUrl returns the bare segment "OpLogin" for this type, so any separator must come from
        // _gameServiceUrl.
        string url = AppendHttpProtocol(_gameServiceUrl + GetUrl(serviceType));
        
        DoConnection(url, serviceType, serviceType.ToString(), string.Empty, HTTPMethods.Post, _resolver, true, _postParams);
    }

    public void DoConnectionLanguageData(string[] _localeString, IServiceDataResolver _resolver)
    {
        // Example: {"en","zh"} gives "/locale?localeIds=en&localeIds=zh"; an empty array leaves
        // "/locale?".
        string langQuery = "/locale?";

        for (int i = 0; i < _localeString.Length; i++)
        {
            langQuery += (i > 0 ? "&localeIds=" : "localeIds=") + _localeString[i];
        }

        LobbyServiceAPI serviceType = LobbyServiceAPI.language;
        string url = AppendHttpProtocol(GetUrl(serviceType) + langQuery);
        DoConnection(url, serviceType, serviceType.ToString(), string.Empty, HTTPMethods.Get, _resolver, true, null);
    }

    public void DoConnectionLiveCasinoForwardLogin(string _localeString, string _provideCode, IServiceDataResolver _resolver)
    {
        LobbyServiceAPI serviceType = LobbyServiceAPI.jCasinoForward;
        // The token, locale and provider code go into the query string; the POST parameters are
        // null because this is a GET.
        string query = string.Format("?t={0}&lang={1}&prov={2}", ValbeTiaGameManager.Instance.lobbyServiceToken, _localeString, _provideCode);
        string url = AppendHttpProtocol(GetUrl(serviceType) + query);
        DoConnection(url, serviceType, serviceType.ToString(), string.Empty, HTTPMethods.Get, _resolver, true, null);
    }

    public abstract class CustomConnectionService
    {
        public abstract string GetUrl();
    }

    /// <summary>
    /// Sent to the resolver in place of the raw response for custom calls, so it can tell which
    /// custom service answered.
    /// </summary>
    public class CustomConnServiceData
    {
        public string key = string.Empty;
        public object data;
    }

    public void DoConnectionCustomServiceType(CustomConnectionService _service, string _serviceKey, string _requestMsg, HTTPMethods _method, IServiceDataResolver _resolver, bool _forceReset, object _postParams)
    {
        LobbyServiceAPI serviceType = LobbyServiceAPI.custom;
        string url = _service.GetUrl();
        DoConnection(url, serviceType, _serviceKey, _requestMsg, _method, _resolver, _forceReset, _postParams);
    }

    public string GetUrlWithServiceType(LobbyServiceAPI _serviceApi)
    {
        return GetUrl(_serviceApi);
    }

    private void DoConnection(string _url, LobbyServiceAPI _serviceType, string _serviceKey, string _requestMsg, HTTPMethods _method, IServiceDataResolver _resolver, bool _forceReset, object _postParams)
    {
        LobbyServiceAPI serviceType = _serviceType;
        string url = _url;
        bool isContainedRequest = serviceRequestDataDict.ContainsKey(_serviceKey);

        // A forced reset drops the cached entry, so a fresh request is built; its success then
        // stores a new cache entry.
        if (isContainedRequest && _forceReset)
        {
            isContainedRequest = false;
            
            serviceRequestDataDict.Remove(_serviceKey);
        }
        // Cached path: the stored RequestData is queued again with the new resolver and message,
        // and OnStartProcessRequestQueue replays its old response.
        if (isContainedRequest)
        {
            var reqData = serviceRequestDataDict[_serviceKey];

            reqData.requestMsg = _requestMsg;
            reqData.resolver = _resolver;
            serviceQueue.Add(reqData);
        }
        else
        {
            HTTPRequest request;
            request = new HTTPRequest(new Uri(url), _method, OnRequestFinished);
            // The tag, which is the service type name, is how the BestHTTP callback finds this
            // entry in the queue.
            request.Tag = serviceType.ToString();
            request.Timeout = System.TimeSpan.FromSeconds(timeout);
            request.ConnectTimeout = System.TimeSpan.FromSeconds(connectionTimeout);
            request.Priority = 1;

            // Only POST requests carry a body. JsonUtility serialises the public fields of
            // _postParams into UTF-8 JSON; for other methods _postParams is ignored.
            if (request.MethodType == HTTPMethods.Post)
            {
                request.SetHeader("Content-Type", "application/json; charset=UTF-8");
                request.RawData = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(_postParams));
            }

            RequestData reqData = new LobbyServiceManager.RequestData();
            reqData.serviceApiType = serviceType;
            reqData.serviceApiKey = _serviceKey;
            reqData.requestMsg = _requestMsg;
            reqData.request = request;
            reqData.resolver = _resolver;

            serviceQueue.Add(reqData);
        }

        //in case there is no request in the queue,
        //start processing immediately
        if (!isProcessingQueue && serviceQueue.Count > 0)
        {
            isProcessingQueue = true;
            OnStartProcessRequestQueue();
        }
    }

    /// <summary>
    /// Decodes the response by responseDataType: text, BestHTTP's texture decoding for images, or
    /// raw bytes. It then calls the resolver. Unlike OnRequestFinished it does not log, cache or
    /// touch the queue. A resolver exception still raises a connection error that sends the app
    /// back to its start.
    /// </summary>
    void OnRequestFinishedFromLocal(RequestData _requestData)
    {
        bool result = true;
        RequestData reqData = _requestData;
        object resultObj = null;
            switch (reqData.responseDataType)
            {
                case ResponseDataType.text:
                    resultObj = reqData.request.Response.DataAsText;
                    break;
                case ResponseDataType.image:
                    resultObj = reqData.request.Response.DataAsTexture2D;
                    break;
                default:
                    resultObj = reqData.request.Response.Data;
                    break;
            }
            if (reqData.resolver != null)
            {
                if (reqData.serviceApiType == LobbyServiceAPI.custom) resultObj = new CustomConnServiceData() { key = reqData.serviceApiKey, data = resultObj };

                try
                {
                    reqData.resolver.OnDataReceived(reqData.serviceApiType, resultObj, out result);
                }
                catch (Exception e)
                {
                    result = false;
                    Debug.LogErrorFormat("Lobby Service Manager Exception : {0} {1}", e.Message, e.StackTrace);
                    NotifyConnectionError(-1, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart);
                }
            }
    }

    //  09/12/17  Updated for unified response handling
    private void OnRequestFinished(RequestData _requestData)
    {
        // Reached from the BestHTTP callback on success, from a cached replay, and after the last
        // failed attempt of a request whose error handling is off.
        bool result = true;
        RequestData reqData = _requestData;

        //if response is null, do nothing and move on to next queue
        if (reqData.request.Response == null)
        {
            Debug.LogError("Received NULL response from request " + reqData.serviceApiKey);
            OnNotifyNextRequest();
            return;
        }

        // Elapsed time comes from timeStamp: a request started at 10.00 s and logged at 10.25 s
        // shows 250ms. A cached replay resets timeStamp just before, so it shows about 0.
        if (reqData.hasEnableLogging)
        {
            string responseString = string.Format("<color=#008B8B><b>[{0}]</b> [{1}] [{2}ms] \n[Response]</color> {3}", reqData.request.Tag, CurrentTime(), (int)((Time.realtimeSinceStartup - timeStamp) * 1000), reqData.request.Response.DataAsText);
            Debug.Log(responseString);
        }
        

        // Every type other than text is decoded as an image through CustomDataAsTexture2D.
        object resultObj = reqData.responseDataType == ResponseDataType.text ? reqData.request.Response.DataAsText : CustomDataAsTexture2D(reqData.request.Response.Data);
        //ofcourse, we handle server maintenance, version mismatch etc at lobby level. Each object will process the result from here...
        if (reqData.resolver != null)
        {
            if (reqData.serviceApiType == LobbyServiceAPI.custom) resultObj = new CustomConnServiceData() { key = reqData.serviceApiKey, data = resultObj };

            try
            {
                reqData.resolver.OnDataReceived(reqData.serviceApiType, resultObj, out result);
            }
            catch (Exception e)
            {
                // In scene build index 3, exceptions from the custom, promotion and survey calls
                // are only logged and mark the call failed. In any other scene, any exception
                // fails the call and raises a connection error that goes back to the app start.
                if (SceneManager.GetActiveScene().buildIndex == 3 /*when in lobby*/)
                {
                    if (reqData.serviceApiType == LobbyServiceAPI.custom)
                    {
                        Debug.LogErrorFormat("Lobby Service Manager Custom API Exception : {0} {1}", e.Message, e.StackTrace);
                        result = false;
                    }
                    else if (reqData.serviceApiType == LobbyServiceAPI.promotion)
                    {
                        Debug.LogErrorFormat("Lobby Service Manager Custom API Exception : {0} {1}", e.Message, e.StackTrace);
                        result = false;
                    }
                    else if(reqData.serviceApiType == LobbyServiceAPI.survey)
                    {
                        Debug.LogErrorFormat("Lobby Service Manager Custom API Exception : {0} {1}", e.Message, e.StackTrace);
                        result = false;
                    }
                }
                else
                {
                    result = false;
                    Debug.LogErrorFormat("Lobby Service Manager Exception : {0} {1}", e.Message, e.StackTrace);
                    NotifyConnectionError(-1, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart);
                }
            }
        }

        // On success the result is cached if eligible and the queue moves on. On failure the main
        // queue is cleared and processing stops, so the callers still queued get no response.
        if (result)
        {
            // Only text responses are cached, never language or custom ones, and only the first
            // time for each key; a cached replay finds its key already present.
            if (!serviceRequestDataDict.ContainsKey(reqData.serviceApiKey) &&
                reqData.responseDataType == ResponseDataType.text &&
                reqData.serviceApiType != LobbyServiceAPI.language &&
                reqData.serviceApiType != LobbyServiceAPI.custom)
                serviceRequestDataDict.Add(reqData.serviceApiKey, reqData);
            
            OnNotifyNextRequest();
        }
        else
        {
            OnCleanupQueue();
        }
    }

    //  09/12/17   Updated for unified response handling
    private void OnRequestFinished(HTTPRequest _request, HTTPResponse _response)
    {
        RequestData reqData = serviceQueue.First(x => x.request.Tag == _request.Tag);

        if (reqData != null)
        {
            reqData.request = _request;

            switch (reqData.request.State)
            {
                case HTTPRequestStates.Finished:
                    OnRequestFinished(reqData);
                    break;
                case HTTPRequestStates.Error:
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                    // Worked case: the first failure sets 1 and retries after 3 s, the second sets
                    // 2 and retries, the third sets 3, which equals maxAttempt, so the request
                    // gives up. It is sent three times in all.
                    if (
                        currentAttempt < 0
                    ) currentAttempt = 1;
                    else currentAttempt += 1;

                    if (reqData.hasEnableLogging)
                    {
                        string responseString = string.Format("Network not reachable, attempted {0}/{1}.", currentAttempt, maxAttempt);
                        Debug.Log(responseString);
                    }

                    if (currentAttempt < maxAttempt)
                    {
                        OnNotifyRetry(retryDelay);
                    }
                    else
                    {
                        Debug.Log("Request Finished with Error! " + (_request.Exception != null ? _request.Exception.Message + "\n" + _request.Exception.StackTrace : "No Exception"));
                        // Reset so the next failing request starts counting at 1 again.
                        currentAttempt = -1;

                        // With error handling on, NotifyConnectionError clears the queue and has
                        // the game manager report the error and return to the app start.
                        if (reqData.hasConnectionErrorHandling)
                        {
                            int statusCode = -1;
                            string msg = string.Empty;

                            if (_response != null)
                            {
                                statusCode = _response.StatusCode;
                                msg = _response.Message;
                            }
                            else
                            {
                                statusCode = -1;
                                msg = _request.Exception != null ? _request.Exception.Message + "\n" + _request.Exception.StackTrace : "No Exception";
                            }
                            NotifyConnectionError(-1, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart);
                        }
                        else
                        {
                            // With error handling off, as for thumbnails, the request goes to
                            // OnRequestFinished. When no response arrived, that logs and moves to
                            // the next request. Thumbnails still waiting in imageServiceQueue are
                            // then discarded.
                            OnRequestFinished(reqData);

                            if (imageServiceQueue.Count > 0)
                            {
                                imageServiceQueue.Clear();
                            }
                        }
                    }
                    break;
                // An aborted request is dropped and the queue moves on to the next request.
                case HTTPRequestStates.Aborted:
                    Debug.LogWarning("Request aborted");
                    OnNotifyNextRequest();
                    break;
            }
        }
    }

    private string AppendHttpProtocol(string url)
    {
        if (!url.StartsWith("http", StringComparison.Ordinal))
        {
            url = "http://" + url;
            Debug.Log("<color=lime>HTTP protocol appended</color>");
        }
        return url;
    }

    /// <summary>
    /// Builds a base URL plus optional parameters for each service type. For example, logout gives
    /// lobbyServiceUrl + its dictionary path + "?t=" + the lobby token.
    /// </summary>
    private string GetUrl(LobbyServiceAPI _serviceType)
    {
        string urlAPI = string.Empty;
        string paramString = string.Empty;

        switch (_serviceType)
        {
            case LobbyServiceAPI.version:
                urlAPI = Configuration.GetServerUrl(Configuration.CurrentEnvironment) + "/mobileservice/app/version";
                paramString = string.Format("?client={0}&build={1}&appKey={2}&lobby=y", (int)Configuration.ClientPlatform, 1004, Configuration.CurrentAppKeyString);
                break;
            case LobbyServiceAPI.status:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.status];
                paramString = string.Format("?client={0}&appkey={1}", (int)Configuration.ClientPlatform, Configuration.CurrentAppKeyString);
                break;
            case LobbyServiceAPI.login:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.login];
                break;
            case LobbyServiceAPI.logout:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.logout];
                paramString = string.Format("?t={0}", ValbeTiaGameManager.Instance.lobbyServiceToken);
                break;
            case LobbyServiceAPI.playerinfo:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.playerinfo];
                paramString = string.Format("?t={0}&op={1}", ValbeTiaGameManager.Instance.lobbyServiceToken, ValbeTiaGameManager.Instance.loginData.operatorId);
                break;
            case LobbyServiceAPI.statement:
                // The statement call uses statementUrl as its base only for app key _vlive22, and
                // lobbyServiceUrl for every other app key.
                string server = Configuration.CurrentAppKey == AppKey._vlive22 ? serviceData.statementUrl : serviceData.lobbyServiceUrl;

                urlAPI = server + serviceData.lobbyServiceApiDict[LobbyServiceAPI.statement];
                paramString = string.Format("?t={0}&op={1}", ValbeTiaGameManager.Instance.lobbyServiceToken, ValbeTiaGameManager.Instance.loginData.operatorId);
                break;
            case LobbyServiceAPI.jackpot:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.jackpot];
                paramString = string.Format("?t={0}", ValbeTiaGameManager.Instance.lobbyServiceToken);
                break;
            // Both service types use the gamelogin path.
            case LobbyServiceAPI.gamelogin:
            case LobbyServiceAPI.miniGameLogin:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.gamelogin];
                break;
            case LobbyServiceAPI.gamelist:
                urlAPI = Configuration.GetServerUrl(Configuration.Environment.UNASSIGNED) + serviceData.assetAPI;
                // The path segments are appended straight after assetAPI with no separator between
                // them.
                paramString = string.Format("{0}/{1}/{2}/{3}/{4}", Configuration.CurrentAppKeyString, (int)Configuration.ClientPlatform, 1004, ValbeTiaGameManager.Instance.loginData.operatorId, ValbeTiaGameManager.Instance.loginData.playerId);
                break;

            case LobbyServiceAPI.gamemode:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.gamemode];
                paramString = string.Format("?client={0}&op={1}&t={2}", (int)Configuration.ClientPlatform, ValbeTiaGameManager.Instance.loginData.operatorId, ValbeTiaGameManager.Instance.lobbyServiceToken);
                break;
            case LobbyServiceAPI.jCasinoForward:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.jCasinoForward];
                break;
            case LobbyServiceAPI.cashOut:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.cashOut];
                break;
            case LobbyServiceAPI.uploadProfileImg:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.uploadProfileImg];
                break;
            case LobbyServiceAPI.updatePlayerProfile:
                urlAPI = serviceData.lobbyServiceUrl + serviceData.lobbyServiceApiDict[LobbyServiceAPI.updatePlayerProfile];
                break;

            case LobbyServiceAPI.favourite:
                urlAPI = serviceData.lobbyServiceUrl + "/UpdatePlayerFavourites";
                break;

            case LobbyServiceAPI.grabThumbnail:
                // Ends with "/" so that DoConnectionGrabThumbnail can append a relative file path.
                urlAPI = serviceData.downloadUrl + "/" + "thumbnails" + "/";
                break;

            case LobbyServiceAPI.fakeOpLogin:
                urlAPI = "OpLogin";
                break;

            case LobbyServiceAPI.announcement:
                urlAPI = Configuration.GetServerUrl(Configuration.Environment.UNASSIGNED) + "/mobileservice/announcement/" + Configuration.CurrentAppKeyString;
                break;

            case LobbyServiceAPI.promotion:
                urlAPI = Configuration.GetServerUrl(Configuration.Environment.UNASSIGNED) + "/mobileservice/promotion/" + Configuration.CurrentAppKeyString;
                break;

            case LobbyServiceAPI.survey:
                urlAPI = Configuration.GetServerUrl(Configuration.Environment.UNASSIGNED) + "/mobileservice/survey/" + Configuration.CurrentAppKeyString;
                break;

            case LobbyServiceAPI.contactUs:
                urlAPI = Configuration.GetServerUrl(Configuration.Environment.UNASSIGNED) + "/mobileservice/contactus/" + Configuration.CurrentAppKeyString;
                break;

            case LobbyServiceAPI.bonusStartQuest:
                urlAPI = serviceData.lobbyServiceUrl + "/startbonus";
                break;

            case LobbyServiceAPI.bonusCompleteQuest:
                urlAPI = serviceData.lobbyServiceUrl + "/claimbonus";
                break;

            case LobbyServiceAPI.specialEvent:
                urlAPI = Configuration.GetServerUrl(Configuration.Environment.UNASSIGNED) + "/mobileservice/specialevent/" + Configuration.CurrentAppKeyString + "/" + (int)Configuration.ClientPlatform;
                break;

            case LobbyServiceAPI.language:
                urlAPI = Configuration.GetServerUrl(Configuration.Environment.UNASSIGNED) + "/mobileservice" + "/language";
                break;
            // An unlisted service type gives an empty string.
            default:
                break;
        }

        urlAPI += paramString;

        return urlAPI;
    }

    //  09/07/17   Updated with QC Debug Log Upgrade
    private void OnStartProcessRequestQueue()
    {
        RequestData reqData = serviceQueue[0];
        bool isCached = serviceRequestDataDict.ContainsKey(reqData.serviceApiKey) && serviceRequestDataDict[reqData.serviceApiKey] == reqData;

        if (reqData.hasEnableLogging)
        {
            string logString = string.Empty;
            logString = string.Format("<color=#007AA5><b>[{0}] [{1}] [{2}] {3} {4} \n[Message]</b> : </color>{5}", reqData.request.Tag, CurrentTime(), isCached ? "CACHED" : reqData.request.MethodType.ToString(), reqData.request.Uri.AbsoluteUri, reqData.request.RawData == null ? string.Empty : string.Format("[{0} bytes]", reqData.request.RawData.Length), reqData.requestMsg);
            Debug.Log(logString);
        }
        
        timeStamp = Time.realtimeSinceStartup;

        // A replay runs synchronously and reuses the stored response. Through OnNotifyNextRequest,
        // a run of cached requests is handled within one call chain.
        if (isCached)
        {
            OnRequestFinished(reqData);
        }
        else
        {
            // The response arrives later through the OnRequestFinished(HTTPRequest, HTTPResponse)
            // callback.
            reqData.request.Send();
        }
    }

    private void OnNotifyRetry(float _delay)
    {
        // Unity's Invoke calls the method by its name as a string, so renaming
        // OnStartProcessRequestQueue would stop retries without any compiler error.
        Invoke("OnStartProcessRequestQueue", _delay);
    }

    //  09/12/17   Updated with QC Debug Log Upgrade
    private void OnNotifyNextRequest()
    {
        serviceQueue.RemoveAt(0);
        if 
        (
            serviceQueue.Count > 0
        )
        {
            OnStartProcessRequestQueue();
        }
        else if (imageServiceQueue.Count > 0)
        {
            serviceQueue.Add(imageServiceQueue[0]);
            imageServiceQueue.RemoveAt(0);

            OnStartProcessRequestQueue();
        }
        else
        {
            OnCleanupQueue();
        } 
    }

    private void NotifyConnectionError
    (
        int _code, 
        string _message,
        ValbeTiaGameManager.ErrorAction _action = ValbeTiaGameManager.ErrorAction.DoNothing, 
        Action _dismissAction = null
    )
    {
        // The local queue is cleared before the game manager is told, so no further queued request
        // runs.
        OnCleanupQueue();
        Singleton<ValbeTiaGameManager>.Instance.NotifyConnectionError(_code, _message, _action, _dismissAction);
    }

    /// <summary>
    /// Clears only the main queue; thumbnails still waiting and the cache remain. The next
    /// DoConnection call starts processing again.
    /// </summary>
    private void OnCleanupQueue()
    {
        isProcessingQueue = false;
        if (
            serviceQueue.Count > 0
        ) serviceQueue.Clear();
    }

    private Texture2D CustomDataAsTexture2D(byte[] _byteArr)
    {
        // The 4x4 size is only a starting point, because LoadImage resizes the texture to the
        // decoded image. Apply then uploads it with bilinear filtering.
        Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        texture.LoadImage(_byteArr);
        texture.filterMode = FilterMode.Bilinear;
        texture.Apply();
        return texture;
    }

    private string CurrentTime()
    {
        // Seconds since the Unix epoch, counted from local time, shown with at most two decimals:
        // 12.50 becomes "ts:12.5".
        double timestamp = (System.DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
        return "ts:" + timestamp.ToString("#.##");
    }

    /// <summary>
    /// Setting _resolveResult to false makes OnRequestFinished clear the main queue; true lets the
    /// response be cached and the queue continue.
    /// </summary>
    public interface IServiceDataResolver
    {
        void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult);
    }
}
}
