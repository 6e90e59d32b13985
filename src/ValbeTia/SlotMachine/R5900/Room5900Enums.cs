// Project class (was missing): the symbol ids and modes of room 5900 (namespace R5900), as Room5900SpinManager compares them.
namespace R5900
{
    /// <summary>
    /// Server symbol ids of the room: the feature symbols keep the common ids (wild 1, scatter 2,
    /// bonus 3, jackpot 5); the gems are the pay symbols.
    /// </summary>
    public enum Symbol
    {
        Wild = 1,
        Scatter = 2,
        Bonus = 3,
        Free = 4,
        Jackpot = 5,
        Ruby = 6,
        Sapphire = 7,
        Emerald = 8,
        Amethyst = 9,
        ExpandableWild = 10
    }

    /// <summary>
    /// The feature symbols the blurred (still spinning) cells can settle on; same ids as Symbol.
    /// </summary>
    public enum BlurSymbol
    {
        Scatter = Symbol.Scatter,
        Bonus = Symbol.Bonus,
        Jackpot = Symbol.Jackpot
    }

    /// <summary>
    /// The server's CurrentMode in this room: the 3x3 base game, the 3x5 free spins, and the mode
    /// that asks for the free-spin choice first.
    /// </summary>
    public enum GameMode
    {
        BASE_GAME_3x3 = 0,
        BASE_GAME_3x5 = 1,
        BASE_GAME_5 = 2
    }

    /// <summary>
    /// Reel index sent with SlotMachineEvent.DoUpdateReelStatus when the climax of all reels ends.
    /// </summary>
    public enum COMMON_STATE
    {
        REEL_SPINNING_CLIMAX = -1
    }

    /// <summary>
    /// The feature pop-ups (SlotMachineEvent.DoShowEnterFeaturePopUp): 1 is free spins.
    /// </summary>
    public enum EFeaturePopUps
    {
        FREE_SPIN = 1
    }
}
