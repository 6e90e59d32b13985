/*
 * Pick-one jackpot game for this room. A pick reveals that item, animates the avatar, shows the
 * rainbow and effect, and after a delay shows the category banners for jackpotType. A coroutine
 * then reveals each unpicked item in turn, greyed out, with a collectable drawn from
 * jackpotHandler. disableClick is set on the first pick, and further clicks are ignored while it
 * stays set. ResetSelectionObject restores every item, banner, avatar and rainbow; ChangeLanguage
 * swaps the collectable sprite set and the localized objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4200JackpotGame : PickOneJackpotGame
    {

        public GameObject rainbow;
        public GameObject avatar;

        public GameObject[] cnCategories;
        public GameObject[] enCategories;


        /// <summary>
        /// Keeps the base preparation, with defaults of 12 items and 3 clicks, then asks
        /// HelpManagerV3 to show its entry.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(7, true);
        }

        /// <summary>
        /// The item is marked clicked before the reveal coroutine starts, so RevealOtherCollectable
        /// skips it. Removing its listeners and setting disableClick blocks repeat presses.
        /// CheckJackpotWin runs as soon as the coroutine is started, not after it ends.
        /// </summary>
        protected override void OnClickSelectionRespond(int index)
        {
            if (disableClick == true)
            {
                return;
            }

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            disableClick = true;

            ClickableRespond(selection[index].clickable);
            // Collectable and effect are optional per item; the clickable is required.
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

            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

        /// <summary>
        /// After unselectRevealDelay, walks the selection in order; for each unclicked item it
        /// draws a type, sets the sprite, applies the unselect styling and waits
        /// unselectRevealInterval. Example: 12 items with one picked, a 1 s delay and a 0.2 s
        /// interval take about 1 + 11 × 0.2 = 3.2 s.
        /// </summary>
        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);

            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].hasClicked == false)
                {
                    // A type is drawn for every unclicked item, even one without a collectable, so
                    // the handler is asked once per unclicked item.
                    JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

                    if (selection[i].collectable != null)
                    {
                        selection[i].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);
                    }


                    ClickableRespond_UnSelect(selection[i].clickable);
                    if (selection[i].collectable != null)
                    {
                        CollectableRespond_UnSelect(selection[i].collectable);
                    }
                    if (selection[i].effect != null)
                    {
                        EffectRespond_UnSelect(selection[i].effect);
                    }

                    if (unselectRevealSfx != null)
                    {
                        audioManager.PlaySfx(unselectRevealSfx);
                    }

                    yield return new WaitForSeconds(unselectRevealInterval);
                }
            }
        }

        /// <summary>
        /// Restores each item to its unpicked look, with its cover child shown and a white tint,
        /// hides all banners, idles the avatar and hides the rainbow.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {

                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }
                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);
                }

                selection[i].hasClicked = false;
                selection[i].clickable.transform.GetChild(0).gameObject.SetActive(true);
                selection[i].clickable.GetComponent<Image>().color = Color.white;
            }

            // Bounded by enCategories.Length, so cnCategories must have at least as many entries.
            for (int j = 0; j < enCategories.Length; j++)
            {
                cnCategories[j].SetActive(false);
                enCategories[j].SetActive(false);
            }

            avatar.GetComponent<Animator>().Play("Idle");
            rainbow.SetActive(false);
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 1, 2);
        }

        /// <summary>
        /// Child 0 of a clickable is hidden when it is picked; ResetSelectionObject shows it again.
        /// </summary>
        protected override void ClickableRespond(GameObject clickable)
        {
            avatar.GetComponent<Animator>().Play("AnimateAvatar");
            clickable.transform.GetChild(0).gameObject.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            rainbow.SetActive(true);
            effect.SetActive(true);
        }

        /// <summary>
        /// Does not use the collectable object. After a delay of 1, it turns on the CN and EN
        /// banners at index jackpotType for types 0 to 3; any other type shows none.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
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

        /// <summary>
        /// Keeps the unpicked item visible without child 0 and tweens its tint from white to grey
        /// over 1; ResetSelectionObject sets it back to white.
        /// </summary>
        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            clickable.SetActive(true);
            clickable.transform.GetChild(0).gameObject.SetActive(false);
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, 1f);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(false);
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            var image = collectable.GetComponent<Image>();
            // Starts grey and fully transparent, and the tween raises alpha from 0 to 1, so the
            // revealed collectable fades in dimmed.
            image.color = new Color(0.5f, 0.5f, 0.5f, 0f);
            CommonFunction.TweenAlpha(image, 0, 1, 1f);
        }

        /// <summary>
        /// Only EN and CN change anything; other locales keep the current sprite set and
        /// visibility. RevealOtherCollectable reads collectableSprite at reveal time, so a change
        /// made before then alters the revealed sprites.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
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
