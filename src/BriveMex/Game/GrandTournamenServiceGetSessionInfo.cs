/*
 * Builds the session-info request URL from BaseUrl, the CurrentSessionInfoLite path and the lobby
 * service token as the lsToken query value. BaseUrl starts empty and must be set before GetUrl is
 * called.
 */
using UnityEngine;
using BriveMex;
using BriveMex.Network;
using static BriveMex.Network.LobbyServiceManager;

namespace BriveMex.Game
{
    public class GrandTournamenServiceGetSessionInfo : CustomConnectionService
    {
        private string baseUrl = string.Empty;
        public string BaseUrl
        {
            get
            {
                return baseUrl;
            }
            set
            {
                baseUrl = value;
            }
        }

        public override string GetUrl()
        {
            string rule = BaseUrl + "/Game/CurrentSessionInfoLite?" + ("lsToken=" + ValbeTiaGameManager.Instance.lobbyServiceToken);
            return rule;
        }
    }
}
