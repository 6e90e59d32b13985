/*
 * Controls one reel symbol for this machine. On Awake it names its highlight frame "WinFrame" and
 * hides it. AnimateIcon does nothing during a big win, and when icon animation is switched off it
 * stops and reports completion with no animator. Otherwise it plays "<Icon>-Animate" once until
 * isAnimationPlayed is cleared. Icon 1 can play a transition that turns it into icon 61, and
 * highlighting keeps special or winning symbols white while others go grey.
 */
using UnityEngine;


namespace ValbeTia.SlotMachine
{
    public class Slot3100SymbolManager : SymbolManager
    {
        public override void Awake ()
		{
			base.Awake ();
			SYMBOL_FRAME = "WinFrame";
			if(GetFrame() != null)
				GetFrame().SetActive (false);
		}

        public override void AnimateIcon()
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;
			if (!currentSlotMachine.customOption.playIconAnimation) {
				StopAnimateIcon();
				OnFinishAnimateIcon(null);
				return;
			}
			if (!isAnimationPlayed) 
			{
				spriteAnimator.StopAndResetFrame ();
				spriteAnimator.Play (Icon.ToString () + "-Animate");
				isAnimationPlayed = true;
				// Passes the animator when a new clip started and null when the clip already
				// played, so completion is still reported either way.
				OnFinishAnimateIcon(spriteAnimator);
			}
			else 
			{
				OnFinishAnimateIcon(null);
			}
		}

		public void PlayWildTransitionAnimation()
		{
			if(!isAnimationPlayed && Icon == 1)
			{
				spriteAnimator.StopAndResetFrame ();
				spriteAnimator.Play ("1-Transition");
				isAnimationPlayed = true;
				// The handler clears itself so it runs once, then changes the symbol to icon 61
				// after the transition clip ends.
				spriteAnimator.AnimationCompleted = (arg1, arg2) => {spriteAnimator.AnimationCompleted = null; 
					Icon = 61;
				};
			}
		}

		public void PlayFrameAnimation()
		{
			GetFrame ().SetActive (false);
			// Disabling then enabling re-runs the frame's enable-time behaviour even if it was
			// already active.
			GetFrame ().SetActive (true);
		}

		public override void HighLightWinAndSpecialSymbol ()
		{
			// White for icon 3 in free spins, icon 5 when a jackpot type is set, or any winning
			// symbol; every other symbol is greyed.
			if ((currentSlotMachine.spinManager.currentMode ==
				SlotSpinManagerV3.playMode.FREE_SPIN && Icon == 3) ||
				(currentSlotMachine.spinManager.slotdata.jackpotType !=
					-1 && Icon == 5) ||
				isWinningSymbol)
				GetSymbolObject ().GetComponent<tk2dSprite> ().color = Color.white;
			else
				GetSymbolObject ().GetComponent<tk2dSprite> ().color = Color.gray;
			}
	}
}
