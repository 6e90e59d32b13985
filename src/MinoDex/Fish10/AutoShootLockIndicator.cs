/*
 * Marks the auto-shoot lock target: it is placed by position and shows or clears the lock by
 * setting one animator bool.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class AutoShootLockIndicator : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        /// <summary>
        /// Name of the animator bool parameter; it must match a bool parameter in the animator
        /// controller.
        /// </summary>
        [SerializeField] private string lockParam = "isLock";

        public void SetPos(Vector3 pos)
        {
            transform.position = pos;
        }
        
        public void Lock()
        {
            animator.SetBool(lockParam , true);
        }

        public void CancelLock()
        {
            animator.SetBool(lockParam, false);
        }
    }
}
