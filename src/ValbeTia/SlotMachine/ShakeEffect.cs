// Project class (was missing): shakes the object it sits on (the room's camera or reel frame) while a big win starts.
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class ShakeEffect : MonoBehaviour
    {
        public float magnitude = 0.1f;

        private bool shaking;
        private Vector3 restPosition;

        public bool IsPlaying
        {
            get { return shaking; }
        }

        public void Play()
        {
            if (!shaking)
            {
                restPosition = transform.localPosition;
                shaking = true;
            }
        }

        public void Stop()
        {
            if (shaking)
            {
                shaking = false;
                transform.localPosition = restPosition;
            }
        }

        private void Update()
        {
            if (shaking)
            {
                transform.localPosition = restPosition + (Vector3)(Random.insideUnitCircle * magnitude);
            }
        }
    }
}
