/*
 * Pushes a camera upward with a constant physics force every frame. When the camera passes
 * topBoundY, it wraps back to bottomBoundY and keeps the overshoot, so the motion stays
 * continuous. velocity copies the rigidbody's velocity for viewing in the Inspector.
 */
using UnityEngine;

namespace Staging.Experiment
{
    public class StagingReelTest : MonoBehaviour
    {
        public GameObject movingCamera;
        private Rigidbody theRigidBody;

        public float force = 1f;

        public float bottomBoundY, topBoundY;

        public Vector3 velocity;
        // Use this for initialization
        void Awake()
        {
            // The rigidbody is fetched in Awake so it is ready before Start and Update use it.
            theRigidBody = movingCamera.GetComponent<Rigidbody>();
        }

        void Start()
        {
            ResetLocation(true);
        }
        // Update is called once per frame
        void Update()
        {
            if (movingCamera.transform.localPosition.y >= topBoundY)
            {
                ResetLocation();
            }

            theRigidBody.AddForce(Vector3.up * force);
            velocity = theRigidBody.velocity;
        }

        void ResetLocation(bool toZero = false)
        {
            if (toZero)
            {
                movingCamera.transform.localPosition = Vector3.up * bottomBoundY;
            }
            else
            {
                // Example: with bottom 0 and top 10, a camera at y 10.3 has an overshoot of 0.3
                // and is placed at y 0.3.
                Vector3 overDistance = movingCamera.transform.localPosition - Vector3.up * topBoundY;
                movingCamera.transform.localPosition = Vector3.up * bottomBoundY + overDistance;
            }

        }
    }
}
