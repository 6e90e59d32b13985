/*
 * Makes this object follow targetTransform every frame. It always copies world position, copies
 * rotation unless followPosOnly is set, and copies scale when followScale is set.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class TransformFollower : MonoBehaviour
    {
        [SerializeField]
        Transform targetTransform;

        [SerializeField]
        bool followPosOnly;

        [SerializeField]
        bool followScale;

        /// <summary>
        /// Set only when Awake disabled the component for a missing target. This lets
        /// SetTargetTransform tell that case apart from a component disabled elsewhere.
        /// </summary>
        bool initBlocked;

        private void Awake()
        {
            if (targetTransform == null)
            {
                enabled = false;
                initBlocked = true;
                Debug.LogError("on " + name + "->TransformFollower, targetTransform is Missing!");
            }
        }

        public void SetTargetTransform(Transform targetTransform)
        {
            this.targetTransform = targetTransform;

            // Re-enables the component only if Awake was the one that disabled it; otherwise the
            // enabled state stays as it was.
            if (!enabled && initBlocked)
            {
                enabled = true;
                initBlocked = false;
            }
        }

        private void Update()
        {
            transform.position = targetTransform.position;

            if (!followPosOnly)
            {
                transform.rotation = targetTransform.rotation;
            }

            if (followScale)
            {
                // Local scale is copied rather than world scale, so the result matches the
                // target's look only under matching parent scales.
                transform.localScale = targetTransform.localScale;
            }
        }
    }
}
