/*
 * Maps a progress value onto the configured start-to-end range and sends the result through a
 * float event. The bounds can be changed at runtime.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils {
    public class FloatRangeHelper : MonoBehaviour {

        #region Serialize fields

        [SerializeField]
        private float startValue;
        [SerializeField]
        private float endValue;
        [SerializeField]
        private FloatEvent reportEvent;

        #endregion

        #region Public methods

        public void ReportValue(float progress) {
            // Mathf.Lerp clamps progress to 0..1. With start 10, end 20 and progress 0.25, it
            // reports 12.5.
            reportEvent.Invoke(Mathf.Lerp(startValue, endValue, progress));
        }
        
        public void SetStartValue(float value) {
            startValue = value;
        }

        public void SetEndValue(float value) {
            endValue = value;
        }

        #endregion

    }

}
