/*
 * Fires an event on every symbol marked as hit in the first result entry, then holds for
 * presentDuration before reporting completion. Availability is fixed in ExecutePrePresentation by
 * whether any hitStatus cell is non-zero.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public class HittedSymbolEventPresentCandidate : CustomResultPresentCandidate 
	{
		[SerializeField]
		string eventKey;

		[SerializeField]
		float prePresentDelay;

		[SerializeField]
		float presentDuration;

		[SerializeField]
		ReelController reelController;

		[Header("Hitted Event")]
		[SerializeField]
		UnityEvent onStartHitPresentation;
		ReelObject[] reelObjects;
		bool presentationValid;
			
		protected override void ExecutePrePresentation()
		{
			presentationValid = HasHittedIndex ();
		}
			
		protected override void ExecutePresentation()
		{
			StartCoroutine (InvokeSymbolsWithHittedIndex());
		}

		protected override bool IsPresentationAvailable()
		{
			return presentationValid;
		}

		public void UpdatePrePresentDelay(float value)
		{
			prePresentDelay = value;
		}

		private void Awake()
		{
			reelObjects = reelController.GetReelObjects ();
		}

		bool HasHittedIndex()
		{
			int[][] hitStatus = reelController.ResultData [0].hitStatus;
			for (int i = 0; i < hitStatus.Length; i++) 
			{
				for (int j = 0; j < hitStatus[i].Length; j++) 
				{
					if (hitStatus[i] [j] != 0) 
					{
						return true;
					}
				}
			}
			return false;
		}

		IEnumerator InvokeSymbolsWithHittedIndex()
		{
			if(prePresentDelay != 0)
			{
				yield return new WaitForSeconds(prePresentDelay);
			}
			if(onStartHitPresentation != null)
			{
				onStartHitPresentation.Invoke ();
			}
			int[][] hitStatus = reelController.ResultData [0].hitStatus;
			// Hits are collected as (outer, inner) index pairs and looked up in the same order;
			// for example, hitStatus {{0,1},{2,0}} yields (0,1) and (1,0).
			List<Vector2> hittedIndex = new List<Vector2> ();
			for (int i = 0; i < hitStatus.Length; i++) {
				for (int j = 0; j < hitStatus[i].Length; j++) 
				{
					if (hitStatus [i] [j] != 0) {
						hittedIndex.Add (new Vector2 (i, j));
					}
				}
			}
			for (int i = 0; i < hittedIndex.Count; i++) {
				ReelObjectSymbol symbol = reelController.GetSymbolObject ((int)hittedIndex [i].x, (int)hittedIndex [i].y);
				symbol.FireEvent (eventKey);
			}
			// Completion follows a fixed wait after the events fire, whatever the symbols' own
			// animations take.
			yield return new WaitForSeconds (presentDuration);
			NotifyPresentationCompleted ();
		}
	}
}
