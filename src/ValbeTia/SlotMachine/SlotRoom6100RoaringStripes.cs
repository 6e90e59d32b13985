/*
 * Reuses SlotMachineP062 as it is, except that each spin logs a "Spin" warning before running the
 * base spin.
 */
using UnityEngine;
using OneSDK.Slot;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine {
	public class SlotRoom6100RoaringStripes : SlotMachineP062, ISlotGame {
		public SlotRoom6100RoaringStripes() {

		}

		public override void DoSpin () {
			Debug.LogWarning("Spin");

			base.DoSpin();
		}
	}
}
