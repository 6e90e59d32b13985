/*
 * Animates symbols dropping into slots on the reels as a result-presentation step. Subclasses
 * decide whether a drop applies and build the DropDownCandidate list with start and end local
 * positions. ExecuteDropDown waits an optional delay, builds the list, and then moves every
 * candidate in one ApplyDropDownOnReel coroutine, or staggers reel by reel using
 * betweenReelDropdownInterval. After all reels finish and an optional postPresentDelay, it
 * notifies completion, so the base class's PresentationCompleted poll returns true.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public abstract class DropDownPresentCandidate : CustomResultPresentCandidate 
	{
		/// <summary>
		/// Positions are local; the symbol is interpolated from startPos to endPos.
		/// </summary>
		public class DropDownCandidate
		{
			public ReelObjectSymbol symbolObject;
			public Vector3 startPos;
			public Vector3 endPos;
			public DropDownCandidate(ReelObjectSymbol symbolObject,Vector3 startPos,Vector3 endPos)
			{
				this.symbolObject = symbolObject;
				this.startPos = startPos;
				this.endPos = endPos;
			}
		}

		[System.Serializable()]
		public class TriggerEvent
		{
			public UnityEvent onPreDropDown = new UnityEvent();
			public UnityEvent onStartDropDown;
			public UnityEvent onIndividualReelDropDown = new UnityEvent();
			public UnityEvent onFinishDropDown;
			public BoolEvent reportDropDownAvailabilityEvent;
		}

		/// <summary>
		/// Evaluated on normalised time; the result feeds an unclamped lerp, so values above 1
		/// overshoot endPos before the final snap.
		/// </summary>
		[SerializeField]
		AnimationCurve symbolDropCurve;

		[SerializeField]
		float symbolDropDuration;

		[SerializeField]
		float betweenReelDropdownInterval;

		[SerializeField]
		protected ReelController reelController;

		/// <summary>
		/// Event key fired on each dropping symbol before it starts moving.
		/// </summary>
		[SerializeField]
		string onSymbolDropDownStartEventKey = "DropDown_Start";

		[SerializeField]
		float prePresentDelay;

		[SerializeField]
		float postPresentDelay;

		[SerializeField]
		TriggerEvent dropdownEvent;

		protected ReelObject[] reelObjects;
		protected SlotDataController slotData;
		/// <summary>
		/// Decided once in ExecutePrePresentation and reported by IsPresentationAvailable.
		/// </summary>
		bool presentationValid;
		private void Awake()
		{
			// Cached for subclasses; the staggered loop reads the reel count from the controller
			// again.
			reelObjects = reelController.GetReelObjects ();
		}

		public void UpdatePrePresentDelay(float value)
		{
			prePresentDelay = value;
		}

		protected override void ExecutePrePresentation()
		{
			presentationValid = IsDropDownPresentationAvailable ();
			if(presentationValid && dropdownEvent != null)
			{
				dropdownEvent.onPreDropDown.Invoke ();
			}
		}

		protected override bool IsPresentationAvailable ()
		{
			return presentationValid;
		}

		protected override void ExecutePresentation()
		{
			if (presentationValid) {
				StartCoroutine (ExecuteDropDown());
			}
		}

		protected bool HasHittedIndex()
		{
			if (reelController.ResultData == null || reelController.ResultData.Length <= 0) {
				return false;
			}

			// Only the first result entry is examined, and any non-zero cell counts as a hit.
			int[][] hitStatus = reelController.ResultData [0].hitStatus;
			for (int i = 0; i < hitStatus.Length; i++) 
			{
				for (int j = 0; j < hitStatus [i].Length; j++) 
				{
					if (hitStatus [i] [j] != 0) 
					{
						return true;
					}
				}
			}
			return false;
		}

		IEnumerator ExecuteDropDown()
		{
			if(prePresentDelay != 0)
			{
				yield return new WaitForSeconds(prePresentDelay);
			}
			List<DropDownCandidate> dropDownCandidates = ConstructDropDownCandidates ();
			if(dropdownEvent != null)
			{
				// Reports whether any candidate exists; with none, completion is notified at once
				// and the start and finish events never fire.
				dropdownEvent.reportDropDownAvailabilityEvent.Invoke (dropDownCandidates.Count > 0);
				if(dropDownCandidates.Count == 0)
				{
					NotifyPresentationCompleted();
					yield break;
				}
				dropdownEvent.onStartDropDown.Invoke ();
			}

			if (betweenReelDropdownInterval != 0) 
			{
				int executedReelCount = 0;
				int reelDropCompletedCount = 0;
				// Example: five reels, candidates on reels 1 and 3, and an interval of 0.2. Reels
				// 0, 2 and 4 count as done at once, reel 1 starts, 0.2 s pass, reel 3 starts,
				// another 0.2 s pass, then WaitUntil holds until the count reaches 5.
				while (executedReelCount < reelController.GetReelObjects ().Length) {
					bool dropFinished = false;
					bool hasCandidate = false;
					List<DropDownCandidate> onReelCandidates = new List<DropDownCandidate>();
					for(int i = 0; i < dropDownCandidates.Count; i++)
					{
						if(dropDownCandidates[i].symbolObject.ResultIndex.x == executedReelCount)
						{
							onReelCandidates.Add(dropDownCandidates[i]);
							hasCandidate = true;
						}
					}
					if(hasCandidate == true)
					{
						if (dropdownEvent != null) {
							dropdownEvent.onIndividualReelDropDown.Invoke ();
						}
						StartCoroutine(ApplyDropDownOnReel(onReelCandidates,()=>{reelDropCompletedCount++;}));
						yield return new WaitForSeconds (betweenReelDropdownInterval);
					}
					else
					{
						// Reels without candidates count as complete at once, so the final
						// WaitUntil can reach the reel count.
						reelDropCompletedCount++;
					}
					executedReelCount++;
				}
				yield return new WaitUntil (() => {
					return reelDropCompletedCount >= reelController.GetReelObjects ().Length;
				});
			} 
			else
			{
				// Without an interval, all candidates move together in one coroutine.
				bool dropFinished = false;
				StartCoroutine(ApplyDropDownOnReel(dropDownCandidates,()=>{dropFinished = true;}));
				yield return new WaitUntil (() => {
					return dropFinished;
				});
			}
			if(postPresentDelay != 0)
			{
				yield return new WaitForSeconds(postPresentDelay);
			}
			// Completion is flagged before onFinishDropDown, so listeners already see the step as
			// finished.
			NotifyPresentationCompleted ();
			if (dropdownEvent != null) {
				dropdownEvent.onFinishDropDown.Invoke ();
			}
		}

		public abstract List<DropDownCandidate> ConstructDropDownCandidates();
		public abstract bool IsDropDownPresentationAvailable();

		IEnumerator ApplyDropDownOnReel(List<DropDownCandidate> targetCandidates,System.Action callback)
		{
			for (int i = 0; i < targetCandidates.Count; i++) {
				targetCandidates [i].symbolObject.FireEvent (onSymbolDropDownStartEventKey);
			}

			float droppingDownCounter = 0;
			// The counter can pass symbolDropDuration on the last frame, so the curve may be
			// evaluated slightly past 1; with a duration of zero or less the loop is skipped and
			// symbols snap at once.
			while (droppingDownCounter < symbolDropDuration) {
				droppingDownCounter += Time.deltaTime;
				float dropProgress = symbolDropCurve.Evaluate (droppingDownCounter / symbolDropDuration);
				for (int i = 0; i < targetCandidates.Count; i++) {
					DropDownCandidate candidate = targetCandidates [i];
					candidate.symbolObject.transform.localPosition = Vector3.LerpUnclamped (candidate.startPos, candidate.endPos, dropProgress);
				}
				yield return null;
			}

			for (int i = 0; i < targetCandidates.Count; i++) {
				DropDownCandidate candidate = targetCandidates [i];

				// Snapping removes any offset left by frame timing or a curve that does not end at
				// 1.
				candidate.symbolObject.transform.localPosition = candidate.endPos;
			}
			callback ();
		}
	}
}
