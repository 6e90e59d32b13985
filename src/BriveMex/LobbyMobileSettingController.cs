/*
 * Drives the settings popup. Music and sound-effect buttons are bound to the shared sound
 * settings, and the locale dropdown is built by cloning its first toggle once per supported
 * locale. Start runs the sound setup and then the locale setup. HidePopup relies on the dropdown
 * found during locale setup. Picking a different locale updates the label, closes the dropdown and
 * asks the game manager to switch language.
 */
using BriveMex.Language;
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Utils;

namespace BriveMex
{
    public class LobbyMobileSettingController : PopupPanelBehaviour
    {
        [Header("Sound Settings")]
        [Space(10f)]
        [SerializeField] private ToggleButton btnMusic;
        [SerializeField] private ToggleButton btnSoundEffect;

        [Header("Locale Settings")]
        [Space(10f)]
        [SerializeField] private RectTransform localeMenuParent;
        [SerializeField] private RectTransform menuFrame;
        [SerializeField] private LobbyLocaleDependentBehaviour localeBehaviour;
        [SerializeField] private Text txtLocaleLabel;

        private DropdownMenuBehaviour dropDownMenu;
        private ToggleGroup localeToggleGroup;
        private Toggle[] localeToggles;

        /// <summary>
        /// The number of supported locales, which sets the length of localeToggles.
        /// </summary>
        private int localeNumber;

        protected override void Start()
        {
            base.Start();
            SetupSound();
            SetupLocaleMenuParent();
        }

        /// <summary>
        /// dropDownMenu is assigned during SetupLocaleMenuParent, which Start calls.
        /// </summary>
        public override void HidePopup()
        {
            base.HidePopup();
            dropDownMenu.HideDropDown();
        }

        /// <summary>
        /// Setup sound setting. 
        /// * Note that it will also update the IsOn property from the newest value of the setting.
        /// </summary>
        private void SetupSound()
        {
            // Each listener flips the stored setting and then reads it back, so the button always
            // shows the stored value, not just a local flip.
            if (btnMusic != null)
            {
                btnMusic.IsOn = ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic;
                btnMusic.onClick.AddListener(() =>
                {
                    ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic = !ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic;
                    btnMusic.IsOn = ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic;
                });
            }
            
            if (btnSoundEffect != null)
            {
                btnSoundEffect.IsOn = ValbeTiaGameManager.mSettingManagerHandler.Sound.HasSfx;
                btnSoundEffect.onClick.AddListener(() =>
                {
                    ValbeTiaGameManager.mSettingManagerHandler.Sound.HasSfx = !ValbeTiaGameManager.mSettingManagerHandler.Sound.HasSfx;
                    btnSoundEffect.IsOn = ValbeTiaGameManager.mSettingManagerHandler.Sound.HasSfx;
                });
            }
        }

        /// <summary>
        /// Setup locale toggle on and off by using 3 defined functions.
        /// </summary>
        private void SetupLocaleMenuParent()
        {
            // Used as an index into both localeToggles and the "locale_string" list, so it must be
            // below the supported-locale count.
            var currentLocaleIndex = ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleId;
            localeNumber = ValbeTiaGameManager.mLocalizationManagerHandler.SupportedLocaleIds.Length;
            localeToggles = new Toggle[localeNumber];

            // The first child is the template and becomes toggle 0, keeping its existing label.
            // Clones 1 to n-1 take their labels from the list by index, so three locales give the
            // template plus two clones.
            var toggleObject = localeMenuParent.GetChild(0).gameObject;
            localeToggles[0] = toggleObject.GetComponent<Toggle>();
            localeToggles[0].isOn = false;
            localeToggles[0].onValueChanged.AddListener(OnLocaleToggleValueChanged);
            localeToggleGroup = localeToggles[0].group;
            dropDownMenu = localeMenuParent.GetComponentInParent<DropdownMenuBehaviour>();
            
            for (var i = 1;i < localeNumber;++i)
            {
                var temp = GameObject.Instantiate(toggleObject, localeMenuParent);
                localeToggles[i] = temp.GetComponent<Toggle>();
                localeToggles[i].GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetLocaleStrings("locale_string")[i];
                localeToggles[i].isOn = false;
                localeToggles[i].onValueChanged.AddListener(OnLocaleToggleValueChanged);
            }

            if (menuFrame != null)
            {
                // The frame is made to follow localeMenuParent after a 0.1 second delay rather
                // than immediately.
                LeanTween.delayedCall(gameObject, 0.1f, () =>
                {
                    menuFrame.UpdateFollowRectTransform(localeMenuParent);
                });
            }

            txtLocaleLabel.text = LocalizationManager.Instance.GetLocaleStrings("locale_string")[currentLocaleIndex];
            // Set last, after every listener is attached, so the handler fires. It stops early
            // when the index equals the current locale, so no language change happens at startup.
            localeToggles[currentLocaleIndex].isOn = true;
        }

        /// <summary>
        /// Trigger localization settings and underlying UI.
        /// </summary>
        /// <param name="_value">IsOn value that delegate to the change</param>
        private void OnLocaleToggleValueChanged(bool _value)
        {
            if (_value)
            {
                for(int i = 0;i < localeToggles.Length;++i)
                {
                    if (localeToggles[i].isOn)
                    {
                        if((int)ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocale == i ) break;

                        txtLocaleLabel.text = LocalizationManager.Instance.GetLocaleStrings("locale_string")[i];
                        dropDownMenu.HideDropDown();
                        Singleton<ValbeTiaGameManager>.Instance.ChangeLanguage(i);
                        break;
                    }
                }
            }
        }
    }
}
