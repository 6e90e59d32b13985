/*
 * Runs a staged big-win presentation: every configured tier whose ratio the win ratio reaches
 * becomes a stage, shown in ascending ratio order for its own duration. Pre-active setup builds
 * the stage list and sums the durations for the number slider. StartBigWin fires the first stage,
 * and a named Invoke of CheckNextBigWin advances stage by stage until EndPresentation. Each stage
 * raises its UnityEvent and starts its configured audio. The collect buttons cut this short
 * through SkipButtonClicked, which settles the audio and ends early; the end raises one of three
 * events, chosen by the stage count and how far the presentation got.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class BigWinPopOutPanelV2 : PopOutPanel
    {
        [SerializeField]
        private BinWinProperties[] bigWinPropertieses;
        [SerializeField]
        private Configuration configuration;
        /// <summary>
        /// Public so listeners such as BigWinDragonBoneComponent can subscribe to the stage and end
        /// events.
        /// </summary>
        [SerializeField]
        public TriggerEvent triggerEvent;
        [SerializeField]
        private UITextNumberSlider winAmountSlider;
        [SerializeField]
        private Button collectButton;
        [SerializeField]
        private Button[] optionalCollectButtons;
        [SerializeField]
        private SlotMachineAudioController audioController;
        
        private float winRatio;
        private long winAmount;
        private BigWinType currentBigWinType;
        
        /// <summary>
        /// Stages built in ExecutePreActiveSetup in ascending ratio order; progressIndex points at
        /// the stage currently showing.
        /// </summary>
        private ProgressProperties[] progressPropertieses;
        private int progressIndex;
        /// <summary>
        /// Sum of all stage durations, so a single slide of the number spans the whole
        /// presentation; stages of 3 s and 4 s slide over 7 s.
        /// </summary>
        private float totalSlideDuration;

        /// <summary>
        /// Guards EndPresentation so that a natural end and a skip together still fire the end
        /// events only once.
        /// </summary>
        private bool presentationEnded;

        private Coroutine delayAudioCoroutine;
        /// <summary>
        /// Time.time when the current stage fired; SkipAudioChecking uses it to measure how far
        /// into the stage a skip came.
        /// </summary>
        private float propertiesExecuteStartTime;

        public void StartBigWin(){
            StartPresentation();
        }

        public void StartSlideNumber(){
            // Uses the total computed in ExecutePreActiveSetup, so call this after setup.
            winAmountSlider.SlideDuration = totalSlideDuration;
            winAmountSlider.SlideNumber(winAmount);
        }

        public void NotifyPresentationCompleted(){
            Hide();
        }

        protected override void ExecutePreActiveSetup(object[] parameters){
            base.ExecutePreActiveSetup(parameters);
            // Parameter 0 must be a boxed float and parameter 1 a boxed long, or the unboxing
            // throws InvalidCastException.
            winRatio = (float)parameters[0];
            currentBigWinType = IdentifyBigWin(winRatio);
            winAmount = (long)parameters[1];

            // calculate which range of big wins are fired + calculate amount/follow with period of displaying

            List<BinWinProperties> propList = new List<BinWinProperties>();
            for (int i = 0; i < bigWinPropertieses.Length; ++i)
            {
                // Every tier at or below the win ratio is kept, not just the highest, so reaching
                // a higher tier also shows the lower ones first; ratios 10 and 25 with a win ratio
                // of 30 give two stages.
                if (bigWinPropertieses[i].ratio <= winRatio){
                    propList.Add(bigWinPropertieses[i]);
                }
            }

            // ensure there is at least one big win properties added
            propList = SortBigWinProperties(propList);
            // With no tier reached, the first configured entry becomes the only stage, so the
            // stage list is never empty.
            if (propList.Count == 0)
            {
                Debug.LogError("Dint aquired matched big win properties, attempt to use default");
                propList.Add(bigWinPropertieses[0]);
            }

            // calculate trigger amount
            totalSlideDuration = 0;
            progressPropertieses = new ProgressProperties[propList.Count];
            for (int i = 0; i < propList.Count; ++i){
                // Each stage's trigger amount scales the win amount by its ratio: an amount of
                // 3000 at a win ratio of 30 gives 1000 for a stage at ratio 10.
                progressPropertieses[i] = new ProgressProperties(propList[i].bigWinType, CalculateTriggerAmount(propList[i].ratio, winRatio, winAmount), propList[i].duration);
                totalSlideDuration += propList[i].duration;
            }

            // Reset because StartPresentation reads the stage at progressIndex.
            progressIndex = 0;

            // ensure the default value is 0
            winAmountSlider.SetTextComponentValue(0.ToString());
        }



        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            // Reopens the end guard and re-enables the collect buttons that a previous
            // EndPresentation closed.
            presentationEnded = false;

            if (collectButton != null){ collectButton.interactable = true; }
            if (optionalCollectButtons != null){
                for (int i=0;i<optionalCollectButtons.Length;++i){
                    optionalCollectButtons[i].interactable = true;
                }
            }
        }

        // private methods

        private void Awake(){
            if (collectButton != null){
                collectButton.onClick.AddListener(SkipButtonClicked);
            }

            if (optionalCollectButtons != null){
                for (int i=0;i<optionalCollectButtons.Length;++i){
                    optionalCollectButtons[i].onClick.AddListener(SkipButtonClicked);
                }
            }
        }

        private BigWinType IdentifyBigWin(float ratio)
        {
            float targetRatio = 0;
            int index = 0;
            for (int i = 0; i < bigWinPropertieses.Length; ++i)
            {
                if (ratio >= bigWinPropertieses[i].ratio && bigWinPropertieses[i].ratio >= targetRatio)
                {
                    targetRatio = bigWinPropertieses[i].ratio;
                    index = i;
                }
            }

            return bigWinPropertieses[index].bigWinType;
        }

        /// <summary>
        /// Selection sort by ascending ratio that empties the list it is given; the strict
        /// comparison keeps equal ratios in their original order.
        /// </summary>
        private List<BinWinProperties> SortBigWinProperties(List<BinWinProperties> propertieses){
            List<BinWinProperties> output = new List<BinWinProperties>();
            while (propertieses.Count != 0){
                int currentMinIndex = 0;
                float minimumRatio = propertieses[0].ratio;

                for (int i = 0; i < propertieses.Count; ++i){
                    if (propertieses[i].ratio < minimumRatio){
                        currentMinIndex = i;
                        minimumRatio = propertieses[i].ratio;
                    }
                }

                output.Add(propertieses[currentMinIndex]);
                propertieses.RemoveAt(currentMinIndex);
            }
            return output;
        }

        private BinWinProperties GetBigWinProperties(BigWinType targeType){
            for (int i=0;i<bigWinPropertieses.Length;++i){
                if (bigWinPropertieses[i].bigWinType == targeType){
                    return bigWinPropertieses[i];
                }
            }

            return null;
        }

        private void StartPresentation(){
            FireActiveBigWinType(progressPropertieses[progressIndex].bigWinType);

            // Invoke and CancelInvoke find the method by its name string, so renaming
            // CheckNextBigWin breaks the stage timing; cancelling first leaves at most one pending
            // call.
            CancelInvoke("CheckNextBigWin");
            Invoke("CheckNextBigWin", progressPropertieses[progressIndex].duration);
        }

        private void CheckNextBigWin(){
            // Advances while a later stage exists; when the last stage's duration runs out, the
            // presentation ends.
            if (progressIndex < progressPropertieses.Length - 1){
                ++progressIndex;
                FireActiveBigWinType(progressPropertieses[progressIndex].bigWinType);

                CancelInvoke("CheckNextBigWin");
                Invoke("CheckNextBigWin", progressPropertieses[progressIndex].duration);
            }else{
                EndPresentation();
            }
        }

        private void FireActiveBigWinType(BigWinType targetBigWinType){
            // Only BigWin and MegaWin raise events; other tier types still play audio and restart
            // the stage clock.
            if (targetBigWinType == BigWinType.BigWin){
                triggerEvent.onBigWinFired.Invoke();
            }else if (targetBigWinType == BigWinType.MegaWin){
                triggerEvent.onMegaWinFired.Invoke();
            }

            PlayBigWinAudio(targetBigWinType);

            propertiesExecuteStartTime = Time.time;
        }

        private void PlayBigWinAudio(BigWinType targetBigWinType){
            // Cancels a delayed sound from the previous stage so it cannot start after the stage
            // has changed.
            if (delayAudioCoroutine != null){ StopCoroutine(delayAudioCoroutine); }

            Configuration.WinTypeProperties winTypeProp = configuration.GetTypeProperties(targetBigWinType);

            // A tier with no audio configuration plays nothing.
            if (winTypeProp == null) { return; }

            // A delay of exactly zero plays the sound at once; any other value waits that many
            // seconds first.
            if (winTypeProp.audioDelay != 0){
                delayAudioCoroutine = StartCoroutine(DelayAudio(winTypeProp.audioKey, winTypeProp.audioDelay));
            }else{
                PlayAudio(winTypeProp.audioKey);
            }
        }

        /// <summary>
        /// keyToStop defaults to empty, and then PlayAudio stops nothing; otherwise the named sound
        /// is stopped right after the new one starts.
        /// </summary>
        IEnumerator DelayAudio(string key, float duration, string keyToStop=""){
            yield return new WaitForSeconds(duration);
            PlayAudio(key, keyToStop);
        }

        private void PlayAudio(string key, string keyToStop=""){
            audioController.PlayAudio(key);

            if (keyToStop != string.Empty){
                audioController.StopAudio(keyToStop);
            }
        }

        private long CalculateTriggerAmount(float targetRatio, float currentWinRatio, long currentWinAmount){
            // The long is converted and divided in float, and the product is truncated toward zero
            // when cast back to long.
            return (long)((currentWinAmount / currentWinRatio) * targetRatio);
        }

        private void EndPresentation()
        {
            // Repeat calls return here, so the slider skip, the button disabling and the end event
            // happen once per activation.
            if (presentationEnded){ return; }

            winAmountSlider.SkipSlide();
            presentationEnded = true;

            if (collectButton != null){ collectButton.interactable = false; }
            if (optionalCollectButtons != null){
                for (int i=0;i<optionalCollectButtons.Length;++i){
                    optionalCollectButtons[i].interactable = false;
                }
            }

            // One stage fires the big-win end. With two stages, ending on the first one means the
            // mega win was reached by skipping, and ending on the second one is a full mega-win
            // end.
            if (progressPropertieses.Length == 1)
            {
                triggerEvent.onPresentEnded_BigWin.Invoke();
            }
            else if (progressPropertieses.Length == 2 && progressIndex == 0)
            {
                triggerEvent.onPresentEnded_SkipToMegaWin.Invoke();
            }
            else if (progressPropertieses.Length == 2 && progressIndex > 0){
                triggerEvent.onPresentEnded_MegaWin.Invoke();
            }
        }

        private void SkipButtonClicked()
        {
            // Stops the pending stage advance first so it cannot fire a new stage after the skip.
            CancelInvoke("CheckNextBigWin");

            SkipAudioChecking();

            EndPresentation();

            // Listeners receive this after the end event raised by EndPresentation.
            triggerEvent.onSkipButtonClicked.Invoke();
        }

        private void SkipAudioChecking(){
            Configuration.WinTypeProperties winTypeProp = configuration.GetTypeProperties(progressPropertieses[progressIndex].bigWinType);

            // check if the delayed audio has been trigger or not.
            if (delayAudioCoroutine != null)
            {
                StopCoroutine(delayAudioCoroutine);
            }

            // A stage with no audio configuration leaves its audio alone. Before the last stage, a
            // skip plays the shared skip sound after its delay and then stops the current tier's
            // audio.
            if (winTypeProp == null) { return; }

            // check skip to big/mega win audio
            if (progressPropertieses.Length - 1 == progressIndex)
            {
                // big -> huge skip

                float presentDuration = progressPropertieses[progressIndex].duration;
                // On the last stage, the skip sound replaces the tier's audio only when the skip
                // comes early. For a 4 s stage with audioDelay 0.5 that fired at 10 s, a skip at
                // 11.5 s gives executeDuration 1 and presentRatio 0.25; with a threshold of 0.5,
                // the tier audio stops and skipAudioKey plays after skipAudioDelay.
                float executeDuration = Time.time - (propertiesExecuteStartTime + winTypeProp.audioDelay);

                float presentRatio = executeDuration / presentDuration;

                if (presentRatio < winTypeProp.skipThresholdRatio)
                {
                    audioController.StopAudio(winTypeProp.audioKey);
                    StartCoroutine(DelayAudio(winTypeProp.skipAudioKey, winTypeProp.skipAudioDelay));
                }
            }
            else
            {
                // big win to next big win
                StartCoroutine(DelayAudio(configuration.bigWinMegaWinSkipAudioKey, configuration.bigWinMegaWinSkipAudioDelay, winTypeProp.audioKey));
            }
        }

        protected override void DoHide(){
            base.DoHide();
            
            // Stops the audio of the stage showing when the panel hides, provided progressIndex is
            // within the stage list.
            if (progressIndex != -1 && progressIndex < progressPropertieses.Length){
                Configuration.WinTypeProperties winTypeProp = configuration.GetTypeProperties(progressPropertieses[progressIndex].bigWinType);
                if (winTypeProp != null) { audioController.StopAudio(winTypeProp.audioKey); }
            }
        }

        [Serializable]
        public class BinWinProperties
        {
            public BigWinType bigWinType;
            public float ratio;
            public float duration;
        }

        [Serializable]
        public class TriggerEvent{
            public UnityEvent onBigWinFired;
            public UnityEvent onMegaWinFired;
            public UnityEvent onSkipButtonClicked;

            public UnityEvent onPresentEnded_BigWin;
            public UnityEvent onPresentEnded_MegaWin;
            public UnityEvent onPresentEnded_SkipToMegaWin;
        }

        [Serializable]
        public class Configuration
        {
            /// <summary>
            /// Searched by GetTypeProperties, which returns the first entry whose winType matches,
            /// or null when none does.
            /// </summary>
            public WinTypeProperties[] winTypePropertieses;

            // also add Big Win -> Mega Win skip
            public string bigWinMegaWinSkipAudioKey;
            public float bigWinMegaWinSkipAudioDelay;

            public WinTypeProperties GetTypeProperties(BigWinType targetWinType){
                for (int i=0;i<winTypePropertieses.Length;++i){
                    if (winTypePropertieses[i].winType == targetWinType){
                        return winTypePropertieses[i];
                    }
                }

                return null;
            }

            [Serializable]
            public class WinTypeProperties{
                public BigWinType winType;

                public string audioKey;

                public string skipAudioKey;
                /// <summary>
                /// Fraction of the stage duration, counted from when its audio was due, below which
                /// a skip on the last stage swaps in skipAudioKey.
                /// </summary>
                public float skipThresholdRatio;

                public float audioDelay;

                public float skipAudioDelay;
            }
        }

        /// <summary>
        /// One stage of the presentation, built on each activation from a BinWinProperties entry
        /// together with its computed trigger amount.
        /// </summary>
        public class ProgressProperties{
            public BigWinType bigWinType;
            public long triggerAmount;
            public float duration;

            public ProgressProperties(BigWinType bigWinType, long triggerAmount, float duration){
                this.bigWinType = bigWinType;
                this.triggerAmount = triggerAmount;
                this.duration = duration;
            }
        }
    }
}
