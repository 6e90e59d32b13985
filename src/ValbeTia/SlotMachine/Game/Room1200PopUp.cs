/*
 * Customizes the free-spin and bonus pop-ups. Awake puts the dim background and the pop-out panels
 * in their hidden state. The show methods fade the background and scale the panels in or out with
 * LeanTween. HandleLanguage swaps button and title sprites between CN and every other locale. It
 * then fills in the spin count or win amount for whichever mode the spin manager reports.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1200PopUp : PopUpManagerV1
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
        /// <summary>
        /// The hidden state set here is the starting point the show tweens expect: background alpha
        /// 0 and pop-out scale 0.
        /// </summary>
        protected override void Awake()
        {
            // Places the free-spin pop-up at z -2.5 before base.Awake runs.
            freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            popOutObject.transform.localScale = new Vector3(0, 0, 0);

            if (bonusPopOutObject != null)
                bonusPopOutObject.transform.localScale = new Vector3(0, 0, 0);
            base.Awake();
        }


        /// <summary>
        /// delay and exitMode are ignored. Showing fades the background to alpha 0.5 and scales the
        /// panel to 1 over 0.5 s, while hiding resets both at once with no tween.
        /// </summary>
        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (isShow)
            {
                // Background music stops only when the pop-up opens.
                audioMixerManager.StopAudioSourceBGM();
                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });
                LeanTween.scale(popOutObject, new Vector3(1, 1, 1), 0.5f);
            }
            else
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                popOutObject.transform.localScale = new Vector3(0, 0, 0);
            }
        }

        protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
        {
            if (isShow)
            {
                LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });
                if (bonusPopOutObject != null)
                    LeanTween.scale(bonusPopOutObject, new Vector3(1, 1, 1), 0.5f);
            }
            else
            {
                // The hide fade runs from alpha 1 to 0 over 0.3 s, while the panel shrinks to
                // scale 0 in the same time.
                LeanTween.value(popUpBackground, 1, 0, 0.3f).setOnUpdate((float t) =>
                {
                    popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });
                // Brings the play controls back as the bonus pop-up closes.
                SM_PlayControllerManager.Show();
                if (bonusPopOutObject != null)
                    LeanTween.scale(bonusPopOutObject, new Vector3(0, 0, 0), 0.3f);
            }
        }

        protected override void HandleLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            }
            else
            {
                youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
                freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
                congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
                popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue");
            }

            // Only one branch runs. Entering free spins wins over exiting them, and a bonus exit
            // counts only when neither free-spin flag is set. The cloud lists toggle through scale
            // 1 and 0, not through SetActive.
            if (spinManager.enterFreeSpinMode)
            {
                cloudListEnter.transform.localScale = Vector3.one;
                cloudListExit.transform.localScale = Vector3.zero;
                if (titleFreeSpinNumber != null)
                    titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
                if (titleFreeSpinCount != null)
                {
                    titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
                }
            }
            else if (spinManager.exitFreeSpinMode)
            {
                cloudListExit.transform.localScale = Vector3.one;
                cloudListEnter.transform.localScale = Vector3.zero;
                if (freeSpinWinAmount != null)
                    freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }
            else if (spinManager.exitBonusMode)
            {
                // The bonus text shows the spin data's total win, not a separate bonus field.
                long totalBonusAmount = spinManager.slotdata.totalWin;
                if (textBonus != null)
                    textBonus.GetComponent<tk2dTextMesh>().text = totalBonusAmount.ToString("###,###,###,##0");

            }
            // Every continue label gets the same localized text, whatever mode is active.
            for (int i = 0; i < titleContinue.Length; i++)
            {
                if (titleContinue[i] != null)
                    titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
            }
        }

        /// <summary>
        /// Plays the enter-free-spin clip for this room's feature entry, passing true as the third
        /// argument.
        /// </summary>
        protected override void PlayEnterFeaturesSFX()
        {
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx, null, true);
        }

    }
}
