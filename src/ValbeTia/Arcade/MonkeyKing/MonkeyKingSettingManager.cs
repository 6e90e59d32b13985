/*
 * Drives the game's settings UI: a slide-out settings panel with a nested menu, a three-page help
 * overlay, a statement overlay, a sound toggle and localized labels. OnEnable wires the button
 * handlers and OnDisable removes them. Each handler plays a click sound, flips one of the isShow,
 * isMenuShow, isHelp or isStatement flags, and then either plays an Animator state or calls
 * ActivePanel, which reads those flags to set CanvasGroup alpha and raycast blocking. The expand
 * and menu buttons stay disabled for 0.3 seconds while their animation runs. Awake registers the
 * component with LanguageManager, and ChangeLanguage swaps help text and button label sprites by
 * LanguageManager.Locale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using ValbeTia.Utils;

namespace ValbeTia.Arcade.MonkeyKing {
    public class MonkeyKingSettingManager : MonoBehaviour, ILanguageManager {
        public GameObject settingPanel;
        public GameObject helpPanel;
        public GameObject statementPanel;

        [Header("Help Panel Button")]
        public Button continueBtn;
        public Button nextBtn;
        public Button previousBtn;
        /// <summary>
        /// PageChange indexes entries 0, 1 and 2 directly, so this needs at least three pages.
        /// </summary>
        public GameObject[] helpPages;
        /// <summary>
        /// ChangeLanguage writes indices 0 through 9, so at least ten Text entries are required.
        /// </summary>
        public Text[] helpContents;
        /// <summary>
        /// Index 0 is used for every non-CN locale and index 1 for CN.
        /// </summary>
        public Sprite[] continueSprites;
        /// <summary>
        /// Current help page, kept between 0 and 2 by the Next and Previous handlers.
        /// </summary>
        private int pageNum;

        [Header("Statement Panel")]
        public Button statementCloseBtn;
        /// <summary>
        /// Two title objects: index 1 is shown for CN and index 0 for any other locale.
        /// </summary>
        public GameObject[] statementTitle;
        public GameObject statementBar;
        public Sprite[] statementBarSprites;

        [Header("Setting Panel Button")]
        public Button expandBtn;
        public Button menuBtn;
        public Button lobbyBtn;
        public Button statementBtn;
        public Button helpBtn;
        public Button soundBtn;
        public Button[] languageBtn;

        [Header("Sound Sprite")]
        public GameObject soundIcon;
        /// <summary>
        /// Index 0 is shown when sound is on and index 1 when it is off.
        /// </summary>
        public Sprite[] soundSprites;
        /// <summary>
        /// A single flag that turns both music and sound effects on or off.
        /// </summary>
        public bool hasSound = true;

        [Header("Language Sprite")]
        public Sprite[] spriteEN;
        public Sprite[] spriteCN;

        /// <summary>
        /// isShow tracks whether the settings panel is expanded and isMenuShow whether its inner
        /// menu is expanded. isHelp and isStatement choose the overlay that ActivePanel shows, and
        /// help wins when both are set.
        /// </summary>
        bool isShow;
        bool isMenuShow;
        bool isHelp;
        bool isStatement;
        MonkeyKingAudioManager audioManager;

        /// <summary>
        /// Listeners are removed in OnDisable using the same method groups, so disabling and
        /// re-enabling the object does not stack duplicate handlers.
        /// </summary>
        private void OnEnable() {
            Button expandBtnLis = expandBtn.GetComponent<Button>();
            expandBtnLis.onClick.AddListener(ExpandAndHidePanel);

            menuBtn.onClick.AddListener(ExpandAndHideMenuPanel);
            helpBtn.onClick.AddListener(ShowHelpPanel);
            statementBtn.onClick.AddListener(ShowStatementPanel);
            lobbyBtn.onClick.AddListener(OnLobbyButtonClick);
            soundBtn.onClick.AddListener(OnSoundButtonClick);

            statementCloseBtn.onClick.AddListener(OnStatementCloseBtnClick);

            nextBtn.onClick.AddListener(OnHelpNextBtnClick);
            previousBtn.onClick.AddListener(OnHelpPreviousBtnClick);
            continueBtn.onClick.AddListener(OnHelpContinueBtnClick);
        }

        private void OnDisable() {
            Button expandBtnLis = expandBtn.GetComponent<Button>();
            expandBtnLis.onClick.RemoveListener(ExpandAndHidePanel);

            menuBtn.onClick.RemoveListener(ExpandAndHideMenuPanel);
            helpBtn.onClick.RemoveListener(ShowHelpPanel);
            statementBtn.onClick.RemoveListener(ShowStatementPanel);
            lobbyBtn.onClick.RemoveListener(OnLobbyButtonClick);
            soundBtn.onClick.RemoveListener(OnSoundButtonClick);

            statementCloseBtn.onClick.RemoveListener(OnStatementCloseBtnClick);

            nextBtn.onClick.RemoveListener(OnHelpNextBtnClick);
            previousBtn.onClick.RemoveListener(OnHelpPreviousBtnClick);
            continueBtn.onClick.RemoveListener(OnHelpContinueBtnClick);
        }

        /// <summary>
        /// The help overlay starts on page 0 with Previous disabled. The audio manager is looked up
        /// here because every click handler uses it.
        /// </summary>
        void Awake() {
            LanguageManager.Register(this);
            pageNum = 0;
            previousBtn.interactable = false;
            PageChange(pageNum);

            audioManager = FindObjectOfType<MonkeyKingAudioManager>();
        }

        /// <summary>
        /// Toggles the settings panel. Hiding also clears the menu flag and the help overlay
        /// through ResetPanel, so the next expand starts with the menu closed.
        /// </summary>
        public void ExpandAndHidePanel() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            // The button stays disabled until OnButtonFinishAction re-enables it, so a quick
            // second click cannot flip isShow while the animation is still playing.
            expandBtn.GetComponent<Button>().interactable = false;
            isShow = !isShow;

            if (isShow) {
                settingPanel.GetComponent<Animator>().Play("Expand");
                StartCoroutine(OnButtonFinishAction(expandBtn, 0.3f, true));
            } else {
                settingPanel.GetComponent<Animator>().Play("Hide");
                isMenuShow = false;
                ResetPanel();
                StartCoroutine(OnButtonFinishAction(expandBtn, 0.3f, true));
            }
        }

        /// <summary>
        /// Same pattern for the inner menu: flip the flag, play MenuExpand or MenuHide, and lock
        /// the button for 0.3 seconds.
        /// </summary>
        public void ExpandAndHideMenuPanel() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            menuBtn.GetComponent<Button>().interactable = false;
            isMenuShow = !isMenuShow;

            if (isMenuShow) {
                settingPanel.GetComponent<Animator>().Play("MenuExpand");
                StartCoroutine(OnButtonFinishAction(menuBtn, 0.3f, true));
            } else {
                settingPanel.GetComponent<Animator>().Play("MenuHide");
                StartCoroutine(OnButtonFinishAction(menuBtn, 0.3f, true));
            }
        }

        /// <summary>
        /// Toggles help and clears the menu and statement flags. ActivePanel then shows help if
        /// isHelp became true, or otherwise takes its reset branch.
        /// </summary>
        public void ShowHelpPanel() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            isHelp = !isHelp;

            isMenuShow = false;
            isStatement = false;

            settingPanel.GetComponent<Animator>().Play("MenuHide");
            
            ActivePanel();
        }

        /// <summary>
        /// isShow is cleared because ActivePanel's statement branch plays Hide on the settings
        /// panel. For example, with the panel open, this leaves isShow false, so the next expand
        /// click flips it to true and plays Expand as intended.
        /// </summary>
        public void ShowStatementPanel() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            isStatement = !isStatement;

            isHelp = false;
            isMenuShow = false;
            isShow = false;

            ActivePanel();
        }

        /// <summary>
        /// LeanTween.cancelAll stops every running tween, including the timer's rotation tween,
        /// before the game manager returns to the lobby.
        /// </summary>
        public void OnLobbyButtonClick() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            LeanTween.cancelAll();
            Singleton<ValbeTiaGameManager>.Instance.BackToLobby();
        }

        /// <summary>
        /// One toggle drives both music and effects. It writes the global sound setting, applies it
        /// to the audio manager and updates the icon.
        /// </summary>
        public void OnSoundButtonClick() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            hasSound = !hasSound;
            ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic = hasSound;
            ValbeTiaGameManager.mSettingManagerHandler.Sound.HasSfx = hasSound;
            audioManager.ApplySetting(hasSound, hasSound);
            ChangeSoundImage(hasSound);
        }

        /// <summary>
        /// The method also sets hasSound, so a caller can sync both the icon and the flag from a
        /// stored setting.
        /// </summary>
        public void ChangeSoundImage(bool isOn) {
            hasSound = isOn;
            if (isOn) {
                soundIcon.GetComponent<Image>().sprite = soundSprites[0];
            } else {
                soundIcon.GetComponent<Image>().sprite = soundSprites[1];
            }
        }

        /// <summary>
        /// Only the statement flag is cleared. With isHelp false, ActivePanel takes its reset
        /// branch and hides the statement.
        /// </summary>
        void OnStatementCloseBtnClick() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            isStatement = false;
            ActivePanel();
        }

        /// <summary>
        /// Clearing both flags sends ActivePanel to its reset branch, which hides the help overlay.
        /// </summary>
        void OnHelpContinueBtnClick() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            isHelp = false;
            isStatement = false;
            ActivePanel();
        }

        /// <summary>
        /// Does nothing on the last page. For example, from page 1 pageNum becomes 2, page 2 is
        /// shown, Previous is enabled and Next is disabled.
        /// </summary>
        void OnHelpNextBtnClick() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            if (pageNum == 2) {
                return;
            }
            pageNum++;
            previousBtn.interactable = true;

            if (pageNum <= 2) {
                nextBtn.interactable = true;
                PageChange(pageNum);
            }

            if (pageNum == 2) {
                nextBtn.interactable = false;
            }
        }

        /// <summary>
        /// Mirrors the Next handler. For example, from page 1 pageNum becomes 0, page 0 is shown,
        /// Next stays enabled and Previous is disabled.
        /// </summary>
        void OnHelpPreviousBtnClick() {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            if (pageNum == 0) {
                return;
            }

            pageNum--;
            nextBtn.interactable = true;

            if (pageNum >= 0) {
                previousBtn.interactable = true;
                PageChange(pageNum);
            }

            if (pageNum == 0) {
                previousBtn.interactable = false;
            }
        }

        /// <summary>
        /// Activates exactly one of the three help pages. Any other value only logs a warning and
        /// leaves the pages unchanged.
        /// </summary>
        void PageChange(int page) {
            switch (page) {
                case 0: {
                        helpPages[0].SetActive(true);
                        helpPages[1].SetActive(false);
                        helpPages[2].SetActive(false);
                        break;
                    }
                case 1: {
                        helpPages[0].SetActive(false);
                        helpPages[1].SetActive(true);
                        helpPages[2].SetActive(false);
                        break;
                    }
                case 2: {
                        helpPages[0].SetActive(false);
                        helpPages[1].SetActive(false);
                        helpPages[2].SetActive(true);
                        break;
                    }
                default:
                    Debug.LogWarning("Incorrect page number: " + page);
                    break;
            }
        }

        /// <summary>
        /// ResetPanel only fades the help overlay, so the final branch also fades the statement
        /// itself.
        /// </summary>
        void ActivePanel() {
            if (isHelp) {
                helpPanel.GetComponent<CanvasGroup>().alpha = 1;
                statementPanel.GetComponent<CanvasGroup>().alpha = 0;
                helpPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
                statementPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            } else if (isStatement) {
                // The settings panel is collapsed while the statement is shown; ShowStatementPanel
                // clears isShow to match this.
                settingPanel.GetComponent<Animator>().Play("Hide");
                helpPanel.GetComponent<CanvasGroup>().alpha = 0;
                statementPanel.GetComponent<CanvasGroup>().alpha = 1;
                helpPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
                statementPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
            } else {
                ResetPanel();
                statementPanel.GetComponent<CanvasGroup>().alpha = 0;
                statementPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }

        /// <summary>
        /// Clears isHelp and raycast blocking on both overlays but fades only help. The statement's
        /// alpha is left to the caller, so the hide branch of ExpandAndHidePanel does not change
        /// it.
        /// </summary>
        void ResetPanel() {
            isHelp = false;
            statementPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            helpPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            helpPanel.GetComponent<CanvasGroup>().alpha = 0;
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so the button is re-enabled only after length seconds
        /// of game time.
        /// </summary>
        IEnumerator OnButtonFinishAction(Button btn, float length, bool isPlay) {
            yield return new WaitForSeconds(length);
            btn.interactable = true;
        }

        /// <summary>
        /// Fills the ten help Text fields from LanguageData, three each for help pages one and
        /// three and two for page two. CN uses index 1 of the title, bar and continue assets plus
        /// spriteCN, and every other locale falls back to index 0 and spriteEN.
        /// </summary>
        public void ChangeLanguage(LanguageData manager) {
            helpContents[0].text = manager.ac_0001_Help1_BetOptions;
            helpContents[1].text = manager.ac_0001_Help1_BetDesc1;
            helpContents[2].text = manager.ac_0001_Help1_BetDesc2;

            helpContents[3].text = manager.ac_0001_Help2_Title;
            helpContents[4].text = manager.ac_0001_Help2_BetDesc1;

            helpContents[5].text = manager.ac_0001_Help3_SpecialBonus;
            helpContents[6].text = manager.ac_0001_Help3_BetDesc1;
            helpContents[7].text = manager.ac_0001_Help3_BetDesc2;
            helpContents[8].text = manager.ac_0001_Help3_BetDesc3;
            helpContents[9].text = manager.ac_0001_Help3_BetDesc4;

            if (LanguageManager.Locale == LocaleCode.CN) {
                statementTitle[1].SetActive(true);
                statementTitle[0].SetActive(false);
                statementBar.GetComponent<Image>().sprite = statementBarSprites[1];
                continueBtn.GetComponent<Image>().sprite = continueSprites[1];

                // Transform.Find looks only at direct children, so each button needs an immediate
                // child named iconTxt with an Image.
                lobbyBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteCN[0];
                helpBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteCN[1];
                soundBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteCN[2];
                statementBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteCN[3];
            } else {
                statementTitle[0].SetActive(true);
                statementTitle[1].SetActive(false);
                statementBar.GetComponent<Image>().sprite = statementBarSprites[0];
                continueBtn.GetComponent<Image>().sprite = continueSprites[0];

                lobbyBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteEN[0];
                helpBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteEN[1];
                soundBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteEN[2];
                statementBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteEN[3];
            }
        }

    }
}
