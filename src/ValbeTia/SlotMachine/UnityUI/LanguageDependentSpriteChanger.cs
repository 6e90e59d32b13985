/*
 * Shows the sprite configured for the current locale on an Image and follows locale changes.
 * SetupLocaleListener runs in Awake and again in Start. Once the localization handler exists, it
 * registers this object and applies the handler's locale, and the localeSetuped flag stops a
 * second registration; while the handler is missing, it applies EN and leaves the flag unset.
 * OnLocaleUpdated then routes each change through ChangeLanguage, which falls back to
 * fallBackLanguage for locales without an entry.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class LanguageDependentSpriteChanger : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField] Image imageComponent;
        /// <summary>
        /// New components start with EN and CN entries that hold no sprite.
        /// </summary>
        [SerializeField] Properties[] propertieses = new Properties[]
        {
            new Properties(LocaleType.EN, null),
            new Properties(LocaleType.CN, null)
        };

        [SerializeField] LocaleType fallBackLanguage;
        bool localeSetuped;

        [System.Serializable]
        public class Properties
        {
            
            public LocaleType locale;
            public Sprite sprite;

            public Properties(LocaleType locale, Sprite sprite)
            {
                this.locale = locale;
                this.sprite = sprite;
            }
        }

        private void Awake()
        {
            if(imageComponent == null)
            {
                Debug.LogError("On " + gameObject.name + " imageComponent is missing!");
            }

            SetupLocaleListener();
        }

        private void Start()
        {
            SetupLocaleListener();
        }

        private void SetupLocaleListener()
        {
            if(localeSetuped)
                return;

            if(ValbeTiaGameManager.mLocalizationManagerHandler != null)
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
        /// Changes only the stored sprite of every entry for that locale; the Image updates on the
        /// next locale change.
        /// </summary>
        public void UpdatePropertiesSprite(LocaleType locale, Sprite sprite)
        {
            for(int i = 0; i < propertieses.Length; i++)
            {
                if(propertieses[i].locale == locale)
                {
                    propertieses[i].sprite = sprite;
                }
            }
        }

        private void SetSprite(LocaleType locale)
        {
            // There is no break, so with duplicate locales the last entry wins, and a locale with
            // no entry leaves the Image unchanged.
            for(int i = 0; i < propertieses.Length; i++)
            {
                if(propertieses[i].locale == locale)
                {
                    imageComponent.sprite = propertieses[i].sprite;
                }
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter data)
        {
            ChangeLanguage(data.GetLocaleType());
        }

        private void ChangeLanguage(LocaleType locale)
        {
            if(ContainsProperties(locale))
            {
                SetSprite(locale);
            }
            else
            {
                SetSprite(fallBackLanguage);
            }
        }

        private bool ContainsProperties(LocaleType locale)
        {
            for(int i = 0; i < propertieses.Length; i++)
            {
                if(propertieses[i].locale == locale)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
