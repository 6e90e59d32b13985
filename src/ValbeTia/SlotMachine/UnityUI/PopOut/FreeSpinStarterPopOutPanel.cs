/*
 * Panel that announces the start of free spins: it shows the remaining free spin count from the
 * SlotDataController in parameters[0] and keeps the continue button disabled until an optional
 * delay has passed. A click can switch the layout and hide the panel after an optional delay. The
 * layout switch fires a blank custom function at most once per showing, triggered on click, on
 * hide or by an outside call, depending on switchLayoutCondition. Hiding stops any pending
 * button-enable or delayed-hide coroutine.
 */
using ValbeTia.SlotMachine.UnityUI.Utils;
using Stopwatch = System.Diagnostics.Stopwatch;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class FreeSpinStarterPopOutPanel : PopOutPanel
    {
        /// <summary>
        /// Selects what calls ExecuteSwitchLayout automatically: the continue click, the panel
        /// hiding, or, for Custom, only outside callers.
        /// </summary>
        public enum SwitchLayoutCondition
        {
            ClickContinue,
            PanelHide,
            Custom
        }

        [SerializeField]
        private SwitchLayoutCondition switchLayoutCondition;

        [SerializeField]
        private Text freeSpinCounText;

        [SerializeField]
        private Button continueButton;

        [SerializeField]
        private float buttonEnableDelay;

        [Header("Hide Panel")]
        [SerializeField]
        private HidePanelCondition hidePanelCondition;

        [SerializeField]
        private float postClickButtonHidePanelDelay;

        [SerializeField]
        private FreeSpinStarterEvent freeSpinStarterEvent;

        /// <summary>
        /// PostClickCotinueDelay hides the panel postClickButtonHidePanelDelay seconds after the
        /// click; Custom leaves hiding to other code.
        /// </summary>
        public enum HidePanelCondition
        {
            PostClickCotinueDelay,
            Custom
        }

        public class FreeSpinStarterEvent
        {
            public UnityEvent onContinueButtonClicked;
        }

        private Coroutine postClickButtonHideDelayCoroutine;
        private Coroutine buttonActiveDelayCoroutine;

        /// <summary>
        /// Reset in ExecutePreActive so that each showing switches the layout once, however many
        /// triggers fire.
        /// </summary>
        private bool layoutSwitched;

        protected override void ExecuteSetup(params object[] parameters)
        {
            base.ExecuteSetup(parameters);
            continueButton.onClick.AddListener(OnContinueButtonClicked);
        }

        protected override void ExecutePreActiveSetup(params object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            SlotDataController slotDataController = (SlotDataController)parameters[0];
            freeSpinCounText.text = slotDataController.remainingFreeSpinCount.ToString();
        }

        protected override void ExecutePreActive()
        {
            base.ExecutePreActive();
            layoutSwitched = false;
            // The button stays unclickable from here until ExecuteActive or its delay coroutine
            // enables it.
            continueButton.interactable = false;
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            // Only a delay of exactly zero enables the button in the same call; any other value
            // goes through the coroutine.
            if (buttonEnableDelay != 0)
            {
                buttonActiveDelayCoroutine = StartCoroutine(DelayButtonActive());
            }
            else
            {
                continueButton.interactable = true;
            }
        }

        protected override void DoHide()
        {
            base.DoHide();

            // With PanelHide the switch happens here; if it already ran this showing, the
            // layoutSwitched guard makes this call do nothing.
            if (switchLayoutCondition == SwitchLayoutCondition.PanelHide)
            {
                ExecuteSwitchLayout();
            }

            // Stopping these keeps a pending delay from enabling the button or calling Hide again
            // after the panel is hidden.
            if (buttonActiveDelayCoroutine != null)
            {
                StopCoroutine(buttonActiveDelayCoroutine);
            }

            if (postClickButtonHideDelayCoroutine != null)
            {
                StopCoroutine(postClickButtonHideDelayCoroutine);
            }
        }

        IEnumerator DelayButtonActive()
        {
            yield return new WaitForSeconds(buttonEnableDelay);
            continueButton.interactable = true;
        }

        private void OnContinueButtonClicked()
        {
            // Disabling the button first blocks repeat clicks while the hide delay runs.
            continueButton.interactable = false;

            if (switchLayoutCondition == SwitchLayoutCondition.ClickContinue)
            {
                ExecuteSwitchLayout();
            }

            if (hidePanelCondition == HidePanelCondition.PostClickCotinueDelay)
            {
                // A zero delay hides the panel in the same frame as the click.
                if (postClickButtonHidePanelDelay == 0)
                {
                    Hide();
                }
                else
                {
                    postClickButtonHideDelayCoroutine
                        = StartCoroutine(PostContinueDelayHidePanel());
                }
            }
        }

        /// <summary>
        /// Public so a Custom condition can trigger the switch from outside; repeat calls in one
        /// showing are ignored.
        /// </summary>
        public void ExecuteSwitchLayout()
        {
            if (layoutSwitched)
            {
                return;
            }

            FireBlankCustomFunction();
            layoutSwitched = true;
        }

        /// <summary>
        /// Overwrites the count shown by ExecutePreActiveSetup, for example when the count changes
        /// while the panel is open.
        /// </summary>
        public void SetupFreeSpinCountText(int value)
        {
            freeSpinCounText.text = value.ToString();
        }

        IEnumerator PostContinueDelayHidePanel()
        {
            yield return new WaitForSeconds(postClickButtonHidePanelDelay);
            Hide();
        }
    }
}
