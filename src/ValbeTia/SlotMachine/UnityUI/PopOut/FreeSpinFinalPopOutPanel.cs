/*
 * Shows the final free-spin total from the first pre-activation parameter and a collect button
 * that can be enabled after a delay. A one-time layout switch fires FireBlankCustomFunction on a
 * collect click, on panel hide, or only when outside code calls ExecuteSwitchLayout, as chosen by
 * switchLayoutCondition. The guard resets at each pre-activation. Clicking collect disables the
 * button and invokes onCollectButtonClicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class FreeSpinFinalPopOutPanel : PopOutPanel
    {
        public enum SwitchLayoutCondition
        {
            ClickCollect,
            PanelHide,
            Custom
        }

        [System.Serializable]
        public class FreeSpinFinalTriggerEvent
        {
            public UnityEngine.Events.UnityEvent onCollectButtonClicked;
        }

        [SerializeField] SwitchLayoutCondition switchLayoutCondition;

        [SerializeField] Text winAmountText;

        [Header("Button")]
        [SerializeField] Button collectButton;

        [SerializeField] float buttonEnableDelay;

        [SerializeField] bool bindHideWithButton;
        [SerializeField] float postClickHideDelay;

        [SerializeField] FreeSpinFinalTriggerEvent freeSpinFinalTriggerEvent;

        private Coroutine enableButtonCoroutine;

        private bool layoutSwitched;

        /// <summary>
        /// Fires at most once per showing, because layoutSwitched is cleared in
        /// ExecutePreActiveSetup.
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

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            // The listener is added during setup, so collectButton must be assigned.
            collectButton.onClick.AddListener(OnCollectButtonClicked);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // parameters[0] must be a boxed long.
            long totalWin = (long)parameters[0];

            winAmountText.text = totalWin.ToString("###,###,###,##0");

            layoutSwitched = false;
        }

        protected override void ExecutePreActive()
        {
            base.ExecutePreActive();
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            // A zero delay enables the button at once; otherwise it stays disabled until
            // ExecuteEnableButton finishes waiting.
            if (buttonEnableDelay != 0)
            {
                collectButton.interactable = false;
                enableButtonCoroutine = StartCoroutine(ExecuteEnableButton());
            }
            else
            {
                collectButton.interactable = true;
            }
        }

        protected override void DoHide()
        {
            base.DoHide();

            if (switchLayoutCondition == SwitchLayoutCondition.PanelHide)
            {
                ExecuteSwitchLayout();
            }

            // Stops a pending enable so the button does not become interactable once hiding has
            // started.
            if (enableButtonCoroutine != null)
            {
                StopCoroutine(enableButtonCoroutine);
            }
        }

        private void OnCollectButtonClicked()
        {
            // Disabled at once so further clicks are ignored.
            collectButton.interactable = false;

            if (switchLayoutCondition == SwitchLayoutCondition.ClickCollect)
            {
                ExecuteSwitchLayout();
            }
            
            freeSpinFinalTriggerEvent.onCollectButtonClicked.Invoke();
        }

        private IEnumerator ExecuteEnableButton()
        {
            yield return new WaitForSeconds(buttonEnableDelay);
            
            collectButton.interactable = true;

        }
    }
}
