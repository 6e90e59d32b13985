/*
 * Per-symbol view for this room. It picks sprite clips by icon code ("<icon>", "<icon>-Animate",
 * "<icon>-Dim") and shows or hides the "WinFrame" child. It also sets z, tint and scale.
 * AnimateIcon plays its clip only once until StopAnimateIcon clears isAnimationPlayed.
 */
using UnityEngine;

using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
	public class Room5402SymbolManager : SymbolManager
	{
		override public void Awake()
		{
			base.Awake();
			SYMBOL_FRAME = "WinFrame";
			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
			}
			
		}

		override public void AnimateIcon()
		{
			// When icon animation is off in the machine options, the icon is stopped and the
			// finish handler runs with null.
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				OnFinishAnimateIcon(null);
				return;
			}
			
			// Do not play the animation repeatedly if it's already played.
			if (!isAnimationPlayed)
			{
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play(Icon + "-Animate");
				isAnimationPlayed = true;
				OnFinishAnimateIcon(spriteAnimator);
			}
			else
			{
				OnFinishAnimateIcon(null);
			}

			GetFrame().SetActive(true);
		}

		public void AnimateDimIcon ()
		{
			spriteAnimator.Play(Icon + "-Dim");
		}

		public void AnimateIdleIcon()
		{
            spriteAnimator.Play(Icon.ToString());
		}
		
		override public void StopAnimateIcon()
		{
			// Stop animation
			isAnimationPlayed = false;
			// Machines with custom icon animation handle the reset themselves. Otherwise the clip
			// returns to "<icon>" and any tweens on this object are cancelled.
			if (currentSlotMachine is ICustomIconAnimation)
			{
				(currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(gameObject, defaultPosition, false);
			}
			else
			{
				if (spriteAnimator != null)
				{
					spriteAnimator.Stop();
                    spriteAnimator.Play(Icon.ToString());
				}
			
				LeanTween.cancel(this.gameObject);
			}

			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
			}
		}

		public void SetLayerAndPosition(float posZ = 0)
		{
			GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x,
				 GetSymbolObject().transform.localPosition.y,
				  posZ);
		}

		override public void HighLightFreeSpin()
		{
			// Code 25 keeps full colour and its plain clip; every other icon is tinted to half
			// grey.
			if (Icon == 25) {
                spriteAnimator.Play(Icon.ToString());
			}

			Color col = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			if (Icon == 25) {
				col = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			} else {
				col = new Color (0.5f, 0.5f, 0.5f, 1.0f);
			}
			GetSymbolObject ().GetComponent<tk2dSprite>().color = col;
		}

		public void SetIconColorToWhite ()
		{
			if (GetSymbolObject () != null) {
				GetSymbolObject ().GetComponent<tk2dSprite> ().color = Color.white;
			}
		}

		public void HideSym(bool isHide=true)
		{
			// Scale zero hides the symbol and scale one shows it; nothing happens without a symbol
			// object.
			Vector3 sc = Vector3.zero;
			if (GetSymbolObject () != null) {
				if (!isHide) {
					sc = Vector3.one;
				}
				GetSymbolObject ().transform.localScale = sc;
			}
		}

		override public void AnimateFreeSpinIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				return;
			}
			// Only code 25 animates; other icons are left as they are.
			if (Icon == 25)
			{
				spriteAnimator.Play("25-Animate");
			}
		}
	}
}
