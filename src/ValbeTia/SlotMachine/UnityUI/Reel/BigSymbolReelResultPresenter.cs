// Project class (was missing): the G3 big-symbol presenter: joins the cells of a big (several rows tall) symbol on a reel into one shown symbol, and restores them after other presenters replaced cells.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class BigSymbolReelResultPresenter : ReelResultPresentExecutor
    {
        [Serializable]
        public class BigSymbolProperties
        {
            public int symbolId;
            public int rowSpan = 2;
        }

        /// <summary>
        /// One big symbol on the reels: its top cell and how many rows it covers.
        /// </summary>
        private class BigSymbolBlock
        {
            public int reelIndex;
            public int topRow;
            public int rowSpan;
            public int symbolId;
        }

        [SerializeField] private BigSymbolProperties[] bigSymbolPropertieses = new BigSymbolProperties[0];
        [SerializeField] private string bigSymbolStateKey = "BigSymbol";

        private List<BigSymbolBlock> blocks = new List<BigSymbolBlock>();
        private List<BigSymbolBlock> blocksToRepair = new List<BigSymbolBlock>();

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            Refresh();
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
        }

        protected override bool IsPresentationValid()
        {
            return blocks.Count > 0;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Stopped)
            {
                Refresh();
            }
            else
            {
                blocks.Clear();
            }
            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Spinning, ExecutorState.Stopped };
        }

        /// <summary>
        /// Finds the big symbols on the shown reels: runs of the same big-symbol id down a reel, cut into blocks of its span.
        /// The top cell of each block shows the symbol; the cells under it are hidden behind it.
        /// </summary>
        public void Refresh()
        {
            blocks.Clear();
            int[][] ids = reelController.GetSymbolIds();
            for (int reel = 0; reel < ids.Length; reel++)
            {
                int row = 0;
                while (row < ids[reel].Length)
                {
                    int span = GetRowSpan(ids[reel][row]);
                    int run = 1;
                    while (span > 1 && row + run < ids[reel].Length && ids[reel][row + run] == ids[reel][row] && run < span)
                    {
                        run++;
                    }
                    if (span > 1 && run > 1)
                    {
                        BigSymbolBlock block = new BigSymbolBlock { reelIndex = reel, topRow = row, rowSpan = run, symbolId = ids[reel][row] };
                        blocks.Add(block);
                        ShowBlock(block);
                    }
                    row += run;
                }
            }
            if (blocks.Count > 0)
            {
                ReportState(bigSymbolStateKey + "/" + blocks.Count);
            }
        }

        /// <summary>
        /// Remembers the big symbols shown now, before other presenters replace some of their cells.
        /// </summary>
        public void PreRepairSymbol()
        {
            blocksToRepair = new List<BigSymbolBlock>(blocks);
        }

        /// <summary>
        /// Puts the remembered big symbols back on their cells and joins them again.
        /// </summary>
        public void RepairSymbol()
        {
            for (int i = 0; i < blocksToRepair.Count; i++)
            {
                BigSymbolBlock block = blocksToRepair[i];
                for (int r = 0; r < block.rowSpan; r++)
                {
                    ReelObjectSymbol symbol = reelController.GetSymbolObject(block.reelIndex, block.topRow + r);
                    if (symbol == null || symbol.Id != block.symbolId)
                    {
                        reelController.ReplaceForegroundSymbol(block.symbolId, block.reelIndex, block.topRow + r);
                    }
                }
            }
            blocksToRepair.Clear();
            Refresh();
        }

        private void ShowBlock(BigSymbolBlock block)
        {
            ReelObjectSymbol top = reelController.GetSymbolObject(block.reelIndex, block.topRow);
            if (top != null)
            {
                top.FireEvent(bigSymbolStateKey + "/" + block.rowSpan);
            }
            for (int r = 1; r < block.rowSpan; r++)
            {
                ReelObjectSymbol covered = reelController.GetSymbolObject(block.reelIndex, block.topRow + r);
                if (covered != null)
                {
                    covered.TriggerState(ReelSymbolState.Dormant);
                }
            }
        }

        private int GetRowSpan(int symbolId)
        {
            for (int i = 0; i < bigSymbolPropertieses.Length; i++)
            {
                if (bigSymbolPropertieses[i].symbolId == symbolId)
                {
                    return bigSymbolPropertieses[i].rowSpan;
                }
            }
            return 1;
        }
    }
}
