/*
 * Picks the sound for each reel stop and chooses which symbols are stacked into the hidden reel
 * positions. Static counters count stopped reels containing symbol 5, all-2 results or symbol 1
 * during a spin, and select escalating clips. ResetStats zeroes them between spins. When every
 * queued result on a reel is 2, that reel's icons are animated once it completes.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
public class Room2400ReelManager : ReelManagerV3
{
    // Reel Stop Sound Scheme //
    public static int scatterCounter = 0, jackpotCounter = 0, bonusCounter = 0, wildCounter = 0;

    int[] normalStackSymbol = new int[] { 201, 202, 203, 204, 101, 102, 103, 104, 105 };

    public override void PlayReelStopSoundScheme (int reelNumber)
    {
        AudioClip sfx = audioManager.clip.reelStopSfx [0];

        if (IsReelContains (5))
		{
			jackpotCounter++;

			// Clamped to the clip count so jackpotCounter - 1 stays a valid index; with 3 clips, a
			// fourth hit stays at 3 and replays the last clip.
			if (jackpotCounter >= audioManager.clip.reelJackpotSFX.Length) 
			{
				jackpotCounter = audioManager.clip.reelJackpotSFX.Length;
			}

			if (CommonFunction.CheckCanPlaySoundScheme (reelNumber, jackpotCounter, 3, ReelPattern.R5_123, false)) 
			{
				sfx = audioManager.clip.reelJackpotSFX [jackpotCounter - 1];
			}
		} 
		else if (IsReelContains (2))
		{
            // The scatter clip is used only when every queued result on this reel is 2.
            bool b =  true;
            for (int i = 0; i < queueIconResult.Length; i++)
            { 
                if(queueIconResult[i] != 2)
                { 
                    b = false;
                    break;
                }
            }
            if(b)
            {
                scatterCounter ++;
                if (scatterCounter >= audioManager.clip.reelScatterSFX.Length) 
                {
                    scatterCounter = audioManager.clip.reelScatterSFX.Length;
                }
     
                if (CommonFunction.CheckCanPlaySoundScheme (reelNumber, scatterCounter, 3, ReelPattern.R5_234, false)) 
                {
                    sfx = audioManager.clip.reelScatterSFX [scatterCounter - 1];
                }
            }
		}
        // Not an else branch: symbol 1 replaces whichever clip was chosen above, provided wild
        // clips exist.
        if (IsReelContains (1))
		{
			wildCounter++;

            if (audioManager.clip.reelWildSFX.Length != 0)
            {
                sfx = audioManager.clip.reelWildSFX [0];
            }
		}

        audioManager.PlaySfx (sfx, audioManager.asReels[reelNumber], false);
    }

    protected override void RandomizeNonVisibleIcons()
    {
        if(currentSlotMachine.spinManager.enterFreeSpinMode)
            StackedSymbol (new int[]{196 + ((Room2400SpinManager) spinManager).GetFreeSpinType ()}, 7, 12);
        else
            StackedSymbol (normalStackSymbol, 7, 12);
    }

    protected override void ReelCompleteSpinning()
    {
        base.ReelCompleteSpinning();

        // Same all-2 test as in the sound scheme.
        bool b =  true;
        for (int i = 0; i < queueIconResult.Length; i++)
        { 
            if(queueIconResult[i] != 2)
            {
                b = false;
                break;
            }
        }
        if(b)
        {
            // Animates the first Rows() entries of symbolArray.
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                symbolArray[i].AnimateIcon();
            }
        }
    }

    public override void ResetStats()
    {
        // Reel Stop Sound Scheme
        scatterCounter = 0;
        bonusCounter = 0;
        jackpotCounter = 0;
        wildCounter = 0;
    }
}
}
