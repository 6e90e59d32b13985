/*
 * Customizes the base flip-three jackpot pick game. The panel fades in, picked tiles fade and rise
 * into place, collected icons pop in at the progress bar, and the icon sprites follow the UI
 * language. InitializeJackpot starts a round and stores the finishing callback. Each click goes
 * through OnClickSelectionRespond, which draws a result from the jackpot handler, reveals it on
 * the tile and updates the progress bar. ChangeLanguage swaps already revealed sprites to the
 * matching set for the new locale.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3900FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        [Space(10)]
        public string[] effectAnimation;
        public GameObject[] continueButton;

        public float delayProgressSprite = 2f;

        /// <summary>
        /// Starts fully transparent and pushed back to z = -2000, so it stays invisible until
        /// InitializeJackpot fades it in.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            GetComponent<CanvasGroup>().alpha = 0f;
            transform.localPosition = new Vector3(0f, 0f, -2000f);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction)
        {
            // A type of -1 or a non-positive amount means no jackpot, so the callback runs at once
            // and no game is shown.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction.Invoke();
                return;
            }

            HelpManagerV3.GetInstance().Show(7, true);

            if(jackpotIntroSfx != null)
                audioManager.PlaySfx(jackpotIntroSfx);

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);

            gameObject.GetComponent<CanvasGroup>().alpha = 0f;
            // Fades the canvas group's alpha from 0 to 1 over one second.
            LeanTween.value(jackpotGame, 0, 1f, 1f)
            .setOnUpdate((float alpha) =>
            {
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType, 12, 3);
            PlayJackpotBGM();
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }

        /// <summary>
        /// The tile starts transparent 6 units below its resting spot and over one second fades in
        /// while rising; at value 0.5 it is at half alpha and 3 units low. On completion it is put
        /// back exactly at the stored position.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            Vector3 defaultPosition = collectable.transform.localPosition;

            Vector3 effectStartingPost = new Vector3(0f, -6f, 0f);
            collectable.transform.localPosition = defaultPosition + effectStartingPost;
            LeanTween.value(base.gameObject, 0f, 1f, 1f).setOnUpdate(delegate (float value)
            {
                CommonFunction.SetAlpha(collectable.GetComponent<Image>(), value);
                collectable.transform.localPosition = defaultPosition + effectStartingPost * (1f - value);
            }).setOnComplete(delegate
            {
                collectable.transform.localPosition = defaultPosition;
            })
                .setEase(CommonFunction.CreateAnimationCurve(0f, 0f));
        }

        /// <summary>
        /// Ignores repeat clicks on the same tile and any click once the click limit has been
        /// reached.
        /// </summary>
        protected override void OnClickSelectionRespond(int index)
        {
            if (selection[index].hasClicked || disableClick)
                return;

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // The counter is incremented before the comparison, so with a limit of 3 the third
            // click is still processed but disables every later click.
            disableClick = (++clickCounter) >= jackpotHandler.totalClickNeeded;

            // The picked type comes from the jackpot handler rather than from the tile, so any
            // tile can reveal any type.
            JackpotGameManagerV2.CollectableType pick = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            if(selection[index].collectable != null)
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(pick);

            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if(selection[index].effect != null)
                EffectRespond(selection[index].effect);
            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);

            this.UpdateProgressionBar(pick);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            var effect = base.ShowEffectAtProgressionBar(effectPrefab, position);

            effect.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

            return effect;
        }

        /// <summary>
        /// The icon is shrunk to zero before the base method places it, then grown back to its
        /// original scale over half a second.
        /// </summary>
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            var startScale = collectable.transform.localScale;
            collectable.transform.localScale = new Vector3(0f, 0f, 0f);
            base.ShowCollectableAtProgressionBar(collectable);

            LeanTween.scale(collectable, startScale, 0.5f);
        }

        /// <summary>
        /// Maps each revealed sprite to its counterpart in the new locale's set by matching sprite
        /// names against the current set. It then makes the new set current so later picks use it.
        /// Only EN and CN have sets here.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            //replace old resources with new ones
            CollectableSprite newcs = null;
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    newcs = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    newcs = chineseCollectableSprite;
                    break;
            }
            for (int i = 0; i < selection.Length; i++)
            {
                Image collectableComponent = selection[i].collectable.GetComponent<Image>();
                // Tiles whose sprite matches none of the four names are left unchanged.
                if (collectableComponent.sprite.name == collectableSprite.grandSprite.name)
                {
                    collectableComponent.sprite = newcs.grandSprite;
                }else if (collectableComponent.sprite.name == collectableSprite.majorSprite.name)
                {
                    collectableComponent.sprite = newcs.majorSprite;
                }
                else if (collectableComponent.sprite.name == collectableSprite.minorSprite.name)
                {
                    collectableComponent.sprite = newcs.minorSprite;
                }
                else if (collectableComponent.sprite.name == collectableSprite.miniSprite.name)
                {
                    collectableComponent.sprite = newcs.miniSprite;
                }
            }
            collectableSprite = newcs;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
        }
    }
}
