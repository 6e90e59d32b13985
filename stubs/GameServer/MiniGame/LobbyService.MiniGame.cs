// Stand-in lobby service: the download server's mini-game bundles (the prefab a "MiniGame" item of the game list names).
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class LobbyService
    {
        /// <summary>
        /// GET /download/rooms/android_{scene}.unity3d of a mini game: {"assets":[its prefab]}, the gamelist item's "prefab".
        /// Other paths are left to the other routes.
        /// </summary>
        bool AnswerMiniGameBundle(string path, ref byte[] body, ref string contentType)
        {
            const string folder = "/download/rooms/android_";
            if (!path.StartsWith(folder, StringComparison.Ordinal) || !path.EndsWith(".unity3d", StringComparison.Ordinal)) return false;
            string scene = path.Substring(folder.Length, path.Length - folder.Length - ".unity3d".Length);
            LobbyGame game = Games.Find(g => g.Special == "MiniGame" && g.Scene == scene && g.Extra != null && g.Extra["prefab"] != null);
            if (game == null) return false;
            contentType = "application/octet-stream";
            body = System.Text.Encoding.UTF8.GetBytes(new JsonObject { ["assets"] = new JsonArray((string)game.Extra["prefab"]) }.ToJsonString());
            return true;
        }
    }
}
