/*
 * Describes a GET request with an empty body to the lobby player-info endpoint, with the shared
 * token and operator id in the query.
 */
using OneSDK.StarterPack.Net;
using SimpleJSON;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerInfoConnector : LobbyServiceConnectionManager
    {
        public PlayerInfoConnector() : base()
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.playerinfo] + AppendQueries();

        }

        public override string InitParameters()
        {
            return string.Empty;
        }

        string AppendQueries()
        {
            // The token is read at URL-building time, so a token refreshed by another connector is
            // picked up here.
            string finalUrl = "?t=" + LobbyServiceToken + "&op=" + DataManager.Instance.operatorId; 
            return finalUrl;
        }
    }
}
