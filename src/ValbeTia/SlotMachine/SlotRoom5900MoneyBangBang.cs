/*
 * Logs a warning on each spin, then runs the inherited spin logic.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5900MoneyBangBang : SlotMachineP060, OneSDK.Slot.ISlotGame
    {
        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
