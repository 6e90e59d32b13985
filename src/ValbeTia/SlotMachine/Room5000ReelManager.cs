/*
 * Picks the sound for each reel as it stops, eases the reel back into place after its overshoot,
 * and fills the off-screen symbol slots with random icons. The four static counters are shared by
 * every reel instance of this class. Each stopping reel adds to at most one of the jackpot,
 * scatter or bonus counters, so a counter's value is the number of reels stopped so far this spin
 * that showed that symbol. When the last reel finishes its bounce, ResetStats clears all the
 * counters for the next spin. On free-spin reels listed by Room5000SpinManager.FreeSpinReel, the
 * off-screen slots are filled only with icon 201.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.Localization;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room5000ReelManager : ReelManagerV3
    {
		/// <summary>
		/// Because these are static, a value changed by one reel is seen by all reels. They are
		/// read as one-based positions into the clip arrays (counter - 1), so they must be zeroed
		/// between spins.
		/// </summary>
		static public int jackpotCounter;        
		static public int scatterCounter = 0;
        static public int bonusCounter;
        static public int wildCounter;

        [SerializeField]
        private int count;

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// The default stop clip is replaced by the first wild clip when this reel shows a wild and
        /// wild clips exist. A jackpot, scatter or bonus clip then replaces either one. The else-if
        /// chain gives jackpot first priority, then scatter, then bonus, so only one counter moves
        /// per reel. For example, with jackpots on the first two reels, the second stop raises
        /// jackpotCounter to 2 and, if CheckCanPlaySoundScheme accepts it, plays reelJackpotSFX[1].
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip clip = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(SymbolManager.WILD_ICON) && audioManager.clip.reelWildSFX.Length != 0)
            {
                clip = audioManager.clip.reelWildSFX[0];
            }

            if (IsReelContains(SymbolManager.JACKPOT_ICON_1))
            {
                jackpotCounter++;
                // The counter is raised even when the check rejects the reel, so later reels still
                // see the true count.
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R6_123, false))
                {
                    clip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(SymbolManager.SCATTER_ICON))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R6_2345, false))
                {
                    clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(SymbolManager.BONUS_ICON))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R6_123, false))
                {
                    clip = audioManager.clip.reelBonusSFX[bonusCounter - 1];
                }
            }

            // The chosen array entry may be null, and then nothing is played for this reel.
            if (clip != null)
            {
                audioManager.PlaySfx(clip, audioManager.asReels[reelNumber], false);
            }
        }

        /// <summary>
        /// Every field cleared here is static, so one call resets the counts for all reels of this
        /// class.
        /// </summary>
        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        /// <summary>
        /// The duration depends on whether the stop was immediate. Each frame sets y to
        /// originalReelsPosition - overSpinDeltaY * (1 - curve(t / duration)). A curve running from
        /// 0 to 1 therefore starts the reel a full overSpinDeltaY below rest and ends it at rest.
        /// </summary>
        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = (stopReelParams.isImmediately == true)
                ? bounceBackTime_Immediate
                : bounceBackTime_Auto;

            float timer = 0f;

            while (timer < bounceBackTime)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The loop can exit before the curve reaches its end, so the reel is snapped exactly
            // to rest before the stop is reported.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            // Only the last reel does end-of-spin work. With an audio manager and no total win, it
            // schedules a BGM fade after 2 s and keeps the tween id in fadeOutBGMTween. Without an
            // audio manager, it uses the singleton's fade instead. It then clears inSpinning and
            // resets the shared counters.
            if (stopReelParams.isLastReel == true)
            {
                Debug.Log("this is the last reel.");
                if (audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(this.gameObject, 2.0f,
                                                      AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                spinManager.inSpinning = false;
                ResetStats();
            }
        }

        /// <summary>
        /// The icon pool depends on the spin mode, and slots from Rows() + 1 to the end of
        /// symbolArray are randomized from it. During free spins, if this reel's number is in the
        /// spin manager's free-spin list, every slot from Rows() onward is randomized again from a
        /// pool holding only 201, so those slots all end up as 201.
        /// </summary>
        protected override void RandomizeNonVisibleIcons()
        {
            int[] shuffle = (spinManager.currentMode == SpinManager.Mode.Normal)
                ? randomSlotIconPool
                : randomFSIconPool;

            for (int i = currentSlotMachine.Rows() + 1; i < symbolArray.Length; ++i)
            {
                symbolArray[i].RandomizeIcon(shuffle);
            }

            // All Scatter
            int[] All201 = new int[] { 201, 201, 201, 201, 201, 201, 201, 201 };
            if (spinManager.slotdata.freeSpinTotalCount > 0) // freespin
            {
                List<int> freeSpinReelList = new List<int>();
                freeSpinReelList = ((Room5000SpinManager)spinManager).FreeSpinReel();
                for (int i = 0; i < freeSpinReelList.Count; i++)
                {
                    if (reelNumber == freeSpinReelList[i])
                    {
                        for (int j = currentSlotMachine.Rows(); j < symbolArray.Length; ++j)
                        {
                            symbolArray[j].RandomizeIcon(All201);
                        }
                    }
                }
            }
        }
    } // class
} // namespace
