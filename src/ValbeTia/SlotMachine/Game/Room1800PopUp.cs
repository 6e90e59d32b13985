/*
 * Drives a slot room's free-spin and bonus popups. Its hidden state is a transparent background,
 * content scaled to zero, and the content's grandparent shifted to x = 10; showing fades the
 * background in, scales the content up and moves the grandparent back to the origin.
 * HandleLanguage picks locale-specific sprites and fills in titles and amounts according to which
 * spinManager mode flag is set. The collect button and the free-spin button both lead to
 * PressFreeSpinButton. When entering free spins, that method plays a particle transition and waits
 * five seconds before the base handling runs.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1800PopUp : PopUpManagerV1
    {
        public GameObject cloudListEnter;
        public GameObject cloudListExit;
        public GameObject popUpBackground;
        public GameObject popOutObject;
        public GameObject youWinGO;
        public GameObject freeSpinGO;
        public GameObject congratzGO;
        public tk2dTextMesh freeSpinWinAmount;
        public tk2dTextMesh titleFreeSpinNumber;
        public EasyFontTextMesh titleFreeSpinCount;
        public GameObject freespinTranstionObj;

        public AudioClip freespinPopUpSfx;
        public AudioClip freespinTransSfx;

        public GameObject englishObject;
        public GameObject chineseObject;

        public GameObject popUpCollectBtn;


        protected override void OnEnable()
        {
            base.OnEnable();
            if (popUpCollectBtn != null)
            {
                // This subscription is paired with the unsubscription in OnDisable, so each enable
                // cycle adds exactly one handler and repeated enables do not stack extra
                // PressFreeSpinButton calls.
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += PressFreeSpinButton;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (popUpCollectBtn != null)
            {
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= PressFreeSpinButton;
            }

        }

        // Use this for initialization
        protected override void Awake()
        {
            // The hidden state is set before base.Awake runs, so the popup starts out invisible;
            // the same three steps are repeated in ShowFreeSpinPopup(false) and
            // PressFreeSpinButton.
            freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);

            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            popOutObject.transform.localScale = Vector3.zero;
            // Moving the grandparent needs popOutObject to have at least two ancestors; otherwise
            // parent.parent is null and this throws.
            popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);


            base.Awake();
        }

        /// <summary>
        /// The delay and exitMode arguments are not used by this override.
        /// </summary>
        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {


            if (isShow)
            {
                // Background music is stopped before the popup sound effect so the two do not
                // overlap.
                audioMixerManager.StopAudioSourceBGM();

                if (freespinPopUpSfx != null)
                {
                    audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource);
                }

                // The alpha tweens from 0 to 0.5 over 0.5 seconds, so the background ends half
                // transparent rather than opaque.
                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });

                LeanTween.scale(popOutObject, Vector3.one, 0.5f);
                // The grandparent moves back to the origin at once, while the content scale-up
                // takes 0.5 seconds.
                popOutObject.transform.parent.parent.localPosition = new Vector3(0, 0, 0);



            }
            else
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);
            }
        }

        protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (isShow)
            {
                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });
            }
            else
            {
                // Hiding fades the alpha from 1 down to 0 over 0.3 seconds and shows the play
                // controller again right away, without waiting for the fade.
                LeanTween.value(popUpBackground, 1, 0f, 0.3f).setOnUpdate((t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });
                SM_PlayControllerManager.Show(true);
            }
        }

        /// <summary>
        /// Only the first mode flag that is true is handled, checked in the order enter free spins,
        /// exit free spins, exit bonus; the sprite swap and the continue titles always apply.
        /// </summary>
        protected override void HandleLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue");
                popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }

            if (spinManager.enterFreeSpinMode)
            {
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;

                // The "you win" sprite is offset left on entry, and its z is kept so its depth
                // order is unchanged.
                youWinGO.transform.localPosition = new Vector3(-0.304f, 0, youWinGO.transform.localPosition.z);


                if (titleFreeSpinNumber != null)
                {
                    titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
                }

                if (titleFreeSpinCount != null)
                {
                    titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
                }

            }
            else if (spinManager.exitFreeSpinMode)
            {
                cloudListExit.transform.localScale = Vector3.one;
                cloudListEnter.transform.localScale = Vector3.zero;

                youWinGO.transform.localPosition = new Vector3(0, 0.02f, youWinGO.transform.localPosition.z);

                if (freeSpinWinAmount != null)
                {
                    // The format adds grouping separators and always keeps one digit: 1234567
                    // gives "1,234,567" and 0 gives "0".
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }


                if (freespinTranstionObj != null)
                {
                    // The transition object is turned off, but its first child is switched back
                    // on, which undoes the child being hidden in PressFreeSpinButton's delayed
                    // callback so the next transition shows it again.
                    freespinTranstionObj.SetActive(false);

                    freespinTranstionObj.transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            else if (spinManager.exitBonusMode)
            {
                long amountWin = spinManager.slotdata.totalWin;

                if (textBonus != null)
                {
                    textBonus.GetComponent<tk2dTextMesh>().text = amountWin.ToString("###,###,###,##0");
                }
            }

            // Null entries in titleContinue are skipped.
            for (int i = 0; i < titleContinue.Length; i++)
            {
                if (titleContinue[i] != null)
                {
                    titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
                }
            }
        }

        protected override void PlayEnterFeaturesSFX()
        {
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx, null, true);
        }


        /// <summary>
        /// Entering free spins hides the popup at once, plays the transition and defers the base
        /// handling for five seconds; any other mode goes straight to the base handling.
        /// </summary>
        public override void PressFreeSpinButton()
        {
            if (spinManager.enterFreeSpinMode)
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);

                if (freespinTransSfx != null)
                {
                    audioMixerManager.PlayMultiSfx(freespinTransSfx, audioMixerManager.asMultiSource);
                }

                if (freespinTranstionObj != null)
                {
                    freespinTranstionObj.SetActive(true);
                    freespinTranstionObj.GetComponent<ParticleSystem>().Play();
                }

                StartCoroutine(delayfunc(5.0f, () =>
                {

                    if (freespinTranstionObj != null)
                    {
                        freespinTranstionObj.transform.GetChild(0).gameObject.SetActive(false);
                    }

                    // Sound effects are stopped just before the base handling runs, at the end of
                    // the transition.
                    audioMixerManager.StopAudioSourceSFX();

                    base.PressFreeSpinButton();
                }));
            }
            else
            {
                base.PressFreeSpinButton();
            }

        }

        /// <summary>
        /// WaitForSeconds waits in scaled game time; the callback must not be null, because it is
        /// invoked without a check.
        /// </summary>
        IEnumerator delayfunc(float time, System.Action oncomplete)
        {
            yield return new WaitForSeconds(time);
            oncomplete();

        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            // Only EN and CN switch the language objects; any other locale leaves both objects as
            // they were.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    chineseObject.SetActive(false);

                    englishObject.SetActive(true);
                    break;
                case LocaleCode.CN:
                    englishObject.SetActive(false);
                    chineseObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }
}
