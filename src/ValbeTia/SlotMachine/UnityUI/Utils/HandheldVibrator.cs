/*
 * Vibrates the device on Execute, but only while the vibration setting read from DataManager is
 * on.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class HandheldVibrator : MonoBehaviour
	{

		public void Execute()
        {
			if (DataManager.Instance.GetVibrationOn ())
			{
				Handheld.Vibrate ();
			}
		}
	}
}
