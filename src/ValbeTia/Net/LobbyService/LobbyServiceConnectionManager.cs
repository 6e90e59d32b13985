/*
 * Base for the lobby-service connectors: the protected LobbyServiceToken property reads and writes
 * DataManager.Instance.lobbyToken, so a token stored by one connector is the one every other
 * connector reads. Its constructor passes null to BaseConnector.
 */
using UnityEngine;
using SimpleJSON;
using OneSDK.StarterPack.Net;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public abstract class LobbyServiceConnectionManager : BaseConnector
    {
        static string lobbyServiceToken;

        protected static string LobbyServiceToken
        {
            get
            {
                return DataManager.Instance.lobbyToken;
            }
            set
            {
                DataManager.Instance.lobbyToken = value;
            }
        }

        protected LobbyServiceConnectionManager() : base(null)
        {
        }
    }
}
