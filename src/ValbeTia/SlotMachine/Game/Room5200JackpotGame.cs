/*
 * Runs a wheel-of-fortune jackpot round. Each spin first asks the jackpot handler for a
 * collectable type, then rotates the wheel to that type's angle. When the rotation ends, the type
 * is added to its row on the progression bar and the win check runs. The spin button stays
 * disabled from the start of a spin until that check finds no win, so only one spin runs at a
 * time. Particle and gem-appear effects are overridden to do nothing, so the delayed
 * progression-bar update is the only visible result of a spin.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game {
    public class Room5200JackpotGame : WheelOfFortune {

        [Header("5200")]
        public GameObject[] jackpotGameBG;
        public AudioClip spinSound;

        /// <summary>
        /// Defaults for size and clickNeeded pass through to the base setup unchanged, and help
        /// page 1 is shown after it.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3) {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void ResetGame() {
            // Hides the win highlight before the base reset, so the highlight from the previous
            // spin's landing is not left showing.
            highlightObject.SetActive(false);
            base.ResetGame();
        }

        /// <summary>
        /// Replaces the base reset without calling it. Every active progress object in the four
        /// tiers returns to its Idle animation state, and inactive ones are skipped.
        /// </summary>
        protected override void ResetProgressionBar() {
            foreach (var grandProgress in progressionBar.grandProgressObject) {
                if (grandProgress.activeInHierarchy) {  
                    grandProgress.GetComponent<Animator>().Play("Idle");
                }
            }
            foreach (var majorProgress in progressionBar.majorProgressObject) {
                if (majorProgress.activeInHierarchy) {
                    majorProgress.GetComponent<Animator>().Play("Idle");
                }
            }
            foreach (var minorProgress in progressionBar.minorProgressObject) {
                if (minorProgress.activeInHierarchy) {
                    minorProgress.GetComponent<Animator>().Play("Idle");
                }
            }
            foreach (var miniProgress in progressionBar.miniProgressObject) {
                if (miniProgress.activeInHierarchy) {
                    miniProgress.GetComponent<Animator>().Play("Idle");
                }
            }
        }

        protected override void WheelSpinAnimation() {
            GameAudioManager.instance.PlaySfx(spinSound);
            // Blocks further spins for the whole 7-second rotation; CheckJackpotWin turns the
            // button back on only when the game is not won.
            SpinButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            highlightObject.SetActive(false);
            // The outcome is picked before the wheel moves and the target angle is derived from
            // it, so the rotation only displays a result already chosen.
            JackpotGameManagerV2.CollectableType choosenCollectable =
                (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            var rotateTargetAngle = TargetAngleSpin(choosenCollectable);

            // Subtracting 1800 adds five full turns (5 × 360) on top of the target angle, so the
            // wheel spins visibly before settling on the chosen angle with a circular ease-out.
            LeanTween.rotateZ((Wheel), rotateTargetAngle + -1800, 7).setEase(LeanTweenType.easeOutCirc).setOnComplete(() => {
                highlightObject.SetActive(true);
                UpdateProgressionBar(choosenCollectable);
            });
        }

        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType) {
            // progressionIndex is indexed by the enum value and gives the next unfilled slot in
            // that type's row. It is incremented only after the delay, so two Grand hits fill
            // grandProgressObject[0] and then grandProgressObject[1].
            int currentIndexPosition = progressionIndex[(int)newEntryType];
            GameObject progressionGO = null;
            GameObject effectGO = null;
            GameObject effectPrefabToInstantiate = null;
            Sprite shineSpriteEffect = null;
            switch (newEntryType) {
                case JackpotGameManagerV2.CollectableType.Grand:
                    progressionGO = progressionBar.grandProgressObject[currentIndexPosition];
                    effectGO = progressionBar.grandEffect;
                    effectPrefabToInstantiate = collectableSprite.grandEffect;
                    shineSpriteEffect = collectableSprite.shineGrandSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Major:
                    progressionGO = progressionBar.majorProgressObject[currentIndexPosition];
                    effectGO = progressionBar.majorEffect;
                    effectPrefabToInstantiate = collectableSprite.majorEffect;
                    shineSpriteEffect = collectableSprite.shineMajorSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Minor:
                    progressionGO = progressionBar.minorProgressObject[currentIndexPosition];
                    effectGO = progressionBar.minorEffect;
                    effectPrefabToInstantiate = collectableSprite.minorEffect;
                    shineSpriteEffect = collectableSprite.shineMinorSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Mini:
                    progressionGO = progressionBar.miniProgressObject[currentIndexPosition];
                    effectGO = progressionBar.miniEffect;
                    effectPrefabToInstantiate = collectableSprite.miniEffect;
                    shineSpriteEffect = collectableSprite.shineMiniSprite;
                    break;
            }

            // Both calls are no-ops in this class, so the prefab and shine sprite gathered above
            // have no effect here.
            PlayParticleEffect(effectPrefabToInstantiate, targetObject);
            GemAppearAnimation(targetObject, shineSpriteEffect, false);

            // After progressionUpdateDelayTime the slot is shown, the tier effect plays, the index
            // advances and the win check runs, in that order. The index has therefore already
            // advanced when CheckJackpotWin runs.
            LeanTween.delayedCall(base.gameObject, progressionUpdateDelayTime, () => {
                ShowCollectableAtProgressionBar(progressionGO);

                if (progressionGO != null) {
                    ShowEffectAtProgressionBar(effectGO, progressionGO);
                }

                progressionIndex[(int)newEntryType]++;

                CheckJackpotWin();
            });
        }

        protected override void CheckJackpotWin() {
            // Re-enables spinning only when the handler reports no win; a won game keeps the
            // button disabled while the base win handling runs.
            if (!jackpotHandler.isWin()) {
                SpinButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
            base.CheckJackpotWin();
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable) {
            // Plays the Show animator state directly instead of running the base display.
            collectable.GetComponent<Animator>().Play("Show");
        }

        protected override void PlayParticleEffect(GameObject particleObjInstantiate,
            GameObject parentGameObject) {
            return; // silence please.
        }

        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false) {
            // Returns a zero duration, so any caller that uses the returned time has nothing to
            // wait for.
            return 0;
        }
    }
}
