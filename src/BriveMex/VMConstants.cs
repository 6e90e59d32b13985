/*
 * Collects lobby constants: loading styles, game wallet modes, client platforms, launch kinds,
 * HTML page kinds, an analytics log kind, and a helper contract returning a game's URL and token.
 */
using UnityEngine;

namespace BriveMex
{
    // loading
    public enum LoadingType
    {
        normal,
        withProgressBar,
    }

    public enum GameCenter
    {
        Cash            = 0,                    // game support IWallet
        Seamless        = 1,                    // game support ISeamless
        VietProj        = 2,                    // game from decompiled js game.
    }

    public enum GameClientPlatform
    {
        /// <summary>
        /// None is -1, so default(GameClientPlatform) is 0, which is Web, not None.
        /// </summary>
        None            = -1,
        Web             = 0,
        iOS             = 1,
        Android         = 2,
        Web_iOS         = 3,
        Web_Android     = 4,
        PC              = 5,
        Mac             = 6,
    }

    public interface IGameManagerHelper
    {
        string GetGameUrl();
        string GetGameToken();
    }

    public enum ExecuteType
    {
        /// <summary>
        /// Numbering starts at 1, so a zero ExecuteType names no member.
        /// </summary>
        LoadGameRoom = 1,
        LoadWebsite  = 2,
        LoadEventBg  = 3
    }

    public enum HTMLType
    {
        Unassigned  = 0,
        Game        = 1,
        Register    = 2,
        Wallet      = 3,
        Event       = 4,
        LiveSupport = 5,
        Tournament  = 6,
    }

    public enum FabricAnalyticsLogType
    {
        levelStart
    }
}
