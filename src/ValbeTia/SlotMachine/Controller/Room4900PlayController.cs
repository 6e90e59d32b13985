/*
 * Chooses how many seconds the coin-count loop runs after a spin. Any feature state (free spin or
 * special mode, free spins won, a queued respin, or auto spin available) returns 2 seconds before
 * the win amount is looked at. Otherwise the total win picks a tier. The cast to
 * Room4900SpinManager means spinManager must be that type, or an InvalidCastException is thrown.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room4900PlayController : PlayControllerManagerV5
    {
        public override float CoinLoopTime()
        {
            if (spinManager.currentMode == SpinManager.Mode.FreeSpin || spinManager.currentMode == SpinManager.Mode.Special || //If FreeSpin mode
                spinManager.slotdata.freeSpinTotalCount > 0 || // If free spins has been won
                ((Room4900SpinManager) spinManager).NextRespinCount() > 0 || spinManager.IsAutoSpinAvailable()) // IF next respin is available then always return loop time rule for 2 seconds to not play a Reel Stop sound on it.
            {
                return 2f;
            }
            // Tiers run from the lowest win up, with each bound inclusive at the top. Every win up
            // to 1000 gives 2 seconds. For example, a total win of 3000 fails the first three
            // tiers, matches the 1000–5000 tier, and returns 4 seconds.
            if (spinManager.slotdata.totalWin > 0 &&
                spinManager.slotdata.totalWin <= 100)
            {
                return 2f;
            }
            if (spinManager.slotdata.totalWin > 100 && 
                spinManager.slotdata.totalWin <= 500)
            {
                return 2f;
            }
            if (spinManager.slotdata.totalWin > 500 &&
                spinManager.slotdata.totalWin <= 1000)
            {
                return 2f;
            }
            if (spinManager.slotdata.totalWin > 1000 &&
                spinManager.slotdata.totalWin <= 5000)
            {
                return 4f;
            }
            if (spinManager.slotdata.totalWin > 5000 &&
                spinManager.slotdata.totalWin <= 50000)
            {
                return 7f;
            }
            if (spinManager.slotdata.totalWin > 50000 && 
                spinManager.slotdata.totalWin <= 100000)
            {
                return 10f;
            }
            // Reached when no tier above matched, which covers wins over 100000.
            return 15f;
        }
    }
}
