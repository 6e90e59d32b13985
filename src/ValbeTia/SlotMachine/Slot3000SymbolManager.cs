/*
 * Drives one reel symbol's win animation, playing its "-Animate" clip at most once until reset,
 * and skipping it during big wins or when icon animation is switched off. AnimateIcon and
 * StopAnimateIcon share isAnimationPlayed: the first sets it after playing, and the second clears
 * it so the next AnimateIcon plays again. Apart from the big-win case, every path reports
 * OnFinishAnimateIcon, passing the animator only when a clip was started. SetExpandWildSymbol
 * switches the symbol's code and animates it at once.
 */
using UnityEngine;
using Random = System.Random;

namespace ValbeTia.SlotMachine
{
    public class Slot3000SymbolManager : SymbolManager
    {
        #region PUBLIC_VARIABLES


        #endregion

        #region PRIVATE_VARIABLES


        #endregion

        #region UNITY_DEFAULT_METHODS
        public Slot3000SymbolManager() : base() { }

        public override void Awake()
        {
            base.Awake();
        }

        #endregion

        #region PUBLIC_RUNTIME_METHODS

        /// <summary>
        /// Animates the icon, IF the NO SPIN ANIMATION is true
        /// </summary>
        public override void AnimateIcon()
        {
            // Stop animating icon, if we are in bigwin
           

            if(currentSlotMachine.spinManager.inBigWin)
            {
                // Returns without calling OnFinishAnimateIcon, unlike every other path.
                return;
            }

            // Stop Animation and Skip
            if(!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                // A null animator tells the listener that no clip was played.
                OnFinishAnimateIcon(null);
                return;
            }

            // Animate Icon Once
            if(!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                // The clip name is the icon code plus "-Animate"; code 7 plays "7-Animate".
                spriteAnimator.Play(Icon + "-Animate");

                // Once
                isAnimationPlayed = true;

                // Notify animate ended
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }
        }

        /// <summary>
        /// Stop animating an icon
        /// </summary>
        public override void StopAnimateIcon()
        {
            // Once
            isAnimationPlayed = false;

            // Check Custom Animation
            var customIcon = currentSlotMachine as SlotIconManager.ICustomIconAnimation;
            if(customIcon != null)
            {
                spriteAnimator.Stop();
                // When the slot machine supplies custom icon animation, it restores the symbol
                // using defaultPosition, and the default reset below is skipped.
                customIcon.HandleIconCustomAnimation(gameObject, defaultPosition, false);
                return;
            }

            //Default
            spriteAnimator.Play(Icon.ToString());

            if(spriteAnimator != null)
            {
                spriteAnimator.Stop();
                spriteAnimator.StopAndResetFrame();
            }
            
            // Cancels any tweens running on this symbol's object.
            LeanTween.cancel(gameObject);

                   
        }

        public void SetExpandWildSymbol(int code)
        {
            // Setting Icon first means a later StopAnimateIcon shows the new code's idle clip;
            // isAnimationPlayed is left unchanged.
            Icon = code;
            spriteAnimator.StopAndResetFrame();
            spriteAnimator.Play(Icon + "-Animate");
        }

        #endregion

        #region PRIVATE_RUNTIME_METHODS


        #endregion
    }
}
