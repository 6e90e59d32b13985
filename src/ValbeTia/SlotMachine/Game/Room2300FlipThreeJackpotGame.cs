/*
 * Runs a pick-one jackpot minigame with 10 selections and a single click. InitializeJackpot fades
 * the game in, stores the jackpot type, amount and finish callback, then prepares the board. A
 * click marks its selection, draws a collectable tier from jackpotHandler, applies the current
 * language's sprite for that tier, fades the clickable, hides the effect and checks for a win.
 * ShowJackpotWin later reveals every unclicked selection in a staggered sequence. ChangeLanguage
 * swaps the sprite set and instruction image and remaps sprites already on screen to the same
 * tier. DoJackpotWinHandler hands off to the win animation, whose exit callback returns the game
 * to normal mode.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2300FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        public Sprite[] instructionSprite;  //0 is english, 1 is chinese

        public Image instructionObj;

        public AudioClip OnRevealSfx;

        private bool enableClick = true;

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // A type of -1 or an amount of zero or less means there is no jackpot: the finish
            // action runs at once and nothing is shown.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx);
            }
            audioManager.EnterJackpot();
            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            
            // Alpha starts at 0 so the first frame does not flash at full opacity before the
            // 1-second fade from 0 to 1 begins.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;

            LeanTween.value(jackpotGame, 0, 1, 1f).setOnUpdate((float alpha) =>
            {
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });

            PlayJackpotBGM();

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;
            // Called last, once type, amount and callback are stored for later steps.
            PrepareJackpotGame(jackpotType);
        }


        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(1, 2);
        }


        protected override void DoJackpotWinHandler()
        {
            Room2300JackpotWinAnimation winAnim = jackpotAnimation.GetComponent<Room2300JackpotWinAnimation>();
            // On exit the game and background are hidden, default audio resumes, the total win
            // text gains jackpotWinAmount and the mode switches from JACKPOT to NORMAL.
            // onCompleteAction is passed separately to the animation.
            winAnim.SetCallBackOnExit(() => 
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.JACKPOT, SlotMachineCore.GameMode.NORMAL);
            });
            jackpotAnimation.GetComponent<Room2300JackpotWinAnimation>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            CollectableSprite next = null;

            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    next = englishCollectableSprite;
                    instructionObj.sprite = instructionSprite[0];
                    break;
                case LocaleCode.CN:
                    next = chineseCollectableSprite;
                    instructionObj.sprite = instructionSprite[1];
                    break;
                default:
                    break;
            }

            // Sprites already on screen are matched by name against the old set and swapped for
            // the same tier in the new one. For example, a shown major sprite becomes
            // next.majorSprite.
            for (int i = 0; i < selection.Length; i++)
            {
                Image collectableImage = selection[i].collectable.GetComponentInChildren<Image>();

                if (collectableImage.sprite.name == collectableSprite.grandSprite.name)
                {
                    collectableImage.sprite = next.grandSprite;
                }
                else if (collectableImage.sprite.name == collectableSprite.majorSprite.name)
                {
                    collectableImage.sprite = next.majorSprite;
                }
                else if (collectableImage.sprite.name == collectableSprite.minorSprite.name)
                {
                    collectableImage.sprite = next.minorSprite;
                }
                else if (collectableImage.sprite.name == collectableSprite.miniSprite.name)
                {
                    collectableImage.sprite = next.miniSprite;
                }
            }

            // Assigned only after the loop, because the comparisons above must use the old set's
            // names.
            collectableSprite = next;
        }


        protected override void OnClickSelectionRespond(int index)
        {
            if (!enableClick)
                return;

            // hasClicked stops a selection from being picked twice. disableClick blocks all
            // further picks once the click limit is reached.
            if (selection[index].hasClicked || disableClick)
                return;

            selection[index].hasClicked = true;
            // Listeners are removed so the button cannot fire this handler again.
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            clickCounter += 1;
            JackpotGameManagerV2.CollectableType viewedCollectable;

            // Set before the pick, so the click that reaches jackpotHandler.totalClickNeeded is
            // still processed in full. With a limit of 1, the first click sets it to true and
            // every later click returns early.
            disableClick = (clickCounter >= jackpotHandler.totalClickNeeded);

            // The handler's result is cast to a tier. The sprite comes from whichever language set
            // is current.
            viewedCollectable = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            if (selection[index].collectable != null)
            {
                switch (viewedCollectable)
                {
                    case JackpotGameManagerV2.CollectableType.Grand:
                        selection[index].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.grandSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Major:
                        selection[index].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.majorSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Minor:
                        selection[index].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.minorSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Mini:
                        selection[index].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.miniSprite;
                        break;
                }
            }

            // The sprite is assigned before CollectableRespond shows the collectable.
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
                audioManager.PlaySfx(onClickClickableSfx);

            // Runs after every visual response so the win check sees this pick's final state.
            CheckJackpotWin();
        }

        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);

                if (selection[i].effect != null)
                    selection[i].effect.SetActive(true);
                
                selection[i].hasClicked = false;

                // Only alpha is restored, to the selection's defaultClickableAlpha, so the image's
                // RGB stays as it was.
                Color transparentColor = selection[i].clickable.GetComponent<Image>().color;
                transparentColor.a = selection[i].defaultClickableAlpha;
                selection[i].clickable.GetComponent<Image>().color = transparentColor;
            }
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(false);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            // Fades the clickable's alpha from 1 to 0.5 over one second, with the tween tied to
            // the clickable object.
            LeanTween.value(clickable, 1f, 0.5f, 1f).setOnUpdate((float a) =>
            {
                clickable.GetComponent<Image>().color = new Color(255f, 255f, 255f, a);
            });
        }


        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // The size and clickNeeded arguments are ignored, so every game uses 10 selections and
            // 1 click.
            base.PrepareJackpotGame(jackpotType, 10, 1);
        }


        protected override void CollectableRespond(GameObject collectable)
        {
            // The reveal sound plays before the base class shows the collectable.
            if (OnRevealSfx != null)
                audioManager.PlaySfx(OnRevealSfx);
            base.CollectableRespond(collectable);
        }


        protected override IEnumerator ShowJackpotWin()
        {
            // Two seconds after the win is shown, each unclicked selection starts its own reveal
            // coroutine. The base coroutine is returned at once and runs in parallel.
            LeanTween.delayedCall(gameObject, 2f, () =>
            {
                for (int i = 0; i < selection.Length; i++)
                {
                    if (!selection[i].hasClicked)
                        StartCoroutine(RevealResultJackpot(i));
                }
            });

            return base.ShowJackpotWin();
        }


        private IEnumerator RevealResultJackpot(int i)
        {
            // Reveals are staggered by index: selection 4 waits 0.8 seconds, selection 9 waits 1.8
            // seconds.
            yield return new WaitForSeconds(i * 0.2f);

            selection[i].collectable.SetActive(true);

            if (OnRevealSfx != null)
                audioManager.PlaySfx(OnRevealSfx);

            // The collectable is activated first so its Animator can play the reveal state.
            selection[i].collectable.GetComponent<Animator>().Play("Room2300JackpotCollectable2");

            ClickableRespond(selection[i].clickable);
            EffectRespond(selection[i].effect);

            // Each unpicked selection also draws from jackpotHandler. Revealed tiers therefore
            // come from the same source as the clicked one, in coroutine completion order.
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            if (selection[i].collectable != null)
            {
                switch (collectableType)
                {
                    case JackpotGameManagerV2.CollectableType.Grand:
                        selection[i].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.grandSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Major:
                        selection[i].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.majorSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Minor:
                        selection[i].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.minorSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Mini:
                        selection[i].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.miniSprite;
                        break;
                }
            }
        }

    }
}
