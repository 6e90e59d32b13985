/*
 * Pulses a Transform's local scale between lowScaleValue and highScaleValue in cycles: grow,
 * shrink, then rest for restTime, repeating. Update does nothing until the startDelay coroutine
 * sets started. Unlike LoopBlink, once the delay has elapsed it is not started again on later
 * enables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LoopScale : MonoBehaviour
    {
        [SerializeField] private Transform targetTransform;
        [SerializeField] private float restTime;
        [SerializeField] private float oneIterationDuration;
        [SerializeField] private Vector3 lowScaleValue = Vector3.zero;
        [SerializeField] private Vector3 highScaleValue = Vector3.one;
        [SerializeField] private float startDelay;

        private bool resting;
        private float iterationCounter;
        private int iterationCompletedCounter;
        private float restCounter;

        private Vector3 startScaleValue;
        private Vector3 endScaleValue;

        private bool started;

        private void Awake()
        {
            // Falls back to this object's own Transform.
            if (targetTransform == null)
            {
                targetTransform = GetComponent<Transform>();
            }

            if (targetTransform == null)
            {
                return;
            }

            // Prepares the first fade as a grow from low to high scale.
            StartIteration(true);
        }

        private void OnEnable()
        {
            // Started on each enable until the delay has elapsed, since disabling the object
            // stops the coroutine.
            if (!started && targetTransform != null)
            {
                StartCoroutine(ExecuteStart());
            }
        }


        private void Update()
        {
            if (!started) return;

            if (resting)
            {


                if (restCounter >= restTime)
                {
                    resting = false;
                    StartIteration(true);
                }

                restCounter += Time.deltaTime;
            }
            else
            {
                // The first finished fade reverses direction, and the second starts the rest. On
                // entering rest the lerp factor is past 1, which Vector3.Lerp clamps, so the scale
                // lands on lowScaleValue.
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

                // Example: low 0, high 1 and a duration of 0.5 s; 0.2 s into a grow the scale is
                // 0.4 on each axis.
                targetTransform.localScale = Vector3.Lerp(startScaleValue, endScaleValue, iterationCounter / oneIterationDuration);
                iterationCounter += Time.deltaTime;
            }



        }

        /// <summary>
        /// true sets a grow from low to high scale and false a shrink from high to low. Either way
        /// the fade timer resets.
        /// </summary>
        private void StartIteration(bool toBright)
        {
            this.startScaleValue = toBright ? lowScaleValue : highScaleValue;
            this.endScaleValue = toBright ? highScaleValue : lowScaleValue;
            this.iterationCounter = 0;
        }

        private IEnumerator ExecuteStart()
        {

            yield return new WaitForSeconds(startDelay);
            started = true;
        }

    }
}
