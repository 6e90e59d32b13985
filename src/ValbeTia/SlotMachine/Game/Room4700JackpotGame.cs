/*
 * Runs a pick-one jackpot round. Clicking a tile sets disableClick, hides the tile's clickable
 * face, turns on its effect and plays the click sound. One second later it shows the category
 * objects that match the current jackpotType. RevealOtherCollectable only waits, and
 * CheckJackpotWin is called right after it starts. The _UnSelect overrides gray the clickable,
 * hide the effect and fade in the collectable. ResetSelectionObject undoes all of this before a
 * new round, and ChangeLanguage swaps the collectable sprites and toggles the paired language
 * objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4700JackpotGame : PickOneJackpotGame
    {
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            // Runs after the base preparation, so the help display opens on a board that is
            // already set up.
            HelpManagerV3.GetInstance().Show(7, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // disableClick is set below before any response runs, so once one tile is picked,
            // clicks on other tiles return here until something clears the flag.
            if (disableClick)
                return;
            
            selection[index].hasClicked = true;
            // Removing the listeners stops this button from sending another click while the reveal
            // plays out.
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;

            selection[index].clickable.SetActive(false);
            ClickableRespond(selection[index].clickable);

            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);
            
            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if(onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);

            // The handle is stored in revealOtherResultCo. In this class the coroutine only waits
            // unselectRevealInterval and reveals nothing.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            
            // This does not wait for the coroutine above: StartCoroutine returns at its first
            // yield, so the win check runs in the same frame as the click.
            CheckJackpotWin();
        }

        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealInterval);
        }

        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);
                if (selection[i].effect != null)
                    selection[i].effect.SetActive(false);

                selection[i].hasClicked = false;
                Debug.Log("Do we have image component? " + (selection[i].clickable.GetComponent<Image>() != null));
                // This undoes the gray tint that ClickableRespond_UnSelect tweens onto unpicked
                // tiles.
                selection[i].clickable.GetComponent<Image>().color = Color.white;
                
            }

            // The loop bound comes from enCategories, but the same j indexes cnCategories, so
            // cnCategories must be at least as long.
            for(int j = 0; j<enCategories.Length;j++)
            {
                cnCategories[j].SetActive(false);
                enCategories[j].SetActive(false);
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
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // After a one-second delay, jackpotType 0 to 3 turns on the category pair at the same
            // index. For example, type 2 activates cnCategories[2] and enCategories[2]. Any other
            // type shows nothing.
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
            // Dims the unpicked tile from white to gray over one second. ResetSelectionObject sets
            // it back to white.
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, timeInterval: 1.0f);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(false);
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            var image = collectable.GetComponent<Image>();
            // The collectable starts as mid-gray with zero alpha, then its alpha tweens from 0 to
            // 1 over one second, so unpicked prizes fade in dimmed.
            image.color = new Color(0.5f, 0.5f, 0.5f, 0f);
            CommonFunction.TweenAlpha(image, 0, 1, timeInterval: 1.0f);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // A locale other than EN or CN leaves collectableSprite as it was.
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
                // In each pair, the outgoing language object is turned off before the other is
                // turned on, so the two are never both active after a switch.
                foreach(JackpotGameManagerV2.LanguageGameObject langGo in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            langGo.chineseGO.SetActive(false);
                            langGo.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            langGo.englishGO.SetActive(false);
                            langGo.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }
    }
}
