/*
 * Swaps a background between sprites with a wipe, in which the right image fills in over the left
 * while a wave particle sweeps across. Pressing A or calling ChangeBackground starts one
 * transition, and the isTransition flag blocks further calls until the wave tween ends. At the
 * end, the left image takes the new sprite and the fills reset, so the next wipe starts from the
 * same layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class BackgroundBehavior : MonoBehaviour
    {
        public Image leftImage;
        public Image rightImage;
        public ParticleSystem waveParticle;

        public float bgTransitionTime = 2.0f;
        public float waveExtraTime = 0.4f;
        public Vector3 wavePositionOffset;

        public Sprite[] bgSprite;
        private int spriteIndex = 0;
        private float edgePosition = 3600;

        private bool isTransition = false;

        private Vector3 startPost;
        private Vector3 endPost;

        void Start()
        {
            spriteIndex = Random.Range(0, bgSprite.Length);
            leftImage.fillAmount = 1;
            rightImage.fillAmount = 0;
            leftImage.sprite = bgSprite[spriteIndex];

            waveParticle.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                ChangeBackground();
            }
        }

        public void ChangeBackground()
        {
            // The flag is cleared by the wave tween, which runs 2.4s by default and outlasts the
            // fill, which ends at 0.2s plus 2.0s.
            if (isTransition)
                return;

            spriteIndex++;
            if (spriteIndex >= bgSprite.Length)
                spriteIndex = 0;

            rightImage.sprite = bgSprite[spriteIndex];

            waveParticle.gameObject.SetActive(true);
            isTransition = true;
            // With the defaults, 3600 / 2.0 * 2.4 = 4320, so the wave crosses from 4320 to -4320
            // in 2.4s.
            startPost = new Vector3(edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);
            endPost = new Vector3(-edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);

            LeanTween.value(gameObject, 0, 1, bgTransitionTime + waveExtraTime).setOnUpdate((float t) =>
            {
                waveParticle.transform.localPosition = startPost + (endPost - startPost) * t + wavePositionOffset;
            }).setOnComplete(() =>
            {
                isTransition = false;
                waveParticle.gameObject.SetActive(false);
            });

            // Starting the fill after half the extra time centres it within the wave's run.
            LeanTween.delayedCall(gameObject, waveExtraTime / 2.0f, () =>
           {
               LeanTween.value(gameObject, 0, 1, bgTransitionTime).setOnUpdate((float t) =>
               {
                   leftImage.fillAmount = 1 - t;
                   rightImage.fillAmount = t;
               }).setOnComplete(() =>
               {
                   // Copying the sprite back before resetting the fills keeps the new background
                   // visible.
                   leftImage.sprite = rightImage.sprite;
                   leftImage.fillAmount = 1;
                   rightImage.fillAmount = 0;
               });
           });
        }
    }
}
