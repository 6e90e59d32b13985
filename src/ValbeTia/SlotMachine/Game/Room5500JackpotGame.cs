/*
 * Runs a single-pick jackpot round. A click on one tile locks further clicks and swaps the tile
 * for its clicked effect. A second later, the Chinese and English category labels for the current
 * jackpot type light up. The click also starts a coroutine that waits, then reveals each unclicked
 * tile in turn, tinted gray, with a collectable sprite drawn from the jackpot handler.
 * ResetSelectionObject returns every tile and label to its starting state, and ChangeLanguage
 * picks the sprite set that later reveals use.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5500JackpotGame : PickOneJackpotGame
    {
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        /// <summary>
        /// Uses twelve tiles and three clicks when callers omit them. After the base setup, it
        /// calls HelpManagerV3's Show with 1 and true.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // disableClick is set by the first accepted click and is not cleared in this method,
            // so every later click returns here.
            if (disableClick)
                return;

            // hasClicked makes RevealOtherCollectable skip this tile. Removing the listeners stops
            // the same button from calling in again.
            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;
            selection[index].clickable.SetActive(false);
            ClickableRespond(selection[index].clickable);
            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);

            // The coroutine handle is kept in revealOtherResultCo. CheckJackpotWin is called in
            // the same frame, before the reveal has shown any tile.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

        /// <summary>
        /// Waits unselectRevealDelay, then walks the tiles in array order. Each unclicked tile gets
        /// a sprite, is grayed, plays the reveal sound and then waits unselectRevealInterval.
        /// Example: with 12 tiles and one picked, 11 reveals and 11 interval waits follow the first
        /// delay.
        /// </summary>
        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);

            for (int i = 0; i < selection.Length; i++)
            {
                if (!selection[i].hasClicked)
                {
                    // A value is drawn for every unclicked tile, even one without a collectable,
                    // so the number of draws equals the number of unclicked tiles.
                    JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

                    if (selection[i].collectable != null)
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
                    yield return new WaitForSeconds(unselectRevealInterval);
                }
            }
        }

        /// <summary>
        /// Undoes both the pick and the reveal on each tile: clickable shown, collectable and
        /// effect hidden, the effect animator set to Idle, and the clickable, text and glow images
        /// set back to white.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);

                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);
                    selection[i].effect.GetComponent<Animator>().Play("Idle");
                }

                selection[i].hasClicked = false;
                selection[i].clickable.GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("text_glow").GetComponent<Image>().color = Color.white;
            }

            // The bound comes from enCategories, and cnCategories is indexed with the same i, so
            // the two arrays are expected to match in length.
            for (int i = 0; i < enCategories.Length; i++)
            {
                cnCategories[i].SetActive(false);
                enCategories[i].SetActive(false);
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            // Passes child indexes 0, 2 and 1 to SetupSelection.
            SetupSelection(0, 2, 1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Clicked");
        }

        /// <summary>
        /// After a 1 second DelayCall, turns on the label pair at index jackpotType for types 0
        /// through 3. Any other value shows no label. Example: jackpotType 2 activates
        /// cnCategories[2] and enCategories[2].
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
            CommonFunction.DelayCall(this, 1.0f, delegate
            {
                if (jackpotType == 0)
                {
                    cnCategories[0].SetActive(true);
                    enCategories[0].SetActive(true);
                }
                else if (jackpotType == 1)
                {
                    cnCategories[1].SetActive(true);
                    enCategories[1].SetActive(true);

                }
                else if (jackpotType == 2)
                {
                    cnCategories[2].SetActive(true);
                    enCategories[2].SetActive(true);
                }
                else if (jackpotType == 3)
                {
                    cnCategories[3].SetActive(true);
                    enCategories[3].SetActive(true);
                }
            });
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // Fades the unpicked tile's image from white to gray over one second.
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, 1f);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }

        /// <summary>
        /// Shows the collectable with its base image half-gray at alpha 0, and its text and glow
        /// half-gray and opaque. It then fades only the base image's alpha from 0 to 1 over one
        /// second.
        /// </summary>
        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            Image setApha = collectable.GetComponent<Image>();
            setApha.color = new Color(0.5f, 0.5f, 0.5f, 0f);

            Image setApha2 = collectable.transform.Find("CollectableText").GetComponent<Image>();
            setApha2.color = new Color(0.5f, 0.5f, 0.5f, 1f);

            Image setApha3 = collectable.transform.Find("text_glow").GetComponent<Image>();
            setApha3.color = new Color(0.5f, 0.5f, 0.5f, 1f);

            CommonFunction.TweenAlpha(setApha, 0f, 1f, 1f);
        }

        /// <summary>
        /// Only EN and CN change anything; other locale codes leave the sprite set and language
        /// objects as they are. RevealOtherCollectable reads collectableSprite at reveal time, so a
        /// switch affects only tiles revealed afterwards.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            switch (data.localeCode)
            {
                case LocaleCode.EN: collectableSprite = englishCollectableSprite; break;
                case LocaleCode.CN: collectableSprite = chineseCollectableSprite; break;
            }

            if (languageGameObject != null)
            {
                foreach (JackpotGameManagerV2.LanguageGameObject go in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            go.chineseGO.SetActive(false);
                            go.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            go.englishGO.SetActive(false);
                            go.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }
    }
}
