/*
 * Puts fixed per-locale strings into a Text component, with an optional font or size override for
 * each locale. It follows locale changes from the localization handler, registered in Awake or,
 * failing that, in Start. Locales without an entry use fallBackLanguage's entry. GetText offers
 * the same lookup to callers without touching the Text.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using BriveMex;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class LanguageDependantUITextHardAssigner : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private TextProperties[] textProperties;
        [SerializeField]
        private Text textComponent;
        /// <summary>
        /// When set, a backslash followed by n inside a string becomes a real line break, so two
        /// lines typed with that sequence in the inspector show on separate lines.
        /// </summary>
        [SerializeField]
        private bool supportNextLineCommand;
        [SerializeField]
        private LocaleType fallBackLanguage;

        private bool localeSetuped;

        [System.Serializable]
        public class TextProperties
        {
            public LocaleType locale;
            public string textString;

            /// <summary>
            /// 0 keeps the Text's current size.
            /// </summary>
            public int overrideFontSize;
            /// <summary>
            /// null keeps the Text's current font.
            /// </summary>
            public Font overrideFont;
        }

        private void Awake()
        {
            if (textComponent == null)
                Debug.LogError("On " + gameObject.name + " textComponent is missing!");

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

        public void ChangeLanguage(LocaleType localeType)
        {
            if (ContainsProperties(localeType))
            {
                SetText(localeType);
            }
            else
            {
                SetText(fallBackLanguage);
            }
        }

        private void SetText(LocaleType locale)
        {
            for (int i = 0; i < textProperties.Length; i++)
            {
                var properties = textProperties[i];

                if (properties.locale == locale)
                {
                    textComponent.text = supportNextLineCommand ? properties.textString.Replace("\\n", "\n") : properties.textString;

                    // Overrides are never undone: a size or font set by one locale stays when
                    // switching to a locale that has no override.
                    if (properties.overrideFontSize != 0)
                        textComponent.fontSize = properties.overrideFontSize;

                    if (properties.overrideFont != null)
                        textComponent.font = properties.overrideFont;
                }
            }
        }

        /// <summary>
        /// Returns the raw string, without the line-break conversion that SetText applies. Returns
        /// null when neither the locale nor fallBackLanguage has an entry.
        /// </summary>
        public string GetText(LocaleType locale)
        {
            if (!ContainsProperties(locale))
                locale = fallBackLanguage;

            for (int i = 0; i < textProperties.Length; i++)
            {
                if (textProperties[i].locale == locale)
                {
                    return textProperties[i].textString;
                }
            }

            return null;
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
    }
}
