// Project class part (was missing): the part of SelectableItem that the pick games use: state events, revealed results and interactivity.
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public partial class SelectableItem : MonoBehaviour
    {
        [SerializeField] private GenericUnityEventTriggerHandler stateTriggerHandler;

        public void FireState(string key)
        {
            if (stateTriggerHandler != null)
            {
                stateTriggerHandler.TriggerEvent(key);
            }
        }

        /// <summary>
        /// Each text of a revealed result becomes a state event (with the prefix, e.g. "Selected:Grand").
        /// </summary>
        public void HandleResultParameters(object[] resultParameters, string prefix)
        {
            if (resultParameters == null)
            {
                return;
            }
            for (int i = 0; i < resultParameters.Length; i++)
            {
                string text = resultParameters[i] as string;
                if (text != null)
                {
                    FireState(prefix + text);
                }
            }
        }

        public void SetInteractable(bool interactable)
        {
            if (selectableEventReactor != null)
            {
                selectableEventReactor.interactable = interactable;
            }
        }
    }
}
