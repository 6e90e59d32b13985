/*
 * Fills the configured positions on one reel with random symbol ids from a pool and sets each new
 * symbol Dormant. When CaptureWinLineEvent has stored win lines and the reel is not the first, one
 * occurrence of each winning symbol id is first removed from the pool. This makes those ids less
 * likely to appear, or stops them entirely.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Line;
using static ValbeTia.SlotMachine.UnityUI.Line.WinPresentController;
using ValbeTia.SlotMachine.UnityUI.Room;

namespace ValbeTia.SlotMachine.UnityUI.Room6800
{
	public class Room6800FreeSpinTriggerSymbolReplacer : MonoBehaviour
	{
		[SerializeField]
		ReelController reelController;
		[SerializeField]
		int[] idsPool;
		[SerializeField]
		int targetReelIndex;
		[SerializeField]
		int[] targetPosIndex;
		ReelObject targetReelObject;
		WinShowPropertiesSet.Properties[] lineProps;
		private void Awake()
		{
			targetReelObject = reelController.GetReelObjects()[targetReelIndex];
		}

		public void CaptureWinLineEvent(object[] parameters)
		{
			lineProps = (WinShowPropertiesSet.Properties[])parameters[0];
		}

		public void Execute()
		{
			List<int> pool = new List<int>(idsPool);
			if (targetReelIndex != 0 && lineProps != null)
			{
				for (int i = 0; i < lineProps.Length; i++)
					pool.Remove(lineProps[i].winSymbolId);
			}
			for (int i = 0; i < targetPosIndex.Length; i++)
			{
				// An emptied pool falls back to id 104. Random.Range excludes its upper bound, so
				// every index from 0 to Count-1 can be picked.
				int id = pool.Count == 0 ? 104 : pool[Random.Range(0, pool.Count)];
				ReelObjectSymbol symbol = targetReelObject.ReplaceForegroundSymbol(id, targetPosIndex[i], default(Vector2));
				symbol.TriggerState(ReelSymbolState.Dormant, string.Empty);
			}
		}
	}
}
