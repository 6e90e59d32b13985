/*
 * Runs the pick-one jackpot mini game for this room on top of PickOneJackpotGame, changing how
 * tiles are reset, revealed and animated. Preparing the game runs the base setup and then shows a
 * help panel. A picked tile hides its cover, and its collectable fades and scales in after a
 * delay. RevealOtherCollectable later walks the unpicked tiles one at a time, draws a collectable
 * type for each from jackpotHandler and shows it dimmed and smaller. ResetSelectionObject restores
 * every tile so the scale and colours left by these animations do not carry into the next round.
 */
using System.Collections;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2900PickOneJackpotGame : PickOneJackpotGame
    {
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV1.GetInstance().Show(7, true);
        }

        /// <summary>
        /// Resets all.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            // Every tile gets its cover shown again, its collectable and optional effect hidden,
            // and hasClicked cleared, so each tile can be picked again.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);

                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }

                if(selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);
                }

                selection[i].hasClicked = false;
                if (selection[i].clickable.GetComponent<Image>() != null)
                {
                    Color tempColor = selection[i].clickable.GetComponent<Image>().color;
                    tempColor.a = selection[i].defaultClickableAlpha;
                    selection[i].clickable.GetComponent<Image>().color = tempColor;
                }

                // Scale goes back to one because CollectableRespond tweens up to whatever scale it
                // finds, and CollectableRespond_UnSelect leaves it at 0.7. Without this reset, a
                // tile revealed unpicked would only grow to 0.7 in the next round.
                selection[i].collectable.transform.localScale = Vector3.one;
                selection[i].clickable.GetComponent<Image>().color = Color.white;
            }
        }

        public override IEnumerator RevealOtherCollectable()
        {
            // Waits unselectRevealDelay before anything is shown, then plays the reveal sound once
            // for the whole batch.
            yield return new WaitForSeconds(unselectRevealDelay);

            if (unselectRevealSfx != null)
            {
                audioManager.PlaySfx(unselectRevealSfx, null);
            }

            // Only tiles with hasClicked false are revealed. Each one draws a fresh type from
            // jackpotHandler, so the loop order is the draw order, and the unselectRevealInterval
            // wait staggers the reveals.
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].hasClicked == false)
                {
                    var collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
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

                    yield return new WaitForSeconds(unselectRevealInterval);
                }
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

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            // The collectable starts invisible at native size. After 1.5 seconds it fades in while
            // its scale tweens from zero to the scale it had at that moment, and easeOutBack
            // overshoots slightly before settling.
            collectable.GetComponent<Image>().SetNativeSize();
            collectable.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                collectable.GetComponent<Image>().TweenAlpha(0, 1f, 0.5f, 0f);
                var defaultScale = collectable.transform.localScale;
                LeanTween.value(gameObject, 0, 1, 1)
                    .setOnUpdate((float value) => 
                    {
                    collectable.transform.localScale = value * defaultScale;
                    })
                    .setEase(LeanTweenType.easeOutBack);
            });
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            var clickableImage = clickable.GetComponent<Image>();

            // Tweens value from 0 to 1 over one second, taking RGB from 1 to 0.5 and alpha from 1
            // to about 0.67. At value 0.5 the colour is (0.75, 0.75, 0.75, 0.83).
            LeanTween.value(gameObject, 0, 1, 1)
                .setOnUpdate((float value) =>
                    clickableImage.color = new Color(1 - value / 2, 1 - value / 2, 1 - value / 2, 1 - value / 3));
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            // Unpicked collectables are shown at 0.7 scale in mid grey and fade from alpha 0 to 1
            // over one second, so they look smaller and darker than picked ones.
            collectable.transform.localScale = Vector3.one * 0.7f;
            collectable.GetComponent<Image>().SetNativeSize();
            collectable.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0f);
            LeanTween.value(gameObject, 0, 1, 1)
                .setOnUpdate((float value) =>
                    collectable.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, value));
        }
    }
}
