/*
 * Customises how one symbol behaves in room 4400. On wake it hides the symbol's win frame. While
 * the room's option allows it, it plays the icon's animated clip once per win cycle and shows the
 * frame for icons 101 to 199. StopAnimateIcon reverses all of that. Highlighting turns the symbol
 * white or gray depending on the spin mode, the jackpot state and whether it won.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Slot4400SymbolManager : SymbolManager
    {
        private int colorTween;

        public override void Awake()
        {
            base.Awake();
            SYMBOL_FRAME = "WinFrame";
            // The frame starts hidden and is only turned on by AnimateIcon or PlayFrameAnimation.
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override void AnimateIcon()
        {
            // With icon animation turned off, the symbol is still reset and completion is still
            // reported with a null animator, so the finish callback fires either way.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // isAnimationPlayed lets the clip play once, e.g. icon 3 plays "3-Animate", until
            // StopAnimateIcon clears the flag; repeat calls only report completion with null.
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

            // This runs whether or not the clip played this call: icon 150 shows the frame, while
            // 100 and 200 do not.
            if (Icon > 100 && Icon < 200)
            {
                GetFrame().SetActive(true);
            }
        }

        public override void StopAnimateIcon()
        {
            // Clearing the flag lets the next AnimateIcon play the clip again.
            isAnimationPlayed = false;
            // Rooms with custom icon animation restore the symbol themselves from defaultPosition;
            // otherwise the static clip named by the icon number is selected and stopped, and
            // tweens on this object are cancelled.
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

        public void PlayFrameAnimation()
        {
            // Disabling first makes Unity run the frame's disable and enable callbacks even when
            // it is already active, which restarts it.
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }

        public override void HighLightWinAndSpecialSymbol()
        {
            // Mode 1 keeps icon 2 lit, mode 2 keeps icon 3 lit, icon 5 stays lit whenever
            // jackpotType is not -1, and winning symbols are lit; all others are dimmed gray.
            if ((currentSlotMachine.spinManager.currentMode == 1 && Icon == 2)
                || (currentSlotMachine.spinManager.currentMode == 2 && Icon == 3)
                || (currentSlotMachine.spinManager.slotdata.jackpotType != -1 && Icon == 5) || isWinningSymbol)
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
