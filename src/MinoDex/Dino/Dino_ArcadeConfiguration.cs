/*
 * Holds fixed strings: a version-check endpoint and the lobby and login scene names.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    public class Dino_ArcadeConfiguration
    {
        public const string UAT_VERSION_URL = "http://203.0.113.10:8080/func/jsx/check_mobile_version";
        public const string SCENE_LOBBY = "FishLobby";
        public const string SCENE_LOGIN = "FishLogin";
    }
}
