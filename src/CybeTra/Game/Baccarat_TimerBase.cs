// Shared part of missing project classes (a base written with them, not in the code): the betting countdown shared by the landscape and portrait timer views.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// Counts whole seconds down to 0 on a Text. The timer object is shown while it runs.
    /// </summary>
    public abstract class Baccarat_TimerBase : MonoBehaviour
    {
        [SerializeField] protected GameObject timerContent;
        [SerializeField] protected Text timerText;

        private Coroutine countdown;

        public int SecondsLeft { get; private set; }
        public bool IsRunning { get { return countdown != null; } }

        public void StartTimer(int seconds)
        {
            StopTimer();
            SecondsLeft = Mathf.Max(0, seconds);
            timerContent.SetActive(true);
            timerText.text = SecondsLeft.ToString();
            if (gameObject.activeInHierarchy)
            {
                countdown = StartCoroutine(CountDown());
            }
        }

        public void StopTimer()
        {
            if (countdown != null)
            {
                StopCoroutine(countdown);
                countdown = null;
            }
            timerContent.SetActive(false);
        }

        /// <summary>
        /// Shows the full betting time without running.
        /// </summary>
        public void DefaultTimer(int seconds)
        {
            StopTimer();
            SecondsLeft = Mathf.Max(0, seconds);
            timerText.text = SecondsLeft.ToString();
        }

        private IEnumerator CountDown()
        {
            while (SecondsLeft > 0)
            {
                yield return new WaitForSeconds(1f);
                SecondsLeft--;
                timerText.text = SecondsLeft.ToString();
                OnTick(SecondsLeft);
            }
            countdown = null;
        }

        protected virtual void OnTick(int secondsLeft)
        {
        }
    }
}
