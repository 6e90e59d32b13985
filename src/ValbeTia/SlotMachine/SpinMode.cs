// Project class (was missing): the server's CurrentMode values under the names the audio managers and spin managers compare with.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// CurrentMode of the slot server: 0 base game, 1 free spins. AutoSpin is no server mode and
    /// never matches.
    /// </summary>
    public class SpinMode
    {
        public const int Normal = 0;
        public const int NormalSpinMode = 0;
        public const int FreeSpin = 1;
        public const int AutoSpin = -1;

        protected SpinMode()
        {
        }
    }
}
