/*
 * Swaps a button's sprites by language. On Awake it registers with LanguageManager and applies the
 * current locale, and ChangeLanguage reapplies the locale on each language change. SetLanguage
 * copies the normal sprite onto the Image of the button's target graphic, and puts the hover and
 * pressed sprites into the button's SpriteState.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.Quest.UI
{
    public class MultiLanguageButtonSetup : MonoBehaviour, ILanguageManager
    {
        /// <summary>
        /// Entry 0 also serves as the fallback for locales that have no entry of their own.
        /// </summary>
        [SerializeField] Properties[] propertieses;
        [SerializeField] Button buttonComponent;

        [System.Serializable]
        public class Properties
        {
            public LocaleCode locale;
            public Sprite originalSprite;
            public Sprite hoverSprite;
            public Sprite pressedSprite;
        }

        private void Awake()
        {
            var temp = buttonComponent.GetComponent<Button>();
            if (buttonComponent == null)
            {
                Debug.LogError(string.Format("On {0}, buttonComponent reference is missing!", gameObject.name));
            }

            LanguageManager.Register(this);
            SetLanguage(LanguageManager.Locale);
        }

        public void ChangeLanguage(LanguageData languageData)
        {
            SetLanguage(languageData.localeCode);
        }

        private void SetLanguage(LocaleCode targetedLanguage)
        {
            int fallbackIndex = 0;

            // Entries before the match apply entry 0, then the match overwrites it and stops the
            // loop; if no entry matches, entry 0's sprites remain. An empty array changes nothing.
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (LanguageManager.Locale == propertieses[i].locale)
                {
                    var properties = propertieses[i];

                    buttonComponent.targetGraphic.GetComponent<Image>().sprite = properties.originalSprite;
                    buttonComponent.spriteState = new SpriteState
                    {
                        highlightedSprite = properties.hoverSprite,
                        pressedSprite = properties.pressedSprite
                    };
                    break;
                }
                else
                {
                    var properties = propertieses[fallbackIndex];
                    buttonComponent.targetGraphic.GetComponent<Image>().sprite = properties.originalSprite;
                    buttonComponent.spriteState = new SpriteState
                    {
                        highlightedSprite = properties.hoverSprite,
                        pressedSprite = properties.pressedSprite
                    };
                }
            }
        }
    }
}
