/*
 * Play controller for this room, built on PlayControllerManagerV4. It hides the win text image
 * before the panel is shown. It opens or closes the auto-spin option list, either by a coroutine
 * that moves a holder or by tweening each option with LeanTween. It swaps the spin button sprite
 * between its normal and pressed look for the current language, and lets instant stop be switched
 * off by a flag.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller {
    public class Room3600PlayController : PlayControllerManagerV4 {
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;

        public bool disableInstantStop = false;

        protected override void Start() {
            base.Start();
        }

        public override void ShowPanel(bool boolean) {
            // A zero scale hides winTxtImg before base.ShowPanel runs, whatever the boolean is.
            winTxtImg.transform.localScale = new Vector3(0, 0, 0);

            base.ShowPanel(boolean);
        }

        protected override void ToggleAutoSpinSelection() {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));

            PlayAutoSpinButtonSFX();

            if (useHolderToMove) {
                if (autoSpinCo == null) {
                    // The coroutine is stored and started here; a later call stops the running one
                    // and starts a new one for the current state.
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                    StartCoroutine(autoSpinCo);
                } else {
                    // The running holder coroutine is stopped first, so two holder animations
                    // never move the holder at the same time.
                    StopCoroutine(autoSpinCo);
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                    StartCoroutine(autoSpinCo);
                }
            } else {
                //start move Up Start Button a bit
                float moveUpValue = 0.215f;
                float destX = 0f;


                // Open options slide back to y 0 with easeInBack. Closed options spread upward
                // with easeOutBack to optionButtonHeight * i + 0.215; for example, with a height
                // of 0.5, option 2 ends at 1.215 and option 0 at 0.215.
                for (int i = 0; i < autoSpinValues.Length; i++) {
                    // cancel any previously queued auto spin tweens
					LeanTween.cancel(autoSpinOptions[i]);

					float destY;
					var ease = LeanTweenType.easeOutBack;

                    if (isOptionOpened) {
                        destY = 0;
                        ease = LeanTweenType.easeInBack;
                    } else { 
						//set auto spin values close to the start button
						if (i > 0) {
							destY = (optionButtonHeight * i) + moveUpValue;
						} else
						{
							destY = moveUpValue;
                        }
                       
                    }

                    Vector3 pos = new Vector3(destX, destY, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], pos, 0.5f).setEase(ease);
                }
            }

            // The flag flips only after the tweens start, so during this call isOptionOpened still
            // holds the state from before the toggle.
            isOptionOpened = !isOptionOpened;
        }

        public void SpinButtonDown(bool pressDown) {
            if (currentLanguage == LocaleCode.EN) {
                if (pressDown) {
                    // Element 2 of the language's sprite-name array is the spin button, and the
                    // "_down" suffix picks its pressed sprite. Languages other than EN and CN
                    // leave the sprite as it is.
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
                } else {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
                }
            } else if (currentLanguage == LocaleCode.CN) {
                if (pressDown) {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
                } else {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
                }
            }
        }


        protected override void InstantStopNormalSpin() {
            // With the flag set, the request is dropped before the base method runs, and the spin
            // finishes normally.
            if (disableInstantStop) {
                return;
            }

            base.InstantStopNormalSpin();
        }
    }
}
