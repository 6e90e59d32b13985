/*
 * Customises a pick-to-reveal jackpot game. InitializeJackpot either returns at once through the
 * callback or stores the type, amount and callback, prepares the board, starts audio and particles
 * and fades the canvas in after a delay. Each pick fades out its clickable image, while the
 * collectable and its effect appear 0.5 s later. DoJackpotWinHandler hands the stored callback to
 * Room1500JackpotWinAnimation and hides the game when that animation exits. ChangeLanguage swaps
 * collectable sprites between the English and Chinese sets by matching sprite names.
 */
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
	public class Room1500FlipThreeJackpotGame : FlipThreeJackpotGame 
	{
		[Header("Customization")]
		public float fadeDelayTime;
		public float fadeDuration;

		public Image mask;
		public ParticleSystem particle;

		public AudioClip explosionSfx;

		public GameObject revealEffect;

		public CollectableSprite chineseCollectableSprite;
		public CollectableSprite englishCollectableSprite;

		protected override void Awake()
		{
			base.Awake ();

			// The particle system is stopped after base setup so it stays idle until
			// InitializeJackpot plays it.
			if(particle != null) {
				particle.Stop ();
			}
		}

		protected override void ResetSelectionObject()
		{
			base.ResetSelectionObject ();
			// After the base reset, each collectable's image alpha goes back to its
			// defaultClickableAlpha.
			for(int i = 0; i < selection.Length; i++) {
				var color = selection[i].collectable.GetComponent<Image> ().color;
				color.a = selection[i].defaultClickableAlpha;
				selection[i].collectable.GetComponent<Image> ().color = color;
			}
		}

		public override void InitializeJackpot (int jackpotType, long jackpotWinAmount, System.Action onFinishedAction)
		{
			// A type of -1 or a non-positive amount means there is no game. The callback is
			// invoked directly, so it must be non-null, and nothing is shown.
			if (jackpotType == -1 || jackpotWinAmount <= 0) {
				onFinishedAction ();
				return;
			}

			this.jackpotType = jackpotType;
			this.jackpotWinAmount = jackpotWinAmount;
			// This callback is later passed to the win animation in DoJackpotWinHandler.
			this.onCompleteAction = onFinishedAction;

			PrepareJackpotGame (jackpotType, 12, 3);
			PlayJackpotBGM ();
			if (jackpotIntroSfx != null) {
				audioManager.PlaySfx (jackpotIntroSfx);
			}

			audioManager.EnterJackpot ();

			jackpotBackground.SetActive (true);
			jackpotGame.SetActive (true);

			if(particle != null) {
				particle.Play ();
			}

			// A CanvasGroup is required on this object. For example, with fadeDelayTime 1 and
			// fadeDuration 0.5 the game stays invisible for 1 s and reaches full alpha at 1.5 s.
			var group = gameObject.GetComponent<CanvasGroup> ();
			group.alpha = 0;
			LeanTween.delayedCall (this.gameObject, fadeDelayTime, () => {
				LeanTween.value (jackpotGame, 0f, 1f, fadeDuration).setOnUpdate ((float modifier) => {
					group.alpha = modifier;
				});
			});
		}

		protected override void SetSelectionChildrenIndex ()
		{
			SetupSelection (collectableIndex : 2, effectIndex : 1, clickableIndex : 0);
		}

		protected override void ClickableRespond (GameObject clickable)
		{
			audioManager.PlaySfx (explosionSfx);
			clickable.GetComponent<Image> ().TweenAlpha (1, 0, 1, 0);
		}

		protected override void CollectableRespond (GameObject collectable)
		{
			// The collectable appears 0.5 s after the pick, starting at alpha 0. Its animator is
			// switched off again 1 s later, leaving it on whatever frame it reached.
			LeanTween.delayedCall (this.gameObject, 0.5f, () => {
				collectable.SetActive (true);
				collectable.GetComponent<Animator> ().enabled = true;
				collectable.GetComponent<Image> ().color = new Color (1, 1, 1, 0);
				collectable.GetComponent<Image> ().TweenAlpha (0, 1, 0.5f, 0);
				LeanTween.delayedCall (this.gameObject, 1f, () => {
					collectable.GetComponent<Animator>().enabled = false;
				});
			});
		}

		protected override void EffectRespond (GameObject effect)
		{
			// The effect object is visible from 0.5 s to 2 s after the pick. The reveal particle
			// copy below starts at once and is destroyed after 5 s.
			LeanTween.delayedCall (this.gameObject, 0.5f, () => {
				effect.SetActive (true);
				LeanTween.delayedCall (this.gameObject, 1.5f, () => {
					effect.SetActive (false);
				});
			});
			var fx = GameObject.Instantiate<GameObject>(revealEffect);
			// Assigning transform.parent keeps the world transform. Position and local scale are
			// then set explicitly so the copy sits on the effect at unit local scale.
			fx.transform.parent = gameObject.transform;
			fx.transform.position = effect.transform.position;
			fx.transform.localScale = Vector3.one;
			fx.GetComponentInChildren<ParticleSystem> ().Play ();
			GameObject.Destroy (fx, 5f);
		}

		protected override void ShowCollectableAtProgressionBar (GameObject collectable)
		{
			// The alpha is set to 0 before activation so the collectable never flashes at full
			// opacity.
			collectable.GetComponent<Image> ().color = new Color (1, 1, 1, 0);
			collectable.SetActive (true);
			collectable.GetComponent<Image> ().TweenAlpha (0, 1, 0.2f, 0.6f);
		}

		protected override GameObject ShowEffectAtProgressionBar (GameObject effectPrefab, Vector3 position)
		{
			var fx = base.ShowEffectAtProgressionBar (effectPrefab, position);
			fx.transform.localScale = Vector3.one;

			return fx;
		}

		protected override void DoJackpotWinHandler ()
		{
			var animation = jackpotAnimation.GetComponent<Room1500JackpotWinAnimation> ();
			// The exit callback is registered before activation, so it is in place when the
			// animation ends. It hides the game, restores default audio and adds the jackpot
			// amount to the total win text.
			animation.SetCallBackOnExit (() => {
				jackpotGame.SetActive (false);
				jackpotBackground.SetActive (false);

				audioManager.EnterDefault ();
				SM_PlayControllerManager.Instance.UpdateTotalWinTxt (jackpotWinAmount);
			});
			jackpotAnimation.GetComponent<Room1500JackpotWinAnimation> ().ActivateJackpotAnimation (jackpotType, jackpotWinAmount, onCompleteAction);
		}

		public override void ChangeLanguage (LanguageData data)
		{
			base.ChangeLanguage (data);

			CollectableSprite currentCollectableSprite = null;
			// EN selects the English sprite set and CN the Chinese set.
			switch (data.localeCode)
			{
			case LocaleCode.EN:
				currentCollectableSprite = englishCollectableSprite;
				break;
			case LocaleCode.CN:
				currentCollectableSprite = chineseCollectableSprite;
				break;
			}

			for (int i = 0; i < selection.Length; i++) 
			{
				var image = selection[i].collectable.GetComponent<Image>();
				// Each image is matched by sprite name against the currently active set and
				// swapped for the same tier in the new set. Images matching none of the four tiers
				// are left as they are.
				if (image.sprite.name == collectableSprite.grandSprite.name) 
				{
					image.sprite = currentCollectableSprite.grandSprite;
				} 
				else if (image.sprite.name == collectableSprite.majorSprite.name) 
				{
					image.sprite = currentCollectableSprite.majorSprite;
				} 
				else if (image.sprite.name == collectableSprite.minorSprite.name) 
				{
					image.sprite = currentCollectableSprite.minorSprite;
				} 
				else if (image.sprite.name == collectableSprite.miniSprite.name) 
				{
					image.sprite = currentCollectableSprite.miniSprite;
				}
			}

			// The new set becomes active, so the next language change matches against its names.
			collectableSprite = currentCollectableSprite;
		}
	}
}
