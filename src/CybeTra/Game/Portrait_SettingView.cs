/*
 * Drives the portrait settings panel, whose music, sound-effect and English/Chinese toggles act on
 * controllers found in the scene. Awake subscribes the handlers once. OnEnable copies the current
 * music, sound and language state into the toggles each time the panel opens. Each handler looks
 * up its controller with FindObjectOfType on every call, so a matching object must be in the scene
 * when a toggle changes.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_SettingView : MonoBehaviour
    {
        [SerializeField] private GameObject bg;
        [SerializeField] private Toggle musicToggle;
        [SerializeField] private Toggle sfxToggle;
        [SerializeField] private Toggle englishToggle;
        [SerializeField] private Toggle chineseToggle;

        private void Awake()
        {
            bg.GetComponent<Button>().onClick.AddListener(Hide);
            musicToggle.onValueChanged.AddListener(MusicChanged);
            sfxToggle.onValueChanged.AddListener(SfxChanged);
            englishToggle.onValueChanged.AddListener(englishSelected);
            chineseToggle.onValueChanged.AddListener(chineseSelected);
        }

        private void OnEnable()
        {
            // Assigning isOn raises onValueChanged when the value differs, so these assignments
            // can run the handlers below, including their button sounds.
            var musicController = FindObjectOfType<Baccarat_MusicController>();
            musicToggle.isOn = musicController.MusicCondition();

            var soundController = FindObjectOfType<Baccarat_SfxController>();
            sfxToggle.isOn = soundController.SoundCondition();

            var gameImpl = FindObjectOfType<GameImpl>();
            var number = gameImpl.languageCode;
            // Language code 0 is English and 1 is Chinese, matching SetLanguage and the "En"/"Cn"
            // strings below; any other code leaves both toggles off.
            englishToggle.isOn = number == 0;
            chineseToggle.isOn = number == 1;
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        private void SfxChanged(bool isOn)
        {
            var soundController = FindObjectOfType<Baccarat_SfxController>();
            // The click sound is requested before the on/off switch, whichever way the toggle
            // moved.
            soundController.PlaySfxBtn();
            if (isOn)
                soundController.PlayOn();
            else
                soundController.PlayOff();
        }

        private void MusicChanged(bool isOn)
        {
            var music = FindObjectOfType<Baccarat_MusicController>();
            var sound = FindObjectOfType<Baccarat_SfxController>();
            // The music toggle's click goes through the sound-effect controller, not the music
            // controller.
            sound.PlayMusicBtn();
            if (isOn)
            {
                music.PlayOn();
            }
            else
            {
                music.PlayOff();
            }
        }

        /// <summary>
        /// Turning this on also turns Chinese off, and that change re-enters chineseSelected with
        /// false, which leaves the English toggle on.
        /// </summary>
        private void englishSelected(bool isOn)
        {
            if (isOn)
            {
                var sound = FindObjectOfType<Baccarat_SfxController>();
                sound.PlayLanguageBtn();
                var gameImpl = FindObjectOfType<GameImpl>();
                gameImpl.SetLanguage(0);
                WelleNia.Localization.Localization.language = "En";
            }

            // Runs only when isOn is true, so checking English clears Chinese.
            if (isOn)
                chineseToggle.isOn = false;
        }

        /// <summary>
        /// Mirrors englishSelected with code 1 and "Cn"; a call with false does nothing, so
        /// clearing one toggle from the other does not recurse further.
        /// </summary>
        private void chineseSelected(bool isOn)
        {
            if (isOn)
            {
                var sound = FindObjectOfType<Baccarat_SfxController>();
                sound.PlayLanguageBtn();
                var gameImpl = FindObjectOfType<GameImpl>();
                gameImpl.SetLanguage(1);
                WelleNia.Localization.Localization.language = "Cn";
            }

            // Runs only when isOn is true, so checking Chinese clears English.
            if (isOn)
                englishToggle.isOn = false;
        }
    }
}
