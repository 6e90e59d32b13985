/*
 * Rotates the object about its local Z axis by totalAngle over duration, then stops and calls a
 * one-shot callback. StartSpin samples the curve into segments, and each segment's share of the
 * angle is proportional to its sampled value, so the curve acts as a speed profile rather than a
 * position. Update feeds elapsed time to ApplyProgress, which maps it through GetRotation.
 * Rotation is added to the Z angle captured at StartSpin, and SnapToFinal needs an earlier
 * StartSpin so that segments exist.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class CurveRotator : MonoBehaviour
    {
        private class SegementProperties
        {
            public float progress;
            public float curveMark;
            public float globalRotationMark;
            public float localRotationMark;
        }

        [SerializeField] private AnimationCurve curve;
        [SerializeField] private float duration;
        /// <summary>
        /// Multiplies the computed angle, so its sign sets the direction of rotation.
        /// </summary>
        [SerializeField] private int direction;
        [SerializeField] private float totalAngle;
        /// <summary>
        /// Number of curve samples. It must be above zero and the samples must not sum to zero,
        /// since each segment's share divides by that sum.
        /// </summary>
        [SerializeField] private int curveSegmentEvaluateCount;
        [SerializeField] private bool playOnEnable;

        private float durationCounter;
        private bool spining;
        private SegementProperties[] currentSegments;
        private Action spinCompletedCallback;
        private float initialEuler;


        public void StartSpin(Action spinCompletedCallback = null)
        {
            spining = true;
            durationCounter = 0;
            currentSegments = EvaluateSegments();
            this.spinCompletedCallback = spinCompletedCallback;
            // Captured after the segments are built, so the spin adds to the current angle instead
            // of starting from zero.
            this.initialEuler = transform.localEulerAngles.z;
        }

        public void StartSpin(float totalAngle, float duration, Action spinCompletedCallback = null)
        {
            this.totalAngle = totalAngle;
            this.duration = duration;
            StartSpin(spinCompletedCallback);
        }

        public void SnapToFinal()
        {
            ApplyProgress(1);
        }

        private void OnEnable()
        {
            if (playOnEnable)
            {
                StartSpin();
            }
        }

        private void Update()
        {
            if (spining)
            {
                durationCounter += Time.deltaTime;
                ApplyProgress(durationCounter / duration);
            }
        }


        private void ApplyProgress(float timeProgress)
        {
            var rot = GetRotation(timeProgress);
            // At progress 1 or more, GetRotation returns totalAngle, so the final pose is exactly
            // the initial angle plus totalAngle × direction.
            transform.localEulerAngles = new Vector3(0, 0, this.initialEuler + rot * direction);

            if (timeProgress >= 1)
            {
                spining = false;
                if (spinCompletedCallback != null)
                {
                    spinCompletedCallback();
                    spinCompletedCallback = null;
                }
                return;
            }
        }

        /// <summary>
        /// Samples the curve at a / count for each segment start. Example: count 4 with samples 1,
        /// 1, 2, 4 sums to 8, giving shares 0.125, 0.125, 0.25 and 0.5. For totalAngle 360 the
        /// local marks are 45, 45, 90 and 180, and the running global marks are 45, 90, 180 and
        /// 360.
        /// </summary>
        private SegementProperties[] EvaluateSegments()
        {
            SegementProperties[] props = new SegementProperties[curveSegmentEvaluateCount];
            float totalCurveMark = 0;

            for (int a = 0; a < props.Length; a++)
            {
                var seg = new SegementProperties();
                seg.progress = a / (float)(props.Length);
                seg.curveMark = this.curve.Evaluate(seg.progress);
                totalCurveMark += seg.curveMark;
                props[a] = seg;
            }

            float add = 0;
            for (int a = 0; a < props.Length; a++)
            {
                var rComp = props[a].curveMark / totalCurveMark;
                props[a].localRotationMark = rComp * totalAngle;
                props[a].globalRotationMark = (add + rComp) * totalAngle;
                add += rComp;
            }

            return props;
        }

        /// <summary>
        /// Finds the segment whose time range holds progress, then adds that segment's local angle,
        /// scaled by how far progress is through it, to the running angle of the earlier segments.
        /// Example with the four segments above: progress 0.6 falls in the third segment
        /// (0.5–0.75), 0.4 of the way in, giving 90 + 0.4 × 90 = 126. Progress of 1 or more matches
        /// no segment and returns totalAngle.
        /// </summary>
        private float GetRotation(float progress)
        {

            for (int a = 0; a < currentSegments.Length; a++)
            {
                var startPoint = currentSegments[a].progress;
                var endPoint = a < currentSegments.Length - 1 ? currentSegments[a + 1].progress : 1;

                if (progress >= startPoint && progress < endPoint)
                {
                    var diff = (progress - startPoint) / (endPoint - startPoint);
                    var accu = a == 0 ? 0 : currentSegments[a - 1].globalRotationMark;
                    return accu + diff * currentSegments[a].localRotationMark;
                }
            }

            return this.totalAngle;
        }

    }
}
