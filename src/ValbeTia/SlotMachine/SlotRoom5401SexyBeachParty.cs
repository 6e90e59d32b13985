/*
 * Room 5401 slot machine on SlotMachineP055, logging a warning on each spin.
 */
using UnityEngine;
using OneSDK;
using OneSDK.Slot;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom5401SexyBeachParty : SlotMachineP055, ISlotGame
	{
		public override void DoSpin()
		{
			Debug.LogWarning("Spin");
			base.DoSpin();
		}
	}
}
