/*
 * Broadcasts slot machine events to scene reactors, and accepts events only from the component
 * passed to Setup. Setup creates the receiver list and registers each reactor found in the scene
 * that does not opt out. Reactors may also register themselves later. UpdateEvent checks the
 * caller, then FireEvent calls each registered reactor in registration order.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
	using UnityEngine;
	using System.Collections.Generic;

	public class EventDispatcher : MonoBehaviour
	{
		MonoBehaviour eventUpdator;
		List<EventDispatcherReactor> eventReceviers;
		GenericEventHandler genericEventHandler;

		public void Setup(MonoBehaviour eventUpdator)
		{
			this.eventUpdator = eventUpdator;
			genericEventHandler = new GenericEventHandler ();
			eventReceviers = new List<EventDispatcherReactor> ();

			CaptureAllReceivers ();
		}

		public void RegisterReceiver(EventDispatcherReactor receiver)
		{

			// This list is null until Setup runs, so a reactor that registers earlier is dropped
			// with an error and must register again.
			if (eventReceviers == null) {
				Debug.LogError ("Trying to register while event dispatcher is not being setup! from : " + receiver.name + " " + gameObject.name);
				return;
			}

			// Duplicates are ignored.
			if (!eventReceviers.Contains (receiver))
				eventReceviers.Add (receiver);
		}

		public void UpdateEvent(MonoBehaviour authorityChecker, SlotMachineEvent eventId, params object[] parameters)
		{

			if (authorityChecker == eventUpdator)
				FireEvent (eventId, parameters);
		}

		void CaptureAllReceivers()
		{
			// FindObjectsOfType returns only active objects, so reactors on objects that are
			// inactive at Setup time are not captured here.
			EventDispatcherReactor[] receivers = GameObject.FindObjectsOfType<EventDispatcherReactor> ();
			for (int i = 0; i < receivers.Length; i++)
				if (!receivers [i].PreventAutoRegister)
					RegisterReceiver (receivers [i]);
		}

		void FireEvent(SlotMachineEvent eventId, object[] parameters)
		{

			for (int i = 0; i < eventReceviers.Count; i++) {
				// Destroyed reactors compare equal to null in Unity, so they are skipped but stay
				// in the list.
				if (eventReceviers [i] != null)
					eventReceviers [i].ReactToEvent (eventId, parameters);
			}
		}
	}
}
