/*
 * Queues pop-out panels and shows them one at a time. TriggerPopOut appends a request, and starts
 * it only if the queue was empty. Each start waits the entry's preTriggerDelay in a coroutine run
 * on the MonoBehaviour passed to Setup, then activates and prepares the panel. The panel's finish
 * callback, installed by RegisterCallback, fires an event on the shared handler whose listener
 * calls PopOutCompleted. That method hides the panel, removes the queue head, and starts the next
 * request or reports that all are done. Setup must run first because it creates the handler and
 * the queue, and the queue only advances through events registered by RegisterCallback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    [System.Serializable()]
	public class PopOutController : SlotMachineController.FlowExecutor
	{
		public enum PopOutType
		{
			FreeSpinStarter,
			FreeSpinFinal,
			PreFreeSpinStarter,
			MiniGame_PreFreeSpin,
			PreFreeSpinFinal,
			FiveOfAKind,
			BigWin,
			MiniGame_Jackpot,
            JackpotStarter,
            JackpotFinal,
			FreeSpin_Retrigger,
            BonusGame,
            BonusGameStarter,
			None = 9999
		}

		[System.Serializable()]
		public class PopOutProperties
		{
			public PopOutType popOutType;
			/// <summary>
			/// Seconds ExecuteTriggerPanel waits before the panel is activated.
			/// </summary>
			public float preTriggerDelay;
			public PopOutBase popOutBase;
		}

		/// <summary>
		/// One queued trigger request; its parameters reach PreActiveSetup when its turn comes.
		/// </summary>
		public class PendingPopoutProperties
		{
			public PopOutType popOutType;
			public object[] parameters;
			public PendingPopoutProperties(PopOutType popOutType,object[] parameters)
			{
				this.popOutType = popOutType;
				this.parameters = parameters;
			}
		}

		[SerializeField]
		private PopOutProperties[] popOutPropertieses;

		MonoBehaviour monoAuthority;
		Action<PopOutType, bool> onPopOutCompletedCallback;
		Action allPopOutsCompletedCallback;
		GenericEventHandler popOutFinishedHandler;
		/// <summary>
		/// Index 0 is the request being shown or waiting out its delay; it is removed only in
		/// PopOutCompleted.
		/// </summary>
		List<PendingPopoutProperties> pendingPopoutProperties;
		/// <summary>
		/// Set after activation and cleared on a non-blank completion, so it stays null while a
		/// request waits for preTriggerDelay.
		/// </summary>
		PopOutProperties currentTriggeredPopOut;
		public PopOutProperties CurrentTriggeredPopOut
		{
			get
			{
				return currentTriggeredPopOut;
			}
		}

		public void Setup(MonoBehaviour monoAuthority,Action<PopOutType, bool> onPopOutCompletedCallback,Action allPopOutsCompletedCallback)
		{
			this.monoAuthority = monoAuthority;
			this.onPopOutCompletedCallback = onPopOutCompletedCallback;
			this.allPopOutsCompletedCallback = allPopOutsCompletedCallback;
			currentTriggeredPopOut = null;
			// The handler and queue are rebuilt here, so calling Setup again drops earlier
			// registrations and pending requests.
			popOutFinishedHandler = new GenericEventHandler();
			pendingPopoutProperties = new List<PendingPopoutProperties>();
			for (int i = 0; i < popOutPropertieses.Length; i++) {
				if (popOutPropertieses [i].popOutBase == null) {
					Debug.LogError (string.Format("PopOutController -> Setup: reference of popout {0} is missing, please check it",popOutPropertieses[i].popOutType));
				} else {
					// Panels start hidden; ExecuteShowPanel activates them when their request
					// reaches the head of the queue.
					popOutPropertieses [i].popOutBase.gameObject.SetActive (false);
				}
			}
		}

		public void RegisterCallback(PopOutType popOutType,Action<object[]> customMessageCallback,Action completedCallback)
		{
			PopOutProperties targetedProperties = GetProperties (popOutType);
			// The listener is registered even for a type with no configured entry; it then passes
			// blankComplete true, so PopOutCompleted skips hiding a panel. eventParam[0] is the
			// type, matching the FireEvent calls that pass the type as both key and argument.
			popOutFinishedHandler.RegisterEvent (popOutType, (eventParam) => {
				PopOutCompleted((PopOutType)eventParam[0],targetedProperties == null);
				if(completedCallback != null)
				{
					completedCallback();
				}
			});

			if (targetedProperties != null)
			{
				if (targetedProperties.popOutBase == null) {
					return;
				}
				// When the panel reports it has finished, the type's event fires and reaches the
				// listener above.
				targetedProperties.popOutBase.Setup (customMessageCallback, () =>
				{
					popOutFinishedHandler.FireEvent (popOutType, popOutType);
                }, null);
			}
		}

		public void TriggerPopOut(PopOutType popOutType,params object[] parameters)
		{
			pendingPopoutProperties.Add (new PendingPopoutProperties (popOutType, parameters));
			// Example: triggering BigWin then FiveOfAKind makes the count 1, so BigWin starts,
			// then 2, so FiveOfAKind waits until PopOutCompleted starts it.
			if (pendingPopoutProperties.Count == 1) {
				RequestExecuteTriggerPanel(pendingPopoutProperties[0]);
			}
		}

		public void SetAllPopOutRandomer(System.Random randomer)
		{
			for (int i = 0; i < popOutPropertieses.Length; i++) {
				popOutPropertieses [i].popOutBase.SetRandomer (randomer);
			}
		}

		public void NotifyPopOut(PopOutType popOutType,params object[] parameters)
		{
			// Forwards the parameters to that type's panel, with no check that it is the one
			// currently shown.
			GetProperties (popOutType).popOutBase.NotifyPopOut (parameters);
		}

		public void NotifyStop(PopOutType popOutType)
		{
			GetProperties (popOutType).popOutBase.NotifyStop ();
		}

		void RequestExecuteTriggerPanel(PendingPopoutProperties triggerProperties)
		{
			PopOutProperties targetProperties = GetProperties(triggerProperties.popOutType);

			if (targetProperties != null)
			{
				monoAuthority.StartCoroutine(ExecuteTriggerPanel(targetProperties,triggerProperties.parameters));
			}
			else
			{
				// A type with no configured entry completes at once, with no delay or panel, so
				// the queue still moves on.
				popOutFinishedHandler.FireEvent (triggerProperties.popOutType, triggerProperties.popOutType);
            }

		}

		IEnumerator ExecuteTriggerPanel(PopOutProperties properties,object[] parameters)
		{
			yield return new WaitForSeconds(properties.preTriggerDelay);
			ExecuteShowPanel(properties,parameters);
		}

		void ExecuteShowPanel(PopOutProperties popOutProperties,object[] parameters)
		{
            Debug.Log("PopOutController -> ExecuteShowPanel, Type: " + popOutProperties.popOutType);
			popOutProperties.popOutBase.gameObject.SetActive(true);
			popOutProperties.popOutBase.PreActiveSetup(parameters);
			popOutProperties.popOutBase.Active();
			currentTriggeredPopOut = popOutProperties;
		}

		void PopOutCompleted(PopOutType popOutType,bool blankComplete)
		{
			// The outer callback runs before the panel is hidden and before the queue advances.
			onPopOutCompletedCallback (popOutType, blankComplete);
			if(blankComplete == false)
			{
				GetProperties(popOutType).popOutBase.gameObject.SetActive(false);
				currentTriggeredPopOut = null;
                Debug.Log("PopOutController -> PopOutCompleted, Type: " + popOutType);
			}
			// The completing pop-out is taken to be the queue head, which is the only request
			// started at a time.
			pendingPopoutProperties.RemoveAt (0);
			if (pendingPopoutProperties.Count != 0) {
				RequestExecuteTriggerPanel (pendingPopoutProperties [0]);
			} else {
				if (allPopOutsCompletedCallback != null) {
					allPopOutsCompletedCallback ();
				}
			}
		}

		/// <summary>
		/// Linear scan that returns the first matching entry, so with duplicate types the earlier
		/// one wins; null when none matches.
		/// </summary>
		PopOutProperties GetProperties(PopOutType popOutType)
		{
			for (int i = 0; i < popOutPropertieses.Length; i++) {
				if (popOutPropertieses[i].popOutType == popOutType) {
					return popOutPropertieses [i];
				}
			}
			return null;
		}
	}
}
