// Project class (was missing): the G3 free-spin play bar: the bar shown in the FreeSpin layout (stop button, bet and win texts).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
    /// <summary>
    /// Free-spin play bar with a single start button. Its clicks go to the start-spin callback
    /// passed to SetCallbacks, and it is the only control that the interactable switching toggles.
    /// </summary>
    public class FreeSpinPlayBarInterface : PlayBarInterface
    {
        [SerializeField]
        private Button startFreeSpinButton;

        private Action startFreeSpinButtonClickedCallback;

        public Button StartFreeSpinButton { get { return startFreeSpinButton; } }

        protected override void Awake()
        {
            base.Awake();
            // Without an assigned button nothing is wired, and clicks cannot occur.
            if (startFreeSpinButton != null)
            {
                startFreeSpinButton.onClick.AddListener(OnStartFreeSpinButtonClicked);
            }
        }

        /// <summary>
        /// `new` hides the base method. The free-spin callback is recorded only when the call is
        /// made through a FreeSpinPlayBarInterface reference, and a call through a PlayBarInterface
        /// reference leaves the button with no callback.
        /// </summary>
        public new void SetCallbacks(Action startSpinButtonClickedCallback, Action stopSpinButtonClickedCallback, Action winAmountPresentCompletedCallback)
        {
            startFreeSpinButtonClickedCallback = startSpinButtonClickedCallback;
            base.SetCallbacks(startSpinButtonClickedCallback, stopSpinButtonClickedCallback, winAmountPresentCompletedCallback);
        }

        protected override Selectable[] GetAllInteractableComponents()
        {
            // Without the button, an empty array is returned, so enabling or disabling interaction
            // changes nothing.
            return startFreeSpinButton != null ? new Selectable[] { startFreeSpinButton } : new Selectable[0];
        }

        private void OnStartFreeSpinButtonClicked()
        {
            // Clicks before SetCallbacks do nothing.
            if (startFreeSpinButtonClickedCallback != null)
            {
                startFreeSpinButtonClickedCallback();
            }
        }
    }
}
