using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class Room6100SymbolManager : SymbolManager
	{
		public Room6100SymbolManager() {

		}
		/// <summary>
		/// The win frame starts hidden and is shown only for winning symbols in AnimateIcon.
		/// StopAnimateIcon hides it again.
		/// </summary>
		public override void Awake() {
			base.Awake();
			SYMBOL_FRAME = "WinFrame";
			if (GetFrame() != null) {
				GetFrame().SetActive(false);
			}
		}

		/// <summary>
		/// Every path calls OnFinishAnimateIcon once, so the reel manager is told the animation
		/// ended even when it is skipped or was already played.
		/// </summary>
		public override void AnimateIcon() {
			// Skip the animation if in customOption.playIconAnimation = false.
			if (!currentSlotMachine.customOption.playIconAnimation) {
				StopAnimateIcon();

				// Invoke this event to tell ReelManager the animation is finished.
				OnFinishAnimateIcon(null);
				return; // Early Exit
			}
			if (!isAnimationPlayed) {
				// Play Icon Animation.
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play(Icon + "-Animate");

				// Flag the animation has been played, to avoid playing again when the function trigger twice.
				isAnimationPlayed = true;

				// Invoke this event to tell ReelManager the animation is finished.
				OnFinishAnimateIcon(spriteAnimator);
			} else {
				OnFinishAnimateIcon(null);
			}

			// The frame is shown on both first and repeat calls, but not when icon animation is
			// disabled, because that path returns early.
			if (isWinningSymbol && GetFrame() != null) {
				GetFrame().SetActive(true);
            }
		}

		public override void StopAnimateIcon() {
			// Flag to enable play the animate symbol again.
			isAnimationPlayed = false;

			if (currentSlotMachine is SlotIconManager.ICustomIconAnimation) {
				((SlotIconManager.ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition);
			} else {
				if (spriteAnimator != null) {
					spriteAnimator.Play(Icon.ToString());
					spriteAnimator.Stop();
				}
				LeanTween.cancel(gameObject);
			}

			if (GetFrame() != null) {
				GetFrame().SetActive(false);
			}
		}

		/// <summary>
		/// Restores the full white tint that HighLightFreeSpin may have dimmed.
		/// </summary>
		public void SetNormalColor() {
			tk2dSprite sprite = GetSymbolObject().GetComponent<tk2dSprite>();
			sprite.color = new Color(1f, 1f, 1f);
		}

		public void SetLayerAndPosition(float posZ = 0.0f){
			GetSymbolObject().transform.localPosition = new Vector3 (GetSymbolObject ().transform.localPosition.x, GetSymbolObject ().transform.localPosition.y, posZ);
		}

		/// <summary>
		/// During free-spin highlight, icon 25 keeps full brightness and every other icon is dimmed
		/// to half.
		/// </summary>
		public override void HighLightFreeSpin() {
			tk2dSprite sprite = GetSymbolObject().GetComponent<tk2dSprite>();
			Color color = new Color(1.0f, 1.0f, 1.0f);

			if(Icon == 25) {
				color = new Color(1.0f, 1.0f, 1.0f);
			}else {
				color = new Color(0.5f, 0.5f, 0.5f);
			}
			sprite.color = color;
		}

		/// <summary>
		/// Only icon 25 animates here. Other icons are left as they are.
		/// </summary>
		public override void AnimateFreeSpinIcon() {
			// Skip the animation if in customOption.playIconAnimation = false.
			if (!currentSlotMachine.customOption.playIconAnimation) {
				StopAnimateIcon();
				return; // Early Exit
			}

			/** If icon == 25 - Animate the icon **/
			if (Icon == 25) {
				spriteAnimator.Play("25-Animate");
			}
	    }
	}
}
