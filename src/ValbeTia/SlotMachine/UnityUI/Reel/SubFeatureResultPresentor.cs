// Project class (was missing): the G3 sub-feature presenter base: presents only when the reply's sub-feature (SubFeatureType) is the one it serves.
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Base for presenters that act only when the stored sub-feature's featureType equals
    /// subFeatureType. Subclasses supply the result, state-change and skip steps, and this class
    /// runs each of them only when that match holds.
    /// </summary>
    public abstract class SubFeatureResultPresentor : ReelResultPresentExecutor
    {
        [SerializeField] protected GenericUnityEventTriggerHandler stateReporter;
        /// <summary>
        /// Compared with featureType of the sub-feature data. The default is 1, so a presenter left
        /// unchanged responds only to type 1.
        /// </summary>
        [SerializeField] private int subFeatureType = 1;
        /// <summary>
        /// Symbol id that GetSwitcherSymbolObjects looks for on the reels; subclasses read it
        /// through MainTargetSymbolId.
        /// </summary>
        [SerializeField] private int mainTargetSymbolId;

        /// <summary>
        /// Starts as an empty object, so subclasses reading CurrentSubFeatureData before the first
        /// result get default values (featureType 0) and never null.
        /// </summary>
        private SlotDataController.SubFeatureData currentSubFeatureData = new SlotDataController.SubFeatureData();
        /// <summary>
        /// Set once per result in ExecuteResult. IsPresentationValid, ExecuteStateChange and
        /// ExecuteSkip read it, so the match decided at result time holds for the whole spin.
        /// </summary>
        private bool presentationValid;

        protected SlotDataController.SubFeatureData CurrentSubFeatureData { get { return currentSubFeatureData; } }
        protected int MainTargetSymbolId { get { return mainTargetSymbolId; } }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            SlotMachineController controller = FindObjectOfType<SlotMachineController>();
            // Takes a clone, so changes made here never reach the data store. With no
            // SlotMachineController or data handler, an empty object is used instead; its
            // featureType 0 fails the match unless subFeatureType is 0.
            currentSubFeatureData = controller != null && controller.SlotDataHandler != null ? controller.SlotDataHandler.GetSubFeatureDataClone : new SlotDataController.SubFeatureData();
            presentationValid = currentSubFeatureData.featureType == subFeatureType;
            if (presentationValid)
            {
                ExecuteSubFeatureResult(presentProperties);
            }
        }

        protected override bool IsPresentationValid()
        {
            return presentationValid;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (presentationValid)
            {
                ExecuteSubFeatureChangeState(targetState);
            }
            // Completion is reported for every target state, matched or not. It is reported as
            // soon as the subclass call returns, so anything that call starts and lets run on does
            // not hold the state open.
            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {
            if (presentationValid)
            {
                ExecuteSubFeatureSkip();
            }
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            // Only these three states are declared as involved; subclasses get state changes for
            // no others through this class.
            return new ExecutorState[] { ExecutorState.Spinning, ExecutorState.Stopped, ExecutorState.Wild };
        }

        /// <summary>
        /// The symbols on the reels that the sub-feature switched (the main target symbol).
        /// </summary>
        protected List<ReelObjectSymbol> GetSwitcherSymbolObjects()
        {
            // A new list on every call, empty when nothing matches. Matching is by Id alone, so
            // every copy of the target symbol in reelController's objects is returned, in their
            // listed order.
            List<ReelObjectSymbol> result = new List<ReelObjectSymbol>();
            List<ReelObjectSymbol> symbols = reelController.GetSymbolObjects();
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i].Id == mainTargetSymbolId)
                {
                    result.Add(symbols[i]);
                }
            }
            return result;
        }

        protected abstract void ExecuteSubFeatureResult(ResultPresentProperties presentProperties);

        protected abstract void ExecuteSubFeatureChangeState(ExecutorState targetState);

        protected abstract void ExecuteSubFeatureSkip();
    }
}
