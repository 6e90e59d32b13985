/*
 * Slot game class that logs a warning before each base spin.
 */
using OneSDK;
using OneSDK.Slot;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom5402LaughingBuddha : SlotMachineP055 , ISlotGame
	{
		public override void DoSpin()
		{
			UnityEngine.Debug.LogWarning("Spin");
			base.DoSpin();
		}
	}
}
