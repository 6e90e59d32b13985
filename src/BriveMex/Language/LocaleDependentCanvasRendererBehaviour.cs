/*
 * Applies the same locale switch as the GameObject variant, but through CanvasGroups, so hidden
 * items stay active and keep running. Registration in Start applies the current locale
 * immediately, and an unlisted locale uses fallBackLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace BriveMex.Language
{
    public class LocaleDependentCanvasRendererBehaviour : MonoBehaviour, ILocaleUpdated
    {
        [System.Serializable]
        public class Properties
        {
            public LocaleType locale;
            public CanvasGroup canvasGroup;
        }

        [SerializeField]
        private Properties[] propertieses;
        [SerializeField]
        private LocaleType fallBackLanguage;
        [SerializeField]
        private bool isAlphaOnly;

        private void Start()
        {
            LocalizationManager.Instance.RegisterListener(this);
        }

        private void EnableCanvasGroup(LocaleType locale)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                // With isAlphaOnly, groups change only alpha and never take input, even the
                // visible one. No tween is used, so the switch is instant.
                propertieses[i].canvasGroup.EnableCanvasGroup(propertieses[i].locale == locale ? true : false, isAlphaOnly);
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            if (ContainsProperties(_localeData.GetLocaleType()))
            {
                EnableCanvasGroup(_localeData.GetLocaleType());
            }
            else
            {
                // A fallback with no entry leaves every group hidden.
                EnableCanvasGroup(fallBackLanguage);
            }
        }

        private bool ContainsProperties(LocaleType locale)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
