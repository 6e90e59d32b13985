/*
 * Runs a pick-style jackpot bonus for one room. The panel fades in and the player taps hidden
 * selections. Each tap draws a collectable type from jackpotHandler, reveals its sprite with a
 * delayed rise and fade-in, and feeds the progression bar. InitializeJackpot must run first: it
 * stores the jackpot type, win amount and completion callback, then calls PrepareJackpotGame. Taps
 * stop once clickCounter reaches jackpotHandler.totalClickNeeded. The collectableSprite field is
 * shared state: OnClickSelectionRespond reads it to pick sprites, and ChangeLanguage swaps it and
 * every sprite already shown to the English or Chinese set.
 */
namespace ValbeTia.SlotMachine.Game
{
	using System;
    using LeanTween = global::LeanTween;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;
	using ValbeTia.Utils;

	public class Room3700FlipThreeJackpotGame : FlipThreeJackpotGame
	{
		[Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        [Space(10)]
		public string[] effectAnimation;
        public GameObject[] continueButton;
        public float delayProgressSprite = 2f;

        /// <summary>
        /// The panel starts fully transparent and at local z -2000, so the later fade-in begins
        /// from nothing.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Reset Alpha for Animating
            GetComponent<CanvasGroup>().alpha = 0;
            transform.localPosition = new Vector3(0, 0, -2000);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            // A jackpotType of -1 or a non-positive amount means there is nothing to play. The
            // callback runs at once and no panel is shown.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            //to make sure help index already changed and popup wont need to be closed manually
            HelpManagerV3.GetInstance().Show(11, true);
            
            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx);
            }

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            // Alpha is forced back to 0 before the one-second tween drives the CanvasGroup from 0
            // to 1 every frame.
            this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.value(jackpotGame, 0f, 1f, 1f).setOnUpdate((float alpha) =>
            {
                this.gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });

            // Kept on the instance. On this path onFinishedAction is not called here, unlike in
            // the early return above.
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;

            // Customize Flip Three Jackpot Game here
            PrepareJackpotGame(jackpotType, 12, 3);

            PlayJackpotBGM();
        }

        protected override void SetSelectionChildrenIndex()
        {
            // Panel 1
            SetupSelection(0, 2, 1);
        }

		/// <summary>
		/// The collectable starts transparent and 6 units below its place. After a one-second delay
		/// it fades in over one second while rising. At value 0.5 the offset is (0,-3,0). On
		/// completion it is set exactly to the stored position.
		/// </summary>
		protected override void CollectableRespond(GameObject collectable)
        {
			collectable.SetActive(true);
			collectable.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			Vector3 defaultPosition = collectable.transform.localPosition;
			Vector3 effectStartingPost = new Vector3(0, -6, 0);
			collectable.transform.localPosition = defaultPosition + effectStartingPost;

			LeanTween.delayedCall(gameObject, 1f, () => 
			LeanTween.value(this.gameObject, 0, 1, 1f).
				setOnUpdate((float value) => 
				{
					CommonFunction.SetAlpha(collectable.GetComponent<Image>(), value);
					collectable.transform.localPosition = defaultPosition + effectStartingPost * (1 - value);
				}).setOnComplete(() => {
					collectable.transform.localPosition = defaultPosition;
					}).setEase(CommonFunction.CreateAnimationCurve(0f, 0f)));
		}

		/// <summary>
		/// A second tap on the same selection, or any tap after the limit, returns early. Listeners
		/// are removed so the button cannot fire again.
		/// </summary>
		protected override void OnClickSelectionRespond(int index)
        {
			if (selection[index].hasClicked || disableClick)
				return;

			selection[index].hasClicked = true;
			selection[index].buttonComponent.onClick.RemoveAllListeners();

			// The pre-increment counts this tap first. With totalClickNeeded 3, the third tap sets
			// disableClick true, yet that tap's own reveal still runs below.
			disableClick = (++clickCounter >= jackpotHandler.totalClickNeeded);
            selection[index].clickable.transform.parent.GetComponent<Animator>().Play("click");
			// The result is drawn from the handler when the tap happens. The tapped index is not
			// passed in, so it does not decide the outcome.
			JackpotGameManagerV2.CollectableType winType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
			if (selection[index].collectable != null)
				selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(winType);

			ClickableRespond(selection[index].clickable);
			if (selection[index].collectable != null)
				CollectableRespond(selection[index].collectable);
			if (selection[index].effect != null)
				EffectRespond(selection[index].effect);
			
			if (onClickClickableSfx != null)
			{
				audioManager.PlaySfx(onClickClickableSfx);
			}

			// The bar receives the same drawn type that the revealed sprite shows.
			UpdateProgressionBar(winType);
		}

		/// <summary>
		/// Uses the same one-second delay as the collectable reveal, so the effect appears together
		/// with it.
		/// </summary>
		protected override void EffectRespond(GameObject effect)
        {
            LeanTween.delayedCall(gameObject, 1, () => { effect.SetActive(true); });
        }


        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Halves the x and y scale of the effect built by the base class.
            effect.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            return effect;
        }

        /// <summary>
        /// Saves the current scale and zeroes it before the base call. It then tweens back to the
        /// saved scale over 0.5 s.
        /// </summary>
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            Vector3 regularScale = collectable.transform.localScale;
            collectable.transform.localScale = new Vector3(0f, 0f, 0f);
            base.ShowCollectableAtProgressionBar(collectable);

            LeanTween.scale(collectable, regularScale, 0.5f);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            CollectableSprite chosencollectableSprite = null;
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    chosencollectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    chosencollectableSprite = chineseCollectableSprite;
                    break;
            }

            // Each shown sprite is matched by name against the four tiers of the old set and
            // replaced with the same tier from the chosen set. This must run before
            // collectableSprite is reassigned, because the comparison needs the old names.
            for (int i = 0; i < selection.Length; i++)
            {
                Image imageComponent = selection[i].collectable.GetComponent<Image>();
                if (imageComponent.sprite.name == collectableSprite.grandSprite.name)
                {
                    imageComponent.sprite = chosencollectableSprite.grandSprite;
                }
                else if (imageComponent.sprite.name == collectableSprite.majorSprite.name)
                {
                    imageComponent.sprite = chosencollectableSprite.majorSprite;
                }
                else if (imageComponent.sprite.name == collectableSprite.minorSprite.name)
                {
                    imageComponent.sprite = chosencollectableSprite.minorSprite;
                }
                else if (imageComponent.sprite.name == collectableSprite.miniSprite.name)
                {
                    imageComponent.sprite = chosencollectableSprite.miniSprite;
                }
            }
            collectableSprite = chosencollectableSprite;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
        }
    }
}
