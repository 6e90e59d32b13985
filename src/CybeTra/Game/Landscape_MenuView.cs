/*
 * Drives the slide-in settings menu: music and sound-effect volume sliders, a vibration toggle, a
 * language switch, and buttons that open the history, how-to-play, guide and leave-lobby popups.
 * The controls are synced from the music, sfx, vibration and GameImpl state both in OnEnable and
 * in Show. Show and Hide animate menuBaseObj with one scale tween tracked by openId. Each menu
 * button plays a sound, opens its popup, then calls Hide to close the menu.
 */
using WelleNia.Localization;
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace CybeTra.Game
{
    public class Landscape_MenuView : MonoBehaviour
    {
        //**
        //* Internal
        // Serialize Field
        [SerializeField] private GameObject bgObj;
        [SerializeField] private GameObject menuBaseObj;
        [SerializeField] private Slider musicSlider;
        [SerializeField] private Text musicText;
        [SerializeField] private Slider sfxSlider;
        [SerializeField] private Text sfxText;
        [SerializeField] private GameObject vibrationBtn;
        [SerializeField] private GameObject rotateBtn;
        [SerializeField] private GameObject languageBtn;
        [SerializeField] private GameObject homeBtn;
        [SerializeField] private GameObject historyBtn;
        [SerializeField] private GameObject howToPlayBtn;
        [SerializeField] private GameObject guideBtn;
        [SerializeField] private GameObject[] englishObj;
        [SerializeField] private GameObject[] chineseObj;

        [SerializeField] private Landscape_VibrationView vibrationView;
        [SerializeField] private Landscape_LeaveView leaveView;
        [SerializeField] private Landscape_BetHistoryView betHistoryView;
        [SerializeField] private Landscape_HowToPlayView howToPlayView;
        [SerializeField] private Landscape_GuideView guideView;
        [SerializeField] private Landscape_LeaveLobbyView leaveLobbyView;
        [SerializeField] private Landscape_TopView topView;
        [SerializeField] private LoadingView loadingView;
        // External
        private GameImpl gameImpl;
        private Baccarat_MusicController musicController;
        private Baccarat_SfxController sfxController;
        /// <summary>
        /// Holds whichever open or close scale tween started last, so the next Show or Hide can
        /// cancel it.
        /// </summary>
        private int openId = 0;
        // Member variable
        private bool vibrate;

        //**
        //* Unity Function

        private void Awake()
        {
            gameImpl = FindObjectOfType<GameImpl>();
            musicController = FindObjectOfType<Baccarat_MusicController>();
            sfxController = FindObjectOfType<Baccarat_SfxController>();


            bgObj.GetComponent<Button>().onClick.AddListener(Hide);
            homeBtn.GetComponent<Button>().onClick.AddListener(LeaveSelected);
            historyBtn.GetComponent<Button>().onClick.AddListener(BetHistorySelected);
            howToPlayBtn.GetComponent<Button>().onClick.AddListener(HowToPlaySelected);
            guideBtn.GetComponent<Button>().onClick.AddListener(GuideSelected);
            vibrationBtn.GetComponent<Button>().onClick.AddListener(VibrationSelected);
            // The sliders work in 0–100 and the controllers in 0–1; the handlers divide by 100.
            musicSlider.onValueChanged.AddListener(MusicChangeSelected);
            sfxSlider.onValueChanged.AddListener(SfxChangeSelected);
            // The toggle's change event, not the button, is what saves the vibration setting
            // through VibrationToggleSelected.
            vibrationBtn.GetComponentInChildren<Toggle>().onValueChanged.AddListener(VibrationToggleSelected);
            languageBtn.GetComponent<Button>().onClick.AddListener(LanguageSelected);
        }

        /// <summary>
        /// Syncs the controls when the object becomes active. Show repeats the same steps because
        /// it may be called while the object is already active.
        /// </summary>
        private void OnEnable()
        {
            vibrate = vibrationView.GetVibrationCondition();
            vibrationBtn.GetComponentInChildren<Toggle>().isOn = vibrate;
            // A stored volume of 0.5 becomes 50 on the slider and "50" in the label.
            float musicVol = musicController.GetMusicVolume() * 100;
            float sfxVol = sfxController.GetSfxVolume() * 100;
            musicSlider.value = musicVol;
            sfxSlider.value = sfxVol;
            musicText.text = musicVol.ToString("#0");
            sfxText.text = sfxVol.ToString("#0");
            //0 = en, 1 = zh
            int languageCode = gameImpl.languageCode;

            // Any code other than 0 is treated as Chinese. Elements 0 and 1 of each array are
            // switched in opposite states, so exactly one of each pair is visible.
            if (languageCode == 0)
            {
                englishObj[0].SetActive(true);
                englishObj[1].SetActive(false);
                chineseObj[0].SetActive(false);
                chineseObj[1].SetActive(true);
            }
            else
            {
                englishObj[0].SetActive(false);
                englishObj[1].SetActive(true);
                chineseObj[0].SetActive(true);
                chineseObj[1].SetActive(false);
            }
        }
        //**
        //* Public Friend Function
        // Show / Hide
        public void Show()
        {
            // Stops a close tween still running from Hide; otherwise its completion callback could
            // deactivate menuBaseObj after it has just been reopened.
            LeanTween.cancel(openId);
            bgObj.SetActive(true);
            menuBaseObj.SetActive(true);
            // Starts from zero scale so the tween grows the menu to full size over 0.3 s.
            menuBaseObj.transform.localScale = new Vector3(0, 0, 0);
            sfxController.PlayMenuBtn();
            openId = LeanTween.scale(menuBaseObj, new Vector3(1, 1, 1), 0.3f).setEaseOutCubic().id;
            vibrate = vibrationView.GetVibrationCondition();
            vibrationBtn.GetComponentInChildren<Toggle>().isOn = vibrate;
            float musicVol = musicController.GetMusicVolume() * 100;
            float sfxVol = sfxController.GetSfxVolume() * 100;
            musicSlider.value = musicVol;
            sfxSlider.value = sfxVol;
            musicText.text = musicVol.ToString("#0");
            sfxText.text = sfxVol.ToString("#0");
            //0 = en, 1 = zh
            int languageCode = gameImpl.languageCode;

            if (languageCode == 0)
            {
                englishObj[0].SetActive(true);
                englishObj[1].SetActive(false);
                chineseObj[0].SetActive(false);
                chineseObj[1].SetActive(true);
            }
            else
            {
                englishObj[0].SetActive(false);
                englishObj[1].SetActive(true);
                chineseObj[0].SetActive(true);
                chineseObj[1].SetActive(false);
            }
        }

        public void Hide()
        {
            bgObj.SetActive(false);
            LeanTween.cancel(openId);
            sfxController.PlayClosePopUp();
            // menuBaseObj is deactivated only when the shrink finishes, while the background is
            // hidden at once.
            openId = LeanTween.scale(menuBaseObj, new Vector3(0, 0, 0), 0.3f).setEaseInCubic().setOnComplete(() =>
            {
                menuBaseObj.SetActive(false);
            }).id;
            // Lets the top view play its own close animation together with the menu.
            topView.CloseMenuAnimation();
        }

        //**
        //* Event Callback
        private void MusicChangeSelected(float value)
        {
            // A slider value of 75 sets the music volume to 0.75.
            musicController.SetMusicVolume(value / 100);
            musicText.text = value.ToString("#0");
        }

        private void SfxChangeSelected(float value)
        {
            sfxController.SetSfxVolume(value / 100);
            sfxText.text = value.ToString("#0");
        }

        private void HowToPlaySelected()
        {
            sfxController.PlayPopUp();
            howToPlayView.Show();
            // The popup is shown first, then the menu closes behind it with its close sound.
            Hide();
        }

        private void GuideSelected()
        {
            sfxController.PlayPopUp();
            guideView.Show();
            Hide();
        }

        private void BetHistorySelected()
        {
            sfxController.PlayPopUp();
            betHistoryView.Show();
            Hide();
        }

        private void LeaveSelected()
        {
            sfxController.PlayLobbyBtn();
            leaveLobbyView.Show();
            Hide();
        }

        private void VibrationSelected()
        {
            sfxController.PlayMenuOption();
            // Setting isOn to a different value raises the toggle's onValueChanged, which runs
            // VibrationToggleSelected and saves the choice.
            vibrate = !vibrate;
            vibrationBtn.GetComponentInChildren<Toggle>().isOn = vibrate;
        }

        private void VibrationToggleSelected(bool condition)
        {
            // Keeps whatever value SetVibration returns rather than the requested value.
            vibrate = vibrationView.SetVibration(condition);
        }

        private void LanguageSelected()
        {
            sfxController.PlayMenuOption();
            int languageCode = gameImpl.languageCode;
            // Flips between 0 (English) and 1 (Chinese) from GameImpl's current code; this local
            // change is not stored until SetLanguage is called below.
            languageCode = (languageCode == 0) ? 1 : 0;
            if (languageCode == 0)
            {
                englishObj[0].SetActive(true);
                englishObj[1].SetActive(false);
                chineseObj[0].SetActive(false);
                chineseObj[1].SetActive(true);
                // Sets the localization library's global language before GameImpl is told of the
                // new code.
                Localization.language = "En";
            }
            else
            {
                englishObj[0].SetActive(false);
                englishObj[1].SetActive(true);
                chineseObj[0].SetActive(true);
                chineseObj[1].SetActive(false);
                Localization.language = "Cn";
            }
            gameImpl.SetLanguage(languageCode);
        }
    }
}
