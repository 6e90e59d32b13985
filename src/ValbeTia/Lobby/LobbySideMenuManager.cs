/*
 * Drives a lobby side menu that fades in and out. Clicking the Button on this GameObject opens or
 * closes the menu's CanvasGroup. Each of the four option buttons raises onSideMenuButtonClicked
 * with its enum value and then toggles the menu again. Start wires these listeners, registers with
 * LanguageManager so ChangeLanguage can swap label fonts and texts, and finds the lobby audio
 * manager that OnOffMenu uses for its sound. Open state and the last fade target live in fields,
 * so each toggle fades from where the previous one aimed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
    public class LobbySideMenuManager : MonoBehaviour, ILanguageManager
    {
        [Header("UI")]
        public GameObject menuBackground;
        public CanvasGroup menuGroup;
        public Button statementButton;
        public Button settingButton;
        public Button aboutButton;
        public Button logoutButton;
        public Text titleStatement, titleSetting, titleAbout, titleLogout;   // 1==Statement, 2==Settings, 3==About, 4==Logout
        [Header("Font Type")] public Font[] fontType;            // [0] == English, [1] == Chinese
        
        #region Privte Variables
        /// <summary>
        /// Flipped by every OnOffMenu call; it is not read from the CanvasGroup, so opening or
        /// closing the group elsewhere puts the two out of step.
        /// </summary>
        bool menuOn = false;
        /// <summary>
        /// targetValue is the alpha the last toggle aimed at; fromValue takes it on the next
        /// toggle. For example, the first open fades 0 to 1 (targetValue starts at 0), and the
        /// following close fades 1 to 0.
        /// </summary>
        float targetValue, fromValue;
        NewLobbyAudioManager audioManager;
        #endregion

        public event Action<GameLobbyManager.SideMenuButton> onSideMenuButtonClicked;

        // Use this for initialization
        void Start()
        {
            menuOn = false;


            // Needs a Button on this same GameObject; this path passes true, so the menu sound
            // plays.
            gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnOffMenu(true);
            });

            statementButton.onClick.AddListener(() =>
            {
                OnClickSideMenuButton(GameLobbyManager.SideMenuButton.Statement);
            });

            settingButton.onClick.AddListener(() =>
            {
                OnClickSideMenuButton(GameLobbyManager.SideMenuButton.Setting);
            });


            aboutButton.onClick.AddListener(() =>
            {
                OnClickSideMenuButton(GameLobbyManager.SideMenuButton.About);
            });

            logoutButton.onClick.AddListener(() =>
            {
                OnClickSideMenuButton(GameLobbyManager.SideMenuButton.Logout);
            });

            // After registering, LanguageManager can call ChangeLanguage on this instance.
            LanguageManager.Register(this);


            // OnOffMenu reads this field only when playSound is true.
            audioManager = FindObjectOfType<NewLobbyAudioManager>();

        }

        public void OnOffMenu(bool playSound)
        {
            menuOn = !menuOn;
            if (playSound)
            {
                audioManager.PlaySfx(audioManager.clipSettingMenu);
            }
            fromValue = targetValue;
            if (menuOn)
                targetValue = 1;
            else
                targetValue = 0;

            // The fade lasts 0.1 seconds and is keyed to menuGroup's GameObject.
            LeanTween.value(menuGroup.gameObject, fromValue, targetValue, .1f).setOnUpdate((float value) =>
            {
                menuGroup.alpha = value;
            });
            
            // These switch at once rather than after the fade, so a closing menu stops taking
            // clicks immediately.
            menuGroup.interactable = menuOn;
            menuGroup.blocksRaycasts = menuOn;
        }

        /// <summary>
        /// Subscribers run first, then OnOffMenu(false) flips the state without sound; it closes
        /// the menu only if it was open.
        /// </summary>
        public void OnClickSideMenuButton(GameLobbyManager.SideMenuButton buttonClicked)
        {
            onSideMenuButtonClicked(buttonClicked);
            OnOffMenu(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Any locale other than EN selects index 1, so fontType needs at least two entries.
            int indexType = 0;  //0:english font, 1 : chinese font
            if (data.localeCode == LocaleCode.EN)
                indexType = 0;
            else
                indexType = 1;

            // Each label is optional; a null one is skipped and the rest are still updated.
            if (titleStatement != null)
            {
                titleStatement.font = fontType[indexType];
                titleStatement.text = data.titleStatement;
            }
            if (titleSetting != null)
            {
                titleSetting.font = fontType[indexType];
                titleSetting.text = data.titleSettings;
            }
            if (titleAbout != null)
            {
                titleAbout.font = fontType[indexType];
                titleAbout.text = data.titleAbout;
            }
            if (titleLogout != null)
            {
                titleLogout.font = fontType[indexType];
                titleLogout.text = data.titleMenuLogout;
            }
        }
    }
}
