/*
 * Plays frame-by-frame sprite animations defined as keyed sprite lists with a frame rate, and
 * leaves it to subclasses where the sprite and size are applied. Awake runs OnInit, captures the
 * default size and sprite, and computes each clip's total length. TriggerAnimation shows the first
 * frame and starts the clock, Update picks the frame from elapsed Time.time, and StopAnimation
 * restores the default sprite. A non-looping clip stops on its last frame and fires its one-shot
 * callback, then onAnimationPlayFinished. A looping clip restarts its clock each cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// Swapping a series of sprites to create a complete animation
    /// </summary>
    public abstract class SpriteSwappingAnimation : MonoBehaviour
    {

        [SerializeField]
        private AnimationProperties[] animationPropertieses;
        /// <summary>
        /// Index of the frame last applied. Update compares against it, so sprites are set only
        /// when the frame changes.
        /// </summary>
        private int animationExecuteIndex;
        private AnimationProperties currentAnimation;
        private Coroutine currentCoroutine;
        private Sprite defaultSprite;
        private Vector2 imageComponentDefaultSize;
        /// <summary>
        /// Time.time at which the current cycle began. Frame progress is measured from it, so
        /// moving it earlier through OffsetTime or the setter jumps the animation forward.
        /// </summary>
        private float iterationStartTime;
        private bool playing;

        /// <summary>
        /// Callback given for a single trigger. It is cleared before it runs, so a callback that
        /// triggers a new animation can install its own.
        /// </summary>
        private Action animationPlayFinishedOneOffCallback;
        public Action<string> onAnimationPlay;
        public Action onAnimationStop;
        public Action onAnimationPlayFinished;


        public float IterationStartTime
        {
            get { return iterationStartTime; }
            set { iterationStartTime = value; }
        }


        private void Awake()
        {
            OnInit();
            imageComponentDefaultSize = CaptureDefaultSize();

            // A defaultSprite already set through SetAnimationPropertieses is kept instead of the
            // component's current sprite.
            if (defaultSprite == null)
            {
                defaultSprite = CaptureDefaultSprite();
            }

            InitializeAnimationProperties();
        }

        protected abstract void OnInit();
        protected abstract Vector2 CaptureDefaultSize();
        protected abstract Sprite CaptureDefaultSprite();

        protected abstract void ExecuteSetSize(Vector2 targetSize);
        protected abstract void ExecuteApplySprite(Sprite targetSprite);

        /// <summary>
        /// Appends the given clips after those already configured instead of replacing them, then
        /// recomputes clip lengths. The default sprite is replaced even when the new one is null.
        /// </summary>
        public void SetAnimationPropertieses(AnimationProperties[] animationPropertieses, Sprite defaultSprite)
        {
            this.defaultSprite = defaultSprite;

            if (this.animationPropertieses != null && this.animationPropertieses.Length > 0)
            {
                List<AnimationProperties> properties = new List<AnimationProperties>(this.animationPropertieses);

                for (int a = 0; a < animationPropertieses.Length; a++)
                {
                    properties.Add(animationPropertieses[a]);
                }

                this.animationPropertieses = properties.ToArray();
            }
            else
            {
                this.animationPropertieses = animationPropertieses;
            }

            InitializeAnimationProperties();
        }

        /// <summary>
        /// totalTimeLength = sprite count / frameRate. Example: 12 sprites at 24 fps give 0.5 s. A
        /// clip with a frameRate of 0 keeps whatever totalTimeLength it already had.
        /// </summary>
        private void InitializeAnimationProperties()
        {
            if (animationPropertieses == null)
            {
                return;
            }

            for (int a = 0; a < animationPropertieses.Length; a++)
            {
                if (animationPropertieses[a].frameRate != 0)
                {
                    animationPropertieses[a].totalTimeLength = (1 / animationPropertieses[a].frameRate) * animationPropertieses[a].sprites.Length;
                }
            }
        }

        public void TriggerAnimation()
        {
            if (animationPropertieses == null || animationPropertieses.Length <= 0) return;

            TriggerAnimation(animationPropertieses[0]);
        }


        /// <summary>
        /// index must be valid for the configured clips.
        /// </summary>
        public void TriggerAnimation(int index)
        {
            TriggerAnimation(animationPropertieses[index]);
        }

        public void TriggerAnimation(string key)
        {
            TriggerAnimation(key, null);
        }


        /// <summary>
        /// Ignores the request while any animation is playing, whatever its key.
        /// </summary>
        public void TriggerAnimationIfNotPlaying(string key)
        {
            if (playing) return;

            TriggerAnimation(key);
        }

        /// <summary>
        /// An unknown key resolves to null, and the private overload logs it.
        /// </summary>
        public void TriggerAnimation(string key, Action finishedCallback=null)
        {
            TriggerAnimation(GetAnimationProperties(key), finishedCallback);
        }

        private void TriggerAnimation(AnimationProperties targetAnimation, Action finishedCallback=null)
        {
            // Checked before it is set, so an unknown key leaves the current animation and the
            // playing flag as they were.
            if (targetAnimation == null)
            {
                Debug.LogError(gameObject + " trying to play animation that is not existed");
                return;
            }

            currentAnimation = targetAnimation;

            if (playing)
            {
                animationPlayFinishedOneOffCallback = null;
            }

            // A retrigger replaces any pending callback without calling it, so the interrupted
            // animation's callback is dropped.
            animationPlayFinishedOneOffCallback = finishedCallback;

            // Set to 0 to match the first sprite applied below, so Update does not apply it again.
            animationExecuteIndex = 0;
            iterationStartTime = Time.time;

            // A non-zero fixedSize is applied once at start, and StopAnimation restores the
            // captured default for such clips.
            if (currentAnimation.fixedSize != Vector2.zero)
            {
                ExecuteSetSize(currentAnimation.fixedSize);
            }

            // Needs at least one sprite. In the first cycle, frame 0 does not get native sizing,
            // because useNativeSize applies only when Update changes frame.
            ExecuteApplySprite(currentAnimation.sprites[0]);
            playing = true;

            if (onAnimationPlay!=null)
            {
                onAnimationPlay(currentAnimation.key);
            }
        }

        /// <summary>
        /// Restores the default sprite, and the default size only when the clip had a fixedSize.
        /// Sizes set by useNativeSize stay until ResetSize. onAnimationStop fires even when nothing
        /// was playing.
        /// </summary>
        public void StopAnimation()
        {
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }

            if (currentAnimation!=null && currentAnimation.fixedSize != Vector2.zero)
            {
                ExecuteSetSize(imageComponentDefaultSize);
            }

            currentAnimation = null;
            playing = false;
            ExecuteApplySprite(defaultSprite);

            if (onAnimationStop != null)
            {
                onAnimationStop();
            }
        }

        /// <summary>
        /// currentAnimation stays set after a non-looping clip finishes, so stopping by key still
        /// acts then.
        /// </summary>
        public void StopAnimation(string specificKey)
        {
            if (this.currentAnimation != null && this.currentAnimation.key == specificKey)
            {
                StopAnimation();
            }
        }

        /// <summary>
        /// Stops the current clip unless it has the given key. Does nothing when no clip has been
        /// triggered.
        /// </summary>
        public void StopAnimationExclude(string specificKey)
        {
            if (this.currentAnimation != null && this.currentAnimation.key!=specificKey)
            {
                StopAnimation();
            }
        }

        public void ResetSize()
        {
            ExecuteSetSize(imageComponentDefaultSize);
        }

        /// <summary>
        /// Moves the cycle start earlier by time seconds, which advances the animation. Example:
        /// 0.25 s on a 0.5 s clip jumps to halfway, and Update applies the new frame on its next
        /// run.
        /// </summary>
        public void OffsetTime(float time)
        {
            iterationStartTime -= time;
        }

        /// <summary>
        /// Needs a current animation. Because a finished non-looping clip also resets the clock,
        /// the value counts up from 0 again after the end.
        /// </summary>
        public float GetCurrentTimeProgression()
        {
            return (Time.time - iterationStartTime) / currentAnimation.totalTimeLength;
        }

        private void Update()
        {
            if (playing)
            {
                // Frame = floor(sprite count × progress), clamped to the last frame. Example: 8
                // sprites, a 1 s clip and 0.3 s elapsed give progress 0.3 and frame 2.
                var progress = (Time.time - iterationStartTime) / currentAnimation.totalTimeLength;
                var expectedIndex = Mathf.FloorToInt(currentAnimation.sprites.Length * progress);

                if (expectedIndex >= currentAnimation.sprites.Length)
                {
                    expectedIndex = currentAnimation.sprites.Length - 1;
                }

                if (animationExecuteIndex != expectedIndex)
                {
                    animationExecuteIndex = expectedIndex;
                    ExecuteApplySprite(currentAnimation.sprites[animationExecuteIndex]);

                    if (currentAnimation.useNativeSize)
                    {
                        ExecuteSetSize(currentAnimation.sprites[animationExecuteIndex].rect.size);
                    }
                }

                // At the end of a cycle the clock restarts. A looping clip wraps to frame 0 on the
                // next frame, while a non-looping clip stays on its last frame.
                if (progress >= 1)
                {
                    iterationStartTime = Time.time;
                    if (!currentAnimation.looping)
                    {
                        playing = false;

                        if (animationPlayFinishedOneOffCallback != null)
                        {
                            var finishedCallback = animationPlayFinishedOneOffCallback;
                            animationPlayFinishedOneOffCallback = null;
                            finishedCallback();
                        }

                        if (onAnimationPlayFinished != null)
                        {
                            onAnimationPlayFinished();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first clip with the key, or null.
        /// </summary>
        private AnimationProperties GetAnimationProperties(string key)
        {
            for (int a = 0; a < animationPropertieses.Length; a++)
            {
                if (animationPropertieses[a].key == key)
                {
                    return animationPropertieses[a];
                }

            }

            return null;
        }


        [Serializable]
        public class AnimationProperties
        {
            public string key;
            public float frameRate;
            public bool looping;
            public bool useNativeSize;
            /// <summary>
            /// Vector2.zero means no fixed size.
            /// </summary>
            public Vector2 fixedSize;
            public Sprite[] sprites;

            /// <summary>
            /// Computed by InitializeAnimationProperties instead of being edited in the inspector.
            /// </summary>
            [HideInInspector]
            public float totalTimeLength;
        }
    }
}
