// The Player's baccarat, MonkeyKing, horse racing and Fenrivia slot scenes, and the start of their server stand-ins: what each scene holds (root objects, components, the inspector values a job needs).
using System;
using UnityEngine;
using UnityEngine.StandIn;
using static Player.SceneKit;

namespace Player
{
    public static class ArcadeScenes
    {
        public static void Register()
        {
        }

        /// <summary>Starts the stand-in servers and adds their games to the lobby's game list (lobby is null when LOBBY_SERVER_URL named another server).</summary>
        public static void StartServers(GameServer.LobbyService lobby)
        {
        }

        public static void StopServers()
        {
        }
    }
}
