/*
 * Shakes a group of transforms together around their starting local positions. Awake records each
 * target's local position, and every shake step then adds a random amount to a running angle,
 * picks a random radius, and tweens all targets with LeanTween to origin plus that offset over a
 * random duration. While shaking, Update starts the next step once the elapsed time passes that
 * duration plus intervalCheckOffset. SetShake cancels the running tweens, then starts a step or
 * moves the targets back to their recorded positions.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Motion
{
    public class CircleShakeMotionController : MonoBehaviour
    {
        [SerializeField]
        private Transform[] targetTransforms;

        [SerializeField]
        private float iterateAngleMin;

        [SerializeField]
        private float iterateAngleMax;

        [SerializeField]
        private float iterateRadiusMin;

        [SerializeField]
        private float iterateRadiusMax;

        [SerializeField]
        private float intervalMin;

        [SerializeField]
        private float intervalMax;

        [SerializeField]
        private float intervalCheckOffset;

        [SerializeField]
        private LeanTweenType easeType = LeanTweenType.linear;

        private bool shaking;
        /// <summary>
        /// Seconds since the latest step started, summed from Time.deltaTime.
        /// </summary>
        private float intervalCounter;
        /// <summary>
        /// Serves as both the tween duration and the base wait before the next step.
        /// </summary>
        private float nextInterval;

        private Vector3[] originPos;
        /// <summary>
        /// Kept across steps and never reset, so each step turns further from the previous
        /// direction, even after a stop and restart.
        /// </summary>
        private float currAngle;

        private int[] tweenIds;

        private void Awake()
        {
            originPos = new Vector3[targetTransforms.Length];
            tweenIds = new int[targetTransforms.Length];

            for (var i = 0; i < targetTransforms.Length; i++)
            {
                originPos[i] = targetTransforms[i].localPosition;
            }
        }

        public void SetShake(bool startShake      )
        {
            shaking = startShake;

            // Cancelling first keeps old tweens from moving the targets after ResetPos or from
            // competing with the tweens of a new step.
            if(tweenIds != null)
            {
                for (var i = 0; i < tweenIds.Length; i++)
                {
                    LeanTween.cancel(tweenIds[i]);
                }
            }

            if (shaking)
            {
                PerformShake();
            }
            else
            {
                ResetPos();
            }
        }

        void Update()
        {
            if (shaking)
            {
                // Example: nextInterval 0.2 and intervalCheckOffset 0.05 start the next step once
                // at least 0.25 seconds have accumulated, so a positive offset leaves a short
                // pause after each tween ends.
                if (intervalCounter >= nextInterval + intervalCheckOffset)
                {
                    PerformShake();
                    intervalCounter = 0;
                }

                // Added after the check, so the frame that starts a step still counts toward the
                // next wait.
                intervalCounter += Time.deltaTime;
            }
        }

        private void ResetPos()
        {
            for (var i = 0; i < targetTransforms.Length; i++)
            {
                targetTransforms[i].localPosition = originPos[i];
            }
        }

        private void PerformShake()
        {
            if (tweenIds == null)
            {
                tweenIds = new int[targetTransforms.Length];
            }

            CaptureNextInterval();

            // In degrees, as GetDirectionVector converts to radians.
            currAngle += Random.Range(iterateAngleMin, iterateAngleMax);

            // The Vector2 direction widens to a Vector3 with z of 0, so the offset lies in the
            // local x-y plane and has length equal to the random radius.
            Vector3 targetPos = GetDirectionVector(currAngle) * Random.Range(iterateRadiusMin, iterateRadiusMax);
            for (var i = 0; i < targetTransforms.Length; i++)
            {
                // Every target gets the same offset and duration, so they move together; the ids
                // are stored for cancel in SetShake.
                tweenIds[i] = LeanTween.moveLocal(targetTransforms[i].gameObject, originPos[i] + targetPos, nextInterval)
                    .setEase(easeType).uniqueId;
            }
        }

        private void CaptureNextInterval()
        {
            intervalCounter = 0;

            nextInterval = Random.Range(intervalMin, intervalMax);
        }

        private Vector2 GetDirectionVector(float angle)
        {
            angle *= Mathf.Deg2Rad;

            // Sine for x and cosine for y make 0 degrees point along +y and 90 degrees along +x,
            // so the angle grows clockwise; 90 gives (1, 0).
            return new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
        }
    }
}
