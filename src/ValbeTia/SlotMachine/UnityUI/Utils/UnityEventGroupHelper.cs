/*
 * Invokes the UnityEvents registered under a string key, so one Inspector call can trigger a named
 * set of listeners.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UnityEventGroupHelper : MonoBehaviour
    {
        [SerializeField]
        Properties[] propertieses;

        public void Execute(string key)
        {
            // Every entry with the key fires, in array order. The match is exact and
            // case-sensitive.
            for(int a = 0;a < propertieses.Length;a++)
            {
                if(propertieses[a].key == key)
                {
                    propertieses[a].events.Invoke();
                }
            }
        }

        [System.Serializable]
        public class Properties
        {
            public string key;
            public UnityEvent events;
        }
    }
}
