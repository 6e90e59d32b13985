/*
 * Holds compile-time string constants shared by the game: a version-check endpoint and two scene
 * names.
 */
namespace MinoDex.MicroFish
{
    public class ArcadeConfiguration
    {
        public const string UAT_VERSION_URL = "http://203.0.113.10:8080/func/jsx/check_mobile_version";

        public const string SCENE_LOBBY = "FishLobby";
        public const string SCENE_LOGIN = "FishLogin";
    }
}
