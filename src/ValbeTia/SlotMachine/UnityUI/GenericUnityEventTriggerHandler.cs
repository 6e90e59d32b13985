/*
 * Runs UnityEvents set up in the inspector, found by string key or by array index, either at once
 * or after a delay set per entry. Both public TriggerEvent overloads and TriggerEventWithKey look
 * up an entry through GetEventProperties and pass it to the private TriggerEvent, which does
 * nothing when the lookup returned null. A nonzero delay starts a coroutine on this component, so
 * a delayed invoke depends on the object staying active until it fires.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class GenericUnityEventTriggerHandler : MonoBehaviour
    {
        [SerializeField] private EventProperties[] eventPropertieses;

        public void TriggerEvent(string key)
        {
            TriggerEvent(GetEventProperties(key));
        }

        public void TriggerEvent(int index)
        {
            TriggerEvent(GetEventProperties(index));
        }

        public void TriggerEventWithKey(string key)
        {
            TriggerEvent(GetEventProperties(key));
        }

        private void TriggerEvent(EventProperties targetEvent)
        {
            if (targetEvent != null)
            {
                // Any nonzero delay, negative ones included, goes through the coroutine, so the
                // listener runs in a later frame instead of within this call; only exactly 0
                // invokes synchronously.
                if (targetEvent.triggerDelay != 0f)
                {
                    StartCoroutine(DelayExecution(targetEvent));
                }
                else
                {
                    targetEvent.listener.Invoke();
                }
            }
        }

        private IEnumerator DelayExecution(EventProperties eventProp)
        {
            yield return new WaitForSeconds(eventProp.triggerDelay);

            eventProp.listener.Invoke();
        }

        /// <summary>
        /// Linear scan that returns the first entry whose key matches exactly, so a later entry
        /// with the same key can't be reached by key; a missing key gives null, which TriggerEvent
        /// ignores.
        /// </summary>
        public EventProperties GetEventProperties(string key)
        {
            for (int i = 0; i < eventPropertieses.Length; i++)
            {
                if (eventPropertieses[i].key == key)
                {
                    return eventPropertieses[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Only the upper bound is checked: with three entries, index 3 or higher returns null.
        /// </summary>
        public EventProperties GetEventProperties(int index)
        {
            if(index >= eventPropertieses.Length) 
                return null;
            
            return eventPropertieses[index];
        }

        /// <summary>
        /// Uses the same first-match comparison as GetEventProperties(string), so this is true
        /// exactly when that lookup would return an entry.
        /// </summary>
        public bool HasKey(string key)
        {
            for (int i = 0; i < eventPropertieses.Length; i++)
            {
                if (eventPropertieses[i].key == key)
                {
                    return true;
                }
            }

            return false;
        }

        [System.Serializable]
        public class EventProperties
        {
            public string key;
            public float triggerDelay = 0f;
            public UnityEvent listener;
        }




    }

}
