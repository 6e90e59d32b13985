namespace ValbeTia.Quest.UI
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Moves the transform randomly around the position stored at StartShake, with a strength that
    /// falls each frame until it reaches zero.
    /// </summary>
    public class Shake : MonoBehaviour
    {
        [SerializeField]
        private float shakeDecay;
        [SerializeField]
        private float shakeItensity;
        [SerializeField]
        private Vector3 factor = new Vector3(1f, 1f, 1f);
        [SerializeField]
        private bool useLocal;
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
            // The strength drops by shakeDecay per second; for example, intensity 0.5 with decay 1
            // shakes for about half a second.
            if (this.currentShakeItensity > 0.0)
            {
                Vector3 vector = UnityEngine.Random.insideUnitSphere * this.currentShakeItensity;
                Vector3 vector2 = new Vector3(this.factor.x * vector.x, this.factor.y * vector.y, this.factor.z * vector.z);
                Vector3 vector3 = this.originPosition + vector2;
                if (this.useLocal)
                {
                    base.transform.localPosition = vector3;
                }
                else
                {
                    base.transform.position = vector3;
                }
                // The shake ends with the transform left at its last random offset; only StopShake
                // or Reset moves it back to the origin.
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
            // useLocal should not change during a shake, or the origin is written back in the
            // other coordinate space.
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
