/*
 * Fires an event on every frame the device's acceleration magnitude is at least triggerMagnitude,
 * so a sustained shake fires repeatedly.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MobileShakeInputUnityEventTriggerer : MonoBehaviour
    {
        [SerializeField]
        float triggerMagnitude;
        [SerializeField]
        UnityEvent triggerEvent;

        private void Update()
        {
            // Input.acceleration is in units of g, so a resting device reads about 1.
            if(Input.acceleration.magnitude >= triggerMagnitude)
            {
                triggerEvent.Invoke();
            }
        }
    }

}
