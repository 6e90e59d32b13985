/*
 * Runs a settings panel that switches music, sound effects and the language (English or Chinese)
 * and plays a click sound for each change. Awake attaches the toggle handlers and then sets the
 * language toggles from the code held by GameImpl. OnEnable re-reads the music, sound and language
 * state every time the panel becomes active. Because the handlers are attached first, those
 * assignments run the handlers whenever they change a toggle's value.
 */
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;
using WelleNia.Localization;

namespace CybeTra.Game
{
    public class Baccarat_LobbySettingView : MonoBehaviour
    {
        [SerializeField] private GameObject bg = null;

        [SerializeField] private Toggle musicToggle = null, sfxToggle = null, englishToggle = null, chineseToggle = null;

        private void Awake()
        {
            // The background object needs a Button component, and clicking it closes the panel.
            bg.GetComponent<Button>().onClick.AddListener(Hide);

            musicToggle.onValueChanged.AddListener(MusicChanged);
            sfxToggle.onValueChanged.AddListener(SfxChanged);

            //Toggle
            englishToggle.onValueChanged.AddListener(EnglishSelected);
            chineseToggle.onValueChanged.AddListener(ChineseSelected);

            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            int languageValue = gameImpl.languageCode;

            englishToggle.isOn = languageValue == 0;
            chineseToggle.isOn = languageValue == 1;
        }

        private void OnEnable()
        {
            Baccarat_MusicController musicController = FindObjectOfType<Baccarat_MusicController>();
            // Each activation copies the controllers' current state into the toggles, so a
            // reopened panel shows the live settings and not whatever the toggles held before.
            musicToggle.isOn = musicController.MusicCondition();

            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            sfxToggle.isOn = sfxController.SoundCondition();

            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            int languageValue = gameImpl.languageCode;

            englishToggle.isOn = languageValue == 0;
            // A language code other than 0 or 1 leaves both toggles off.
            chineseToggle.isOn = languageValue == 1;
        }

        /// <summary>
        /// Activating the object here is what triggers OnEnable and its refresh of the toggles.
        /// </summary>
        public void Show()
        {
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayPopUp();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayEmptyBtn();
            gameObject.SetActive(false);
        }

        private void SfxChanged(bool isOn)
        {
            Baccarat_SfxController controller = FindObjectOfType<Baccarat_SfxController>();

            // The generic click sound plays for both on and off, before the state change.
            controller.PlaySfxBtn();

            if (isOn)
            {
                controller.PlayOn();
            }
            else
            {
                controller.PlayOff();
            }
        }

        private void MusicChanged(bool isOn)
        {
            Baccarat_MusicController controller = FindObjectOfType<Baccarat_MusicController>();
            Baccarat_SfxController controllersfx = FindObjectOfType<Baccarat_SfxController>();

            // The click sound comes from the sound-effects controller, while on and off go to the
            // music controller.
            controllersfx.PlayMusicBtn();

            if (isOn)
            {
                controller.PlayOn();
            }
            else
            {
                controller.PlayOff();
            }
        }

        private void EnglishSelected(bool isOn)
        {
            // Only the toggle being turned on applies the language and clears the other toggle,
            // so at most one stays on.
            if (isOn)
            {
                Baccarat_SfxController controllersfx = FindObjectOfType<Baccarat_SfxController>();
                controllersfx.PlayLanguageBtn();

                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                gameImpl.SetLanguage(0);

                // The string set here goes with the numeric code above: 0 pairs with "En" and 1
                // with "Cn".
                Localization.language = "En";
            }

            // Clearing the Chinese toggle calls ChineseSelected(false), which does nothing, so no
            // loop results.
            if (isOn)
                chineseToggle.isOn = false;
        }

        private void ChineseSelected(bool isOn)
        {
            if (isOn)
            {
                Baccarat_SfxController controllersfx = FindObjectOfType<Baccarat_SfxController>();
                controllersfx.PlayLanguageBtn();

                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                gameImpl.SetLanguage(1);

                Localization.language = "Cn";
            }

            if (isOn)
                englishToggle.isOn = false;
        }
    }
}
