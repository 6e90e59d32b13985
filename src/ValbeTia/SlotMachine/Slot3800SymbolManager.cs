/*
 * Drives one reel symbol's visuals: its win animation, an optional win frame or per-icon overlay,
 * the free-spin animations, graying of non-winning symbols, and the random icon shown while
 * spinning. Animation calls are ignored during a big win. When icon animation is off in the
 * machine options, they stop animating and report completion instead. The overlay is a child named
 * "Room3800AnimationSymbolPrefab" found on first use, and StopAnimateIcon hides all its children
 * and the frame. RandomizeIcon reads the current bet value from the spin manager to choose which
 * icon variants may appear.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Slot3800SymbolManager : SymbolManager
    {
        private SpinManager spinManager;
        private GameObject _animateSymbol;
        public override void Awake()
        {
            base.Awake();
            // Assigned before the GetFrame call below; the frame starts hidden and only
            // AnimateIcon shows it.
            SYMBOL_FRAME = "WinFrame";
            if(GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
            
            spinManager = FindObjectOfType<SpinManager>();
        }

        /// <summary>
        /// Cached after the first successful lookup; while the child is absent, each access
        /// searches again and returns null.
        /// </summary>
        GameObject animateSymbol
        {
            get
            {
                if (_animateSymbol == null)
                {
                    Transform tf = this.transform.Find("Room3800AnimationSymbolPrefab");
                    if (tf != null)
                    {
                        _animateSymbol = tf.gameObject;
                    }
                }

                return _animateSymbol;
            }
        }

        /// <summary>
        /// Plays the icon's "-Animate" clip only while isAnimationPlayed is false; after that,
        /// calls report completion with a null animator. An overlay or the frame is then chosen by
        /// icon number.
        /// </summary>
        public override void AnimateIcon()
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;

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

            if (animateSymbol != null)
            {
                // Icons 201–204 and 211–214 turn on the overlay child named after the icon number.
                // Icons 215, 21, 24 and 5 get nothing, and every other icon shows the win frame.
                // This branch runs only when the overlay object exists.
                switch (Icon)
                {
                    case 201:
                    case 202:
                    case 203:
                    case 204:
                    case 211:
                    case 212:
                    case 213:
                    case 214:
                        animateSymbol.transform.Find(Icon.ToString()).gameObject.SetActive(true);
                        break;
                    case 215:
                    case 21:
                    case 24:
                    case 5:
                        break;
                    default:
                        GetFrame().SetActive(true);
                        break;
                }
            }
        }

        /// <summary>
        /// Same as AnimateIcon but with no overlay or frame. It leaves isAnimationPlayed unchanged,
        /// so each call restarts the clip until AnimateIcon sets the flag.
        /// </summary>
        public void AnimateIconWithoutFrame()
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;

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

            if (animateSymbol != null)
            {
                for (int i = 0; i < animateSymbol.transform.childCount; i++)
                {
                    animateSymbol.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            if(GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        /// <summary>
        /// Picks a random icon from the pool and records it as the selected icon, then may display
        /// a different variant depending on the bet value.
        /// </summary>
        public override void RandomizeIcon(int[] randomPool)
        {
            int randomIndex = UnityEngine.Random.Range(0, randomPool.Length);
            int currentIcon = randomPool[randomIndex];

            this._selectedIcon = currentIcon;

            int betValue = this.spinManager.slotdata.betValue;
            // Higher bet values swap more of 201–204 for their 211–214 variants. Bet value 5 swaps
            // all four, 4 swaps 202–204, 3 swaps 203–204, and 2 or any other value swaps only 204.
            // For example, at bet value 3 icon 202 stays 202 while 203 becomes 213.
            switch (betValue)
            {
                case 5:
                    if (currentIcon == 204)
                    {
                        currentIcon = 214;
                    }
                    else if (currentIcon == 203)
                    {
                        currentIcon = 213;
                    }
                    else if (currentIcon == 202)
                    {
                        currentIcon = 212;
                    }
                    else if (currentIcon == 201)
                    {
                        currentIcon = 211;
                    }
                    break;
                case 4:
                    if (currentIcon == 204)
                    {
                        currentIcon = 214;
                    }
                    else if (currentIcon == 203)
                    {
                        currentIcon = 213;
                    }
                    else if (currentIcon == 202)
                    {
                        currentIcon = 212;
                    }
                    break;
                case 3:
                    if (currentIcon == 204)
                    {
                        currentIcon = 214;
                    }
                    else if (currentIcon == 203)
                        currentIcon = 213;
                    break;
                case 2:
                default:
                    if (currentIcon == 204)
                    {
                        currentIcon = 214;
                    }
                    break;
            }
            // Only the displayed clip uses the substituted icon; _selectedIcon keeps the value
            // drawn from the pool.
            spriteAnimator.Play(currentIcon.ToString());

        }

        /// <summary>
        /// Only icons 24 and 21 have a free-spin animation; any other icon is left as it is.
        /// </summary>
        public override void AnimateFreeSpinIcon()
        {
            if (Icon == 24)
            {
                spriteAnimator.Play("24-Animate");
            }
            else if (Icon == 21)
            {
                spriteAnimator.Play("21-Animate");
            }
        }

        /// <summary>
        /// Keeps a symbol white when it wins or is special for the current state: 24 or 21 in mode
        /// 1, 3 in mode 2, or 5 when a jackpot is set (type not -1 and amount above zero). All
        /// other symbols are grayed. Because &amp;&amp; binds tighter than ||, each mode check
        /// applies only to its own icon.
        /// </summary>
        public override void HighLightWinAndSpecialSymbol()
        {
            if (currentSlotMachine.spinManager.currentMode == 1 && Icon == 24 ||
                currentSlotMachine.spinManager.currentMode == 1 && Icon == 21 ||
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
