/*
 * Swaps the screen background between the sprites in bgSprite with a left-to-right wipe, while a
 * wave particle sweeps across the screen to cover the seam. Start shows a random sprite fully on
 * leftImage. ChangeBackground loads the next sprite, wrapping around, into rightImage. It then
 * runs two LeanTween tweens: one moves the wave, and one, slightly delayed, grows rightImage's
 * fill while shrinking leftImage's. When the fill ends, the new sprite is copied back to leftImage
 * so the next change starts from the same layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4 {
    public class BackgroundBehavior : MonoBehaviour {
        public Image leftImage;
        public Image rightImage;
        public ParticleSystem waveParticle;
        public Vector3 wavePositionOffset;
        public Sprite[] bgSprite;
        public float bgTransitionTime = 2.0f;
        public float waveExtraTime = 0.4f;
        private int spriteIndex;
        private bool isTransition;
        /// <summary>
        /// Half-width of the wave's travel when the sweep lasts exactly bgTransitionTime; it is
        /// scaled up in ChangeBackground for the extra wave time.
        /// </summary>
        private float edgePosition = 3600;
        private Vector3 startPost, endPost;

        private void Start() {
            spriteIndex = Random.Range(0, bgSprite.Length);
            leftImage.fillAmount = 1;
            rightImage.fillAmount = 0;
            leftImage.sprite = bgSprite[spriteIndex];
            waveParticle.gameObject.SetActive(false);
        }

        private void Update() {
            if (Input.GetKeyDown(KeyCode.A)) {
                ChangeBackground();
            }
        }

        public void ChangeBackground() {
            // isTransition is cleared only when the wave tween ends. That tween is the longer one
            // (2.4 s against 2.0 s with the defaults), so a new change cannot start while either
            // tween still runs.
            if (isTransition) { return; }
            spriteIndex++;
            if (spriteIndex >= bgSprite.Length) { spriteIndex = 0; }
            rightImage.sprite = bgSprite[spriteIndex];
            waveParticle.gameObject.SetActive(true);
            isTransition = true;

            // The span is stretched so the wave keeps the same speed over the longer tween. With
            // the defaults, 3600 / 2 × 2.4 = 4320, so the wave runs from x = 4320 to x = −4320,
            // plus wavePositionOffset.
            startPost = new Vector3(edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);
            endPost = new Vector3(-edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);
            LeanTween.value(gameObject, 0, 1, bgTransitionTime + waveExtraTime).setOnUpdate((float t) => {
                waveParticle.transform.localPosition = startPost + (endPost - startPost) * t + wavePositionOffset;
            }).setOnComplete(() => {
                isTransition = false;
                waveParticle.gameObject.SetActive(false);
            });
            // Starting the fill half the extra time late (0.2 s by default) centres the 2.0 s wipe
            // inside the 2.4 s wave sweep.
            LeanTween.delayedCall(gameObject, waveExtraTime / 2, () => {
                LeanTween.value(gameObject, 0, 1, bgTransitionTime).setOnUpdate((float t) => {
                    leftImage.fillAmount = 1 - t;
                    rightImage.fillAmount = t;
                }).setOnComplete(() => {
                    // Moving the new sprite onto leftImage and resetting the fills restores the
                    // state Start set up, with left full and right empty.
                    leftImage.sprite = rightImage.sprite;
                    leftImage.fillAmount = 1;
                    rightImage.fillAmount = 0;
                });
            });
        }
    }
}
