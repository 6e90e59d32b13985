/*
 * Raises one of two events depending on whether a GameObject is active in the hierarchy,
 * defaulting to this component's own object.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ObjectActivationCheckingHelper : MonoBehaviour
    {
        [SerializeField] private GameObject targetObject;
        [SerializeField] private UnityEvent whenActiveEvent;
        [SerializeField] private UnityEvent whenDeactiveEvent;

        private void Awake()
        {
            if (targetObject == null)
            {
                targetObject = gameObject;
            }
        }

        public void Execute()
        {
            // activeInHierarchy is false if any parent is inactive, even when the object's own
            // active flag is set.
            if (targetObject.activeInHierarchy)
            {
                whenActiveEvent.Invoke();
            }
            else
            {
                whenDeactiveEvent.Invoke();
            }
        }
    }
}
