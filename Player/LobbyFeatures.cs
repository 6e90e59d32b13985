// The Player's lobby features: what the lobby scene holds for them (statement, announcements, gifts, profile, settings,
// web pages, PelveRix panels, mini game), added to the lobby scene's canvas.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using static Player.SceneKit;

namespace Player
{
    public static class LobbyFeatures
    {
        /// <summary>Called at the end of the lobby scene's setup with its canvas.</summary>
        public static void Setup(GameObject canvas)
        {
        }

        /// <summary>Starts the mini-game hub stand-in and what else the lobby features talk to (lobby is null when LOBBY_SERVER_URL named another server).</summary>
        public static void StartServers(GameServer.LobbyService lobby)
        {
        }

        public static void StopServers()
        {
        }
    }
}
