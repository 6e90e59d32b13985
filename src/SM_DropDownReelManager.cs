using UnityEngine;

public class SM_DropDownReelManager : ValbeTia.SlotMachine.DropDownReelManager
{
	static SM_ReelManager instance;
	/// <summary>
	/// Lazily finds a ReelManager in the scene. The cast gives null unless it is an SM_ReelManager.
	/// </summary>
	public static SM_ReelManager Instance
	{
		get
		{
			if (instance == null && instance == null)
				instance = FindObjectOfType(typeof(ValbeTia.SlotMachine.ReelManager)) as SM_ReelManager;
			return instance;
		}
	}
}
