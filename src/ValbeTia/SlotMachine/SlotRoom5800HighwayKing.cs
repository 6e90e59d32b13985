/*
 * A room variant of SlotMachineP059, exposed as an ISlotGame, that logs a warning before each spin
 * and then spins as the base does.
 */
using OneSDK.Slot;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5800HighwayKing : SlotMachineP059, ISlotGame
    {
        public override void DoSpin()
        {
            UnityEngine.Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
