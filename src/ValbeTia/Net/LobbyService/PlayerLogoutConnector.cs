/*
 * Builds a GET request with an empty body to the lobby logout endpoint, passing the shared token
 * in the query.
 */
using OneSDK.StarterPack.Net;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerLogoutConnector : LobbyServiceConnectionManager
    {
        object request;

        public PlayerLogoutConnector() : base()
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.logout] 
                + AppendToken();
        }

        public override string InitParameters()
        {
            return string.Empty;
        }

        string AppendToken()
        {
            // Only the token goes in the query; no operator id is added, unlike the balance, info
            // and statement queries.
            return "?t=" + LobbyServiceToken;
        }

        /// <summary>
        /// Stores the given object in the request field; GetUrl and InitParameters build the
        /// request without reading it.
        /// </summary>
        public void SetParam(object request)
        {
            this.request = request;
        }

        /// <summary>
        /// Holds a token, an operator id and a client type.
        /// </summary>
        public class Request
        {
            public string token;
            public string opId;
            public string clientType;
        }
    }
}
