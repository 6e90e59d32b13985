// Joined from ShakeCamera (global class in MinoDex/MicroFish/MicroFish.cs, the family copy of the shared fish framework), put in namespace MinoDex.Fish4.
using UnityEngine;

namespace MinoDex.Fish4
{
    public class ShakeCamera : MonoBehaviour
    {
        public GameObject camera1;
        public GameObject obj1;
        public float time;
        public int count;
        private Vector3 objOriginPos;
        private Vector3 objOriginPos2;

        public void Start()
        {

            // Stores `obj1`'s starting position so that `Reset` can restore it. `obj1` must be
            // assigned before `Start` runs.
            objOriginPos = obj1.transform.localPosition;
        }

        public void Shake()
        {
            if (camera1 == null)
            {
                // Falls back to the first `Camera` found. If the scene has no camera,
                // `.gameObject` throws.
                camera1 = FindObjectOfType<Camera>().gameObject;
            }
            // The camera and `obj1` are tweened toward fixed local targets and repeat `count`
            // times.
            LeanTween
              .moveLocal(camera1, new Vector3(0.2f, 0.2f, -100), time)
              .setLoopCount(count);

            LeanTween
              .moveLocal(obj1, new Vector3(10, 10, 0), time)
              .setLoopCount(count);

            // `Reset` is scheduled on this object just after the loops end. For example, `time`
            // 0.1 and `count` 5 gives a delay of 0.55 s.
            LeanTween.delayedCall(gameObject, time * count + 0.05f, () => {

                Reset();
            });
        }

        public void Reset()
        {
            // Sets the camera's world position, not its local position.
            camera1.transform.position = new Vector3(0, 0, -100);
            obj1.transform.localPosition = objOriginPos;
        }

        /// <summary>
        /// Cancelling `gameObject` also removes a pending delayed `Reset` from `Shake`. The
        /// positions are then restored at once.
        /// </summary>
        public void StopLoop()
        {
            if (camera1 != null)
                LeanTween.cancel(camera1);

            if (obj1 != null)
                LeanTween.cancel(obj1);

            if (gameObject != null)
            {
                LeanTween.cancel(gameObject);
            }

            Reset();
        }

        /// <summary>
        /// Unlike `Shake`, this schedules no `Reset`. `StopLoop` is the method that cancels these
        /// tweens and restores the positions.
        /// </summary>
        public void ShakeLoop()
        {
            if (camera1 == null)
            {
                camera1 = FindObjectOfType<Camera>().gameObject;
            }

            if (camera1 != null)
            {

                LeanTween
                  .moveLocal(camera1, new Vector3(0.1f, 0.1f, -100), time)
                  .setLoopCount(0);

            }

            if (obj1 != null)
            {
                LeanTween
                 .moveLocal(obj1, new Vector3(5f, 5f, 0), time)
                 .setLoopCount(0);
            }


        }
    }
}
