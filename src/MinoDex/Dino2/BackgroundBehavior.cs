/*
 * Swaps the full-screen background between the sprites in bgSprite. A wave particle sweeps across
 * the screen while a fill wipe hands the picture from leftImage to rightImage. Start shows a
 * random sprite. ChangeBackground, which can also be triggered with the A key, moves to the next
 * sprite and wraps around at the end. The isTransition flag rejects new requests until the wave
 * tween finishes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino2
{
    public class BackgroundBehavior : MonoBehaviour
    {
        public Image leftImage;
        public Image rightImage;
        public ParticleSystem waveParticle;
        public float bgTransitionTime = 2f;
        public float waveExtraTime = 0.4f;
        public Vector3 wavePositionOffset;
        public Sprite[] bgSprite;

        private int spriteIndex;
        private bool isTransition;
        private Vector3 startPost;
        private Vector3 endPost;
        private float edgePosition = 3600f;

        void Start()
        {
            // With integer bounds Random.Range excludes the upper bound, so the index is always a
            // valid slot of bgSprite.
            spriteIndex = Random.Range(0, bgSprite.Length);
            leftImage.fillAmount = 1f;
            rightImage.fillAmount = 0f;
            leftImage.sprite = bgSprite[spriteIndex];
            waveParticle.gameObject.SetActive(false);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                ChangeBackground();
            }
        }

        public void ChangeBackground()
        {
            // isTransition is cleared only by the wave tween's completion at bgTransitionTime +
            // waveExtraTime, which ends after the fill tween.
            if (isTransition) return;
            spriteIndex++;
            if (spriteIndex >= bgSprite.Length) spriteIndex = 0;
            rightImage.sprite = bgSprite[spriteIndex];
            waveParticle.gameObject.SetActive(true);
            isTransition = true;
            // The wave keeps the speed of edgePosition per bgTransitionTime over the longer
            // duration: with 3600, 2 and 0.4 it goes from x 4320 to -4320 in 2.4 s.
            startPost = new Vector3(edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);
            endPost = new Vector3(-edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);
            LeanTween.value(gameObject, 0f, 1f, bgTransitionTime + waveExtraTime).setOnUpdate((float t) =>
            {
                waveParticle.transform.localPosition = startPost + (endPost - startPost) * t + wavePositionOffset;
            }).setOnComplete(() =>
            {
                isTransition = false;
                waveParticle.gameObject.SetActive(false);
            });


            // The wipe starts waveExtraTime / 2 late. With the defaults it runs from 0.2 s to 2.2
            // s inside the 2.4 s wave, so the wave leads and trails it.
            LeanTween.delayedCall(gameObject, waveExtraTime / 2, () =>
            {
                LeanTween.value(gameObject, 0f, 1f, bgTransitionTime).setOnUpdate((float t) =>
                {
                    leftImage.fillAmount = 1 - t;
                    rightImage.fillAmount = t;
                }).setOnComplete(() =>
                {
                    // The new sprite is copied to the left image and the fills are reset, so the
                    // next transition starts from the same layout.
                    leftImage.sprite = rightImage.sprite;
                    leftImage.fillAmount = 1;
                    rightImage.fillAmount = 0;
                });
            });
        }
    }
}
