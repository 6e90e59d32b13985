/*
 * Tells a BetInfoPanel to stop its toast message for one situation, either at once or after a
 * delay. Execute starts or restarts the delay coroutine, and CancelExecution drops a pending stop.
 */
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class StopToastMessagePresentHelper : MonoBehaviour
    {
        #region inspector

        [SerializeField]
        private BetInfoPanel infoPanelComponent;
        [SerializeField]
        private BetInfoPanel.Situation situation;
        [SerializeField]
        private float delay;

        #endregion

        private Coroutine delayCoroutine;

        public void Execute()
        {
            if(delay == 0f)
            {
                infoPanelComponent.StopToastMessagePresent(situation);
            }
            else
            {
                // A coroutine cannot run on an inactive object, so a delayed stop requested while
                // inactive is dropped.
                if (!gameObject.activeInHierarchy) return;

                // Restarts the wait, so only the latest request counts. Two calls 1 second apart
                // with a 2 second delay stop the toast 2 seconds after the second call.
                if (delayCoroutine != null) StopCoroutine(delayCoroutine);
                delayCoroutine = StartCoroutine(ExecuteStopToastMessage(delay));
            }
        }

        public void CancelExecution()
        {
            if (delayCoroutine != null) StopCoroutine(delayCoroutine);
        }

        private IEnumerator ExecuteStopToastMessage(float delay)
        {
            yield return new WaitForSeconds(delay);
            infoPanelComponent.StopToastMessagePresent(situation);
        }   
    }
}
