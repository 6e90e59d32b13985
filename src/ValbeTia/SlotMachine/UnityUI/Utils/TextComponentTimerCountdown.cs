// Project class (was missing): a Text that counts a tournament's remaining time down, second by second.
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class TextComponentTimerCountdown : MonoBehaviour
    {
        [SerializeField]
        private Text text;

        private float totalDuration;
        private float remainingSecs;
        private bool counting;

        public void Setup(float totalDuration)
        {
            this.totalDuration = totalDuration;
            Execute(totalDuration);
        }

        public void Execute(float remainingSecs)
        {
            // Clamps to between 0 and totalDuration, so with a total of 60, Execute(90) gives 60.
            // Without a positive total, only negative values are clamped.
            this.remainingSecs = Mathf.Clamp(remainingSecs, 0f, totalDuration > 0f ? totalDuration : remainingSecs);
            counting = this.remainingSecs > 0f;
            Show();
        }

        private void Update()
        {
            if (!counting)
                return;
            // Stops at zero, and counting stays off until Execute is called again.
            remainingSecs = Mathf.Max(0f, remainingSecs - Time.deltaTime);
            counting = remainingSecs > 0f;
            Show();
        }

        private void Show()
        {
            if (text == null)
                return;
            // Rounds up, so 0.2 s shows "00:01" until it reaches zero, and 125.5 s shows "02:06".
            int secs = Mathf.CeilToInt(remainingSecs);
            text.text = string.Format("{0:00}:{1:00}", secs / 60, secs % 60);
        }
    }
}
