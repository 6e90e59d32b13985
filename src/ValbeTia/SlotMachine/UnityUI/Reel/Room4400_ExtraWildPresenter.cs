/*
 * Outside free spins, places an extra-wild overlay on each result cell holding RelevantSymbolsID,
 * using the shared Room4400_StickyWildManager singleton. Those overlays are removed when the reels
 * reach Stopped, or half a second after a skip. While the flag set by OnEnterFreeSpin is on,
 * results are ignored and state changes complete at once, so overlays kept by the free-spin sticky
 * presenter in the same manager are left alone. ExecuteSetup also hands ReelObjects to the
 * manager, which needs them to compute spawn positions.
 */
using System;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class Room4400_ExtraWildPresenter : ReelResultPresentExecutor
    {
        private bool bShouldPresent; 
        private bool bFreeSpin;

        public int RelevantSymbolsID = 1; 


        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            bShouldPresent = false;

            Room4400_StickyWildManager.Get().Init(ReelObjects);
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        { 
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            if (bFreeSpin)
            {
                return; 
            }
            // Reset
            bShouldPresent = false;

            // Board[i] is treated as reel i: the manager looks up ReelObjects[i] and row j's
            // position on it, and skips cells that already hold an overlay.
            int[][] Board = presentProperties.resultData[0].symbolIds;
            for (int i = 0; i < Board.Length; ++i)
            {
                for (int j = 0; j < Board[i].Length; ++j)
                {
                    // Check for Symbol we are trying to get
                    int symbolValue = Board[i][j];
                    if (RelevantSymbolsID != symbolValue)
                    {
                        continue;
                    }

                    bShouldPresent = true;

                    // Spawn The Object
                    Room4400_StickyWildManager.Get().SpawnWildObject(i, j,true, "Appear_Extra");
                }
            }
        }

        /// <summary>
        /// True only when the latest non-free-spin result contained the symbol.
        /// </summary>
        protected override bool IsPresentationValid()
        {
            return bShouldPresent;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (bFreeSpin)
            {
                StateExecuteCompleted(targetState);
                return;
            }

            if (targetState == ExecutorState.Stopped)
            {
                // Lifespan 0 destroys every overlay in the manager right away.
                Room4400_StickyWildManager.Get().DestroyAndRemoveAllObjects(0);
                StateExecuteCompleted(targetState);
            }
            else
            {
                StateExecuteCompleted(targetState);
            }
        }

        protected override void ExecuteSkip()
        {
            if (!bFreeSpin)
            {
                Room4400_StickyWildManager.Get().DestroyAndRemoveAllObjects(0.5f);
            }
        }
        protected override ExecutorState[] GetInvolvedStates()
        {
            return new[] { ExecutorState.Spinning, ExecutorState.Stopped };
        }


        public void OnEnterFreeSpin()
        {
            bFreeSpin = true;
        }

        public void OnExitFreeSpin()
        {
            bFreeSpin = false;
        }
    }
}
