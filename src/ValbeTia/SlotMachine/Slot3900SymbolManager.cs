/*
 * Drives a single room 3900 reel symbol: it plays the sprite clip named "<Icon>-Animate" and shows
 * either a per-icon overlay child or the win frame. The overlay container is a child object found
 * by name on first use and then cached. StopAnimateIcon undoes everything the animate calls turn
 * on.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine {
    public class Slot3900SymbolManager : SymbolManager {
        public string animatePrefabName;
        private GameObject _animateSymbol;
        /// <summary>
        /// Keeps searching on each access until the child is found, then reuses the cached object.
        /// </summary>
        private GameObject animateSymbol {
            get {
                if (_animateSymbol == null) {
                    Transform t = transform.Find(animatePrefabName);
                    if (t != null) {
                        _animateSymbol = t.gameObject;
                    }
                }
                return _animateSymbol;
            }
        }

        /// <summary>
        /// The frame name must be set before GetFrame is called, and the frame starts hidden.
        /// </summary>
        public override void Awake() {
            base.Awake();
            SYMBOL_FRAME = "WinFrame";
            animatePrefabName = "Room3900AnimationSymbolPrefab";
            if (GetFrame() != null) {
                GetFrame().SetActive(false);
            }
        }

        /// <summary>
        /// Plays the clip once per symbol; later calls only report finish. Icons 1 and 10 to 16
        /// enable the child named by the number, so 12 enables "12". Icons 25 and 201 to 205 show
        /// nothing, and all other icons show the win frame.
        /// </summary>
        public override void AnimateIcon() {
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            // Don't play animation when player disable animation
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }

            if (!isAnimationPlayed) {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else {
                OnFinishAnimateIcon();
            }
            if (animateSymbol != null) {
                switch (Icon) {
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 1:
                        animateSymbol.transform.Find("" + Icon).gameObject.SetActive(true);
                        break;
                    case 25:
                    case 201:
                    case 202:
                    case 203:
                    case 204:
                    case 205:
                        //Play nothing
                        break;
                    default:
                        GetFrame().SetActive(true);
                        break;
                }
            }

        }

        /// <summary>
        /// Does not set isAnimationPlayed, so each call restarts the clip, and it never shows an
        /// overlay or the frame.
        /// </summary>
        public void AnimateIconWithoutFrame() {
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            if (!currentSlotMachine.customOption.playIconAnimation) {
                StopAnimateIcon();
                OnFinishAnimateIcon();
                return;
            }

            if (!isAnimationPlayed) {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");
                OnFinishAnimateIcon(spriteAnimator);
            }
            else {
                OnFinishAnimateIcon();
            }
        }

        /// <summary>
        /// Hides every overlay child, resets the scale to 1, cancels tweens on the symbol and hides
        /// the frame.
        /// </summary>
        public override void StopAnimateIcon() {
            base.StopAnimateIcon();

            if (animateSymbol != null) {
                for (int i = 0; i < animateSymbol.transform.childCount; i++) {
                    animateSymbol.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            GetSymbolObject().transform.localScale = new Vector3(1f, 1f, 1f);
            LeanTween.cancel(GetSymbolObject());
            if (GetFrame() != null) {
                GetFrame().SetActive(false);
            }
        }

        void AnimateLowPaySymbol() {
            // No animation for Room 3900
        }

        /// <summary>
        /// Uses the same icon filter, 2 or 20 to 29, as the spin manager's extra-free-spin
        /// animation.
        /// </summary>
        public override void AnimateFreeSpinIcon() {
            if (Icon == 2 || (Icon >= 20 && Icon < 30)) {
                spriteAnimator.Play(Icon + "-Animate");
            }
        }
    }
}
