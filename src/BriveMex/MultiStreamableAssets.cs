using System;
using UnityEngine;

namespace BriveMex
{
    /// <summary>
    /// Member names, underscores included, are used as text for thumbnail file names, so renaming
    /// one breaks the match with its file.
    /// </summary>
    public enum AppKey // design to use for creating assets thumbnails. WARN: String convention using In ValbeTia Unity for create .png thumbnails, don't rename
    {
        _melrorel,
        _calmebex,
        _live22a,
        _live22b,
        _live22c,
        _talbevel,
        _belsavio,
        _klive22,
        _vlive22,
        _telderen,
        _live22d,
        _live22e,
        _prilevo,
        _gsoft, _kingslot, _slotsft, _live22,
    }

    /// <summary>
    /// INCREMENT grows a pool by a fixed step; DOUBLE grows it to twice its size.
    /// </summary>
    public enum PoolInflationType
    {
        INCREMENT = 0,
        DOUBLE = 1
    }

    /// <summary>
    /// undefined = 0 is the default before a type is chosen.
    /// </summary>
    public enum RequestAssetType
    {
        undefined = 0,
        texture = 1,   // use for thumbnails, outerGame images
        prefab = 2,   // use for thumbnails, outerGame with tween effect
        scene = 3    // use for ios and android game built in assetBundle
    }

    /// <summary>
    /// Flags; one asset may ask for several kinds, e.g. thumbnailTextureLarge |
    /// thumbnailTextureSmall = 3.
    /// </summary>
    [System.Flags]
    public enum RequestType
    {
        undefined = 0,
        thumbnailTextureLarge = 1 << 0,
        thumbnailTextureSmall = 1 << 1,
        thumbnailAnimatedPrefab = 1 << 2,   // animated
        profileAvatar = 1 << 3,   // profile Avatar
        specialEventImage = 1 << 4,   // special event image
        giftGamePrefab = 1 << 5,   // gift game prefab
        miniGamePrefab = 1 << 6,   // mini game 
        specialEventPrefab = 1 << 7,   // special event prefab
        scene = 1 << 8,   // scene
        loadingAssetPrefab = 1 << 9    // loading asset prefab
    }

    /// <summary>
    /// Starts at 1; 0 is not a valid asset type.
    /// </summary>
    public enum AssetType
    {
        Image = 1,   // use for thumbnails, outerGame images
        AssetBundle = 2,   // use for ios and android game built in assetBundle
        Thumbnails = 3   // thumbnails
    }

    /// <summary>
    /// An asset that can be streamed: GetRequestType may return several combined flags, and
    /// GetRequestAssetDetails is asked once per single type.
    /// </summary>
    public interface IStreamableAsset
    {
        string GetId();
        RequestType GetRequestType();
        RequestDetails GetRequestAssetDetails(RequestType _type);
    }
}
