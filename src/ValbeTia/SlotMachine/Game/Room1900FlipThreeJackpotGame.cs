/*
 * Runs a three-pick jackpot game in which each pick sends a rhino across the screen to smash the
 * chosen hut. Each click starts a coroutine that draws the jackpot tier and instantiates a rhino
 * at spawnPoint. The rhino accelerates along x, and when its local x first reaches -20 it triggers
 * the hide, reveal, effect, sound and progression-bar update. The coroutine destroys the rhino
 * once it passes endPoint. ChangeLanguage remaps tier sprites that are already revealed to the new
 * locale's set, and DoJackpotWinHandler registers the cleanup callback before starting the win
 * animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static ValbeTia.SlotMachine.SlotMachineCore;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1900FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public AudioClip hutExplosionSound;
        public GameObject popUpObject;
        public GameObject[] continueButton;
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;
        [Space(10)]
        public float fadeDelayTime;
        public float fadeDuration;
        public Color blinkColorGrand;
        public Color blinkColorMajor;
        public Color blinkColorMinor;
        public Color blinkColorMini;
        [Space(10)]
        public GameObject rhinoPrefab;
        public float rhinoScale;
        public float rhinoPositionY;
        public float rhinoAcceleration;
        public float rhinoMaxSpeed;
        public GameObject spawnPoint;
        public GameObject endPoint;

        /// <summary>
        /// Continue buttons are subscribed once here, and the instruction popup is centred and
        /// activated so it shows at start.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            foreach (GameObject button in continueButton)
            {
                button.GetComponent<tk2dUIItem>().OnClick += CloseInstructionPopup;
            }

            popUpObject.transform.localPosition = Vector3.zero;
            popUpObject.SetActive(true);
        }

        protected override void ResetGame()
        {
            base.ResetGame();
            foreach (GameSpaceObject space in selection)
            {
                // Hut animators stay disabled until a hut is picked, when
                // OnClickSelectionRespondEnumerator enables that hut's animator.
                space.clickable.GetComponent<Animator>().enabled = false;
            }
        }

        void CloseInstructionPopup()
        {
            popUpObject.GetComponent<Animator>().Play("Room1700_JackpotPopup");
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            StartCoroutine(OnClickSelectionRespondEnumerator(index));
        }

        IEnumerator OnClickSelectionRespondEnumerator(int index)
        {
            // The guard runs before the counter is updated, so the click that reaches the limit
            // still plays out fully.
            if (selection[index].hasClicked || disableClick)
            {
                yield break;
            }

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            // With totalClickNeeded = 3, the first and second clicks leave disableClick false, and
            // the third sets it true, so later clicks exit at the guard.
            disableClick = ++clickCounter >= jackpotHandler.totalClickNeeded;

            // The picked value is cast to the tier enum; an unmatched value keeps the current
            // sprite and leaves the effect white.
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            Color effectColor = Color.white;

            switch (collectableType)
            {
                case JackpotGameManagerV2.CollectableType.Grand:
                    selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.grandSprite;
                    effectColor = blinkColorGrand;
                    break;
                case JackpotGameManagerV2.CollectableType.Major:
                    selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.majorSprite;
                    effectColor = blinkColorMajor;
                    break;
                case JackpotGameManagerV2.CollectableType.Minor:
                    selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.minorSprite;
                    effectColor = blinkColorMinor;
                    break;
                case JackpotGameManagerV2.CollectableType.Mini:
                    selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.miniSprite;
                    effectColor = blinkColorMini;
                    break;
                default:
                    break;
            }

            // Blink the effect
            for (int i = 0; i < selection[index].effect.transform.childCount; i++)
            {
                selection[index].effect.transform.GetChild(i).GetComponent<Image>().color = effectColor;
            }

            selection[index].clickable.GetComponent<Animator>().enabled = true;

            GameObject rhino = Instantiate(rhinoPrefab);
            bool hadCrash = false;
            // The rhino starts at half its maximum speed.
            float speed = rhinoMaxSpeed / 2;

            rhino.transform.SetParent(selection[index].clickable.transform.parent);
            // The world position is copied from spawnPoint, then the local y is overridden with
            // rhinoPositionY.
            rhino.transform.position = spawnPoint.transform.position;
            rhino.transform.localPosition = new Vector3(rhino.transform.localPosition.x, rhinoPositionY,
                rhino.transform.localPosition.z);
            rhino.transform.localScale = new Vector3(rhinoScale, rhinoScale, 1);

            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            // The loop ends on the world x of endPoint, while the crash triggers on local x. If
            // the rhino already starts at or past endPoint, the body never runs, so no crash,
            // reveal or progression update happens. Example: with max speed 10 and acceleration 4,
            // speed starts at 5, reaches about 9 after one second and is clamped at 10.
            while (rhino.transform.position.x < endPoint.transform.position.x)
            {
                if (speed < rhinoMaxSpeed)
                {
                    speed += rhinoAcceleration * Time.deltaTime;
                    if (speed > rhinoMaxSpeed)
                    {
                        speed = rhinoMaxSpeed;
                    }
                }

                rhino.transform.localPosition += new Vector3(speed * Time.deltaTime, 0, 0);

                if (rhino.transform.localPosition.x >= -20f && !hadCrash)
                {
                    hadCrash = true;
                    // hadCrash limits the crash to once. Resetting speed to 0 makes the rhino stop
                    // at the hut and then accelerate again from standstill.
                    speed = 0;
                    ClickableRespond(selection[index].clickable);
                    if (selection[index].collectable != null)
                    {
                        CollectableRespond(selection[index].collectable);
                    }

                    if (selection[index].effect != null)
                    {
                        EffectRespond(selection[index].effect);
                    }

                    audioManager.PlaySfx(hutExplosionSound);

                    UpdateProgressionBar(collectableType);
                }

                // The loop advances one step per fixed update.
                yield return new WaitForFixedUpdate();
            }

            // The rhino is destroyed only after it crosses endPoint.
            Destroy(rhino);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // The reveal is delayed 0.5 seconds; SetNativeSize resizes the image to its current
            // sprite before it is shown.
            LeanTween.delayedCall(gameObject, 0.5f,
                () =>
                {
                    collectable.GetComponent<Image>().SetNativeSize();
                    collectable.SetActive(true);
                });
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Alpha is set to 0 before activation, so the collectable does not flash fully visible
            // before the fade-in tween starts.
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            collectable.SetActive(true);
            collectable.GetComponent<Image>()
                .TweenAlpha(0, 1, 0.5f, 1f, null, null);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // The base result's scale is reset to one.
            effect.transform.localScale = Vector3.one;
            return effect;
        }

        protected override void DoJackpotWinHandler()
        {
            // Setup for the jackpot win animation
            Room1700JackpotWinAnimation jackpotAnim = jackpotAnimation.GetComponent<Room1700JackpotWinAnimation>();

            // The exit callback is set before the animation starts, so it is registered when the
            // animation ends.
            jackpotAnim.SetCallBackOnExit(() =>
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                SlotMachineEvent.DoUpdateGameMode(GameMode.JACKPOT, GameMode.NORMAL);
            });

            // Activate jackpot win animation
            jackpotAnimation.GetComponent<Room1700JackpotWinAnimation>()
                .ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }
        
        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            CollectableSprite collectableSprite = null;
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }

            // Revealed images are matched by sprite name against the current set and swapped to
            // the same tier in the new set; images matching no tier keep their sprite.
            for (int i = 0; i < selection.Length; i++)
            {
                var img = selection[i].collectable.GetComponent<Image>();
                if (img.sprite.name == this.collectableSprite.grandSprite.name)
                {
                    img.sprite = collectableSprite.grandSprite;
                }
                else if (img.sprite.name == this.collectableSprite.majorSprite.name)
                {
                    img.sprite = collectableSprite.majorSprite;
                }
                else if (img.sprite.name == this.collectableSprite.minorSprite.name)
                {
                    img.sprite = collectableSprite.minorSprite;
                }
                else if (img.sprite.name == this.collectableSprite.miniSprite.name)
                {
                    img.sprite = collectableSprite.miniSprite;
                }
            }

            // The field is replaced last because the loop above compares against the previous set.
            this.collectableSprite = collectableSprite;
        }
    }
}
