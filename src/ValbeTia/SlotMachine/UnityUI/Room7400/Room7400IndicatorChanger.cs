/*
 * Drives two sets of indicator objects: clovers showing the count stored under "FSCollected" in
 * the free-spin state data, and game-counter objects of which only the one at the sub-feature type
 * index is active. As a reel result executor it redraws both after login, redraws the game counter
 * on each result, and redraws the clovers when the Stopped state is reached. The hasPreventUpdate
 * flag is set by ResetCloverCounterObject. It suppresses the clover redraw after login and lets
 * Stopped keep the clovers hidden while the collected value is 5. Any other value clears the flag
 * and redraws.
 */
using System;

using UnityEngine;

using ValbeTia.SlotMachine.UnityUI.Reel;


namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
    public class Room7400IndicatorChanger : ReelResultPresentExecutor
    {
        [SerializeField] private SlotMachineController smc;
        /// <summary>
        /// Assigned only in ExecuteSetup and returned by GetInvolvedStates, so it is null before
        /// setup has run.
        /// </summary>
        private ExecutorState[] involvedState;

        [Header("Base spin Indicator(s)")]
        [SerializeField] private GameObject[] gameCounterObject;
        [Header("Free spin Indicator(s)")]
        [SerializeField] private GameObject[] cloverObject;
        /// <summary>
        /// Set whenever the clovers are reset, including by the layout switcher when it returns to
        /// Normal from super bonus; cleared only in the Stopped branch that redraws.
        /// </summary>
        private bool hasPreventUpdate;

        /// <summary>
        /// Returns 0 on the free-spin layout. Otherwise it parses "FSCollected", which must be
        /// present and numeric, and wraps values above 5 to 0: "5" gives 5 and "6" gives 0, so the
        /// result is always 0 to 5 when the stored value is not negative.
        /// </summary>
        public int DefineFSIndicatorValue()
        {
            int counter = 0;

            if (!IsFreeSpin())
            {
                counter = int.Parse(smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinStateData["FSCollected"]);

                if (counter > 5)
                {
                    counter = 0;
                }
            }

            return counter;
        }
        public int DefineFSCount()
        {
            int count = smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinExecutedCount;

            // 3. Get Executed Clone Count
            return count;
        }

        /// <summary>
        /// The value is used directly as the index into gameCounterObject. onSetup selects
        /// lastFeatureType, which the login path uses to restore the display, and the result path
        /// passes false to use the current featureType.
        /// </summary>
        public int DefineBSCounter(bool onSetup)
        {
            int count = 0;

            // If it is the setup
            if (onSetup)
            {
                // 3. Get Last Feature Type
                count = smc.SlotDataHandler.GetSubFeatureDataClone.lastFeatureType;
            }
            else
            {
                // 3. Get Feature Type
                count = smc.SlotDataHandler.GetSubFeatureDataClone.featureType;
            }

            // 5. Return count value
            return count;
        }

        public bool IsFreeSpin()
        {
            return smc.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.FreeSpin;
        }

        /// <summary>
        /// Activates only the object at index counterIndex; a counterIndex outside the array leaves every counter
        /// object hidden.
        /// </summary>
        public void ChangeGameCounterObject(int counterIndex)
        {
            for (int i = 0; i < gameCounterObject.Length; i++)
            {
                if (i == counterIndex)
                {
                    gameCounterObject[i].SetActive(true);
                }
                else
                {
                    gameCounterObject[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the first count clovers, for example count 3 turns on indices 0 to 2 and hides the
        /// rest; the has5Clovers flag is set only when count is exactly 5.
        /// </summary>
        public void ChangeCloverObject(int count)
        {
            // A count of 0 goes through the full reset, which also sets hasPreventUpdate.
            if (count == 0)
            {
                ResetCloverCounterObject();
            }
            else
            {
                for (int i = 0; i < cloverObject.Length; i++)
                {
                    if (i < count)
                    {
                        cloverObject[i].SetActive(true);

                        // Animation Start
                        cloverObject[i].GetComponent<Animator>().SetBool("isAppear", true);

                        // has5Clovers is set on every shown clover, but only when count is exactly
                        // 5.
                        if (count == 5)
                        {
                            cloverObject[i].GetComponent<Animator>().SetBool("has5Clovers", true);
                        }
                    }
                    else
                    {
                        cloverObject[i].SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Clearing isAppear and has5Clovers here means the next ChangeCloverObject starts its
        /// Animator flags from false.
        /// </summary>
        public void ResetCloverCounterObject()
        {
            hasPreventUpdate = true;

            for (int i = 0; i < cloverObject.Length; i++)
            {
                cloverObject[i].SetActive(false);
                cloverObject[i].GetComponent<Animator>().SetBool("isDisappear", true);

                cloverObject[i].GetComponent<Animator>().SetBool("isAppear", false);
                cloverObject[i].GetComponent<Animator>().SetBool("has5Clovers", false);
            }
        }

        #region ReelResultPresentExecutor Implement
        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            // Only Stopped is registered, so ExecuteStateChange acts on that state alone.
            involvedState = new ExecutorState[]{ ExecutorState.Stopped };
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            // Call parent to do nothing.
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            // When the state data or its "FSCollected" key is missing, neither indicator is
            // touched after login.
            if (smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinStateData == null ||
                !smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinStateData.ContainsKey("FSCollected"))
                return;

            // Update Clover indicator, if it is not a free spin.
            if (!hasPreventUpdate)
            {
                ChangeCloverObject(DefineFSIndicatorValue());
            }

            // Update Game indicator.
            ChangeGameCounterObject(DefineBSCounter(true));
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            ChangeGameCounterObject(DefineBSCounter(false));
        }

        protected override bool IsPresentationValid()
        {
            return true;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            switch (targetState)
            {
                // Just update the indicator.
                case ExecutorState.Stopped:
                    {
                        // The collected value can be at most 5 here, so this branch only matches a
                        // value of exactly 5. For example, after a reset with "FSCollected" at "5"
                        // the clovers stay hidden and the flag stays set. With "2", the flag is
                        // cleared and two clovers appear.
                        if (hasPreventUpdate && DefineFSIndicatorValue() >= 5)
                        {
                            // StateExecuteCompleted runs in both branches, so the executor never
                            // leaves Stopped unfinished.
                            StateExecuteCompleted(targetState);
                        }
                        else
                        {
                            hasPreventUpdate = false;
                            ChangeCloverObject(DefineFSIndicatorValue());
                            StateExecuteCompleted(targetState);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        protected override void ExecuteSkip()
        {
            
        }
        protected override ExecutorState[] GetInvolvedStates()
        {
            return involvedState;
        }
        #endregion
    }
}
