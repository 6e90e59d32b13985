/*
 * Room-specific play controller that overrides how the auto-spin option buttons open and close and
 * how the panel slides in and out. Opening either runs a holder coroutine or tweens each option
 * button up a column, and closing drops them back to zero.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room3200PlayController : PlayControllerManagerV4
    {
		/// <summary>
		/// isOptionOpened is flipped only after the animations start, so the code above acts on the
		/// state before the toggle.
		/// </summary>
		protected override void ToggleAutoSpinSelection()
		{
			// Button Effect
			StartCoroutine(PressEffect(slotMachineAutoStartButton));
			PlayAutoSpinButtonSFX();

			if (useHolderToMove)
			{
				// Any running holder coroutine is stopped first, so two moves never fight over the
				// holder.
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
				float initPositionY = 0f;
				float startPositionY = 0.315f;
				float initPositionX = 0f;
				// When opening, option i goes to optionButtonHeight * i + 0.315; for example, with
				// a height of 0.3, option 2 ends at 0.915. When closing, every option returns to y
				// = 0.
				for (int i = 0; i < autoSpinValues.Length; i++)
				{
					LeanTween.cancel(autoSpinOptions[i]);
					float endPositionY;
					LeanTweenType easeType;
					if (isOptionOpened)
					{
						endPositionY = initPositionY;
						easeType = LeanTweenType.easeInBack;   // Button go down
					}
					else
					{
						if (i > 0)
						{
							endPositionY = (optionButtonHeight * i) + startPositionY;
						}
						else
						{
							endPositionY = startPositionY;
						}

						easeType = LeanTweenType.easeOutBack;    // Button go up
					}
					Vector3 newPosition = new Vector3(initPositionX, endPositionY);
					LeanTween.moveLocal(autoSpinOptions[i], newPosition, 0.5f).setEase(easeType);
				}
			}
			// Update state
			isOptionOpened = !isOptionOpened;
		}

		public override void ShowPanel(bool boolean)
		{
			SetCurrentActivePanelController(this, boolean);
			float transitionTime = 0.5f;
			// Pending tweens on the panel are cancelled first, so a quick show and hide do not
			// fight. While hidden at y = -3, blockingObject is turned on.
			LeanTween.cancel(gameObject);
			if (boolean)
			{
				LeanTween.moveLocalY(gameObject, defaultPositionY, transitionTime).setEase(LeanTweenType.easeOutBack);
				blockingObject.SetActive(false);
			}
			else
			{
				LeanTween.moveLocalY(gameObject, -3f, transitionTime).setEase(LeanTweenType.easeInBack);
				blockingObject.SetActive(true);
			}
		}
    }
}
