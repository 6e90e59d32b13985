/*
 * Sets up reel behaviour for this room: the symbol ids handed to the base repositioning, the sound
 * played as each reel stops, and how the rows beyond the visible window are filled while spinning.
 * The sound counters are static, so every reel instance shares them and they build up across the
 * reels of a spin until ResetStats zeroes them.
 */
using ValbeTia.SlotMachine;
using UnityEngine;
using System;

namespace ValbeTia.SlotMachine
{
public class Room1400ReelManager : ReelManagerV3
{
	/// <summary>
	/// Shared by all instances; bonusCounter is only ever reset here.
	/// </summary>
	public static int scatterCounter = 0;
    public static int jackpotCounter = 0;
    public static int bonusCounter = 0;
	

	protected override void Awake(){
		base.Awake ();

        repositionSymbolArray = new int[8] {1, 2, 5, 201, 202, 203, 204, 205};
		coverFromUp = true;
	}

	public override void PlayReelStopSoundScheme(int reelNumber)
	{
		AudioClip soundToTrigger = audioManager.clip.reelStopSfx[0];
		
		// A reel showing id 5 bumps the jackpot counter. The jackpot clip plays while reelNumber
		// is below the count; for example, reels 0 and 1 both holding 5 give counts 1 and 2. If
		// reel 1 lacks it, reel 2 gets count 2, and 2 < 2 fails.
		if (IsReelContains(5)) {
			jackpotCounter++;
			if (reelNumber < jackpotCounter) {
				soundToTrigger = audioManager.clip.reelJackpotSFX [0];
			}

		} else if (IsReelContains(2)) {
			scatterCounter++;
			Debug.Log ("Scatter Counter : " + scatterCounter);
			// Reels 3 and 4 never get a scatter clip. The clip index rises with the count, so a
			// third scatter on reel 2 uses reelScatterSFX[2].
			if (scatterCounter > reelNumber && reelNumber != 3 && reelNumber != 4) {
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

    protected override float FadeOutBgmTime()
    {
        return 7f;
    }

    protected override void RandomizeNonVisibleIcons()
    {
        // Value 0 fills every row from the pool. Value 1, on any reel not named "Reel01", switches
        // the run icon to 1 and widens the ranges. Any other case uses icon 201.
        int isRandomize = UnityEngine.Random.Range(0, 3);
        int maxVisibleRows = 7;
        int bonusMaxVisibleRows = 4;
        int visibleIcon = 201;

        if (!gameObject.name.Equals("Reel01") && isRandomize == 1)
        {
            visibleIcon = 1;
            bonusMaxVisibleRows = 7;
            maxVisibleRows = 12;
        }

        int[] visibleIconId = new int[1] { visibleIcon };
        int[] slotIconPool;

        // Int Range excludes its upper bound; with 3 rows, 20 slots and maxVisibleRows 7, minRow
        // is 3 to 12.
        int minRow = UnityEngine.Random.Range(currentSlotMachine.Rows(), slotReels.Length - maxVisibleRows);
        int maxRow;

        if (spinManager.currentMode == SpinManager.SpinMode.NormalSpinMode)
        {
            // Only rows strictly between minRow and maxRow get the single icon, so a span of 3
            // fills minRow+1 and minRow+2.
            maxRow = minRow + UnityEngine.Random.Range(2, 4);
            slotIconPool = randomSlotIconPool;
        }
        else
        {
            maxRow = minRow + UnityEngine.Random.Range(bonusMaxVisibleRows, maxVisibleRows);
            slotIconPool = randomFSIconPool;
        }

        // Starts after the visible rows, so what the player currently sees is never re-randomized.
        for (int row = currentSlotMachine.Rows(); row < slotReels.Length; row++)
        {
            if (isRandomize != 0 && row < maxRow && row > minRow)
                slotReels[row].GetComponent<SlotIconManager>().RandomizeIcon(visibleIconId);
            else
                slotReels[row].GetComponent<SlotIconManager>().RandomizeIcon(slotIconPool);
        }
    }

}
}
