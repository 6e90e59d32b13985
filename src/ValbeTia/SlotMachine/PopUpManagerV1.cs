// Project class (was missing): the feature pop-ups of the old slot rooms (free spins won / free spins over, bonus won / bonus over) with their continue buttons.
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// When the spin flow reports a feature (SlotMachineEvent.DoShowEnterFeaturePopUp) the matching
    /// pop-up opens; its continue button starts the free spins (SpinManager.EnterFreeSpinMode).
    /// ShowFreeSpin, after the last free spin, opens the summary; continue returns to the base
    /// game (SpinManager.ExitFreeSpinMode). Rooms draw the pop-ups (ShowFreeSpinPopup,
    /// ShowBonusPopup, HandleLanguage).
    /// </summary>
    public class PopUpManagerV1 : MonoBehaviour, ILanguageManager
    {
        public enum FeatureType
        {
            FreeSpin = 1,
            Bonus = 2
        }

        public delegate void FreeSpinPopUpHandler(bool isShow, bool exitMode, GameObject popUp, float delay);

        public static event FreeSpinPopUpHandler OnFreeSpinPopupEvent;

        private static PopUpManagerV1 instance;

        public GameObject freeSpinPopUp;
        public GameObject bonusPopUp;
        public GameObject popUpFreeSpinButton;
        public GameObject popUpBonusButton;
        public GameObject textBonus;
        public GameObject[] titleContinue = new GameObject[0];
        [Tooltip("Seconds a pop-up waits for its button before it continues by itself during auto play")]
        public float autoContinueTime = 5f;

        protected SpinManager spinManager;
        protected GameAudioManager audioMixerManager;

        private bool freeSpinPopUpOpen;
        private bool bonusPopUpOpen;
        private bool freeSpinExitMode;

        public static PopUpManagerV1 GetInstance()
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PopUpManagerV1>();
            }

            return instance;
        }

        protected virtual void Awake()
        {
            instance = this;
            spinManager = FindObjectOfType<SpinManager>();
            if (AudioManager.IsAvailable)
            {
                audioMixerManager = FindObjectOfType<GameAudioManager>();
            }

            SlotUI.AddClick(popUpFreeSpinButton, PressFreeSpinButton);
            SlotUI.AddClick(popUpBonusButton, PressBonusButton);
            ShowFreeSpinPopup(false);
            ShowBonusPopup(false);
            LanguageManager.Register(this);
        }

        protected virtual void OnEnable()
        {
            SlotMachineEvent.ShowEnterFeaturePopUp += OnShowEnterFeaturePopUp;
        }

        protected virtual void OnDisable()
        {
            SlotMachineEvent.ShowEnterFeaturePopUp -= OnShowEnterFeaturePopUp;
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void OnShowEnterFeaturePopUp(int mode)
        {
            if (mode == (int)FeatureType.FreeSpin)
            {
                OpenFreeSpinPopUp(false);
            }
            else if (mode == (int)FeatureType.Bonus)
            {
                OpenBonusPopUp(false);
            }
        }

        /// <summary>
        /// Waits on the free spin pop-up: the one the feature event opened as the free spins start
        /// (continue starts them), or else the summary after the last free spin (continue leaves
        /// free spin mode).
        /// </summary>
        public IEnumerator ShowFreeSpin()
        {
            if (!freeSpinPopUpOpen)
            {
                OpenFreeSpinPopUp(true);
            }

            yield return StartCoroutine(AutoContinue(() => freeSpinPopUpOpen, PressFreeSpinButton));
        }

        /// <summary>
        /// The bonus summary; continue returns to the base game.
        /// </summary>
        public IEnumerator ShowBonus()
        {
            OpenBonusPopUp(true);
            yield return StartCoroutine(AutoContinue(() => bonusPopUpOpen, PressBonusButton));
        }

        private IEnumerator AutoContinue(System.Func<bool> isOpen, System.Action press)
        {
            float waited = 0f;
            while (isOpen())
            {
                waited += Time.deltaTime;
                if (spinManager != null && spinManager.IsAutoSpinAvailable() && waited >= autoContinueTime)
                {
                    press();
                }

                yield return null;
            }
        }

        private void OpenFreeSpinPopUp(bool exitMode)
        {
            freeSpinPopUpOpen = true;
            freeSpinExitMode = exitMode;
            HandleLanguage(LanguageManager.CurrentLocaleData());
            PlayEnterFeaturesSFX();
            ShowFreeSpinPopup(true, 0f, exitMode);
            if (OnFreeSpinPopupEvent != null)
            {
                OnFreeSpinPopupEvent(true, exitMode, freeSpinPopUp, 0f);
            }
        }

        private void OpenBonusPopUp(bool exitMode)
        {
            bonusPopUpOpen = true;
            HandleLanguage(LanguageManager.CurrentLocaleData());
            PlayEnterFeaturesSFX();
            ShowBonusPopup(true, 0f, exitMode);
        }

        /// <summary>
        /// Continue on the free spin pop-up: the free spins start, or (summary) the base game
        /// comes back.
        /// </summary>
        public virtual void PressFreeSpinButton()
        {
            if (!freeSpinPopUpOpen)
            {
                return;
            }

            freeSpinPopUpOpen = false;
            ShowFreeSpinPopup(false, 0f, freeSpinExitMode);
            if (OnFreeSpinPopupEvent != null)
            {
                OnFreeSpinPopupEvent(false, freeSpinExitMode, freeSpinPopUp, 0f);
            }

            if (spinManager == null)
            {
                return;
            }

            if (freeSpinExitMode)
            {
                spinManager.ExitFreeSpinMode();
            }
            else
            {
                spinManager.EnterFreeSpinMode();
            }
        }

        public virtual void PressBonusButton()
        {
            if (!bonusPopUpOpen)
            {
                return;
            }

            bonusPopUpOpen = false;
            ShowBonusPopup(false);
        }

        protected virtual void PlayEnterFeaturesSFX()
        {
            if (audioMixerManager == null || audioMixerManager.clip == null)
            {
                return;
            }

            AudioClip clip = freeSpinExitMode ? audioMixerManager.clip.exitFreeSpinSfx : audioMixerManager.clip.enterFreeSpinSfx;
            if (clip != null)
            {
                audioMixerManager.PlaySfx(clip);
            }
        }

        protected virtual void ShowFreeSpinPopup(bool isShow = true, float delay = 0f, bool exitMode = false)
        {
            if (freeSpinPopUp != null)
            {
                freeSpinPopUp.SetActive(isShow);
            }
        }

        protected virtual void ShowBonusPopup(bool isShow = true, float delay = 0f, bool exitMode = false)
        {
            if (bonusPopUp != null)
            {
                bonusPopUp.SetActive(isShow);
            }
        }

        public virtual void ChangeLanguage(LanguageData data)
        {
            HandleLanguage(data);
        }

        protected virtual void HandleLanguage(LanguageData data)
        {
        }
    }
}
