// Project class (was missing): the slot server's CurrentMode values under the names of the pre-free-spin rooms (4100).
namespace ValbeTia.Sound
{
    /// <summary>
    /// CurrentMode of the slot server: 0 base game, 1 free spins, 2 the choice before free spins
    /// (the mode in which Room4100SpinManager opens the free-spin selection).
    /// </summary>
    public static class MachineState
    {
        public const int NORMAL = 0;
        public const int FREE = 1;
        public const int FREE_PREGAME = 2;
        public const int PreFreeSpin = 2;
    }
}
