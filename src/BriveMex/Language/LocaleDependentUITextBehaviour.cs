/*
 * Applies localized text and fonts to a list of legacy Text or TextMeshPro targets whenever the
 * locale changes. LocalizationManager calls OnLocaleUpdated once at registration in Start and
 * again on each dispatch. The handler caches the locale id, font and size factor, then
 * ChangeLocale fires the pre event, sets text and then font for each entry in order, and fires the
 * post event. Each entry keeps its own per-locale string array, reloaded when the entry it needs
 * is empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Collections.Generic;

namespace BriveMex.Language
{
    public class LocaleDependentUITextBehaviour : MonoBehaviour, ILocaleUpdated
    {
        /// <summary>
        /// One target with its key and cached strings; when both components are set, only the
        /// legacy Text is updated.
        /// </summary>
        [System.Serializable]
        public class LocaleDependentText
        {
            public Text targetTextComponent;
            public TextMeshProUGUI targetTextMeshComponent;
            public string[] values;
            public float defaultSize;
            public string key = string.Empty;
            private bool defaultSizeRecorded;

            public void AssignString()
            {
                // Strings load for every entry; the base size loads only for a legacy Text.
                values = LocalizationManager.Instance.GetLocaleStrings(key);
                if (targetTextComponent != null && !defaultSizeRecorded)
                {
                    // Records the current size once as the base for scaling, so a font scale
                    // applied later is not compounded.
                    defaultSize = targetTextComponent.fontSize;
                    defaultSizeRecorded = true;
                }
            }

            /// <summary>
            /// If the entry is still empty after a reload, the component keeps the text it already
            /// shows, so placeholder text survives missing keys.
            /// </summary>
            public void AssignLocale(int _localeId)
            {
                if (targetTextComponent != null)
                {
                    if (_localeId >= values.Length || string.IsNullOrEmpty(values[_localeId]))
                    {
                        AssignString();
                    }

                    string result = !string.IsNullOrEmpty(values[_localeId]) ? values[_localeId] : targetTextComponent.text;
                    targetTextComponent.text = result;
                }
                else if (targetTextMeshComponent != null)
                {
                    // Loads again when the cached array is shorter than the id or the entry is empty.
                    if (_localeId >= values.Length || string.IsNullOrEmpty(values[_localeId]))
                    {
                        AssignString();
                    }

                    string result = !string.IsNullOrEmpty(values[_localeId]) ? values[_localeId] : targetTextMeshComponent.text;
                    targetTextMeshComponent.text = result;
                }
            }

            /// <summary>
            /// A null font, as before fonts are loaded, leaves font and size untouched. TextMeshPro
            /// targets are never changed here.
            /// </summary>
            public void AssignFontAttr(Font _font, float _sizeMod)
            {
                if(_font == null)
                {
                    return;
                }

                if (targetTextComponent != null)
                {
                    targetTextComponent.font = _font;
                    // Size scales from the base and is truncated; for example, base 40 with factor
                    // 0.9 gives 36, and factor 1 restores 40.
                    targetTextComponent.fontSize = (int)(defaultSize * _sizeMod);
                    // If AssignString had not recorded a size yet, the inspector value of
                    // defaultSize becomes the lasting base from here on.
                    defaultSizeRecorded = true;
                }
            }
        }

        [SerializeField]
        public List<LocaleDependentText> languageDependentText;

        [SerializeField]
        public UnityEvent onPreTextChangedEvent;

        [SerializeField]
        public UnityEvent onPostTextChangedEvent;


        int localeCode;
        Font currentFont;
        /// <summary>
        /// 1 means unscaled until the first update.
        /// </summary>
        float currentFontSizeMod = 1f;

        private void Start()
        {
            LocalizationManager.Instance.RegisterListener(this);
        }

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            localeCode = _localeData.GetLocaleId();
            currentFont = _localeData.GetSuitableFont().fontResource;
            // Both values come from the same FontData entry for the current locale.
            currentFontSizeMod = _localeData.GetSuitableFont().fontSizeModifiers;
            ChangeLocale();
        }

        private void ChangeLocale()
        {
            if (onPreTextChangedEvent != null)
            {
                onPreTextChangedEvent.Invoke();
            }

            for (int i = 0; i < languageDependentText.Count; i++)
            {
                // Text is set before the font for each entry.
                languageDependentText[i].AssignLocale(localeCode);
                languageDependentText[i].AssignFontAttr(currentFont, currentFontSizeMod);
            }

            if (onPostTextChangedEvent != null)
            {
                onPostTextChangedEvent.Invoke();
            }
        }
    }
}
