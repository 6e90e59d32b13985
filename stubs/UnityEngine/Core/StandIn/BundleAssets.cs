// Stand-in for the Unity engine: the player's hook on bundle assets (a bundle holds no art here, so its prefabs are blank).
using System;

namespace UnityEngine.StandIn
{
    public static class BundleAssets
    {
        /// <summary>Told (asset name, asset) each time AssetBundle.LoadAsset hands out an asset, so the player can fill a blank prefab with what it holds.</summary>
        public static Action<string, Object> Loaded;
    }
}
