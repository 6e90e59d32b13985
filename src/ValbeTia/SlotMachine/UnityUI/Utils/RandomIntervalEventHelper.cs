/*
 * Fires eventTrigger repeatedly, waiting a random delay between minInterval and maxInterval before
 * each firing, using MonoBehaviour.Invoke scheduling. Execute starts or restarts the chain, and
 * Stop cancels it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RandomIntervalEventHelper : MonoBehaviour
    {
        [SerializeField]
        private float minInterval;
        [SerializeField]
        private float maxInterval;

        [SerializeField]
        private UnityEngine.Events.UnityEvent eventTrigger;
        [SerializeField]
        private bool executeOnEnable;

        void OnEnable()
        {
            if(executeOnEnable)
            {
                Execute();
            }
        }

        public void Execute()
        {
            // Cancels first so repeated Execute calls do not stack parallel chains.
            Stop();
            Invoke("RepeatInvoke", Random.Range(minInterval, maxInterval));
        }

        public void Stop()
        {
            CancelInvoke();
        }

        void RepeatInvoke()
        {
            eventTrigger.Invoke();
            // Each firing schedules the next with a new random delay, so the chain runs until
            // Stop; CancelInvoke also cancels any other Invoke pending on this component.
            Invoke("RepeatInvoke", Random.Range(minInterval, maxInterval));
        }
    }
}
