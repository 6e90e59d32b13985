/*
 * Moves this object along a polyline of points over a fixed duration at constant speed. Awake
 * splits total progress among segments in proportion to their lengths, and FixedUpdate maps
 * elapsed time to a segment and interpolates within it. Travel restarts the run from the first
 * point.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class PointsTravelHelper : MonoBehaviour
    {
        /// <summary>
        /// One polyline segment: where it starts in overall progress (0 to 1) and what share of the
        /// total length it covers.
        /// </summary>
        public class ProgressProperties
        {
            public Vector3 startPoint;
            public Vector3 endPoint;
            public float startProgressRatio;
            public float progressProportion;

            public ProgressProperties(Vector3 startPoint, Vector3 endPoint, float startProgressRatio, float progressProportion)
            {
                this.startPoint = startPoint;
                this.endPoint = endPoint;
                this.startProgressRatio = startProgressRatio;
                this.progressProportion = progressProportion;
            }
        }

        [SerializeField] private Transform[] points;
        [SerializeField] private float duration;
        private ProgressProperties[] progressPropertieses;

        private bool traveling;
        private float durationCounter;

        private void Awake()
        {
            float totalLength = 0;

            for (int i = 0; i < points.Length - 1; i++)
            {
                totalLength += Vector3.Distance(points[i].position, points[i + 1].position);
            }

            // One entry per segment, so n points give n−1 segments.
            progressPropertieses = new ProgressProperties[points.Length - 1];

            float progressCounter = 0f;

            for (int i = 0; i < points.Length - 1; i++)
            {
                float distance = Vector3.Distance(points[i].position, points[i + 1].position);
                // Point positions are copied here in Awake, so later movement of the point
                // transforms does not change the path, except for the final snap to the last
                // point.
                progressPropertieses[i] = new ProgressProperties(points[i].position, points[i + 1].position, progressCounter / totalLength, distance / totalLength);
                // Example: segment lengths 3 and 1 give a total of 4; segment 0 starts at 0 with
                // share 0.75, segment 1 starts at 0.75 with share 0.25.
                progressCounter += distance;
            }
        }       

        public void Travel()
        {
            traveling = true;
            durationCounter = 0f;
        }

        private void FixedUpdate()
        {
            if (!traveling)
            {
                return;
            }

            // After time runs out, the next step snaps to the live position of the last point and
            // stops, so the path always ends exactly there.
            if (durationCounter >= duration)
            {
                traveling = false;
                transform.position = points[points.Length - 1].position;
                return;
            }

            // Uses fixed time steps, so a run of duration seconds takes about duration /
            // fixedDeltaTime physics ticks.
            durationCounter += Time.fixedDeltaTime;

            float progress = durationCounter / duration;

            if (progress >= 1f)
            {
                progress = 1f;
            }

            ProgressProperties targetProperties = GetProgressProperties(progress);
            // Maps overall progress to the local fraction of the segment: with the example above,
            // progress 0.8 lies in segment 1 at (0.8 − 0.75) / 0.25 = 0.2.
            transform.position = Vector3.Lerp(targetProperties.startPoint, targetProperties.endPoint, (progress - targetProperties.startProgressRatio) / targetProperties.progressProportion);
        }

        private ProgressProperties GetProgressProperties(float progress)
        {
            // Searches from the last segment backward and returns the first whose start is not
            // past progress. Segment 0 starts at 0, so non-negative progress always matches.
            for (int i = progressPropertieses.Length - 1; i >= 0; i--)
            {
                if (progress >= progressPropertieses[i].startProgressRatio)
                {
                    return progressPropertieses[i];
                }
            }

            return null;
        }  
    }
}
