/*
 * Builds the dropdown's string references from the localization manager's locale list, one per
 * supported language, and translates incoming language ids into dropdown positions. When that list
 * is missing or empty, the inspector references and the base behaviour stay in place.
 */
namespace ValbeTia.SlotMachine.UnityUI.Setting {
    using System.Collections.Generic;
    using BriveMex.Language;
    using BriveMex;

    public class LanguageStringDropDownNode : StringDropDownNode {
        private List<int> supportedLanguagInt;

        protected override void Awake() {
            base.Awake();

            string[] localeStrings = LocalizationManager.Instance.GetLocaleStrings("locale_string");
            if (localeStrings == null || localeStrings.Length == 0) {
                return;
            }

            // Generate string references.
            stringReferences = new List<StringReference>();

            supportedLanguagInt = new List<int>();
            // Recognised codes map to fixed integer ids in config order; any other code is
            // skipped, so positions follow only the recognised entries.
            string[] supportedLanguage = Configuration.CurrentSupportedLanguage;
            for (int lang = 0; lang < supportedLanguage.Length; lang++) {
                switch (supportedLanguage[lang]) {
                    case "en-us":
                        supportedLanguagInt.Add(0);
                        break;
                    case "zh-cn":
                        supportedLanguagInt.Add(1);
                        break;
                    case "th-th":
                        supportedLanguagInt.Add(3);
                        break;
                    case "vi-vn":
                        supportedLanguagInt.Add(2);
                        break;
                }
            }

            for (int lang = 0; lang < supportedLanguagInt.Count; lang++) {
                StringReference reference = new StringReference();
                reference.id = supportedLanguagInt[lang];
                // Matched by position: the n-th recognised language takes the n-th locale string,
                // and a null entry becomes an empty key.
                if (localeStrings[lang] != null) {
                    reference.stringKey = localeStrings[lang];
                } else {
                    reference.stringKey = string.Empty;
                }
                stringReferences.Add(reference);
            }

        }

        protected override void UpdateNodeValue(object parameter) {
            if (supportedLanguagInt == null || supportedLanguagInt.Count == 0) {
                base.UpdateNodeValue(parameter);
                return;
            }

            // Finds the position of the language id, falling back to 0 when nothing matches.
            // Example: ids [0,3] with parameter 3 pass 1 to the base as the dropdown index.
            int targetLanguageInt = (int)parameter;
            int languageStringReferenceIndex = 0;
            for (int lang = 0; lang < supportedLanguagInt.Count; lang++) {
                if (supportedLanguagInt[lang] == targetLanguageInt) {
                    languageStringReferenceIndex = lang;
                }
            }

            base.UpdateNodeValue(languageStringReferenceIndex);
        }
    }
}
