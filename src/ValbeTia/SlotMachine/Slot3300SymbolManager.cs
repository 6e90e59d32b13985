/*
 * Drives a symbol's visuals: its sprite animation, an optional overlay child shown for some icon
 * codes, a win frame, a one-shot Wild to Wild2x transition, and the white or gray tint that marks
 * which symbols stay lit. AnimateIcon and StopAnimateIcon work as a pair: the first shows an
 * overlay or the frame, and the second hides all of them.
 */
using UnityEngine;
using ValbeTia.Utils;
using tk2dRuntime;

namespace ValbeTia.SlotMachine
{
    public class Slot3300SymbolManager : SymbolManager
    {
        #region public
        #endregion

        #region private
        private GameObject _animateSymbol;
        #endregion

        #region class properties
        GameObject animateSymbol
        {
            get
            {
                // The lookup is repeated on each access until the child is found, so a symbol
                // without the overlay child returns null every time and the overlay steps are
                // skipped.
                if (_animateSymbol == null)
                {
                    var animateT = this.transform.Find("Room3300AnimationSymbolPrefab");
                    if (animateT != null)
                    {
                        _animateSymbol = animateT.gameObject;
                    }
                }
                return _animateSymbol;
            }
        }
        #endregion

        #region class method
        public override void Awake()
        {
            base.Awake();
            // This is set after base.Awake, and the frame starts out hidden.
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        /// <summary>
        /// Play special animation for symbol
        /// </summary>
        public override void AnimateIcon()
        {
            // During a big win the call does nothing, so no finish callback is raised either.
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            //Set player setting
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // isAnimationPlayed keeps the sprite clip from restarting on repeated calls. The clip
            // name is the icon code followed by -Animate, for example 201-Animate, and the finish
            // handler gets the animator only on the first play.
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
            if (animateSymbol != null)
            {
                // The listed codes show the overlay child named after the code, such as 8021; any
                // other code shows the win frame instead.
                switch (Icon)
                {
                    case 201:
                    case 202:
                    case 203:
                    case 204:
                    case 1:
                    case 8021:
                    case 8031:
                        {
                            animateSymbol.transform.Find(Icon.ToString()).gameObject.SetActive(true);
                            break;
                        }
                    default:
                        {
                            GetFrame().SetActive(true);
                            break;
                        }
                }
            }

        }

        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();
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

        /// <summary>
        /// Early Play effect for transition symbol from Wild to 2x Wild
        /// </summary>
        public void PlayWildTransitionAnimation()
        {
            if (!isAnimationPlayed && Icon == (int)Symbol.Wild)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play("1-Transition");

                isAnimationPlayed = true;
                // The handler clears itself before it changes the icon, so the switch to Wild2x
                // happens exactly once, when the transition clip completes.
                spriteAnimator.AnimationCompleted = (arg1, arg2) =>
                {
                    spriteAnimator.AnimationCompleted = null;
                    Icon = (int)Symbol.Wild2x;
                };
            }
        }

        public void PlayFrameAnimation()
        {
            // Switching the frame off and on restarts it.
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }

        public override void HighLightWinAndSpecialSymbol()
        {
            // A symbol stays white if it is winning, if it is code 2 in mode 1 or code 3 in mode
            // 2, or if it is code 5 while jackpotType is not -1; every other symbol is grayed.
            if ((currentSlotMachine.spinManager.currentMode == 1 && Icon == 2)
                || (currentSlotMachine.spinManager.currentMode == 2 && Icon == 3)
                || (currentSlotMachine.spinManager.slotdata.jackpotType != -1 && Icon == 5)
                || isWinningSymbol)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
            else
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
            }
        }
        #endregion
    }
}
