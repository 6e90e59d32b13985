/*
 * Switches whole groups of GameObjects per locale: the group of the matching entry is shown and
 * every other group hidden. When the locale has no entry, fallBackLanguage's group is shown
 * instead. It registers with the localization handler in Awake or, failing that, in Start. It also
 * remembers the last locale reported, so Refresh can reapply it.
 */
using UnityEngine;
using BriveMex;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class LanguageDependantObjectsActivator : MonoBehaviour, ILocaleUpdated
    {
        [System.Serializable]
        public class Properties
        {
            public LocaleType locale;
            public GameObject[] gameObjects;

            public Properties(LocaleType locale, GameObject[] gameObjects)
            {
                this.locale = locale;
                this.gameObjects = gameObjects;
            }
        }

        [SerializeField]
        private LocaleType fallBackLanguage;

        private bool localeSetuped;

        [SerializeField]
        private Properties[] propertieses = new Properties[] { new Properties(LocaleType.EN, null), new Properties(LocaleType.CN, null) };

        /// <summary>
        /// Set only by OnLocaleUpdated. Before any update it holds the enum's default value, not
        /// the locale applied during setup.
        /// </summary>
        private LocaleType currentLocale;

        private void Awake()
        {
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

        /// <summary>
        /// All objects of one entry share that entry's on/off state. An object listed under two
        /// locales ends with the state of the later entry.
        /// </summary>
        private void ActiveObject(LocaleType locale)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                bool active = propertieses[i].locale == locale;

                // Each entry's gameObjects array must be assigned, since the default entries start
                // with null.
                for (int j = 0; j < propertieses[i].gameObjects.Length; j++)
                {
                    propertieses[i].gameObjects[j].SetActive(active);
                }
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter data)
        {
            ChangeLanguage(data.GetLocaleType());
            // The raw locale is stored even when it fell back, so Refresh repeats the same
            // fallback.
            currentLocale = data.GetLocaleType();
        }

        /// <summary>
        /// Reapplies the stored locale, overwriting any active states set elsewhere since the last
        /// change.
        /// </summary>
        public void Refresh()
        {
            ChangeLanguage(currentLocale);
        }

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
