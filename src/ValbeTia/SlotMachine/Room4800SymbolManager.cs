/*
 * Plays a reel symbol's sprite animation once per win display and shows its WinFrame frame while a
 * winning symbol animates. The isAnimationPlayed flag links the two methods: AnimateIcon sets it,
 * so repeat calls only report completion, and StopAnimateIcon clears it, so the next call plays
 * the animation again.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.SoundPlayables;


namespace ValbeTia.SlotMachine {
    public class Room4800SymbolManager : SymbolManager {
        public override void Awake() {
            base.Awake();
    		SYMBOL_FRAME = "WinFrame";
            if(GetFrame() != null)
    			GetFrame().SetActive(false);
        }

        public override void AnimateIcon()
        {
            // With icon animation turned off for this machine, the symbol is stopped and reported
            // finished at once, and no frame is shown.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }
            if (!isAnimationPlayed)
            {
                // Reset so that the clip starts from its first frame.
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon();
            }
            if (isWinningSymbol && GetFrame() != null)
            {
                GetFrame().SetActive(true);
            }
        }

        public override void StopAnimateIcon()
        {
    		isAnimationPlayed = false;
            // Machines with their own icon animation handle the stop themselves; otherwise the
            // sprite and any tweens on this object are stopped here.
            if(currentSlotMachine is SlotIconManager.ICustomIconAnimation)
            {
                (currentSlotMachine as SlotIconManager.ICustomIconAnimation).HandleIconCustomAnimation(this.gameObject, defaultPosition, false);
            }
            else
            {
                if(spriteAnimator != null) spriteAnimator.Stop();
                LeanTween.cancel(this.gameObject);
            }
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }
    }
}
