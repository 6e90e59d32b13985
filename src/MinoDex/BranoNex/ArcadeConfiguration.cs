/*
 * Shared constants: the version-check endpoint and the scene names used for the lobby and the
 * login screen.
 */
namespace MinoDex.BranoNex
{
    public class ArcadeConfiguration
    {
        public const string UAT_VERSION_URL = "http://203.0.113.20:8080/func/jsx/sixflower_check_mobile_version";

        public const string SCENE_LOBBY = "FishLobby";
        public const string SCENE_LOGIN = "FishLogin";
    }
}
