using UnityEngine;

namespace BriveMex.Game
{
    /// <summary>
    /// The game assets detailed status
    /// </summary>
    public enum GameAssetState
    {
        /// <summary>
        /// Playable is 0, so a default state reads as playable.
        /// </summary>
        Playable,
        NeedUpdate,
        NeedDownload,
        Downloading,
        PendingDownload,
        None
    }

    /// <summary>
    /// enum representing the filter provided by V2
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// Each value equals the old service's type number except Hot (old 4) and Slot, Arcade,
        /// Table (old 1 to 3), which were moved.
        /// </summary>
        Unassigned      = 0,
        Hot             = 1,    // matching old dominoService type 4
        Slot            = 2,    // matching old dominoService type 1
        Arcade          = 3,    // matching old dominoService type 2
        Table           = 4,    // matching old dominoService type 3
        LiveCasino      = 5,    // matching old dominoService type 5
        Favourite       = 6,    // matching old dominoService type 6
        RecentPlayed    = 7,    // matching old dominoService type 7
        SpecialEvent    = 8,    // matching old dominoService type 8
        All             = 9,    // matching old dominoService type 9
        Tournament      = 10,   // matching old dominoService type 10
        GiveawayEvent   = 11,   // matching old dominoService type 11
        FunGame         = 12    // matching old dominoService type 12
    }
}
