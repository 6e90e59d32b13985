// Project class (was missing): the symbol ids of room 5800 (Highway King), as its spin manager counts them.
namespace ValbeTia.SlotMachine.Config
{
    /// <summary>
    /// The common feature ids: WILD 1, FRAME_1 the free-spin (scatter) symbol 2, BONUS_1 3,
    /// JACKPOT_1 5.
    /// </summary>
    public enum ICON
    {
        WILD = 1,
        FRAME_1 = 2,
        BONUS_1 = 3,
        JACKPOT_1 = 5
    }
}
