/*
 * Fills a Text component from the LanguageManager's table for the current locale, using textKey as
 * the lookup. It registers once in Awake, and every later ChangeLanguage call rewrites the text.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class LanguageDependantUITextChanger : MonoBehaviour, ILanguageManager
    {
        [SerializeField]
        private string textKey;

        [SerializeField]
        private Text textComponent;

        private void Awake()
        {
            // Only logs the problem; SetText still writes to textComponent afterwards.
            if (textComponent == null)
                Debug.LogError("On " + gameObject.name + " textComponent is missing!");

            LanguageManager.Register(this);
            ChangeLanguage(LanguageManager.CurrentLocaleData());
        }

        private void SetText(LocaleCode locale)
        {
            var data = LanguageManager.GetData(locale);
            // textKey must exist in that locale's data.
            textComponent.text = data[textKey];
        }

        public void ChangeLanguage(LanguageData languageData)
        {
            SetText(languageData.localeCode);
        }
    }
}
