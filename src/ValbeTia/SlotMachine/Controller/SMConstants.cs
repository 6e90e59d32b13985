// Project class (was missing): values of the slot server's replies that the P-server controllers compare with.
namespace ValbeTia.SlotMachine.Controller
{
    public static class SMConstants
    {
        /// <summary>The server's CurrentMode.</summary>
        public enum MODE_STATUS
        {
            FREESPIN = 1
        }

        /// <summary>
        /// The reply's SubFeatureType; _STAY (0) is a spin without a sub-feature, whose reels may be
        /// stopped at once.
        /// </summary>
        public static class FEATURES_SUB_TYPE
        {
            public const int _STAY = 0;
        }
    }
}
