/*
 * Runs a pick-one jackpot round in which the player opens one selection, after which every other
 * selection is revealed in turn. disableClick lets one click through per round. That click hides
 * the clickable cover, plays the Clicked effect and, one second later, shows the cn and en
 * category labels that match jackpotType. RevealOtherCollectable then gives each unclicked
 * selection a collectable from jackpotHandler and dims it. ResetSelectionObject restores every
 * selection and hides all labels for the next round, and ChangeLanguage switches the collectable
 * sprites and language objects between English and Chinese.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5402JackpotGame : PickOneJackpotGame
    {
        /// <summary>
        /// Category labels at indices 0 to 3 stand for MINI, MINOR, MAJOR and GRAND.
        /// ResetSelectionObject loops over the length of enCategories and uses that index in
        /// cnCategories, so cnCategories must be at least as long.
        /// </summary>
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // After the first pick, disableClick blocks every later click in the round, and
            // removing the listeners stops the chosen button from firing again.
            if (disableClick)
            {
                return;
            }

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;

            selection[index].clickable.SetActive(false);

            ClickableRespond(selection[index].clickable);
            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
            }
            if (selection[index].collectable != null)
            {
                CollectableRespond(selection[index].collectable);
            }

            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            // The coroutine handle is kept in revealOtherResultCo, and CheckJackpotWin runs at
            // once without waiting for the reveals.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

        public override IEnumerator RevealOtherCollectable()
        {
            // After unselectRevealDelay, the unclicked selections are revealed one by one with
            // unselectRevealInterval after each. With 12 selections and one click there are 11
            // reveals, so the coroutine ends after the delay plus 11 intervals.
            yield return new WaitForSeconds(unselectRevealDelay);

            for (int i = 0; i < selection.Length; i++)
            {
                if (!selection[i].hasClicked)
                {
                    // Each unchosen selection gets a value picked by jackpotHandler, cast to a
                    // CollectableType and drawn from the current collectableSprite set, which
                    // ChangeLanguage chooses.
                    JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
                    if (selection[i].collectable != null)
                    {
                        selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);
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
                    selection[i].effect.GetComponent<Animator>().Play("Idle");
                }
                selection[i].hasClicked = false;
                
                // Setting the cover, text and glow back to white undoes the gray tint and
                // half-gray text applied by the unselect responses.
                selection[i].clickable.GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("text_glow").GetComponent<Image>().color = Color.white;
            }

            for(int i = 0; i < enCategories.Length; i++)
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
            // The labels appear one second after the click. A jackpotType other than the four
            // listed shows no label.
            CommonFunction.DelayCall(this, 1f, () =>
            {
                if (jackpotType == (int)JackpotGameManagerV2.CollectableType.MINI)
                {
                    cnCategories[0].SetActive(true);
                    enCategories[0].SetActive(true);
                }else if(jackpotType == (int)JackpotGameManagerV2.CollectableType.MINOR)
                {
                    cnCategories[1].SetActive(true);
                    enCategories[1].SetActive(true);
                }else if(jackpotType == (int)JackpotGameManagerV2.CollectableType.MAJOR)
                {
                    cnCategories[2].SetActive(true);
                    enCategories[2].SetActive(true);
                }else if(jackpotType == (int)JackpotGameManagerV2.CollectableType.GRAND)
                {
                    cnCategories[3].SetActive(true);
                    enCategories[3].SetActive(true);
                }
            });
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // Tints the cover of each unchosen selection from white toward gray, marking it apart
            // from the player's pick.
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, 1, 0);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);

            Image img = collectable.GetComponent<Image>();
            // The backing image starts at alpha 0 and fades in, while the text and glow start
            // fully opaque at half gray, so unchosen prizes look darker than a reset one.
            img.color = new Color(.5f, .5f, .5f, 0);

            Image text = collectable.transform.Find("CollectableText").GetComponent<Image>();
            text.color = new Color(.5f, .5f, .5f, 1);

            Image glowText = collectable.transform.Find("text_glow").GetComponent<Image>();
            glowText.color = new Color(.5f, .5f, .5f, 1);

            CommonFunction.TweenAlpha(img, 0, 1, 1, 0);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // Only EN and CN are handled; any other locale leaves the sprite set and language
            // objects as they were.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }

            if(languageGameObject != null)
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
