/*
 * Shows the GameObjects tagged with the current locale and hides the rest. It registers in Start,
 * which applies the current locale at once, and is called again on each dispatch. A locale with no
 * entry falls back to fallBackLanguage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.Language
{
    public class LocaleDependantGameObjectBehaviour : MonoBehaviour, ILocaleUpdated
    {
        [System.Serializable]
        public class Properties
        {
            public LocaleType locale;
            public GameObject gameObject;
        }

        [SerializeField]
        private Properties[] propertieses;
        [SerializeField]
        private LocaleType fallBackLanguage;

        private void Start()
        {
            LocalizationManager.Instance.RegisterListener(this);
        }

        private void EnableGameObject(LocaleType locale)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                // Every entry whose locale matches is activated, so duplicates all show; all other
                // entries are deactivated.
                propertieses[i].gameObject.SetActive(propertieses[i].locale == locale ? true : false);
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            if (ContainsProperties(_localeData.GetLocaleType()))
            {
                EnableGameObject(_localeData.GetLocaleType());
            }
            else
            {
                // If the fallback has no entry either, every object ends up hidden.
                EnableGameObject(fallBackLanguage);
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
