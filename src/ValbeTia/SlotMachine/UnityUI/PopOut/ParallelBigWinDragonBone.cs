/*
 * A popout that picks the highest big-win tier whose trigger ratio the win ratio reaches. It
 * counts the win amount up over that tier's stay duration, and fires that tier's UnityEvents and
 * audio. The order of calls is ExecutePreActiveSetup (selects the tier and starts the slide), then
 * ExecuteActive (fires the start events). EndPresentation runs when the slide completes or a
 * collect button is pressed. Hiding resets the tier index and stops the tier audio.
 * currentBigWinIndex, selectedBigWinList and presentationEnded carry state between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class ParallelBigWinDragonBone : PopOutPanel
    {
        [Header("BigWin Properties and Events")]
        [SerializeField]
        private bool showLog;

        /// <summary>
        /// Must be ordered by ascending trigger ratio, because IdentifyBigWin scans from the end
        /// and takes the first match. With ratios 10, 25, 50 and 100, a win ratio of 30 skips
        /// indexes 3 and 2 and selects index 1.
        /// </summary>
        [SerializeField]
        private BigWinProperties[] bigWinPropertieses;

        [SerializeField]
        public TriggerEvent triggerEvent;

        [Header("UI and Button")]
        [SerializeField]
        private UITextNumberSlider winAmountSlider;

        [SerializeField]
        private Button collectButton;

        [SerializeField]
        private Button[] optionalCollectButtons;

        [Header("Audio")]
        [SerializeField]
        private SlotMachineAudioController audioController;

        private float winRatio;
        private long winAmount;
        private List<SelectedBigWin> selectedBigWinList;
        private float totalSlideDuration;
        /// <summary>
        /// Guards EndPresentation so it runs once per show, even if the slide-complete callback and
        /// a collect click both reach it.
        /// </summary>
        private bool presentationEnded;
        /// <summary>
        /// At most one delayed audio coroutine is tracked; starting new tier or ended audio stops
        /// the pending one.
        /// </summary>
        private Coroutine delayAudioCoroutine;
        /// <summary>
        /// Time.time when the tier's start audio was triggered, used to measure how far into the
        /// stay duration a skip happened.
        /// </summary>
        private float propertiesExecuteStartTime;
        /// <summary>
        /// -1 means no tier is selected; IdentifyBigWin sets it and DoHide resets it.
        /// </summary>
        private int currentBigWinIndex = -1;

        private void Awake()
        {
            selectedBigWinList = new List<SelectedBigWin>();
            ButtonAddListener();
            // Only logs configuration gaps; a tier with an empty key still presents.
            for (int a = 0; a < bigWinPropertieses.Length; a++)
            {
                if (bigWinPropertieses[a].GetConfiguration().audioKey == string.Empty ||
                    bigWinPropertieses[a].GetConfiguration().endedAudioKey == string.Empty)
                {
                    Debug.LogError("Do not FORGET to setup audio key for " + bigWinPropertieses[a].GetBigWinType() +
                                   " in BigWinProperties -> Configuration");
                }
            }
        }

        protected override void ExecutePreActiveSetup(params object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);
            // parameters[0] must be a boxed float and parameters[1] a boxed long; unboxing any
            // other type, such as an int amount, throws InvalidCastException.
            winRatio = (float) parameters[0];
            winAmount = (long) parameters[1];
            if (IdentifyBigWin(winRatio))
            {
                // Only element 0 is ever read, and the list is cleared first, so one tier is
                // presented per show even when the last one was hidden before it ended.
                selectedBigWinList.Clear();
                selectedBigWinList.Add(new SelectedBigWin(bigWinPropertieses[currentBigWinIndex], currentBigWinIndex, winAmount));
                totalSlideDuration = 0;
                // The tier's stay duration becomes the slide duration, so counting the number up
                // and ending the presentation share one timer.
                totalSlideDuration += selectedBigWinList[0].bigWinProperties.GetStayDuration();

                winAmountSlider.SetTextComponentValue(0.ToString());
                StartSlideNumber();

                if (showLog)
                {
                    Debug.Log("Present Big win type => " +
                              selectedBigWinList[0].bigWinProperties.GetBigWinType());
                }
            }
            else
            {
                Hide();
                if (showLog)
                {
                    Debug.Log("The Ratio does not match any condition, no big win will present ... ");
                }
            }
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
            presentationEnded = false;
            // Start events fire only when setup found a tier.
            if (currentBigWinIndex != -1)
            {
                StartBigWin();
            }
        }

        protected override void DoHide()
        {
            base.DoHide();
            currentBigWinIndex = -1;

            // EndPresentation replaces the list with an empty one, so after a completed
            // presentation this stop is skipped.
            if (selectedBigWinList.Count > 0)
            {
                string audioKey = selectedBigWinList[0].bigWinProperties.GetConfiguration().audioKey;
                audioController.StopAudio(audioKey);
            }
        }

        public void StartBigWin()
        {
            if (currentBigWinIndex != -1)
            {
                StartPresentation();
            }
        }

        public void StartSlideNumber()
        {
            winAmountSlider.SlideDuration = totalSlideDuration;
            // The slider's completion callback ignores its argument and ends the presentation.
            winAmountSlider.SlideNumber(winAmount, x => { EndPresentation(); });
        }

        public void NotifyPresentationCompleted()
        {
            Hide();
        }

        /// <summary>
        /// Returns the trigger ratio of the first tier with that type; when no tier matches, it
        /// logs an error and returns 0.
        /// </summary>
        public float GetWinTriggerRatio(BigWinType targetType)
        {
            for (int i = 0; i < bigWinPropertieses.Length; ++i)
            {
                if (bigWinPropertieses[i].GetBigWinType() == targetType)
                {
                    return bigWinPropertieses[i].GetTriggerRatio();
                }
            }
            Debug.LogError("Returning default value for big win popout");
            return 0f;
        }

        private void StartPresentation()
        {
            // The list holds exactly one entry between setup and EndPresentation, so calling this
            // after the presentation ended does nothing.
            if (selectedBigWinList.Count == 1)
            {
                ActiveBigWinTriggerEvents(selectedBigWinList[0].bigWinProperties);
                ButtonActiveInteraction();
            }
        }

        private void EndPresentation()
        {
            if (presentationEnded)
            {
                return;
            }

            presentationEnded = true;

            winAmountSlider.SkipSlide();
            ButtonDeactiveInteraction();
            triggerEvent.onPresentEnded.Invoke();
            // Reads element 0 before the next line swaps in an empty list; reversing these lines
            // would make the index fail.
            ActiveBigWinEndedTriggerEvents(selectedBigWinList[0].bigWinProperties);
            selectedBigWinList = new List<SelectedBigWin>();
        }

        private void ActiveBigWinTriggerEvents(BigWinProperties targetBigWinProp)
        {
            switch (targetBigWinProp.GetBigWinType())
            {
                case BigWinType.BigWin:
                    triggerEvent.onBigWinFired.Invoke();
                    break;
                case BigWinType.MegaWin:
                    triggerEvent.onMegaWinFired.Invoke();
                    break;
                case BigWinType.SuperWin:
                    triggerEvent.onSuperWinFired.Invoke();
                    break;
                case BigWinType.UltraWin:
                    triggerEvent.onUltraWinFired.Invoke();
                    break;
            }

            PlayBigwinAudio(targetBigWinProp);
            // Recorded after the start audio is scheduled, so any audio delay counts as part of
            // the elapsed time.
            propertiesExecuteStartTime = Time.time;
        }

        private void ActiveBigWinEndedTriggerEvents(BigWinProperties targetBigWinProp)
        {
            switch (targetBigWinProp.GetBigWinType())
            {
                case BigWinType.BigWin:
                    triggerEvent.onPresentEnded_BigWin.Invoke();
                    break;
                case BigWinType.MegaWin:
                    triggerEvent.onPresentEnded_MegaWin.Invoke();
                    break;
                case BigWinType.SuperWin:
                    triggerEvent.onPresentEnded_SuperWin.Invoke();
                    break;
                case BigWinType.UltraWin:
                    triggerEvent.onPresentEnded_UltraWin.Invoke();
                    break;
            }

            PlayBigWinEndedAudio(targetBigWinProp);
        }

        private void PlayBigWinEndedAudio(BigWinProperties targetBigWinProp)
        {
            string audioKey = targetBigWinProp.GetConfiguration().audioKey;
            string endedAudioKey = targetBigWinProp.GetConfiguration().endedAudioKey;
            float delayDuration = targetBigWinProp.GetConfiguration().endedAudioDelayDuration;

            if (delayAudioCoroutine != null)
            {
                StopCoroutine(delayAudioCoroutine);
            }

            //Not configured
            if (targetBigWinProp.GetConfiguration() == null)
            {
                return;
            }

            // Elapsed time as a fraction of the stay duration. With a stay of 5 s and a threshold
            // of 0.8, a skip after 2 s gives 0.4, so the tier audio stops and the ended audio
            // plays. A skip after 4.5 s gives 0.9, so nothing changes here.
            if ((Time.time - propertiesExecuteStartTime) / targetBigWinProp.GetStayDuration() <
                targetBigWinProp.GetConfiguration().skipThresholdRatio)
            {
                audioController.StopAudio(audioKey);
                // A delay of exactly 0 plays the ended audio immediately instead of through the
                // coroutine.
                if (delayDuration != 0)
                {
                    delayAudioCoroutine =
                        StartCoroutine(DelayPlayAudio(delayDuration, endedAudioKey, string.Empty));
                }
                else
                {
                    PlayAudio(endedAudioKey);
                }
            }
        }

        private void PlayBigwinAudio(BigWinProperties targetBigWinProp)
        {
            string audioKey = targetBigWinProp.GetConfiguration().audioKey;
            float delayDuration = targetBigWinProp.GetConfiguration().audioDelayDuration;
            if (delayAudioCoroutine != null)
            {
                StopCoroutine(delayAudioCoroutine);
            }

            if (targetBigWinProp.GetConfiguration() == null)
            {
                return;
            }

            if (delayDuration != 0)
            {
                delayAudioCoroutine = StartCoroutine(DelayPlayAudio(delayDuration, audioKey, string.Empty));
            }
            else
            {
                PlayAudio(audioKey);
            }
        }

        private void PlayAudio(string audioKey, string keytoStop = "")
        {
            audioController.PlayAudio(audioKey);
            if (showLog)
            {
                Debug.Log("Bw audio playing: " + audioKey);
            }

            // Every caller in this class passes an empty stop key, so no audio is stopped here.
            if (keytoStop != string.Empty)
            {
                audioController.StopAudio(keytoStop);
            }
        }

        IEnumerator DelayPlayAudio(float delayDuration, string audioKey, string keyToStop = "")
        {
            yield return new WaitForSeconds(delayDuration);
            PlayAudio(audioKey, keyToStop);
        }

        private void ButtonAddListener()
        {
            if (collectButton != null)
            {
                collectButton.onClick.AddListener(SkipButtonClicked);
            }

            if (optionalCollectButtons != null)
            {
                for (int i = 0; i < optionalCollectButtons.Length; i++)
                {
                    optionalCollectButtons[i].onClick.AddListener(SkipButtonClicked);
                }
            }
        }

        private void SkipButtonClicked()
        {
            CancelInvoke("CheckNextBigWin");
            EndPresentation();
            // Fires after EndPresentation, so its listeners run after onPresentEnded and the
            // tier-ended events.
            triggerEvent.onSkipButtonClicked.Invoke();
        }

        private void ButtonActiveInteraction()
        {
            if (collectButton != null)
            {
                collectButton.interactable = true;
            }


            if (optionalCollectButtons != null)
            {
                for (int i = 0; i < optionalCollectButtons.Length; i++)
                {
                    optionalCollectButtons[i].interactable = true;
                }
            }
        }

        private void ButtonDeactiveInteraction()
        {
            if (collectButton != null)
            {
                collectButton.interactable = false;
            }


            if (optionalCollectButtons != null)
            {
                for (int i = 0; i < optionalCollectButtons.Length; i++)
                {
                    optionalCollectButtons[i].interactable = false;
                }
            }
        }

        private bool IdentifyBigWin(float ratio)
        {
            // Scans from the highest index down, so the largest qualifying tier wins; a ratio
            // below the first tier's trigger selects nothing.
            for (int i = bigWinPropertieses.Length - 1; i >= 0; i--)
            {
                if (ratio >= bigWinPropertieses[i].GetTriggerRatio())
                {
                    currentBigWinIndex = i;
                    return true;
                }
            }

            return false;
        }

        private long CalculateTriggerAmount(float targetRatio, float currentWinRatio, long currentWinAmount)
        {
            // Scales the current amount to another ratio: 500 at ratio 25 gives 500 / 25 * 50 =
            // 1000 at ratio 50.
            return (long)(currentWinAmount / currentWinRatio * targetRatio);
        }
    }

    /// <summary>
    /// One tier as set in the inspector: its type, the minimum win ratio, the presentation length
    /// in seconds, and its audio settings.
    /// </summary>
    [System.Serializable]
    public class BigWinProperties
    {
        [SerializeField]
        private BigWinType bigWinType;

        [SerializeField]
        private float triggerRatio;

        [SerializeField]
        private float stayDuration;

        [SerializeField]
        private BigWinConfigurationProperties configuration;

        public BigWinType GetBigWinType()
        {
            return bigWinType;
        }

        public float GetTriggerRatio()
        {
            return triggerRatio;
        }

        public float GetStayDuration()
        {
            return stayDuration;
        }

        public BigWinConfigurationProperties GetConfiguration()
        {
            return configuration;
        }
    }

    [System.Serializable]
    public class BigWinConfigurationProperties
    {
        public string audioKey;
        public string endedAudioKey;
        /// <summary>
        /// A fraction of the stay duration; the ended audio plays only for skips made before this
        /// point.
        /// </summary>
        public float skipThresholdRatio;
        public float audioDelayDuration;
        public float endedAudioDelayDuration;        
    }

    [System.Serializable]
    public class TriggerEvent
    {
        public UnityEvent onBigWinFired;
        public UnityEvent onMegaWinFired;
        public UnityEvent onSuperWinFired;
        public UnityEvent onUltraWinFired;
        public UnityEvent onSkipButtonClicked;
        public UnityEvent onPresentEnded;
        public UnityEvent onPresentEnded_BigWin;
        public UnityEvent onPresentEnded_MegaWin;
        public UnityEvent onPresentEnded_SuperWin;
        public UnityEvent onPresentEnded_UltraWin;
    }

    [System.Serializable]
    public class SelectedBigWin
    {
        public SelectedBigWin(BigWinProperties bigWin, int index, long winAmount)
        {
            bigWinProperties = bigWin;
            bigWinIndex = index;
            this.winAmount = winAmount;
        }

        public BigWinProperties bigWinProperties;
        public int bigWinIndex;
        public long winAmount;
    }
}
