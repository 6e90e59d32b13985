/*
 * Connects a reel symbol's state changes to UnityEvents set in the inspector. Awake finds the
 * symbol and registers OnStateChange with it. On each change, every entry whose state list
 * contains the new state fires its event.
 */
using System;
using ValbeTia.SlotMachine.UnityUI.Reel;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SymbolStateReportHelper : MonoBehaviour
    {
        [SerializeField]
        private ReelObjectSymbol symbolObject;

        [SerializeField]
        private CallbackProperties[] callbackPropertieses;

        /// <summary>
        /// Setting this only swaps the field. Callback registration happens once in Awake, so a
        /// symbol assigned later is not listened to.
        /// </summary>
        public ReelObjectSymbol SymbolObject {
            get
            {
                return symbolObject;
            }

            set
            {
                symbolObject = value;
            }
        }

        [Serializable]
        public class CallbackProperties
        {
            public ReelSymbolState[] targetStates;
            public UnityEvent triggerEvent;
        }

        /// <summary>
        /// The symbol is searched in order: the inspector field, then this GameObject, then its
        /// parents.
        /// </summary>
        private void Awake()
        {
            if (symbolObject == null)
            {
                symbolObject = GetComponent<ReelObjectSymbol>();
            }
            if (symbolObject == null)
            {
                symbolObject = GetComponentInParent<ReelObjectSymbol>();
            }
            if (symbolObject == null)
            {
                // Without a symbol nothing is registered, and no event from this helper will ever
                // fire.
                return;
            }
            symbolObject.RegisterCallback(OnStateChange);
        }

        private void OnStateChange(ReelObjectSymbol symbolObject, ReelSymbolState state)
        {
            // With no entries configured, state changes are ignored.
            if (callbackPropertieses == null)
            {
                return;
            }
            // Entries are visited in array order, and several entries can fire for the same
            // change.
            for (int i = 0; i < callbackPropertieses.Length; i++)
            {
                for (int k = 0; k < callbackPropertieses[i].targetStates.Length; k++)
                {
                    if (callbackPropertieses[i].targetStates[k] == state)
                    {
                        callbackPropertieses[i].triggerEvent.Invoke();
                        // Stops scanning this entry's states, so a state listed twice still fires
                        // the entry only once.
                        break;
                    }
                }
            }
        }
    }
}
