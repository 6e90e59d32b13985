/*
 * Stores a float, Vector3 array or int value and fires it later through one of three serialized
 * events. A HoldEvent overload records the value and marks it as held. FireHoldedEvent invokes the
 * event that valueType selects, passing that value, and clears the hold when resetAfterFire is
 * set. CancelHold clears the hold without firing.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UnityEventHoldHelper : MonoBehaviour
    {
        public enum ValueType
        {
            Float,
            Vector3Array,
            Int
        }
        [SerializeField]
        private ValueType valueType;
        [Header("Event Refs")]
        [SerializeField]
        private FloatEvent floatEventRef;
        [SerializeField]
        private Vector3ArrayEvent vector3ArrayEventRef;
        [SerializeField]
        private IntEvent intEventRef;

        /// <summary>
        /// The value is boxed so one field can carry any of the three kinds. valueType, not the
        /// HoldEvent overload used, decides how FireHoldedEvent unboxes it, so the two must match
        /// or the cast throws.
        /// </summary>
        private object eventValue;
        [SerializeField]
        bool resetAfterFire = true;

        private bool eventHolded = false;

        public void FireHoldedEvent()
        {
            if (eventHolded)
            {
                switch (valueType)
                {
                    case ValueType.Float:
                        // A missing event reference skips the invoke, but the reset below still
                        // runs.
                        if (floatEventRef != null) floatEventRef.Invoke((float)eventValue);
                        break;
                    case ValueType.Vector3Array:
                        if (vector3ArrayEventRef != null) vector3ArrayEventRef.Invoke((Vector3[])eventValue);
                        break;
                    case ValueType.Int:
                        if (intEventRef != null) intEventRef.Invoke((int)eventValue);
                        break;
                }
            }

            // This runs whether or not anything was held; with resetAfterFire off, the value stays
            // held and each later call fires it again.
            if (resetAfterFire) ResetHoldTracker();
        }

        public void HoldEvent(float value)
        {
            eventHolded = true;
            this.eventValue = value;
        }
        public void HoldEvent(Vector3[] value)
        {
            eventHolded = true;
            this.eventValue = value;
        }
        public void HoldEvent(int value)
        {
            eventHolded = true;
            this.eventValue = value;
        }

        public void CancelHold()
        {
            ResetHoldTracker();
        }

        private void ResetHoldTracker()
        {
            eventHolded = false;
            eventValue = null;
        }
    }
}
