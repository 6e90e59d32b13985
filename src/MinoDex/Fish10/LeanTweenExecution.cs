/*
 * Tweens this object's local rotation to the given Z angle, with X and Y at 0, over a set
 * duration.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class LeanTweenExecution : MonoBehaviour
    {
        [SerializeField]
        private float duration;

        public void ExecuteRotateZ(float zEuler)
        {
            LeanTween.rotateLocal(this.gameObject, new Vector3(0f, 0f, zEuler), this.duration);
        }
    }
}
