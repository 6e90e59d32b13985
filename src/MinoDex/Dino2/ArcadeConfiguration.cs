namespace MinoDex.Dino2 {
    using UnityEngine;

    /// <summary>
    /// Constant strings for the version-check address and scene names.
    /// </summary>
    public class ArcadeConfiguration {
        /// <summary>
        /// Server Configuration of UAT Version Check URL
        /// </summary>
        public const string UAT_VERSION_URL = "http://203.0.113.20:8080/func/jsx/check_mobile_version";
        /// <summary>
        /// Scene Lobby
        /// </summary>
        public const string SCENE_LOBBY = "FishLobby";
        /// <summary>
        /// Scene Login
        /// </summary>
        public const string SCENE_LOGIN = "FishLogin";

    }

}
