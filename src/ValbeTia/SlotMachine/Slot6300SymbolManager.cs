/*
 * Symbol behaviour for this room. The frame looked up through SYMBOL_FRAME, set to "WinFrame", is
 * hidden at Awake, shown for icons 101 to 199 while they animate, and hidden again in
 * StopAnimateIcon. AnimateIcon plays the "<Icon>-Animate" clip only once until StopAnimateIcon
 * clears isAnimationPlayed. HighLightWinAndSpecialSymbol tints each symbol white or gray.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine
{
	public class Slot6300SymbolManager : SymbolManager
	{
        private int colorTween = 0;

        public override void Awake()
        {
            base.Awake();
            SYMBOL_FRAME = "WinFrame";
            if(GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override void AnimateIcon()
        {
            // With icon animation turned off in the machine options, the symbol is stopped and
            // reported finished with a null animator.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }
            // A repeat call while the clip is marked as played reports finish with null instead of
            // restarting the clip.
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

            // The bounds are strict: icon 150 shows the frame, while 100 and 200 do not.
            if(Icon > 100 && Icon < 200)
            {
                GetFrame().SetActive(true);
            }
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;
            if (currentSlotMachine is SlotIconManager.ICustomIconAnimation)
            {
                spriteAnimator.Stop();
                (currentSlotMachine as SlotIconManager.ICustomIconAnimation).HandleIconCustomAnimation(gameObject, defaultPosition, false);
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

        /// <summary>
        /// Turning the frame off before on makes it go through a fresh activation even when it was
        /// already active.
        /// </summary>
        public void PlayFrameAnimation()
        {
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }
        

        /// <summary>
        /// The symbol stays white for icon 2 in mode 1, icon 3 in mode 2, icon 5 when a jackpot
        /// type is set with a positive amount, or any winning symbol. Everything else turns gray.
        /// </summary>
        public override void HighLightWinAndSpecialSymbol()
        {
            if (((currentSlotMachine.spinManager.currentMode == 1 && Icon == 2) ||
                (currentSlotMachine.spinManager.currentMode == 2 && Icon == 3)) ||
                ((currentSlotMachine.spinManager.slotdata.jackpotType != -1 && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 && Icon == 5) ||
                 isWinningSymbol))
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
            else
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
            }
        }
	}
}
