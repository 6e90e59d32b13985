/*
 * Room-specific play controller that changes how its base class opens the auto-spin menu, slides
 * the play panel in and out, picks how long the coin count-up runs, and fades music around coin
 * collection. Awake looks up the room's audio manager before the base setup runs.
 * ToggleAutoSpinSelection either restarts a holder coroutine or tweens each option button, and
 * only then flips isOptionOpened. CoinLoopTime picks a duration from the spin mode, pending free
 * spins, auto-spin availability and totalWin.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Controller {
    public class Room3400PlayController : PlayControllerManagerV4 {
        Room3400AudioManager audioManager3400;

        protected override void Awake() {
            // Looked up before base.Awake runs; PlayCoinCollectedSfx calls into this reference.
            audioManager3400 = FindObjectOfType<Room3400AudioManager>();
            base.Awake();
        }

        protected override void ToggleAutoSpinSelection() {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            // simple move tween
            if (useHolderToMove) {
                // Each toggle stops any earlier holder-move coroutine, then stores and starts a new
                // one.
                if (autoSpinCo != null) {
                    StopCoroutine(autoSpinCo);
                }
                autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                StartCoroutine(autoSpinCo);
            }
            else {
                // Opening sends option i to y = optionButtonHeight * i + 0.315, with option 0 at
                // 0.315. For example, a height of 0.4 puts i = 2 at 1.115. Closing sends every
                // option back to y = 0.
                var yOffset = 0.315f;
                var xPos    = 0.0f;
                for (var i = 0; i < autoSpinValues.Length; i++) {
                    // Cancelling first stops an unfinished tween from a quick earlier toggle from
                    // fighting the new one.
                    LeanTween.cancel(autoSpinOptions[i]);
                    float yPos;
                    LeanTweenType easeType;
                    if (isOptionOpened) {
                        yPos     = 0.0f;
                        easeType = LeanTweenType.easeInBack;
                    }
                    else {
                        if (i > 0) {
                            yPos = (optionButtonHeight * i) + yOffset;
                        }
                        else {
                            yPos = yOffset;
                        }

                        easeType = LeanTweenType.easeOutBack;
                    }

                    var pos = new Vector3(xPos, yPos, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], pos, 0.5f).setEase(easeType);
                }
            }

            // Flipped last because the branches above read the state from before the toggle: true
            // means the menu was open and is now closing.
            isOptionOpened = !isOptionOpened;
        }

        public override void ShowPanel(bool boolean) {
            SetCurrentActivePanelController(this, boolean);

            // Animate the Play controller UI
            var animationTimeSecond = .5f;
            // Any running slide is cancelled so that show and hide pressed quickly one after the
            // other don't overlap.
            LeanTween.cancel(gameObject);
            if (boolean) {
                LeanTween.moveLocalY(gameObject, defaultPositionY, animationTimeSecond).setEase(LeanTweenType.easeOutBack);
                // The blocking object is active only while the panel is hidden.
                blockingObject.SetActive(false);
            }
            else {
                LeanTween.moveLocalY(gameObject, -3f, animationTimeSecond).setEase(LeanTweenType.easeInBack);
                blockingObject.SetActive(true);
            }
        }

        protected override void CancelCoinTween(long amount) {
            // Win music is faded before the base class cancels the coin tween.
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
            base.CancelCoinTween(amount);
        }

        public override float CoinLoopTime() {
            // Free, re-spin, pending free spins or auto-spin always give 2 s, whatever the win.
            // Otherwise upper bounds are inclusive: a totalWin of 100 gives 0.5 s and 101 gives
            // 1.0 s. Each range needs totalWin > 0, so a totalWin of 0 reaches the final 15 s.
            if (spinManager.currentMode == (int) SeatGameDataManager.GameMode.FREE ||
                spinManager.currentMode == (int) SeatGameDataManager.GameMode.RE_SPIN ||
                spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable()) {
                return 2.0f;
            }

            if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100) {
                return 0.5f;
            }

            if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500) {
                return 1.0f;
            }

            if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000) {
                return 2.0f;
            }

            if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000) {
                return 4.0f;
            }

            if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000) {
                return 7.0f;
            }

            if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000) {
                return 10.0f;
            }

            return 15.0f;
        }

        protected override void PlayCoinCollectedSfx() {
            // Room music fades out before the base class plays the coin-collected sound.
            this.audioManager3400.PlayBGMFadeOut();
            base.PlayCoinCollectedSfx();
        }
    }

}
