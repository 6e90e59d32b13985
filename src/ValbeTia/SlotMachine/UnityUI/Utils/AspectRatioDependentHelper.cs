/*
 * Picks the configured width-to-height ratio closest to a camera's current aspect and fires that
 * entry's event. Execute first invokes executeEvent with the chosen index, or -1 when no entries
 * exist, then the chosen entry's own event. The camera comes from the inspector or Camera.main; it
 * is captured in Awake and again in Execute if still missing. It can also run on its own whenever
 * the object is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{

    public class AspectRatioDependentHelper : MonoBehaviour
    {
        [SerializeField] private Camera targetCam;
        [SerializeField] private ResizeProperties[] resizePropertieses;


        [SerializeField] private bool executeOnEnable;

        [SerializeField] private UnityEvent<int> executeEvent;


        [System.Serializable]
        public class ResizeProperties
        {
            public Vector2 aspectRatio;
            public UnityEvent triggerEvent;
        }

        private void Awake()
        {
            CaptureCam();
        }

        private void CaptureCam()
        {
            if (targetCam == null)
            {
                targetCam = Camera.main;
            }

            if (targetCam == null)
            {
                Debug.LogError("on " + gameObject.name + " -> AspectRatioDependentHelper, targetCam is null!");
                return;
            }
        }
        

        private void OnEnable()
        {
            if (executeOnEnable)
            {
                Execute();
            }
        }

        public void Execute()
        {
            if (targetCam == null)
            {
                CaptureCam();
            }

            int temClosestIndex = GetClosestPropertiesIndex(targetCam.aspect);

            // invoke the generic execution event with the chosen index
            executeEvent?.Invoke(temClosestIndex);

            // -1 means the array is null or empty, so no entry event fires, though executeEvent
            // above has already received -1.
            if (temClosestIndex != -1)
            {
                resizePropertieses[temClosestIndex].triggerEvent.Invoke();
            }
        }

        /// <summary>
        /// Distance is the absolute difference between the camera aspect and x/y of each entry, and
        /// a tie keeps the earlier index. Example: aspect 1.78 against entries (4, 3) = 1.33 and
        /// (16, 9) = 1.78 picks index 1.
        /// </summary>
        private int GetClosestPropertiesIndex(float aspect)
        {
            if (resizePropertieses == null || resizePropertieses.Length == 0)
                return -1;

            float temClosestValue = Mathf.Abs(aspect - GetAspect(resizePropertieses[0].aspectRatio));
            int temIndex = 0;

            for (int i = 1; i < resizePropertieses.Length; i++)
            {
                float temValue = Mathf.Abs(aspect - GetAspect(resizePropertieses[i].aspectRatio));
                if (temValue < temClosestValue)
                {

                    temClosestValue = temValue;
                    temIndex = i;
                }
            }

            return temIndex;
        }

        /// <summary>
        /// The ratio is stored as a pair such as (16, 9); a y of 0 gives infinity or NaN by float
        /// division.
        /// </summary>
        private float GetAspect(Vector2 vector)
        {
            return vector.x / vector.y;
        }


    }


}
