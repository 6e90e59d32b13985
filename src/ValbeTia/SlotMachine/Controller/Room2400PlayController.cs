/*
 * Handles the base-game control panel for room 2400. It opens and closes the auto-spin option list
 * and swaps pressed and normal sprites on the panel buttons, by locale for all but the bet
 * buttons. It also extends coin-tween cancellation so the room's win and coin music stop too.
 * Sprite names for the spin, stop, max-bet and auto buttons come from the inherited
 * spinPanelLangEN and spinPanelLangCN arrays, indexed per button, with a _down suffix for the
 * pressed state. The leopard room object is found once in Start and is used only when a coin tween
 * is cancelled.
 */
using UnityEngine;

using ValbeTia.Utils;

using LocalizationManager = ValbeTia.Localization.LocalizationManager;


namespace ValbeTia.SlotMachine.Controller
{
    public class Room2400PlayController : PlayControllerManagerV4
    {
        /// <summary>
        /// Assigned in the inspector; ChangeBetButton swaps their sprites, so both must be set
        /// before it is called.
        /// </summary>
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;

        /// <summary>
        /// Looked up in Start with FindObjectOfType; CancelCoinTween uses it without a null check.
        /// </summary>
        private SlotRoom2400Leopard panthera;

        // Start is called before the first frame update
        protected override void Start()
        {
            base.Start();
            panthera = FindObjectOfType<SlotRoom2400Leopard>();
        }

        /// <summary>
        /// Both lifecycle overrides only forward to the base class.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// Toggles the auto-spin option list. Every branch reads isOptionOpened before it is
        /// flipped at the end, so it describes the state being left.
        /// </summary>
        protected override void ToggleAutoSpinSelection()
        {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            // Holder mode moves one parent through a coroutine; the other branch tweens each
            // option separately.
            if (useHolderToMove)
            {
                // First press stores and starts the move coroutine; later presses stop the
                // running move and start a new one from the current open state.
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
                float tweenTime = 0.5f;
                float newX = 0;
                float newY_helper = 0.215f;
                float newY = 0;

                // The loop runs to autoSpinValues.Length but indexes autoSpinOptions, so
                // autoSpinOptions needs at least that many entries.
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancelling first keeps a half-finished open or close tween from competing
                    // with the new one when the button is pressed repeatedly.
                    LeanTween.cancel(autoSpinOptions[i]);
                    LeanTweenType easingType;
                    // An open list collapses: every option returns to local Y 0 with easeInBack.
                    if (isOptionOpened == true)
                    {
                        newY = 0f;
                        easingType = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        // A closed list opens: option i goes to optionButtonHeight * i + 0.215.
                        // With height 0.3, option 2 lands at 0.815. Option 0 lands at 0.215, the
                        // same value the formula gives.
                        if (i > 0)
                        {
                            newY = optionButtonHeight * i + newY_helper;
                        }
                        else
                        {
                            newY = newY_helper;
                        }
                        easingType = LeanTweenType.easeOutBack;
                    }

                    Vector3 newPos = new Vector3(newX, newY, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], newPos, tweenTime).setEase(easingType);
                }
            }
            // Flipped after the moves start, so the next press runs the opposite branch.
            isOptionOpened = !isOptionOpened;
        }

        /// <summary>
        /// Index 2 of the locale's name array is the start button's sprite, and pressDown appends
        /// _down. Locales other than EN and CN leave the sprite as it is.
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
            else if(currentLanguage == LocaleCode.CN)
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
        /// Same swap for the stop button, using index 3.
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
        /// The max-bet button uses index 1.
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
        /// The auto-start button uses index 0.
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
                if(pressDown)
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
        /// The auto-stop button uses index 7.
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
                if(pressDown)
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
        /// The bet buttons use fixed sprite names in every locale; addBet picks the + or - button.
        /// </summary>
        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            if (addBet)
            {
                if(pressDown)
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

        /// <summary>
        /// After the base cancellation it fades the win music through WinBgmGameAudioManager and
        /// stops the leopard room's coin music. panthera must have been found in Start.
        /// </summary>
        protected override void CancelCoinTween(long amount)
        {
            base.CancelCoinTween(amount);
            ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
            panthera.CancelCoinBgm();
        }
    }
}
