/*
 * Sets its group's rotateGroup flag to the inspector value on Awake, then on Start adds an
 * Animator running the given controller to its parent.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    public class Dino_SpecialUnitAnimation : MonoBehaviour
    {

        public RuntimeAnimatorController controller;
        public bool overrideRotateGroup;

        void Awake()
        {
            GetComponentInParent<Dino_GroupBehavior>().rotateGroup = overrideRotateGroup;
        }

        // Use this for initialization
        void Start()
        {
            Animator anim = transform.parent.gameObject.AddComponent<Animator>();
            anim.runtimeAnimatorController = controller;
        }
    }
}
