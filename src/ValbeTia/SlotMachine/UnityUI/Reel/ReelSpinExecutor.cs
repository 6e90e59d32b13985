/*
 * Base for strategies that set reels spinning. A controller first registers its callbacks with
 * Setup, then calls SpinReel, which stores the reels for subclasses and hands them to
 * ExecuteSpinReels. Subclasses report each reel reaching full speed through
 * IndividualReelSpinMatured and the end of the spin through SpinCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public abstract class ReelSpinExecutor : MonoBehaviour
    {
        public enum SpinVariant
        {
            NormalSpin,//0
            QuickSpin//1
        }

        protected ReelObject[] reelObjects;

        private Action onReelSpinCompletedCallback;
        private Action<ReelObject> onIndividualReelSpinMaturedCallback;

        /// <summary>
        /// Must be called before any spin, because IndividualReelSpinMatured invokes its callback
        /// without a null check.
        /// </summary>
        public void Setup(Action onReelSpinCompletedCallback, Action<ReelObject> onIndividualReelSpinMaturedCallback)
        {
            this.onReelSpinCompletedCallback = onReelSpinCompletedCallback;
            this.onIndividualReelSpinMaturedCallback = onIndividualReelSpinMaturedCallback;
        }

        public void SpinReel(SpinVariant spinVariant, ReelObject[] reelObjects)
        {
            this.reelObjects = reelObjects;
            ExecuteSpinReels(spinVariant, reelObjects);
        }

        protected abstract void ExecuteSpinReels(SpinVariant variant, ReelObject[] reelObjects);

        public void SkipExecution () {
            ExecuteSkipExecution ();
        }

        protected abstract void ExecuteSkipExecution();
		
		public abstract float GetSpinSpeed();

        protected void IndividualReelSpinMatured(ReelObject reelObject)
        {
            onIndividualReelSpinMaturedCallback.Invoke(reelObject);
        }

        /// <summary>
        /// The completion callback is delayed until the end of the current frame through a
        /// coroutine, so it never runs inside the subclass call that reported it.
        /// </summary>
        protected void SpinCompleted()
        {
            StartCoroutine(ExecuteSpinCompleted());
        }

        private IEnumerator ExecuteSpinCompleted()
        {
            yield return new WaitForEndOfFrame();
            if (onReelSpinCompletedCallback != null)
            {
                onReelSpinCompletedCallback.Invoke();
            }
        }

        public abstract void ForceMaturizeReelExecution(ReelObject reelObject);
    }
}
