/*
 * Chooses how long the coin count-up loop runs after a spin. Turbo, review, free spins and auto
 * spin always get the shortest value, 2; otherwise the value steps up with the spin's totalWin.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Controller
{
	public class Room4800PlayController : PlayControllerManagerV5 {
        public override float CoinLoopTime()
        {
            // These mode checks run before any win band, so even a large win in turbo or during
            // free spins returns 2.
            if (spinManager.currentMode == ModeType.TURBO || spinManager.currentMode == ModeType.REVIEW ||
                spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable())
            {
                return 2f;
            }
            else if (spinManager.slotdata.totalWin > 0 &&
               spinManager.slotdata.totalWin <= 100)
            {
                return 2f;
            }
            else if (spinManager.slotdata.totalWin > 100 &&
                     spinManager.slotdata.totalWin <= 500)
            {
                return 2f;
            }
            else if (spinManager.slotdata.totalWin > 500 &&
                     spinManager.slotdata.totalWin <= 1000)
            {
                return 2f;
            }
            else if (spinManager.slotdata.totalWin > 1000 &&
                     spinManager.slotdata.totalWin <= 5000)
            {
                // For example, a totalWin of 3000 fails the four earlier bands and lands here,
                // returning 4.
                return 4f;
            }
            else if (spinManager.slotdata.totalWin > 5000 &&
                     spinManager.slotdata.totalWin <= 50000)
            {
                return 7f;
            }
            else if (spinManager.slotdata.totalWin > 50000 &&
                     spinManager.slotdata.totalWin <= 100000)
            {
                return 10f;
            }
            // Reached by any totalWin above 100000.
            return 15f;
        }
	}
}
