/*
 * Runs LeanTween animations on one target transform using inspector settings. Each public Tween
 * method can first cancel running tweens on the target. It then starts one tween lasting
 * defaultDuration with easeType and raises onCompletedEvent when that tween ends. The array
 * variants split defaultDuration evenly across a list of points and chain one tween per point
 * through ChainMoveLocalRecursive. They report elapsed chain time through reportMovementEvent and
 * raise completion only after the last point. SetDuration and SetCompletedCallback change state
 * that later tweens read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LeanTweenMotionHelper : MonoBehaviour
    {
        [Serializable]
        public class TransformReferenceTween
        {
            public Transform from;
            public Transform to;
        }

        /// <summary>
        /// Filled from this component's own transform in Awake when left empty.
        /// </summary>
        [SerializeField] private Transform targetTransform;
        [SerializeField] private float defaultDuration;
        [SerializeField] private LeanTweenType easeType = LeanTweenType.linear;
        /// <summary>
        /// When set, every tween method cancels all LeanTween tweens on the target's GameObject
        /// before starting, so tweens of different kinds do not run at once.
        /// </summary>
        [SerializeField] private bool killExistTweenBeforeAction;
        /// <summary>
        /// Raised only by the chained multi-point moves, with the time elapsed along the whole
        /// chain.
        /// </summary>
        [SerializeField] private FloatEvent reportMovementEvent = new FloatEvent();

        [SerializeField] private TransformReferenceTween transformReferenceTween;
        [SerializeField] private UnityEvent onCompletedEvent = new UnityEvent();

        public Transform TargetTransform { get { return targetTransform; } }

        /// <summary>
        /// Each call adds another listener and none are removed, so calling it twice runs both
        /// callbacks on every completion.
        /// </summary>
        public void SetCompletedCallback(Action callback)
        {
            onCompletedEvent.AddListener(() => callback());
        }

        public void SetDuration(float duration)
        {
            defaultDuration = duration;
        }

        private void Awake()
        {
            if (targetTransform == null)
            {
                targetTransform = GetComponent<Transform>();
            }
        }

        /// <summary>
        /// Cancels every LeanTween tween on the target GameObject, including chained segments, so a
        /// cancelled chain never reaches its completion event.
        /// </summary>
        public void KillTween()
        {
            LeanTween.cancel(targetTransform.gameObject);
        }

        public void TweenRotateZEuler(float zEuler)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            // Keeps the current local x and y Euler angles and animates only z.
            LeanTween.rotateLocal(targetTransform.gameObject,
                new Vector3(targetTransform.localEulerAngles.x, targetTransform.localEulerAngles.y, zEuler), defaultDuration)
                .setEase(easeType)
                .setOnComplete(FireOnCompleted);
        }

        public void TweenLocalScale(float factor)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            // Sets all three local scale axes to the same factor, so 2 doubles the object
            // uniformly.
            LeanTween.scale(targetTransform.gameObject, new Vector3(factor, factor, factor), defaultDuration)
                .setEase(easeType)
                .setOnComplete(FireOnCompleted);
        }

        public void TweenLocalScaleX(float factor)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            // Only x changes; y and z are read once at start and kept as targets.
            LeanTween.scale(targetTransform.gameObject, new Vector3(factor, targetTransform.localScale.y, targetTransform.localScale.z), defaultDuration)
                .setEase(easeType)
                .setOnComplete(FireOnCompleted);
        }

        public void TweenMoveWorldPos(Vector3 destination)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            LeanTween.move(targetTransform.gameObject, destination, defaultDuration)
                .setEase(easeType)
                .setOnComplete(FireOnCompleted);
        }

        /// <summary>
        /// Destination is relative to the parent, unlike TweenMoveWorldPos which uses world space.
        /// </summary>
        public void TweenMoveLocalPos(Vector3 destination)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            LeanTween.moveLocal(targetTransform.gameObject, destination, defaultDuration)
                .setEase(easeType)
                .setOnComplete(FireOnCompleted);
        }

        public void ExecuteTransformReferenceTween()
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            // The kill above runs even when there is no reference pair, so an existing tween can
            // be stopped without a new one starting.
            if (transformReferenceTween == null)
            {
                return;
            }

            // The jump to from happens immediately, before the first tween frame.
            targetTransform.position = transformReferenceTween.from.position;

            LeanTween.move(targetTransform.gameObject, transformReferenceTween.to.position, defaultDuration)
                .setEase(easeType)
                .setOnComplete(FireOnCompleted);
        }

        public void TweenMoveLocalY(float value)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            // Only local y is animated; x and z are taken from the current local position at the
            // start.
            LeanTween.moveLocal(targetTransform.gameObject, 
                new Vector3(targetTransform.localPosition.x, value, targetTransform.localPosition.z), defaultDuration)
                .setEase(easeType)
                .setOnComplete(FireOnCompleted);
        }

        public void TweenMoveLocalPoses(Vector3[] destinations)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            // Each point gets an equal share of time regardless of distance: defaultDuration 2
            // with 4 points gives 0.5 seconds per point.
            float durationPerPosition = defaultDuration / destinations.Length;

            // An empty array starts no tween and raises no completion event.
            if (destinations.Length > 0)
            {
                ChainMoveLocalRecursive(destinations, durationPerPosition, 0, destinations.Length - 1, true);
            }
        }

        public void TweenMoveWorldPoses(Vector3[] destinations)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            float durationPerPosition = defaultDuration / destinations.Length;

            if (destinations.Length > 0)
            {
                // Passes false, so the shared chain method uses world-space moves here.
                ChainMoveLocalRecursive(destinations, durationPerPosition, 0, destinations.Length - 1, false);
            }
        }

        /// <summary>
        /// Starts the tween for currentIndex and, from that tween's completion callback, calls
        /// itself for the next index. Once the index passes maxIndex it raises the completion
        /// event, so segments run strictly one after another. These segments use LeanTween's
        /// default ease, not easeType.
        /// </summary>
        private void ChainMoveLocalRecursive(Vector3[] destinations, float duration, int currentIndex, int maxIndex, bool localMode)
        {
            if (currentIndex > maxIndex)
            {
                FireOnCompleted();
                return;
            }

            if (localMode)
            {
                LeanTween.moveLocal(targetTransform.gameObject, destinations[currentIndex], duration)
                    .setOnUpdate(progress =>
                    {
                        // Adds the time of finished segments to the current segment's progress
                        // scaled by one segment's duration; with 0.5 s segments at index 2 and
                        // progress 0.5 this reports 1.0 + 0.25 = 1.25.
                        reportMovementEvent.Invoke((duration * currentIndex) + (progress * duration));
                    })
                    .setOnComplete(() =>
                    {
                        ChainMoveLocalRecursive(destinations, duration, currentIndex + 1, maxIndex, localMode);
                    });
            }
            else
            {
                LeanTween.move(targetTransform.gameObject, destinations[currentIndex], duration)
                    .setOnUpdate(progress =>
                    {
                        reportMovementEvent.Invoke((duration * currentIndex) + (progress * duration));
                    })
                    .setOnComplete(() =>
                    {
                        ChainMoveLocalRecursive(destinations, duration, currentIndex + 1, maxIndex, localMode);
                    });
            }
        }

        /// <summary>
        /// Shared end point for all tweens here; it invokes the inspector event and every callback
        /// added through SetCompletedCallback.
        /// </summary>
        private void FireOnCompleted()
        {
            if (onCompletedEvent != null)
            {
                onCompletedEvent.Invoke();
            }
        }
    }
}
