/*
 * Per-reel behaviour for this room: picks each reel's stop sound from the symbols it shows, fills
 * the hidden icon positions, and eases the reel back to rest after a stop. Jackpot and scatter
 * counts live in static fields shared by every reel, so each stopping reel continues the count of
 * the ones before it until the last reel clears them. The free-spin type read from the
 * Room4000SpinManager decides which reels get a one-icon pool during free spins.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.SpinManager;

namespace ValbeTia.SlotMachine
{
    public class Room4000ReelManager : ReelManagerV3
    {
        Room4000SpinManager spinManager4000;

        /// <summary>
        /// Static, so all reel instances add to the same totals during one spin; ResetStats zeroes
        /// them.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        /// <summary>
        /// Holds randomFSIconPool as it was before base.Awake, so each call to
        /// RandomizeNonVisibleIcons can start from it again after a free-spin override.
        /// </summary>
        int[] tempPool = new int[1];

        protected override void Awake()
        {
            spinManager4000 = FindObjectOfType<Room4000SpinManager>();
            tempPool = randomFSIconPool;
            base.Awake();
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // Default stop sound. A joker swaps in the wild sound, and a jackpot, checked before
            // the free-spin icon, can replace either. The counter minus one picks the clip, e.g.
            // the third jackpot reel plays reelJackpotSFX[2] when CheckCanPlaySoundScheme allows
            // it.
            AudioClip audioClip = audioManager.clip.reelStopSfx[0];

            if (IsReelContains((int)Icon.K_Joker))
            {
                audioClip = audioManager.clip.reelWildSFX[0];
            }

            if (IsReelContains((int)Icon.Jackpot))
            {
                jackpotCounter += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter,
                    3, ReelPattern.R5_123, false))
                    audioClip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
            }
            else if (IsReelContains((int)Icon.FreeSpin))
            {
                scatterCounter += 1;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter,
                    3, ReelPattern.R5_12345, true))
                    audioClip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
            }
            audioManager.PlaySfx(audioClip, audioManager.asReels[reelNumber]);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override void RandomizeNonVisibleIcons()
        {
            // Restored first so a pool set for an earlier free-spin type does not carry over.
            randomFSIconPool = tempPool;

            if (spinManager.enterFreeSpinMode)
            {
                int freeSpinType = spinManager4000.GetFreeSpinType();
                // Types 1 to 5 pick the same reel pairs as DetermineFreeTypeAnimation in the spin
                // manager. Only those two reels get the single-entry pool, the rest keep the
                // stored pool, and any other type changes nothing.
                switch (freeSpinType)
                {
                    case 1:
                        if (reelNumber == 0 || reelNumber == 2)
                            randomFSIconPool = new int[] { 1 };
                        break;
                    case 2:
                        if (reelNumber == 1 || reelNumber == 3)
                            randomFSIconPool = new int[] { 1 };
                        break;
                    case 3:
                        if (reelNumber == 2 || reelNumber == 3)
                            randomFSIconPool = new int[] { 1 };
                        break;
                    case 4:
                        if (reelNumber == 2 || reelNumber == 4)
                            randomFSIconPool = new int[] { 1 };
                        break;
                    case 5:
                        if (reelNumber == 3 || reelNumber == 4)
                            randomFSIconPool = new int[] { 1 };
                        break;
                }

                base.RandomizeNonVisibleIcons();
            }
            else
            {
                int[] stackPool = new int[]
                {
                1, 201, 202, 203, 204, 101, 102, 103, 104, 105, 106
                };
                StackedSymbol(stackPool, 7, 11);
            }
        }

        // result came, now stopping the reels.
        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;

            // The offset below rest is overSpinDeltaY * (1 - curve(t / T)); with overSpinDeltaY
            // 0.3 and a curve value of 0.5 halfway, the reel sits 0.15 below its resting y.
            while (timer < bounceBackTime)
            {
                // update for bounce
                transform.localPosition = new Vector3(
                    transform.localPosition.x,
                    originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)),
                    transform.localPosition.z
                );

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Snaps to the exact rest position, since the last loop step can end short of
            // bounceBackTime.
            transform.localPosition = new Vector3(
                    transform.localPosition.x,
                    originalReelsPosition,
                    transform.localPosition.z
                );

            // notify to the game slot machine that this reel is stopped.
            DelegateThisReelStop();

            // we are the last one, let's set the flag to let the spin manager know that this is the last reel.
            if (stopReelParams.isLastReel == true)
            {
                Debug.Log("this is the last reel.");
                // With an audio manager the fade is scheduled after 2 seconds only when the spin
                // won nothing; without one, SM_AudioManager fades the music.
                if (audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0)
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                }
                else
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);

                spinManager.inSpinning = false;
                ResetStats();
            }
        }
    }
}
