/*
 * Reports this object's Awake, OnEnable and OnDisable calls to the assigned stateReporter as the
 * string keys "Awake", "OnEnable" and "OnDisable".
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MonoBehaviorStateReporterHelper : MonoBehaviour
    {
        [SerializeField]
        private ValbeTia.SlotMachine.UnityUI.GenericUnityEventTriggerHandler stateReporter;

        void Awake()
        {
            stateReporter.TriggerEvent("Awake");
        }

        void OnEnable()
        {
            stateReporter.TriggerEvent("OnEnable");
        }

        void OnDisable()
        {
            stateReporter.TriggerEvent("OnDisable");
        }
    }
}
