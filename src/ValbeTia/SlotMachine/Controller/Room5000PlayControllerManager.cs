/*
 * Sets how long the coin count-up runs for this room by overriding one timing method. It returns a
 * fixed 2 seconds in special modes, during free spins or when auto spin is available. Otherwise
 * the time grows with the total win.
 */
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Controller {
    public class Room5000PlayControllerManager : PlayControllerManagerV5 {

        public override float CoinLoopTime()
        {
            // Modes 1 and 4, any free spin count above zero, and available auto spin each return 2
            // seconds before the win amount is checked.
            if(spinManager.currentMode == 1 || spinManager.currentMode == 4 || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable())
            {
                return 2.0f;
            }

            // Wins from 1 to 1000 return 2 seconds. The higher bands return 4, 7 and 10, and wins
            // above 100000 return 15. For example, a totalWin of 3000 falls in the 1000 to 5000
            // band and returns 4.
            if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100)
            {
                return 2.0f;
            }
            else if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500)
            {
                return 2.0f;
            }
            else if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000)
            {
                return 2.0f;
            }
            else if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000)
            {
                return 4.0f;
            }
            else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000)
            {
                return 7.0f;
            }
            else if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000)
            {
                return 10.0f;
            }
            else
            {
                return 15.0f;
            }
        }
    }
}
