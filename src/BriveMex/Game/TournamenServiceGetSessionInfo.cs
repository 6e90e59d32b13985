/*
 * Builds the request URL for the CurrentSessionInfoLite endpoint under a settable base URL,
 * passing the lobby service token as the lsToken query value.
 */
using BestHTTP;
using UnityEngine;

using BriveMex;
using static BriveMex.Network.LobbyServiceManager;

namespace BriveMex.Game
{
    public class TournamenServiceGetSessionInfo : CustomConnectionService
    {
        private string baseUrl = string.Empty;

        public string BaseUrl
        {
            get { return baseUrl; }
            set { baseUrl = value; }
        }

        public override string GetUrl()
        {
            // The token is read on every call, so a token that changes after this object is built
            // is still picked up.
            string str = string.Concat(
                BaseUrl,
                "/Game/CurrentSessionInfoLite?",
                "lsToken=", ValbeTiaGameManager.Instance.lobbyServiceToken);

            return str;
        }
    }
}
