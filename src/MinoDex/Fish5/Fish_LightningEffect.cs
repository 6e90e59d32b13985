/*
 * Draws a lightning beam from a launcher to a target. ShotTarget sets the target and a flip flag.
 * While a target is set, Update re-aims and re-stretches the beam every frame so it follows a
 * moving target, and once the target is null the object deactivates itself. Start hides it at
 * first.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class Fish_LightningEffect : MonoBehaviour
    {
        public Transform launcherTransform;
        public RectTransform lightningTransform;

        private Canvas parentCanvas;
        private Transform targetTransform = null;
        private bool flipC = false;

        void Awake()
        {
            parentCanvas = GetComponentInParent<Canvas>();
        }

        void Start()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Under Unity's overloaded ==, a destroyed target also compares equal to null, so the beam
        /// hides itself when its target is gone.
        /// </summary>
        void Update()
        {
            if (targetTransform != null)
            {
                UpdateLightningEffect();
            }
            else
            {
                this.gameObject.SetActive(false);
                return;
            }
        }

        /// <summary>
        /// An inactive object gets no Update calls, so this call is what reactivates the effect,
        /// through UpdateLightningEffect. Passing null hides it instead.
        /// </summary>
        public void ShotTarget(Transform target, bool flip)
        {
            targetTransform = target;
            flipC = flip;
            if (targetTransform != null)
            {
                UpdateLightningEffect();
            }
            else
            {
                this.gameObject.SetActive(false);
                return;
            }
        }

        void UpdateLightningEffect()
        {
            this.gameObject.SetActive(true);
            this.gameObject.transform.position = launcherTransform.position;
            if (!flipC)
            {
                Vector2 diff = (targetTransform.position - launcherTransform.position);
                // Atan2 gives the angle of the launcher-to-target vector measured from the x axis,
                // and subtracting 90 lines up the object's up axis with it. Example: a target
                // straight to the right gives 0 - 90 = -90.
                this.gameObject.transform.eulerAngles =
                    new Vector3(0, 0, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90f);
                // Divides the world distance by the canvas scale to get canvas units, then scales
                // by 0.85. Example: distance 10 with canvas scale 0.01 gives height 850.
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x,
                    diff.magnitude / parentCanvas.transform.localScale.y * 0.85f);
            }
            else
            {
                Vector2 diff = (targetTransform.position - launcherTransform.position);
                this.gameObject.transform.eulerAngles =
                    new Vector3(0, 0, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90f - 180f);
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x,
                    diff.magnitude / parentCanvas.transform.localScale.y * 0.85f);
            }
        }
    }
}
