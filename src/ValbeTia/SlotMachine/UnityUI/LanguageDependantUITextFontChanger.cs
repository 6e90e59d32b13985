/*
 * Swaps the font and size of a Text component to match the locale. It registers with the
 * localization handler in Awake or, failing that, in Start, applies the current locale, and
 * reapplies on each update. Locales without an entry use fallBackLanguage's settings. An entry
 * whose fontSize is 0 keeps the size the Text had in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class LanguageDependantUITextFontChanger : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private TextProperties[] textProperties;
        [SerializeField]
        private Text textComponent;
        [SerializeField]
        private LocaleType fallBackLanguage;

        private bool localeSetuped;
        /// <summary>
        /// Size the Text had during Awake, used for entries whose fontSize is 0.
        /// </summary>
        private int oriFontSize;

        [System.Serializable]
        public class TextProperties
        {
            public LocaleType locale;
            public Font fontFile;
            public int fontSize;
        }

        private void Awake()
        {
            if (textComponent == null)
                Debug.LogError("On " + gameObject.name + " textComponent is missing!");

            // The original size is read from textComponent.
            // Without one, oriFontSize stays 0.
            if (textComponent != null)
                oriFontSize = textComponent.fontSize;

            SetupLocaleListener();
        }

        private void Start()
        {
            SetupLocaleListener();
        }

        private void SetupLocaleListener()
        {
            if (localeSetuped)
                return;

            if (ValbeTiaGameManager.mLocalizationManagerHandler != null)
            {
                ValbeTiaGameManager.mLocalizationManagerHandler.RegisterListener(this);
                ChangeLanguage(ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocale);
                localeSetuped = true;
            }
            else
            {
                ChangeLanguage(LocaleType.EN);
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter data)
        {
            ChangeLanguage(data.GetLocaleType());
        }

        /// <summary>
        /// Public, so callers can also apply a locale directly without going through the handler.
        /// </summary>
        public void ChangeLanguage(LocaleType locale)
        {
            if (ContainsProperties(locale))
            {
                SetFont(locale);
            }
            else
            {
                SetFont(fallBackLanguage);
            }
        }

        /// <summary>
        /// Every matching entry is applied in order, so with duplicates the last one sets the final
        /// font. If neither the locale nor the fallback matches, the font is left unchanged.
        /// </summary>
        private void SetFont(LocaleType locale)
        {
            for (int i = 0; i < textProperties.Length; i++)
            {
                if (textProperties[i].locale == locale)
                {
                    textComponent.font = textProperties[i].fontFile;
                    textComponent.fontSize = GetFontSize(textProperties[i]);
                }
            }
        }

        private bool ContainsProperties(LocaleType locale)
        {
            for (int i = 0; i < textProperties.Length; i++)
            {
                if (textProperties[i].locale == locale)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes oriFontSize into the entry the first time it is used, so the entry keeps that
        /// size afterwards. An entry with 0 on a Text that started at size 24 becomes 24.
        /// </summary>
        private int GetFontSize(TextProperties textFont)
        {
            if (textFont.fontSize == 0)
                textFont.fontSize = oriFontSize;

            return textFont.fontSize;
        }
    }
}
