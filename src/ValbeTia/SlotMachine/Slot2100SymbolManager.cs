/*
 * Skips this symbol's animation while the spin manager reports a big win; otherwise defers to the
 * base SymbolManager.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot2100SymbolManager : SymbolManager
    {
        public override void AnimateIcon()
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            base.AnimateIcon();
        }
    }
}
