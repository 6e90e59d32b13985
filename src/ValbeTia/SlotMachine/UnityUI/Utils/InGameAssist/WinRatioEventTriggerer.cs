/*
 * Keeps the SlotDataController from the last spin result and, when asked, fires an event if that
 * spin's win ratio reaches a threshold.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils.InGameAssist
{
    public class WinRatioEventTriggerer : MonoBehaviour
    {
        [SerializeField]
        float triggerRatio;
        [SerializeField]
        UnityEvent listener;

        SlotDataController data;

        public void RespondToSpinResult(object[] parameters)
        {
            // parameters[0] must be a SlotDataController.
            data = (SlotDataController)parameters[0];
        }

        /// <summary>
        /// Does nothing until RespondToSpinResult has run. The parameters are unused, and a ratio
        /// equal to triggerRatio counts as a hit.
        /// </summary>
        public void AttemptExecute(object[] parameters)
        {
            if(data == null)
            {
                return;
            }

            if(data.WinRatio >= triggerRatio)
            {
                listener.Invoke();
            }
        }
    }
}
