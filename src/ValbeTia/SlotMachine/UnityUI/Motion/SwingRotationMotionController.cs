/*
 * Swings the target transform back and forth around its local Z axis, flipping the sign of the
 * angle on each swing. SetRotate cancels any running tween, snaps the rotation to zero and, when
 * asked, starts the first swing. Update then starts each later swing once the elapsed counter
 * reaches the current interval. Each swing picks a random angle and a random interval, and the
 * interval is also the tween's duration, so a new swing starts as the previous one ends.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Motion
{
    public class SwingRotationMotionController : MonoBehaviour
    {
        [SerializeField] private Transform targetTransform;
        [SerializeField] private float     iterateAngleMin;
        [SerializeField] private float     iterateAngleMax;
        [SerializeField] private float     intervalMin;
        [SerializeField] private float     intervalMax;

        [SerializeField] private LeanTweenType easeType = LeanTweenType.linear;


        private bool  rotating;
        private int   direction;
        private float intervalCounter;
        private float nextInterval;
        private float currAngle;
        private int   tweenId = -1;

        private void Awake()
        {
            // Direction is set only here, so a swing restarted by SetRotate keeps alternating from
            // where it stopped rather than always starting positive.
            direction = 1;
        }

        /// <summary>
        /// Handle swing of avatar
        /// </summary>
        /// <param name="startRotate">Start Swing</param>
        public void SetRotate(bool startRotate)
        {
            // A value of -1 means no tween has been started yet. Otherwise the running tween is
            // cancelled before the snap to zero, so it cannot keep rotating afterwards.
            if (tweenId != -1)
            {
                LeanTween.cancel(tweenId);
            }

            targetTransform.localEulerAngles = Vector3.zero;
            if (startRotate)
            {
                PerformRotate();
            }

            rotating = startRotate;
        }

        private void Update()
        {
            if (rotating)
            {
                if (intervalCounter >= nextInterval)
                {
                    PerformRotate();
                    intervalCounter = 0;
                }

                intervalCounter += Time.deltaTime;
            }
        }

        private void PerformRotate()
        {
            CaptureNextInterval();
            // For example, with a range of 5 to 15 and direction -1, the angle falls between -15
            // and -5.
            currAngle = UnityEngine.Random.Range(iterateAngleMin, iterateAngleMax) * direction;
            direction = -direction;
            // Using nextInterval as the tween duration makes the swing end just as Update triggers
            // the next one.
            tweenId = LeanTween.rotateLocal(targetTransform.gameObject, new Vector3(0, 0, currAngle), nextInterval)
                .setEase(easeType).uniqueId;
        }

        private void CaptureNextInterval()
        {
            intervalCounter = 0;
            nextInterval    = UnityEngine.Random.Range(intervalMin, intervalMax);
        }

        /// <summary>
        /// Sine gives x and cosine gives y, so 0 degrees gives (0, 1) and 90 degrees gives (1, 0).
        /// </summary>
        private Vector2 GetDirectionVector(float angle)
        {
            angle *= Mathf.Deg2Rad;
            return new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
        }
    }
}
