/*
 * Gives public access to an assigned Rigidbody2D: setting its velocity and switching it between
 * Static and Dynamic bodies.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RigidBody2DHelper : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody2D rigidbody;

        public void SetVelocity(Vector3 velocity)
        {
            // The Vector3 converts to a Vector2, so z is dropped.
            rigidbody.velocity = velocity;
        }

        public void SetToStatic()
        {
            rigidbody.bodyType = RigidbodyType2D.Static;
        }

        public void SetToDynamic()
        {
            rigidbody.bodyType = RigidbodyType2D.Dynamic;
        }
    }
}
