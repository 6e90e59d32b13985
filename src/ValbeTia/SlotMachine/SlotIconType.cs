// Project class (was missing): the symbol ids of room 3700 (Sparta) as its spin manager names them.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Free spin and jackpot keep the common ids (2, 5); the Spartan wild is 201 and its sticky
    /// forms 6201 (x1) and 6202 (x2), as in SlotIconEnum.Room3700; FirstSparta and Sparta are the
    /// Spartans that turn reels into sticky wilds.
    /// </summary>
    public enum SlotIconType
    {
        FreeSpin = 2,
        Jackpot = 5,
        Wild = 201,
        FirstSparta = 301,
        Sparta = 302,
        StickyWild = 6201,
        StickyWild2x = 6202
    }
}
