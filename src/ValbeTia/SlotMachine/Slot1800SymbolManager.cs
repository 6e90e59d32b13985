/*
 * Skips symbol animation while the spin manager reports a big win; otherwise the base
 * SymbolManager animation runs unchanged.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot1800SymbolManager : SymbolManager
    {
        public override void AnimateIcon()
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            base.AnimateIcon();
        }
    }
}
