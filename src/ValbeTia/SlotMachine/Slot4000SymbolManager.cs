/*
 * Controls a single reel symbol for the room 4000 series. It hides the "WinFrame" child on Awake
 * and plays each icon's "-Animate" clip only once per win display. Icons 101–199 get a frame, and
 * symbols that are neither winning nor special for the current mode are greyed.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
public class Slot4000SymbolManager : SymbolManager {
    
    public Slot4000SymbolManager() : base()
    {
    }
    
    public override void Awake ()
    {
        base.Awake ();
        SYMBOL_FRAME = "WinFrame";
        if (GetFrame () != null) {
            GetFrame ().SetActive (false);
        }
    }

    public override void AnimateIcon ()
    {
		// With icon animation turned off, the symbol is stopped and the finish callback still runs
		// (with null), so whatever waits on it continues.
		if (!currentSlotMachine.customOption.playIconAnimation) {
			StopAnimateIcon ();
			OnFinishAnimateIcon (null);
			return;
		}

		// isAnimationPlayed keeps repeated calls from restarting the clip. The animator is passed
		// to OnFinishAnimateIcon only when a clip actually started.
		if (!isAnimationPlayed) {
			spriteAnimator.StopAndResetFrame ();
			spriteAnimator.Play (Icon + "-Animate");
			isAnimationPlayed = true;
			OnFinishAnimateIcon (spriteAnimator);
		} else {
			OnFinishAnimateIcon (null);
		}

        // The bounds are exclusive, so icons 101–199 get the frame. GetFrame is not null-checked
        // here.
        if (Icon > 100 && Icon < 200)
        {
            GetFrame().SetActive(true);
        }
    }

    public override void StopAnimateIcon ()
    {
        base.StopAnimateIcon();

        if (GetFrame() != null)
        {
            GetFrame().SetActive(false);
        }
    }

    public void PlayFrameAnimation()
    {
        // Turning the frame off and on again reruns whatever it does when enabled.
        GetFrame().SetActive(false);
        GetFrame().SetActive(true);
    }

    public override void HighLightWinAndSpecialSymbol()
    {
        // Icon 2 in mode 1, icon 3 in mode 2 and icon 5 while a jackpot is set (jackpotType is not
        // -1) stay white like winning symbols. Everything else is dimmed to grey.
        if(((currentSlotMachine.spinManager.currentMode == 1) && Icon== 2) ||
            ((currentSlotMachine.spinManager.currentMode == 2) && Icon == 3) ||
            (currentSlotMachine.spinManager.slotdata.jackpotType != -1 && Icon == 5) ||
            isWinningSymbol){
            GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
        }else{
            GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
        }
    }

	public override void AnimateFreeSpinIcon()
	{
		if (!currentSlotMachine.customOption.playIconAnimation) {
			StopAnimateIcon ();
			return;
		}

		// In free spin only icon 2 animates; other icons keep their current colour.
		if (Icon == 2) {
			spriteAnimator.Play("2-Animate");
			GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
		}
	}

}
}
