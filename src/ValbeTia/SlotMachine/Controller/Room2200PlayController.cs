/*
 * Adds pressed-state sprites to this room's spin panel buttons, together with its own auto-spin
 * menu movement. OnEnable subscribes a press and a release handler on seven buttons, and OnDisable
 * removes the same handlers. Each handler calls one sprite method with true on press and false on
 * release. Most sprite methods take a base name from spinPanelLangEN or spinPanelLangCN, depending
 * on currentLanguage, and add "_down" while the button is pressed. ToggleAutoSpinSelection either
 * restarts a holder coroutine or tweens each auto-spin option. It then flips isOptionOpened so the
 * next call does the opposite.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2200PlayController : PlayControllerManagerV4
    {

        // Use this if you have custom features
        public tk2dUIItem addBetUiButton;
        /// <summary>
        /// Both bet buttons must be assigned before the component is enabled, because OnEnable
        /// subscribes to them without a null check.
        /// </summary>
        public tk2dUIItem minusBetUiButton;

        protected override void OnEnable()
        {
            // Base enable runs first, and then this class adds its own handlers on top.
            base.OnEnable();
            startUiButton.OnDown += OnSpinDown;
            stopUiButton.OnDown += OnStopDown;
            maxBetUiButton.OnDown += OnMaxBetDown;
            startAutoUiButton.OnDown += OnStartAutoDown;
            stopAutoUiButton.OnDown += OnStopAutoDown;
            addBetUiButton.OnDown += OnAddBetDown;
            minusBetUiButton.OnDown += OnMinusBetDown;
            startUiButton.OnUp += OnSpinUp;
            stopUiButton.OnUp += OnStopUp;
            maxBetUiButton.OnUp += OnMaxBetUp;
            startAutoUiButton.OnUp += OnStartAutoUp;
            stopAutoUiButton.OnUp += OnStopAutoUp;
            addBetUiButton.OnUp += OnAddBetUp;
            minusBetUiButton.OnUp += OnMinusBetUp;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Every handler added in OnEnable is removed here, using the same method names, so
            // nothing is left subscribed after disable.
            startUiButton.OnDown -= OnSpinDown;
            stopUiButton.OnDown -= OnStopDown;
            maxBetUiButton.OnDown -= OnMaxBetDown;
            startAutoUiButton.OnDown -= OnStartAutoDown;
            stopAutoUiButton.OnDown -= OnStopAutoDown;
            addBetUiButton.OnDown -= OnAddBetDown;
            minusBetUiButton.OnDown -= OnMinusBetDown;
            startUiButton.OnUp -= OnSpinUp;
            stopUiButton.OnUp -= OnStopUp;
            maxBetUiButton.OnUp -= OnMaxBetUp;
            startAutoUiButton.OnUp -= OnStartAutoUp;
            stopAutoUiButton.OnUp -= OnStopAutoUp;
            addBetUiButton.OnUp -= OnAddBetUp;
            minusBetUiButton.OnUp -= OnMinusBetUp;
        }

        /// <summary>
        /// Press and release wrappers; each pair shares one sprite method and differs only in the
        /// flag.
        /// </summary>
        private void OnSpinDown() { SpinButtonDown(true); }
        private void OnStopDown() { StopButtonDown(true); }
        private void OnMaxBetDown() { MaxBetButtonDown(true); }
        private void OnStartAutoDown() { StartAutoButtonDown(true); }
        private void OnStopAutoDown() { StopAutoButtonDown(true); }
        /// <summary>
        /// The second argument picks the add button (true) or the minus button (false).
        /// </summary>
        private void OnAddBetDown() { ChangeBetButton(true, true); }
        private void OnMinusBetDown() { ChangeBetButton(true, false); }
        private void OnSpinUp() { SpinButtonDown(false); }
        private void OnStopUp() { StopButtonDown(false); }
        private void OnMaxBetUp() { MaxBetButtonDown(false); }
        private void OnStartAutoUp() { StartAutoButtonDown(false); }
        private void OnStopAutoUp() { StopAutoButtonDown(false); }
        private void OnAddBetUp() { ChangeBetButton(false, true); }
        private void OnMinusBetUp() { ChangeBetButton(false, false); }

        protected override void ToggleAutoSpinSelection()
        {
            // The press effect and the sound start before either move path, so they play for both
            // opening and closing.
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            if (useHolderToMove)
            {

                // isOptionOpened is read before the flip at the end, so the coroutine receives the
                // state the menu is leaving.
                if (autoSpinCo == null)
                {
                    // The coroutine is stored and started here; a later call stops the running one
                    // and starts a new one for the current state.
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                    this.StartCoroutine(autoSpinCo);
                }
                else
                {
                    // Any running move is stopped first, so a quick second toggle does not run two
                    // holder coroutines at once.
                    this.StopCoroutine(autoSpinCo);
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                    this.StartCoroutine(autoSpinCo);
                }


            }
            else
            {
                float buttonHeight = 0.215f; // Editable this. The height for each button relative to each other for the first button
                float offset = 0.035f; // Editable this. This is the offset for the whole movement

                // The loop is bounded by autoSpinValues.Length but indexes autoSpinOptions, so
                // autoSpinOptions must be at least as long.
                for (int index = 0; index < autoSpinValues.Length; index++)
                {
                    // Cancels any tween still running on this option, so a new toggle takes over
                    // from the option's current position.
                    LeanTween.cancel(autoSpinOptions[index]);
                    float toYPos;
                    LeanTweenType tweenType;
                    if (!isOptionOpened)
                    {
                        tweenType = LeanTweenType.easeOutBack;
                        if (index > 0)
                        {
                            // Options stack upward from buttonHeight; with an optionButtonHeight
                            // of 0.2, index 2 goes to 0.2*2 + 0.215 = 0.615.
                            toYPos = (optionButtonHeight * index) + buttonHeight;
                        }
                        else
                        {
                            toYPos = buttonHeight;
                        }
                    }
                    else
                    {
                        // When closing, every option returns to y 0 with an ease-in back.
                        toYPos = 0;
                        tweenType = LeanTweenType.easeInBack;
                    }
                    // x is set to offset for both opening and closing; z stays 0.
                    Vector3 lerpPos = new Vector3(offset, toYPos, 0);
                    LeanTween.moveLocal(autoSpinOptions[index], lerpPos, 0.5f).setEase(tweenType);
                }
            }

            // The flip comes last, so both paths above act on the state from before this call.
            isOptionOpened = !isOptionOpened;
        }

        /// <summary>
        /// Index 2 of the language array names the start button; the pressed sprite is that name
        /// with "_down" added.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
                }
            }
        }

        /// <summary>
        /// Index 3 of the language array names the stop button sprite.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3] + "_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3] + "_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);
                }
            }
        }

        /// <summary>
        /// Index 1 of the language array names the max-bet button sprite.
        /// </summary>
        public void MaxBetButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1] + "_down");
                }
                else
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1] + "_down");
                }
                else
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1]);
                }
            }
        }

        /// <summary>
        /// Index 0 of the language array names the auto-start button sprite.
        /// </summary>
        public void StartAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0] + "_down");
                }
                else
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0] + "_down");
                }
                else
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0]);
                }
            }
        }

        /// <summary>
        /// Index 7 of the language array names the auto-stop button sprite.
        /// </summary>
        public void StopAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7] + "_down");
                }
                else
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7] + "_down");
                }
                else
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7]);
                }
            }
        }

        /// <summary>
        /// Unlike the other sprite methods, this one does not branch on currentLanguage; the same
        /// names are used for every locale.
        /// </summary>
        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            if (addBet)
            {
                if (pressDown)
                {
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+_down");
                }
                else
                {
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+");
                }
            }
            else
            {
                if (pressDown)
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-_down");
                }
                else
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-");
                }
            }
        }
    }
}
