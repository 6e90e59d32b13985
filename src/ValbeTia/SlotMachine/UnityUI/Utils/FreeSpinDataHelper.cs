/*
 * Reports a free-spin type to stateReporter as the event key 'FreeSpinData/' followed by freeType.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class FreeSpinDataHelper : MonoBehaviour
	{
		[SerializeField]
		GenericUnityEventTriggerHandler stateReporter;
		
		/// <summary>
		/// The first element must be a FreeSpinData, or the cast throws.
		/// </summary>
		public void Execute(object[] parameters)
		{
			this.Execute((SlotDataController.FreeSpinData)parameters[0]);
		}

		public void Execute(SlotDataController.FreeSpinData freeSpinData)
		{
			this.stateReporter.TriggerEvent("FreeSpinData/" + freeSpinData.freeType);
		}
	}
}
