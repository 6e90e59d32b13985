/*
 * Specialises the shared play controller for this room. The spin, stop, max-bet and auto-spin
 * buttons swap between normal and "_down" sprites chosen by the current language, and the bet
 * buttons do the same with fixed sprite names. The auto-spin menu either runs a holder coroutine
 * or tweens its option buttons into a column. Showing the panel first collapses the win text
 * image, and a flag can switch off instant stop. Start, OnEnable and OnDisable only pass through
 * to the base class.
 */
using ValbeTia.SlotMachine.Sound;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room3700PlayController : PlayControllerManagerV4
    {
        /// <summary>
        /// Plus and minus bet buttons whose sprites ChangeBetButton swaps.
        /// </summary>
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;

        /// <summary>
        /// When true, InstantStopNormalSpin returns without running the base stop.
        /// </summary>
        public bool disableInstantStop = false;

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        public override void ShowPanel(bool boolean)
        {
            // Scaling to zero hides the win text image before the base shows or hides the panel.
            winTxtImg.transform.localScale = new Vector3(0f, 0f, 0f);
            base.ShowPanel(boolean);
        }

        /// <summary>
        /// Opens or closes the auto-spin option list. It uses isOptionOpened as it was before this
        /// call and flips the flag only at the end.
        /// </summary>
        protected override void ToggleAutoSpinSelection()
        {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            if (useHolderToMove)
            {
                // A running holder coroutine is stopped before a new one starts, so the previous
                // move does not keep running alongside the new one.
                if (autoSpinCo == null)
                {
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                    StartCoroutine(autoSpinCo);
                }
                else
                {
                    StopCoroutine(autoSpinCo);
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                    StartCoroutine(autoSpinCo);
                }
            }
            else
            {
                // x is the base height of the first option. z is used as the x coordinate, so
                // every option stays at local x 0.
                float x = 0.215f;
                float z = 0f;
                // The loop runs over autoSpinValues but moves autoSpinOptions, so autoSpinOptions
                // needs at least as many entries.
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancelling first stops a half-finished tween from fighting the new one when
                    // the button is pressed quickly.
                    LeanTween.cancel(autoSpinOptions[i]);
                    float y;
                    LeanTweenType ease;
                    if (isOptionOpened)
                    {
                        // Closing pulls each option back to y 0.
                        y = 0f;
                        ease = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        // Opening stacks the options at optionButtonHeight * i + 0.215. For
                        // example, with a height of 0.5, option 2 goes to 1.215. The i == 0 branch
                        // yields the same 0.215 the formula would.
                        if (i > 0)
                        {
                            y = optionButtonHeight * i + x;
                        }
                        else
                        {
                            y = x;
                        }

                        ease = LeanTweenType.easeOutBack;
                    }
                    Vector3 position = new Vector3(z, y, 0f);
                    LeanTween.moveLocal(autoSpinOptions[i], position, 0.50f).setEase(ease);
                }
            }
            isOptionOpened = !isOptionOpened;
        }

        /// <summary>
        /// Sets the spin button to entry 2 of spinPanelLangEN or spinPanelLangCN, with "_down"
        /// appended while pressed. Any language other than EN or CN leaves the sprite unchanged.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown == true)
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
                if (pressDown == true)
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
        /// Uses the same scheme as SpinButtonDown for the stop button, with entry 3.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown == true)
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
                if (pressDown == true)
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
        /// Uses the same scheme for the max-bet button, with entry 1 of the language sprite list.
        /// </summary>
        public void MaxBetButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown == true)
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
                if (pressDown == true)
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
        /// Uses the same scheme for the auto-start button, with entry 0.
        /// </summary>
        public void StartAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown == true)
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
                if (pressDown == true)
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
        /// Uses the same scheme for the auto-stop button, with entry 7.
        /// </summary>
        public void StopAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown == true)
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
                if (pressDown == true)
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
        /// The bet buttons use the same sprite names in every language. addBet picks the plus
        /// button, otherwise the minus button.
        /// </summary>
        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            if (addBet == true)
            {
                if (pressDown == true)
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
                if (pressDown == true)
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-_down");
                }
                else
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-");
                }
            }
        }

        /// <summary>
        /// With disableInstantStop set, a request to cut the normal spin short is ignored and the
        /// base stop is never run.
        /// </summary>
        protected override void InstantStopNormalSpin()
        {
            if(disableInstantStop == true)
            {
                return;
            }

            base.InstantStopNormalSpin();
        }
    }
}
