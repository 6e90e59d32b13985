// Project class (was missing): reel of the fruit-server rooms (ReelManager plus the feature icon ids of those servers).
namespace ValbeTia.SlotMachine
{
    public class ReelManagerV2 : ReelManager
    {
        /// <summary>
        /// Feature icon ids of the fruit servers.
        /// </summary>
        public static class ECps
        {
            public const int CPS_FREESPIN = 2;
            public const int CPS_BONUS = 3;
            public const int CPS_JACKPOT = 5;
        }
    }
}
