/*
 * Runs a reel spin by starting reels and accelerating each one from standstill to full speed along
 * a curve, one physics step at a time. ExecuteSpinReels starts the reels either all at once or one
 * per interval through the ReelStartExecution coroutine. Each started reel gets an entry in a
 * shared list that FixedUpdate advances, and an entry is removed when its reel matures.
 * remainingReelToSpin counts reels that have not started yet, so completion also waits for a
 * staggered start. forcePresentFinish sets when SpinCompleted fires: after every reel matures, or
 * as soon as every reel has started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class AcceleratedSpinExecutor : ReelSpinExecutor
    {
        /// <summary>
        /// Pairs a reel with the time it has spent accelerating. Building an entry sets the reel's
        /// speed to zero and starts it spinning, so adding an entry to the list is what starts a
        /// reel.
        /// </summary>
        public class ReelAccelerateProperties
        {
            public ReelObject reelObject;
            public float durationCounter;

            public ReelAccelerateProperties(ReelObject reelObject)
            {
                this.reelObject = reelObject;
                durationCounter = 0;
                reelObject.spinSpeed = 0f;

                reelObject.StartSpin();
            }
        }

        /// <summary>
        /// Maps acceleration progress (0 at start, 1 at accelerateDuration) to a blend factor
        /// between minSpeed and maxSpeed. The blend is unclamped, so curve values outside 0..1 push
        /// the speed past those bounds.
        /// </summary>
        [SerializeField] private AnimationCurve curve;
        [SerializeField] private float minSpeed;
        [SerializeField] private float maxSpeed;
        [SerializeField] private float accelerateDuration;
        [SerializeField] private float reelStartSpinInterval;
        [SerializeField] private bool forcePresentFinish = true;

        private List<ReelAccelerateProperties> reelAcceleratePropertieses = new List<ReelAccelerateProperties>();
        private bool accelerating;
        private Coroutine reelStartExecutionCoroutine;
        private bool handlingForeground;
        private Dictionary<ReelObject, bool> foregroundHandlingStatus;
        private List<Coroutine> presentCoroutine;
        private int currentAcceleratedIndex;
        private int remainingReelToSpin;

        protected override void ExecuteSpinReels(SpinVariant variant, ReelObject[] reelObjects)
        {
            accelerating = true;
            handlingForeground = true;

            // A new spin cancels any staggered start that is still running and replaces the list,
            // so reels left over from the previous spin are no longer advanced here.
            if (reelStartExecutionCoroutine != null)
            {
                StopCoroutine(reelStartExecutionCoroutine);
            }

            reelAcceleratePropertieses = new List<ReelAccelerateProperties>();

            for (int i = 0; i < reelObjects.Length; i++)
            {
                reelObjects[i].ResetSymbolsPosition();
            }

            // With no interval, every reel starts now and none is left to stagger. If completion
            // is not tied to maturing, it is reported immediately, though the base class delays
            // the callback to the end of the frame.
            if (reelStartSpinInterval == 0)
            {
                for (int i = 0; i < reelObjects.Length; i++)
                {
                    reelAcceleratePropertieses.Add(new ReelAccelerateProperties(reelObjects[i]));
                }

                remainingReelToSpin = 0;

                if (!forcePresentFinish)
                {
                    SpinCompleted();
                }
            }
            else
            {
                remainingReelToSpin = reelObjects.Length;
                reelStartExecutionCoroutine = StartCoroutine(ReelStartExecution());
            }

            foregroundHandlingStatus = new Dictionary<ReelObject, bool>();
            for (int i = 0; i < reelObjects.Length; i++)
            {
                foregroundHandlingStatus.Add(reelObjects[i], false);
            }

            presentCoroutine = new List<Coroutine>();
        }

        protected override void ExecuteSkipExecution()
        {
            if (reelStartExecutionCoroutine != null)
            {
                StopCoroutine(reelStartExecutionCoroutine);
            }

            // Skipping sets every started reel to full speed and clears accelerating. After that,
            // neither FixedUpdate nor ForceMaturizeReelExecution reports completion, and reels
            // whose staggered start was cancelled above are never started.
            if (accelerating)
            {
                for (int i = 0; i < reelAcceleratePropertieses.Count; i++)
                {
                    reelAcceleratePropertieses[i].reelObject.spinSpeed = maxSpeed;
                }

                accelerating = false;
            }

            if (presentCoroutine != null)
            {
                for (int i = 0; i < presentCoroutine.Count; i++)
                {
                    if (presentCoroutine[i] != null)
                    {
                        StopCoroutine(presentCoroutine[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Matures one reel immediately: it is set to full speed, reported and removed from the
        /// list. Only the first matching entry is handled, and a reel that is not in the list is
        /// ignored. Completion also requires accelerating to still be true, so nothing is reported
        /// after a skip.
        /// </summary>
        public override void ForceMaturizeReelExecution(ReelObject reelObject)
        {
            for (int i = 0; i < reelAcceleratePropertieses.Count; i++)
            {
                if (reelAcceleratePropertieses[i].reelObject == reelObject)
                {
                    reelAcceleratePropertieses[i].reelObject.spinSpeed = maxSpeed;

                    IndividualReelSpinMatured(reelAcceleratePropertieses[i].reelObject);
                    reelAcceleratePropertieses.RemoveAt(i);

                    if (accelerating && reelAcceleratePropertieses.Count <= 0 && remainingReelToSpin <= 0)
                    {
                        accelerating = false;
                        if (forcePresentFinish)
                        {
                            SpinCompleted();
                        }
                    }
                    break;
                }
            }
        }
		
		/// <summary>
		/// Returns the speed every reel is left at after maturing, not any reel's current speed.
		/// </summary>
		public override float GetSpinSpeed () {
			return maxSpeed;
		}

        void FixedUpdate()
        {
            if (accelerating)
            {
                // Walks the list backwards because matured entries are removed inside the loop.
                // Example: with accelerateDuration 0.5 and fixedDeltaTime 0.02, p reaches 0.5
                // after 12 steps; after about 25 steps p reaches 1, the speed snaps to maxSpeed
                // and the reel is reported.
                for (int i = reelAcceleratePropertieses.Count - 1; i >= 0; i--)
                {
                    ReelAccelerateProperties reelAcceleratePropertyProperties = reelAcceleratePropertieses[i];
                    reelAcceleratePropertyProperties.durationCounter += Time.fixedDeltaTime;

                    float p = reelAcceleratePropertyProperties.durationCounter / accelerateDuration;
                    float v = Mathf.LerpUnclamped(minSpeed, maxSpeed, curve.Evaluate(p));

                    reelAcceleratePropertyProperties.reelObject.spinSpeed = v;

                    if (p >= 1f)
                    {
                        reelAcceleratePropertyProperties.reelObject.spinSpeed = maxSpeed;

                        IndividualReelSpinMatured(reelAcceleratePropertyProperties.reelObject);
                        reelAcceleratePropertieses.RemoveAt(i);

                        if (reelAcceleratePropertieses.Count <= 0 && remainingReelToSpin <= 0)
                        {
                            accelerating = false;
                            if (forcePresentFinish)
                            {
                                SpinCompleted();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts reels one per interval, in array order. Example: 5 reels with a 0.1 s interval
        /// start at 0, 0.1, 0.2, 0.3 and 0.4 s. remainingReelToSpin reaches 0 when the last reel is
        /// added. With forcePresentFinish off, completion comes after the final wait, at about 0.5
        /// s.
        /// </summary>
        IEnumerator ReelStartExecution()
        {
            currentAcceleratedIndex = 0;
            while (currentAcceleratedIndex < reelObjects.Length)
            {
                reelAcceleratePropertieses.Add(new ReelAccelerateProperties(reelObjects[currentAcceleratedIndex]));
                Debug.LogError("heyy");
                remainingReelToSpin--;

                yield return new WaitForSeconds(reelStartSpinInterval);
                currentAcceleratedIndex++;
            }

            if (!forcePresentFinish)
            {
                SpinCompleted();
            }
        }
    }
}
