/*
 * Fires the UnityEvent configured for a PopOutController.PopOutType taken from the first element
 * of an object array.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class PopOutEventHelper : MonoBehaviour
    {
        [Serializable]
        public class Properties
        {
            public PopOutController.PopOutType popOutType;
            public UnityEvent triggerEvent;
        }
        [SerializeField] private Properties[] propertieses;

        public void Execute(object[] parameters)
        {
            PopOutController.PopOutType popOutType = (PopOutController.PopOutType)parameters[0];

            // Only the first entry with a matching type fires; types with no entry do nothing.
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].popOutType == popOutType)
                {
                    propertieses[i].triggerEvent.Invoke();
                    break;
                }
            }
        }
    }
}
