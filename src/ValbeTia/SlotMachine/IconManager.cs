// Project class (was missing): the symbol ids of room 3300 (Unicorn), as its reel manager compares them.
namespace ValbeTia.SlotMachine
{
    public static class IconManager
    {
        /// <summary>
        /// WILD, SCATTER and JACKPOT keep the common ids (1, 2, 5). PIG_WILD is the server's plain
        /// wild that the reel shows as one of its animated wilds; WILD_BIG the big wild of the free
        /// spins (the pay symbols are 101..104).
        /// </summary>
        public enum Slot3300Icon
        {
            WILD = 1,
            SCATTER = 2,
            JACKPOT = 5,
            WILD_BIG = 11,
            PIG_WILD = 12
        }
    }
}
