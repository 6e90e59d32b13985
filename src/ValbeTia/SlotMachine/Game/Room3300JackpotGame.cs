/*
 * Runs the room's pick-one jackpot bonus: base behaviour comes from PickOneJackpotGame, and this
 * class supplies the visual response for each pick. SetSelectionChildrenIndex passes the child
 * layout to SetupSelection. That call also stores the collectables' default scale and the first
 * child of each collectable, which ResetSelectionObject and CollectableRespond depend on later.
 * The Respond overrides animate selected picks (fade in, then reveal the effect child), and the
 * _UnSelect overrides show the remaining picks greyed and shrunk. ChangeLanguage swaps the tier
 * sprites on the collectables by matching keywords in the current sprite names.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3300JackpotGame : PickOneJackpotGame
    {

        /// <summary>
        /// Plays the "Animate" state each time a clickable is picked.
        /// </summary>
        public Animator unicornAnimator;

        /// <summary>
        /// Taken from the first collectable only, so every collectable is expected to share that
        /// scale.
        /// </summary>
        private Vector3 collectableDefaultScale;
        /// <summary>
        /// The first child of each collectable, parallel to selection; shown after a pick finishes
        /// fading in and hidden again on reset.
        /// </summary>
        private GameObject[] collectableEffect;


        /// <summary>
        /// Runs the base setup with the same arguments, then shows help page 5 through
        /// HelpManagerV1.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            
            base.PrepareJackpotGame(jackpotType,size,clickNeeded);

            HelpManagerV1.GetInstance().Show(5, true);
        }


        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            base.SetupSelection(clickableIndex, collectableIndex, effectIndex);

            // Needs selection[0].collectable to be assigned, and must run before
            // CollectableRespond, which restores this scale.
            collectableDefaultScale = selection[0].collectable.transform.localScale;
            collectableEffect = new GameObject[selection.Length];
            for (int i = 0; i < collectableEffect.Length; i++)
            {
                // Each collectable must have at least one child, or GetChild(0) throws.
                collectableEffect[i] = selection[i].collectable.transform.GetChild(0).gameObject;
            }
            
        }

        /// <summary>
        /// Restores every slot to the unpicked state. It depends on SetupSelection having filled
        /// collectableEffect, which is indexed here without a null check.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            // Reset Clickable, Collectable and Effect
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
                collectableEffect[i].SetActive(false);
                // Removes the grey tint that ClickableRespond_UnSelect tweens onto the clickable's
                // first child image.
                selection[i].clickable.transform.GetChild(0).GetComponent<Image>().color = Color.white;

            }
        }

        /// <summary>
        /// Arguments are in the order clickable, collectable, effect, so the clickable is child 0,
        /// the collectable child 2 and the effect child 1 of each selection object.
        /// </summary>
        protected override void SetSelectionChildrenIndex()
        {
            
            // Clickable , Effect, Collectable
            SetupSelection(0, 2, 1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            // Animate
            unicornAnimator.Play("Animate");
            // Disable Clickable
            clickable.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            // Active Effect
            effect.SetActive(true);
        }

        /// <summary>
        /// Makes the collectable fully transparent before showing it, then tweens its alpha from 0
        /// to 1, so it appears without a one-frame flash. Scale is reset because the unselect path
        /// shrinks it.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
            Image collectableImage = collectable.GetComponent<Image>();
            collectableImage.color = new Color(1, 1, 1, 0);
            collectable.SetActive(true);
            collectable.transform.localScale = collectableDefaultScale;
            CommonFunction.TweenAlpha(collectableImage, 0, 1, 1, 1);
            // After one second, once the fade has finished, shows the collectable's first child,
            // which is the object stored in collectableEffect.
            CommonFunction.DelayCall(this, 1, () =>
            {
                collectable.transform.GetChild(0).gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Re-shows the clickable of a slot that was not picked and tweens its first child image
        /// from white to gray.
        /// </summary>
        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            clickable.SetActive(true);
            CommonFunction.TweenColor(
                        clickable.transform.GetChild(0).GetComponent<Image>(),
                        Color.white, Color.gray, 1, 0, null, null);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(false);
        }

        /// <summary>
        /// Shows the prizes that were not picked: a half-grey tint, alpha tweened from 0 to 1, and
        /// 0.7 of the default scale; for example, a default scale of (1, 1, 1) becomes (0.7, 0.7,
        /// 0.7).
        /// </summary>
        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            Image collectableImage = collectable.GetComponent<Image>();

            collectableImage.color = new Color(0.5f, 0.5f, 0.5f, 0);
            collectable.SetActive(true);
            collectable.transform.localScale = collectableDefaultScale * 0.7f;
            CommonFunction.TweenAlpha(collectableImage, 0, 1, 1, 0);
        }

        /// <summary>
        /// EN and CN pick a sprite set. Any other locale keeps the current collectableSprite, so
        /// the loop below then applies that set again.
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

            // Stops at the first slot without a collectable, so slots after it are not updated.
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].collectable == null)
                {
                    break;
                }
				Image currentCollectable = selection[i].collectable.GetComponentInChildren<Image>();
                // The tier is found by a keyword in the current sprite's name, so sprites in both
                // sets must keep "grand", "major", "minor" or "mini" in their names for later
                // language changes to keep working. A name with none of them leaves the sprite as
                // it is.
                if (currentCollectable.sprite.name.Contains("grand"))
                {
                    currentCollectable.sprite = collectableSprite.grandSprite;
                }
                else if (currentCollectable.sprite.name.Contains("major"))
                {
                    currentCollectable.sprite = collectableSprite.majorSprite;
                }
                else if (currentCollectable.sprite.name.Contains("minor"))
                {
                    currentCollectable.sprite = collectableSprite.minorSprite;
                }
                else if (currentCollectable.sprite.name.Contains("mini"))
                {
                    currentCollectable.sprite = collectableSprite.miniSprite;
                }
                // Resizes the Image to the new sprite's pixel size, because the English and
                // Chinese sprites may differ in size.
                currentCollectable.SetNativeSize();
            }
        }
    }
}
