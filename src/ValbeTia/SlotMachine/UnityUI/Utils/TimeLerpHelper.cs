using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// Reports progress from 0 to 1 through progressReportEvent every frame for a given number of
    /// seconds. StartLerpInSeconds resets the counter, and Update reports and advances it until the
    /// duration is reached.
    /// </summary>
    public class TimeLerpHelper : MonoBehaviour
    {
        #region inspector
        [SerializeField]
        private FloatEvent progressReportEvent;
        #endregion

        private float counter;
        private float targetDuration;
        private bool counting;

        public void StartLerpInSeconds(float duration)
        {
            // Calling this during a run restarts it from 0 with the new duration.
            targetDuration = duration;
            counter = 0f;
            counting = true;
        }

        private void Update()
        {
            if (counting)
            {
                // The frame that reaches the duration still reports before stopping. With 2
                // seconds and a counter of 2.01, counting ends and progress 1 is the last report.
                if (counter >= targetDuration)
                {
                    counting = false;
                }

                // Measured before this frame's deltaTime is added, so the first report is 0.
                float progress = counter / targetDuration;
                if (progress > 1f) progress = 1f;

                progressReportEvent.Invoke(progress);

                counter += Time.deltaTime;
            }
        }
    }
}
