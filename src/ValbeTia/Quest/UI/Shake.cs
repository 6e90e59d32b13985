/*
 * Jitters a transform around the position captured when a shake starts. The offset shrinks over
 * time and can be limited per axis. StartShake records the origin and sets the strength. Update
 * then moves the transform each frame while strength is above zero, working in local or world
 * space according to useLocal. StopShake and Reset put the transform back at the recorded origin.
 */
namespace ValbeTia.Quest.UI
{
    using System;
    using UnityEngine;

    public class Shake : MonoBehaviour
    {
        [SerializeField]
        private float shakeDecay;
        [SerializeField]
        private float shakeItensity;
        /// <summary>
        /// Scales each axis of the random offset; a zero component keeps the transform still on
        /// that axis.
        /// </summary>
        [SerializeField]
        private Vector3 factor = new Vector3(1f, 1f, 1f);
        [SerializeField]
        private bool useLocal;
        /// <summary>
        /// Set only by StartShake, so Reset before any shake moves the transform to the zero
        /// vector.
        /// </summary>
        private Vector3 originPosition;
        private float currentShakeItensity;
        private float startShakeTime;

        public float StartShakeTime
        {
            get
            {
                return this.startShakeTime;
            }
        }

        private void Update()
        {
            // When strength falls to zero or below, the last offset stays in place; only Reset or
            // StopShake returns the transform to its origin.
            if (this.currentShakeItensity > 0.0)
            {
                Vector3 randomOffset = UnityEngine.Random.insideUnitSphere * this.currentShakeItensity;
                // Example: with factor (1, 0, 0), a random offset of (0.3, -0.2, 0.1) becomes
                // (0.3, 0, 0), a purely horizontal shake.
                Vector3 offset = new Vector3(this.factor.x * randomOffset.x, this.factor.y * randomOffset.y, this.factor.z * randomOffset.z);
                Vector3 shakenPosition = this.originPosition + offset;
                if (this.useLocal)
                {
                    base.transform.localPosition = shakenPosition;
                }
                else
                {
                    base.transform.position = shakenPosition;
                }
                // Linear decay per second. Starting at 2 with shakeDecay 4, the shake ends after
                // about 0.5 s; with shakeDecay 0 it never ends by itself.
                this.currentShakeItensity -= this.shakeDecay * Time.deltaTime;
            }
        }

        public void Reset()
        {
            if (this.useLocal)
            {
                base.transform.localPosition = this.originPosition;
            }
            else
            {
                base.transform.position = this.originPosition;
            }
        }

        public void StartShake()
        {
            this.startShakeTime = Time.time;
            this.originPosition = this.useLocal ? base.transform.localPosition : base.transform.position;
            this.currentShakeItensity = this.shakeItensity;
        }

        public void StopShake()
        {
            this.currentShakeItensity = 0f;
            this.Reset();
        }
    }
}
