/*
 * Wraps one int and one float random source, each drawing a value from its own min–max range and
 * passing it to its serialized event. ExecuteIntRandom and ExecuteFloatRandom trigger them.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RandomRangeHelper : MonoBehaviour
    {
        [System.Serializable]
        public class IntRandom
        {
            [SerializeField]
            private int min;
            [SerializeField]
            private int max;

            [SerializeField]
            private IntEvent triggerEvent;

            public void Execute()
            {
                // The integer Range excludes max: min 1 and max 4 give 1, 2 or 3, and equal min
                // and max give min.
                triggerEvent.Invoke(Random.Range(min, max));
            }
        }

        [System.Serializable]
        public class FloatRandom
        {
            [SerializeField]
            private float min;
            [SerializeField]
            private float max;

            [SerializeField]
            private FloatEvent triggerEvent;

            public void Execute()
            {
                // The float Range includes both ends, so max itself can be passed on.
                triggerEvent.Invoke(Random.Range(min, max));
            }
        }

        [SerializeField]
        private IntRandom intRandom;
        [SerializeField]
        private FloatRandom floatRandom;

        public void ExecuteIntRandom()
        {
            intRandom.Execute();
        }

        public void ExecuteFloatRandom()
        {
            floatRandom.Execute();
        }
    }
}
