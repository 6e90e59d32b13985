/*
 * Plays this machine's per-symbol win animations with sound, on top of the SymbolManager base.
 * AnimateIcon resets the animator and then plays the clip named "<Icon>-Animate". A winning icon 1
 * gets the wild sound, and icons 201 and 202 each trigger their own high-pay sound.
 * StopAnimateIcon and AnimateIcon share isAnimationPlayed: a winning icon 1 stays marked as played
 * so its clip is not cut off, while every other icon goes back to its idle clip and can animate
 * again.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot1600SymbolManager : SymbolManager
    {
        /// <summary>
        /// Looked up once in Awake. The scene must hold a Room1600AudioManager, because the wild
        /// and high-pay branches use it without a check.
        /// </summary>
        Room1600AudioManager gameAudioManager;
        public override void Awake()
        {
            base.Awake();
            gameAudioManager = FindObjectOfType<Room1600AudioManager>();
        }

        public override void AnimateIcon()
        {
            // When the machine's options turn icon animation off, the symbol is stopped and
            // finishing is reported with null.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                // A winning icon 1 starts its clip and the wild sound only when IsPlaying reports
                // the clip is not running. A non-winning icon 1 is reset and, having no entry
                // below, plays nothing.
                if (Icon == 1 && isWinningSymbol)
                {
                    if (!spriteAnimator.IsPlaying("1-Animate"))
                    {
                        spriteAnimator.Play("1-Animate");
                        gameAudioManager.WildSymbolAnimationSfx(gameAudioManager.clip.wildSlotSfx);
                    }
                        
                }
                else
                    spriteAnimator.StopAndResetFrame();

                // An Icon not listed, such as 1 or 23, plays nothing here but still sets the flag
                // and passes the animator to OnFinishAnimateIcon.
                if (Icon == 2)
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
                {
                    // Plays the high-pay sound every time this clip starts, using the audio
                    // manager's own highPay1 clip.
                    spriteAnimator.Play("201-Animate");
                    gameAudioManager.HighPay1AnimationSfx(gameAudioManager.highPay1);
                        
                }
                    
                else if (Icon == 202)
                {
                    spriteAnimator.Play("202-Animate");
                    gameAudioManager.HighPay2AnimationSfx(gameAudioManager.highPay2);
                        
                }
                    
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

        /// <summary>
        /// Only a winning icon 1 keeps isAnimationPlayed true, so its clip runs on and the next
        /// AnimateIcon call just reports finishing with null. Winning 201 or 202 are reset like any
        /// other icon.
        /// </summary>
        public override void StopAnimateIcon()
        {

            //if wildsymbol animation not yet end, play it till end.
            if (Icon == 1 && isWinningSymbol)
                isAnimationPlayed = true;
            else
                isAnimationPlayed = false;
            // Other icons switch to their idle clip, named by the bare Icon number. The animator
            // then stops and LeanTween tweens on this object are cancelled.
            if (!isAnimationPlayed)
            {
                if (Icon == 1)
                    spriteAnimator.Play("1");
                else if (Icon == 2)
                    spriteAnimator.Play("2");
                else if (Icon == 3)
                    spriteAnimator.Play("3");
                else if (Icon == 5)
                    spriteAnimator.Play("5");
                else if (Icon == 22)
                    spriteAnimator.Play("22");
                else if (Icon == 101)
                    spriteAnimator.Play("101");
                else if (Icon == 102)
                    spriteAnimator.Play("102");
                else if (Icon == 103)
                    spriteAnimator.Play("103");
                else if (Icon == 104)
                    spriteAnimator.Play("104");
                else if (Icon == 105)
                    spriteAnimator.Play("105");
                else if (Icon == 106)
                    spriteAnimator.Play("106");
                else if (Icon == 201)
                    spriteAnimator.Play("201");
                else if (Icon == 202)
                    spriteAnimator.Play("202");
                else if (Icon == 203)
                    spriteAnimator.Play("203");
                else if (Icon == 204)
                    spriteAnimator.Play("204");
                else if (Icon == 205)
                    spriteAnimator.Play("205");
                else if (Icon == 301)
                    spriteAnimator.Play("301");
                else if (Icon == 302)
                    spriteAnimator.Play("302");
                else if (Icon == 303)
                    spriteAnimator.Play("303");

                if (spriteAnimator != null)
                    spriteAnimator.Stop();
                LeanTween.cancel(gameObject);
            }

        }
    }
}
