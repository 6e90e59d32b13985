/*
 * Changes the background sprite by filling rightImage, which holds the next sprite, over
 * leftImage, which holds the current one, while a wave particle sweeps across. ChangeBackground
 * can also be triggered with the A key. It advances the sprite index cyclically and starts two
 * LeanTween tweens. The wave moves for bgTransitionTime + waveExtraTime, while the fill starts
 * waveExtraTime/2 later and lasts bgTransitionTime, so the fill ends inside the wave's pass.
 * isTransition rejects new changes until the wave tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
	public class BackgroundBehavior : MonoBehaviour
	{
		public Image leftImage;
		public Image rightImage;

		public ParticleSystem waveParticle;
		public Vector3 wavePositionOffset;

		public Sprite[] bgSprite;
		private int spriteIndex;

		public float bgTransitionTime = 2f;
		public float waveExtraTime = 0.4f;

		private bool isTransition;
		private float edgePosition = 3600;

		private Vector3 startPost;
		private Vector3 endPost;

		// Use this for initialization
		void Start ()
		{
			spriteIndex = Random.Range (0, bgSprite.Length);
			leftImage.fillAmount = 1;
			rightImage.fillAmount = 0;

			leftImage.sprite = bgSprite [spriteIndex];
			waveParticle.gameObject.SetActive (false);
		}
	
		// Update is called once per frame
		void Update ()
		{
			if (Input.GetKeyDown (KeyCode.A))
			{
				ChangeBackground ();
			}
		}

		public void ChangeBackground ()
		{
			if (isTransition)
			{
				return;
			}

			spriteIndex++;
			if (spriteIndex >= bgSprite.Length)
			{
				spriteIndex = 0;
			}

			rightImage.sprite = bgSprite [spriteIndex];
			waveParticle.gameObject.SetActive (true);

			isTransition = true;

			// With the defaults (edge 3600, transition 2, extra 0.4), the wave runs from x = 1800
			// × 2.4 = 4320 to −4320. That keeps the speed the plain edge distance would have over
			// 2 s.
			startPost = new Vector3 ((edgePosition / bgTransitionTime) * (bgTransitionTime + waveExtraTime), 0f, 0f);
			endPost = new Vector3 (-(edgePosition / bgTransitionTime) * (bgTransitionTime + waveExtraTime), 0f, 0f);

			LeanTween.value (gameObject, 0f, 1f, (bgTransitionTime + waveExtraTime))
				.setOnUpdate ((float t) => {
					waveParticle.transform.localPosition = startPost + (endPost - startPost) * t + wavePositionOffset;
				})
				.setOnComplete (() => {
					isTransition = false;
					waveParticle.gameObject.SetActive (false);
				});

			LeanTween.delayedCall (gameObject, waveExtraTime / 2, () => {
				LeanTween.value (gameObject, 0f, 1f, bgTransitionTime)
					.setOnUpdate ((float t) => {
						leftImage.fillAmount = 1 - t;
						rightImage.fillAmount = t;
					})
					.setOnComplete (() => {
						leftImage.sprite = rightImage.sprite;
						leftImage.fillAmount = 1;
						rightImage.fillAmount = 0;
					});
			});
		}
	}
}
