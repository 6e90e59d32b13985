/*
 * Chooses each reel's stop sound from the icons it landed. Counts for icons 5, 25 and 3 are kept
 * in static counters shared by all reels and cleared when the last reel stops. The reel's rows are
 * filled from the result queue in reverse order, then the reel eases back from overspin to its
 * rest position. The last reel also clears inSpinning and may schedule a music fade.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5401ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so every reel instance adds to the same counts until ResetStats runs on the last
        /// reel.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // Icon 5 takes priority over 25, and 25 over 3. A reel with none of them keeps the
            // wild clip if it holds icon 1, and the first stop clip otherwise.
            AudioClip sound = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(1) &&
                audioManager.clip.reelWildSFX.Length > 0)
            {
                sound = audioManager.clip.reelWildSFX[0];
            }


            if (IsReelContains(5))
            {
                // The counter selects the clip: the first counted reel uses index 0, the second
                // index 1. A reel that fails the check still raises the count.
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135, false))
                {
                    sound = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(25))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345, false))
                {
                    sound = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234, false))
                {
                    sound = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            if (sound != null)
            {
                audioManager.PlaySfx(sound, audioManager.asReels[reelNumber]);
            }
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // Rows take the queue in reverse: with 3 rows, row 0 gets queueIconResult[2] and
                // row 2 gets queueIconResult[0].
                SetIconOnRow(reelStartingIndex + i, queueIconResult[currentSlotMachine.Rows() - 1 - i]);
            }

            // Look for wild
            if (IsReelContains(801301))
            {
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    if (symbolArray[i].Icon == 801301)
                    {
                        if (symbolArray[i].name == "Slot01-win" ||
                            symbolArray[i].name == "Slot11-win" ||
                            symbolArray[i].name == "Slot02-win" ||
                            symbolArray[i].name == "Slot12-win" ||
                            symbolArray[i].name == "Slot03-win" ||
                            symbolArray[i].name == "Slot13-win" ||
                            symbolArray[i].name == "Slot04-win" ||
                            symbolArray[i].name == "Slot14-win" ||
                            symbolArray[i].name == "Slot05-win" ||
                            symbolArray[i].name == "Slot015-win"
                        )
                        {
                            // Integer Random.Range excludes its upper bound, so the clip name is
                            // 101 to 104 or 201 to 204, each range chosen half the time.
                            int positiveOrNegative = UnityEngine.Random.Range(0, 2);
                            int randomWild = UnityEngine.Random.Range(101, 105);
                            if (positiveOrNegative == 0)
                            {
                                randomWild = UnityEngine.Random.Range(201, 205);
                            }
                            symbolArray[i].GetSpriteAnimator().Play(randomWild.ToString());
                        }
                    }
                }
            }
        }

        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;

            float timer = 0;

            // The offset overSpinDeltaY * (1 - curve(t / T)) is full when the curve reads 0 and
            // zero when it reads 1. The loop ends on time, so the assignment after it snaps the
            // reel exactly to originalReelsPosition.
            while (timer < bounceBackTime)
            {
                transform.localPosition = new Vector3(transform.localPosition.x,
                    originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)),
                    transform.localPosition.z);

                timer += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            //reel stop position
            transform.localPosition = new Vector3(transform.localPosition.x,
                originalReelsPosition,
                transform.localPosition.z);

            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");

                if (audioManager != null)
                {
                    // The fade is scheduled only after a zero-win spin, 2 seconds later, and its
                    // id is kept in fadeOutBGMTween. Without an audio manager, SM_AudioManager
                    // fades the music whatever the win.
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1.0f, 2.0f);
                }

                spinManager.inSpinning = false;

                // Clears the shared counters so the next spin starts counting from zero.
                ResetStats();
            }
        }
    }
}
