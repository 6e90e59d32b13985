/*
 * Forwards the free-spin, bonus and jackpot reel animations to the SlotIconManager on the same
 * object. ShowFreeSpinWild animates the free-spin wild icon only when that manager's Icon equals
 * 301.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class DropDownReelManager : BaseReelManager
    {
        public bool slotReelsStop; 
        float originalReelsPosition;
        float stopReelsPosition;

        LTDescr moveReel;

        public override void StartFreeSpinsReelAnimation()
        {
            GetComponent<SlotIconManager>().AnimateFreeSpinIcon();
        }

        public override void StartBonusReelAnimation()
        {
            GetComponent<SlotIconManager>().AnimateBonusIcon();
        }

        public override void StartJackpotReelAnimation()
        {
            GetComponent<SlotIconManager>().AnimateJackpotIcon();
        }

        public void ShowFreeSpinWild()
        {
            long reelSymbol4 = GetComponent<SlotIconManager>().Icon;

            if (reelSymbol4 == 301)
            {
                GetComponent<SlotIconManager>().AnimateFreeSpinWildIcon();
            }

        }

    }
}
