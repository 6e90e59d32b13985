/*
 * Draws a beam from a launcher to a target on a UI canvas and keeps a looped shooting sound going
 * while the beam is shown. ShotTarget sets the target, shows the object and starts the loop. While
 * the target exists, Update re-aims the beam each frame; once the target is gone, Update hides the
 * object, and hiding stops the loop through OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino
{
    public class Dino_LightningEffect : MonoBehaviour
    {
        public Transform launcherTransform;
        public RectTransform lightningTransform;
        public Sound shootSfx;

        private Transform targetTransform;

        private Canvas parentCanvas;

        // Use this for initialization
        void Start()
        {
            // The canvas is fetched before the object hides itself, because UpdateLightningEffect
            // divides by the canvas scale.
            parentCanvas = GetComponentInParent<Canvas>();
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            SoundManager soundManager = FindObjectOfType<SoundManager>();
            soundManager.StopLoop(shootSfx.clip);
        }

        // Update is called once per frame
        void Update()
        {
            if (targetTransform != null)
            {
                UpdateLightningEffect();
            }
            else
            {
                // A destroyed target compares equal to null in Unity, so the beam hides itself
                // once its target is removed.
                gameObject.SetActive(false);
            }
        }

        public void ShotTarget(Transform target)
        {
            targetTransform = target;
            if (targetTransform != null)
            {
                gameObject.SetActive(true);
                UpdateLightningEffect();

                SoundManager soundManager = FindObjectOfType<SoundManager>();
                soundManager.PlayLoop(shootSfx.clip, 1.0f, 1.0f);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void UpdateLightningEffect()
        {
            gameObject.transform.position = launcherTransform.position;

            Vector2 targetVector = targetTransform.position - launcherTransform.position;
            // Atan2 gives the angle from the x axis, and subtracting 90 degrees turns the beam's
            // local up axis toward the target. For example, a target straight above gives 90 - 90
            // = 0.
            gameObject.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(targetVector.y, targetVector.x) * Mathf.Rad2Deg - 90f);
            // Only the height changes. The world distance is divided by the canvas scale to get
            // canvas units, then taken at 85%. For example, a distance of 2 at scale 0.01 gives
            // 200 * 0.85 = 170.
            lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, targetVector.magnitude / parentCanvas.transform.localScale.y * 0.85f);
        }
    }
}
