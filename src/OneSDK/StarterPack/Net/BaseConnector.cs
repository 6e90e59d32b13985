// Project class (was missing): one HTTP request to a game or lobby service, run as a coroutine, answering its IRequester.
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace OneSDK.StarterPack.Net
{
    /// <summary>
    /// A subclass gives the URL, the method and the body; Connect sends it and reports the reply
    /// text to the requester with this connector's Id.
    /// </summary>
    public abstract class BaseConnector
    {
        public enum RequestMethod
        {
            GET,
            POST
        }

        /// <summary>
        /// Logs every request and reply when set (DEV and UAT builds).
        /// </summary>
        public static bool AllowConnectionLog;

        /// <summary>
        /// Per connector: a polled request (jackpot status) turns its own log off.
        /// </summary>
        public bool IsLogEnabled { get; set; } = true;

        /// <summary>
        /// Game server base URL shared by the slot connectors (set by OneSlotConnectionManager).
        /// </summary>
        public static string GameServiceUrl;

        /// <summary>
        /// Lobby service base URL shared by the lobby connectors, set once the version reply is in.
        /// </summary>
        protected static string lobbyServiceHost;

        /// <summary>
        /// Seconds before a request is given up.
        /// </summary>
        public int timeout = 30;

        private static int connectorCount;

        protected IRequester requester;

        private readonly string id;

        public string Id { get { return id; } }

        protected string gameServiceHost { get { return GameServiceUrl; } }

        protected BaseConnector(IRequester requester)
        {
            this.requester = requester;
            connectorCount++;
            id = GetType().Name + "#" + connectorCount;
        }

        public abstract string GetUrl();

        /// <summary>
        /// The request body; ignored for GET.
        /// </summary>
        public abstract string InitParameters();

        public abstract RequestMethod GetRequestMethod();

        public void SetRequester(IRequester requester)
        {
            this.requester = requester;
        }

        public static void SetLobbyServiceHost(string host)
        {
            lobbyServiceHost = string.IsNullOrEmpty(host) ? host : AppendHttpProtocol(host);
        }

        /// <summary>
        /// Puts "http://" in front of a URL that has no scheme.
        /// </summary>
        public static string AppendHttpProtocol(string url)
        {
            if (string.IsNullOrEmpty(url) || url.StartsWith("http") || url.StartsWith("file:"))
            {
                return url;
            }

            return "http://" + url;
        }

        /// <summary>
        /// Called with the reply text before the requester hears of it, so a subclass can keep what
        /// it parsed for the requester to read.
        /// </summary>
        protected virtual void ProcessResponse(string response)
        {
        }

        public virtual IEnumerator Connect()
        {
            string url = AppendHttpProtocol(GetUrl());
            RequestMethod method = GetRequestMethod();

            using (UnityWebRequest request = new UnityWebRequest(url, method.ToString()))
            {
                if (method == RequestMethod.POST)
                {
                    string body = InitParameters() ?? string.Empty;
                    request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
                    request.SetRequestHeader("Content-Type", "application/json; charset=UTF-8");

                    if (AllowConnectionLog && IsLogEnabled)
                    {
                        Debug.Log(string.Format("[{0}] POST {1}\n{2}", id, url, body));
                    }
                }
                else if (AllowConnectionLog && IsLogEnabled)
                {
                    Debug.Log(string.Format("[{0}] GET {1}", id, url));
                }

                request.downloadHandler = new DownloadHandlerBuffer();
                request.timeout = timeout;

                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    int code = request.responseCode > 0 ? (int)request.responseCode : -1;

                    if (AllowConnectionLog && IsLogEnabled)
                    {
                        Debug.LogWarning(string.Format("[{0}] failed {1}: {2}", id, code, request.error));
                    }

                    if (requester != null)
                    {
                        requester.OnRequestFailed(code, request.error, id);
                    }
                }
                else
                {
                    string response = request.downloadHandler.text;

                    if (AllowConnectionLog && IsLogEnabled)
                    {
                        Debug.Log(string.Format("[{0}] reply\n{1}", id, response));
                    }

                    bool resolved = true;

                    try
                    {
                        ProcessResponse(response);
                    }
                    catch (System.Exception e)
                    {
                        resolved = false;
                        Debug.LogWarning(string.Format("[{0}] unreadable reply: {1}", id, e.Message));
                    }

                    if (requester != null)
                    {
                        if (resolved)
                        {
                            requester.OnRequestSuccess(response, id);
                        }
                        else
                        {
                            requester.OnRequestFailed(-1, "Invalid response", id);
                        }
                    }
                }
            }
        }
    }
}
