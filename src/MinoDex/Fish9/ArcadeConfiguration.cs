/*
 * Holds fixed strings shared across the code: a version-check endpoint and the two scene names
 * used for the lobby and the login screen.
 */
namespace MinoDex.Fish9
{
    public class ArcadeConfiguration
    {
        public const string UAT_VERSION_URL = "http://203.0.113.10:8080/func/jsx/check_mobile_version";

        public const string SCENE_LOBBY = "FishLobby";
        public const string SCENE_LOGIN = "FishLogin";
    }
}
