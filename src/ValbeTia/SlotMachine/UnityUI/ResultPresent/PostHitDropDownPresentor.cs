/*
 * After a hit, fills cleared slots by pulling down the nearest unhit, unclaimed symbol from the
 * same or a higher index on the same reel. When any hit exists, it keeps the first result entry's
 * hitStatus. For each reel and position, slots with no hit at or below their index are skipped.
 * For the other slots, ApplySuitableDropSymbol moves a symbol into the slot and builds a drop from
 * the symbol's old slot position.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public class PostHitDropDownPresentor : DropDownPresentCandidate
	{	
		/// <summary>
		/// Source slots already claimed during one build; reset at the start of each
		/// ConstructDropDownCandidates.
		/// </summary>
		List<Vector2> occupiedSymbolIndexes;

		int[][] hittedIndicator;

		public override bool IsDropDownPresentationAvailable()
		{
			if (HasHittedIndex ()) {
				hittedIndicator = reelController.ResultData [0].hitStatus;
				return true;
			}
			return false;
		}

		public override List<DropDownCandidate> ConstructDropDownCandidates ()
		{
			occupiedSymbolIndexes = new List<Vector2> ();
			List<DropDownCandidate> candidates = new List<DropDownCandidate> ();
			for (int i = 0; i < reelObjects.Length; i++) 
			{
				// Every reel is walked using reel 0's MaxSymbolDisplay count.
				for (int j = 0; j < reelObjects [0].MaxSymbolDisplay; j++) 
				{
					if (IsSolidSymbol (i, j)) {
						continue;
					}
					DropDownCandidate candidate =  ApplySuitableDropSymbol (i, j);
					if(candidate != null)
					{
						candidates.Add(candidate);
					}
				}
			}
			return candidates;
		}

		bool IsSolidSymbol(int reelIndex,int symbolPosIndex)
		{
			// Example: for hitStatus {0,1,0} on a reel, position 0 is solid and positions 1 and 2
			// are not.
			for(int i = symbolPosIndex;i >= 0;i--)
			{
				if (hittedIndicator [reelIndex] [i] != 0) {
					return false;
				}
			}
			return true;
		}

		bool IsSymbolIndexOccupied(int reelIndex,int symbolPosIndex)
		{
			for (int i = 0; i < occupiedSymbolIndexes.Count; i++) 
			{
				if (occupiedSymbolIndexes [i].x == reelIndex) {
					if (occupiedSymbolIndexes [i].y == symbolPosIndex) {
						return true;
					}
				}
			}
			return false;
		}
		
		bool IsSymbolIndexHitted(int reelIndex,int symbolPosIndex)
		{
			return hittedIndicator [reelIndex] [symbolPosIndex] == 0 ? false : true;
		}
			
		DropDownCandidate ApplySuitableDropSymbol(int reelIndex,int symbolPosIndex)
		{
			Vector2 occupiedSymbolIndex = Vector2.negativeInfinity;
			ReelObjectSymbol symbol = null;
			// Trace for {0,1,0}: slot 1 skips the hit at 1, claims 2, and drops that symbol from
			// slot 2 to slot 1. Slot 2 then finds 2 already claimed and gets no symbol.
			for (int i = symbolPosIndex; i < hittedIndicator[reelIndex].Length; i++) 
			{
				if (hittedIndicator[reelIndex][i] == 0 && IsSymbolIndexOccupied(reelIndex,i) == false) {
					occupiedSymbolIndex = new Vector2 (reelIndex, i);
					occupiedSymbolIndexes.Add (occupiedSymbolIndex);
					symbol = reelController.GetSymbolObject ((int)occupiedSymbolIndex.x, (int)occupiedSymbolIndex.y);
					reelObjects[reelIndex].ReplaceForegroundSymbol (symbol, symbolPosIndex, i,false, new Vector2 (reelIndex, symbolPosIndex)); 
					break;
				}
			}
			if (symbol != null) {
				return new DropDownCandidate (symbol, reelObjects [reelIndex].GetSlotIndexPos ((int)occupiedSymbolIndex.y), reelObjects [reelIndex].GetSlotIndexPos (symbolPosIndex));
			} 
			else 
			{
				// A slot left without a replacement is destroyed only if its own symbol was not
				// claimed as a source for a lower slot; in the trace above, slot 2 is left alone.
				if (IsSymbolIndexOccupied (reelIndex, symbolPosIndex) == false) {
					reelObjects [reelIndex].DestroyForegroundSymbol (symbolPosIndex);
				}
			}
			return null;
		}
	}
}
