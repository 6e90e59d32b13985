/*
 * Runs inspector-configured UnityEvents for the active locale, or the fallback locale's events
 * when no entry matches. SetupLocaleListener is called from both Awake and Start. Once the
 * localization manager handler exists, it registers this component, applies the handler's current
 * locale and sets a flag so later calls return early. Without the handler it applies EN and leaves
 * the flag unset, so Start tries to register again. Locale changes pass through ChangeLanguage,
 * which does nothing when manualExecute is set, leaving the public Execute as the only trigger.
 */
using UnityEngine;
using BriveMex;
using BriveMex.Language;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class LanguageDependantHelper : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private Properties[] propertieses;
        [SerializeField]
        private bool manualExecute;
        [SerializeField]
        private LocaleType fallBackLanguage;

        /// <summary>
        /// Set only after registering with the handler, so Awake and Start together register at
        /// most once.
        /// </summary>
        private bool localeSetuped;

        void Awake()
        {
            SetupLocaleListener();
        }

        void Start()
        {
            SetupLocaleListener();
        }

        void SetupLocaleListener()
        {
            if (localeSetuped)
            {
                return;
            }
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

        void ChangeLanguage(LocaleType locale)
        {
            if (!manualExecute)
            {
                Execute(locale);
            }
        }

        /// <summary>
        /// Reads the handler's current locale directly and runs whether or not manualExecute is
        /// set.
        /// </summary>
        public void Execute()
        {
            Execute(ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocale);
        }
        
        /// <summary>
        /// Every entry whose locale matches is invoked in array order, so entries EN, JA, EN with
        /// locale EN fire the first and third; the fallback runs only when nothing matched.
        /// </summary>
        void Execute(LocaleType locale)
        {
            bool languageMatch = false;
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    propertieses[i].unityEvent.Invoke();
                    languageMatch = true;
                }
            }
            if (!languageMatch)
            {
                ExecuteOnFallback();
            }
        }

        /// <summary>
        /// Invokes every entry with the fallback locale; if there is none, nothing runs.
        /// </summary>
        void ExecuteOnFallback()
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == fallBackLanguage)
                {
                    propertieses[i].unityEvent.Invoke();
                }
            }
        }

        [System.Serializable]
        public class Properties
        {
            public LocaleType locale;
            public UnityEvent unityEvent;
        }
    }
}
