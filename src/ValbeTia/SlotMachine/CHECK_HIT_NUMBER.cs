// Project class (was missing): the hit counts the line managers test slotdata.totalWinOfAKind against.
namespace ValbeTia.SlotMachine
{
    public enum CHECK_HIT_NUMBER
    {
        FIVE_OF_A_KIND = 5
    }
}
