/*
 * Runs a pick-style jackpot mini game with language-specific prize sprites. The object starts
 * invisible. InitializeJackpot either returns at once through the callback when there is no
 * jackpot, or stores the type, amount and callback, fades the canvas in and prepares the game.
 * Each click on a tile asks jackpotHandler for a collectable type, sets the tile's collectable and
 * effect sprites, animates them and advances the progression bar. Clicks stop once
 * totalClickNeeded picks are made. ChangeLanguage swaps revealed sprites to the matching ones of
 * the new language set. ResetGame clears tiles back to their idle look.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;



namespace ValbeTia.SlotMachine.Game
{
    public class Room3200FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public FlipThreeJackpotGame.CollectableSprite chineseCollectableSprite;

        public FlipThreeJackpotGame.CollectableSprite englishCollectableSprite;

        [Space(10)]
        public FlipThreeJackpotGame.CollectableSprite effectSprite;
        public GameObject[] continueButton;
        public Sprite originalSprite;

        protected override void Awake()
        {
            base.Awake();
            // Starts fully transparent; InitializeJackpot fades it in, so the game is not visible
            // before a jackpot begins.
            GetComponent<CanvasGroup>().alpha = 0;

        }
        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {



            // A type of -1 or a non-positive amount means no jackpot: the callback runs
            // synchronously and nothing is shown or stored.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }
            HelpManagerV1.GetInstance().Show(6);
            if (jackpotIntroSfx != null)
                audioManager.PlaySfx(jackpotIntroSfx);

            audioManager.EnterJackpot();
            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            gameObject.GetComponent<CanvasGroup>().alpha = 0f;
            // The one-second tween is attached to jackpotGame but drives this object's CanvasGroup
            // alpha from 0 to 1.
            LeanTween.value(jackpotGame, 0f, 1f, 1f).setOnUpdate((alpha) =>{
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });
            PlayJackpotBGM();
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;
            PrepareJackpotGame(jackpotType, 12, 3);
        }

        protected override void ResetSelectionObject()
        {
            // Only re-adds click listeners; the per-tile state is cleared separately in
            // ResetCollectable.
            AddClickListener();
        }

        protected override void SetSelectionChildrenIndex()
        {
            // Child 0 of each holder is the clickable, child 2 the collectable and child 1 the
            // effect.
            SetupSelection(0, 2, 1);
        }

        /// <summary>
        /// Builds one entry per holder. An index that is negative or not below the holder's child
        /// count leaves that slot null. For example, a holder with two children gets no collectable
        /// for index 2.
        /// </summary>
        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            selection = new GameSpaceObject[selectionHolder.Length];
            for (int i = 0; i < selection.Length; i++)
            {
                int length = selectionHolder[i].transform.childCount;
                selection[i] = new GameSpaceObject();
                if (clickableIndex >= 0 && clickableIndex < length)
                {
                    selection[i].clickable = selectionHolder[i].transform.GetChild(clickableIndex).gameObject;
                }

                if (collectableIndex >= 0 && collectableIndex < length)
                {
                    selection[i].collectable = selectionHolder[i].transform.GetChild(collectableIndex).gameObject;
                }

                if (effectIndex >= 0 && effectIndex < length)
                {
                    selection[i].effect = selectionHolder[i].transform.GetChild(effectIndex).gameObject;
                }
            }
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            // The collectable is shown fully transparent and raised 6 units, then after a
            // one-second delay fades in over one second while sliding back down.
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            Vector2 defaultPosition = collectable.GetComponent<RectTransform>().anchoredPosition;
            Vector2 effectStartingPost = new Vector2(0, 6);
            collectable.GetComponent<RectTransform>().anchoredPosition = defaultPosition + effectStartingPost;

            LeanTween.delayedCall(gameObject, 1, () => {
                LeanTween.value(gameObject, 0, 1, 1f)
                 .setOnUpdate((float value) =>
                 {
                     CommonFunction.SetAlpha(collectable.GetComponent<Image>(), value);
                     // The offset shrinks as the value rises: at 0.5 the collectable sits (0, 3)
                     // above its default position.
                     collectable.GetComponent<RectTransform>().anchoredPosition = defaultPosition + effectStartingPost * (1f - value);
                 }).setOnComplete(() => {
                     // Snaps exactly to the stored default position so no residual offset remains.
                     collectable.GetComponent<RectTransform>().anchoredPosition = defaultPosition;
                 }).setEase(CommonFunction.CreateAnimationCurve(0, 0));
            });

        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Repeat clicks on a tile and clicks after the limit are ignored. Removing the
            // listeners also stops the button from firing again until they are re-added.
            if (selection[index].hasClicked || disableClick)
                return;
            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // Pre-increment: with totalClickNeeded 3, the third click sets disableClick but is
            // still fully processed, because the check happens at the top.
            disableClick = (++clickCounter) >= jackpotHandler.totalClickNeeded;
            JackpotGameManagerV2.CollectableType value = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            Debug.LogWarning(value);

            if (selection[index].collectable != null)
            {
                // collectableSprite is the current language set after ChangeLanguage, while
                // effectSprite stays the same for all languages.
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(value);
            }

            if (selection[index].effect != null)
            {
                selection[index].effect.GetComponent<Image>().sprite = effectSprite.GetSprite(value);
            }

            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
            {
                CollectableRespond(selection[index].collectable);
            }

            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
            }

            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }
            // The bar is updated with the same picked type that chose the sprites.
            UpdateProgressionBar(value);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            // Plays the click animation at normal speed; ResetCollectable leaves the animator at
            // speed 0 on idle.
            effect.GetComponent<Animator>().Play("click");
            effect.GetComponent<Animator>().speed = 1f;

        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // The two-second delay matches the tile reveal: a one-second wait plus a one-second
            // fade in CollectableRespond.
            LeanTween.delayedCall(gameObject, 2, () => {
                collectable.SetActive(true);
            });
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject effectObject = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // The effect built by the base method is scaled down to 0.15 on x and y.
            effectObject.transform.localScale = new Vector3(.15f, .15f, 1f);
            return effectObject;
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
            FlipThreeJackpotGame.CollectableSprite chosenLanguage = null;
            // Only EN and CN pick a set; any other locale leaves chosenLanguage null.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    chosenLanguage = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    chosenLanguage = chineseCollectableSprite;
                    break;
            }
            for (int i = 0; i < selection.Length; i++)
            {
                Image image = selection[i].collectable.GetComponent<Image>();
                // Revealed tiles are matched by sprite name against the old set and get the same
                // prize sprite from the new set. Tiles whose sprite matches none of the four names
                // are left unchanged.
                if (image.sprite.name == collectableSprite.grandSprite.name)
                {
                    image.sprite = chosenLanguage.grandSprite;
                }
                else if (image.sprite.name == collectableSprite.majorSprite.name)
                {
                    image.sprite = chosenLanguage.majorSprite;
                }
                else if (image.sprite.name == collectableSprite.minorSprite.name)
                {
                    image.sprite = chosenLanguage.minorSprite;
                }
                else if (image.sprite.name == collectableSprite.miniSprite.name)
                {
                    image.sprite = chosenLanguage.miniSprite;
                }
            }
            // Assigned after the loop because the comparisons above must use the old set's names.
            collectableSprite = chosenLanguage;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
            ResetCollectable();
        }

        private void ResetCollectable()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                // Hides the collectable and clears hasClicked so the tile can be picked again once
                // listeners are re-added.
                selection[i].collectable.SetActive(false);
                selection[i].hasClicked = false;
                selection[i].effect.SetActive(false);
                // The effect is toggled off and on, and its animator is put on idle at speed 0, so
                // it holds on idle until EffectRespond sets speed back to 1.
                selection[i].effect.GetComponent<Animator>().speed = 0;
                selection[i].effect.SetActive(true);
                selection[i].effect.GetComponent<Animator>().Play("idle");
                // Restores the effect's sprite that was replaced by effectSprite during a pick.
                selection[i].effect.GetComponent<Image>().sprite = originalSprite;
            }
        }
    }
}
