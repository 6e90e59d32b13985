/*
 * Sets targetObject's local scale to one of four presets chosen by the rounded camera aspect,
 * using the same widest-first ladder as PositionToScreen. It runs once in Awake and again whenever
 * a SlotMachineCore in the scene raises onScreenChanged. It unsubscribes on destroy. A zero preset
 * keeps the current scale unless forceVectorZero is set; in that case the object is either scaled
 * to zero or deactivated when destroyIfZero is also set.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.Utils
{
    public class ScaleToScreen : MonoBehaviour
    {
        public GameObject targetObject;
        public ScreenSize screen;

        [Header("Use 0 Value")]
        public bool forceVectorZero;

        /// <summary>
        /// Acts only when forceVectorZero is also set and the chosen preset is zero; the object is
        /// then deactivated, not destroyed.
        /// </summary>
        [Tooltip("we change to 'disable' instead of destroying the object.. for the sake of less misisng reference problem.")]
        public bool destroyIfZero;

        [Header("Developer")]
        public bool debugThis;

        /// <summary>
        /// Held so the same instance can be unsubscribed in OnDestroy.
        /// </summary>
        private SlotMachineCore currentSlotMachine;

        #region MonoBehaviour
        void Awake()
        {
            // The first resize happens before the SlotMachineCore lookup, so it also runs in
            // scenes without a slot machine; targetObject must already be assigned.
            Resize();

            currentSlotMachine = FindObjectOfType<SlotMachineCore>();

            if (currentSlotMachine != null)
            {
                currentSlotMachine.onScreenChanged += Resize;
            }
        }

        void OnDestroy()
        {
            if (currentSlotMachine != null)
            {
                // Removes the handler so a surviving SlotMachineCore does not call Resize on this
                // destroyed component.
                currentSlotMachine.onScreenChanged -= Resize;
            }
        }
        #endregion

        #region Methods
        private void Resize()
        {
            float roundedRatio = RoundUpRatio(Camera.main.aspect);
            
            // For example, 2436x1125 gives 2.165 and selects 16x9. Aspects below 1.33 match no
            // branch and keep the current scale.
            if (roundedRatio >= 1.77)
            {
                if (debugThis)
                {
                    Debug.Log("scale to 16/9");
                }
                SetScaleSize(screen.ratio16x9);
            }
            else if (roundedRatio >= RoundUpRatio(1.6f))
            {
                if (debugThis)
                {
                    Debug.Log("scale to 16/10");
                }
                SetScaleSize(screen.ratio16x10);
            }
            else if (roundedRatio >= RoundUpRatio(1.5f))
            {
                if (debugThis)
                {
                    Debug.Log("scale to 3/2");
                }
                SetScaleSize(screen.ratio3x2);
            }
            else if (roundedRatio >= RoundUpRatio(1.3333334f))
            {
                if (debugThis)
                {
                    Debug.Log("scale to 4/3");
                }
                SetScaleSize(screen.ratio4x3);
            }
        }

        /// <summary>
        /// Rounds to the nearest hundredth; public and static so other code can round aspects the
        /// same way.
        /// </summary>
        public static float RoundUpRatio(float ratio)
        {
            return (Mathf.Round(ratio * 100)) / 100f;
        }

        void SetScaleSize(Vector3 scale)
        {
            // A zero preset means "leave as is" by default; the two lines below read the current
            // scale and write it back unchanged.
            if (scale == new Vector3(0, 0, 0) && !forceVectorZero)
            {
                if (debugThis)
                {
                    Debug.Log("<color=turqoise>using target [" + targetObject.name + "] original size</color>");
                }
                scale = targetObject.transform.localScale;
                targetObject.transform.localScale = scale;
            }
            else if(scale == new Vector3(0, 0, 0) && forceVectorZero && destroyIfZero)
            {
                // Nothing in this class re-enables the object, so a later Resize that picks a
                // non-zero preset only changes its scale.
                targetObject.SetActive(false);
            }
            else
            {
                // Also reached for a zero preset with forceVectorZero set but destroyIfZero not
                // set, which scales the object to zero.
                targetObject.transform.localScale = scale;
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
    }
}
