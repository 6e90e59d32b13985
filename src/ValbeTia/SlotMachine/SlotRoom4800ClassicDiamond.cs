/*
 * Slot room built on SlotMachineP049 that only adds a logged warning before each spin.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom4800ClassicDiamond : SlotMachineP049, OneSDK.Slot.ISlotGame
    {

        public SlotRoom4800ClassicDiamond() : base()
        {

        }

        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
