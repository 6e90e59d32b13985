// Joined from MinoDex.Fish4.FishGameInfo (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish {
    /// <summary>
    /// Static lookup tables that stay null until Init runs. Each call to Init builds new
    /// dictionaries, so calling it again replaces the tables instead of throwing on duplicate keys.
    /// </summary>
    public static class FishGameInfo {
        public static Dictionary<int, int> groupInfo { get; private set; }
        public static Dictionary<string, int[]> routeOffsetRange { get; private set; }

        public static void Init() {
            groupInfo = new Dictionary<int, int>();
            routeOffsetRange = new Dictionary<string, int[]>();

            // Group ids 1 through 14 each map to one int. Reading any other id through the indexer
            // throws KeyNotFoundException.
            groupInfo.Add(1, 1);
            groupInfo.Add(2, 5);
            groupInfo.Add(3, 4);
            groupInfo.Add(4, 4);
            groupInfo.Add(5, 252);
            groupInfo.Add(6, 134);
            groupInfo.Add(7, 281);
            groupInfo.Add(8, 168);
            groupInfo.Add(9, 6);
            groupInfo.Add(10, 4);
            groupInfo.Add(11, 4);
            groupInfo.Add(12, 6);
            groupInfo.Add(13, 11);
            groupInfo.Add(14, 5);

            // Only route key "r1" is registered; its array holds -1 then 1.
            routeOffsetRange.Add("r1", new int[] { -1, 1 });
        }
    }
}
