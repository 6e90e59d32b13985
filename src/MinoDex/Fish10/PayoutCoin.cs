/*
 * Moves a payout coin to a target transform. Execute resets its state and starts a coroutine that
 * plays the optional animation, waits the pre-move delay, then fixes the travel vector and turns
 * the coin. Update then slides it linearly over flyDuration and calls the completion callback once
 * on arrival.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{

    public class PayoutCoin : MonoBehaviour
    {
        [SerializeField]
        private Animation animationComponent;
        [SerializeField]
        private string animationKey = string.Empty;

        [SerializeField]
        private float flyDuration = 1f;
        [SerializeField]
        private float preMoveDuration;
        private float targetPreMoveDuration;

        private Transform targetTransform;
        private Action<PayoutCoin> onCompleteCallback;

        private bool flying;

        private float flyingDurationCounter;

        private Vector3 traverseVector;

        private bool playAnimation = true;
        public void Execute(Transform targetTransform, Action<PayoutCoin> onCompleteCallback, float overridePrepreMoveDuration = -1f,bool playAnimation=true)
        {
            // -1 means no override, so the serialized preMoveDuration is used.
            if (overridePrepreMoveDuration == -1f)
            {
                targetPreMoveDuration = preMoveDuration;
            }
            else
            {
                targetPreMoveDuration = overridePrepreMoveDuration;   
            }
            this.targetTransform = targetTransform;
            transform.rotation = Quaternion.identity;
            this.onCompleteCallback = onCompleteCallback;
            flying = false;
            flyingDurationCounter = 0f;
            this.playAnimation = playAnimation;
            StartCoroutine(SetFlying());
        }

        IEnumerator SetFlying()
        {
            if (playAnimation && animationComponent != null)
            {
                animationComponent.Play(animationKey);
            }
            yield return new WaitForSeconds(targetPreMoveDuration);
            // The vector is taken from wherever the coin sits after the delay, so any tween that
            // moved it in the meantime is accounted for.
            traverseVector = targetTransform.position - transform.position;
            flying = true;
            flyingDurationCounter = 0f;
            float angle = Mathf.Atan2(traverseVector.y, traverseVector.x) * Mathf.Rad2Deg;
            // Atan2 measures from the +X axis, so subtracting 90 degrees points the coin's local
            // up axis at the target.
            transform.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
        }

        void Update()
        {
            if (flying)
            {
                if (flyingDurationCounter >= flyDuration)
                {
                    flyingDurationCounter = flyDuration;
                    transform.position = targetTransform.position;
                    flying = false;
                    if (onCompleteCallback!=null)
                        onCompleteCallback(this);
                }
                SetPosAccordingToProgress(flyingDurationCounter/flyDuration);
                flyingDurationCounter += UnityEngine.Time.deltaTime;
            }
        }

        private void SetPosAccordingToProgress(float progress)
        {
            // Position is measured back from the target's current position, so a moving target
            // drags the coin along; at progress 0.25 the coin is three quarters of the travel
            // vector short of it.
            transform.position = targetTransform.position - (traverseVector * (1-progress));
        }
    }
}
