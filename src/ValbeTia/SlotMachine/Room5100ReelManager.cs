/*
 * Chooses each reel's stop sound from the symbols that reel shows, and lets the last reel to
 * settle finish the spin. The symbol counters are static, so all reels of the room share them and
 * they add up across the reels of one spin. ReelBounceBack calls ResetStats on the last reel so
 * the next spin counts from zero. The stop sequence runs in this order: bounce-back animation,
 * DelegateThisReelStop, then, on the last reel only, BGM fade handling and clearing inSpinning.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5100ReelManager : ReelManagerV3
    {
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter   = 0;
        public static int wildCounter    = 0;

        [SerializeField]
        int count;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // This is the default stop sound. The checks below can only replace it.
            var track = this.audioManager.clip.reelStopSfx[0];

            // Codes 61 and 1 switch to the first wild clip when one exists. A matching jackpot,
            // scatter or bonus clip below can still replace it.
            if (IsReelContains(61) || IsReelContains(1)) // Wild
            {
                if(this.audioManager.clip.reelWildSFX.Length != 0)
                {
                    track = this.audioManager.clip.reelWildSFX[0];
                }
            }

            // Only the first of codes 5, 25 and 3 found on a reel is counted. The nth reel showing
            // that code plays clip n − 1, so the second jackpot reel plays reelJackpotSFX[1], but
            // only when CheckCanPlaySoundScheme allows this reel and count under R6_123.
            if (IsReelContains(5)) // Jackpot
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R6_123))
                {
                    track = this.audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if(IsReelContains(25)) // Scatter
            {
                scatterCounter++;
                if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R6_123))
                {
                    track = this.audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3)) // Bonus
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R6_123))
                {
                    track = this.audioManager.clip.reelBonusSFX[bonusCounter - 1];
                }
            }

            if (track != null)
            {
                this.audioManager.PlaySfx(track, this.audioManager.asReels[reelNumber], false);
            }
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter   = 0;
            jackpotCounter = 0;
            wildCounter    = 0;
        }

        protected override IEnumerator ReelBounceBack()
        {
            // The duration depends on whether this stop was requested as immediate.
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;

            while (timer < bounceBackTime)
            {
                // Y equals originalReelsPosition − overSpinDeltaY × (1 − curve). A curve value of
                // 0 puts the reel a full overSpinDeltaY below rest, and a value of 1 puts it at
                // rest.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Snaps to the exact rest position, because the loop stops at whatever frame first
            // passes the duration.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                if (audioManager != null)
                {
                    // With no win, the BGM fade is scheduled 2 s later. With a win, the music is
                    // left alone here.
                    if (spinManager.slotdata.totalWin == 0)
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2, this.AudioMixerFadeOutBGM).id;
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }
                spinManager.inSpinning = false;

                // Clears the shared counters so the next spin starts counting from zero.
                ResetStats();
            }
        }

        /// <summary>
        /// Plays the animation named symbol + "-Stop" on every row of this reel whose result equals
        /// symbol. Result index r maps to row Rows − 1 − r.
        /// </summary>
        public void PlayJackpotStopEffect(int symbol)
        {
            for (int r = 0; r < queueIconResult.Length; r++)
            {
                if (queueIconResult[r] == symbol)
                    GetSymbol(currentSlotMachine.Rows() - r - 1).GetComponentInChildren<tk2dSpriteAnimator>().Play(symbol + "-Stop");
            }
        }

        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            // The queue is stored in reverse row order: row i receives queueIconResult[Rows − 1 −
            // i].
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
                SetIconOnRow(reelStartingIndex + i, queueIconResult[currentSlotMachine.Rows() - 1 - i]);
            // Icons with code 25 get sorting order 1, so they draw above sprites with a lower
            // order.
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
                if (symbolArray[i].Icon == 25)
                    symbolArray[i].GetSymbolObject().GetComponent<tk2dSprite>().SortingOrder = 1;
        }
    }
}
