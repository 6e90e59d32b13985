/*
 * Holds shared string constants: the names of the lobby and login scenes and a version URL.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
    public class ArcadeConfiguration
    {
        public const string UAT_VERSION_URL = "http://203.0.113.10:8080/func/jsx/sixflower_check_mobile_version";
        public const string SCENE_LOBBY = "FishLobby";
        public const string SCENE_LOGIN = "FishLogin";
    }
}
