/*
 * Runs this room's pick-to-reveal jackpot mini game on top of FlipThreeJackpotGame.
 * InitializeJackpot fades the panel in, stores the jackpot type, amount and completion callback,
 * then prepares the board and music. Each click after that reveals a collectable chosen by
 * jackpotHandler, animates it and feeds the progression bar, until clickCounter reaches
 * jackpotHandler.totalClickNeeded. ChangeLanguage moves the revealed tiles to the English or
 * Chinese sprite set by matching sprite names, and then replaces collectableSprite so later picks
 * use the new set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine.Game {
    public class Room5000FlipThreeJackpotGame : FlipThreeJackpotGame {   
        /// <summary>
        /// ChangeLanguage swaps in these two sets, and each must provide grand, major, minor and
        /// mini sprites.
        /// </summary>
        [HeaderAttribute("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;
        [SpaceAttribute(10)]
        public string[] effectAnimation;
        public GameObject[] continueButton;
        public float delayProgressSprite = 2.0f;

        protected override void Awake() {
            base.Awake();
            // The panel starts fully transparent and pushed to z -2000 until InitializeJackpot
            // fades it in.
            GetComponent<CanvasGroup>().alpha = 0;
            transform.localPosition = new Vector3(0, 0, -2000);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction) {
            // Check if jackpot type doesn't exists or jackpot amount is 0
            if ((jackpotType == -1) || (jackpotWinAmount <= 0)) {
                // The callback runs at once, so the caller's flow goes on without the game being
                // shown.
                onFinishedAction();
                return;
            }

            HelpManagerV3.GetInstance().Show(1, true);

            if (jackpotIntroSfx != null)
                audioManager.PlaySfx(jackpotIntroSfx);

            // Enable the Jackpot Background
            jackpotBackground.SetActive(true);

            // Enable the Jackpot Game
            jackpotGame.SetActive(true);

            // Fade it in
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            // The tween is owned by jackpotGame but drives this object's CanvasGroup alpha from 0
            // to 1 over one second.
            LeanTween.value(jackpotGame, 0, 1, 1)
                .setOnUpdate((float alpha) => {
                    gameObject.GetComponent<CanvasGroup>().alpha = alpha;
                });;

            // The caller's callback is kept in onCompleteAction together with the jackpot type and
            // amount for use after the board is played.
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType, 12, 3);
            PlayJackpotBGM();
        }

        protected override void SetSelectionChildrenIndex() {
            SetupSelection(0, 2, 1);
        }

        /// <summary>
        /// Reveals a collectable by fading it from transparent to opaque while it slides up 6 units
        /// into its resting place over one second. For example, at a tween value of 0.5 it is half
        /// opaque and sits 3 units below its default position.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable) {
            collectable.SetActive(true);
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);

            Vector3 defaultPosition = collectable.transform.localPosition;
           
            Vector3 effectStartingPost = new Vector3(0, -6, 0);
            collectable.transform.localPosition = defaultPosition + effectStartingPost;

            LeanTween.value(gameObject, 0, 1, 1)
                .setOnUpdate((float value) => {
                    CommonFunction.SetAlpha(collectable.GetComponent<Image>(), value);
                    collectable.transform.localPosition = defaultPosition + (effectStartingPost * (1 - value));
                })
                .setOnComplete(() => {
                    // Snaps the collectable to its stored default position at the end so that no
                    // offset is left behind.
                    collectable.transform.localPosition = defaultPosition;
                })
                .setEase(CommonFunction.CreateAnimationCurve(0, 0));
        }

        protected override void OnClickSelectionRespond(int index) {
            // Repeat clicks on the same tile are ignored, and so is any click after the required
            // count has been reached.
            if (selection[index].hasClicked || disableClick)
                return;

            selection[index].hasClicked = true;        
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            // The pre-increment counts this click before the comparison. With totalClickNeeded at
            // 3, the third click sets disableClick, so later clicks are ignored while this one
            // still completes.
            disableClick = ++clickCounter >= jackpotHandler.totalClickNeeded;

            // The result comes from jackpotHandler and not from the tile index, so which tile is
            // clicked does not change what is revealed.
            CollectableType result = (CollectableType) jackpotHandler.PickOneFromTheGame();
            if (selection[index].collectable != null)
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(result);

            ClickableRespond(selection[index].clickable);
            // Show Sprites
            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);
            // Play effect when collectable is elicited
            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);

            UpdateProgressionBar(result);
            
            selection[index].clickable.SetActive(false);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position) {
            // The base creates the effect, and this room halves its x and y scale.
            GameObject effectClone = base.ShowEffectAtProgressionBar(effectPrefab, position);
            effectClone.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            return effectClone;
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable) {
            // The collectable is shrunk to zero before the base places it, then tweened back to
            // its original scale over half a second.
            Vector3 oriScale = collectable.transform.localScale;
            collectable.transform.localScale = new Vector3(0, 0, 0);
            base.ShowCollectableAtProgressionBar(collectable);
            LeanTween.scale(collectable, oriScale, 0.5f);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
            CollectableSprite sprites = null;
            // Only EN and CN select a sprite set.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    sprites = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    sprites = chineseCollectableSprite;
                    break;
            }

            for (int i = 0; i < selection.Length; i++)
            {
                var img = selection[i].collectable.GetComponent<Image>();
                // Each tile is matched by sprite name against the current set, so a revealed tile
                // keeps its jackpot tier in the new language. Tiles showing any other sprite are
                // left unchanged.
                if (img.sprite.name == collectableSprite.grandSprite.name)
                    img.sprite = sprites.grandSprite;
                else if(img.sprite.name == collectableSprite.majorSprite.name)
                    img.sprite = sprites.majorSprite;
                else if(img.sprite.name == collectableSprite.minorSprite.name)
                    img.sprite = sprites.minorSprite;
                else if(img.sprite.name == collectableSprite.miniSprite.name)
                    img.sprite = sprites.miniSprite;
            }
            // This is assigned after the loop because the loop compares against the old set's
            // sprite names.
            this.collectableSprite = sprites;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
        }
    }
}
