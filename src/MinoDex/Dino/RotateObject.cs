/*
 * Spins its object about the Z axis at speed degrees per second, independent of frame rate.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    public class RotateObject : MonoBehaviour
    {
        public float speed;

        void Update()
        {
            gameObject.transform.localEulerAngles += new Vector3(0f, 0f, Time.deltaTime * speed);
        }
    }
}
