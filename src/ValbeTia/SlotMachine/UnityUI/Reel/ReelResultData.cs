// Project class (was missing): the G3 reel result: the symbol ids (and hit counts) per reel of one or more reel sets.
namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// One ReelData per reel set (a plain game has one set). symbolIds[reel][row], rows already in display order.
    /// </summary>
    public class ReelResultData
    {
        private ReelData[] reelDatas;

        public ReelResultData(ReelData[] reelDatas)
        {
            this.reelDatas = reelDatas ?? new ReelData[0];
        }

        public ReelResultData(int[][] symbolIds, int[][] hitStatus)
        {
            reelDatas = new ReelData[] { new ReelData(0, 0, symbolIds, hitStatus) };
        }

        public int GetTotalDataCount()
        {
            return reelDatas.Length;
        }

        public ReelData GetReelData(int index)
        {
            if (index < 0 || index >= reelDatas.Length)
            {
                return null;
            }
            return reelDatas[index];
        }

        /// <summary>
        /// The data of a reel set in a given state; null when the reply carried none.
        /// </summary>
        public ReelData GetReelData(int reelSetIndex, int stateIndex)
        {
            for (int i = 0; i < reelDatas.Length; i++)
            {
                if (reelDatas[i].reelSetIndex == reelSetIndex && reelDatas[i].stateIndex == stateIndex)
                {
                    return reelDatas[i];
                }
            }
            return null;
        }

        public class ReelData
        {
            public int reelSetIndex;
            public int stateIndex;
            public int[][] symbolIds;
            public int[][] hitStatus;

            public ReelData(int[][] symbolIds)
            {
                this.symbolIds = symbolIds;
                hitStatus = new int[symbolIds.Length][];
                for (int i = 0; i < symbolIds.Length; i++)
                {
                    hitStatus[i] = new int[symbolIds[i].Length];
                }
            }

            public ReelData(int reelSetIndex, int stateIndex, int[][] symbolIds, int[][] hitStatus)
            {
                this.reelSetIndex = reelSetIndex;
                this.stateIndex = stateIndex;
                this.symbolIds = symbolIds;
                this.hitStatus = hitStatus;
            }
        }
    }
}
