// Project class (was missing): one symbol cell on a reel of the old slot framework (SlotMachineCore rooms).
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// A symbol cell: holds the icon id it shows, plays its tk2d clips ("N", "N-Animate", "N-Blur")
    /// and dims or lights itself for the win presentation.
    /// </summary>
    public class SlotIconManager : MonoBehaviour
    {
        /// <summary>
        /// A room that animates its winning icons itself implements this on its SlotMachineCore.
        /// </summary>
        public interface ICustomIconAnimation
        {
            void HandleIconCustomAnimation(GameObject gameObject, Vector3 defaultLocalPosition, bool animateStatus = true);
        }

        public delegate void SetIconHandler(tk2dSpriteAnimator spriteAnimator, int value);

        /// <summary>
        /// When something listens, it decides how a newly set icon is shown instead of the cell.
        /// </summary>
        public static event SetIconHandler OnSetIcon;

        public bool isWinningSymbol;

        protected int _selectedIcon;
        protected bool _isBlur;
        protected bool isAnimationPlayed;
        protected tk2dSpriteAnimator spriteAnimator;
        protected SlotMachineCore currentSlotMachine;
        protected Vector3 defaultPosition;

        private GameObject symbolObject;

        public Vector3 OriginalPosition
        {
            get { return defaultPosition; }
        }

        public virtual int Icon
        {
            get { return _selectedIcon; }
            set
            {
                isAnimationPlayed = false;
                _selectedIcon = value;

                if (!DoOnSetIcon())
                {
                    PlayIdleClip();
                }
            }
        }

        public virtual void Awake()
        {
            defaultPosition = transform.localPosition;
            spriteAnimator = GetComponentInChildren<tk2dSpriteAnimator>();
            if (spriteAnimator == null)
            {
                spriteAnimator = gameObject.AddComponent<tk2dSpriteAnimator>();
            }

            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        }

        /// <summary>
        /// Hands the new icon to the OnSetIcon listeners; true when one of them took it.
        /// </summary>
        protected bool DoOnSetIcon()
        {
            if (OnSetIcon != null)
            {
                OnSetIcon(spriteAnimator, _selectedIcon);
                return true;
            }

            return false;
        }

        protected void PlayIdleClip()
        {
            if (spriteAnimator == null)
            {
                return;
            }

            spriteAnimator.StopAndResetFrame();
            string clipName = _selectedIcon + (_isBlur ? "-Blur" : string.Empty);
            if (spriteAnimator.GetClipByName(clipName) != null)
            {
                spriteAnimator.Play(clipName);
            }
        }

        /// <summary>
        /// Shows the blurred clip of the icon while the reel runs fast.
        /// </summary>
        public virtual void SetBlur(bool isBlur)
        {
            if (_isBlur == isBlur)
            {
                return;
            }

            _isBlur = isBlur;
            PlayIdleClip();
        }

        public tk2dSpriteAnimator GetSpriteAnimator()
        {
            return spriteAnimator;
        }

        /// <summary>
        /// The child object carrying the symbol sprite; the cell itself when it has no such child.
        /// </summary>
        public virtual GameObject GetSymbolObject()
        {
            if (symbolObject == null)
            {
                Transform child = transform.Find("symbol");
                symbolObject = child != null ? child.gameObject : gameObject;
            }

            return symbolObject;
        }

        /// <summary>
        /// Picks a random icon from the pool; used on the cells that are out of view while spinning.
        /// </summary>
        public virtual void RandomizeIcon(int[] randomPool)
        {
            if (randomPool == null || randomPool.Length == 0)
            {
                return;
            }

            Icon = randomPool[Random.Range(0, randomPool.Length)];
        }

        public virtual void AnimateIcon()
        {
            if (currentSlotMachine != null && !currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            if (!isAnimationPlayed)
            {
                PlayClip(_selectedIcon + "-Animate");
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }
        }

        public virtual void AnimateFreeSpinIcon()
        {
            PlayClip(_selectedIcon + "-Animate");
        }

        public virtual void AnimateBonusIcon()
        {
            PlayClip(_selectedIcon + "-Animate");
        }

        public virtual void AnimateJackpotIcon()
        {
            PlayClip(_selectedIcon + "-Animate");
        }

        public virtual void AnimateRebateIcon()
        {
            PlayClip(_selectedIcon + "-Animate");
        }

        public virtual void AnimateFreeSpinWildIcon()
        {
            PlayClip(_selectedIcon + "-Animate");
        }

        protected void PlayClip(string clipName)
        {
            if (spriteAnimator == null)
            {
                return;
            }

            spriteAnimator.StopAndResetFrame();
            if (spriteAnimator.GetClipByName(clipName) != null)
            {
                spriteAnimator.Play(clipName);
            }
        }

        /// <summary>
        /// Called when an icon animation has been started (animator given) or skipped (null).
        /// </summary>
        protected virtual void OnFinishAnimateIcon(tk2dSpriteAnimator animator = null)
        {
            if (animator == null)
            {
                return;
            }

            // A clip that plays once goes back to the icon's still picture when it ends.
            animator.AnimationCompleted = (completedAnimator, clip) =>
            {
                completedAnimator.AnimationCompleted = null;
                PlayIdleClip();
            };
        }

        public virtual void StopAnimateIcon()
        {
            isAnimationPlayed = false;
            isWinningSymbol = false;
            PlayIdleClip();
            SetSymbolColor(Color.white);
        }

        /// <summary>
        /// Stops the cell at once (drop-down reels).
        /// </summary>
        public virtual void StopIcon()
        {
            isAnimationPlayed = false;
            PlayIdleClip();
        }

        /// <summary>
        /// Winning and special symbols stay lit, every other one is greyed.
        /// </summary>
        public virtual void HighLightWinAndSpecialSymbol()
        {
            bool special = false;
            if (currentSlotMachine != null && currentSlotMachine.spinManager != null)
            {
                SpinManager spinManager = currentSlotMachine.spinManager;
                special = (spinManager.currentMode == 1 && _selectedIcon == 2)
                    || (spinManager.currentMode == 2 && _selectedIcon == 3)
                    || (spinManager.slotdata.jackpotType != -1 && _selectedIcon == 5);
            }

            SetSymbolColor(isWinningSymbol || special ? Color.white : Color.gray);
        }

        public virtual void HighLightFreeSpin()
        {
            SetSymbolColor(_selectedIcon == 2 ? Color.white : Color.gray);
        }

        public virtual void DimNotWinIcon()
        {
            if (!isWinningSymbol)
            {
                SetSymbolColor(Color.gray);
            }
        }

        protected void SetSymbolColor(Color color)
        {
            tk2dSprite sprite = GetSymbolObject().GetComponent<tk2dSprite>();
            if (sprite != null)
            {
                sprite.color = color;
            }
        }
    }
}
