/*
 * Runs a pick game that reveals the jackpot prize. InitializeJackpot returns at once through the
 * callback when there is no prize. Otherwise it shows the help page, fades the canvas in, starts
 * the music, stores the prize and prepares the board. Each tile click is accepted once: it draws a
 * collectable from jackpotHandler, gives the tile that collectable's sprite, plays the reveal and
 * flag animations, and advances the progress bar. Further clicks are disabled once the required
 * count is reached. ChangeLanguage swaps every revealed sprite to the matching sprite of the new
 * language set.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3500FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public new CollectableSprite chineseCollectableSprite;
        public new CollectableSprite englishCollectableSprite;

        [Space(10f)]
        public string[] effectAnimation;
        public GameObject[] continueButton;
        /// <summary>
        /// Seconds that ShowCollectableAtProgressionBar waits before the base class places the
        /// collectable on the bar.
        /// </summary>
        public float delayProgressSprite = 2f;

        protected override void Awake()
        {
            base.Awake();

            // Starts fully transparent at local z -2000; InitializeJackpot fades the canvas in.
            GetComponent<CanvasGroup>().alpha = 0;
            this.transform.localPosition = new Vector3(0, 0, -2000);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction)
        {
            // A type of -1 or a prize of zero or less skips the game entirely, so the caller
            // continues straight away.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            HelpManagerV3.GetInstance().Show(8, true);

            if (jackpotIntroSfx != null) audioManager.PlaySfx(jackpotIntroSfx);
            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);

            gameObject.GetComponent<CanvasGroup>().alpha = 0;

            // Tween tied to jackpotGame that raises the canvas alpha from 0 to 1 over 1 second.
            LeanTween.value(jackpotGame, 0, 1, 1).setOnUpdate((float alpha)=>
            {
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });
                
            PlayJackpotBGM();

            // Stored before PrepareJackpotGame so the board is set up with the prize it must
            // reveal.
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType, 12, 3);
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);

        }

        /// <summary>
        /// The revealed item starts invisible and 6 units below its place. After 1 s it fades in
        /// and rises back, e.g. at value 0.5 it is half visible and 3 units below.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);

            var defaultPosition = collectable.transform.localPosition;
            var effectStartingPost = new Vector3(0f, -6f, 0f);

            collectable.transform.localPosition = (defaultPosition + (effectStartingPost));

            LeanTween.delayedCall(this.gameObject, 1f, () =>
            {
                LeanTween.value(this.gameObject, 0, 1, 1)
                .setOnUpdate((float value) =>
                {
                    collectable.GetComponent<Image>().SetAlpha(value);
                    collectable.transform.localPosition = defaultPosition + effectStartingPost * (1 - value);
                })
                .setOnComplete(() =>
                {
                    // Snaps to the exact stored position in case the eased curve does not land on
                    // it.
                    collectable.transform.localPosition = defaultPosition;
                })
                .setEase(CommonFunction.CreateAnimationCurve());
            });
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Ignores repeat clicks on the same tile and any click after the limit has been
            // reached.
            if (selection[index].hasClicked || disableClick) return;
            selection[index].hasClicked = true;

            // Removes the button's listeners so this tile cannot call back in again.
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // Pre-increment: with totalClickNeeded 3, the third click sets disableClick yet still
            // finishes its own reveal below.
            disableClick = (++clickCounter >= jackpotHandler.totalClickNeeded);

            var clickedCollectable = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            if (selection[index].collectable != null) selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(clickedCollectable);

            ClickableRespond(selection[index].clickable);
            if (selection[index].collectable != null) CollectableRespond(selection[index].collectable);
            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
                // The effect's "Flag" child plays the animation state that matches the drawn type.
                selection[index].effect.transform.Find("Flag").GetComponent<Animator>().Play(effectAnimation[(int)clickedCollectable]);
            }

            if (onClickClickableSfx != null) audioManager.PlaySfx(onClickClickableSfx);

            // Called last so the bar sees the same collectable that the tile now shows.
            UpdateProgressionBar(clickedCollectable);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            var effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Effects spawned on the progress bar are drawn at half size.
            effect.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            return effect;
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Tied to the collectable, so the base placement runs only after the delay.
            LeanTween.delayedCall(collectable, delayProgressSprite, () => {
                base.ShowCollectableAtProgressionBar(collectable);
            });
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            CollectableSprite otherLanguageCollectableSprite = null;

            // EN and CN select their own sprite sets; no other locale is mapped here.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    otherLanguageCollectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    otherLanguageCollectableSprite = chineseCollectableSprite;
                    break;
            }

            // Each tile is matched by sprite name against the current set and swapped for the
            // counterpart in the new set; tiles that match none of the four names keep their
            // sprite.
            for (var i = 0; i < selection.Length; i++)
            {
                var selectedSprite = selection[i].collectable.GetComponent<Image>();
                if (selectedSprite.sprite.name == collectableSprite.grandSprite.name)
                {
                    selectedSprite.sprite = otherLanguageCollectableSprite.grandSprite;
                }
                else if (selectedSprite.sprite.name == collectableSprite.majorSprite.name)
                {
                    selectedSprite.sprite = otherLanguageCollectableSprite.majorSprite;
                }
                else if (selectedSprite.sprite.name == collectableSprite.minorSprite.name)
                {
                    selectedSprite.sprite = otherLanguageCollectableSprite.minorSprite;
                }
                else if (selectedSprite.sprite.name == collectableSprite.miniSprite.name)
                {
                    selectedSprite.sprite = otherLanguageCollectableSprite.miniSprite;
                }

            }

            // Assigned after the loop because the loop must compare against the old set's names.
            collectableSprite = otherLanguageCollectableSprite;

        }

        protected override void ResetGame()
        {
            base.ResetGame();
        }
    }
}
