/*
 * Base for components whose appearance depends on the locale: a subclass supplies ExecuteSetData,
 * and this class picks which per-locale entry to pass to it. On Awake it registers with the game's
 * localization handler and applies that handler's current locale. It then reapplies on each
 * OnLocaleUpdated. Locales with no entry fall back to fallBackLanguage.
 */
using UnityEngine;
using BriveMex.Language;
using BriveMex;

namespace ValbeTia.SlotMachine.UnityUI.Language
{
    [System.Serializable]
    public class ButtonSpriteDataSet
    {
        public Sprite normal;
        public Sprite pressed;
        public Sprite disabled;
    }

    public abstract class LanguageDependantGeneric<T> : MonoBehaviour, ILocaleUpdated
    {
        [System.Serializable]
        public class Properties
        {
            public LocaleType locale;
            public T data;

            public Properties(LocaleType locale)
            {
                this.locale = locale;
            }
        }

        [SerializeField]
        private LocaleType fallBackLanguage;

        private bool localeSetuped;

        /// <summary>
        /// The inspector default holds EN and CN entries with empty data.
        /// </summary>
        [SerializeField]
        private Properties[] propertieses = new Properties[] { new Properties(LocaleType.EN), new Properties(LocaleType.CN) };

        protected virtual void Awake()
        {
            SetupLocaleListener();
        }

        /// <summary>
        /// Here this runs only from Awake. If the handler is null at that moment, EN is applied
        /// once and no listener is registered.
        /// </summary>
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
        /// If neither the locale nor fallBackLanguage has an entry, nothing is applied and the
        /// previous data stays.
        /// </summary>
        private void ChangeLanguage(LocaleType locale)
        {
            if (ContainsProperties(locale))
            {
                SetData(locale);
            }
            else
            {
                SetData(fallBackLanguage);
            }
        }

        /// <summary>
        /// Applies every matching entry in order, so with duplicate locales the last entry wins.
        /// </summary>
        private void SetData(LocaleType locale)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    ExecuteSetData(propertieses[i].data);
                }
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

        protected abstract void ExecuteSetData(T data);
    }
}
