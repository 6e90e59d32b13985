using System;
using UnityEngine;

using ValbeTia.Utils;
using ValbeTia.Network;
using ValbeTia.SlotMachine.Game;


namespace ValbeTia.SlotMachine
{
	public class Room3300ReelManager : ReelManagerV3
	{
		private int[] randomWildIconPool = new int[8] {201, 202, 203, 204, 101, 102, 103, 104};
		public static int jackpotCounter, bonusCounter, wildCounter;
		public static int scatterCounter = 0;

		/// <summary>
		/// Use this function to play unique audio clip scheme for each slot game when a reel stops at final result.
		/// Rule :- If the reel contains any special icons e.g. Bonus, Jackpot, Scatter etc. play their unique audio clip(you need to define their counter manually), else play stop.
		/// </summary>
		public override void PlayReelStopSoundScheme(int reelNumber)
		{
			// Wild sounds win over the plain stop sound, and the big wild over the normal one; a
			// jackpot or scatter sound found below can still replace either.
			AudioClip stopSFX = audioManager.clip.reelStopSfx[0];
			if (IsReelContains((int)IconManager.Slot3300Icon.WILD_BIG)) stopSFX = audioManager.clip.reelWildSFX[1];
			else if (IsReelContains((int)IconManager.Slot3300Icon.WILD)) stopSFX = audioManager.clip.reelWildSFX[0];
		
			if (IsReelContains((int)IconManager.Slot3300Icon.JACKPOT))
			{
				jackpotCounter += 1;
				// A counter value above the clip array's length would throw on the index, so the
				// clip arrays must cover the counts that CheckCanPlaySoundScheme allows.
				if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_234)) stopSFX = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
			}
            else if (IsReelContains((int)IconManager.Slot3300Icon.SCATTER))
			{
                scatterCounter += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_234)) stopSFX = audioManager.clip.reelScatterSFX[scatterCounter - 1];
            }
				
			
			audioManager.PlaySfx(stopSFX, audioManager.asReels[reelNumber], false);
		}

		/// <summary>
		/// The counters are static and shared by every instance, so they must be reset before each
		/// spin's reel stops.
		/// </summary>
		public override void ResetStats()
		{
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
			wildCounter = 0;
		}
			
		/// <summary>
		/// Sets all icons from the queue.
		/// </summary>
		protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
		{
			for (int i = 0; i < currentSlotMachine.Rows(); i++)
			{
				// The queue is read from the end, so queue index Rows()-1 fills the row at
				// reelStartingIndex.
				int index = currentSlotMachine.Rows() - 1 - i;
				//----change Pig Wild to random animated wild----
				if (queueIconResult[index] == (int)IconManager.Slot3300Icon.PIG_WILD)
                {
					// Each pig wild becomes one of the eight animated wild variants, picked
					// uniformly; the max of Random.Range(int, int) is exclusive, so every entry
					// can come up.
					SetIconOnRow(reelStartingIndex + i, randomWildIconPool[UnityEngine.Random.Range(0, randomWildIconPool.Length)]);
				}
                else
                {
					SetIconOnRow(reelStartingIndex + i, queueIconResult[index]);
				}	
			}

            if (reelNumber == 2 && spinManager.currentMode == 1 && GetSymbol(reelStartingIndex + 1).Icon == (int)IconManager.Slot3300Icon.WILD_BIG)
            {
                // In mode 1, a big wild in the middle row of reel 2 is swapped for a random icon
                // from 101 to 104, since the upper bound 105 is exclusive.
                SetIconOnRow(reelStartingIndex + 1, UnityEngine.Random.Range(101, 105));
            }
        }

		protected override void RandomizeNonVisibleIcons () {
			int[] pool = spinManager.currentMode == 0 ? randomSlotIconPool : randomFSIconPool;
			// Only the rows past the visible ones are randomized; mode 0 uses the base-game pool
			// and every other mode uses the free-spin pool.
			for (int i = currentSlotMachine.Rows(); i < symbolArray.Length; i++)
			{
				symbolArray[i].RandomizeIcon(pool);
			}
		}
	}
}
