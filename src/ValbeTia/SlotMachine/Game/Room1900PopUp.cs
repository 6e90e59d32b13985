/*
 * Runs a slot room's free spin and bonus pop ups and their language. Awake puts the pop up parts
 * in their hidden state: transparent background, zero scale, and the container moved to local x
 * 10. ShowFreeSpinPopup and ShowBonusPopup fade the shared background up to half alpha and scale
 * the pop out in, or reset them. HandleLanguage swaps title sprites for the locale and then fills
 * in whichever mode spinManager has flagged. ChangeLanguage toggles the English and Chinese
 * objects after the base handling runs.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Room1900 popup manager v1 (extends PopUpManagerV1 with Room1900-specific features)
    /// </summary>
    public class Room1900PopUp : PopUpManagerV1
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

        [Header("Bonus Pop Up")]
        public GameObject bonusPopOutObject;

        [Header("Customization")]
        public GameObject englishObject;
        public GameObject chineseObject;

        protected override void Awake()
        {
            // The hidden layout is set before base.Awake runs.
            freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);
            popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            popOutObject.transform.localScale = Vector3.zero;

            if (bonusPopOutObject != null)
            {
                bonusPopOutObject.transform.localScale = Vector3.zero;
            }
            // The container moved here is the pop out's grandparent, so popOutObject needs both a
            // parent and a grandparent. Local x 10 is the same spot the hide path uses, and
            // showing brings the container back to the origin.
            popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);
            base.Awake();
        }

        /// <summary>
        /// Show or hide the free spin pop up
        /// </summary>
        /// <param name="isShow">If true, show free spin popup, otherwise hide</param>
        /// <param name="delay">Delay duration for each pop up element</param>
        /// <param name="exitMode">If true, show exit free spin popup, otherwise enter free spin mode</param>
        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (isShow)
            {
                // The play controls hide and the background music stops as the free spin pop up
                // opens.
                SM_PlayControllerManager.Show(false);
                audioMixerManager.StopAudioSourceBGM();
                // The background alpha fades from 0 to 0.5 over 0.5 seconds, so it reaches half
                // opacity. The pop out scales from zero to full size over the same time.
                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((float t) => {
                    popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, t);
                });
                LeanTween.scale(popOutObject, Vector3.one, 0.5f);
                popOutObject.transform.parent.parent.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                // Hiding is instant, with no tween, and leaves the play controls as they are.
                popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.localScale = Vector3.zero;
                popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);
            }
        }

        /// <summary>
        /// Show or hide bonus game pop up
        /// </summary>
        /// <param name="isShow">If true, show bonus game popup, otherwise hide</param>
        /// <param name="delay">Delay duration for each pop up element</param>
        /// <param name="exitMode">If true, show exit bonus game popup, otherwise enter bonus game mode</param>
        protected override void ShowBonusPopup(bool isShow = true, float delay = 0f, bool exitMode = false)
        {
            if (isShow)
            {
                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((float t) => {
                    popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, t);
                });

                if (bonusPopOutObject != null)
                {
                    LeanTween.scale(bonusPopOutObject, Vector3.one, 0.5f);
                }
            }
            else
            {
                // Closing fades the background alpha from 1 down to 0 over 0.3 seconds and shows
                // the play controls again. Opening the bonus pop up leaves the controls as they
                // are.
                LeanTween.value(popUpBackground, 1, 0, 0.3f).setOnUpdate((float t) => {
                    popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, t);
                });
                SM_PlayControllerManager.Show(true);

                if (bonusPopOutObject != null)
                {
                    LeanTween.scale(bonusPopOutObject, Vector3.zero, 0.3f);
                }
            }
        }

        /// <summary>
        /// Handle language applying on pop up UI
        /// </summary>
        /// <param name="data">Language data</param>
        protected override void HandleLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
            }
            else
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
            }

            // Only the first flag that is set gets handled: entering free spins comes before
            // exiting free spins, which comes before exiting bonus. With no flag set, only the
            // sprites and the continue labels change.
            if (spinManager.enterFreeSpinMode)
            {
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
                // The you-win sprite moves to x -0.253 for the enter layout and back to 0 for the
                // exit layout, keeping its y and z.
                youWinGO.transform.localPosition = new Vector3(-0.253f, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z);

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
                youWinGO.transform.localPosition = new Vector3(0, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z);

                if (freeSpinWinAmount != null)
                {
                    // This custom format groups digits with the current culture's separator and
                    // always shows at least one digit. For example, 1234567 becomes 1,234,567 and
                    // 0 stays 0.
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString(string.Format("###,###,###,##0"));
                }
            }
            else if (spinManager.exitBonusMode)
            {
                long amount = spinManager.slotdata.totalWin;

                if (textBonus != null)
                {
                    textBonus.GetComponent<tk2dTextMesh>().text = amount.ToString(string.Format("###,###,###,##0"));
                }
            }

            for (int i=0; i < titleContinue.Length; i++)
            {
                if (titleContinue[i] != null)
                {
                    titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
                }
            }
        }

        /// <summary>
        /// Press button to close the free spin pop up (Enter/Exit)
        /// </summary>
        public override void PressFreeSpinButton()
        {
            // The hide path of ShowFreeSpinPopup does not touch the play controls, so they are
            // hidden here explicitly before the base button handling runs.
            ShowFreeSpinPopup(false);
            audioMixerManager.StopAudioSourceSFX();
            SM_PlayControllerManager.Show(false);
            base.PressFreeSpinButton();
        }

        /// <summary>
        /// Play enter free spin SFX
        /// </summary>
        protected override void PlayEnterFeaturesSFX()
        {
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx);
        }
        
        /// <summary>
        /// Define the languages for pop ups content
        /// </summary>
        /// <param name="data">Language data</param>
        public override void ChangeLanguage(LanguageData data)
        {
            // The base language handling runs first. Locales other than EN and CN leave both
            // objects as they were.
            base.ChangeLanguage(data);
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
            }
        }
    }
}
