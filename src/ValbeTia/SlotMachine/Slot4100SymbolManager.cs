/*
 * Animates room 4100 symbols on top of SymbolManager. Awake names the frame child WinFrame and
 * hides it. AnimateIcon plays each icon's "<id>-Animate" clip once and shows the frame for icons
 * 101 to 199, and StopAnimateIcon hides the frame again.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Slot4100SymbolManager : SymbolManager
    {
        public override void Awake()
        {
            base.Awake();
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        /// <summary>
        /// With icon animation off the icon is stopped and reported finished with no animator.
        /// Otherwise the clip plays only while isAnimationPlayed is false, e.g. icon 12 plays
        /// "12-Animate"; later calls report finished without replaying.
        /// </summary>
        public override void AnimateIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }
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
            if (Icon > 100 && Icon < 200)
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

        /// <summary>
        /// Turning the frame off and back on re-runs its activation, so whatever starts on enable
        /// begins again.
        /// </summary>
        public void PlayFrameAnimation()
        {
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }

        /// <summary>
        /// Only icon 25 reacts: its clip plays, it is set to white and moved to local z -0.6.
        /// </summary>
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
                GetSymbolObject().GetComponent<tk2dSprite>().color = UnityEngine.Color.white;
                gameObject.transform.localPosition = new UnityEngine.Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -0.6f);
            }
        }
    }
}
