/*
 * Gives this room's reels their own stop sounds: a reel holding symbol 5, or failing that symbol
 * 2, advances a static counter. CommonFunction decides whether that reel position may play an
 * escalating clip picked by the counter. The counters are static, so all instances share them, and
 * ResetStats clears them.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class Room1600ReelManager : ReelManagerV3
	{
		#region Additional Variable
		public static int scatterCounter = 0;
		public static int jackpotCounter = 0;
		public static int bonusCounter = 0;
		#endregion

		#region Additional UnityMonbehaviour / overridden Function
		protected override void Awake()
		{
			base.Awake();

			// Sets the symbols that this reel manager repositions.
			repositionSymbolArray = new int[]{1, 2, 5, 201, 202 , 203};
		}
		#endregion
	
		#region Additional Custom Function
		public override void PlayReelStopSoundScheme(int reelNumber)
		{
			AudioClip reelStopSfx = audioManager.clip.reelStopSfx[0];
			// Symbol 5 is checked first, so a reel that holds both 5 and 2 advances only
			// jackpotCounter.
			if(IsReelContains(5))
			{
				jackpotCounter++;
				if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123, false))
				{
					// The counter is 1-based, so the second qualifying reel plays
					// reelJackpotSFX[1].
					reelStopSfx = audioManager.clip.reelJackpotSFX[jackpotCounter-1];
				}
			}
			else if(IsReelContains(2))
			{
				scatterCounter++;
				UnityEngine.Debug.Log("Scatter Counter : " + scatterCounter);
				if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345, false))
				{
					reelStopSfx = audioManager.clip.reelScatterSFX[scatterCounter-1];
				}
			}
			
			audioManager.PlaySfx(reelStopSfx, audioManager.asReels[reelNumber]);
		}

		public override void ResetStats()
		{
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
		}
		#endregion
	}
}
