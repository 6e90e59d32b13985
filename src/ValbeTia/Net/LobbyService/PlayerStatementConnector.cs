/*
 * Describes a GET request with an empty body to the lobby statement endpoint, with the shared
 * token and operator id in the query.
 */
using OneSDK.StarterPack.Net;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
	public class PlayerStatementConnector : LobbyServiceConnectionManager
    {
        public PlayerStatementConnector() : base()
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.statement] + AppendQueries();
        }

        public override string InitParameters()
        {
            return string.Empty;
        }

        string AppendQueries()
        {
            // The token is read when the URL is built, so it matches the latest value stored by
            // any lobby connector.
            string finalUrl = "?t=" + LobbyServiceToken + "&op=" + DataManager.Instance.operatorId;
            return finalUrl;
        }
    }
}
