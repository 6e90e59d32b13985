// Project class (was missing): the server's CurrentMode values under the names rooms 1500 and 3700 compare with.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// 0 base game, 1 free spins, 2 the mode that leads into the free-spin choice (in room 3700 the
    /// stadium, entered from the bonus bar).
    /// </summary>
    public enum SlotMachineMode
    {
        NORMAL = 0,
        NormalMode = 0,
        FreeSpinMode = 1,
        EnterTheStadiumMode = 2
    }
}
