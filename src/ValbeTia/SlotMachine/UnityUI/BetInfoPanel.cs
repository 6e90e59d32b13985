// Project class (was missing): the G3 bet info panel: the play bar's message line (toasts) and the rolling win amount.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// Drives two independent displays: a timed message line chosen by Situation, and a win amount
    /// that counts up over time. Each display runs at most one coroutine, tracked in messageCr and
    /// winAmountCr.
    /// </summary>
    public class BetInfoPanel : MonoBehaviour
    {
        public enum Situation
        {
            Idle,
            PreSpin,
            WinBet,
            ShowWinLine,
            NotWinBet,
            EventWin,
        }

        /// <summary>
        /// One configured message per situation. aliveTime is the number of seconds before the line
        /// clears; zero or less keeps the message until it is replaced.
        /// </summary>
        [Serializable]
        public class MessageProperties
        {
            public Situation situation;
            public string message;
            public float aliveTime = 3f;
        }

        [SerializeField] private Text messageText;
        [SerializeField] private Text winAmountText;
        [SerializeField] private MessageProperties[] messagePropertieses = new MessageProperties[0];
        [SerializeField] private float winAmountPresentDuration = 1f;

        /// <summary>
        /// Invoked whenever a slide finishes, whether it ran to the end or was skipped. Only the
        /// last registered action is kept.
        /// </summary>
        private Action winAmountPresentCompletedCallback;
        private Coroutine winAmountCr;
        private Coroutine messageCr;
        private long shownWinAmount;
        private long targetWinAmount;
        /// <summary>
        /// True from the start of a slide until FinishSlide; ResetWinAmount also clears it, but
        /// without raising the callback.
        /// </summary>
        private bool sliding;
        private Situation currentSituation;

        public void RegisterCallbacks(Action winAmountPresentCompletedCallback)
        {
            this.winAmountPresentCompletedCallback = winAmountPresentCompletedCallback;
        }

        /// <summary>
        /// Rolls the shown win from 0 up to the amount over the duration (the panel's own duration when none is given).
        /// </summary>
        public void ShowWinAmount(int amount, float duration)
        {
            // Stopping the running slide first keeps two coroutines from writing the text at once.
            // The new slide always restarts from zero, not from the amount currently shown.
            if (winAmountCr != null) StopCoroutine(winAmountCr);
            targetWinAmount = amount;
            winAmountCr = StartCoroutine(SlideWinAmount(duration > 0 ? duration : winAmountPresentDuration));
        }

        private IEnumerator SlideWinAmount(float duration)
        {
            sliding = true;
            float start = Time.time;
            while (Time.time - start < duration)
            {
                // Linear count-up: with a target of 1000 and a duration of 2, at 0.5 s this shows
                // 1000 * 0.25 = 250.
                SetWinText((long)(targetWinAmount * ((Time.time - start) / duration)));
                yield return null;
            }
            // The loop exits before the fraction reaches 1, so the exact target is written here.
            FinishSlide();
        }

        private void FinishSlide()
        {
            SetWinText(targetWinAmount);
            sliding = false;
            winAmountCr = null;
            if (winAmountPresentCompletedCallback != null) winAmountPresentCompletedCallback();
        }

        private void SetWinText(long amount)
        {
            shownWinAmount = amount;
            // Zero or less shows an empty field instead of 0. The pattern groups thousands with
            // the current culture's separator, so 1234567 becomes 1,234,567 under a
            // comma-separated culture.
            if (winAmountText != null) winAmountText.text = amount > 0 ? amount.ToString("###,###,###,##0") : string.Empty;
        }

        public void SkipWinAmountPresentation()
        {
            // Does nothing, and fires no callback, when no slide is running.
            if (winAmountCr != null)
            {
                StopCoroutine(winAmountCr);
                FinishSlide();
            }
        }

        public void ResetWinAmount()
        {
            // Unlike skipping, this never calls the completion callback.
            if (winAmountCr != null) StopCoroutine(winAmountCr);
            winAmountCr = null;
            sliding = false;
            targetWinAmount = 0;
            SetWinText(0);
        }

        public bool IsWinAmountSliding() { return sliding; }

        /// <summary>
        /// Zero counts as empty, matching the blank text that SetWinText writes for it.
        /// </summary>
        public bool IsWinAmountTextEmpty() { return shownWinAmount == 0; }

        public void UpdateWinAmountPresentationDuration(float duration)
        {
            winAmountPresentDuration = duration;
        }

        /// <summary>
        /// Shows the message of the situation; {0}, {1}... in it take the given values (line number, line win).
        /// </summary>
        public void TriggerMessageState(Situation situation, params string[] values)
        {
            currentSituation = situation;
            MessageProperties properties = GetProperties(situation);
            // With no configured properties, the enum name itself is shown and no clear timer is
            // started.
            string message = properties != null ? properties.message : situation.ToString();
            if (values != null && values.Length > 0 && !string.IsNullOrEmpty(message))
            {
                // Placeholders are filled only when values are given, so a template containing {0}
                // that is triggered without values shows the placeholder literally.
                message = string.Format(message, values);
            }
            if (messageText != null) messageText.text = message;
            // Cancelling the previous timer keeps it from blanking this newer message early.
            if (messageCr != null) StopCoroutine(messageCr);
            if (properties != null && properties.aliveTime > 0)
            {
                messageCr = StartCoroutine(ClearMessageAfter(properties.aliveTime));
            }
        }

        private IEnumerator ClearMessageAfter(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (messageText != null) messageText.text = string.Empty;
            messageCr = null;
        }

        public void StopToastMessagePresent(Situation situation)
        {
            // Clears only when the named situation is the one last triggered, so a stale request
            // cannot wipe a newer message.
            if (currentSituation != situation) return;
            if (messageCr != null) StopCoroutine(messageCr);
            messageCr = null;
            if (messageText != null) messageText.text = string.Empty;
        }

        public void UpdateToastMessageAliveTime(Situation situation, int index, float aliveTime)
        {
            MessageProperties properties = GetProperties(situation);
            // Changes the shared configured entry, so it affects later triggers of that situation
            // but not a timer that is already running.
            if (properties != null) properties.aliveTime = aliveTime;
        }

        private MessageProperties GetProperties(Situation situation)
        {
            for (int i = 0; i < messagePropertieses.Length; i++)
            {
                // The first match wins if a situation is listed twice; no match returns null.
                if (messagePropertieses[i].situation == situation) return messagePropertieses[i];
            }
            return null;
        }
    }
}
