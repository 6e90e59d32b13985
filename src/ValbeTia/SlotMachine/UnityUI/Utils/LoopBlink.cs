/*
 * Pulses an Image's alpha in cycles: a fade from dimAlpha up to brightAlpha, a fade back down,
 * then a hold at the last alpha for restTime, repeating without end. Nothing changes until the
 * startDelay coroutine sets started. The RGB values captured in Awake stay fixed and only alpha
 * moves. Each OnEnable restarts the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LoopBlink : MonoBehaviour
    {
        [SerializeField] private Image imageComponent;
        [SerializeField] private float restTime;
        [SerializeField] private float oneIterationDuration;
        [SerializeField] private float dimAlpha;
        [SerializeField] private float brightAlpha = 1;
        [SerializeField] private float startDelay;

        private bool resting;
        private float iterationCounter;
        /// <summary>
        /// Counts the fades finished in the current cycle. Two (up, then down) start the rest.
        /// </summary>
        private int iterationCompletedCounter;
        private float restCounter;
        private float startAlpha;
        private float endAlpha;
        private Color oriColor;
        private bool started;
        private Coroutine crTracker;


        private void Awake()
        {
            if (imageComponent == null)
            {
                imageComponent = GetComponent<Image>();
            }

            if (imageComponent == null)
            {
                return;
            }

            oriColor = imageComponent.color;
            StartIteration(true);


            // On an active object, Unity calls OnEnable right after Awake, and OnEnable stops this
            // coroutine through crTracker and starts a new one.
            crTracker = StartCoroutine(ExecuteStart());
        }


        private void Update()
        {
            if (!started) return;

            if (resting)
            {
                

                // With a restTime of zero, the frame after the rest begins starts the next
                // brighten fade.
                if (restCounter >= restTime)
                {
                    resting = false;
                    StartIteration(true);
                }

                restCounter += Time.deltaTime;
            }
            else
            {
                // The first finished fade starts the reverse fade, and the second ends the cycle.
                // The alpha is still written this frame. After StartIteration the counter is 0, so
                // it writes the new start alpha. On entering rest the counter is past the
                // duration, so the lerp factor exceeds 1, which Mathf.Lerp clamps, leaving
                // dimAlpha.
                if (iterationCounter >= oneIterationDuration)
                {

                    iterationCompletedCounter++;
                    if (iterationCompletedCounter >= 2)
                    {
                        resting = true;
                        restCounter = 0;
                        iterationCompletedCounter = 0;
                    }
                    else
                    {
                        StartIteration(false);
                    }
                }

                imageComponent.color = new Color(oriColor.r, oriColor.g, oriColor.b, Mathf.Lerp(startAlpha, endAlpha, iterationCounter / oneIterationDuration));
                iterationCounter += Time.deltaTime;
            }



        }

        /// <summary>
        /// true fades from dim to bright and false from bright to dim. Either way the fade timer
        /// resets.
        /// </summary>
        private void StartIteration(bool toBright)
        {
            this.startAlpha = toBright ? dimAlpha : brightAlpha;
            this.endAlpha = toBright ? brightAlpha : dimAlpha;
            this.iterationCounter = 0;
        }

        private IEnumerator ExecuteStart()
        {
         
            yield return new WaitForSeconds(startDelay);
            started = true;
        }

        private void OnEnable()
        {
            started = false;

            if (crTracker!=null)
            {
                StopCoroutine(crTracker);
            }

            crTracker = StartCoroutine(ExecuteStart());
        }

        /// <summary>
        /// Halts blinking and rewinds to the start of a brighten fade, but leaves resting and the
        /// finished-fade count as they were. Blinking resumes only when a pending delay coroutine
        /// finishes or the next OnEnable starts one. Unity also calls a method named Reset in the
        /// editor when the component is added or reset.
        /// </summary>
        public void Reset()
        {
           
            started = false;
            StartIteration(true);
        }


    }
}
