/*
 * Static lookup tables that Init fills in. Both properties stay null until Init runs. Calling Init
 * again replaces them with fresh dictionaries, so a second call does not hit duplicate-key errors.
 */
using System.Collections.Generic;

namespace MinoDex.Dino2
{
    public static class FishGameInfo
    {
        public static Dictionary<int, int> groupInfo { get; private set; }
        public static Dictionary<string, int[]> routeOffsetRange { get; private set; }

        /// <summary>
        /// init all fish game info
        /// </summary>
        public static void Init()
        {
            groupInfo = new Dictionary<int, int>();
            routeOffsetRange = new Dictionary<string, int[]>();

            // Fixed integer-to-integer pairs, keyed 1 through 8.
            groupInfo.Add(1, 1);
            groupInfo.Add(2, 4);
            groupInfo.Add(3, 3);
            groupInfo.Add(4, 10);
            groupInfo.Add(5, 24);
            groupInfo.Add(6, 27);
            groupInfo.Add(7, 26);
            groupInfo.Add(8, 38);

            // Key "r1" maps to a two-element range from -1 to 1.
            routeOffsetRange.Add("r1", new int[] { -1,1});
        }
    }
}
