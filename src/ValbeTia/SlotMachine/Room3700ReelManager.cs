/*
 * Picks the sound for each reel stop in this room and highlights jackpot or scatter symbols as
 * they land, counting hits in static counters that ResetStats clears. It also refills off-screen
 * symbols from a mode-specific pool. While isClimax is set, it plays a group animation on each
 * reel stop, which ResetSpartaAnimation later swaps out.
 */
using UnityEngine;
using ValbeTia;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3700ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so these counters are shared by every reel instance and keep rising across reel
        /// stops until ResetStats runs. They count reels rather than symbols, because each stop
        /// adds at most one.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;
        public bool isClimax = false;
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip temp_audioClip = audioManager.clip.reelStopSfx[0];

            // The wild clip replaces the default stop sound, but a jackpot or scatter clip chosen
            // below overrides it in turn.
            if (IsReelContains((int)Room3700Enum.IconWild) && audioManager.clip.reelWildSFX.Length > 0)
            {
                temp_audioClip = audioManager.clip.reelWildSFX[0];
            }

            // Jackpot is checked first, so a reel holding both a jackpot and a scatter adds only
            // to jackpotCounter.
            if (IsReelContains((int)Room3700Enum.IconJackpot))
            {
                jackpotCounter++;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_35))
                {
                    // The counter picks an escalating clip: on the second reel to show a jackpot,
                    // jackpotCounter is 2, so index 1 plays.
                    temp_audioClip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];

                    // Only indices below Rows() are visible symbols, so only they get a WinFrame.
                    for (int i = 0; i < currentSlotMachine.Rows(); i++)
                    {
                        if (symbolArray[i].Icon == (int)Room3700Enum.IconJackpot)
                        {                            
                            symbolArray[i].transform.Find("WinFrame").gameObject.SetActive(true);                            
                        }
                    }
                }
            }
            else if (IsReelContains((int)Room3700Enum.IconScatter))
            {
                scatterCounter++;

                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 2, ReelPattern.R5_35))
                {
                    temp_audioClip = audioManager.clip.reelScatterSFX[scatterCounter - 1];

                    for (int i = 0; i < currentSlotMachine.Rows(); i++)
                    {
                        if (symbolArray[i].Icon == (int)Room3700Enum.IconScatter)
                        {
                            symbolArray[i].transform.Find("WinFrame").gameObject.SetActive(true);
                        }
                    }
                }
            }

            if (temp_audioClip != null)
                audioManager.PlaySfx(temp_audioClip, audioManager.asReels[reelNumber]);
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
            // Off-screen symbols draw from the base-game pool in base mode and from the free-spin
            // pool in any other mode.
            int[] tempPool = spinManager.currentMode == (int) Room3700Enum.ModeBaseGame ? randomSlotIconPool : randomFSIconPool;
            // Symbols from Rows() to the array's end lie outside the visible window.
            for (int i = currentSlotMachine.Rows(); i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(tempPool);
            }
        }

        protected override void DelegateThisReelStop()
        {
            if (isClimax)
        	{
            	// The animation runs before the base stop handling.
            	SpartaAnimation();
        	} 

            base.DelegateThisReelStop();
        }

        public void SpartaAnimation()
        {
            int count = 0;
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // Counts from the queued results for the visible rows, not from the icons
                // currently drawn.
                switch (queueIconResult[i])
                {
                    case (int)Room3700Enum.IconWild:
                    case (int)Room3700Enum.IconJackpotNetBet:
                    case (int)Room3700Enum.IconJackpotCredit:
                    case (int)Room3700Enum.IconJackpotProgressive:
                    case (int)Room3700Enum.IconBonus:
                        count++;
                        break;
                }
            }

            // Exactly four matches are needed, so five visible matches on a five-row reel would
            // not trigger it.
            if (count == 4)
            {
                if (Room3700AudioManager.GetInstance<Room3700AudioManager>().groupSpartaDefendSfx != null)
                    Room3700AudioManager.GetInstance<Room3700AudioManager>().PlaySfx(Room3700AudioManager.GetInstance<Room3700AudioManager>().groupSpartaDefendSfx);
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    ((Slot3700SymbolManager)GetSymbol(i)).AnimateHighPayIcon((int)Room3700Enum.HighPayIcon3);
                }
            }
        }

        public void ResetSpartaAnimation()
        {
            // Does nothing unless the climax flag is set, so repeated calls are harmless.
            if (isClimax)
            {	
            	isClimax = false;
	            for (int i = 0; i < currentSlotMachine.Rows(); i++)
	            {
	                ((Slot3700SymbolManager)GetSymbol(i)).AnimateHighPayIcon((int)Room3700Enum.HighPayIcon5);
	            }
        	}
        }
    }
}
