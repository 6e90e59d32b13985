// Project class (was missing): the G3 strip distribution: which symbols (with what weight) run past on each reel while it spins, per layout key.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Weighted symbol tables grouped by layout key, one ReelProperties per reel.
    /// PickSymbolId(reelIndex) finds the set whose key equals currentKey and draws from that reel's
    /// table.
    /// </summary>
    [Serializable]
    public class SymbolsDistributionHandler
    {
        [Serializable]
        public class ReelProperties
        {
            [Serializable]
            public class SymbolProperties
            {
                public int symbolId;
                /// <summary>
                /// Relative weight. Setup and PickSymbolId both treat a negative value as zero, so
                /// such an entry is never drawn.
                /// </summary>
                public float distributeStrength = 1f;
            }

            [SerializeField] private SymbolProperties[] symbolPropertieses = new SymbolProperties[0];

            /// <summary>
            /// Cached sum of the clamped weights. It is not serialized, so it stays zero until
            /// Setup runs; PickSymbolId runs Setup itself when it finds zero.
            /// </summary>
            private float totalStrength;

            public ReelProperties() { }

            /// <summary>
            /// Copies every entry into a new SymbolProperties, so changing weights on the copy
            /// leaves the source alone. The total is then computed right away.
            /// </summary>
            public ReelProperties(ReelProperties source)
            {
                SymbolProperties[] copy = new SymbolProperties[source.symbolPropertieses.Length];
                for (int i = 0; i < copy.Length; i++)
                {
                    copy[i] = new SymbolProperties { symbolId = source.symbolPropertieses[i].symbolId, distributeStrength = source.symbolPropertieses[i].distributeStrength };
                }
                symbolPropertieses = copy;
                Setup();
            }

            public SymbolProperties[] GetSymbolProperties()
            {
                return symbolPropertieses;
            }

            public void SetSymbolProperties(SymbolProperties[] symbolPropertieses)
            {
                // A null array becomes an empty one. totalStrength is not recomputed here; call
                // Setup so it matches the new entries, because PickSymbolId only recomputes it
                // when it is zero.
                this.symbolPropertieses = symbolPropertieses ?? new SymbolProperties[0];
            }

            public void Setup()
            {
                totalStrength = 0;
                for (int i = 0; i < symbolPropertieses.Length; i++)
                {
                    totalStrength += Mathf.Max(0, symbolPropertieses[i].distributeStrength);
                }
            }

            /// <summary>
            /// A symbol id drawn by weight; -1 when the reel has no distribution.
            /// </summary>
            public int PickSymbolId(System.Random random)
            {
                // Lazy setup for a table that was deserialized or never set up. If the total is
                // still zero or below afterwards (no entries, or every weight at or below zero),
                // the reel has no distribution and -1 is returned.
                if (totalStrength <= 0)
                {
                    Setup();
                }
                if (totalStrength <= 0)
                {
                    return -1;
                }
                // Walks the entries, subtracting each weight until pick goes below zero. Example:
                // weights 1 and 3 give a total of 4. NextDouble 0.5 gives pick 2; after 1 it is 1,
                // still not below zero; after 3 it is -2, so the second id is returned.
                // Zero-weight entries subtract nothing and are never chosen.
                double pick = random.NextDouble() * totalStrength;
                for (int i = 0; i < symbolPropertieses.Length; i++)
                {
                    pick -= Mathf.Max(0, symbolPropertieses[i].distributeStrength);
                    if (pick < 0)
                    {
                        return symbolPropertieses[i].symbolId;
                    }
                }
                // Reached only if rounding leaves pick at or above zero after the last weight. The
                // last entry's id is returned so that a draw never fails once the total is
                // positive.
                return symbolPropertieses[symbolPropertieses.Length - 1].symbolId;
            }
        }

        [Serializable]
        public class DistributionSet
        {
            /// <summary>
            /// Defaults to the same key as currentKey, so a single unnamed set is the one used.
            /// </summary>
            public string key = "Normal";
            public ReelProperties[] reelPropertieses = new ReelProperties[0];
        }

        [SerializeField] private DistributionSet[] distributionSets = new DistributionSet[0];
        [SerializeField] private string currentKey = "Normal";

        /// <summary>
        /// One generator shared by every reel of this handler.
        /// </summary>
        private System.Random random = new System.Random();


        /// <summary>
        /// The first set whose key matches exactly wins, and later duplicates are never reached. An
        /// unknown key returns a new empty array, so every reel then picks -1.
        /// </summary>
        public ReelProperties[] GetReelPropertieses(string key)
        {
            for (int i = 0; i < distributionSets.Length; i++)
            {
                if (distributionSets[i].key == key)
                {
                    return distributionSets[i].reelPropertieses;
                }
            }
            return new ReelProperties[0];
        }

        /// <summary>
        /// Hands out the live array of the set, so changes to its reels change what spins.
        /// </summary>
        public void GetReelPropertiesesInReference(string key, ref ReelProperties[] reelPropertieses)
        {
            reelPropertieses = GetReelPropertieses(key);
        }

        /// <summary>
        /// The next strip symbol of a reel under the current key; -1 when no distribution is set for it.
        /// </summary>
        public int PickSymbolId(int reelIndex)
        {
            // An unknown current key gives an empty array, so this range check returns -1 for any
            // reel index. A negative index or one past the last reel returns -1 the same way.
            ReelProperties[] reels = GetReelPropertieses(currentKey);
            if (reelIndex < 0 || reelIndex >= reels.Length)
            {
                return -1;
            }
            return reels[reelIndex].PickSymbolId(random);
        }
    }
}
