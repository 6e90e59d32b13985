/*
 * Fetches the player's profile from the lobby service. SetParam stores the request object and
 * InitParameters serialises it as the POST body. Resolve copies the display name, personal message
 * and player id, along with their length limits and edit flags, into an existing PlayerData.
 */
using SimpleJSON;
using UnityEngine;
using ValbeTia;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine;

namespace OneSDK.StarterPack.Net
{
    public class PlayerProfileGetConnector : BaseConnector
    {
        private object request;

        public class Request
        {
            public string token;
            public string opId;
            public string clientType;
        }

        public PlayerProfileGetConnector() : base(null) { }
        
        public override string GetUrl()
        {
            // Built from DataManager's lobby service URL on each call, so it follows any later
            // change to that URL.
            return DataManager.Instance.serviceManager.lobbyServiceUrl + "/GetPlayerProfile";
        }
        
        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }
        
        public override string InitParameters()
        {
            // Serialises whatever SetParam stored, so SetParam must come before Connect; the
            // Request class gives the expected shape.
            return JsonUtility.ToJson(request);
        }

        public void SetParam(object request)
        {
            this.request = request;
        }

        /// <summary>
        /// Fills the given PlayerData in place instead of returning a new object; PlayerData fields
        /// not assigned here keep their values.
        /// </summary>
        public void Resolve(string response, PlayerData playerData)
        {
            JSONNode data = JSON.Parse(response);
            // display name
            playerData.displayName = (string) data["player"]["displayName"]["Value"];
            playerData.displayNameLimit = data["player"]["displayName"]["MaxLength"].AsInt;
            playerData.isDisplayNameEditable = data["player"]["displayName"]["IsEditable"].AsBool;
            // personal message
            playerData.personalMessage = (string) data["player"]["personalMsg"]["Value"];
            playerData.personalMessageLimit = data["player"]["personalMsg"]["MaxLength"].AsInt;
            playerData.isPersonalMessageEditable = data["player"]["personalMsg"]["IsEditable"].AsBool;
            // player id
            playerData.PlayerId = (string) data["player"]["playerId"];
        }
        
    }
}
