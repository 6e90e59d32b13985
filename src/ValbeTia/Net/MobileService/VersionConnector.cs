// Project class (was missing): the mobile service version request (GET {Server}/mobileservice/app/version), which also hands out the lobby service paths.
using System;
using OneSDK.StarterPack.Net;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.MobileService
{
    public class VersionConnector : BaseConnector
    {
        private Configuration.Environment environment = Configuration.Environment.UNASSIGNED;

        /// <summary>
        /// Asks for the lobby service paths too; the reply then fills
        /// DataManager.Instance.serviceManager before the requester hears of it.
        /// </summary>
        public bool RequestLobbyInfo { get; set; }

        /// <summary>
        /// Where the new build is downloaded, from the last reply read by IsUpdateNeeded.
        /// </summary>
        public string UpdateUrl { get; private set; }

        /// <summary>
        /// The server's latest build number, from the last reply read by IsUpdateNeeded.
        /// </summary>
        public int LatestVersion { get; private set; }

        public VersionConnector() : base(null)
        {
        }

        /// <summary>
        /// UNASSIGNED means the environment the app id gives.
        /// </summary>
        public void SetEnvironment(Configuration.Environment environment)
        {
            this.environment = environment;
        }

        public override string GetUrl()
        {
            return Configuration.GetServerUrl(environment)
                + "/mobileservice/app/version?client=" + (int)Configuration.ClientPlatform
                + "&build=" + Configuration.BUILD_NUMBER
                + "&appKey=" + Configuration.CurrentAppKeyString
                + (RequestLobbyInfo ? "&lobby=y" : string.Empty);
        }

        public override string InitParameters()
        {
            return string.Empty;
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        protected override void ProcessResponse(string response)
        {
            if (!RequestLobbyInfo)
            {
                return;
            }

            JSONNode node = JSON.Parse(response);
            DataManager.GameServicesManager services = DataManager.Instance.serviceManager;

            services.downloadUrl = WWW.UnEscapeURL(node["version"]["downloadUrl"]);
            services.appUrl = WWW.UnEscapeURL(node["version"]["appUrl"]);
            services.roomUrl = WWW.UnEscapeURL(node["version"]["roomUrl"]);
            services.assetAPI = WWW.UnEscapeURL(node["api"]["asset"]);
            services.iosPlistAPI = WWW.UnEscapeURL(node["api"]["iosPlist"]);
            services.lobbyServiceUrl = AppendHttpProtocol(WWW.UnEscapeURL(node["lobby"]["serviceUrl"]));

            // Every lobby path the reply names is kept under its API name.
            services.lobbyServiceApiDict.Clear();

            foreach (DataManager.GameServicesManager.LobbyServiceAPI api in Enum.GetValues(typeof(DataManager.GameServicesManager.LobbyServiceAPI)))
            {
                string path = node["lobby"][api.ToString()];

                if (!string.IsNullOrEmpty(path))
                {
                    services.lobbyServiceApiDict[api] = WWW.UnEscapeURL(path);
                }
            }
        }

        /// <summary>
        /// Reads the update fields of a version reply. An update is needed when the server says so
        /// or has a build newer than this one; otherwise onUpdateNotNeeded runs and false is
        /// returned.
        /// </summary>
        public bool IsUpdateNeeded(string response, Action onUpdateNotNeeded)
        {
            JSONNode node = JSON.Parse(response);
            JSONNode version = node["version"];

            LatestVersion = version["latestBuildNumber"].AsInt;
            UpdateUrl = WWW.UnEscapeURL(version["downloadAppUrl"]) + WWW.UnEscapeURL(Application.platform == RuntimePlatform.IPhonePlayer ? (string)node["api"]["iosPlist"] : (string)version["appUrl"]);

            bool needed = version["needUpdate"].AsBool || LatestVersion > Configuration.BUILD_NUMBER;

            if (!needed && onUpdateNotNeeded != null)
            {
                onUpdateNotNeeded();
            }

            return needed;
        }
    }
}
