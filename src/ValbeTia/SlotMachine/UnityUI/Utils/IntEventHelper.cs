/*
 * Adds a fixed offset to an incoming integer and sends the sum through an int event, so an offset
 * of 1 turns 0 into 1.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils {
    public class IntEventHelper : MonoBehaviour {

        [Serializable]
        public class OffsetEvent {

            [SerializeField]
            private int offsetValue;
            [SerializeField]
            private IntEvent offsetEvent;

            public void Execute(int value) {
                offsetEvent.Invoke(value + offsetValue);
            }

        }

        [SerializeField]
        private OffsetEvent offsetEvent;

        #region Public methods

        public void Execute(int value) {
            // The nested OffsetEvent does the addition, and this wrapper only passes the value on
            // when it is set.
            if (offsetEvent != null) {
                offsetEvent.Execute(value);
            }
        }

        #endregion

    }

}
