/*
 * Drives one reel symbol's win animation for this machine. AnimateIcon plays the clip named after
 * the Icon number with an "-Animate" suffix, and icon 1 also gets the wild sound. GetSymbolObject
 * and GetFrame find the "symbol" and "frame" child objects on first use and cache them. The
 * isAnimationPlayed flag means AnimateIcon starts a clip only on its first call; later calls just
 * report finishing with null until the flag is reset.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot1300SymbolManager : SlotIconManager
    {
        private GameObject symbol;
        private GameObject frame;
        private const string SYMBOL_OBJECT = "symbol";
        private const string SYMBOL_FRAME = "frame";
        /// <summary>
        /// Found once in Awake with FindObjectOfType, so the scene needs a GameAudioManager: the
        /// icon 1 branch uses it without a null check.
        /// </summary>
        GameAudioManager gameAudioManager;
        public override void Awake()
        {
            base.Awake();
            gameAudioManager = FindObjectOfType<GameAudioManager>();
        }
        public override void AnimateIcon()
        {
            // When the machine's options turn icon animation off, the symbol is stopped and
            // finishing is still reported, with null in place of the animator.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (!isAnimationPlayed)
            {
                // Resetting first makes each clip start from frame zero. An Icon missing from the
                // list below plays nothing, but it still sets the flag and reports the animator.
                spriteAnimator.StopAndResetFrame();

                if (Icon == 1)
                { 
                    spriteAnimator.Play("1-Animate");
                    gameAudioManager.WildSymbolAnimationSfx(gameAudioManager.clip.wildSlotSfx);
                }

                else if (Icon == 2)
                    spriteAnimator.Play("2-Animate");
                else if (Icon == 3)
                    spriteAnimator.Play("3-Animate");
                else if (Icon == 5)
                    spriteAnimator.Play("5-Animate");
                else if (Icon == 22)
                    spriteAnimator.Play("22-Animate");
                else if (Icon == 101)
                    spriteAnimator.Play("101-Animate");
                else if (Icon == 102)
                    spriteAnimator.Play("102-Animate");
                else if (Icon == 103)
                    spriteAnimator.Play("103-Animate");
                else if (Icon == 104)
                    spriteAnimator.Play("104-Animate");
                else if (Icon == 105)
                    spriteAnimator.Play("105-Animate");
                else if (Icon == 106)
                    spriteAnimator.Play("106-Animate");
                else if (Icon == 201)
                    spriteAnimator.Play("201-Animate");
                else if (Icon == 202)
                    spriteAnimator.Play("202-Animate");
                else if (Icon == 203)
                    spriteAnimator.Play("203-Animate");
                else if (Icon == 204)
                    spriteAnimator.Play("204-Animate");
                else if (Icon == 205)
                    spriteAnimator.Play("205-Animate");
                else if (Icon == 301)
                    spriteAnimator.Play("301-Animate");
                else if (Icon == 302)
                    spriteAnimator.Play("302-Animate");
                else if (Icon == 303)
                    spriteAnimator.Play("303-Animate");

                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);

            }
        }
        public override GameObject GetSymbolObject()
        {
            // Unity's == null also holds for a destroyed object, so in that case the child is
            // looked up again. transform.Find returns null when no direct child is named "symbol",
            // and reading gameObject would then throw.
            if (symbol == null)
                symbol = transform.Find(SYMBOL_OBJECT).gameObject;
            return symbol;
        }
        public GameObject GetFrame()
        {
            if (frame == null)
                frame = transform.Find(SYMBOL_FRAME).gameObject;
            return frame;
        }
    }
}
