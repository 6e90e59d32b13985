/*
 * Converts a slot result grid to and from a layout where each symbol sits in its own one-symbol
 * column, and maps cell positions and reel counts the same way. Each column is flattened in
 * reverse order, so a 5 by 4 grid becomes 20 one-symbol columns. The inverse methods rebuild
 * reelCount columns of rowCount rows from that sequence. While the free spin flag set by
 * SetFreeSpinMode is on, every method returns its input unchanged, so the flag must be the same
 * for a mutate call and its matching unmutate call.
 */
using System.Collections.Generic;
using ValbeTia.SlotMachine.UnityUI.Reel;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    public class Room7100ReelResultMutator : ReelResultDataMutator
    {
        bool freeSpinMode;
        /// <summary>
        /// rowCount and reelCount describe the unflattened grid and are used only by the inverse,
        /// location and reel count methods; MutateReelData follows the input's own shape.
        /// </summary>
        [SerializeField] int rowCount = 4;
        [SerializeField] int reelCount = 5;

        public void SetFreeSpinMode(bool isFreeSpin)
        {
            freeSpinMode = isFreeSpin;
        }

        public override ReelResultData MutateReelData(ReelResultData originalData)
        {
            if (freeSpinMode)
                return originalData;
            int totalReelCount = originalData.GetTotalDataCount();
            ReelResultData.ReelData[] mutatedReelDataArray = new ReelResultData.ReelData[totalReelCount];

            for (int reelIndex = 0; reelIndex < totalReelCount; reelIndex++)
            {
                List<int[]> newReelData = new List<int[]>();
                ReelResultData.ReelData data = originalData.GetReelData(reelIndex);
                for (int row = 0; row < data.symbolIds.Length; row++)
                {
                    // Reading each column from its last row to its first puts row 3 of column 0 at
                    // flat index 0 and row 0 at flat index 3 when there are four rows.
                    for (int antiRow = data.symbolIds[row].Length - 1; antiRow >= 0; antiRow--)
                    {
                        newReelData.Add(new int[] { data.symbolIds[row][antiRow] });
                    }
                }

                mutatedReelDataArray[reelIndex] = new ReelResultData.ReelData(newReelData.ToArray());
                mutatedReelDataArray[reelIndex].reelSetIndex = data.reelSetIndex;
                mutatedReelDataArray[reelIndex].stateIndex = data.stateIndex;
            }
            ReelResultData mutated = new ReelResultData(mutatedReelDataArray);
            return mutated;
        }

        public override ReelResultData UnMutateReelData(ReelResultData mutatedData)
        {
            if (freeSpinMode)
                return mutatedData;
            int totalReelCount = mutatedData.GetTotalDataCount();
            ReelResultData.ReelData[] originalReelDataArray = new ReelResultData.ReelData[totalReelCount];

            for (int reelIndex = 0; reelIndex < totalReelCount; reelIndex++)
            {
                // Expects the flat sequence to hold reelCount times rowCount entries; only the
                // first symbol of each entry is read.
                int[][] newReelData = new int[reelCount][];
                newReelData[0] = new int[rowCount];

                ReelResultData.ReelData data = mutatedData.GetReelData(reelIndex);
                // Filling from the last row upward undoes the reversal in MutateReelData; when a
                // column fills, the next one is allocated only if it is within reelCount.
                int currentRow = rowCount - 1;
                int currentReel = 0;
                for (int one = 0; one < data.symbolIds.Length; one++)
                {
                    newReelData[currentReel][currentRow] = data.symbolIds[one][0];
                    currentRow--;
                    if (currentRow < 0)
                    {
                        currentReel++;
                        if (currentReel < newReelData.Length)
                        {
                            newReelData[currentReel] = new int[rowCount];
                        }
                        currentRow = rowCount - 1;
                    }
                }

                originalReelDataArray[reelIndex] = new ReelResultData.ReelData(newReelData);
                originalReelDataArray[reelIndex].reelSetIndex = data.reelSetIndex;
                originalReelDataArray[reelIndex].stateIndex = data.stateIndex;
            }
            ReelResultData newReelResultData = new ReelResultData(originalReelDataArray);
            return newReelResultData;
        }

        public override Vector2Int MutateLocationIndex(Vector2Int originalLocation)
        {
            if (freeSpinMode)
                return originalLocation;
            // With four rows, cell (1, 0) maps to 1*4 + 3 = 7, which is where MutateReelData puts
            // that symbol.
            return new Vector2Int(
                originalLocation.x * rowCount + (rowCount - 1 - originalLocation.y), 0);
        }

        public override Vector2Int UnMutateLocationIndex(Vector2Int mutatedLocation)
        {
            if (freeSpinMode)
                return mutatedLocation;
            // The mutated y is ignored: flat index 7 gives column 7/4 = 1 and row 4 - 3 - 1 = 0,
            // recovering (1, 0).
            return new Vector2Int(
                mutatedLocation.x / rowCount, rowCount - (mutatedLocation.x) % rowCount - 1);
        }

        public override int[] UnMutateReelCounts(int[] reelCounts)
        {
            if (freeSpinMode)
                return reelCounts;
            // Every entry becomes reelCount whatever its incoming value, and the array keeps its
            // length.
            int[] unMutated = new int[reelCounts.Length];
            for (int i = 0; i < reelCounts.Length; i++)
            {
                unMutated[i] = reelCount;
            }
            return unMutated;
        }
    }
}
