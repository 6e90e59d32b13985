/*
 * Moves the local position each physics step by direction × speed × fixedDeltaTime, so speed is
 * units per second when direction has length 1.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ObjectMover : MonoBehaviour
    {
        [SerializeField]
        private Vector3 direction;
        [SerializeField]
        private float speed;

        void FixedUpdate()
        {
            transform.localPosition += direction * speed * Time.fixedDeltaTime;
        }
    }
}
