/*
 * Runs a list of UnityEvents in sequence, waiting each entry's own duration before the next one,
 * and fires a completion event after the last wait. ExecuteAction invokes the first action and
 * schedules NextActionHandler through Invoke, which moves a shared index forward and schedules
 * itself again. The executing flag tracks whether a run is in progress; CancelExecution stops the
 * chain, and an inspector flag can make calls ignored while a run is active.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{

    public class GenericTimeBasedUnityEventActionExecutor : MonoBehaviour
    {

        [SerializeField] private bool playOnEnable;    
    
        [SerializeField] private ActionProperties[] actionPropertieses;
        [SerializeField] private UnityEvent onAllActionsCompleted;

        [SerializeField] private bool ignoreIfUnderExecution;

        private int currentIndex;

        private bool executing;

        [System.Serializable]
        public class ActionProperties
        {
            public UnityEvent action;
            public float duration;

        }

        /// <summary>
        /// Without ignoreIfUnderExecution, a call during a run starts over from the first action;
        /// cancelling the pending handler first keeps only one chain going.
        /// </summary>
        public void ExecuteAction()
        {
            if(ignoreIfUnderExecution == false || executing == false)
            {
                currentIndex = 0;
                DoAction(currentIndex);

                CancelInvoke("NextActionHandler");
                Invoke("NextActionHandler", actionPropertieses[currentIndex].duration);
                executing = true;
            }

        }

        public void CancelExecution()
        {
            if(executing == true)
            {
                CancelInvoke("NextActionHandler");
                executing = false;
            }
        }

        /// <summary>
        /// The format is "index:seconds", so "2:1.5" sets entry 2's duration to 1.5;
        /// invariant-culture parsing means the decimal separator is a dot. A change takes effect
        /// the next time that entry is scheduled.
        /// </summary>
        public void UpdateActionDuration(string format)
        {
            string[] temSplitFormat = format.Split(':');

            actionPropertieses[int.Parse(temSplitFormat[0])].duration = float.Parse(temSplitFormat[1], System.Globalization.CultureInfo.InvariantCulture);
        }

        private void DoAction(int index)
        {
            
            actionPropertieses[index].action.Invoke();
        }

        /// <summary>
        /// Example with durations 1 and 2: action 0 runs at t=0, action 1 at t=1, and completion
        /// fires at t=3, because the last action's duration still passes before
        /// onAllActionsCompleted.
        /// </summary>
        private void NextActionHandler()
        {
            currentIndex++;

            if (currentIndex < actionPropertieses.Length)
            {
                actionPropertieses[currentIndex].action.Invoke();

                Invoke("NextActionHandler", actionPropertieses[currentIndex].duration);
            }
            else
            {
                executing = false;
                onAllActionsCompleted.Invoke();
            }

        }

        /// <summary>
        /// ExecuteAction is put off through a zero-delay Invoke instead of being called directly,
        /// so it runs from Unity's invoke scheduling and not inside OnEnable.
        /// </summary>
        private void OnEnable()
        {
            if(playOnEnable == true && gameObject.activeInHierarchy)
            {
                CancelInvoke("ExecuteAction");
                Invoke("ExecuteAction", 0f);
            }
        }



    }

}
