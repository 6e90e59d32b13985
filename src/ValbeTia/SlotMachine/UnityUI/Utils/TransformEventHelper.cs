/*
 * Reports targetTransform, or its local or world position, to listeners through inspector-set
 * UnityEvents.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class TransformEventHelper : MonoBehaviour
    {
        [SerializeField]
        Transform targetTransform;

        [Serializable]
        public class TransformEvent : UnityEvent<Transform>
        { }

        [SerializeField]
        TransformEvent eventTrigger;

        [SerializeField]
        Vector3Event localPositionEvent;

        public void Execute()
        {
            eventTrigger.Invoke(targetTransform);
        }

        public void ReportLocalPosition()
        {
            localPositionEvent.Invoke(targetTransform.localPosition);
        }

        /// <summary>
        /// The world-space position is sent through the same localPositionEvent that
        /// ReportLocalPosition uses.
        /// </summary>
        public void ReportWorldPosition()
        {
            localPositionEvent.Invoke(targetTransform.position);
        }
    }
}
