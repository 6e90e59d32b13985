/*
 * Controls one reel symbol's animation and win highlighting for this machine. In AnimateIcon,
 * winning icons 1 and 201 start their "-Animate" clip only if it is not already playing, and 201
 * adds a high-pay sound; other listed icons reset and play their own clip. StopAnimateIcon shares
 * the isAnimationPlayed flag with AnimateIcon: it leaves winning 1 and 201 marked as played so
 * their clip keeps running, and returns every other icon to its idle clip.
 * HighLightWinAndSpecialSymbol tints the "symbol" child white or grey, based on the spin manager's
 * mode, free-spin and jackpot data.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot1400SymbolManager : SlotIconManager
    {
        private GameObject symbol;
        private GameObject frame;
        private const string SYMBOL_OBJECT = "symbol";
        private const string SYMBOL_FRAME = "frame";

        /// <summary>
        /// Must exist in the scene, because the winning 201 branch calls HighPay1Sfx on it without
        /// a null check.
        /// </summary>
        Room1400AudioManager audiomanager;
        public override void Awake()
        {
            base.Awake();
            audiomanager = FindObjectOfType<Room1400AudioManager>();
        }
        public override GameObject GetSymbolObject()
        {
            // Cached after the first lookup. transform.Find returns null when no direct child is
            // named "symbol", and reading gameObject would then throw.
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

        

        public override void AnimateIcon()
        {
            // StopAnimateIcon runs first so that non-winning symbols drop to their idle clip;
            // finishing is then reported with null.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (!isAnimationPlayed)
            {
                // Checking IsPlaying stops a winning icon from restarting mid-clip when
                // AnimateIcon is called again, so the 201 sound also plays only when its clip
                // starts.
                if (Icon == 1 && isWinningSymbol)
                {
                    if (!spriteAnimator.IsPlaying("1-Animate"))
                        spriteAnimator.Play("1-Animate");
                }
                else if (Icon == 201 && isWinningSymbol)
                {
                    if (!spriteAnimator.IsPlaying("201-Animate"))
                    {
                        spriteAnimator.Play("201-Animate");
                        audiomanager.HighPay1Sfx();
                    }
                    
                }
                else
                    spriteAnimator.StopAndResetFrame();

                // Icons 1 and 201 are not in this list, so a non-winning 1 or 201 is only reset
                // and shows no animation. For example, Icon 201 with isWinningSymbol false reaches
                // StopAndResetFrame and then no Play.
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

        /// <summary>
        /// Winning 1 and 201 set isAnimationPlayed to true. The idle reset is then skipped, and the
        /// next AnimateIcon call takes its else branch and reports finishing with null instead of
        /// restarting the clip.
        /// </summary>
        public override void StopAnimateIcon()
        {
            //if wildsymbol animation not yet end, play it till end.
            if (Icon == 1 && isWinningSymbol || Icon == 201 && isWinningSymbol)
                isAnimationPlayed = true;
            else
                isAnimationPlayed = false;
            // For every other icon the flag is cleared, so the next AnimateIcon can play again.
            // The sprite switches to its idle clip, named by the bare Icon number, then the
            // animator stops and LeanTween tweens on this object are cancelled.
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

        /// <summary>
        /// Full white (1,1,1,1) shows a symbol at full brightness and half grey (0.5,0.5,0.5,1)
        /// dims it. The first matching case in the chain decides the colour.
        /// </summary>
        public override void HighLightWinAndSpecialSymbol()
        {
            //highlight
            Color color = new Color(1, 1, 1, 1);

            // In mode 1, icon 2 is lit when entering free-spin mode with freeSpinAdd above zero,
            // or when not entering with freeSpinTotalCount above zero. Otherwise it stays grey
            // even if isWinningSymbol is set, because the chain never reaches that case. Example:
            // enterFreeSpinMode false and freeSpinTotalCount 0 gives grey.
            if (currentSlotMachine.spinManager.currentMode == 1 && Icon == 2)
            {
                if (currentSlotMachine.spinManager.enterFreeSpinMode && currentSlotMachine.spinManager.slotdata.freeSpinAdd > 0)
                    color = new Color(1, 1, 1, 1);
                else if (!currentSlotMachine.spinManager.enterFreeSpinMode && currentSlotMachine.spinManager.slotdata.freeSpinTotalCount > 0)
                    color = new Color(1, 1, 1, 1);
                else
                    color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
            else if (currentSlotMachine.spinManager.currentMode == 2 && Icon == 3)
            {
                color = new Color(1, 1, 1, 1);
            }
            else if (currentSlotMachine.spinManager.slotdata.jackpotType != -1 && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 && Icon == 5)
            {
                // Icon 5 is lit when the slot data has a jackpot type other than -1 and a positive
                // jackpot amount.
                color = new Color(1, 1, 1, 1);
            }
            else if (isWinningSymbol)
            {
                color = new Color(1, 1, 1, 1);
            }
            else
            {
                color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
            // Needs a tk2dSprite on the "symbol" child. Each call overwrites the sprite's colour.
            GetSymbolObject().GetComponent<tk2dSprite>().color = color;
        }
    }
}
