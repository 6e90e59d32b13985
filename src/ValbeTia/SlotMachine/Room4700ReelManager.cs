/*
 * Reel behaviour for this room. It picks each reel's stop sound from the symbols that landed on
 * it. Static counters shared by every instance count, in stop order, the reels holding jackpot,
 * scatter or bonus symbols. When the last reel finishes its bounce-back, the reel may fade the
 * background music, clears the spinning flag and resets the counters for the next spin. It also
 * plays a sound when symbol 212 zooms and hands its reel number to the room's spin manager after
 * its icons are filled.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {

    public class Room4700ReelManager : ReelManagerV3 {
        /// <summary>
        /// Static, so one count covers all reels of this class across a spin; ResetStats sets them
        /// back to 0.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;
        [SerializeField]
        private int count;

        private Room4700SpinManager room4700SpinManager;

        protected override void Awake() {
            base.Awake();

            room4700SpinManager = FindObjectOfType<Room4700SpinManager>();
        }

        /// <summary>
        /// Starts from the first stop sound and switches to the wild sound if the reel holds symbol
        /// 1. Only one of jackpot (5), scatter (25) and bonus (3) is counted per reel, in that
        /// order. The counter after incrementing is a 1-based index into the clip array: the second
        /// reel with symbol 25 plays reelScatterSFX[1]. Bonus also uses the scatter clips.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber) {
            var playingSound = audioManager.clip.reelStopSfx[0];

            if(IsReelContains(1) && audioManager.clip.reelWildSFX.Length > 0) {
                playingSound = audioManager.clip.reelWildSFX[0];
            }

            if (IsReelContains(5)) {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15)) {
                    playingSound = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            } else if (IsReelContains(25)) {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345)) {
                    playingSound = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            } else if (IsReelContains(3)) {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_12345)) {
                    playingSound = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            if (playingSound != null) {
                audioManager.PlaySfx(playingSound, audioManager.asReels[reelNumber], false);
            }
        }

        public override void ResetStats() {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        public override void ZoomSymbolOfType(int symbol) {
            base.ZoomSymbolOfType(symbol);

            if (symbol == 212) {
                audioManager.PlaySfx(((Room4700AudioManager)audioManager).goldFishAppear, audioManager.asMultiSource[1], false);
            }
        }

        /// <summary>
        /// room4700SpinManager is looked up in Awake, so this method needs Awake to have run first.
        /// </summary>
        public override void SetAllIconsFromTheQueue() {
            SetAllIconsFromTheQueue(0);
            room4700SpinManager.SetFake(reelNumber);
        }

        /// <summary>
        /// Eases the reel from its overspin offset back to its rest y over the immediate or auto
        /// bounce time. Each frame sets y to originalReelsPosition - overSpinDeltaY * (1 -
        /// curve(timer / time)). It then snaps exactly to rest, since the loop can end before the
        /// curve reaches its end.
        /// </summary>
        protected override IEnumerator ReelBounceBack() {
            var bounceBackTime = stopReelParams.isImmediately ? this.bounceBackTime_Immediate : this.bounceBackTime_Auto;
            var timer = 0f;
            while (timer < bounceBackTime) {
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - (reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime))), transform.localPosition.z);

                timer += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            // Only the last reel does the end-of-spin work. A 2s delayed BGM fade is scheduled
            // only when totalWin is 0; without an audio manager, SM_AudioManager fades instead.
            // Resetting the counters here gives the next spin's sound scheme a fresh start.
            if (stopReelParams.isLastReel) {
                Debug.Log("this is the last reel.");
                if (audioManager != null) {
                    if (spinManager.slotdata.totalWin == 0) {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                } else {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }
                spinManager.inSpinning = false;
                ResetStats();
            }
        }
    }
}
