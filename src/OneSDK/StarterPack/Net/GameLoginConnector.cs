// Project class (was missing): the lobby service game login (POST {serviceUrl}{lobby.gamelogin}) that gives a game ticket and the game's URL.
using BriveMex.Network;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace OneSDK.StarterPack.Net
{
    public class GameLoginConnector : LobbyPostConnector
    {
        /// <summary>
        /// What the last reply said: details{status, token, description} and
        /// gameLogin{gameToken, url, playerId, coinsBalance, balance}.
        /// </summary>
        public class Response : DetailsResponse
        {
            public string gameTicket;
            public string gameUrl;
            public string playerId;
            public double balance;
            public double coinBalance;
        }

        private Response responseData = new Response();
        private string htmlGameUrl;

        public Response ResponseData { get { return responseData; } }

        /// <summary>
        /// The game URL exactly as the server sent it, for HTML5 games whose query string goes on
        /// as it is.
        /// </summary>
        public string HtmlGameUrl { get { return htmlGameUrl; } }

        protected override DataManager.GameServicesManager.LobbyServiceAPI Api
        {
            get { return DataManager.GameServicesManager.LobbyServiceAPI.gamelogin; }
        }

        public void SetGameData(string lobbyToken, string gameId, string operatorId, int clientId)
        {
            RequestGameLogin data = new RequestGameLogin();
            data.token = lobbyToken;
            data.gameId = gameId;
            data.opId = operatorId;
            data.clientType = clientId;
            data.lang = ValbeTia.Utils.LanguageManager.LocaleString;
            data.isNativeClient = true;
            request = data;
        }

        protected override void ProcessResponse(string response)
        {
            Response data = new Response();
            JSONNode gameLogin = ReadDetails(response, data)["gameLogin"];
            data.gameTicket = gameLogin["gameToken"];
            data.playerId = gameLogin["playerId"];
            data.balance = gameLogin["balance"].AsDouble;
            data.coinBalance = gameLogin["coinsBalance"].AsDouble;

            htmlGameUrl = gameLogin["url"];
            // The game server URL may come escaped; it is unescaped only when it holds a '%'.
            data.gameUrl = htmlGameUrl != null && htmlGameUrl.Contains("%") ? WWW.UnEscapeURL(htmlGameUrl) : htmlGameUrl;

            responseData = data;
        }
    }
}
