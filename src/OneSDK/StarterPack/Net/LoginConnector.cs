// Project class (was missing): the lobby service player login (POST {serviceUrl}{lobby.login}).
using SimpleJSON;
using ValbeTia.SlotMachine;

namespace OneSDK.StarterPack.Net
{
    public class LoginConnector : LobbyPostConnector
    {
        /// <summary>
        /// The lobby login body {playerLoginId, playerPassword, appKey}.
        /// </summary>
        public class PlayerLoginRequest : BriveMex.Network.RequestPlayerLogin
        {
        }

        /// <summary>
        /// What the last reply said: details.status, details.token, details.description and
        /// player.operatorId.
        /// </summary>
        public class Response : DetailsResponse
        {
            public string operatorId;
        }

        private Response responseData = new Response();

        public Response ResponseData { get { return responseData; } }

        protected override DataManager.GameServicesManager.LobbyServiceAPI Api
        {
            get { return DataManager.GameServicesManager.LobbyServiceAPI.login; }
        }

        public void SetParam(PlayerLoginRequest request)
        {
            this.request = request;
        }

        protected override void ProcessResponse(string response)
        {
            Response data = new Response();
            JSONNode node = ReadDetails(response, data);
            data.operatorId = node["player"]["operatorId"];
            responseData = data;
        }
    }
}
