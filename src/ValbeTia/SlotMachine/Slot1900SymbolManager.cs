/*
 * Skips symbol animation during a big win, and tints the "symbol" child's tk2dSprite white for lit
 * symbols or half grey for dimmed ones.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot1900SymbolManager : SymbolManager
    {
        public override void AnimateIcon()
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            base.AnimateIcon();
        }
        /// <summary>
        /// The first match wins. White goes to icon 2 in mode 1, icon 23 in mode 1 with freeSpinAdd
        /// above zero, icon 3 in mode 2, icon 5 with a jackpot type other than -1 and a positive
        /// amount, then any winning symbol. Example: icon 23 in mode 1 with freeSpinAdd 0 falls
        /// through to the isWinningSymbol check.
        /// </summary>
        public override void HighLightWinAndSpecialSymbol()
        {
            //highlight
            Color color = new Color(1, 1, 1, 1);

            if (currentSlotMachine.spinManager.currentMode == 1 && Icon == 2)
            {
                color = new Color(1, 1, 1, 1);
            }
            else if (currentSlotMachine.spinManager.currentMode == 1 && Icon == 23 && currentSlotMachine.spinManager.slotdata.freeSpinAdd > 0)
            {
                color = new Color(1, 1, 1, 1);
            }
            else if (currentSlotMachine.spinManager.currentMode == 2 && Icon == 3)
            {
                color = new Color(1, 1, 1, 1);
            }
            else if (currentSlotMachine.spinManager.slotdata.jackpotType != -1 && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 && Icon == 5)
            {
                color = new Color(1, 1, 1, 1);
            }
            else if (isWinningSymbol)
            {

                color = new Color(1, 1, 1, 1);
            }
            else
            {
                color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
            GetSymbolObject().GetComponent<tk2dSprite>().color = color;
        }
    }
}
