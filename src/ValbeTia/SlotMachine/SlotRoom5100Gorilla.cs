/*
 * Reuses all of SlotMachineP052's configuration and only logs a warning before handing each spin
 * to the base DoSpin.
 */
using ValbeTia.SlotMachine.Controller;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using OneSDK.Slot;
using OneSDK;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom5100Gorilla : SlotMachineP052, ISlotGame
	{
		public override void DoSpin()
		{
			Debug.LogWarning("Spin");
			base.DoSpin();
		}
	}
}
