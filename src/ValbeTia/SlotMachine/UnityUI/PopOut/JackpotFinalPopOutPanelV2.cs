/*
 * Jackpot result panel that shows artwork for the jackpot category and the current locale and
 * counts the win amount up with a number slider. Setup hooks up the collect buttons and registers
 * for locale updates. PreActiveSetup resets the slider text to 0, stores the amount and category
 * from the JackpotData and refreshes the visible objects. StartSlideNumber, called from outside,
 * starts the count and enables the collect buttons. A collect click disables the buttons, raises
 * the skip event and skips the slide, and the slide's completion raises onNumberSlideCompleted.
 */
using System;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
using BriveMex;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class JackpotFinalPopOutPanelV2 : PopOutPanel, ILocaleUpdated
    {
        [Serializable]
        public class Properties
        {
            [Serializable]
            public class LanguageProperties
            {
                public LocaleType locale;
                public UnityEngine.GameObject[] objectReferences;
            }

            public JackpotCategory jackpotType;
            public LanguageProperties[] languagePropertieses;

            /// <summary>
            /// Each language entry's objects are active only if its locale equals the given one, so
            /// when no entry matches, every object of this category is hidden.
            /// </summary>
            public void ApplyLanguageActivation(LocaleType currentLocaleType)
            {
                for (int i = 0; i < languagePropertieses.Length; i++)
                {
                    bool isActive = languagePropertieses[i].locale == currentLocaleType;

                    for (int j = 0; j < languagePropertieses[i].objectReferences.Length; j++)
                    {
                        languagePropertieses[i].objectReferences[j].SetActive(isActive);
                    }
                }
            }

            /// <summary>
            /// Hides this category's objects for every locale, used when another category is
            /// current.
            /// </summary>
            public void DisableObjects()
            {
                for (int i = 0; i < languagePropertieses.Length; i++)
                {
                    for (int j = 0; j < languagePropertieses[i].objectReferences.Length; j++)
                    {
                        languagePropertieses[i].objectReferences[j].SetActive(false);
                    }
                }
            }
        }

        [Serializable]
        public class TriggerEvent
        {
            public UnityEngine.Events.UnityEvent onSkipButtonClicked;
            public UnityEngine.Events.UnityEvent onNumberSlideCompleted;
        }

        [UnityEngine.SerializeField]
        private Properties[] propertieses;

        [UnityEngine.SerializeField]
        private UITextNumberSlider winAmountSlider;

        [UnityEngine.SerializeField]
        private UnityEngine.UI.Button[] collectButtons;

        [UnityEngine.SerializeField]
        private TriggerEvent triggerEvent;

        private JackpotCategory currentJackpotType;
        private long targetAmount;
        private LocaleType currentLocaleType;

        public void StartSlideNumber()
        {
            // The completion callback ignores the value the slider passes it.
            winAmountSlider.SlideNumber(targetAmount, x => NumberSlideCompleted());

            for (int i = 0; i < collectButtons.Length; i++)
            {
                collectButtons[i].interactable = true;
            }
        }

        /// <summary>
        /// Only the current category shows objects, limited to the current locale; every other
        /// category is fully hidden.
        /// </summary>
        public void RefreshLocale()
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].jackpotType == currentJackpotType)
                {
                    propertieses[i].ApplyLanguageActivation(currentLocaleType);
                }
                else
                {
                    propertieses[i].DisableObjects();
                }
            }
        }

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            for (int i = 0; i < collectButtons.Length; i++)
            {
                collectButtons[i].onClick.AddListener(CollectButtonClicked);
            }

            // Without a localization handler, currentLocaleType keeps the default value of
            // LocaleType.
            if (ValbeTiaGameManager.mLocalizationManagerHandler != null)
            {
                ValbeTiaGameManager.mLocalizationManagerHandler.RegisterListener(this);
                currentLocaleType = ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocale;
            }
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            // The base pre-active step runs here, before the base setup step.
            base.ExecutePreActive();

            base.ExecutePreActiveSetup(parameters);

            // Clears the shown amount so that the previous win is not visible before the slide
            // starts.
            winAmountSlider.SetTextComponentValue("0");

            SlotDataController.JackpotData jackpotData = (SlotDataController.JackpotData)parameters[0];
            SetTargetAmount(jackpotData.amount);
            currentJackpotType = (JackpotCategory)jackpotData.type;

            RefreshLocale();
        }

        private void SetTargetAmount(long targetAmount)
        {
            this.targetAmount = targetAmount;
        }

        private void CollectButtonClicked()
        {
            for (int i = 0; i < collectButtons.Length; i++)
            {
                collectButtons[i].interactable = false;
            }

            triggerEvent.onSkipButtonClicked.Invoke();
            winAmountSlider.SkipSlide();
        }

        private void NumberSlideCompleted()
        {
            triggerEvent.onNumberSlideCompleted.Invoke();
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
            // Refreshing again picks up a locale stored by OnLocaleUpdated since PreActiveSetup.
            RefreshLocale();
        }

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            // Only stores the locale; the visible objects change at the next RefreshLocale, which
            // ExecuteActive and ExecutePreActiveSetup call.
            currentLocaleType = _localeData.GetLocaleType();
        }
    }
}
