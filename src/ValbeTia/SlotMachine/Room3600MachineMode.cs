// Project class (was missing): the server's CurrentMode values under the names room 3600 compares with.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// BASE 0, FREESPIN 1 (also the pop-up id SlotMachineEvent.DoShowEnterFeaturePopUp takes for free spins).
    /// </summary>
    public static class Room3600MachineMode
    {
        public const int BASE = 0;
        public const int FREESPIN = 1;
    }
}
