/*
 * Extends the generic Unity event trigger handler with an inspector-assigned EventSpecifier field.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class SpecifiedUnityEventTriggerHandler : GenericUnityEventTriggerHandler
    {
        [SerializeField] private EventSpecifier eventSpecifier;
    }

}
