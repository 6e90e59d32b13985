/*
 * Picks each reel's stop sound from static counters of how many reels so far held icon value 5, 2
 * or 3, and refills each reel's off-screen icons from a pool chosen by game mode and free-spin
 * type. Because the counters are static, all instances add to them until ResetStats sets them back
 * to zero.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class OceanReelManager : ReelManagerV2
    {
        [Header("Reel Stop Audio")]
        public AudioClip sfxReelStop;
        public AudioClip[] jackpotIconHitSfx;
        public AudioClip[] bonusIconHitSfx;
        public AudioClip[] freeSpinIconHitSfx;

        public static int jackpotCounter;
        public static int bonusCounter;
        public static int scatterCounter = 0;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // Default clip when no rule below picks another.
            AudioClip _clip = audioManager.clip.reelStopSfx[0];
            
            // Checks go in the order 5, then 2, then 3, so a reel holding a 5 never raises the
            // other two counters.
            if (IsReelContains(5))
            {
                jackpotCounter++;

                // Example: reel 2 with the counter at 3 gives 2 < 3, so the jackpot clip plays;
                // with the counter at 2 the default clip plays.
                if(reelNumber < jackpotCounter)
                {
                    _clip = audioManager.clip.reelJackpotSFX[0];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                Debug.Log("Scatter Counter : " + scatterCounter);

                // Example: reel 3 with the counter at 2 gives 2 > 1, so reelScatterSFX[1] plays;
                // the counter − 1 index has to fit the clip array.
                if (reelNumber < 3 || scatterCounter > reelNumber - 2)
                {
                    _clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;

                // Uses the same reelScatterSFX array as the 2 case, indexed by bonusCounter − 1.
                if (bonusCounter > reelNumber)
                {
                    _clip = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            audioManager.PlaySfx(_clip, audioManager.asReels[reelNumber], false);
        }


        /// <summary>
        /// During free spins, the free-spin pool is replaced when FreeSpinTypeIcon returns 5 or 6
        /// and kept as it was for any other value. spinManager must be an OceanSpinManager, or the
        /// cast throws.
        /// </summary>
        protected override void RandomizeNonVisibleIcons()
        {
            int[] iconPool = { 1, 101, 103, 201, 203 };
            int[] iconPool2 = { 1, 102, 104, 202, 204 };
           
            if(spinManager.slotdata.freeSpinTotalCount > 0)
            {
                if(((OceanSpinManager)spinManager).FreeSpinTypeIcon() == 5)
                {
                    randomFSIconPool = iconPool;
                }
                else if (((OceanSpinManager)spinManager).FreeSpinTypeIcon() == 6)
                {
                    randomFSIconPool = iconPool2;
                }
            }

            int[] iconArray = (spinManager.currentMode == SpinManager.ModeType.BaseGame) ? randomSlotIconPool :
                                                                                           randomFSIconPool;
            

            // Entries from index Rows() onward are the icons outside the visible rows, so the
            // shown result is not touched.
            for (int i = currentSlotMachine.Rows(); i < slotReels.Length; i++)
            {
                slotReels[i].GetComponent<SlotIconManager>().RandomizeIcon(iconArray);
            }
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
        }

    }
}
