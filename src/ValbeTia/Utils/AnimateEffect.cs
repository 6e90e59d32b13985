/*
 * Starts an endless LeanTween animation on its own object in Awake, chosen by animationType. The
 * choices are a rotation swinging between -swingDegree and +swingDegree, a scale pulse every
 * second, or a test pulse timed by testingOption. The animation is chosen once, so a later change
 * to animationType has no effect.
 */
using UnityEngine;

namespace ValbeTia.Utils
{
    public class AnimateEffect : MonoBehaviour
    {
        /// <summary>
        /// Only the TESTRepeat type reads these settings.
        /// </summary>
        [System.Serializable]
        public class AnimateEffectTesting
        {
            public LeanTweenType easeType = LeanTweenType.pingPong;
            public float repetitionDelay = 3;
            public float animateDuration = 0.5f;
        }

        public enum AnimationType
        {
            Swinging, // 0
            Scaling,
            TESTRepeat
        }

        public AnimationType animationType;

        [Header("For Testing")]
        public AnimateEffectTesting testingOption;

        [Header("Adjustment to TYPE")]
        public float swingDegree   = 30;

        public float scaleValue    = 1.05f;

        private void Awake()
        {
            switch (animationType)
            {
                case AnimationType.Swinging:
                    // Starting at -swingDegree lets the ping-pong tween to +swingDegree cover the
                    // full arc; with 30 the object swings from -30 to 30 degrees over 10 s each
                    // way.
                    gameObject.transform.localRotation = Quaternion.Euler(0, 0, -swingDegree);
                    Swinging();
                    break;

                case AnimationType.TESTRepeat:
                    TestRepeat();
                    break;

                case AnimationType.Scaling:
                    Scaling();
                    break;
            }
        }

        private void Swinging()
        {
            LeanTween.rotateZ(gameObject, swingDegree, 10).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
        }

        private void TestRepeat()
        {
            LeanTween.delayedCall(testingOption.repetitionDelay, () =>
            {
                Debug.Log("Test Delay Repeat");
                // The scale target here is a fixed 1.05, not scaleValue.
                LeanTween.scale(gameObject, Vector3.one * 1.05f, testingOption.animateDuration).setLoopPingPong(1).setEase(testingOption.easeType);
            }).setRepeat(-1);
        }

        private void Scaling()
        {
            // setRepeat(-1) repeats the delayed call forever, so a new pulse toward scaleValue
            // begins every second.
            LeanTween.delayedCall(1, () =>
            {
                LeanTween.scale(gameObject, Vector3.one * scaleValue, 1).setLoopPingPong(1).setEase(LeanTweenType.easeOutBounce);
            }).setRepeat(-1);
        }
    }
}
