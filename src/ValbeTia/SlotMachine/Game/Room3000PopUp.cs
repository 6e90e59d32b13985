/*
 * Shows and hides this room's free-spin and bonus pop-ups and keeps their sprites and texts in the
 * chosen language. In the hidden state the background alpha is 0, the pop-out object is scaled to
 * zero and its grandparent transform sits at x 10; Awake, the hide branch of ShowFreeSpinPopup and
 * PressFreeSpinButton all restore this state. Showing fades the background to half alpha, scales
 * the object to one and moves the grandparent to x 0. HandleLanguage picks sprite names by locale
 * and fills the title or win text according to which spin-manager mode flag is set.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Game {
    public class Room3000PopUp : PopUpManagerV1 {

        public GameObject cloudListEnter, cloudListExit;
        public GameObject popUpBackground;
        public GameObject popOutObject;
        public GameObject youWinGO, freeSpinGO, congratzGO;

        // free spin
        public tk2dTextMesh freeSpinWinAmount;

        public tk2dTextMesh titleFreeSpinNumber;
        public EasyFontTextMesh titleFreeSpinCount;
        public AudioClip freespinPopUpSfx;
        public GameObject englishObject;
        public GameObject chineseObject;

        public GameObject popUpCollectBtn;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps repeated enables from stacking
        /// PressFreeSpinButton handlers on the collect button.
        /// </summary>
        protected override void OnEnable () {
            base.OnEnable ();
            if(popUpCollectBtn !=null)
                popUpCollectBtn.GetComponent<tk2dUIItem> ().OnClick += PressFreeSpinButton;
        }

        protected override void OnDisable () {
            base.OnDisable ();
            if(popUpCollectBtn !=null)
                popUpCollectBtn.GetComponent<tk2dUIItem> ().OnClick -= PressFreeSpinButton;
        }

        /// <summary>
        /// Sets the hidden pop-up state before base.Awake runs, so the first show starts from
        /// transparent and zero scale.
        /// </summary>
        protected override void Awake () {
            //Move popup to a better location
            freeSpinPopUp.transform.localPosition = new Vector3 (0, 0, -2.5f);

            //init popUp animation
            popUpBackground.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
            popOutObject.transform.localScale = Vector3.zero;
            popOutObject.transform.parent.parent.localPosition = new Vector3 (10, 0, popOutObject.transform.parent.parent.localPosition.z);

            base.Awake ();
        }

        protected override void ShowFreeSpinPopup (bool isShow = true, float delay = 0f, bool exitMode = false) {
            if (isShow) {
                // Stops the background music before the optional pop-up sound; hiding stops that
                // multi-source sound only when a clip is assigned.
                audioMixerManager.StopAudioSourceBGM();
                if (freespinPopUpSfx != null) {
                    audioMixerManager.PlayMultiSfx (freespinPopUpSfx, audioMixerManager.asMultiSource, false);
                }
                // Fades alpha from 0 to 0.5 over half a second, in step with the 0.5 s scale tween
                // below.
                LeanTween.value (popUpBackground, 0, 0.5f, 0.5f).setOnUpdate ((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, t);
                });
                LeanTween.scale (popOutObject, Vector3.one, 0.5f);
                popOutObject.transform.parent.parent.localPosition = new Vector3 (0, 0, popOutObject.transform.parent.parent.localPosition.z);
            } else {
                if (freespinPopUpSfx != null) {
                    audioMixerManager.StopMultiSourceSfx ();
                }
                popUpBackground.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3 (10, 0, popOutObject.transform.parent.parent.localPosition.z);
            }

        }

        protected override void ShowBonusPopup (bool isShow = true, float delay = 0f, bool exitMode = false) {
            if (isShow) {
                LeanTween.value (popUpBackground, 0, 0.5f, 0.5f).setOnUpdate ((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, t);
                });
            } else {
                // Fades the background over 0.3 s and at once shows the play controller again.
                LeanTween.value (popUpBackground, 1, 0, 0.3f).setOnUpdate ((float t) => {
                    popUpBackground.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, t);
                });
                SM_PlayControllerManager.Show (true);
            }

        }

        protected override void HandleLanguage (ValbeTia.Utils.LanguageData data) {
            // The Chinese locale uses the sprites with a _CN suffix; every other locale falls back
            // to the plain names.
            if (data.localeCode == ValbeTia.Utils.LocaleCode.CN) {
                youWinGO.GetComponent<tk2dSprite> ().SetSprite ("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite> ().SetSprite ("continue_CN");
                freeSpinGO.GetComponent<tk2dSprite> ().SetSprite ("freespin_CN");
                congratzGO.GetComponent<tk2dSprite> ().SetSprite ("congratulation_CN");
                popUpBonusButton.GetComponent<tk2dSprite> ().SetSprite ("continue_CN");
                popUpCollectBtn.GetComponent<tk2dSprite> ().SetSprite ("collect_CN");
            } else {
                youWinGO.GetComponent<tk2dSprite> ().SetSprite ("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite> ().SetSprite ("continue");
                freeSpinGO.GetComponent<tk2dSprite> ().SetSprite ("freespin");
                congratzGO.GetComponent<tk2dSprite> ().SetSprite ("congratulation");
                popUpBonusButton.GetComponent<tk2dSprite> ().SetSprite ("continue");
                popUpCollectBtn.GetComponent<tk2dSprite> ().SetSprite ("collect");
            }

            // Only one branch runs: entering free spins takes priority over exiting them, and
            // exiting takes priority over leaving bonus mode. Each branch shows its matching cloud
            // list and sets its own text.
            if (spinManager.enterFreeSpinMode) {
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
                youWinGO.transform.localPosition = new Vector3 (-0.26f, 0.054f, youWinGO.transform.localPosition.z);
                if(titleFreeSpinNumber != null){
                    titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
                } 
                if(titleFreeSpinCount != null){
                    titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
                }
                
            } else if (spinManager.exitFreeSpinMode) {
                cloudListExit.transform.localScale = Vector3.one;
                cloudListEnter.transform.localScale = Vector3.zero;
                youWinGO.transform.localPosition = new Vector3 (0.0f, 0.02f, youWinGO.transform.localPosition.z);
                if (freeSpinWinAmount != null) {
                    // The format adds group separators and keeps a single zero, e.g. 1234567
                    // becomes 1,234,567 and 0 becomes 0.
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString ("###,###,###,##0");
                }
            } else if (spinManager.exitBonusMode) {
                long bonusWinAmount = spinManager.slotdata.totalWin;
                if (textBonus != null) {
                    textBonus.GetComponent<tk2dTextMesh>().text = bonusWinAmount.ToString ("###,###,###,##0");
                }
            }

            // Null entries in titleContinue are skipped; the rest get the localized continue text.
            for (int i = 0; i < titleContinue.Length; i++) {
                if (titleContinue[i] != null) {
                    titleContinue[i].GetComponent<EasyFontTextMesh> ().Text = data.titleContinue;
                }
            }

        }

        protected override void PlayEnterFeaturesSFX () {
            audioMixerManager.PlaySfx (audioMixerManager.clip.enterFreeSpinSfx, null, true);
        }

        public override void PressFreeSpinButton () {
            // On entering free spins the pop-up is returned to its hidden state before the base
            // handler runs, so the next show animates from scratch. Both branches end in the base
            // handler.
            if (spinManager.enterFreeSpinMode) {
                //re init popUp animation
                popUpBackground.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3 (10, 0, popOutObject.transform.parent.parent.localPosition.z);
                base.PressFreeSpinButton ();
            } else {
                base.PressFreeSpinButton ();
            }
        }

        /// <summary>
        /// Waits the given seconds of scaled game time, then invokes the callback.
        /// </summary>
        System.Collections.IEnumerator delayfunc (float time, System.Action oncomplete) {
            yield return new WaitForSeconds (time);
            oncomplete ();
        }

        public override void ChangeLanguage (ValbeTia.Utils.LanguageData data) {
            base.ChangeLanguage (data);
            // Locales other than EN and CN leave both language objects as they were.
            switch (data.localeCode) {
                case ValbeTia.Utils.LocaleCode.EN:
                chineseObject.SetActive(false);
                englishObject.SetActive(true);
                break;
                case ValbeTia.Utils.LocaleCode.CN:
                englishObject.SetActive(false);
                chineseObject.SetActive(true);
                break;
            }
        }
    }
}
