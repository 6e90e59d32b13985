/*
 * Returns the scene's SM_FreeSpinManager, found on first access and cached; Unity's null check
 * finds it again after destruction.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

public class SM_FreeSpinManager : FreeSpinManager {
	static SM_FreeSpinManager instance;

	public static SM_FreeSpinManager Instance {
		get {
			if (!instance && !instance) {
				instance = FindObjectOfType(typeof (SM_FreeSpinManager)) as SM_FreeSpinManager;
			}

			return instance;
		}
	}
}
