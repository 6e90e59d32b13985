/*
 * Keeps this object on the first non-null transform in a list. When that target is destroyed, it
 * moves to the next one, and it disables itself when none remain.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    // this is to used to follow gun tips and is【designed】for this specific use
    public class FollowTransformGroup : MonoBehaviour
    {
        // data
        [SerializeField]
        private Transform[] transformsToFollow;

        private Transform currentTarget;

        // methods
        private void Awake()
        {
            this.currentTarget = AcquireNextTransform();
        }

        private void Update()
        {
            // Unity's null check is true for destroyed objects, so a destroyed target falls
            // through to the else branch.
            if (this.currentTarget != null)
            {
                this.transform.position = currentTarget.position;
            }
            else
            {
                this.currentTarget = AcquireNextTransform();
                // if still null then disable
                if (this.currentTarget == null)
                {
                    this.enabled = false;
                }
            }
        }

        private Transform AcquireNextTransform()
        {
            // The scan starts from the front each time, so array order sets the priority. For
            // example, if element 0 is destroyed, element 1 is taken next.
            for (int i = 0; i < this.transformsToFollow.Length; ++i)
            {
                if (this.transformsToFollow[i] != null)
                {
                    return this.transformsToFollow[i];
                }
            }
            return null;
        }
    }
}
