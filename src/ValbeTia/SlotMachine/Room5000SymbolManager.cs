/*
 * Controls one slot symbol: its animation, win frame, tint and depth. An animation plays once
 * until StopAnimateIcon clears the isAnimationPlayed flag, which also stops the sprite, resets the
 * tint and hides the frame. Winning icons with ids from 101 to 199 get a frame. Highlighting tints
 * symbols white or gray, and only ids 201 and 6201 stay lit during the free-spin highlight.
 * Room5000SpinManager sets depth through SetLayerAndPosition, which only moves the symbols named
 * Slot16-win to Slot20-win.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
	public class Room5000SymbolManager : SymbolManager
	{
		/// <summary>
		/// LeanTween id cancelled in StopAnimateIcon.
		/// </summary>
		int colorTween;

		public override void Awake()
		{
			base.Awake();
			SYMBOL_FRAME = "WinFrame";
			// The frame starts hidden when it exists.
			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
			}
		}

		public override void AnimateIcon()
		{
			// With icon animation turned off, the symbol is stopped and finish is reported with a
			// null animator.
			if (currentSlotMachine.customOption.playIconAnimation == false)
			{
				StopAnimateIcon();
				OnFinishAnimateIcon(null);
				return;
			}

			// A second call before StopAnimateIcon reports finish with null and does not replay
			// the clip.
			if (isAnimationPlayed == false)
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
			// Only winning icons whose id is strictly between 100 and 200 get the frame, so 105
			// does and 201 does not.
			if (isWinningSymbol && Icon > 100 && Icon < 200 && GetFrame() != null)
			{
				GetFrame().SetActive(true);
			}
		}

		public override void StopAnimateIcon()
		{
			// Clearing the flag lets the next AnimateIcon play the clip again; the tint goes back
			// to opaque white.
			isAnimationPlayed = false;

			LeanTween.cancel(colorTween);
			GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1,1,1,1);

			if (currentSlotMachine is ICustomIconAnimation)
			{
				((ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);
			}
			else
			{
				// Shows the static clip named by the icon id, then stops the animator.
				spriteAnimator.Play(Icon.ToString());

				if (spriteAnimator != null)
				{
					spriteAnimator.Stop();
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
			if (name == "Slot16-win" ||
				name == "Slot17-win" ||
				name == "Slot18-win" || 
				name == "Slot19-win" || 
				name == "Slot20-win")
			{
				//ถ้าตัวทับ ให้มันโยกอะ
				GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x,
																		GetSymbolObject().transform.localPosition.y,
																		posZ);
			}
		}

		public override void HighLightWinAndSpecialSymbol()
		{
			// White for a free-spin scatter, bonus-mode bonus, jackpot icon while a jackpot is
			// active, or any winning symbol; all other symbols are gray.
			if ((currentSlotMachine.spinManager.currentMode == SpinManager.Mode.FreeSpin && Icon == SymbolManager.SCATTER_ICON) ||
				(currentSlotMachine.spinManager.currentMode == SpinManager.Mode.Bonus && Icon == SymbolManager.BONUS_ICON) ||
				(currentSlotMachine.spinManager.slotdata.jackpotType != -1 && (Icon == SymbolManager.JACKPOT_ICON_1)) ||
				isWinningSymbol)
			{
				GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
			}
			else
			{
				GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
			}
		}

		public override void AnimateFreeSpinIcon()
		{
			if (currentSlotMachine.customOption.playIconAnimation == false)
			{
				StopAnimateIcon();
				return;
			}

			// Icon 201 animates and is moved forward to z -0.6, while 6201 only animates; any
			// other id is left unchanged.
			if (Icon == 201)
			{
				spriteAnimator.Play(Icon.ToString() + "-Animate");
				gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, 
					                                             gameObject.transform.localPosition.y,
					                                             -0.6f);
			}

			if (Icon == 6201)
			{
				spriteAnimator.Play(Icon.ToString() + "-Animate");
			}
		}

		public override void HighLightFreeSpin()
		{
			Color c = new Color(1f, 1f, 1f, 1f);

			// Ids 6201 and 201 stay full colour and animate, while all others are dimmed to half
			// grey.
			if (Icon == 6201 || Icon == 201)
			{
				c = new Color(1f, 1f, 1f, 1f);
				spriteAnimator.Play(Icon.ToString() + "-Animate");
			}
			else
			{
				c = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			GetSymbolObject().GetComponent<tk2dSprite>().color = c;
		}
	} // class
} // namespace
