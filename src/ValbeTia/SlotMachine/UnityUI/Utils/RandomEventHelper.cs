/*
 * Invokes one UnityEvent picked at random from randomEventPool. With preventRepeat set, it rerolls
 * so the same index never fires twice in a row.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RandomEventHelper : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent[] randomEventPool;
        [SerializeField]
        private bool preventRepeat = default(bool);
        
        /// <summary>
        /// -1 marks that nothing has fired yet, so the first pick is never rerolled.
        /// </summary>
        private int previousIndex = -1;

        public void Execute()
        {
            int randomIndex = 0;
            do
            {
                // The integer Range excludes its max, giving indices 0 to Length-1; the Length > 1
                // check stops an endless reroll with a single event.
                randomIndex = Random.Range(0, randomEventPool.Length);
            }
            while (preventRepeat && randomEventPool.Length > 1 && previousIndex == randomIndex);
            randomEventPool[randomIndex].Invoke();
            previousIndex = randomIndex;
        }
    }
}
