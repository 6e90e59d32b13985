/*
 * Stores a boolean with UpdateCondition, then Execute fires one of two events based on the last
 * stored value.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SingleBoolLogicGateHelper : MonoBehaviour
    {
        #region inspector
        [SerializeField] private UnityEvent eventWhileTrue;
        [SerializeField] private UnityEvent eventWhileFalse;
        #endregion

        private bool boolTracker;

        public void UpdateCondition(bool value)
        {
            boolTracker = value;
        }

        public void Execute()
        {
            // Defaults to false, so eventWhileFalse fires when Execute runs before any update.
            if (boolTracker)
            {
                eventWhileTrue.Invoke();
            }
            else
            {
                eventWhileFalse.Invoke();
            }
        }
    }
}
