// Project class (was missing): room 4100's free-spin kinds (the server's FreeType) and the modes it names with them.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// NORMAL is the base game (CurrentMode 0). BONUS is both the mode in which the player picks the
    /// free-spin kind (CurrentMode 2, MachineState.FREE_PREGAME) and the kind with the x2 multiplier;
    /// REGULAR x4, SCATTER x6, ULTIMATE x8.
    /// </summary>
    public enum FreeSpinType
    {
        NORMAL = 0,
        REGULAR = 1,
        BONUS = 2,
        SCATTER = 3,
        ULTIMATE = 4
    }
}
