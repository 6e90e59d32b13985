/*
 * Relays a Vector3 to a serialized event: either the value passed in, or a default set in the
 * Inspector.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class Vector3Helper : MonoBehaviour
    {
        [SerializeField]
        Vector3 defaultVar;

        [SerializeField]
        Vector3Event targetEvent;

        public void Execute(Vector3 parameter)
        {
            targetEvent.Invoke(parameter);
        }
        public void Execute()
        {
            targetEvent.Invoke(defaultVar);
        }

        /// <summary>
        /// Being nested, this is a separate type from the namespace-level Vector3Event.
        /// </summary>
        [System.Serializable]
        public class Vector3Event : UnityEngine.Events.UnityEvent<Vector3> { }
    }
}
