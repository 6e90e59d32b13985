/*
 * Auto-spin menu toggle for this room. It plays the press effect and sound, opens or closes the
 * option list either with a holder coroutine or by tweening each option, and then flips
 * isOptionOpened.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Controller
{
	public class Room2800PlayController:PlayControllerManagerV4
	{
		public GameObject betValueGO;

		public Room2800PlayController():base()
		{

		}

		/// <summary>
		/// With a holder, a new move coroutine is started here; otherwise each option slides to a
		/// stacked position above the button or back to 0.
		/// </summary>
		protected override void ToggleAutoSpinSelection()
		{
			this.StartCoroutine(PressEffect(slotMachineAutoStartButton));
			PlayAutoSpinButtonSFX();
			if (useHolderToMove) 
			{
				if (autoSpinCo == null) 
				{
					// isOptionOpened still holds the pre-toggle state here, because it is flipped
					// only at the end of the method.
					autoSpinCo = AutoSpinMoveHolder (isOptionOpened);
					StartCoroutine (autoSpinCo);
				} 
				else 
				{
					// The running move is stopped first so that two holder coroutines never drive
					// the holder at the same time.
					StopCoroutine (autoSpinCo);
					autoSpinCo = AutoSpinMoveHolder (isOptionOpened);
					StartCoroutine (autoSpinCo);
				}
			} 
			else 
			{
				float yOffset = 0.215f;
				float EndPosX = 0f;

				for (int i = 0; i < autoSpinValues.Length; i++) 
				{
					LeanTween.cancel (autoSpinOptions [i]);

					float toY;
					LeanTweenType ease;

					if (isOptionOpened) 
					{
						toY = 0;
						ease = LeanTweenType.easeInBack;
					} 
					else 
					{
						if (i > 0) 
						{
							// Options stack upward from the button, so with optionButtonHeight
							// 0.4, option 2 goes to 0.8 + 0.215 = 1.015.
							toY = (optionButtonHeight * i) + yOffset;
						}
						else 
						{
							toY = yOffset;
						}
						ease = LeanTweenType.easeOutBack;
					}

					Vector3 pos = new Vector3 (EndPosX, toY, 0);
					LeanTween.moveLocal (autoSpinOptions[i], pos, 0.5f).setEase (ease);
				}
			}

			isOptionOpened =  !isOptionOpened;
		}
	}

}
