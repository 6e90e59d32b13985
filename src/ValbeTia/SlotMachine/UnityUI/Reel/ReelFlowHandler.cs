// Project class (was missing): the G3 reel flow: the set of reel controllers in play (one per reel set), spun, landed and looked up together; rooms swap them on layout changes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ReelFlowHandler : MonoBehaviour
    {
        [SerializeField] private ReelController[] reelControllers = new ReelController[0];

        private ReelController[] activeControllers = new ReelController[0];
        private List<ReelController> setupControllers = new List<ReelController>();
        private List<ReelObjectSymbol> symbolPrototypes = new List<ReelObjectSymbol>();
        private ReelResultData reelResult;
        private Action allReelsStoppedCallback;
        private int stoppedControllerCount;

        /// <summary>
        /// The last result, all reel sets.
        /// </summary>
        public ReelResultData ReelResult { get { return reelResult; } }

        public ReelController[] ActiveReelControllers { get { return activeControllers; } }

        public void Setup(List<ReelObjectSymbol> symbolPrototypes, Action allReelsStoppedCallback)
        {
            this.symbolPrototypes = symbolPrototypes;
            this.allReelsStoppedCallback = allReelsStoppedCallback;
            ReplaceReelControllers(reelControllers);
        }

        /// <summary>
        /// Uses another set of reel controllers from now on (e.g. the free-spin reels). With indexes, only those
        /// controllers of the new set are set up afresh.
        /// </summary>
        public void ReplaceReelControllers(ReelController[] controllers, int[] controllerIndexes = null)
        {
            activeControllers = controllers ?? new ReelController[0];
            for (int i = 0; i < activeControllers.Length; i++)
            {
                bool selected = controllerIndexes == null || Array.IndexOf(controllerIndexes, i) >= 0;
                if (!setupControllers.Contains(activeControllers[i]) || (controllerIndexes != null && selected))
                {
                    activeControllers[i].Setup(symbolPrototypes, OnControllerStopped);
                    if (!setupControllers.Contains(activeControllers[i]))
                    {
                        setupControllers.Add(activeControllers[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the last result on the controllers in play (all, or the given indexes), e.g. after a layout switch.
        /// </summary>
        public void RefreshSetupForegroundSymbols(bool immediate, int[] controllerIndexes = null)
        {
            if (reelResult == null)
            {
                return;
            }
            for (int i = 0; i < activeControllers.Length; i++)
            {
                if (controllerIndexes == null || Array.IndexOf(controllerIndexes, i) >= 0)
                {
                    activeControllers[i].ApplyResult(reelResult, immediate);
                }
            }
        }

        public void StartSpin()
        {
            for (int i = 0; i < activeControllers.Length; i++)
            {
                activeControllers[i].StartSpin();
            }
        }

        /// <summary>
        /// Lands every controller in play on its reel set of the result; reports once all have stopped.
        /// </summary>
        public void ApplyResult(ReelResultData result, bool immediate)
        {
            reelResult = result;
            stoppedControllerCount = 0;
            if (activeControllers.Length == 0)
            {
                if (allReelsStoppedCallback != null) allReelsStoppedCallback();
                return;
            }
            ReelController[] controllers = activeControllers;
            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].ApplyResult(result, immediate);
            }
        }

        public void StopSpin()
        {
            for (int i = 0; i < activeControllers.Length; i++)
            {
                activeControllers[i].StopSpin();
            }
        }

        private void OnControllerStopped()
        {
            stoppedControllerCount++;
            if (stoppedControllerCount == activeControllers.Length && allReelsStoppedCallback != null)
            {
                allReelsStoppedCallback();
            }
        }

        public ReelObject[] GetReelObjects()
        {
            List<ReelObject> reels = new List<ReelObject>();
            for (int i = 0; i < activeControllers.Length; i++)
            {
                reels.AddRange(activeControllers[i].GetReelObjects());
            }
            return reels.ToArray();
        }

        /// <summary>
        /// The controller in play that shows a reel set (the first one when none is bound to it).
        /// </summary>
        public ReelController GetReelController(int reelSetIndex)
        {
            for (int i = 0; i < activeControllers.Length; i++)
            {
                if (activeControllers[i].ReelSetIndex == reelSetIndex)
                {
                    return activeControllers[i];
                }
            }
            return activeControllers.Length > 0 ? activeControllers[0] : null;
        }
    }
}
