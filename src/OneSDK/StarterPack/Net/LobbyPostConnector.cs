// Project class (was missing): a POST to one of the lobby service paths that the version reply handed out, with a JSON body.
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace OneSDK.StarterPack.Net
{
    public abstract class LobbyPostConnector : BaseConnector
    {
        /// <summary>
        /// The details block every lobby reply carries: {status, description, token}.
        /// </summary>
        public class DetailsResponse
        {
            public int status;
            public string message;
            public string token;
        }

        protected object request;

        protected LobbyPostConnector() : base(null)
        {
        }

        /// <summary>
        /// Which lobby path (from DataManager.Instance.serviceManager) the request goes to.
        /// </summary>
        protected abstract DataManager.GameServicesManager.LobbyServiceAPI Api { get; }

        public override string GetUrl()
        {
            return lobbyServiceHost + DataManager.Instance.serviceManager.lobbyServiceApiDict[Api];
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(request);
        }

        /// <summary>
        /// Parses a reply, fills the details fields of data and returns the parsed reply.
        /// </summary>
        protected static JSONNode ReadDetails(string response, DetailsResponse data)
        {
            JSONNode node = JSON.Parse(response);
            data.status = node["details"]["status"].AsInt;
            data.message = node["details"]["description"];
            data.token = node["details"]["token"];
            return node;
        }
    }
}
