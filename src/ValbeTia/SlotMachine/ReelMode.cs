// Project class (was missing): the server's CurrentMode values under the names room 3300 compares with.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// NORMAL 0, FREESPIN 1 (also the pop-up id SlotMachineEvent.DoShowEnterFeaturePopUp takes for free spins).
    /// </summary>
    public enum ReelMode
    {
        NORMAL = 0,
        FREESPIN = 1
    }
}
