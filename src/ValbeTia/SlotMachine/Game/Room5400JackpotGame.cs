/*
 * Runs a pick-one jackpot round on top of PickOneJackpotGame. One accepted click hides that tile's
 * cover and plays its effect, and after a delay it shows the category objects for the current
 * jackpotType. CheckJackpotWin runs in the same call as the click. A coroutine then reveals the
 * remaining unclicked tiles one at a time, with greyed art and a type drawn from jackpotHandler.
 * ResetSelectionObject restores covers, colours, effects and category objects for the next round,
 * and ChangeLanguage picks which collectable sprite set the reveal uses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5400JackpotGame : PickOneJackpotGame
    {
        /// <summary>
        /// Category objects indexed by jackpotType 0 to 3 and shown in pairs with enCategories; the
        /// reset loop walks both arrays using the length of enCategories.
        /// </summary>
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        /// <summary>
        /// Defaults give a 12-tile board with 3 needed clicks; the help panel is shown only after
        /// the base class has prepared the board.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // In this override a single accepted click sets disableClick, so one click ends
            // picking for the round whatever clickNeeded is.
            if (disableClick)
                return;

            selection[index].hasClicked = true;
            // Removing the listeners stops this tile's button from calling in again, even if
            // disableClick is cleared elsewhere.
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

            // The handle is kept in revealOtherResultCo; the reveal starts its delay at once while
            // CheckJackpotWin runs in the same frame.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());

            CheckJackpotWin();
        }

        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);
            for (int i = 0; i < selection.Length; ++i)
            {
                if (!selection[i].hasClicked)
                {
                    // Each unclicked tile gets its own draw from PickOneFromTheGame, taken in
                    // array order and cast to CollectableType.
                    CollectableType type = (CollectableType)jackpotHandler.PickOneFromTheGame();

                    if (selection[i].collectable != null)
                        selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(type);

                    ClickableRespond_UnSelect(selection[i].clickable);
                    if (selection[i].collectable != null)
                        CollectableRespond_UnSelect(selection[i].collectable);
                    if (selection[i].effect != null)
                        EffectRespond_UnSelect(selection[i].effect);

                    if (unselectRevealSfx != null)
                        audioManager.PlaySfx(unselectRevealSfx);

                    // The wait sits inside the if, so clicked tiles add no pause; with 12 tiles
                    // and one click there are 11 waits of unselectRevealInterval after the first
                    // unselectRevealDelay.
                    yield return new WaitForSeconds(unselectRevealInterval);
                }
            }
        }

        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; ++i)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null) selection[i].collectable.SetActive(false);
                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);
                    if (selection[i].effect.GetComponent<Animator>().isActiveAndEnabled)
                        selection[i].effect.GetComponent<Animator>().Play("Idle");
                }

                selection[i].hasClicked = false;
                // Colours go back to white because the unselect path tweens the cover to grey and
                // tints the text and glow to half brightness.
                selection[i].clickable.GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("text_glow").GetComponent<Image>().color = Color.white;
            }

            for (int i = 0; i < enCategories.Length; ++i)
            {
                cnCategories[i].SetActive(false);
                enCategories[i].SetActive(false);
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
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

        protected override void CollectableRespond(GameObject collectable)
        {
            // The lambda reads jackpotType when the delay ends, not when the tile was clicked;
            // values outside 0 to 3 show no category.
            CommonFunction.DelayCall(this, 1, () =>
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
            // Unpicked covers are greyed over a duration of 1 instead of being hidden like the
            // clicked cover.
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, 1);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            Image img1 = collectable.GetComponent<Image>();
            // The backing image starts fully transparent and fades in through the tween below,
            // while the text and glow appear at once at half brightness.
            img1.color = new Color(0.5f, 0.5f, 0.5f, 0);
            Image img2 = collectable.transform.Find("CollectableText").GetComponent<Image>();
            img2.color = new Color(0.5f, 0.5f, 0.5f, 1);
            Image img3 = collectable.transform.Find("text_glow").GetComponent<Image>();
            img3.color = new Color(0.5f, 0.5f, 0.5f, 1);
            CommonFunction.TweenAlpha(img1, 0, 1, 1);
        }

        /// <summary>
        /// Only EN and CN are handled; any other locale keeps the previous sprite set and leaves
        /// the language objects as they are.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    // collectableSprite is read by RevealOtherCollectable, so a change here
                    // affects tiles revealed afterwards.
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }

            if (languageGameObject != null)
            {
                foreach (var lang in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            lang.chineseGO.SetActive(false);
                            lang.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            lang.englishGO.SetActive(false);
                            lang.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }
    }
}
