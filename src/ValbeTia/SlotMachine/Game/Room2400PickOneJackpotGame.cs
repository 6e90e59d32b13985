/*
 * Customizes the base pick-one jackpot game's visuals, and also opens a help panel when the game
 * is prepared. Resetting puts every selection back in a clickable state. Picks are animated with
 * LeanTween. A picked item's clickable fades out and its collectable fades and scales in, both
 * after a 1.1s delay. Items not picked fade their clickable out over 2s and fade in a greyed
 * collectable.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2400PickOneJackpotGame : PickOneJackpotGame
    {
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            HelpManagerV1.GetInstance().Show(5, true);
        }

        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                // The clickable is made visible again at its default alpha, and the optional
                // collectable and effect are hidden. hasClicked is cleared so the item can be
                // picked again.
                selection[i].clickable.SetActive(true);

                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);

                if (selection[i].effect != null)
                    selection[i].effect.SetActive(false);

                selection[i].hasClicked = false;
                selection[i].clickable.GetComponent<CanvasGroup>().alpha = selection[i].defaultClickableAlpha;
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(1, 0, 2);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            // Waits 1.1s, then fades the clickable from 1 to 0 over 0.5s. The delay matches
            // CollectableRespond, so both start together.
            LeanTween.delayedCall(gameObject, 1.1f, delegate () {
                LeanTween.value(gameObject, /*startAlpha*/ 1, 0/*endAlpha*/, 0.5f).setOnUpdate((float value) => {
                    clickable.GetComponent<CanvasGroup>().alpha = value;
                });
            });
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            LeanTween.delayedCall(gameObject, 1.1f, delegate () {
                // The scale is captured inside the callback, so the tween grows from 0 back to the
                // collectable's scale at that moment, with an overshooting ease.
                Vector3 defaultScale = collectable.transform.localScale;

                // Alpha is set to 0 before activating so the collectable does not appear at full
                // opacity before its fade starts.
                collectable.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
                collectable.SetActive(true);

                CommonFunction.TweenAlpha(collectable.GetComponent<UnityEngine.UI.Image>(), 0, 1, 0.5f, 0, null, null);

                LeanTween.value(gameObject, /*startScale*/ 0, 1/*endScale*/, 1f).setOnUpdate((float value) =>
                {
                    collectable.transform.localScale = value * defaultScale;
                }).setEase(LeanTweenType.easeOutBack);
            });
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // Unpicked items fade with no delay and over 2s.
            LeanTween.value(gameObject, /*startAlpha*/ 1, 0/*endAlpha*/, 2f).setOnUpdate((float value) => {
                clickable.GetComponent<CanvasGroup>().alpha = value;
            });
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            // The grey tint of 0.3 is kept in every tween update; only alpha changes, from 0 to 1.
            collectable.GetComponent<UnityEngine.UI.Image>().color = new Color(0.3f, 0.3f, 0.3f, 0);

            LeanTween.value(gameObject, /*startAlpha*/ 0, 1/*endAlpha*/, 2f).setOnUpdate((float value) =>
            {
                collectable.GetComponent<UnityEngine.UI.Image>().color = new Color(0.3f, 0.3f, 0.3f, value);
            });
        }
    }
}
