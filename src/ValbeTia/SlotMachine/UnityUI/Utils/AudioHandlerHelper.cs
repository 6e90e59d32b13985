/*
 * Forwards two background-music settings to the SlotMachineController's audio handler. If no
 * controller is assigned in the inspector, Awake finds one in the scene.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class AudioHandlerHelper : MonoBehaviour
	{
		[SerializeField]
		private SlotMachineController slotMachineController;

		private void Awake()
		{
			if (this.slotMachineController == null)
			{
				this.slotMachineController = FindObjectOfType<SlotMachineController>();
			}
		}

		public void SetIgnoreBgmMutator(bool ignore)
		{
			this.slotMachineController.GetAudioHandler.SetIgnoreBgmMutator(ignore);
		}

		public void SetFreeSpinBgmStop()
		{
			this.slotMachineController.GetAudioHandler.SetSpinBgmVolume(SlotMachineController.MainLayoutHandler.Layout.FreeSpin, 0f, false, false, true);
		}
	}
}
