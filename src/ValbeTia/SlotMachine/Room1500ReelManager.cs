/*
 * Picks the stop sound for each reel. The static counters are shared by all reels and run until
 * ResetStats.
 */
using ValbeTia.SlotMachine;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
public class Room1500ReelManager : ReelManagerV2
{
	public static int scatterCounter = 0;
    public static int jackpotCounter = 0;
    public static int bonusCounter = 0;
	public override void PlayReelStopSoundScheme(int reelNumber)
	{
		AudioClip soundToTrigger = audioManager.clip.reelStopSfx[0];
		
		if (IsReelContains(5)) {
			jackpotCounter++;

            // The nth jackpot reel plays clip n-1 if reelNumber is at most 2(n-1). For example,
            // the second must land by reel 2.
            if (reelNumber <= (jackpotCounter - 1) * 2)
            {
                soundToTrigger = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
            }

		} else if (IsReelContains(4)) {
			scatterCounter++;
			// A scatter on reel 4 needs a count of at least 2.
			if (scatterCounter > reelNumber - 3) {
				soundToTrigger = audioManager.clip.reelScatterSFX [scatterCounter - 1];
			}
		}

		audioManager.PlaySfx (soundToTrigger, audioManager.asReels [reelNumber], false);
	}

    public override void ResetStats()
    {
        scatterCounter = 0;
        bonusCounter = 0;
        jackpotCounter = 0;
    }

}
}
