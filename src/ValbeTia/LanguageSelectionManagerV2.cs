/*
 * Lets the player switch between English and Chinese with two buttons, showing which one is
 * selected through sprites from buttonImage.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia
{
    public class LanguageSelectionManagerV2 : MonoBehaviour
    {
        [SerializeField]
        private Button[] languageOption;
        public Sprite[] buttonImage;
        private Image enBtnImage;
        private Image cnBtnImage;

        private NewLobbyAudioManager audioManager;
        
        void Start()
        {
            // languageOption must hold the EN button at index 0 and the CN button at index 1.
            languageOption[0].onClick.AddListener(() => OptionClicked(LocaleCode.EN));
            languageOption[1].onClick.AddListener(() => OptionClicked(LocaleCode.CN));

            enBtnImage = languageOption[0].gameObject.GetComponent<Image>();
            cnBtnImage = languageOption[1].gameObject.GetComponent<Image>();
            ChangeButtonImage(LanguageManager.Locale);

            audioManager = FindObjectOfType<NewLobbyAudioManager>() ;
        }

        public void OptionClicked(LocaleCode languageType)
        {
            audioManager.PlaySfx(audioManager.generalClick);
            
            ChangeButtonImage(languageType);

            // The locale is set before ApplyChanges so the applied change uses the new value.
            LanguageManager.Locale = languageType;
            LanguageManager.Instance.ApplyChanges();
            
            
        }

        public void ChangeButtonImage(LocaleCode localeCode)
        {
            // buttonImage needs four sprites: EN uses indexes 1 and 2 for the EN and CN buttons,
            // and any other locale uses 0 and 3.
            if(localeCode == LocaleCode.EN)
            {
                enBtnImage.overrideSprite = buttonImage[1];
                cnBtnImage.overrideSprite = buttonImage[2];


            }
            else
            {
                enBtnImage.overrideSprite = buttonImage[0];
                cnBtnImage.overrideSprite = buttonImage[3];
            }

           
        }
    }
}
