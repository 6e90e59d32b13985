/*
 * Marker that sits on a locked target. Lock shows it, makes its follower track the target
 * transform and sets the IsLock animator bool; CancelLock stops the tracking and clears the bool.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class LockShootIndicator : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private FollowTransform transformFollower;

        public void Lock(Transform targetTransform)
        {
            this.gameObject.SetActive(true);
            transformFollower.SetTargetTransform(targetTransform);
            transformFollower.SetFollowPosition(true);
            transformFollower.enabled = true;
            animator.SetBool("IsLock" , true);
        }

        /// <summary>
        /// Leaves the object active and the follower enabled, so the marker stays where tracking
        /// stopped.
        /// </summary>
        public void CancelLock()
        {
            transformFollower.SetFollowPosition(false);
            animator.SetBool("IsLock", false);
        }
        
    }
}
