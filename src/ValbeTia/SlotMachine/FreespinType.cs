// Project class (was missing): the server's FreeType values room 3700 compares with.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Bonusbar: the free spins were won on the bonus bar, so the player picks the free-spin type
    /// first (PopUpManagerV2.PlayFreeSpinSelection).
    /// </summary>
    public enum FreespinType
    {
        Bonusbar = 1
    }
}
