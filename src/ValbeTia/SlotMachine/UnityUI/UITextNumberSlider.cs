// Project class (was missing): the G3 number slider: rolls a Text from one amount to another over a duration (balances, wins, jackpots).
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class UITextNumberSlider : MonoBehaviour
    {
        [SerializeField] private Text textComponent;
        [SerializeField] private float slideDuration = 1f;
        /// <summary>
        /// Digits are grouped with the current culture's separator, so 1234567 shows as "1,234,567"
        /// under a comma culture. The final 0 makes a value of zero show "0".
        /// </summary>
        [SerializeField] private string numberFormat = "###,###,###,##0";

        public Action slideStartedCallback;
        public Action slideCompletedCallback;
        public Action<long> slideProgressCallback;

        /// <summary>
        /// The last value shown. The one-argument SlideNumber starts from it, so an interrupted
        /// slide carries on from where it stopped.
        /// </summary>
        private long currentValue;
        private long targetValue;
        private Action<long> completedAction;
        private Coroutine slideCoroutine;

        public float SlideDuration { get { return slideDuration; } set { slideDuration = value; } }

        private Text TextComponent
        {
            get
            {
                // If no Text is assigned, it falls back to a Text on the same GameObject.
                if (textComponent == null) textComponent = GetComponent<Text>();
                return textComponent;
            }
        }

        public void SlideNumber(long target, Action<long> completed = null)
        {
            SlideNumber(currentValue, target, completed);
        }

        public void SlideNumber(long from, long target, Action<long> completed)
        {
            // A slide already running is cut short, and its completion action is replaced without
            // being called.
            if (slideCoroutine != null) StopCoroutine(slideCoroutine);
            currentValue = from;
            targetValue = target;
            completedAction = completed;
            if (slideStartedCallback != null) slideStartedCallback();
            // With a zero duration or an inactive object, it jumps straight to the target and
            // still fires every callback.
            if (slideDuration <= 0 || !gameObject.activeInHierarchy)
            {
                FinishSlide();
                return;
            }
            slideCoroutine = StartCoroutine(Slide(from, target));
        }

        private IEnumerator Slide(long from, long target)
        {
            float start = Time.time;
            while (Time.time - start < slideDuration)
            {
                float progress = (Time.time - start) / slideDuration;
                // The value is interpolated linearly: from 100 to 300 at progress 0.25, it shows
                // 100 + 200 × 0.25 = 150.
                ShowValue(from + (long)((target - from) * progress));
                yield return null;
            }
            // The last frame may stop short of the target, so FinishSlide shows the exact target
            // value.
            FinishSlide();
        }

        public void SkipSlide()
        {
            // Does nothing when no slide is running.
            if (slideCoroutine != null)
            {
                StopCoroutine(slideCoroutine);
                FinishSlide();
            }
        }

        private void FinishSlide()
        {
            slideCoroutine = null;
            ShowValue(targetValue);
            // The action is cleared before it is called, so a SlideNumber started inside it keeps
            // its own completion action.
            Action<long> completed = completedAction;
            completedAction = null;
            if (completed != null) completed(targetValue);
            if (slideCompletedCallback != null) slideCompletedCallback();
        }

        private void ShowValue(long value)
        {
            currentValue = value;
            if (TextComponent != null) TextComponent.text = value.ToString(numberFormat);
            if (slideProgressCallback != null) slideProgressCallback(value);
        }

        /// <summary>
        /// Sets the text at once; a number also becomes the start of the next slide.
        /// </summary>
        public void SetTextComponentValue(string value)
        {
            long parsed;
            // Text that does not parse leaves the start value unchanged; for example, "1,000"
            // fails because the default Integer style allows no group separators.
            if (long.TryParse(value, out parsed)) currentValue = parsed;
            if (TextComponent != null) TextComponent.text = value;
        }
    }
}
