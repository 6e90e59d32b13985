/*
 * Controls one reel cell's sprite for this room. Some large icons are split across the 20
 * "SlotNN-win" cells, so each cell plays the part for its row. Win animation plays once per icon
 * assignment and shows a win frame for most winning symbols. StopAnimateIcon resets the flag and
 * hides the frame. Random filler icons avoid the large icons, and cells Slot21 to Slot25 always
 * get one of the icons 101 to 103.
 */
using UnityEngine;
using SimpleJSON;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{

    public class Room5300SymbolManager : SymbolManager
    {

        public override void Awake()
        {
            base.Awake();

            // Set after base.Awake, so the frame lookups that follow use "WinFrame", and the frame
            // starts hidden.
            SYMBOL_FRAME = "WinFrame";

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }

        }
        public override int Icon
        {
            get
            {
                return base.Icon;
            }
            // Each assignment clears isAnimationPlayed, so AnimateIcon can play again. When
            // DoOnSetIcon returns false, the listed large icons go through SetSymIcon, and other
            // icons play their name plus "-Blur" while blurred.
            set
            {
                isAnimationPlayed = false;
                _selectedIcon = value;

                if (!DoOnSetIcon())
                {
                    spriteAnimator.StopAndResetFrame();

                    if (_selectedIcon == StaticVariable.M_SPECIAL_ICON_WHEEL
                                    || _selectedIcon == StaticVariable.M_SPECIAL_ICON_BUMMER
                                    || _selectedIcon == StaticVariable.M_SPECIAL_ICON_1x2_SMALL
                                    || _selectedIcon == 2)
                    {

                        for (int i = 0; i < 4; i++)
                        {
                            SetSymIcon(i, 16, _selectedIcon);
                            SetSymIcon(i, 17, _selectedIcon);
                            SetSymIcon(i, 18, _selectedIcon);
                            SetSymIcon(i, 19, _selectedIcon);
                            SetSymIcon(i, 20, _selectedIcon);
                        }

                    }
                    else
                    {
                        spriteAnimator.Play(_selectedIcon.ToString() + (_isBlur ? "-Blur" : string.Empty));
                    }
                }
            }

        }

        /// <summary>
        /// Builds "Slot" plus iconName - index*5 (zero-padded below 10) plus "-win" and plays the
        /// part index+1 only if this object has that name. Example: index 1 with 18 gives
        /// "Slot13-win" and plays "&lt;icon&gt;_2"; index 3 with 16 gives "Slot01-win" and plays
        /// "&lt;icon&gt;_4".
        /// </summary>
        void SetSymIcon(int index, int iconName, int iconAnimation)
        {
            string prefix = "Slot";
            int slotNumber = iconName - index * 5;
            string suffix = "-win";
            if (slotNumber < 10)
            {
                prefix = "Slot0";
            }
            if (name == prefix + slotNumber + suffix)
            {
                spriteAnimator.Play(iconAnimation.ToString() + "_" + (index + 1) + (_isBlur ? "-Blur" : string.Empty));
            }
        }


        /// <summary>
        /// With icon animation turned off, it stops and reports finished. Otherwise "-Animate"
        /// plays only on the first call since the last Icon set or stop, and later calls just
        /// report finished.
        /// </summary>
        public override void AnimateIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon();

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
                OnFinishAnimateIcon();
            }

            //only use for 5300
            if (isWinningSymbol && GetFrame() != null
                                && Icon != StaticVariable.M_SPECIAL_ICON_WHEEL
                                && Icon != StaticVariable.M_SPECIAL_ICON_BUMMER
                                && Icon != StaticVariable.M_SPECIAL_ICON_1x2_SMALL)
            {
                GetFrame().SetActive(true);
            }

            if (isWinningSymbol)
            {
                // Winning symbols are reset to full white, opaque color.
                GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
            }
        }

        /// <summary>
        /// Uses the slot machine's custom animation handler if it has one; otherwise it stops the
        /// animator and cancels tweens. The win frame is hidden in both cases.
        /// </summary>
        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;
            if (currentSlotMachine is ICustomIconAnimation)
            {

                ((ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);
            }
            else
            {
                if (spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                }

                LeanTween.cancel(this.gameObject);
            }



            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public void SetLayerAndPosition(float posZ = 0)
        {
            GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
        }

        /// <summary>
        /// Shows a random icon from the pool. Cells Slot21 to Slot25 hide their LargeSymbol child
        /// and show 101 to 103 instead (the integer upper bound of Random.Range is exclusive). A
        /// picked large icon is also replaced, while _selectedIcon keeps the pool value.
        /// </summary>
        public override void RandomizeIcon(int[] randomPool)
        {
            StopAnimateIcon();

            int rand = 0;


            rand = Random.Range(0, randomPool.Length);
            int icon = randomPool[rand];
            _selectedIcon = icon;
            spriteAnimator.Play(icon.ToString() + (_isBlur ? "-Blur" : string.Empty));

            if (name == "Slot21" || name == "Slot22" || name == "Slot23" || name == "Slot24" || name == "Slot25")
            {
                tk2dSpriteAnimator animator = transform.Find("LargeSymbol").GetComponent<tk2dSpriteAnimator>();
                animator.transform.localScale = Vector3.zero;

                icon = Random.Range(101, 104);
                spriteAnimator.Play(icon.ToString() + (_isBlur ? "-Blur" : string.Empty));
            }

            if(icon == StaticVariable.M_SPECIAL_ICON_WHEEL 
                || icon == StaticVariable.M_SPECIAL_ICON_BUMMER 
                || icon == StaticVariable.M_SPECIAL_ICON_1x2_SMALL 
                || icon == 2)
            {
                icon = Random.Range(101, 104);
                spriteAnimator.Play(icon.ToString() + (_isBlur ? "-Blur" : string.Empty));
            }
        }

        /// <summary>
        /// Only the cell "Slot20-win" holding icon 2 does anything here: it tints its LargeSymbol
        /// child fully opaque and plays "2-Animate".
        /// </summary>
        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            if (name == "Slot20-win" && Icon == 2)
            {
                tk2dSpriteAnimator animator = transform.Find("LargeSymbol").GetComponent<tk2dSpriteAnimator>();
                animator.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                animator.Play("2-Animate");
            }
        }
    }
}
