/*
 * Receives events from an EventDispatcher and invokes the UnityEvent set in the Inspector for that
 * event id. A reactor joins the dispatcher in one of two ways: through the dispatcher's scene
 * scan, or by registering itself in Start or ManualRegisterReceiver. When self-registering with no
 * dispatcher assigned, it falls back to the first dispatcher in the scene.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI
{

	public class EventDispatcherReactor : MonoBehaviour
	{

		public EventDispatcher eventDispatcher;

		[SerializeField] bool registerOnAwake;
		[SerializeField] bool preventAutoRegister;

		[SerializeField] ListenerHandler listenerHandler;

		[SerializeField] bool bindToObjectActivation;

		public bool PreventAutoRegister {
			get {
				return preventAutoRegister;
			}
		}

		void Start()
		{

			if (registerOnAwake)
				ManualRegisterReceiver ();
		}

		public void ManualRegisterReceiver()
		{

			if (eventDispatcher == null)
				eventDispatcher = GameObject.FindObjectOfType<EventDispatcher> ();

			// If the dispatcher's Setup has not run yet, this logs an error and drops the
			// registration. Registering twice is harmless.
			eventDispatcher.RegisterReceiver (this);
		}

		public void ReactToEvent(SlotMachineEvent eventId, object[] parameters)
		{

			// With bindToObjectActivation set, events that arrive while the object is inactive in
			// the hierarchy are discarded, not queued.
			if (bindToObjectActivation && !gameObject.activeInHierarchy)
				return;

			EventListener selectedListener = listenerHandler.GetListener (eventId);

			if (selectedListener != null)
				selectedListener.Invoke (parameters);
		}

		[Serializable]
		public class EventListener : UnityEvent<object[]>
		{
		}

		[Serializable]
		public class ListenerHandler
		{

			[SerializeField] Properties[] listenerPropertieses;

			[Serializable]
			public class Properties
			{

				public SlotMachineEvent eventId;
				public EventListener eventListener;
			}

			/// <summary>
			/// A linear search that returns the first entry for the id, so a later duplicate entry
			/// is never invoked. It returns null when no entry matches.
			/// </summary>
			public EventListener GetListener(SlotMachineEvent eventId)
			{
				for (int i = 0; i < listenerPropertieses.Length; i++) {
					if (listenerPropertieses [i].eventId == eventId)
						return listenerPropertieses [i].eventListener;
				}

				return null;
			}
		}
	}

}
