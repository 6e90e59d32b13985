/*
 * Picks an auto-spin hit delay from the current win ratio, choosing the entry with the highest
 * threshold the ratio has reached, and passes its duration to the slot controller.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class WinRatioAutoSpinHitDelayExecutor : MonoBehaviour
	{
		[SerializeField]
		DelayProperties[] delayPropertiesList;

		[SerializeField]
		SlotMachineController slotController;

		void Awake()
		{
			if(slotController == null)
			{
				slotController = GameObject.FindObjectOfType<SlotMachineController>();
			}
		}

		public void Execute()
		{
			var delayPropertiesIndex = -1;

			var startPoint = 0f;
			var winRatio = slotController.SlotDataHandler.WinRatio;
			//compare which delay thresholds meets our win ratio currently, and select the most suited.
			for (int i = 0; i < delayPropertiesList.Length; i++)
			{
				// Keeps the highest targetWinRate that is at or below winRatio; on equal
				// thresholds the later entry wins. Example: thresholds 0, 5 and 10 with a winRatio
				// of 7 select the entry at 5. Negative thresholds are never chosen because
				// startPoint starts at 0.
				if( winRatio >= delayPropertiesList[i].targetWinRate && delayPropertiesList[i].targetWinRate >= startPoint)
				{
					startPoint = delayPropertiesList[i].targetWinRate;
					delayPropertiesIndex = i;
				}
			}

			// If no threshold is reached, the controller's delay is left unchanged.
			if(delayPropertiesIndex != -1)
			{
				slotController.UpdateAutoSpinHitDelay(delayPropertiesList[delayPropertiesIndex].delayDuration);
			}
		}
		
		[System.Serializable]
		public class DelayProperties
		{
			/// <summary>
			/// Minimum win ratio for this entry, and the delay to apply when it is the best match.
			/// </summary>
			public float targetWinRate;
			public float delayDuration;
		}
	}
}
