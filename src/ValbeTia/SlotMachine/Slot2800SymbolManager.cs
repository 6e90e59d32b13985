/*
 * Plays and stops per-symbol sprite animations for this slot, skipping them entirely during a big
 * win. AnimateIcon plays the "<icon>-Animate" clip once and reports completion through
 * OnFinishAnimateIcon. isAnimationPlayed blocks replays until StopAnimateIcon clears it.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot2800SymbolManager : SymbolManager
    {
        public Room2800AudioManager gameAudioManager;

        public override void Awake()
        {
            gameAudioManager = FindObjectOfType<Room2800AudioManager>();
            base.Awake();
        }

        public override void AnimateIcon()
        {
            if(currentSlotMachine.spinManager.inBigWin)
                return;
            
            // With icon animation turned off, the icon is stopped and completion is still
            // reported, with null instead of an animator.
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }
            // start animate icon
            if (!isAnimationPlayed) {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play (Icon + "-Animate");

                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            } else {
                OnFinishAnimateIcon(null);
            }

        }
        public override void StopAnimateIcon ()
        {
            isAnimationPlayed = false;
            // for special animation when win
            if (currentSlotMachine is SlotIconManager.ICustomIconAnimation)
            {
                // Machines with a custom win animation take over restoring the icon at
                // defaultPosition.
                spriteAnimator.Stop ();
                ((SlotIconManager.ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation (gameObject, defaultPosition);
            }
            else {
                // This switches to the clip named by the icon number before stopping, so the
                // animator rests on that clip; icon 0 keeps its current clip.
                if (Icon != 0)
                    spriteAnimator.Play (Icon.ToString ());
                // stop icon animation
                if(spriteAnimator != null)
                    spriteAnimator.Stop();

                LeanTween.cancel(gameObject);
            }
            
        }
    }
}
