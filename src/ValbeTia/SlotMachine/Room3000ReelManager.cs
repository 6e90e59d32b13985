/*
 * Picks the reel-stop sound for this room from the symbols on the stopped reel, counting jackpot
 * and scatter stops in static counters that ResetStats clears.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room3000ReelManager : ReelManagerV3 {
        //Static symbol counter
        public static int scatterCounter = 0, jackpotCounter = 0, bonusCounter = 0, wildCounter = 0;

        //slot machine reference from enter play to determine longest reel
        public static int maxLength = 0;

		public override void PlayReelStopSoundScheme (int reelNumber) //EACH SYMBOL HAS ITS OWN SOUND
		{

            AudioClip sfx = audioManager.clip.reelStopSfx [0];

            // Checks run in priority order: icon 5, then 1 or 801301, then 2. A reel matching none
            // keeps the first stop sound.
            if (IsReelContains (5)) //JACKPOT JACKPOT
            { 
				jackpotCounter++;
                if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R6_16))
                {
                    // The counter picks the clip, e.g. the second reel stop holding icon 5 uses
                    // reelJackpotSFX[1].
                    sfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }

            } else if (IsReelContains (1) || IsReelContains(801301)) { //WILD WILD WILD
				sfx = audioManager.clip.reelWildSFX [0];
                // Starts the matching stop animation on every row that holds a wild icon.
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    if(symbolArray[i].Icon == 1)
                    {
                        symbolArray[i].GetSymbolObject().GetComponent<tk2dSpriteAnimator>().Play("1-StopAnimate");
                    }else if(symbolArray[i].Icon == 801301)
                    {
                        symbolArray[i].GetSymbolObject().GetComponent<tk2dSpriteAnimator>().Play("801301-StopAnimate");
                    }
                }
            } else if (IsReelContains (2)) //SCATTER SOUNDS
            {
                scatterCounter++;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R6_123456))
                {
                    sfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            audioManager.PlaySfx(sfx, audioManager.asReels[reelNumber]);
        }

		/// <summary>
		/// Left empty without calling base, so no high-symbol repositioning happens for this room.
		/// </summary>
		protected override void RepositionHighSymbol (int[] symbolArray, bool coverFromUp)
		{
        }

        //For Autospin Count Reset
        public override void ResetStats ()
		{
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
			wildCounter = 0;
        }
    }
}
