/*
 * Fires UnityEvents set up in the Inspector when their string key is triggered.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MinoDex.Fish10
{
    public class UnityEventTrigger : MonoBehaviour
    {
        [SerializeField]
        private EventProperties[] eventProperties;

        public void TriggerEvent(string key)
        {
            // Every entry whose key matches fires, in array order. The comparison is ordinal and
            // case-sensitive, and an unknown key fires nothing.
            for (int i = 0; i < this.eventProperties.Length; ++i)
            {
                if (this.eventProperties[i].key == key)
                {
                    this.eventProperties[i].eventToFire.Invoke();
                }
            }
        }

        /// <summary>
        /// Pairs a key with an event. Keys do not have to be unique.
        /// </summary>
        [Serializable]
        public class EventProperties
        {
            public string key;
            public UnityEvent eventToFire;
        }
    }
}
