/*
 * Controls a single room 5200 symbol's animation, win frame, highlight tint and depth. AnimateIcon
 * plays the icon's "-Animate" clip once per cycle and shows the "WinFrame" for winning symbols.
 * StopAnimateIcon clears the played flag and hides the frame, so the next AnimateIcon restarts the
 * clip. The spin manager calls SetLayerAndPosition to move symbols in depth and relies on
 * HighLightFreeSpin to grey every non-free-spin icon.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room5200SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();
            // The frame name is set after base.Awake, and the frame starts hidden.
            SYMBOL_FRAME = "WinFrame";
            
            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public override void AnimateIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // The first call after a stop restarts the clip from frame zero and passes the
            // animator on. Later calls pass null without replaying.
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

            if (isWinningSymbol && GetFrame() != null)
            {
                GetFrame().SetActive(true);
            }
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;
            // Hands stopping to the slot machine's custom animation if it has one; otherwise it
            // stops the animator and cancels tweens. The frame is hidden in both cases.
            if (currentSlotMachine is ICustomIconAnimation)
            {
                ((ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(this.gameObject, defaultPosition, false);
            }
            else
            {
                if (spriteAnimator != null)
                    spriteAnimator.Stop();
                LeanTween.cancel(gameObject);
            }

            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }

        public void SetLayerAndPosition(float posZ = 0f)
        {
            // Keeps x and y and replaces only the depth.
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
        }

        /// <summary>
        /// highlight free spin symbol only during pre free spin
        /// </summary>
        public override void HighLightFreeSpin()
        {
            // Icon 25 stays opaque white and every other icon becomes opaque 50% grey.
            var color = new Color(1f, 1f, 1f, 1f); 
            if(Icon == 25)
                color = new Color(1f, 1f, 1f, 1f);
            else
                color = new Color(0.5f, 0.5f, 0.5f, 1f);

            GetSymbolObject().GetComponent<tk2dSprite>().color = color;
        }

        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            // Only icon 25 animates; other icons are left as they are.
            if (Icon == 25)
                spriteAnimator.Play("25-Animate");
        }
    }
}
