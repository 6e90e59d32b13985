// Stand-in lobby service: one game the lobby lists (an item of the gamelist's "Assets", or of a "Special" group) and
// what its gamelogin answers (the game server's URL, and the game server told of the new game token).
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class LobbyGame
    {
        public string Id;
        public string Title;
        /// <summary>The gamelist "scene" field: the game scene's name (bundles android_{scene}.unity3d).</summary>
        public string Scene;
        /// <summary>The gamelist "c" field: 0 slot, 1 arcade, 2 table, 3 casino selector, 4 live casino, 5 mini, 7 tour selector, 8 tournament, 9 fun.</summary>
        public int Category;
        public bool IsWeb;
        public string WebHnd = "11";
        public bool IsHot;
        public bool IsNew;
        /// <summary>Null for an "Assets" item; else the "Special" group it belongs to: casino, MiniGame, Tournament or Event.</summary>
        public string Special;
        /// <summary>The prefab its animated tile bundle holds ({downloadUrl}/thumbnails/at_{id}.unity3d), or null for a still tile.</summary>
        public string AnimatedTile;
        /// <summary>Fields of the item beyond the common ones (customData, customValue, mode, prefab...).</summary>
        public JsonObject Extra;
        /// <summary>gameLogin.url: the game's server (or the HTML5 game's page).</summary>
        public string Url;
        /// <summary>Called on each gamelogin with (gameToken, playerId, balance): the game server accepts the ticket.</summary>
        public Action<string, string, double> OnGameLogin;
        /// <summary>The player's balance on the game server (null when unknown); the lobby takes it back on playerinfo.</summary>
        public Func<string, double?> BalanceOf;
    }
}
