/*
 * Spins the object about its local Z axis at a speed of curve(t) × maxSpeed × direction degrees
 * per second, where t is the fraction of duration elapsed. When duration has passed, the rotator
 * keeps turning at the last evaluated speed until Stop is called, and it invokes the optional
 * callback once.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
  public class AccelerateRotator : MonoBehaviour
    {

        [SerializeField] private AnimationCurve curve;
        [SerializeField] private float duration;
        [SerializeField] private int direction;
        [SerializeField] private float maxSpeed;

        private float durationCounter;
        private bool spining;
        private float speed;
        private Action completedCalback;



        public void StartSpin(Action completedCalback=null)
        {
            spining = true;
            durationCounter = 0;
            this.completedCalback = completedCalback;
        }

        public void Stop()
        {
            spining = false;
        }



        private void Update()
        {
            if (spining)
            {
                durationCounter += Time.deltaTime;
                ApplyProgress(durationCounter / duration);
                transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z + speed* Time.deltaTime);
            }
        }


        private void ApplyProgress(float timeProgress)
        {
            // Past the duration the speed is no longer updated, so spinning goes on at its final
            // value. The callback is cleared after its call, so it fires only once per StartSpin.
            if (timeProgress > 1)
            {
                if (completedCalback!=null)
                {
                    completedCalback();
                    completedCalback = null;
                }

                return;
            }

            this.speed = curve.Evaluate(timeProgress) * this.maxSpeed*direction;
        }

    }
}
