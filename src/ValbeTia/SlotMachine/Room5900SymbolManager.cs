/*
 * A reel symbol that plays spriteAnimator clips named from the icon number plus a suffix: "-Blur"
 * while blurred, "-FS" in free spins, "-Animate" for wins, "-Dim" for dimmed. A child frame looked
 * up as "WinFrame" is hidden on Awake, shown for winning symbols in AnimateIcon and hidden again
 * by StopAnimateIcon. Icon 25 is handled apart in the free-spin highlight methods.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room5900SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();
            // Assigned after base.Awake, so anything base.Awake does with SYMBOL_FRAME still sees
            // its earlier value.
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override int Icon
        {
            get { return base.Icon; }
            set
            {
                isAnimationPlayed = false;
                _selectedIcon = value;
                // The Animator clips are played only when DoOnSetIcon returns false.
                if (!DoOnSetIcon())
                {
                    spriteAnimator.StopAndResetFrame();
                    spriteAnimator.Play(_selectedIcon + (_isBlur ? "-Blur" : string.Empty));
                    // In free-spin mode the plain clip starts and is replaced at once; for
                    // example, blurred icon 7 ends on "7-FS-Blur".
                    if (currentSlotMachine.spinManager.enterFreeSpinMode)
                        spriteAnimator.Play(_selectedIcon + "-FS" + (_isBlur ? "-Blur" : string.Empty));
                }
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

            // isAnimationPlayed is cleared by the Icon setter and by StopAnimateIcon, so
            // "-Animate" starts once per icon assignment; later calls only report finish with
            // null.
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
        
        public void AnimateDimIcon()
        {
            spriteAnimator.Play(Icon + "-Dim");
        }
        
        public void AnimateIdleIcon()
        {
            GetFrame().SetActive(true);

            // A free-spin total of zero selects the base clip; any other count selects the "-FS"
            // clip.
            if (currentSlotMachine.spinManager.slotdata.freeSpinTotalCount == 0)
            {
                spriteAnimator.Play(Icon + "");
            }
            else
            {
                spriteAnimator.Play(Icon + "-FS");
            }
        }

        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;

            // If the machine supplies its own icon animation, it replaces the Animator and tween
            // reset, but the frame is hidden in both cases.
            if (currentSlotMachine is SlotIconManager.ICustomIconAnimation)
            {
                ((SlotIconManager.ICustomIconAnimation) currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);
            }
            else
            {
                if (spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                    if (currentSlotMachine.spinManager.slotdata.freeSpinTotalCount == 0)
                    {
                        spriteAnimator.Play(Icon + "");
                    }
                    else
                    {
                        spriteAnimator.Play(Icon + "-FS");
                    }
                }

                LeanTween.cancel(gameObject);
            }

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }
        
        public void SetLayerAndPosition(float posZ = 0)
        {
            // Only the local z of the symbol object changes; x and y are kept.
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
        }

        public override void HighLightFreeSpin()
        {
            if (Icon == 25)
            {
                spriteAnimator.Play(Icon + "");
            }
            else
            {
                // Other icons are dimmed only when the current free-spin count is 1; on later
                // spins they are left as they are.
                if (currentSlotMachine.spinManager.slotdata.freeSpinCurrentCount == 1)
                {
                    spriteAnimator.Play(Icon + "-Dim");
                }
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
                spriteAnimator.Play("25-Animate");
            }
        }
    }
}
