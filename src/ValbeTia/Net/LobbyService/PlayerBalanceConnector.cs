/*
 * Describes a GET request with an empty body to the lobby balance endpoint; the URL ends in a
 * query with the shared lobby token and the operator id.
 */
using UnityEngine;
using SimpleJSON;
using OneSDK.StarterPack.Net;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerBalanceConnector : LobbyServiceConnectionManager
    {
        public PlayerBalanceConnector() : base()
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.balance] + AppendQueries();
        }

        public override string InitParameters()
        {
            return string.Empty;
        }

        string AppendQueries()
        {
            // The token is read when the URL is built, so it is the latest value stored by any
            // lobby connector; the result has the form ?t= token &op= operator id.
            string finalUrl = "?t=" + LobbyServiceToken + "&op=" + DataManager.Instance.operatorId;
            return finalUrl;
        }
    }
}
