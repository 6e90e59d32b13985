/*
 * Sends a POST to the lobby short-login endpoint with a JSON body built from a RequestData object
 * supplied through SetRequest.
 */
using OneSDK.StarterPack.Net;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerSecondaryLoginConnector : LobbyServiceConnectionManager
    {
        RequestData requestData;

        public PlayerSecondaryLoginConnector() : base()
        {         
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.createShortLogin];
        }

        /// <summary>
        /// SetRequest has to run first, because this writes into the stored object; the token and
        /// app key set here overwrite whatever the caller put there, so only username comes from
        /// the caller.
        /// </summary>
        public override string InitParameters()
        {
            requestData.token = LobbyServiceToken;
            requestData.appKey = Configuration.CurrentAppKeyString;
            // JsonUtility writes the public fields, giving a body with username, token and appKey
            // keys.
            return JsonUtility.ToJson(requestData);
        }

        public void SetRequest(RequestData data)
        {
           requestData = data; 
        }

        public class RequestData
        {
            public string username;
            public string token;
            public string appKey;
        }
    }
}
