/*
 * Generic registry from key to UnityEvent: listeners are grouped under an event key and all run
 * when that key is dispatched. Each UnityEvent is created on the first registration for its key
 * and is never removed, even after it loses all its listeners.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace BriveMex.Utils
{
    public class EventDispatcher<T>
    {
        private Dictionary<T, UnityEvent> eventDict = new Dictionary<T, UnityEvent>();

        public EventDispatcher()
        {
        }

        public void RegisterEvent(T _eventType, UnityAction _listener)
        {
            UnityEvent unityEvent = null;
            // Reuses the key's existing event, or creates one on first use.
            if (eventDict.TryGetValue(_eventType, out unityEvent))
            {
                unityEvent.AddListener(_listener);
            }
            else
            {
                unityEvent = new UnityEvent();
                unityEvent.AddListener(_listener);
                eventDict.Add(_eventType, unityEvent);
            }
        }

        /// <summary>
        /// Unknown keys are ignored.
        /// </summary>
        public void RemoveEventListener(T _eventType, UnityAction _listener)
        {
            UnityEvent unityEvent = null;
            if (eventDict.TryGetValue(_eventType, out unityEvent))
            {
                unityEvent.RemoveListener(_listener);
            }
        }

        public void RemoveAllEventListerner(T _eventType)
        {
            UnityEvent unityEvent = null;
            if (eventDict.TryGetValue(_eventType, out unityEvent))
            {
                unityEvent.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Dispatching a key with no registrations does nothing.
        /// </summary>
        public void Dispatch(T _eventType)
        {
            UnityEvent unityEvent = null;
            if (eventDict.TryGetValue(_eventType, out unityEvent))
            {
                unityEvent.Invoke();
            }
        }
    }
}
