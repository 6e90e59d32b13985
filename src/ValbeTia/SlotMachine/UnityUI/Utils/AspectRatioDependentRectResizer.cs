/*
 * On Awake, sets a RectTransform's sizeDelta from the configured entry whose width:height ratio is
 * nearest the camera's aspect. The rect defaults to this object's RectTransform and the camera to
 * Camera.main. If either is still missing, it logs an error and leaves the size alone. The resize
 * happens once, so later aspect changes are not followed.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class AspectRatioDependentRectResizer : MonoBehaviour
    {
        [SerializeField] private RectTransform targetRect;
        [SerializeField] private Camera targetCam;
        [SerializeField] private ResizeProperties[] resizePropertieses;

        private void Awake()
        {
            if (targetRect == null)
            {
                targetRect = GetComponent<RectTransform>();
            }

            if (targetCam ==null)
            {
                targetCam = Camera.main;
            }

            if (targetRect == null || targetCam == null)
            {
                Debug.LogError("on "+ gameObject.name + " -> AspectRatioDependentRectResizer, targetRect or targetCam is null!");
                return; 
            }

            var properties = GetClosestProperties(targetCam.aspect);
            if (properties != null)
            {
                targetRect.sizeDelta = properties.deltaSize;
            }
        }


        /// <summary>
        /// Linear scan by absolute ratio difference. On a tie the earlier entry is kept, because
        /// only a strictly smaller difference replaces it. Example: a camera aspect of 1.6 against
        /// entries 16:9 (1.78) and 4:3 (1.33) gives differences of 0.18 and 0.27, so 16:9 is
        /// picked.
        /// </summary>
        private ResizeProperties GetClosestProperties(float aspect)
        {
            if (resizePropertieses == null || resizePropertieses.Length == 0)
            {
                return null;
            }


            var closestDiff = Mathf.Abs(aspect - GetAspect(resizePropertieses[0].aspectRatio));
            int closestIndex = 0;

            for (int a = 1; a < resizePropertieses.Length; a++)
            {
                var current = resizePropertieses[a];
                var aspectDiff = GetAspect(current.aspectRatio);
                var diff = Mathf.Abs(aspect - aspectDiff);

                if (diff < closestDiff)
                {
                    closestDiff = diff;
                    closestIndex = a;
                }
            }

            return resizePropertieses[closestIndex];
        }

        /// <summary>
        /// Turns a width:height pair stored in a Vector2 into one ratio by float division, so a y
        /// of zero yields infinity or NaN.
        /// </summary>
        private float GetAspect(Vector2 vector)
        {
            return vector.x / vector.y;
        }


        [System.Serializable]
        public class ResizeProperties
        {
            public Vector2 aspectRatio;
            public Vector2 deltaSize;
        }
    }
}
