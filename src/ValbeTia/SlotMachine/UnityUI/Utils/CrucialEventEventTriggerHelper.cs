/*
 * Maps crucial event types to UnityEvents. Given a type, either directly or as the first element
 * of a parameter array, it invokes every configured event for that type.
 */
using UnityEngine;
using UnityEngine.Events;
using static ValbeTia.SlotMachine.UnityUI.CrucialEventConditionChecker;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class CrucialEventEventTriggerHelper : MonoBehaviour
    {
        [SerializeField]
        Properties[] propertieses;

        /// <summary>
        /// parameters[0] must hold a boxed CrucialEventType; the remaining elements are ignored.
        /// </summary>
        public void Execute(object[] parameters)
        {
            CrucialEventType eventType = (CrucialEventType)parameters[0];
            Execute(eventType);
        }

        public void Execute(CrucialEventType targetType)
        {
            // Every entry with the type fires, in array order. A type with no entry does nothing.
            for(int a = 0;a < propertieses.Length;a++)
            {
                if(propertieses[a].eventType == targetType)
                {
                    propertieses[a].triggerEvent.Invoke();
                }
            }
        }

        [System.Serializable]
        public class Properties
        {
            public CrucialEventType eventType;
            public UnityEvent triggerEvent;
        }
    }
}
