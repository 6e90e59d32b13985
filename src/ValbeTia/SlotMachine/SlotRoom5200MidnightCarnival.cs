/*
 * Room 5200 slot machine that logs a warning on each spin before spinning as SlotMachineP053.
 */
using UnityEngine;
using OneSDK.Slot;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5200MidnightCarnival : SlotMachineP053, ISlotGame
    {
        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
