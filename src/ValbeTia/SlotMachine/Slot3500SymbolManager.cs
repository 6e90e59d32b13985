/*
 * Drives one reel symbol's animation and tint for this room. The frame from GetFrame starts
 * hidden, is shown when icons 101 to 199 animate, and is hidden again on stop. The wild transition
 * turns icon 1 into icon 61 once its clip ends, and symbols that are neither special nor winning
 * are grayed.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class Slot3500SymbolManager : SymbolManager {

        public override void Awake()
        {
            base.Awake();
            // SYMBOL_FRAME is assigned after base.Awake and before the GetFrame lookup, and the
            // null check lets symbols without a frame pass.
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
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
            else if (!isAnimationPlayed)
            {
                // The clip name is the icon number plus -Animate, so icon 3 plays 3-Animate; once
                // isAnimationPlayed is set, later calls report finish with null instead of
                // replaying.
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);  
            }
            else
            {
                OnFinishAnimateIcon(null); 
            }

            // All three branches reach this point, so icons 101 to 199 show their frame even when
            // icon animation is turned off.
            if (Icon>100 && Icon<200)
            {
                GetFrame().SetActive(true);
            }
        }


        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public void PlayWildTransitionAnimation()
        {
            if (!isAnimationPlayed)
            {
                if (Icon == 1)
                {
                    spriteAnimator.StopAndResetFrame();
                    spriteAnimator.Play("1-Transition");
                    isAnimationPlayed = true;
                    // The handler removes itself before swapping the icon, so the swap happens
                    // once per transition.
                    spriteAnimator.AnimationCompleted = (arg1, arg2) =>
                    {
                        spriteAnimator.AnimationCompleted = null;
                        Icon = 61;
                    };
                }
            }
        }

        public void PlayFrameAnimation()
        {
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }

        public  override void HighLightWinAndSpecialSymbol()
        {                                 
            // Icon 2 stays white in mode 1 and icon 3 in mode 2; icon 5 stays white while
            // jackpotType is not -1, as does any winning symbol; everything else turns gray.
            if ((currentSlotMachine.spinManager.currentMode == 1 && Icon == 2)||(currentSlotMachine.spinManager.currentMode == 2 && Icon == 3))
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
            else if ((currentSlotMachine.spinManager.slotdata.jackpotType != -1 && Icon == 5)||(isWinningSymbol))
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }else
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
            }
        }
    }
}
