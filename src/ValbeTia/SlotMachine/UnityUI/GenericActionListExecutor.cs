/*
 * Runs a list of steps one after another as coroutines, and can repeat the whole list until
 * stopped. Each step is either a coroutine or a plain action paired with a predicate that holds
 * the step open while it returns true. Callbacks report each step's index as it starts and
 * finishes. A completion callback runs once a non-looping pass ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI {

	public class GenericActionListExecutor : MonoBehaviour {

		Coroutine actionCoroutine;
		Coroutine executingActionCoroutine;

		Action completedCallback;
		public Action<int> progreeStartingCallback;
		public Action<int> progressReportingCallback;

		bool actioInterupted;
		int currentExecutingIndex;

		public int CurrentExecutingIndex {
			get {
				return currentExecutingIndex;
			}
		}

		public void ExecuteAction(List<ActionProperties> actionList, bool looping = false, Action completedCallback = null)
		{
			actioInterupted = false;
			this.completedCallback = completedCallback;

			// Only the driver coroutine of the previous run is stopped, so a step it had already
			// started keeps running. StopExecution stops both.
			if (actionCoroutine != null)
				StopCoroutine (actionCoroutine);

			actionCoroutine = StartCoroutine (PerformActionCoroutine (actionList, looping));
		}

		public void StopExecution()
		{

			if (executingActionCoroutine != null)
				StopCoroutine (executingActionCoroutine);

			if (actionCoroutine != null)
				StopCoroutine (actionCoroutine);

			actioInterupted = true;
		}

		IEnumerator PerformActionCoroutine(List<ActionProperties> actionList, bool looping)
		{

			do {

				bool stepRan = false;
				for (int i = 0; i < actionList.Count; i++) {
					
					currentExecutingIndex = i;

					// ShouldSkip is called here and again below, so a pre-execute predicate runs
					// twice per step. The starting and finished callbacks still fire for skipped
					// steps.
					if (!actionList [i].ShouldSkip()) {
						executingActionCoroutine = StartCoroutine (actionList [i].action ());
					}

					if (progreeStartingCallback != null)
						progreeStartingCallback.Invoke (i);

					if (!actionList [i].ShouldSkip()) {
						stepRan = true;
						yield return executingActionCoroutine;
					}

					if (progressReportingCallback != null)
						progressReportingCallback.Invoke (i);

					if (actioInterupted)
						break;

				}

				// When every step was skipped, waiting one frame keeps a looping run from cycling
				// endlessly inside a single frame.
				if (looping && !stepRan)
					yield return null;

			} while(looping);

			// This is not reached after StopExecution, because that call stops this coroutine.
			if (completedCallback != null)
				completedCallback.Invoke ();

		}

		public class ActionProperties
		{

			public Func<IEnumerator> action;

			Action nonCoroutineAction;
			Func<bool> nonCoroutinePredicate;
			Func<bool> preExecutePredicate;

			bool skip;

			public ActionProperties(Func<IEnumerator> action)
			{
				this.action = action;
			}

			public ActionProperties(Action action, Func<bool> predicate)
			{
				nonCoroutineAction = action;
				nonCoroutinePredicate = predicate;

				this.action = NonCoroutineCompentator;
			}

			public void SetPreExecutePredicate(Func<bool> preExecutePredicate)
			{
				this.preExecutePredicate = preExecutePredicate;
			}

			public void SetSkip(bool skip)
			{
				this.skip = skip;
			}

			/// <summary>
			/// This is not an iterator, so the action runs at once when StartCoroutine calls it.
			/// The returned WaitWhile then holds the step until the predicate turns false.
			/// </summary>
			public IEnumerator NonCoroutineCompentator()
			{
				nonCoroutineAction ();
				return new WaitWhile (nonCoroutinePredicate);
			}

			public bool ShouldSkip()
			{

				// Once a pre-execute predicate is set, it overrides the skip flag.
				if (preExecutePredicate == null)
					return skip;

				return preExecutePredicate ();
			}
		}
	}

}
