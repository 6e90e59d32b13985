/*
 * Shows the GameObject configured for the current locale and hides the GameObjects of every other
 * entry. When the locale has no entry, fallBackLanguage's object is shown instead. It registers
 * with the localization handler in Awake or, if the handler did not exist yet, in Start, and
 * follows every later locale change.
 */
using UnityEngine;
using BriveMex;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class LanguageDependantObjectActivator : MonoBehaviour, ILocaleUpdated
    {
        [System.Serializable]
        public class Properties
        {
            public LocaleType locale;
            public GameObject gameObject;

            public Properties(LocaleType locale, GameObject gameObject)
            {
                this.locale = locale;
                this.gameObject = gameObject;
            }
        }

        [SerializeField]
        private LocaleType fallBackLanguage;

        private bool localeSetuped;

        [SerializeField]
        private Properties[] propertieses = new Properties[] { new Properties(LocaleType.EN, null), new Properties(LocaleType.CN, null) };

        private void Awake()
        {
            SetupLocaleListener();
        }

        /// <summary>
        /// Second attempt for the case where the handler was missing during Awake. localeSetuped
        /// prevents a double registration.
        /// </summary>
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

        /// <summary>
        /// Every entry is touched on each call: matching ones are activated and all others
        /// deactivated. If no entry matches, every object is hidden.
        /// </summary>
        private void ActiveObject(LocaleType locale)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    propertieses[i].gameObject.SetActive(true);
                }
                else
                {
                    propertieses[i].gameObject.SetActive(false);
                }
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter data)
        {
            ChangeLanguage(data.GetLocaleType());
        }

        /// <summary>
        /// Example: with entries EN and CN, fallback EN, and a locale not in the list, the EN
        /// object is shown and the CN object hidden.
        /// </summary>
        private void ChangeLanguage(LocaleType locale)
        {
            if (ContainsProperties(locale))
            {
                ActiveObject(locale);
            }
            else
            {
                ActiveObject(fallBackLanguage);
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
