/*
 * Drives this room's play panel: opening and closing the auto-spin option list, and sliding the
 * whole panel in or out with LeanTween. The auto-spin toggle either hands movement to the
 * AutoSpinMoveHolder coroutine or tweens each option itself. It flips isOptionOpened only after
 * starting the motion, so every step reads the state as it was before the press.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Controller
{
	public class Room3000PlayController : PlayControllerManagerV4 {

        public GameObject[] autoSpinDeco;

		protected override void ToggleAutoSpinSelection ()
		{
			StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            
            if (useHolderToMove)
            {
                if(autoSpinCo == null)
                {
                    // The coroutine is created and started here; a later toggle stops the running
                    // move and starts a new one.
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
                float buttonOffsetX = 0.0f;
                float baseOffsetY = 0.26f;
                
                // Loops over autoSpinValues but moves autoSpinOptions, so autoSpinOptions needs at
                // least as many entries. Closing drops every option to y 0. Opening stacks them
                // upward: with a button height of 0.3, option 2 goes to 0.3*2+0.26 = 0.86.
                for (int i = 0; i < autoSpinValues.Length; i++) {
                    LeanTween.cancel(autoSpinOptions[i]);
                    float optionY;
                    LeanTweenType type;
                    
                    if (isOptionOpened) {
                        optionY = 0f;
                        type = LeanTweenType.easeInBack;
                    }
                    else {
                        if (i > 0) {
                            optionY = (optionButtonHeight * i) + baseOffsetY;
                        }
                        else {
                            optionY = baseOffsetY;
                        }
                        type = LeanTweenType.easeOutBack;
                        autoSpinDeco[0].SetActive(true);
                        autoSpinDeco[1].SetActive(true);
                    }
                    Vector3 optionPos = new Vector3(buttonOffsetX, optionY, 0f);
                    LeanTween.moveLocal(autoSpinOptions[i], optionPos, 0.5f)
                    .setEase(type)
                    .setOnComplete(()=>{
                        // Runs after isOptionOpened has been flipped below, so the decorations are
                        // hidden only when a closing tween ends; after opening they stay on.
                        if (!isOptionOpened) {
                            autoSpinDeco[0].SetActive(false);
                            autoSpinDeco[1].SetActive(false);
                        }
                    });
                }
            }

			isOptionOpened = !isOptionOpened;
		}

		public override void ShowPanel(bool boolean)
		{
            SetCurrentActivePanelController(this, boolean);
            float posTime = 0.5f;
            // Cancelling first stops a half-finished slide from fighting the new one; while the
            // panel is hidden at y -3 the blocking object is switched on.
            LeanTween.cancel(this.gameObject);
			if (boolean)
			{
				LeanTween.moveLocalY(this.gameObject, defaultPositionY, posTime)
				         .setEase(LeanTweenType.easeOutBack);
				blockingObject.SetActive(false);
			}
			else
			{
				LeanTween.moveLocalY(this.gameObject, -3f, posTime)
						 .setEase(LeanTweenType.easeInBack);
				blockingObject.SetActive(true);
			}
		}

	}
}
