/*
 * Serializable group of DragonBones UGUI displays, set as one Inspector entry.
 */
using DragonBones;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.BuyFeature {
	[System.Serializable]
	public class BuyFeatureItemDBSlot {
		[SerializeField] public UnityUGUIDisplay[] slots;
	}

}
