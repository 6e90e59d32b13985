/*
 * Extends the symbol manager with extra win animation for one room. A child named
 * Room3600AnimationSymbolPrefab holds per-icon animation objects, and a frame named WinFrame marks
 * wins. AnimateIcon plays the sprite animation once per symbol, guarded by isAnimationPlayed, then
 * shows either the child named after the icon or the frame. StopAnimateIcon hides all of those
 * again. HighLightWinAndSpecialSymbol tints a symbol white if it is winning or special for the
 * current mode, and grey otherwise.
 */
namespace ValbeTia.SlotMachine
{
	using UnityEngine;
	using ValbeTia.Utils;
    using OneSGameServer;

    public class Slot3600SymbolManager : SymbolManager
    {
        private GameObject _animateSymbol;
        public Slot3600SymbolManager()
        {
        }

        /// <summary>
        /// Found lazily and cached. If the child is missing, the search repeats on each access and
        /// returns null, which every caller checks.
        /// </summary>
        private GameObject animateSymbol
        {
            get
            {
                if (_animateSymbol == null)
                {
                    Transform t = transform.Find("Room3600AnimationSymbolPrefab");
                    if (t != null) _animateSymbol = t.gameObject;
                }
                return _animateSymbol;
            }
        }

        public override void Awake()
        {
			base.Awake();
			SYMBOL_FRAME = "WinFrame";
			// The frame starts hidden. It is shown by AnimateIcon or PlayFrameAnimation.
			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
			}
        }

        public override void AnimateIcon()
        {
			if (currentSlotMachine.spinManager.inBigWin) // skip animation kalo lagi big win
			{
				return;
			}

            // With icon animation off, the symbol is stopped and reported finished with null.
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }
                       
            // The sprite clip plays only once per symbol, and later calls report finished with
            // null. The clip name is built from Icon: Icon 7 plays "7-Animate".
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

            // Room3600 animation
            if (animateSymbol != null)
            {
                // Icons 201 to 203 activate the child whose name is the icon number. Icon 2 adds
                // nothing, and any other icon shows the frame. This runs even when the sprite clip
                // had already played.
                switch (Icon)
                {
                    case 201:
                    case 202:
                    case 203: // akan memunculkan animation character
                        animateSymbol.transform.Find(Icon.ToString()).gameObject.SetActive(true);
                        break;
                    case 2:
                        break;
                    default: // kalo symbol lain, highlight frame muncul
                        GetFrame().SetActive(true);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the same checks and sprite playback as AnimateIcon, but has no child or frame step
        /// and does not set isAnimationPlayed.
        /// </summary>
        public void AnimateIconWithoutFrame()
        {
            if (currentSlotMachine.spinManager.inBigWin) // skip animation kalo lagi big win
            {
                return;
            }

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
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }
        }

        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();
            
            // Room3600 animation
            if (animateSymbol != null)
            {
                for (int i = 0; i < animateSymbol.transform.childCount; i++)
                {
                    animateSymbol.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public void PlayWildTransitionAnimation()
        {
            // Only for Icon 1 that has not yet animated. On completion the callback clears itself
            // and Icon becomes 61, so the switch happens once.
            if (!isAnimationPlayed && Icon == 1)
            {  
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play("1-Transition");
                isAnimationPlayed = true;
                spriteAnimator.AnimationCompleted = (arg1,arg2) => { spriteAnimator.AnimationCompleted = null; Icon = 61;};
            }
        }

        public void PlayFrameAnimation()
        {
            // Switching the frame off then on re-activates it even if it was already showing.
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }
       
        public override void HighLightWinAndSpecialSymbol()
        {
            // && binds tighter than ||, so there are four separate cases: icon 2 in mode 1, icon 3
            // in mode 2, icon 5 when a jackpot type is set with a positive amount, or any winning
            // symbol.
            if (currentSlotMachine.spinManager.currentMode == 1 && Icon == 2 ||
                currentSlotMachine.spinManager.currentMode == 2 && Icon == 3 ||
                currentSlotMachine.spinManager.slotdata.jackpotType != -1 && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 && Icon == 5 ||
                isWinningSymbol)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
            else
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
            }
        }
    }
}
