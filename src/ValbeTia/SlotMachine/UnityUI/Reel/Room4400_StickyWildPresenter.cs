/*
 * During free spins, places a wild overlay on each cell holding RelevantSymbolsID through the
 * shared Room4400_StickyWildManager and keeps it until free spins end. Nothing here removes
 * overlays on Stopped, and the manager refuses a second overlay on an occupied cell.
 * OnEnterFreeSpin seeds overlays from the board on screen without an appear animation;
 * OnExitFreeSpin destroys all of them at once. Foreground symbols generated while a presentation
 * is active are passed to the manager, so their state changes reach the overlay on the same cell.
 */
using System;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class Room4400_StickyWildPresenter : ReelResultPresentExecutor
    {
        private bool bShouldPresent; 
        private bool bFreeSpin;

        public int RelevantSymbolsID = 61; 


        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            bShouldPresent = false;
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        { 
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            if (!bFreeSpin)
            {
                return; 
            }
            // Reset
            bShouldPresent = false;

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
                    Room4400_StickyWildManager.Get().SpawnWildObject(i, j);
                }
            }
        }

        protected override bool IsPresentationValid()
        {
            return bShouldPresent;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Spinning)
            {
                // Listeners from the previous spin are dropped as each spin starts; new symbols
                // register again through OnAppliedForegroundSymbolGenerated.
                Room4400_StickyWildManager.Get().ClearSymbolListeners();
            }
            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {

        }
        protected override ExecutorState[] GetInvolvedStates()
        {
            return new[] { ExecutorState.Spinning, ExecutorState.Stopped };
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);

            if (bShouldPresent)
            {
                Room4400_StickyWildManager.Get().CaptureSymbolListener(targetSymbolObj);
            }
        }

        public void OnEnterFreeSpin()
        {
            bFreeSpin = true;
            // Reads the board shown at entry; false skips the appear audio and event for these
            // seeded overlays.
            int[][] Board = reelController.GetSymbolIds(); 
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

                    // Spawn The Object
                    Room4400_StickyWildManager.Get().SpawnWildObject(i, j, false);
                }
            }
        }


        public void OnExitFreeSpin()
        {
            bFreeSpin = false;   
            // Lifespan 0 removes every overlay in the manager at once, including any the
            // extra-wild presenter spawned.
            Room4400_StickyWildManager.Get().DestroyAndRemoveAllObjects();
        }
    }
}
