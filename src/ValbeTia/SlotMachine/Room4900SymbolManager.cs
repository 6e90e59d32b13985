/*
 * Draws one reel symbol for this room with tk2d sprite animations named after the icon number.
 * Setting Icon plays its static clip, and icon 61 instead gets a random clip numbered 101 to 105.
 * AnimateIcon plays the "-Animate" clip once per assignment and shows the WinFrame frame, which
 * StopAnimateIcon hides. SetLayerAndPosition is driven by the spin manager's ShowSymbol to move
 * certain named slots in depth.
 */
using System;
using UnityEngine;
namespace ValbeTia.SlotMachine
{
	using ValbeTia.Utils;
	
	public class Room4900SymbolManager : SymbolManager
	{
		private int colorTween;

		public override void Awake()
		{
			base.Awake();
			// The frame name is set after base.Awake and then looked up by GetFrame.
			SYMBOL_FRAME = "WinFrame";
			if (GetFrame() != null)
				GetFrame().SetActive(false);
		}

		public override int Icon
		{
			get => _selectedIcon;
			set
			{
				isAnimationPlayed = false;
				_selectedIcon = value;
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play(_selectedIcon.ToString());

				if (Icon == 61)
				{
					// The int Range excludes its upper bound, so the clip is one of 101 to 105.
					spriteAnimator.Play(UnityEngine.Random.Range(101, 106).ToString());
				}
			}
		}
		
		public override void AnimateIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				OnFinishAnimateIcon(null);
				return;
			}
			else
			{
				if (isAnimationPlayed == false)
				{
					spriteAnimator.StopAndResetFrame();
					// Icon 61 replays a random static clip instead of an "-Animate" clip.
					if (Icon == 61)
					{
						spriteAnimator.Play(UnityEngine.Random.Range(101, 106).ToString());
					}
					else
					{
						spriteAnimator.Play(Icon + "-Animate");
					}

					isAnimationPlayed = true;
					OnFinishAnimateIcon(spriteAnimator);
				}
				else
				{
					OnFinishAnimateIcon(null);
				}
			}
			GetFrame().SetActive(true);
		}
		
		public override void StopAnimateIcon()
		{
			isAnimationPlayed = false;
			
			if (currentSlotMachine is ICustomIconAnimation slot)
			{
				spriteAnimator.Stop();
				slot.HandleIconCustomAnimation(gameObject, defaultPosition, false);
			}
			else
			{
				spriteAnimator.Play(Icon.ToString());
				if (spriteAnimator != null)
				{
					spriteAnimator.Stop();
				}
				LeanTween.cancel(gameObject);
			}

			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
			}
		}

		public void SetLayerAndPosition(float posZ = 0f)
		{
			// Only objects with these five names move; every other slot keeps its z.
			if (this.name == "Slot16-win" || this.name == "Slot17-win" || this.name == "Slot18-win" ||
			    this.name == "Slot19-win" || this.name == "Slot20-win")
			{
				GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x,
					GetSymbolObject().transform.localPosition.y, posZ);
			}
		}

		public void PlayFrameAnimation()
		{
			// Switching the frame off and on restarts its animation.
			GetFrame().SetActive(false);
			GetFrame().SetActive(true);
		}
	}
}
