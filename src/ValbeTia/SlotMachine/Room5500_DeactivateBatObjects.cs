/*
 * Forwards DeactiveBatPanelObjects to the Room5500SpinManager found in the scene during Awake; the
 * call throws if none was found.
 */
using UnityEngine;


namespace ValbeTia.SlotMachine
{
	public class Room5500_DeactivateBatObjects : MonoBehaviour 
	{
		private Room5500SpinManager spinManager;

		private void Awake()
		{
			spinManager = GameObject.FindObjectOfType<Room5500SpinManager>();
		}

		public void DeactiveBatPanelObjects()
		{
			spinManager.DeactiveBatPanelObjects();
		}

	}

}
