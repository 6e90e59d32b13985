/*
 * Changes the sorting order of a generated object's Canvas when its component identifier matches a
 * configured entry. MutateGeneratedComponent asks GetTargetLayer to scan the serialized entries in
 * order; on the first equal identifier, the first Canvas found on the generated object or its
 * children gets that entry's replaceLayer as its sortingOrder. Identifiers with no entry, or
 * objects with no Canvas, are left unchanged.
 */
using UnityEngine;
using System;

namespace ValbeTia.SlotMachine.UnityUI
{
	public class ChangeLayerComponentMutator : SlotMachineController.RequiredComponentHandler.ComponentMutator 
	{
		[Serializable]
		public class Properties
		{
			public SlotMachineController.RequiredComponentHandler.ComponentIdentifier componentIdentifier;
			public int replaceLayer;
		}
		[SerializeField]
		Properties[] propertieses;

		public override void MutateGeneratedComponent (SlotMachineController.RequiredComponentHandler.ComponentIdentifier componentIdentifier, GameObject generatedObj)
		{
			int replaceLayer;
			if (GetTargetLayer (componentIdentifier, out replaceLayer)) {
				Canvas generateCanvasObj = generatedObj.GetComponentInChildren<Canvas> ();
				if (generateCanvasObj != null) {
					generateCanvasObj.sortingOrder = replaceLayer;
				}
			}
		}

		bool GetTargetLayer(SlotMachineController.RequiredComponentHandler.ComponentIdentifier componentIdentifier, out int replaceLayer)
		{
			// An out parameter must be assigned on every path; callers read replaceLayer only when
			// true is returned.
			replaceLayer = -999;
			for (int i = 0; i < propertieses.Length; i++) {
				Properties properties = propertieses [i];
				if (properties.componentIdentifier == componentIdentifier) {
					replaceLayer = properties.replaceLayer;
					return true;
				}
			}
			return false;
		}
	}
}
