/*
 * Accelerates reels from standstill to full speed along a curve, just as the single-setting
 * executor does, but takes every tuning value from a PresentProperties entry chosen by the spin's
 * SpinVariant. ExecuteSpinReels picks the entry, then starts the reels either at once or one per
 * interval through ReelStartExecution. FixedUpdate advances each started reel's entry in the
 * shared list and removes it at maturity. remainingReelToSpin holds completion back until the
 * staggered start has finished. The chosen entry's forcePresentFinish decides whether
 * SpinCompleted follows the last matured reel or the last started one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class AcceleratedSpinExecutorV2 : ReelSpinExecutor
    {
        /// <summary>
        /// One acceleration setup per SpinVariant, set in the inspector. Every spin picks the
        /// matching entry.
        /// </summary>
        [System.Serializable]
        public class PresentProperties
        {
            public SpinVariant spinVariant;
            public AnimationCurve curve;
            public float minSpeed;
            public float maxSpeed;
            public float accelerateDuration;
            public float reelStartSpinInterval;
            public bool forcePresentFinish = true;

            public PresentProperties()
            {

            }
        }

        /// <summary>
        /// Pairs a reel with the time it has spent accelerating. The constructor zeroes the reel's
        /// speed and starts it, so adding an entry is what starts a reel.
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

        [SerializeField] private PresentProperties[] presentPropertieses;

        private List<ReelAccelerateProperties> reelAcceleratePropertieses = new List<ReelAccelerateProperties>();

        private bool accelerating;
        private Coroutine reelStartExecutionCoroutine;
        private bool handlingForeground;
        private Dictionary<ReelObject, bool> foregroundHandlingStatus;
        private int currentAcceleratedIndex;
        private int remainingReelToSpin;
        private PresentProperties currentPresentProperties;

        /// <summary>
        /// Uses the first entry until a spin picks one, so GetSpinSpeed has a value before the
        /// first spin. This requires the array to have at least one entry.
        /// </summary>
        private void Awake()
        {
            currentPresentProperties = presentPropertieses[0];
        }

        protected override void ExecuteSpinReels(SpinVariant spinVariant, ReelObject[] reelObjects)
        {
            accelerating = true;
            handlingForeground = true;

            if (reelStartExecutionCoroutine != null)
            {
                StopCoroutine(reelStartExecutionCoroutine);
            }

            reelAcceleratePropertieses = new List<ReelAccelerateProperties>();

            // The entry is chosen before any reel starts, because the start branch below, the
            // stagger coroutine and every later FixedUpdate step all read it.
            currentPresentProperties = GetPresentProperties(spinVariant);
            for (int i = 0; i < reelObjects.Length; i++)
            {
                reelObjects[i].ResetSymbolsPosition();
            }

            // With a zero interval, all reels start in this call and none remain to stagger. If
            // completion is not tied to maturing, it is reported now, and the base class delays
            // the callback to the end of the frame.
            if (currentPresentProperties.reelStartSpinInterval == 0)
            {
                for (int i = 0; i < reelObjects.Length; i++)
                {
                    reelAcceleratePropertieses.Add(new ReelAccelerateProperties(reelObjects[i]));
                }

                remainingReelToSpin = 0;

                if (!currentPresentProperties.forcePresentFinish)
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
        }

        /// <summary>
        /// Skipping cancels any staggered start, so reels not yet started stay unstarted. It also
        /// sets the started reels to full speed and clears accelerating, after which no
        /// maturity-based completion is reported.
        /// </summary>
        protected override void ExecuteSkipExecution()
        {
            if (reelStartExecutionCoroutine != null)
            {
                StopCoroutine(reelStartExecutionCoroutine);
            }

            if (accelerating)
            {
                for (int i = 0; i < reelAcceleratePropertieses.Count; i++)
                {
                    reelAcceleratePropertieses[i].reelObject.spinSpeed = currentPresentProperties.maxSpeed;
                }

                accelerating = false;
            }
        }

        /// <summary>
        /// Matures the first entry for this reel immediately: full speed, reported, then removed. A
        /// reel that is not in the list is ignored. Completion is reported only while accelerating
        /// is still set, so not after a skip.
        /// </summary>
        public override void ForceMaturizeReelExecution(ReelObject reelObject)
        {
            for (int i = 0; i < reelAcceleratePropertieses.Count; i++)
            {
                if (reelAcceleratePropertieses[i].reelObject == reelObject)
                {
                    reelAcceleratePropertieses[i].reelObject.spinSpeed = currentPresentProperties.maxSpeed;

                    IndividualReelSpinMatured(reelAcceleratePropertieses[i].reelObject);
                    reelAcceleratePropertieses.RemoveAt(i);

                    if (accelerating && reelAcceleratePropertieses.Count <= 0 && remainingReelToSpin <= 0)
                    {
                        accelerating = false;
                        if (currentPresentProperties.forcePresentFinish)
                        {
                            SpinCompleted();
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the full speed of the current entry, which is the speed every matured reel is
        /// left at.
        /// </summary>
        public override float GetSpinSpeed()
        {
            return currentPresentProperties.maxSpeed;
        }

        void FixedUpdate()
        {
            if (accelerating)
            {
                // Iterates backwards because matured entries are removed during the loop. Example:
                // with accelerateDuration 1 and fixedDeltaTime 0.02, p is 0.5 after 25 steps;
                // after about 50 steps p reaches 1 and the reel snaps to maxSpeed and is reported.
                // progress is measured against the entry chosen for this spin.
                for (int i = reelAcceleratePropertieses.Count - 1; i >= 0; i--)
                {
                    ReelAccelerateProperties reelAcceleratePropertyProperties = reelAcceleratePropertieses[i];
                    reelAcceleratePropertyProperties.durationCounter += Time.fixedDeltaTime;

                    float p = reelAcceleratePropertyProperties.durationCounter / currentPresentProperties.accelerateDuration;
                    float v = Mathf.LerpUnclamped(currentPresentProperties.minSpeed, currentPresentProperties.maxSpeed, currentPresentProperties.curve.Evaluate(p));

                    reelAcceleratePropertyProperties.reelObject.spinSpeed = v;

                    if (p >= 1f)
                    {
                        reelAcceleratePropertyProperties.reelObject.spinSpeed = currentPresentProperties.maxSpeed;

                        IndividualReelSpinMatured(reelAcceleratePropertyProperties.reelObject);
                        reelAcceleratePropertieses.RemoveAt(i);

                        if (reelAcceleratePropertieses.Count <= 0 && remainingReelToSpin <= 0)
                        {
                            accelerating = false;
                            if (currentPresentProperties.forcePresentFinish)
                            {
                                SpinCompleted();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts one reel per interval, in array order. The count is lowered and the reel added
        /// before the first yield, so the count is already lowered when that reel's maturity is
        /// checked. Example: 4 reels at 0.25 s start at 0, 0.25, 0.5 and 0.75 s.
        /// </summary>
        IEnumerator ReelStartExecution()
        {
            currentAcceleratedIndex = 0;
            while (currentAcceleratedIndex < reelObjects.Length)
            {
                remainingReelToSpin--;

                reelAcceleratePropertieses.Add(new ReelAccelerateProperties(reelObjects[currentAcceleratedIndex]));

                yield return new WaitForSeconds(currentPresentProperties.reelStartSpinInterval);
                currentAcceleratedIndex++;
            }

            if (!currentPresentProperties.forcePresentFinish)
            {
                SpinCompleted();
            }
        }

        /// <summary>
        /// Returns the first entry whose spinVariant matches, in array order, and null when no
        /// entry matches.
        /// </summary>
        private PresentProperties GetPresentProperties(SpinVariant spinVariant)
        {
            for (int i = 0; i < presentPropertieses.Length; i++)
            {
                if (presentPropertieses[i].spinVariant == spinVariant)
                {
                    return presentPropertieses[i];
                }
            }

            return null;
        }
    }
}
