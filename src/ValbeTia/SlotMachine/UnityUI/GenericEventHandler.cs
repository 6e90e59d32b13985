/*
 * Keeps a list of callbacks for each event key of any type, and calls them in registration order
 * when that key is fired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI {

	public class GenericEventHandler {

		Dictionary<System.Object, List<Action<object[]>>> eventCallbackDictionary = new Dictionary<System.Object,List<Action<object[]>>>();

		public void RegisterEvent(System.Object eventIdentifier, Action<object[]> callback )
		{

			if (eventCallbackDictionary.ContainsKey (eventIdentifier)) {
				// Delegate equality makes registering the same method on the same target again a
				// no-op.
				if (!eventCallbackDictionary [eventIdentifier].Contains (callback))
					eventCallbackDictionary [eventIdentifier].Add (callback);
			} else {
				eventCallbackDictionary.Add (eventIdentifier, new List<Action<object[]>>(){ callback });
			}
		}

		public void FireEvent(System.Object eventIdentifier, params System.Object[] parameters)
		{

			if (eventCallbackDictionary.ContainsKey (eventIdentifier)) {
				List<Action<object[]>> listOfCallback = eventCallbackDictionary [eventIdentifier];

				for (int i = 0; i < listOfCallback.Count; i++) {
					
					if (listOfCallback [i] != null)
						listOfCallback [i] (parameters);
					else {
						// Null entries are removed while firing; stepping i back keeps the next
						// callback from being skipped.
						listOfCallback.RemoveAt (i);
						i--;
					}
				}
			}
		}
	}

}
