/*
 * Moves the click marker to the given world position and plays the animator state named by
 * animationKey there.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class ClickIndicator : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private string animationKey;

        public void DoClick(Vector3 position)
        {
            this.transform.position = position;
            animator.Play(animationKey);
        }
    }
}
