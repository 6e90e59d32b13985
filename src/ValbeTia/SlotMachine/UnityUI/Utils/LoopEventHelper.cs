/*
 * Invokes a UnityEvent repeatedly from a coroutine, waiting interval seconds before each call,
 * until stopped. StartLoop always restarts from a fresh wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LoopEventHelper : MonoBehaviour
    {
        [SerializeField] private UnityEvent invokeEvent;
        [SerializeField] private float interval;

        private Coroutine loopCr;

        public void StartLoop()
        {
            if (loopCr != null)
            {
                StopCoroutine(loopCr);
            }

            // The first invocation comes only after one full interval, not immediately.
            loopCr = StartCoroutine(ExecuteLoop());
        }

        public void StopLoop()
        {
            if (loopCr != null)
            {
                StopCoroutine(loopCr);
            }
        }

        public void SetInterval(float interval)
        {
            this.interval = interval;
        }

        private IEnumerator ExecuteLoop()
        {
            while (true)
            {
                // A new wait is created each pass, so an interval changed through SetInterval
                // applies from the next wait.
                yield return new WaitForSeconds(interval);
                invokeEvent.Invoke();
            }
        }
    }
}
