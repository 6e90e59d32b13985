// Project class (was missing): the reply keys room 5300 reads from the slot server (used through nameof).
namespace ValbeTia.SlotMachine
{
    public enum SpecificJsonKey
    {
        TotalFreeSpins,
        CurrentFreeSpins,
        FreeType,
        FSMultiplier,
        KittenPay,
        ReelMultiplier,
        SpinResult,
        WinningLines,
        WinningScatter,
        Line,
        Symbol,
        CoinsWin,
        NumberOfSymbol,
        Direction
    }
}
