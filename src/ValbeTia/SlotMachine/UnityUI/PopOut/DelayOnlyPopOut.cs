/*
 * Waits delayDuration after activation and then completes, optionally sending "Start" to an
 * external trigger handler as the wait begins.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class DelayOnlyPopOut : PopOutBase
    {
        [SerializeField] float delayDuration;

        [SerializeField] GenericUnityEventTriggerHandler externalEventTriggerer;

        protected override void ExecuteSetup(object[] parameters)
        {

        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            
        }

        protected override void ExecuteActive()
        {
            // Cancelling first means re-activation restarts the timer instead of queuing a second
            // completion.
            CancelInvoke("CallComplete");
            Invoke("CallComplete", delayDuration);

            if (externalEventTriggerer != null)
            {
                externalEventTriggerer.TriggerEvent("Start");
            }
        }

        private void CallComplete()
        {
            Completed();
        }
    }
}
