/*
 * Copies a target transform's world position onto this object every frame while followPosition is
 * on. Rotation and scale are not copied.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class FollowTransform : MonoBehaviour
    {
        // data
        [SerializeField]
        private Transform targetTransform;
        [SerializeField]
        private bool followPosition;

        // methods
        public void SetTargetTransform(Transform targetTransform)
        {
            this.targetTransform = targetTransform;
        }

        public void SetFollowPosition(bool isActive)
        {
            this.followPosition = isActive;
        }

        private void Awake()
        {
            // With no target at Awake the component disables itself. SetTargetTransform does not
            // enable it again, so a caller must also set enabled.
            if (this.targetTransform == null)
            {
                this.enabled = false;
            }
        }

        private void Update()
        {
            // position
            if (this.followPosition && this.targetTransform != null)
            {
                // Only world position is copied, and this happens once per Update.
                this.transform.position = this.targetTransform.position;
            }
        }
    }
}
