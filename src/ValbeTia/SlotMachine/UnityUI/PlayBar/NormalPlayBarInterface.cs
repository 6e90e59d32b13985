using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Utils;

#region Playbar



namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
    /// <summary>
    /// Play bar for normal play: bet stepping, spin start and stop, auto-spin count selection, fast
    /// spin toggle and the remaining auto-spin display. Outside code receives user actions through
    /// the callbacks passed to SetCallbacks; until then each handler skips its null callback.
    /// </summary>
    public class NormalPlayBarInterface : PlayBarInterface
    {
        #region Variable Declarations

        [SerializeField]
        private SelectableItemGroup autoSpinDropDown;
        [SerializeField]
        private SelectableEventReactor stopAutoSpinButton;
        [SerializeField]
        private Toggle fastSpinToggle;
        [SerializeField]
        private Text autoSpinRemainingCountText;
        [SerializeField]
        private Image autoSpinRemainingCountImage;
        [SerializeField]
        private Sprite infinitySprite;

        private Action<int> startSpinButtonClickedCallback;
        private Action stopSpinButtonClickedCallback;
        private Action<int> autoSpinDropDownValueChangedCallback;
        private Action<bool> fastSpinToggleValueChangedCallback;
        private Action stopAutoSpinButtonClickedCallback;
        private Action<long> betAmountUpdatedCallback;
        private Action changeBetButtonClickedCallback;

        #endregion

        /// <summary>
        /// Reference to bet amount handler for playbar.
        /// </summary>
        [SerializeField]
        private BetAmountHandler betAmountHandler;
        public BetAmountHandler BetAmountHandleComponent { get { return betAmountHandler; } }

        #region Monobehaviour Lifecycles

        /// <summary>
        /// Runs in Awake, so the dropdown, stop button and toggle are wired before any Start. The
        /// stop-auto-spin button starts hidden and fast spin starts off.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            autoSpinDropDown.Setup(OnAutoSpinDropdownValueChanged);
            stopAutoSpinButton.RegisterEventCallback(ValbeTia.SlotMachine.UnityUI.SelectableEventReactor.EventType.OnPointerUp, OnStopAutoSpinButtonClicked);
            stopAutoSpinButton.gameObject.SetActive(false);
            // This is set before the listener is added, so the initial value never reaches
            // fastSpinToggleValueChangedCallback.
            fastSpinToggle.isOn = false;
            fastSpinToggle.onValueChanged.AddListener(OnFastSpinToggled);
        }
        #endregion


        /// <summary>
        /// Setup the drop down value for auto spin option.
        /// </summary>
        /// <param name="autoSpinDropdownValue">Values consist of multiple times.</param>
        public void SetupAutoSpin(List<SelectableItemGroup.ItemSetupProperties> autoSpinDropdownValue)
        {
            autoSpinDropDown.SetupOptions(autoSpinDropdownValue);
        }

        /// <summary>
        /// Prepares the bet amount controller here.
        /// </summary>
        public void Setup()
        {
            // Must run before SetupAvailableBetAmount or SetDefaultLineBetAmount. It resets the
            // bet index to -1 and stores the interactable setter that those calls use.
            betAmountHandler.Setup(this, OnBetAmountUpdated, SetComponentInteractable, OnBetRelatedButtonClicked);
        }

        /// <summary>
        /// Sets up the available bet amounts for playbar.
        /// </summary>
        /// <param name="availableBetAmounts">Bet amounts that user able to pick.</param>
        public void SetupAvailableBetAmount(List<long> availableBetAmounts)
        {
            betAmountHandler.SetAvailableBetAmounts(availableBetAmounts);
        }

        /// <summary>
        /// Set bet amount to specified amount if aviailable, otherwise not changed.
        /// </summary>
        /// <param name="amount">Specified amount for line bet.</param>
        /// <returns>True if value is available and set, otherwise false.</returns>
        public bool SetDefaultLineBetAmount(long amount)
        {
            // When the amount is not in the list, the bet is not left unchanged. The handler falls
            // back to index 0, the lowest amount.
            return betAmountHandler.SetDefaultLineBetAmounts(amount);
        }

        #region Callbacks

        public void SetCallbacks(Action<int> startSpinButtonClickedCallback,
                                    Action stopSpinButtonClickedCallback,
                                    Action<int> autoSpinDropDownValueChangedCallback,
                                    Action<bool> fastSpinToggleValueChangedCallback,
                                    Action stopAutoSpinButtonClickedCallback,
                                    Action<long> betAmountUpdatedCallback,
                                    Action changeBetButtonClickedCallback,
                                    Action winAmountPresentCompletedCallback)
        {
            // The base start and stop handlers go to local methods, so the start callback can be
            // given the current bet index, which the base class does not know.
            SetCallbacks(OnStartSpinButtonClicked, OnStopSpinButtonClicked, winAmountPresentCompletedCallback);
            this.startSpinButtonClickedCallback = startSpinButtonClickedCallback;
            this.stopSpinButtonClickedCallback = stopSpinButtonClickedCallback;
            this.autoSpinDropDownValueChangedCallback = autoSpinDropDownValueChangedCallback;
            this.fastSpinToggleValueChangedCallback = fastSpinToggleValueChangedCallback;
            this.stopAutoSpinButtonClickedCallback = stopAutoSpinButtonClickedCallback;
            this.betAmountUpdatedCallback = betAmountUpdatedCallback;
            this.changeBetButtonClickedCallback = changeBetButtonClickedCallback;
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Bet buttons come first, then the fast spin toggle and the auto-spin dropdown. The
        /// stop-auto-spin button is not part of the bulk enable set.
        /// </summary>
        protected override Selectable[] GetAllInteractableComponents()
        {
            Selectable[] betAmountHandlerInteractables = betAmountHandler.GetAllInteractableComponents();
            List<Selectable> allInteractables = new List<Selectable>();
            for (int i = 0; i < betAmountHandlerInteractables.Length; ++i)
            {
                allInteractables.Add(betAmountHandlerInteractables[i]);
            }
            allInteractables.Add(fastSpinToggle);
            allInteractables.Add(autoSpinDropDown.GetSelectable());
            return allInteractables.ToArray();
        }


        public override void SetAllInteractableEnable(bool enable, Selectable[] exceptions = null)
        {
            base.SetAllInteractableEnable(enable, exceptions);
            // A bulk enable turns on all bet buttons, including increase at max bet and decrease
            // at min bet. Re-applying the index disables the buttons again at either end of the
            // range.
            if(enable){
                betAmountHandler.RefreshCurrentBetIndex();
            }
        }

        /// <summary>
        /// This is called whenever user selects and confirms a new bet level.
        /// </summary>
        private void OnBetAmountUpdated(long amount)
        {
            if (betAmountUpdatedCallback != null)
            {
                betAmountUpdatedCallback.Invoke(amount);
            }
            SetBetAmountText(amount);
        }


        /// <summary>
        /// Gets the current bet amount index.
        /// </summary>
        public int GetCurrentBetAmountIndex()
        {
            return betAmountHandler.GetCurrentBetIndex();
        }


        #endregion

        #region UI States

        /// <summary>
        /// Changes the toggle state for fast spin options.
        /// </summary>
        /// <param name="isOn">Whether the toggle for fast spin should be indicated as toggled.</param>
        public void SetFastSpinToggle(bool isOn)
        {
            fastSpinToggle.isOn = isOn;
        }


        /// <summary>
        /// Updates the available bet amounts.
        /// </summary>
        /// <param name="availableBetAmounts">List of availiable bet amount(s)</param>
        public void UpdateAvailableBetAmount(List<long> availableBetAmounts)
        {
            betAmountHandler.SetAvailableBetAmounts(availableBetAmounts);
        }

        /// <summary>
        /// Sets the fast spin toggle component's interactable state.
        /// </summary>
        /// <param name="enable">Fast spin toggle component state to set.</param>
        public void SetFastSpinToggleEnable(bool enable)
        {
            SetComponentInteractable(fastSpinToggle, enable);
        }
        /// <summary>
        /// sets the dropdown button's interactable state.
        /// </summary>
        /// <param name="enable">drop down button component state to set.</param>
        public void SetAutoSpinDropDownEnable(bool enable)
        {
            // The null check avoids passing a missing dropdown selectable to
            // SetComponentInteractable.
            if (autoSpinDropDown.GetSelectable() == null) return;
            SetComponentInteractable(autoSpinDropDown.GetSelectable(), enable);
        }

        /// <summary>
        /// Shows or hides the stop auto spin button.
        /// </summary>
        /// <param name="activate">Whether to activate the stop auto spin button.</param>
        public void SetStopAutoSpinButtonActivate(bool activate)
        {
            if (stopAutoSpinButton == null) return;
            stopAutoSpinButton.gameObject.SetActive(activate);
        }

        /// <summary>
        /// Sets the state of stop auto spin button.
        /// </summary>
        /// <param name="enable">The state to set.</param>
        public void SetStopAutoSpinButtonEnable(bool enable)
        {
            SetComponentInteractable(stopAutoSpinButton, enable);
        }

        /// <summary>
        /// Sets all components inside bet amount handler to specified state.
        /// </summary>
        /// <param name="enable">The state to set.</param>
        public void SetBetAmountHandlerComponentsEnable(bool enable)
        {
            betAmountHandler.SetComponentsEnable(enable);
        }
        #endregion

        #region Auto Spin

        /// <summary>
        /// Sets the remaining auto spin count on the UI.
        /// </summary>
        /// <param name="count">The count to set.</param>
        public void SetAutoSpinRemainingCountText(int count)
        {
            // -1 means unlimited auto spins. It shows the infinity sprite, or the ∞ character when
            // no sprite is assigned.
            if (count == -1)
            {
                if (infinitySprite != null)
                {
                    SetAutoSpinRemainingCountText(infinitySprite);
                }
                else
                {
                    SetAutoSpinRemainingCountText("∞");
                }
            }
            else
            {
                // The shown value is one less than count. For example, count 10 shows "9", and
                // count 1 shows "0".
                SetAutoSpinRemainingCountText((count - 1).ToString());
            }
        }

        /// <summary>
        /// Helper function that sets the remaining auto spin count on the UI as text.
        /// </summary>
        /// <param name="text">Remaining spin count text to set.</param>
        private void SetAutoSpinRemainingCountText(string text)
        {
            if (autoSpinRemainingCountText == null)
            {
                return;
            }
            autoSpinRemainingCountText.gameObject.SetActive(true);
            // Only the text is null-checked here. autoSpinRemainingCountImage must also be
            // assigned when this runs.
            autoSpinRemainingCountImage.gameObject.SetActive(false);
            autoSpinRemainingCountText.text = text;
        }

        /// <summary>
        /// Helper function that sets the remaining auto spin count on the UI as Image.
        /// </summary>
        /// <param name="image">Remaining spin count Image to set.</param>
        private void SetAutoSpinRemainingCountText(Sprite image)
        {
            if (autoSpinRemainingCountImage == null)
            {
                return;
            }
            // Only the image is null-checked here. autoSpinRemainingCountText must also be
            // assigned when this runs.
            autoSpinRemainingCountText.gameObject.SetActive(false);
            autoSpinRemainingCountImage.gameObject.SetActive(true);
            autoSpinRemainingCountImage.sprite = image;
        }


        #endregion
        #region On Playbar Callbacks

        /// <summary>
        /// This is callback for when an item is set in auto spin drop down.
        /// </summary>
        /// <param name="selectedItemIndex">Index of selected item.</param>
        private void OnAutoSpinDropdownValueChanged(int selectedItemIndex)
        {
            if (autoSpinDropDownValueChangedCallback != null)
            {
                autoSpinDropDownValueChangedCallback.Invoke(selectedItemIndex);
            }
        }

        /// <summary>
        /// This is callback method get called when toggled fast spin option.
        /// </summary>
        /// <param name="isOn">Whether the fast spin option is set.</param>
        private void OnFastSpinToggled(bool isOn)
        {
            if (fastSpinToggleValueChangedCallback != null)
            {
                fastSpinToggleValueChangedCallback.Invoke(isOn);
            }
        }

        /// <summary>
        /// This is callback method that get called when clicked on spin button.
        /// </summary>
        private void OnStartSpinButtonClicked()
        {
            if (startSpinButtonClickedCallback != null)
            {
                // Passes the bet index, not the amount. The receiver looks the amount up in the
                // same list given to SetAvailableBetAmounts.
                startSpinButtonClickedCallback.Invoke(betAmountHandler.CurrentBetIndex);
            }
        }

        /// <summary>
        /// This is callback method for when the stop button is pressed.
        /// </summary>
        private void OnStopSpinButtonClicked()
        {
            if (stopSpinButtonClickedCallback != null)
            {
                stopSpinButtonClickedCallback.Invoke();
            }
        }

        /// <summary>
        /// This is callback method for when the stop auto spin button is released.
        /// </summary>
        private void OnStopAutoSpinButtonClicked(SelectableEventReactor parameter, object[] parameters)
        {
            if (stopAutoSpinButtonClickedCallback != null)
            {
                stopAutoSpinButtonClickedCallback.Invoke();
            }
        }

        /// <summary>
        /// This is callback method for when any bet related button is clicked.
        /// </summary>
        private void OnBetRelatedButtonClicked()
        {
            if (changeBetButtonClickedCallback != null)
            {
                changeBetButtonClickedCallback.Invoke();
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Expects parameter[0] to be a boxed bool. Setting isOn raises onValueChanged when the
        /// value actually changes, so the fast spin callback runs as well.
        /// </summary>
        public void EventSetFastspin(object[] parameter)
        {
            fastSpinToggle.isOn = (bool)parameter[0];
        }
        #endregion

        #region Helper Classes
        /// <summary>
        /// This class is to handle bet amount related operations.
        /// </summary>
        [Serializable]
        public class BetAmountHandler
        {
            [SerializeField]
            private Button increaseButton;
            [SerializeField]
            private Button decreaseButton;
            [SerializeField]
            private Button toMaxButton;

            /// <summary>
            /// Event called when player changes to a new bet index.
            /// </summary>
            [SerializeField]
            public IntEvent onBetAmountIndexUpdated = new IntEvent();

            private List<long> availableBetAmounts;
            private int currentBetIndex;

            //Callbacks
            private MonoBehaviour monoAuthority;
            private Action<long> setBetAmountTextAction;
            private Action<Selectable, bool> setComponentInteractableAction;
            private Action onButtonClicked;

            public Button IncreaseButton { get { return increaseButton; } }
            public Button DecreaseButton { get { return decreaseButton; } }
            public Button ToMaxButton { get { return toMaxButton; } }

            public int CurrentBetIndex { get { return currentBetIndex; } }

            /// <summary>
            /// Listeners are added on every call, so calling Setup twice makes each click step the
            /// bet twice.
            /// </summary>
            public void Setup(MonoBehaviour monoAuthority, Action<long> setBetAmountTextAction, Action<Selectable, bool> setComponentInteractableAction, Action onButtonClicked)
            {
                currentBetIndex = -1;
                this.monoAuthority = monoAuthority;
                this.setBetAmountTextAction = setBetAmountTextAction;
                this.setComponentInteractableAction = setComponentInteractableAction;
                this.onButtonClicked = onButtonClicked;
                increaseButton.onClick.AddListener(OnIncreaseBetAmountButtonClicked);
                decreaseButton.onClick.AddListener(OnDecreaseBetAmountButtonClicked);
                toMaxButton.onClick.AddListener(OnToMaxBetAmountButtonClicked);
            }

            /// <summary>
            /// Sets the available bet amount for multiplier select.
            /// </summary>
            public void SetAvailableBetAmounts(List<long> availableBetAmounts)
            {
                setComponentInteractableAction.Invoke(decreaseButton, true);
                setComponentInteractableAction.Invoke(increaseButton, true);
                this.availableBetAmounts = availableBetAmounts;
                // On first use (index -1), or when a shorter list leaves the index out of range,
                // the index moves to the last entry, the highest amount. For example, index 5 with
                // 3 amounts becomes 2. An empty list gives -1, and SetIndex then throws.
                if (currentBetIndex == -1 || currentBetIndex >= availableBetAmounts.Count)
                {
                    currentBetIndex = availableBetAmounts.Count - 1;
                }
                SetIndex(currentBetIndex);
            }

            /// <summary>
            /// Sets the current bet amount to lowest available.
            /// If the specified amount is available on the list, set to it.
            /// </summary>
            /// <param name="lineBet">The amount to implement.</param>
            /// <returns>True if found and set, otherwise false.</returns>
            public bool SetDefaultLineBetAmounts(long lineBet)
            {
                bool found = false;
                // Defaults to 0, the lowest amount, when nothing matches. With duplicate amounts
                // the last match wins, because the loop does not break.
                currentBetIndex = 0;
                for (int i = 0; i < availableBetAmounts.Count; ++i)
                {
                    if (availableBetAmounts[i] == lineBet)
                    {
                        found = true;
                        currentBetIndex = i;
                    }
                }
                SetIndex(currentBetIndex);
                return found;
            }

            /// <summary>
            /// Gets the current bet amount index.
            /// </summary>
            /// <returns>Index of current bet amount.</returns>
            public int GetCurrentBetIndex()
            {
                return currentBetIndex;
            }

            /// <summary>
            /// Gets the current bet amount.
            /// </summary>
            /// <returns>The current bet amount.</returns>
            public long GetCurrentBetAmount()
            {
                return availableBetAmounts[currentBetIndex];
            }

            /// <summary>
            /// Sets all inside components for bet amount handler to specified state.
            /// </summary>
            /// <param name="enable">State to set.</param>
            public void SetComponentsEnable(bool enable)
            {
                setComponentInteractableAction.Invoke(increaseButton, enable);
                setComponentInteractableAction.Invoke(decreaseButton, enable);
                setComponentInteractableAction.Invoke(toMaxButton, enable);
                if (enable)
                {
                    // Re-applies the index so that a bulk enable does not leave the end-of-range
                    // buttons on.
                    SetIndex(currentBetIndex);
                }
            }

            public Selectable[] GetAllInteractableComponents()
            {
                return new Selectable[] { increaseButton, decreaseButton, toMaxButton };
            }

            #region OnCallbacks
            private void OnIncreaseBetAmountButtonClicked()
            {
                if (currentBetIndex < availableBetAmounts.Count - 1)
                {
                    SetIndex(currentBetIndex + 1);
                }
                // Fires even when the bet is already at max and nothing changed.
                onButtonClicked();
            }

            /// <summary>
            /// This is callback method for when clicked the "-" button.
            /// </summary>
            private void OnDecreaseBetAmountButtonClicked()
            {
                if (currentBetIndex > 0)
                {
                    SetIndex(currentBetIndex - 1);
                }
                onButtonClicked();
            }

            private void OnToMaxBetAmountButtonClicked()
            {
                SetIndex(availableBetAmounts.Count - 1);
                onButtonClicked();
            }
            #endregion

            /// <summary>
            /// Changes the current bet index to specified value.
            /// </summary>
            /// <param name="currentBetIndex">Bet index to set.</param>
            private void SetIndex(int currentBetIndex)
            {
                this.currentBetIndex = currentBetIndex;
                onBetAmountIndexUpdated.Invoke(currentBetIndex);
                setBetAmountTextAction.Invoke(availableBetAmounts[currentBetIndex]);
                // Every call refreshes both ends of the range. A list with one entry disables all
                // three buttons.
                if (currentBetIndex <= 0)
                {
                    setComponentInteractableAction.Invoke(decreaseButton, false);
                }
                else
                {
                    setComponentInteractableAction.Invoke(decreaseButton, true);
                }
                if (currentBetIndex >= availableBetAmounts.Count - 1)
                {
                    setComponentInteractableAction.Invoke(increaseButton, false);
                    setComponentInteractableAction.Invoke(toMaxButton, false);
                }
                else
                {
                    setComponentInteractableAction.Invoke(increaseButton, true);
                    setComponentInteractableAction.Invoke(toMaxButton, true);
                }
            }

            /// <summary>
            /// Refresh components of current bet amount
            /// </summary>
            public void RefreshCurrentBetIndex()
            {
                SetIndex(currentBetIndex);
            }
        }

        #endregion
    }
}
#endregion
