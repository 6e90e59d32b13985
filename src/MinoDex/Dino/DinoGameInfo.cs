/*
 * Static lookup tables keyed by integer type ids, filled at class load and changed nowhere in this
 * code. groupFromType gives a group key for a type, and groupInfo gives a value for that group.
 * payRate and pathDict give a rate and a list of string ids for a type. The key sets differ
 * between tables, so a type present in one may be missing from another.
 */
using RalmeNo.Common.Connection;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Dino
{
    public static class DinoGameInfo
    {
        /// <summary>
        /// Keyed by the group numbers produced by groupFromType; reading a missing key through the
        /// indexer throws KeyNotFoundException, so use TryGetValue for unknown groups.
        /// </summary>
        public static Dictionary<int, int> groupInfo = new Dictionary<int, int>()
        {
            {1, 1},
            {2, 5}
        };

        /// <summary>
        /// Type 1 is the only entry mapped to group 2; every other listed type maps to group 1.
        /// Types 102 and 103 have pay rates but no entry here.
        /// </summary>
        public static Dictionary<int, int> groupFromType = new Dictionary<int, int>()
        {
            {1, 2},
            {2, 1},
            {3, 1},
            {4, 1},
            {5, 1},
            {6, 1},
            {7, 1},
            {8, 1},
            {9, 1},
            {10, 1},
            {11, 1},
            {12, 1},
            {13, 1},
            {14, 1},
            {15, 1},
            {16, 1},
            {17, 1},
            {18, 1},
            {101, 1},
            {201, 1},
            {202, 1},
            {203, 1},
        };

        /// <summary>
        /// Types 201 to 203 have a rate of zero; the same ids are the targets that
        /// Dino_GameAreaBehavior turns into super weapon types 3 to 5.
        /// </summary>
        public static Dictionary<int, int> payRate = new Dictionary<int, int>()
        {
            {1, 2},
            {2, 3},
            {3, 4},
            {4, 5},
            {5, 6},
            {6, 7},
            {7, 8},
            {8, 9},
            {9, 10},
            {10, 12},
            {11, 15},
            {12, 18},
            {13, 20},
            {14, 80},
            {15, 80},
            {16, 120},
            {17, 200},
            {18, 300},
            {101, 500},
            {102, 500},
            {103, 500},
            {201, 0},
            {202, 0},
            {203, 0},
        };

        /// <summary>
        /// Several types share the same id sequence; type 7's list is type 1's list followed by
        /// type 2's. Types 19 and 103 appear here without a group entry.
        /// </summary>
        public static Dictionary<int, string[]> pathDict = new Dictionary<int, string[]>()
        {
            {1, new string[]{"L000","L001","L002","L003","L004","L005","L006","L007" } },
            {2, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {3, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {4, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {5, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {6, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {7, new string[]{ "L000","L001","L002","L003","L004","L005","L006","L007","L010","L011","L012","L013"} },
            {8, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {9, new string[]{ "L004","L005","L006","L007"} },
            {10, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {11, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {12, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {13, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {14, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {15, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {16, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {17, new string[]{ "L000","L001","L010","L011","L012","L013"} },
            {18, new string[]{ "L004","L005","L006","L007"} },
            {19, new string[]{ "L004","L005","L006","L007"} },
            {103, new string[]{ "L004","L005","L006","L007"} },
        };
    }
}
