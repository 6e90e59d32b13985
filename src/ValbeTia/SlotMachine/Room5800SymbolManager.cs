/*
 * Uses a child called "WinFrame" as the win frame and plays each icon's "-Animate" clip once until
 * StopAnimateIcon clears the played flag. The frame is shown only on winning symbols. Free-spin
 * highlighting keeps icon 402 at full colour and dims every other icon to half brightness.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Room 5800 has custom icon animation.
    /// It plays animation per icon not reel individually.
    /// </summary>
    public class Room5800SymbolManager : SymbolManager
    {
        public Room5800SymbolManager() : base()
        {
        }
        /// <summary>
        /// The frame starts hidden once the base setup has run.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            SYMBOL_FRAME = "WinFrame";

            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }
        /// <summary>
        /// When icon animation is switched off, it stops and reports completion with a null
        /// animator. The first call plays the clip and passes the animator. Later calls pass null
        /// until StopAnimateIcon runs. The frame is shown for winning symbols in either case.
        /// </summary>
        public override void AnimateIcon()
        {
            if(!currentSlotMachine.customOption.playIconAnimation)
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

            if (isWinningSymbol && GetFrame() != null)
                GetFrame().SetActive(true);
        }
        /// <summary>
        /// Clears the played flag so the next AnimateIcon plays again. If the slot machine
        /// implements ICustomIconAnimation, that handles the reset using defaultPosition. Otherwise
        /// the animator is stopped and every LeanTween on this object is cancelled.
        /// </summary>
        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;

            if (currentSlotMachine is SlotIconManager.ICustomIconAnimation)
                ((SlotIconManager.ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);
            else
            {
                if (spriteAnimator != null)
                    spriteAnimator.Stop();

                LeanTween.cancel(gameObject);
            }

            if (GetFrame() != null)
                GetFrame().SetActive(false);
        }
        /// <param name="posZ"></param>
        public void SetLayerAndPosition(float posZ = 0.0f)
        {
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
        }
        public void SetIconColorToWhite()
        {
            if (GetSymbolObject() != null)
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
        }
        /// <summary>
        /// Icon 402 stays at full white. Every other icon is set to 0.5 grey with alpha 1.
        /// </summary>
        public override void HighLightFreeSpin()
        {
            Color tempColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            if (Icon == 402)
                tempColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            else
                tempColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

            GetSymbolObject().GetComponent<tk2dSprite>().color = tempColor;
        }
        /// <summary>
        /// Only icon 402 animates in free spins. When icon animation is off, the icon is stopped
        /// instead.
        /// </summary>
        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            if (Icon == 402)
            {
                spriteAnimator.Play("402-Animate");
            }
        }
    }
}
