/*
 * Draws a lightning bolt on a UI canvas from a launcher to a target. ShotTarget sets the target
 * and the flip choice, and Update then re-aims and stretches the bolt every frame until the target
 * becomes null, when the object hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class Fish_LightningEffect : MonoBehaviour
    {
        public Transform launcherTransform;

        public RectTransform lightningTransform;

        private Transform targetTransform;

        private Canvas parentCanvas;

        private bool flipC = false;

        private void Awake()
        {
            parentCanvas = GetComponentInParent<Canvas>();
        }


        void Start()
        {
            // Starts hidden; it appears once ShotTarget or Update finds a target.
            gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            // Unity's overloaded null check also treats a destroyed target as null, so the bolt
            // disappears when its target is gone.
            if (targetTransform != null)
            {
                UpdateLightningEffect();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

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
                gameObject.SetActive(false);
            }
        }

        private void UpdateLightningEffect()
        {
            gameObject.transform.position = launcherTransform.position;

            if(!flipC) {
                Vector2 posDistance = (Vector2)(targetTransform.position - launcherTransform.position);
                // Atan2 measures the angle from the +x axis, and subtracting 90 points the bolt's
                // local y axis, along which it stretches, at the target. A target straight above
                // gives 90 - 90 = 0.
                gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(posDistance.y, posDistance.x) * Mathf.Rad2Deg - 90f);
                // Dividing world distance by the canvas scale gives canvas units, then 0.85
                // shortens it: distance 5 at scale 0.01 gives 500 × 0.85 = 425.
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, posDistance.magnitude / parentCanvas.transform.localScale.y * 0.85f);
            }
            else {
                Vector2 posDistance = (Vector2)(targetTransform.position - launcherTransform.position);
                // The flipped case turns the bolt a further half turn.
                gameObject.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(posDistance.y, posDistance.x) * Mathf.Rad2Deg - 90f - 180f);
                lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, posDistance.magnitude / parentCanvas.transform.localScale.y * 0.85f);
            }
            gameObject.SetActive(true);
            
        }
    }
}
