/*
 * Behaves exactly like SlotMachineP054, except that each spin logs a warning before the base spin
 * runs.
 */
using OneSDK.Slot;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5300PopKitten : SlotMachineP054, ISlotGame
    {
        public override void DoSpin()
        {
            UnityEngine.Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
