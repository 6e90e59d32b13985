/*
 * Turns its own GameObject off once it has been active for one second. OnEnable zeroes the timer,
 * so each activation gets the full second.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class HideObject : MonoBehaviour
    {
        public float timer;
        void Start()
        {

        }

        void Update()
        {
            if (gameObject.activeInHierarchy) {
                timer += Time.deltaTime;
                if (timer >= 1f) {
                    gameObject.SetActive(false);
                }
            }
        }

        void OnEnable()
        {
            timer = 0;
        }
    }
}
