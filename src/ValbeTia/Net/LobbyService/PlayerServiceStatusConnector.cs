/*
 * Builds a GET request with an empty body to the lobby status endpoint. Unlike the other lobby
 * connectors, its query carries the client platform and app key and no token.
 */
using OneSDK.StarterPack.Net;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerServiceStatusConnector : LobbyServiceConnectionManager
    {
        public PlayerServiceStatusConnector() : base()
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.status] + AppendQueries();
        }

        public override string InitParameters()
        {
            return string.Empty;
        }

        string AppendQueries()
        {
            // The platform enum is cast to int, so the query holds its numeric value rather than
            // its name.
            string queryPrefix = "?client=" + (int)Configuration.ClientPlatform + "&appkey=" + Configuration.CurrentAppKeyString;
            return queryPrefix;
        }
    }
}
