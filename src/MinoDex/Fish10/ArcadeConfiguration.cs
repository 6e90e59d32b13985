/*
 * Fixed configuration values: a version-check endpoint and the names of the lobby and login
 * scenes.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class ArcadeConfiguration
    {
        public const string UAT_VERSION_URL = "http://203.0.113.10:8080/func/jsx/sixflower_check_mobile_version";

        public const string SCENE_LOBBY = "FishLobby";
        public const string SCENE_LOGIN = "FishLogin";
    }
}
