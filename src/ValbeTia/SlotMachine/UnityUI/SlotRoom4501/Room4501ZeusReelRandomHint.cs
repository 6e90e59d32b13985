/*
 * Flashes a random set of reel hint presenters for presentDuration seconds. ProcessPresentCount
 * sets how many light at once from a list's length. Execute starts a coroutine that, every
 * switchReelInterval seconds, turns all presenters off and lights a fresh set of distinct random
 * ones. It also schedules StopPresent, which ends the coroutine and turns every presenter off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4501
{
    public class Room4501ZeusReelRandomHint : MonoBehaviour
    {
        [SerializeField]
        private GenericUnityEventTriggerHandler[] presenters;
        [SerializeField]
        private float presentDuration;
        [SerializeField]
        private float switchReelInterval; 

        private int targetCount;

        private Coroutine presentCr;

        /// <summary>
        /// Only the list's length is used.
        /// </summary>
        public void ProcessPresentCount(List<Vector3> data)
        {
            targetCount = data.Count;
        }

        public void Execute()
        {
            presentCr = StartCoroutine(PresentCoroutine()); 
            Invoke("StopPresent", presentDuration);
        }

        IEnumerator PresentCoroutine()
        {
            List<int> randomedIndex = new List<int>();
            while (true)
            {
                randomedIndex.Clear();

                // targetCount must not exceed presenters.Length, or the do-while can never find an
                // unused index. After each pick all presenters are stopped and the picks so far
                // re-presented. With 5 presenters and a count of 2, picks 3 then 0 leave {3, 0}
                // lit until the next interval.
                for (int i = 0; i < targetCount; ++i)
                {
                    int newId = 0;
                    do
                    {
                        newId = Random.Range(0, presenters.Length);
                    } while (randomedIndex.Contains(newId));
                    randomedIndex.Add(newId);


                    StopExecute();
                    ExecutePresent(randomedIndex);
                    
                }

                yield return new WaitForSeconds(switchReelInterval);
            }
        }

        private void ExecutePresent(List<int> targetIndexes)
        {
            for (int i = 0; i < targetIndexes.Count; ++i)
            {
                presenters[targetIndexes[i]].gameObject.SetActive(true);
                presenters[targetIndexes[i]].TriggerEventWithKey("StartPresent");
            }
        }

        /// <summary>
        /// CancelInvoke stops the scheduled call from running again when StopPresent is called
        /// early.
        /// </summary>
        void StopPresent()
        {
            CancelInvoke("StopPresent");
            if (presentCr != null)
            {
                StopCoroutine(presentCr);
            }
            StopExecute();
        }

        void StopExecute()
        {
            for (int i = 0; i < presenters.Length; ++i)
            {
                presenters[i].TriggerEventWithKey("StopPresent");
                presenters[i].gameObject.SetActive(false);
                
            }
        }
    }
}
