// Project class (was missing): the G3 extra-wild presenter base: finds the extra wilds in a result and presents them when the reels stop.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// ExecuteResult scans the first result grid for extraWildIds and lets the subclass prepare
    /// through PrePresentExtraWild. On the Stopped state it waits prePresentDelay, calls
    /// PresentExtraWild, waits presentDuration, and only then reports Stopped as complete.
    /// </summary>
    public abstract class ExtraWildReelPresentor : ReelResultPresentExecutor
    {
        /// <summary>
        /// One extra wild: its cell (reel, row) and where it lands on screen.
        /// </summary>
        public class PresentProperties
        {
            /// <summary>
            /// x is the reel index and y is the row, stored as floats.
            /// </summary>
            public Vector2 locationIndex;
            public Vector3 destination;

            public PresentProperties(Vector2 locationIndex, Vector3 destination)
            {
                this.locationIndex = locationIndex;
                this.destination = destination;
            }
        }

        [SerializeField] private int[] extraWildIds = new int[0];
        [SerializeField] private float prePresentDelay;
        [SerializeField] private float presentDuration = 1f;

        /// <summary>
        /// Rebuilt on every result, so a result without wilds empties it and IsPresentationValid
        /// turns false.
        /// </summary>
        private List<PresentProperties> presentPropertieses = new List<PresentProperties>();

        public void SetPrePresentDelay(float delay)
        {
            prePresentDelay = delay;
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            // Reset first, so a missing or empty result cannot leave wilds from the previous spin.
            presentPropertieses = new List<PresentProperties>();
            if (presentProperties.resultData == null || presentProperties.resultData.Length == 0)
            {
                return;
            }
            // Only resultData[0] is scanned. Any other reel sets in the array are not looked at.
            int[][] symbolIds = presentProperties.resultData[0].symbolIds;
            for (int reel = 0; reel < symbolIds.Length; reel++)
            {
                for (int row = 0; row < symbolIds[reel].Length; row++)
                {
                    // Example: with extraWildIds {90} and a 5x3 grid holding 90 at reel 2 row 1,
                    // one entry is added with location (2,1) and that row's world position.
                    if (System.Array.IndexOf(extraWildIds, symbolIds[reel][row]) >= 0)
                    {
                        // The destination is the slot position of that row, read when the result
                        // arrives, not the current position of a symbol object.
                        presentPropertieses.Add(new PresentProperties(new Vector2(reel, row), reelController.GetForegroundSymbolPosition(reel, row)));
                    }
                }
            }
            if (presentPropertieses.Count > 0)
            {
                PrePresentExtraWild(presentPropertieses);
            }
        }

        protected override bool IsPresentationValid()
        {
            return presentPropertieses.Count > 0;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            // Any other state, or Stopped with no wilds, completes at once.
            if (targetState == ExecutorState.Stopped && presentPropertieses.Count > 0)
            {
                StartCoroutine(Present());
                return;
            }
            StateExecuteCompleted(targetState);
        }

        private IEnumerator Present()
        {
            // The Stopped state stays open for prePresentDelay plus presentDuration seconds before
            // completion is reported.
            yield return new WaitForSeconds(prePresentDelay);
            PresentExtraWild(presentPropertieses);
            yield return new WaitForSeconds(presentDuration);
            StateExecuteCompleted(ExecutorState.Stopped);
        }

        protected override void ExecuteSkip()
        {
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Stopped };
        }

        protected abstract void PrePresentExtraWild(List<PresentProperties> presentPropertieses);

        protected abstract void PresentExtraWild(List<PresentProperties> presentPropertieses);
    }
}
