// Project class (was missing): the symbol ids, animation steps and mode of room 3700 (Sparta), as its reel manager uses them.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Scatter, bonus and jackpot keep the common ids (2, 3, 5); the Spartan wild is 201 (its x2
    /// and x5 forms 202, 203, see SlotIconEnum.Room3700) and the jackpot Spartans follow it.
    /// HighPayIcon3/5 are Slot3700SymbolManager.AnimateHighPayIcon steps (group defend, back to idle).
    /// </summary>
    public enum Room3700Enum
    {
        ModeBaseGame = 0,
        IconScatter = 2,
        IconBonus = 3,
        IconJackpot = 5,
        IconWild = 201,
        IconJackpotNetBet = 206,
        IconJackpotCredit = 207,
        IconJackpotProgressive = 208,
        HighPayIcon3 = 3,
        HighPayIcon5 = 5
    }
}
