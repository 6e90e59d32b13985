/*
 * Swaps the sprite on one Image to the one set for the current locale, using fallBackLanguage's
 * sprite when the locale is not listed. It registers in Start, which applies the sprite right
 * away, and it runs again on each dispatch.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace BriveMex.Language
{
    public class LocaleDependentUIImageSpriteChanger : MonoBehaviour, ILocaleUpdated
    {
        [System.Serializable]
        public class Properties
        {
            public LocaleType locale;
            public Sprite sprite;
        }

        [SerializeField]
        private Image imageComponent;

        [SerializeField]
        private Properties[] propertieses;
        [SerializeField]
        private LocaleType fallBackLanguage;

        private void Start()
        {
            if (imageComponent == null)
            {
                // Only logs the problem; registration still follows.
                Debug.LogError($"On {gameObject.name} imageComponent is missing!");
            }
            LocalizationManager.Instance.RegisterListener(this);
        }

        private void SetSprite(LocaleType locale)
        {
            // The loop runs through all entries, so with duplicates the last matching sprite wins.
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    imageComponent.sprite = propertieses[i].sprite;
                }
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            if (ContainsProperties(_localeData.GetLocaleType()))
            {
                SetSprite(_localeData.GetLocaleType());
            }
            else
            {
                // If the fallback is not listed either, the sprite stays as it was.
                SetSprite(fallBackLanguage);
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
