/*
 * Runs the board of a pick-one jackpot game. On the first click the chosen tile's clickable is
 * hidden, its collectable gets the sprite for a type drawn from jackpotHandler.PickOneFromTheGame,
 * and a coroutine then reveals every unclicked tile in a greyed style with its own drawn type.
 * disableClick blocks any further clicks after the first. ResetSelectionObject restores every tile
 * and hides the category objects for the next round. ChangeLanguage swaps the collectable sprite
 * set and toggles the per-language objects.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

using ValbeTia.Utils;

using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    public class Room6000JackpotGame : PickOneJackpotGame
    {
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12,int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size,clickNeeded);
            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // The first accepted click locks the board, so only one tile per round is chosen by
            // the player.
            if (disableClick) return;

            selection[index].hasClicked = true;
            // Removing the listeners stops this button from firing again even if disableClick is
            // cleared later.
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            disableClick = true;

            // Hide clickable
            selection[index].clickable.SetActive(false);

            // The chosen tile draws its type before the reveal coroutine draws types for the
            // others, so it always gets the first draw of the round.
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            if(selection[index].collectable != null)
            {
                selection[index].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);
            }

            // Click respond
            ClickableRespond(selection[index].clickable);

            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);

            // The reveal runs in the background; CheckJackpotWin is called right away without
            // waiting for it to finish.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());

            CheckJackpotWin();
        }

        public override IEnumerator RevealOtherCollectable()
        {
            // Reveals unclicked tiles in array order, waiting unselectRevealInterval after each.
            // With 11 unclicked tiles, a delay of 1 and an interval of 0.2, the last reveal starts
            // at 1 + 10 × 0.2 = 3 seconds.
            yield return new WaitForSeconds(unselectRevealDelay);

            for (int i = 0; i < selection.Length; i++)
            {
                if (!selection[i].hasClicked)
                {
                    JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
                    if(selection[i].collectable != null)
                    {
                        selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);
                    }

                    ClickableRespond_UnSelect(selection[i].clickable);
                    if (selection[i].collectable != null)
                        CollectableRespond_UnSelect(selection[i].collectable);

                    if (selection[i].effect != null)
                        EffectRespond_UnSelect(selection[i].effect);

                    if (unselectRevealSfx != null)
                        audioManager.PlaySfx(unselectRevealSfx);

                    // The glow is hidden on revealed tiles and turned back on by
                    // ResetSelectionObject.
                    selection[i].effect.transform.Find("text_glow").gameObject.SetActive(false);
                    yield return new WaitForSeconds(unselectRevealInterval);
                }
            }

        }

        /// <summary>
        /// Returns every tile to its unclicked state, with the clickable shown, the collectable
        /// hidden and the effect Animator on "Idle" before it is deactivated.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if(selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }
                if (selection[i].effect != null)
                {
                    selection[i].effect.GetComponent<Animator>().Play("Idle");
                    selection[i].effect.SetActive(false);
                }
                selection[i].hasClicked = false;

                // These undo the gray tween from ClickableRespond_UnSelect and the gray tints from
                // CollectableRespond_UnSelect.
                selection[i].clickable.GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;

                //reset glow color
                selection[i].collectable.transform.Find("text_glow").GetComponent<Image>().color = Color.white;
                selection[i].effect.transform.Find("text_glow").gameObject.SetActive(true);
            }

            // cnCategories is indexed with the length of enCategories, so both arrays are expected
            // to have the same size.
            for (int i = 0; i < enCategories.Length; i++)
            {
                cnCategories[i].SetActive(false);
                enCategories[i].SetActive(false);
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2,1);
        }	

        protected override void ClickableRespond(GameObject clickable)
        {
            // The chosen tile's clickable is hidden, while unchosen ones stay visible and turn
            // gray instead.
            clickable.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Clicked");
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<Animator>().Play("Active");
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, 1, 0);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            // The text and glow children are tinted half-gray at once, while the base image starts
            // fully transparent and is faded in by TweenAlpha.
            collectable.SetActive(true);

            Image whiteImage = collectable.GetComponent<Image>();
            whiteImage.color = new Color(0.5f, 0.5f, 0.5f, 0);

            Image textImage = collectable.transform.Find("CollectableText").GetComponent<Image>();
            textImage.color = new Color(0.5f, 0.5f, 0.5f, 1);

            Image glowImage = collectable.transform.Find("text_glow").GetComponent<Image>();
            glowImage.color = new Color(0.5f, 0.5f, 0.5f, 1);

            CommonFunction.TweenAlpha(whiteImage, 0, 1, 1, 0);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // Locales other than EN and CN leave the sprite set unchanged.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }

            if (languageGameObject != null)
            {
                foreach (var item in languageGameObject)
                {
                    // Each entry shows only the object for the current locale; other locales leave
                    // both objects as they were.
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            item.chineseGO.SetActive(false);
                            item.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            item.englishGO.SetActive(false);
                            item.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }
    }
}
