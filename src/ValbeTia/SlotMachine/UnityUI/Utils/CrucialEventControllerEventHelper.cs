/*
 * Lets UnityEvents move groups of crucial event types into and out of a temporary disabled state
 * on a CrucialEventConditionChecker, choosing each group by its index in an Inspector-configured
 * list.
 */
using UnityEngine;
using static ValbeTia.SlotMachine.UnityUI.CrucialEventConditionChecker;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class CrucialEventControllerEventHelper : MonoBehaviour
    {
        [SerializeField]
        CrucialEventConditionChecker controller;
        [SerializeField]
        ParameterSet[] parameterSets;

        /// <summary>
        /// If no checker is assigned, the first active one found in the scene is used. The lookup
        /// runs only here, so a checker created later is not picked up.
        /// </summary>
        private void Awake()
        {
            if(controller == null)
            {
                controller = FindObjectOfType<CrucialEventConditionChecker>();
            }
        }

        /// <summary>
        /// parameterSetIndex must be within parameterSets, or the array access throws.
        /// </summary>
        public void SetCrucialEventTempDisable(int parameterSetIndex)
        {
            controller.AddTempDisableCrucialEvent(parameterSets[parameterSetIndex].eventTypes);
        }

        public void RemoveCrucialEventTempDisable(int parameterSetIndex)
        {
            controller.RemoveTempDisableCrucialEvent(parameterSets[parameterSetIndex].eventTypes);
        }

        [System.Serializable]
        public class ParameterSet
        {
            public CrucialEventType[] eventTypes;
        }
    }
}
