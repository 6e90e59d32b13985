/*
 * Controls how each room 5100 reel cell looks: which clip plays (named "<Icon>-Animate", "-BigWin"
 * or "-Locked"), the sprite color and sort order, and whether the "WinFrame" child is shown.
 * Room5100SpinManager calls SetLayerAndPosition, AnimateWildBigWinIcon and HighLightFreeSpin on
 * each cell through casts. When customOption.playIconAnimation is off, every animation entry point
 * falls back to StopAnimateIcon. Icon 25 gets special treatment: it keeps sort order 1 and is
 * highlighted in free-spin mode.
 */
using ValbeTia.Slot;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class Room5100SymbolManager : SymbolManager
	{
		private int colorTween;
		private Room5100SpinManager spinManager5100;

		public override void Awake()
		{
			spinManager5100 = GameObject.FindObjectOfType<Room5100SpinManager>();
			base.Awake();
			// Set after base.Awake; the frame stays hidden until AnimateIcon shows it for a
			// winning symbol.
			SYMBOL_FRAME = "WinFrame";
			if (GetFrame() != null)
			{
				GetFrame().SetActive(value: false);
			}
		}

		public override void AnimateIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				OnFinishAnimateIcon();
				return;
			}
			// The clip starts only once per display; for example, Icon 12 plays "12-Animate" with
			// sort order 1. Repeat calls only report finishing until StopAnimateIcon clears
			// isAnimationPlayed.
			if (!isAnimationPlayed)
			{
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play(Icon + "-Animate");
				GetSymbolObject().GetComponent<tk2dSprite>().SortingOrder = 1;
				isAnimationPlayed = true;
				OnFinishAnimateIcon(spriteAnimator);
			}
			else
			{
				OnFinishAnimateIcon();
			}
			if (Icon == 1)
			{ 
				ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<ValbeTia.SlotMachine.Sound.Room5100AudioManager>().PlaySymbolSfx(5);
			}
			if (isWinningSymbol)
			{
				GetFrame().SetActive(value: true);
			}
		}

		public override void StopAnimateIcon()
		{
			isAnimationPlayed = false;
			LeanTween.cancel(colorTween);
			GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			// Icon 25 keeps sort order 1 after stopping, so it stays drawn above its neighbors.
			if (Icon != 25)
			{
				GetSymbolObject().GetComponent<tk2dSprite>().SortingOrder = 0;
			}

			if (currentSlotMachine as SlotIconManager.ICustomIconAnimation != null)
			{
				(currentSlotMachine as SlotIconManager.ICustomIconAnimation).HandleIconCustomAnimation(base.gameObject, defaultPosition, false);
			}
			else
			{
				if (spriteAnimator != null)
				{
					spriteAnimator.Stop();
				}
				LeanTween.cancel(base.gameObject);
			}
			if (GetFrame() != null)
			{
				GetFrame().SetActive(value: false);
			}
		}

		public void SetLayerAndPosition(float posZ = 0f)
		{
			GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
		}

		public override void HighLightWinAndSpecialSymbol()
		{
			// White for icon 25 in FreeSpin mode, 3 in Bonus mode, 5 while a jackpot type is set,
			// or any winning symbol; every other cell is gray.
			if (((currentSlotMachine.spinManager.currentMode == SpinManager.Mode.FreeSpin && Icon == 25) ||
				(currentSlotMachine.spinManager.currentMode == SpinManager.Mode.Bonus && Icon == 3) ||
				(currentSlotMachine.spinManager.slotdata.jackpotType != -1 && Icon == 5) || isWinningSymbol)
				)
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
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				return;
			}
			if (Icon == 25)
			{
				
				spriteAnimator.Play(Icon.ToString() + "-Animate");
				spriteAnimator.transform.GetComponent<tk2dSprite>().SortingOrder = 1;
				float posZ = -0.6f;
				// Moves the whole cell object, not just the symbol, to z -0.6.
				base.gameObject.transform.localPosition = new Vector3(base.gameObject.transform.localPosition.x, base.gameObject.transform.localPosition.y, posZ);
			}
		}

		public override void HighLightFreeSpin()
		{
			Color tempColor = new Color(1f, 1f, 1f, 1f);
			if (Icon == 25)
			{
				tempColor = new Color(1f, 1f, 1f, 1f);
				spriteAnimator.Play(Icon.ToString() + "-Animate");
				spriteAnimator.transform.GetComponent<tk2dSprite>().SortingOrder = 1;
			}
			else
			{
				// Cells other than 25 are set to half-brightness gray.
				tempColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			GetSymbolObject().GetComponent<tk2dSprite>().color = tempColor;
		}

		public void AnimateWildBigWinIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
			}
			else if (Icon == 1 || Icon == 61)
			{
				spriteAnimator.Play(Icon.ToString() + "-BigWin");
			}
		}

		public void AnimateWildLockedIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
			}
			else if (Icon == 61)
			{
				spriteAnimator.Play(Icon.ToString() + "-Locked");
			}
		}
	}
}
