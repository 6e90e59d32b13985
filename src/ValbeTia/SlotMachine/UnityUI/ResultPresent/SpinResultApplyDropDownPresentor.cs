/*
 * Fills every empty slot with the symbol the first result entry lists for it, starting
 * dropStartOffsetPosIndex slots away and dropping it into place. Availability lags by one round:
 * IsDropDownPresentationAvailable returns the previous check's result and stores the current one.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.SlotMachine.UnityUI.Reel;


namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public class SpinResultApplyDropDownPresentor : DropDownPresentCandidate 
	{
		[SerializeField]
		int dropStartOffsetPosIndex;

		int[][] lastHittedIndicator;

		bool isDropDownPresentationValid;
		bool lastPresentationValid;
		public override bool IsDropDownPresentationAvailable()
		{
			if (HasHittedIndex ()) {
				lastHittedIndicator = reelController.ResultData [0].hitStatus;
				isDropDownPresentationValid = true;
			} else {
				isDropDownPresentationValid = false;
			}
			// Example: starting from false, a check that finds hits returns false, and the next
			// check returns true even if no hits remain.
			bool result = lastPresentationValid;
			lastPresentationValid = isDropDownPresentationValid;
			return result;
		}

		public override List<DropDownCandidate> ConstructDropDownCandidates ()
		{
			List<DropDownCandidate> candidates = new List<DropDownCandidate> ();
			for (int i = 0; i < reelObjects.Length; i++) 
			{
				for (int j = 0; j < reelObjects [0].MaxSymbolDisplay; j++) 
				{
					// Only slots whose symbol object is null get a new symbol and a candidate.
					if (reelObjects [i].GetSymbolObject (j) == null) {
						candidates.Add(ApplySuitableDropSymbol (i, j));
					}
				}
			}
			return candidates;
		}
			
		DropDownCandidate ApplySuitableDropSymbol(int reelIndex,int symbolPosIndex)
		{
			ReelObjectSymbol symbol = reelObjects [reelIndex].ReplaceForegroundSymbol (reelController.ResultData [0].symbolIds [reelIndex] [symbolPosIndex], symbolPosIndex,new Vector2Int(reelIndex,symbolPosIndex));
			// Example: with an offset of 3, slot 1 starts at slot position 4 and drops to slot 1's
			// position.
			symbol.transform.localPosition = reelObjects [reelIndex].GetSlotIndexPos (symbolPosIndex + dropStartOffsetPosIndex);
			return new DropDownCandidate (symbol,
				reelObjects [reelIndex].GetSlotIndexPos ( symbolPosIndex + dropStartOffsetPosIndex),
				reelObjects [reelIndex].GetSlotIndexPos (symbolPosIndex));
		}
	}
}
