using UnityEngine;

public class SM_DropDownReelManager : ValbeTia.SlotMachine.DropDownReelManager
{
	static SM_DropDownReelManager instance;
	/// <summary>
	/// Lazily finds the SM_DropDownReelManager in the scene.
	/// </summary>
	public static SM_DropDownReelManager Instance
	{
		get
		{
			if (instance == null && instance == null)
				instance = FindObjectOfType(typeof(SM_DropDownReelManager)) as SM_DropDownReelManager;
			return instance;
		}
	}
}
