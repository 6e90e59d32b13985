/*
 * Drives a DragonBones big-win and mega-win animation in step with the events raised by a
 * BigWinPopOutPanelV2. Awake subscribes to the panel's stage, end, show and completed events, and
 * hands this component to the dimmer so the dimmer can run coroutines on it. Each stage plays an
 * intro clip and starts its loop only after the intro's captured duration. Each end event stops
 * those pending loop starters, plays an end clip, hides the dimmer, fires endCalled and hides the
 * panel once the end clip has had time to play. Clip durations are read once, in Awake, in Start
 * or on the first big win, whichever finds the animation ready.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class BigWinDragonBoneComponent : MonoBehaviour
    {
        /// <summary>
        /// Seconds used for each cross-fade into a clip, and as the wait before the dimmer hide and
        /// endCalled in the big and mega endings.
        /// </summary>
        [SerializeField]
        private float fadeTime = 0.25f;
        [SerializeField]
        private Keys keys;
        [SerializeField]
        private DragonBoneUACHelper dBHelper;
        [SerializeField]
        private BigWinPopOutPanelV2 bigWinPopOutComponent;
        [SerializeField]
        private LanguageDependantObjectsActivator languageComponent;
        [SerializeField]
        private DimmerHandler dimmerHandler;
        [SerializeField]
        private EventTrigger eventTrigger;

        /// <summary>
        /// Clip lengths in seconds, filled by CaptureClipsDuration and used as wait times; they
        /// stay 0 until captured.
        /// </summary>
        private float bigWinStartDuration;
        private float bigWinToMegaWinDuration;
        private float bigWinEndDuration;
        private float megaWinEndDuration;

        /// <summary>
        /// Handles to the coroutines that wait for an intro clip and then start a loop clip.
        /// </summary>
        private Coroutine bigWinLoopCr;
        private Coroutine megaWinLoopCr;

        private bool clipDurationCaptured;

        private void Awake()
        {
            bigWinPopOutComponent.triggerEvent.onBigWinFired.AddListener(OnBigWinFired);
            bigWinPopOutComponent.triggerEvent.onMegaWinFired.AddListener(OnMegaWinFired);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_BigWin.AddListener(OnBigWinPresentEnded);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_MegaWin.AddListener(OnMegaWinPresentEnded);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_SkipToMegaWin.AddListener(OnBigWinToMegaWinPresentEnded);
            bigWinPopOutComponent.EventTriggerReference.show.AddListener(OnPanelShow);
            bigWinPopOutComponent.EventTriggerReference.show.AddListener(dimmerHandler.OnShow);
            bigWinPopOutComponent.EventTriggerReference.completed.AddListener(dimmerHandler.CleanUp);

            // Setup has to run before the show listener fires, because the dimmer starts its
            // coroutines on this component.
            dimmerHandler.Setup(this);

            if (dBHelper.IsAnimationInited())
            {
                CaptureClipsDuration();
            }
        }

        private void Start()
        {
            // Covers an animation that was not ready in Awake; clipDurationCaptured keeps the read
            // from repeating.
            if (!clipDurationCaptured && dBHelper.IsAnimationInited())
            {
                CaptureClipsDuration();
            }
        }

        private void CaptureClipsDuration()
        {
            bigWinStartDuration = dBHelper.GetClipDuration(keys.bigWinStart);
            bigWinToMegaWinDuration = dBHelper.GetClipDuration(keys.bigWinToMegaWin);
            bigWinEndDuration = dBHelper.GetClipDuration(keys.bigWinEnd);
            megaWinEndDuration = dBHelper.GetClipDuration(keys.megaWinEnd);

            clipDurationCaptured = true;
        }

        private void OnPanelShow()
        {
            if (languageComponent != null)
            {
                languageComponent.Refresh();
            }
        }

        private void OnBigWinFired()
        {
            // This is the last chance to read the durations before the start clip's wait needs
            // them.
            if (!clipDurationCaptured)
            {
                CaptureClipsDuration();
            }

            dBHelper.PlayAnimationOnce(keys.bigWinStart);
            bigWinLoopCr = StartCoroutine(ExecutePlayBigWinLoop());
        }

        private void OnMegaWinFired()
        {
            dBHelper.FadeInAnimation(keys.bigWinToMegaWin, fadeTime);
            megaWinLoopCr = StartCoroutine(ExecutePlayMegaWinLoop());
        }

        private void OnBigWinPresentEnded()
        {
            // Without this, a loop starter still waiting on its intro could start its loop over
            // the end clip.
            CleanAllCoroutines();

            dBHelper.FadeInAnimation(keys.bigWinEnd, fadeTime);
            StartCoroutine(PreEndCoroutine());
            // The three coroutines run side by side. With fadeTime 0.25 and a 1.5 s end clip, the
            // dimmer's hide delay begins and endCalled fires at 0.25 s, and the panel hides at
            // 1.75 s.
            StartCoroutine(EndCoroutine(fadeTime + bigWinEndDuration));
            StartCoroutine(InvokeEndEventWithFadeDelay());

        }

        private void OnMegaWinPresentEnded()
        {
            CleanAllCoroutines();

            dBHelper.FadeInAnimation(keys.megaWinEnd, fadeTime);
            StartCoroutine(PreEndCoroutine());
            // This uses the same timing as the big-win ending, with the mega-win end clip's
            // length.
            StartCoroutine(EndCoroutine(fadeTime + megaWinEndDuration));
            StartCoroutine(InvokeEndEventWithFadeDelay());
        }

        private void OnBigWinToMegaWinPresentEnded()
        {
            // This path plays the transition clip in full before the mega-win end clip.
            CleanAllCoroutines();
            StartCoroutine(ExecuteBigToMegaWinEnd());
        }

        private void CleanAllCoroutines()
        {
            if (bigWinLoopCr != null)
            {
                StopCoroutine(bigWinLoopCr);
            }

            if (megaWinLoopCr != null)
            {
                StopCoroutine(megaWinLoopCr);
            }
        }

        IEnumerator ExecutePlayBigWinLoop()
        {
            yield return new WaitForSeconds(bigWinStartDuration);
            dBHelper.PlayAnimationLoop(keys.bigWinLoop);
        }

        IEnumerator ExecutePlayMegaWinLoop()
        {
            yield return new WaitForSeconds(bigWinToMegaWinDuration);
            dBHelper.PlayAnimationLoop(keys.megaWinLoop);
        }

        IEnumerator ExecuteBigToMegaWinEnd()
        {
            dBHelper.FadeInAnimation(keys.bigWinToMegaWin, fadeTime);
            // Waits out the fade plus the transition clip so the end clip starts after it; for
            // example 0.25 + 2.0 s.
            yield return new WaitForSeconds(fadeTime + bigWinToMegaWinDuration);

            dBHelper.PlayAnimationOnce(keys.megaWinEnd);

            dimmerHandler.OnHide();

            // Unlike the other endings, endCalled fires as soon as the end clip starts, and the
            // panel hides after the plain clip length with no added fade.
            StartCoroutine(EndCoroutine(megaWinEndDuration));
            eventTrigger.endCalled.Invoke();
        }

        IEnumerator PreEndCoroutine()
        {
            yield return new WaitForSeconds(fadeTime);
            dimmerHandler.OnHide();
        }

        IEnumerator EndCoroutine(float duration)
        {
            yield return new WaitForSeconds(duration);
            bigWinPopOutComponent.Hide();
        }

        IEnumerator InvokeEndEventWithFadeDelay()
        {
            yield return new WaitForSeconds(fadeTime);
            eventTrigger.endCalled.Invoke();
        }

        /// <summary>
        /// Clip names passed to the DragonBones helper; the defaults can be overridden on the
        /// serialized instance.
        /// </summary>
        [System.Serializable]
        public class Keys{
            public string bigWinStart = "bigwin_start";
            public string bigWinLoop = "bigwin_loop";
            public string bigWinToMegaWin = "bigwin_to_megawin";
            public string bigWinEnd = "bigwin_end";
            public string megaWinEnd = "megawin_end";
            public string megaWinLoop = "megawin_loop";
        }

        /// <summary>
        /// Shows and hides an optional dimmer transition after configurable delays, running its
        /// coroutines on the MonoBehaviour given to Setup; with a null transition, show and hide
        /// only wait.
        /// </summary>
        [System.Serializable]
        public class DimmerHandler{
            public UITransitionHandler dimmerTransition;
            public float showDelay;
            public float hideDelay;

            Coroutine showCoroutine;
            Coroutine hideCoroutine;

            MonoBehaviour monoComponent;

            public void Setup(MonoBehaviour monoComponent){
                this.monoComponent = monoComponent;
            }

            public void OnShow(){
                // Requires Setup first; until then monoComponent is null and this call throws
                // NullReferenceException.
                monoComponent.StartCoroutine(ExecuteShow());    
            }

            public void OnHide(){
                monoComponent.StartCoroutine(ExecuteHide());
            }

            /// <summary>
            /// Hooked to the panel's completed event so the dimmer transition is reset for the next
            /// showing.
            /// </summary>
            public void CleanUp(){
                if (showCoroutine != null){ monoComponent.StopCoroutine(showCoroutine); }
                if (hideCoroutine != null){ monoComponent.StopCoroutine(hideCoroutine); }
                if (dimmerTransition != null){ dimmerTransition.Reset(); }
            }

            IEnumerator ExecuteShow(){
                yield return new WaitForSeconds(showDelay);
                if (dimmerTransition != null){
                    dimmerTransition.Show();
                }
            }

            IEnumerator ExecuteHide(){
                yield return new WaitForSeconds(hideDelay);
                if (dimmerTransition != null){
                    dimmerTransition.Hide();
                }
            }
        }

        /// <summary>
        /// Lets the scene react when an ending starts; each of the three ending paths invokes
        /// endCalled once.
        /// </summary>
        [System.Serializable]
        public class EventTrigger{
            public UnityEvent endCalled;
        }
    }    
}
