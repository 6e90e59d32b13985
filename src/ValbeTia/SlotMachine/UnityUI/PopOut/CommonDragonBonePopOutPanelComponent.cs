/*
 * Drives a DragonBones pop-out through start, loop and end clips and a delayed dimmer by listening
 * to the panel's show and completed events. On show the start clip plays once, and the loop clip
 * follows after the start clip's measured duration. PlayEnd, called directly or from the button
 * when bindEndWithButton is set, fades into the end clip, fires the end event after fadeTime and
 * hides the panel after the end clip's duration. When the panel finishes hiding, pending
 * coroutines stop and the dimmer resets. Clip durations are measured once, at Start or at the
 * first show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class CommonDragonBonePopOutPanelComponent : MonoBehaviour
    {
        [System.Serializable]
        public class Keys
        {
            /// <summary>
            /// Default animation names, used both to play clips and to look up their durations.
            /// </summary>
            public string start = "start";
            public string loop = "loop";
            public string end = "end";
        }

        /// <summary>
        /// Shows and hides a dimmer transition after its own delays, running the coroutines on the
        /// component passed to Setup, so Setup must be called before OnShow or OnHide.
        /// </summary>
        [System.Serializable]
        public class DimmerHandler
        {
            public UITransitionHandler dimmerTransition;
            public float showDelay;
            public float hideDelay;

            private MonoBehaviour monoComponent;

            private Coroutine showCoroutine;
            private Coroutine hideCoroutine;

            public void Setup(MonoBehaviour monoComponent)
            {
                this.monoComponent = monoComponent;
            }

            public void OnShow()
            {
                showCoroutine = monoComponent.StartCoroutine(ExecuteShow());
            }

            public void OnHide()
            {
                hideCoroutine = monoComponent.StartCoroutine(ExecuteHide());
            }

            /// <summary>
            /// Stops any pending delayed show or hide and resets the transition, so a delay started
            /// earlier cannot fire after the panel has finished hiding.
            /// </summary>
            public void CleanUp()
            {
                if (showCoroutine != null)
                {
                    monoComponent.StopCoroutine(showCoroutine);
                }
                
                if (hideCoroutine != null)
                {
                    monoComponent.StopCoroutine(hideCoroutine);
                }

                if (dimmerTransition != null)
                {
                    dimmerTransition.Reset();
                }
            }
            
            private IEnumerator ExecuteShow()
            {
                yield return new WaitForSeconds(showDelay);

                if (dimmerTransition != null)
                {
                    dimmerTransition.Show();
                }
            }

            private IEnumerator ExecuteHide()
            {
                yield return new WaitForSeconds(hideDelay);

                if (dimmerTransition != null)
                {
                    dimmerTransition.Hide();
                }
            }
        }

        [System.Serializable]
        public class TriggerEvent
        {
            public UnityEvent OnStartCalled;
            public UnityEvent OnLoopCalled;
            public UnityEvent OnEndCalled;
        }

        /// <summary>
        /// Looked up on the same object in Awake when not assigned.
        /// </summary>
        [SerializeField] PopOutPanel panelComponent;
        
        [Header("DragonBone")]
        [SerializeField] DragonBoneUACHelper dBHelper;

        [SerializeField] float fadeTime;

        [SerializeField] Keys keys;
        
        [Header("Button")]
        [SerializeField] Button buttonReference;

        [SerializeField] bool bindEndWithButton;

        [SerializeField] TriggerEvent triggerEvent;

        [SerializeField] DimmerHandler dimmerHandler;

        [SerializeField] LanguageDependantObjectsActivator languageComponent;

        /// <summary>
        /// Set once CaptureClipsDuration has run, so the durations are read only once.
        /// </summary>
        private bool clipDurationCaptured;
        private float startDuration;
        private float endDuration;

        private Coroutine playLoopCoroutine;
        private Coroutine hidePanelCoroutine;

        /// <summary>
        /// Subscribes to the panel's events here, so panelComponent must be assigned or present on
        /// this object by this point.
        /// </summary>
        private void Awake()
        {
            if (panelComponent == null)
            {
                panelComponent = GetComponent<PopOutPanel>();
            }

            if (dBHelper == null)
            {
                dBHelper = GetComponentInChildren<DragonBoneUACHelper>(true);
            }

            // The dimmer's coroutines run on this component.
            dimmerHandler.Setup(this);

            panelComponent.EventTriggerReference.show.AddListener(OnPanelShowed);
            panelComponent.EventTriggerReference.completed.AddListener(OnPanelHideFinished);

            if (buttonReference != null)
            {
                buttonReference.onClick.AddListener(OnButtonClicked);
            }
        }

        private void Start()
        {
            if (!clipDurationCaptured)
            {
                CaptureClipsDuration();
            }
        }

        public void PlayEnd()
        {
            // Stopping the loop coroutine keeps the loop clip from starting after the end clip
            // when PlayEnd arrives during the start clip.
            if (playLoopCoroutine != null)
            {
                StopCoroutine(playLoopCoroutine);
            }

            dBHelper.FadeInAnimation(keys.end, fadeTime, 1);
            // The panel hides after fadeTime plus the end clip's length, for example 0.3 s + 1.2 s
            // = 1.5 s.
            hidePanelCoroutine = StartCoroutine(HidePanel());

            dimmerHandler.OnHide();
        }

        private void CaptureClipsDuration()
        {
            startDuration = dBHelper.GetClipDuration(keys.start);
            endDuration = dBHelper.GetClipDuration(keys.end);

            clipDurationCaptured = true;
        }

        private void OnPanelShowed()
        {
            // Durations are also captured here in case the panel is shown before Start runs.
            if (!clipDurationCaptured)
            {
                CaptureClipsDuration();
            }

            dBHelper.PlayAnimationOnce(keys.start);
            triggerEvent.OnStartCalled.Invoke();

            dimmerHandler.OnShow();

            if (languageComponent != null)
            {
                languageComponent.Refresh();
            }

            playLoopCoroutine = StartCoroutine(PlayLoop());
        }

        /// <summary>
        /// Runs when the panel completes hiding and stops both sequences so neither fires on a
        /// hidden panel.
        /// </summary>
        private void OnPanelHideFinished()
        {
            if (playLoopCoroutine != null)
            {
                StopCoroutine(playLoopCoroutine);
            }

            if (hidePanelCoroutine != null)
            {
                StopCoroutine(hidePanelCoroutine);
            }

            dimmerHandler.CleanUp();
        }

        private void OnButtonClicked()
        {
            if (bindEndWithButton)
            {
                PlayEnd();
            }
        }

        private IEnumerator PlayLoop()
        {
            // Waits the start clip's length, so a 2 s start clip makes the loop begin 2 s after
            // show.
            yield return new WaitForSeconds(startDuration);

            dBHelper.PlayAnimationLoop(keys.loop);
            triggerEvent.OnLoopCalled.Invoke();

        }

        private IEnumerator HidePanel()
        {
            yield return new WaitForSeconds(fadeTime);

            triggerEvent.OnEndCalled.Invoke();

            yield return new WaitForSeconds(endDuration);

            panelComponent.Hide();
        }
    }
}
