/*
 * Picks a sound for each reel as it stops, fills the reel rows from the result queue and runs the
 * settle motion at the end of a spin. Static counters count the reels that show certain symbol
 * ids. PlayReelStopSoundScheme raises them and indexes clips by them. ReelBounceBack ends the
 * motion, reports the stop and, on the last reel, calls ResetStats so the next spin counts from
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5402ReelManager : ReelManagerV3
    {
        /// <summary>
        /// These are static, so every reel manager instance shares them and the counts build up
        /// across the reels of one spin.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        public override void PlayReelStopSoundScheme(int reelNumber) {
            AudioClip clip = null;
            // The wild clip is chosen first, and any of the branches below may replace it. Only
            // one branch counts per reel, checked in the order 5, then 25, then 3, so a reel with
            // both 5 and 25 only raises jackpotCounter.
            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length > 0) {
                clip = audioManager.clip.reelWildSFX[0];
            }
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135))
                {
                    // The counter picks the clip, so the third matching reel plays index 2. Each
                    // clip array needs at least as many entries as the counter can reach when the
                    // check passes.
                    clip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }

            }
            else if (IsReelContains(25))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234))
                {
                    clip = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }
             if (clip != null)
            {
                audioManager.PlaySfx(clip, audioManager.asReels[reelNumber]);
            }
        }

        public override void ResetStats() {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // Rows are filled from the queue in reverse: with 3 rows, offset 0 gets queue
                // entry 2 and offset 2 gets entry 0.
                SetIconOnRow(reelStartingIndex + i, queueIconResult[currentSlotMachine.Rows() - 1 - i]);
            }
            if (IsReelContains(801301))
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (symbolArray[j].Icon == 801301 && (symbolArray[j].name == "Slot01-win" || symbolArray[j].name == "Slot11-win" || symbolArray[j].name == "Slot02-win" || symbolArray[j].name == "Slot12-win" || symbolArray[j].name == "Slot03-win" || symbolArray[j].name == "Slot13-win" || symbolArray[j].name == "Slot04-win" || symbolArray[j].name == "Slot14-win" || symbolArray[j].name == "Slot05-win" || symbolArray[j].name == "Slot015-win"))
                    {
                        // Random.Range with ints excludes its upper bound. Each id is therefore
                        // 101–104 or 201–204, with an even chance of either group.
                        int coinFlip = UnityEngine.Random.Range(0, 2);
                        int id = UnityEngine.Random.Range(101, 105);
                        if (coinFlip == 0)
                        {
                            id = UnityEngine.Random.Range(201, 205);
                        }
                        symbolArray[j].GetSpriteAnimator().Play(id.ToString());
                    }
                }
            }
        }

        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? this.bounceBackTime_Immediate : this.bounceBackTime_Auto;
            float timer = 0;

            while (timer < bounceBackTime)
            {
                // The reel starts overSpinDeltaY below its rest height when the curve reads 0, and
                // it closes the gap as the curve nears 1.
                transform.localPosition = new Vector3(transform.localPosition.x,
                    originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)),
                    transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // The loop can stop before the curve reaches 1, so the reel is snapped exactly to its
            // rest height.
            transform.localPosition = new Vector3(transform.localPosition.x,
                originalReelsPosition, transform.localPosition.z);
            
            DelegateThisReelStop();
            
            if (stopReelParams.isLastReel) {
                Debug.Log("this is the last reel.");
                if (audioManager != null) {
                    // Only a spin with no win schedules the BGM fade, 2 seconds later. Without an
                    // audioManager, the fade goes through SM_AudioManager instead.
                    if (spinManager.slotdata.totalWin == 0) {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                } else {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
                }
                spinManager.inSpinning = false;
                ResetStats();
            }
        }
    }
}
