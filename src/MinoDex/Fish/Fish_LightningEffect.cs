/*
 * Draws a beam from a launcher to a target each frame. It places the beam at the launcher, turns
 * it toward the target and stretches its height to the distance. It hides itself whenever the
 * target is missing or destroyed.
 */
using UnityEngine;

namespace MinoDex.Fish {
    public class Fish_LightningEffect : MonoBehaviour {
        public Transform launcherTransform;
        public RectTransform lightningTransform;

        private Transform targetTransform;
        private Canvas parentCanvas;
        private bool flipC;

        private void Awake() {
            parentCanvas = GetComponentInParent<Canvas>();
        }

        void Start() {
            gameObject.SetActive(false);
        }

        void Update() {
            // A destroyed target compares equal to null in Unity, so the beam hides once its
            // target is gone.
            if (targetTransform != null) {
                UpdateLightningEffect();
            }
            else {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Passing null hides the beam right away. With flip set, the beam is turned a further 180
        /// degrees.
        /// </summary>
        public void ShotTarget(Transform target, bool flip) {
            targetTransform = target;
            flipC = flip;

            if (targetTransform != null) {
                UpdateLightningEffect();
            }
            else {
                gameObject.SetActive(false);
            }
        }

        void UpdateLightningEffect() {
            gameObject.SetActive(true);
            gameObject.transform.position = launcherTransform.position;
            if (!flipC) {
                Vector2 diff = targetTransform.position - launcherTransform.position;
                // Atan2 measures from +x, and subtracting 90 aims the sprite's +y axis at the
                // target, so a target straight above gives 0 degrees.
                gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90);
                // The world distance is divided by the canvas scale to get canvas units, then cut
                // to 85% of the full distance.
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, diff.magnitude / parentCanvas.transform.localScale.y * 0.85f);
            }
            else {
                Vector2 diff = targetTransform.position - launcherTransform.position;
                gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90 - 180);
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, diff.magnitude / parentCanvas.transform.localScale.y * 0.85f);
            }
        }

    }
}
