/*
 * Runs once on Awake to move this object to one of four preset local positions. The camera aspect
 * is rounded to hundredths and compared against 16:9, 16:10, 3:2 and 4:3, widest first. The chosen
 * position goes to the Transform or the RectTransform, depending on type.
 */
using System;
using UnityEngine;

namespace ValbeTia.Utils
{
    public class PositionToScreen : MonoBehaviour
    {
        public GameObject targetObject;
        public ScreenSize screen;

        [Header("Type/Options")]
        public Type type;

        [Header("Developer")]
        public bool debugThis;

        #region MonoBehaviour
        void Awake()
        {
            // Always overwritten with this component's own object, so any value set in the
            // inspector is replaced.
            targetObject = gameObject;

            float roundedRatio = RoundUpRatio(Camera.main.aspect);

            if (debugThis)
            {
                Debug.Log("For targetobject: " + targetObject + "raw aspect:" +Camera.main.aspect +",adjusted to ratio Aspect: " + roundedRatio);
            }

            // Example: 1920x1080 gives 1.7777, which rounds to 1.78 and selects 16x9; 2048x1536
            // rounds to 1.33 and selects 4x3. Below 1.33, including any portrait aspect, no branch
            // matches and the position is left unchanged.
            if (roundedRatio >= 1.77)
            {
                if (debugThis)
                {
                    Debug.Log("scale to 16/9");
                }
                SetPosition(screen.ratio16x9);
            }
            else if (roundedRatio >= RoundUpRatio(1.6f))
            {
                if (debugThis)
                {
                    Debug.Log("scale to 16/10");
                }
                SetPosition(screen.ratio16x10);
            }
            else if (roundedRatio >= RoundUpRatio(1.5f))
            {
                if (debugThis)
                {
                    Debug.Log("scale to 3/2");
                }
                SetPosition(screen.ratio3x2);
            }
            else if (roundedRatio >= RoundUpRatio(1.3333334f))
            {
                if (debugThis)
                {
                    Debug.Log("scale to 4/3");
                }
                SetPosition(screen.ratio4x3);
            }
        }
        #endregion

        #region Methods
        private float RoundUpRatio(float ratio)
        {
            // Rounds to the nearest hundredth, not upward. The thresholds below pass through it
            // too, so 1.3333334 becomes 1.33 and a rounded 4:3 aspect still reaches it.
            return (Mathf.Round(ratio * 100)) / 100f;
        }

        void SetPosition(Vector3 position)
        {
            if (type == Type.Transform)
            {
                targetObject.transform.localPosition = position;
            }
            else
            {
                // Needs a RectTransform on the object; any type other than Transform takes this
                // path.
                targetObject.GetComponent<RectTransform>().localPosition = position;
            }
        }
        #endregion

        [Serializable]
        public class ScreenSize
        {
            public Vector3 ratio16x9;
            public Vector3 ratio16x10;
            public Vector3 ratio4x3;
            public Vector3 ratio3x2;
        }

        public enum Type
        {
            Transform,
            RectTransform
        }
    }
}
