/*
 * Runs a pick-one jackpot board. The first click on a tile locks the board and reveals that tile's
 * collectable, using a sprite chosen from a value drawn from jackpotHandler. It then starts a
 * coroutine that reveals every unpicked tile in gray, one at a time, while CheckJackpotWin runs
 * straight away. disableClick and each selection's hasClicked flag are the shared state, and
 * ResetSelectionObject clears them back to white, unclicked tiles. ChangeLanguage swaps the sprite
 * set that every later reveal uses and toggles the English or Chinese objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5401JackpotGame : PickOneJackpotGame
    {
        public GameObject jpEnterTransition;

        protected override void Awake()
        {
            // Idle is played only on an Animator that is active and enabled, so the enter
            // transition starts from its idle state.
            if (jpEnterTransition.GetComponent<Animator>().isActiveAndEnabled)
            {
                jpEnterTransition.GetComponent<Animator>().Play("Idle");
            }

            base.Awake();
        }


        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Once a tile is picked, disableClick stays set and every further click is ignored.
            // Removing the listeners also stops the same button from firing again.
            if (disableClick) return;

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;

            // Respond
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

            // The reveal coroutine is started before CheckJackpotWin, so the win check runs at
            // once while the unpicked tiles are still being revealed over time.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());

            CheckJackpotWin();
        }

        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);

            // Each unpicked tile draws its own value from jackpotHandler, and the interval wait
            // follows only unpicked tiles. With 12 tiles and one pick, 11 tiles are revealed over
            // unselectRevealDelay plus 11 intervals.
            for (int i = 0; i < selection.Length; i++)
            {
                if (!selection[i].hasClicked)
                {
                    JackpotGameManagerV2.CollectableType type = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

                    if (selection[i].collectable != null)
                    {
                        // The sprite is assigned before the unselect responses, so the tile shows
                        // its newly drawn value as it is revealed.
                        selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(type);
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
                // Object is not on null, so set up the objects
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }
                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);

                    if (selection[i].effect.GetComponent<Animator>().isActiveAndEnabled)
                    {
                        selection[i].effect.GetComponent<Animator>().Play("Idle");
                    }
                }

                selection[i].hasClicked = false;
                // White here undoes the gray that the unselect responses apply, so a new round
                // starts unshaded.
                selection[i].clickable.GetComponent<Image>().color = Color.white;


                selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("text_glow").GetComponent<Image>().color = Color.white;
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
            // The drawn value is cast straight to CollectableType, so PickOneFromTheGame must
            // return values that exist in that enum.
            int worth = jackpotHandler.PickOneFromTheGame();

            JackpotGameManagerV2.CollectableType type = (JackpotGameManagerV2.CollectableType)worth;
            collectable.SetActive(true);

            collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(type);
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // Shades the unpicked tile's clickable image between white and gray.
            // ResetSelectionObject sets it back to white.
            clickable.GetComponent<Image>().TweenColor(Color.white, Color.gray, 1f, 0f);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);

            // change all color to gray first 
            Image collectableImage = collectable.GetComponent<Image>();
            // The base image starts gray and fully transparent, and TweenAlpha(0f, 1f, ...) then
            // animates its alpha. Text and glow turn gray at full alpha at once.
            // ResetSelectionObject restores all three to white.
            collectableImage.color = new Color(0.5f, 0.5f, 0.5f, 0f);

            Image collectableText = collectable.transform.Find("CollectableText").GetComponent<Image>();
            collectableText.color = new Color(0.5f, 0.5f, 0.5f, 1f);

            Image collectableTextGlow = collectable.transform.Find("text_glow").GetComponent<Image>();
            collectableTextGlow.color = new Color(0.5f, 0.5f, 0.5f, 1f);

            collectableImage.TweenAlpha(0f, 1f, 1f, 0f);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // A locale other than EN or CN keeps the current sprite set and leaves every language
            // object as it is.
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
                foreach (JackpotGameManagerV2.LanguageGameObject obj in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            obj.chineseGO.SetActive(false);
                            obj.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            obj.englishGO.SetActive(false);
                            obj.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }

    }
}
