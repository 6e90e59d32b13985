/*
 * Runs a pick-one jackpot round for one room. The player clicks one tile and its prize type is
 * drawn from jackpotHandler; the remaining tiles are then revealed one by one in grey. Each reveal
 * draws a new type from jackpotHandler, in index order after the clicked tile, so the sequence of
 * PickOneFromTheGame calls follows the tile layout. ResetSelectionObject undoes the visual changes
 * made by the click and reveal steps, and ChangeLanguage switches the sprite set used for prize
 * text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.API;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5800JackpotGame : PickOneJackpotGame
    {
        /// <summary>
        /// Hidden per index in ResetSelectionObject; the enCategories length sets the loop, so
        /// cnCategories must be at least as long.
        /// </summary>
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        protected override void PrepareJackpotGame (int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame (jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(1, true);
        }

        #region PickOneJackpot

        protected override void OnClickSelectionRespond (int index)
        {
            // disableClick is set on the first accepted click, so any further click is ignored
            // until the flag is cleared.
            if (disableClick)
                return;

            selection[index].hasClicked = true;
            // Listeners are removed so the same tile cannot fire again.
            selection[index].buttonComponent.onClick.RemoveAllListeners ();
            disableClick = true;

            //random collectableType and put into selection
            selection[index].clickable.SetActive (false);

            JackpotGameManagerV2.CollectableType collectableType =
                (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame ();

            // The prize sprite goes on the CollectableText child and comes from whichever language
            // set ChangeLanguage last selected.
            if(selection[index].collectable != null)
                selection[index].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);

            ClickableRespond (selection[index].clickable);
            if(selection[index].effect != null)
                EffectRespond (selection[index].effect);
            if(selection[index].collectable != null)
                CollectableRespond (selection[index].collectable);

            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx (onClickClickableSfx);
            }

            // The reveal coroutine starts before CheckJackpotWin runs, and its handle is kept in
            // revealOtherResultCo.
            revealOtherResultCo = StartCoroutine (RevealOtherCollectable ());

            CheckJackpotWin ();
        }

        public override IEnumerator RevealOtherCollectable ()
        {
            // Example: with 12 tiles and one clicked, 11 tiles are revealed, taking
            // unselectRevealDelay plus 11 times unselectRevealInterval.
            yield return new WaitForSeconds (unselectRevealDelay);
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].hasClicked == false)
                {
                    JackpotGameManagerV2.CollectableType collectableType =
                        (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame ();
                    if (selection[i].collectable != null)
                        selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);

                    ClickableRespond_UnSelect (selection[i].clickable);
                    if (selection[i].collectable != null)
                        CollectableRespond_UnSelect (selection[i].collectable);
                    if (selection[i].effect != null)
                        EffectRespond_UnSelect (selection[i].effect);

                    if (unselectRevealSfx != null)
                    {
                        audioManager.PlaySfx (unselectRevealSfx);
                    }
                    // The glow is hidden on revealed tiles; ResetSelectionObject turns it back on.
                    selection[i].effect.transform.Find("text_glow").gameObject.SetActive(false);
                    yield return new WaitForSeconds (unselectRevealInterval);
                }
            }
        }

        protected override void ResetSelectionObject ()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                // Restores each tile to its clickable state and puts the effect Animator back to
                // Idle for the next round.
                selection[i].clickable.SetActive (true);
                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive (false);
                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive (false);
                    selection[i].effect.GetComponent<Animator>().Play("Idle");
                }

                selection[i].hasClicked = false;
                // White colours undo the grey set by ClickableRespond_UnSelect and
                // CollectableRespond_UnSelect.
                selection[i].clickable.GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;
                selection[i].collectable.transform.Find("text_glow").GetComponent<Image>().color = Color.white;
                selection[i].effect.transform.Find("text_glow").gameObject.SetActive(true);
            }

            for (int i = 0; i < enCategories.Length; i++)
            {
                cnCategories[i].SetActive (false);
                enCategories[i].SetActive (false);
            }
        }

        protected override void SetSelectionChildrenIndex ()
        {
            SetupSelection (0, 2, 1);
        }

        #region Selection Methods

        protected override void ClickableRespond (GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override void EffectRespond (GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Clicked");
        }

        protected override void CollectableRespond (GameObject collectable)
        {
            collectable.SetActive(true);
        }

        protected override void ClickableRespond_UnSelect (GameObject clickable)
        {
            // Fades the tile from white to grey to mark it as not chosen.
            clickable.GetComponent<Image>().TweenColor(Color.white, Color.gray);
        }

        protected override void EffectRespond_UnSelect (GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }

        protected override void CollectableRespond_UnSelect (GameObject collectable)
        {
            collectable.SetActive(true);
            var tempCollectableImage = collectable.GetComponent<Image>();
            // The background starts grey and fully transparent and fades in through TweenAlpha,
            // while the text and glow turn half-grey at full alpha straight away.
            tempCollectableImage.color = new Color(0.5f, 0.5f, 0.5f, 0);
            var collectableText = collectable.transform.Find("CollectableText").GetComponent<Image>();
            collectableText.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            var collectableTextGlow = collectable.transform.Find("text_glow").GetComponent<Image>();
            collectableTextGlow.color = new Color(0.5f, 0.5f, 0.5f, 1f);

            tempCollectableImage.TweenAlpha(0f, 1f);
        }

        #endregion
        #endregion
        public override void ChangeLanguage (LanguageData data)
        {
            // Only EN and CN are handled; any other locale leaves the sprite set and objects as
            // they are. Tiles already showing a sprite keep it, because sprites are assigned only
            // when a tile is picked or revealed.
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
                foreach (var g in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            // Each pair is switched so that one of its two language objects ends
                            // up active.
                            g.chineseGO.SetActive (false);
                            g.englishGO.SetActive (true);
                            break;
                        case LocaleCode.CN:
                            g.englishGO.SetActive (false);
                            g.chineseGO.SetActive (true);
                            break;
                    }
                }
            }
        }
    }
}
