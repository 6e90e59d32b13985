// Project class (was missing): the room 7600 scatter presenter: per reel set, finds the scatter (coin) symbols of a result and lets Room7600ScatterPresenterManager present them when the reels stop.
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7600
{
    /// <summary>
    /// Executor for one reel set. It finds the scatter positions in the result for its own reel set
    /// and passes them to the callbacks given to SetupPresent. When scatters are found it keeps the
    /// Stopped state open until SetPresentationCompleted is called.
    /// </summary>
    public class Room7600ScatterPresenterV2 : ReelResultPresentExecutor
    {
        /// <summary>
        /// Ids that count as scatters. If left empty, nothing is ever found and the presentation is
        /// never valid.
        /// </summary>
        [SerializeField] private int[] scatterSymbolIds = new int[0];

        /// <summary>
        /// These stay null until SetupPresent is called. Every call site checks for null, so an
        /// unset callback is simply skipped.
        /// </summary>
        private Action onSkip;
        private Action<List<Vector2Int>> onValidResult;
        private Action onDoPresentation;
        /// <summary>
        /// Positions as (reel, row), rebuilt for each result. IsPresentationValid and
        /// ExecuteStateChange decide only by its count.
        /// </summary>
        private List<Vector2Int> involvedSymbolIndexes = new List<Vector2Int>();

        /// <summary>
        /// Must run before a result arrives, or onValidResult is missed for that result. A second
        /// call replaces all three callbacks.
        /// </summary>
        public void SetupPresent(Action onSkip, Action<List<Vector2Int>> onValidResult, Action onDoPresentation)
        {
            this.onSkip = onSkip;
            this.onValidResult = onValidResult;
            this.onDoPresentation = onDoPresentation;
        }

        public ReelController GetReelController()
        {
            return reelController;
        }

        /// <summary>
        /// The manager calls this when it has presented this reel set's scatters.
        /// </summary>
        public void SetPresentationCompleted()
        {
            // Completes the Stopped state that ExecuteStateChange left open because scatters were
            // found.
            StateExecuteCompleted(ExecutorState.Stopped);
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            // Cleared before the search, so a result with no entry for this reel set leaves the
            // list empty. Positions from the previous spin never carry over.
            involvedSymbolIndexes = new List<Vector2Int>();
            ReelResultData.ReelData data = null;
            for (int i = 0; i < presentProperties.resultData.Length; i++)
            {
                // The first non-null entry whose reelSetIndex equals this controller's index is
                // used; null entries are skipped.
                if (presentProperties.resultData[i] != null && presentProperties.resultData[i].reelSetIndex == reelController.ReelSetIndex)
                {
                    data = presentProperties.resultData[i];
                    break;
                }
            }
            if (data == null)
            {
                return;
            }
            for (int reel = 0; reel < data.symbolIds.Length; reel++)
            {
                for (int row = 0; row < data.symbolIds[reel].Length; row++)
                {
                    // A position counts when its id is anywhere in scatterSymbolIds. Example: a
                    // scatter id at reel 2, row 0 adds (2, 0).
                    if (Array.IndexOf(scatterSymbolIds, data.symbolIds[reel][row]) >= 0)
                    {
                        involvedSymbolIndexes.Add(new Vector2Int(reel, row));
                    }
                }
            }
            // The owner is told only when at least one scatter was found. It receives the same
            // list instance this executor keeps.
            if (involvedSymbolIndexes.Count > 0 && onValidResult != null)
            {
                onValidResult(involvedSymbolIndexes);
            }
        }

        protected override bool IsPresentationValid()
        {
            return involvedSymbolIndexes.Count > 0;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            // Stopped with scatters hands the presentation over and returns without completing.
            // Completion then comes only from SetPresentationCompleted, even when onDoPresentation
            // is unset.
            if (targetState == ExecutorState.Stopped && involvedSymbolIndexes.Count > 0)
            {
                if (onDoPresentation != null) onDoPresentation();
                return;
            }
            // All other states, and Stopped without scatters, complete at once.
            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {
            // Skip is passed entirely to the owner. Nothing local changes, and no state is
            // completed here.
            if (onSkip != null) onSkip();
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Stopped };
        }
    }
}
