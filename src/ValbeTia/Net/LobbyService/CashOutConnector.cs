/*
 * POSTs a cash-out request to the lobby service URL, made of the base address plus the cashOut API
 * path. The JSON body is built by JsonUtility from the object passed to SetParam, so SetParam must
 * be called before Connect.
 */
using UnityEngine;
using SimpleJSON;
using ValbeTia.SlotMachine;
using OneSDK.StarterPack.Net;

namespace ValbeTia.Net.LobbyService
{
    public class CashOutConnector : LobbyServiceConnectionManager
    {
        object request = null;

        public override BaseConnector.RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl
                + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.cashOut];
        }

        public override string InitParameters()
        {
            // JsonUtility writes the object's public fields as keys, so a Request becomes token,
            // opId and clientType.
            var json = JsonUtility.ToJson(request);
            return json;
        }

        public void SetParam(object request)
        {
            this.request = request;
        }

        public class Request
        {
            public string token;
            public string opId;
            public string clientType;
        }
    }
}
