// Project class (was missing): the feature pop-ups of the P-server rooms (free spins won, free spin choice, free spins over, bonus won) and their "next" button.
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Which pop-up of a feature an animation belongs to (PopupPlayAnimation).
    /// </summary>
    public enum PopupEvent
    {
        Enter,
        Exit,
        Selection
    }

    /// <summary>
    /// One pop-up at a time; the next button closes it and moves the game on: into the free spins,
    /// back to the base game after them, or into the bonus game. Listeners (PopupPlayAnimation)
    /// hear each pop-up open and close through OnPopupEvent (mode: 1 free spin, 2 bonus).
    /// </summary>
    public class PopUpManagerV2 : MonoBehaviour
    {
        public delegate void PopupCallBack(int eventMode, PopupEvent eventType, bool isPlay);

        public static event PopupCallBack OnPopupEvent;

        private const int MODE_FREE_SPIN = 1;
        private const int MODE_BONUS = 2;

        private static PopUpManagerV2 instance;

        public GameObject freeSpinStartPopup;
        public GameObject freeSpinEndPopup;
        public GameObject freeSpinSelectionPopup;
        public GameObject bonusPopup;
        public GameObject[] nextButtons = new GameObject[0];
        [Tooltip("Text, EasyFontTextMesh or tk2dTextMesh showing the free spin count or the free spin win")]
        public GameObject freeSpinValueText;
        [Tooltip("Seconds a pop-up waits for the next button before it continues by itself during auto play")]
        public float autoContinueTime = 5f;

        private SpinManager spinManager;
        private GameAudioManager audioManager;
        private GameObject openPopup;
        private int openMode;
        private PopupEvent openEvent;
        private Coroutine autoContinueCo;

        public static PopUpManagerV2 GetInstance()
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PopUpManagerV2>();
            }

            return instance;
        }

        protected virtual void Awake()
        {
            instance = this;
            spinManager = FindObjectOfType<SpinManager>();
            if (AudioManager.IsAvailable)
            {
                audioManager = FindObjectOfType<GameAudioManager>();
            }

            foreach (GameObject button in nextButtons)
            {
                SlotUI.AddClick(button, OnClickNextButton);
            }

            Hide(freeSpinStartPopup);
            Hide(freeSpinEndPopup);
            Hide(freeSpinSelectionPopup);
            Hide(bonusPopup);
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private static void Hide(GameObject popup)
        {
            if (popup != null)
            {
                popup.SetActive(false);
            }
        }

        /// <summary>
        /// Free spins won (isExit false, next starts them) or over (isExit true, next returns to
        /// the base game).
        /// </summary>
        public void PlayFreeSpinPopup(bool isExit = false)
        {
            if (spinManager != null)
            {
                long value = isExit ? spinManager.slotdata.freeSpinsTotalCoinsWin : spinManager.slotdata.freeSpinTotalCount;
                SlotUI.SetText(freeSpinValueText, value.ToString("#,##0"));
            }

            PlayClip(isExit ? AudioClipOf(a => a.exitFreeSpinSfx) : AudioClipOf(a => a.enterFreeSpinSfx));
            Open(isExit ? freeSpinEndPopup : freeSpinStartPopup, MODE_FREE_SPIN, isExit ? PopupEvent.Exit : PopupEvent.Enter);
        }

        /// <summary>
        /// The free spin choice; the room's selection pieces send the pick (SpinManager.DoPreFreeSpin)
        /// and then press next.
        /// </summary>
        public void PlayFreeSpinSelection()
        {
            Open(freeSpinSelectionPopup, MODE_FREE_SPIN, PopupEvent.Selection);
        }

        /// <summary>
        /// Bonus game won (isShow), or the bonus pop-up closed.
        /// </summary>
        public void PlayBonusPopup(bool isShow = true)
        {
            if (!isShow)
            {
                if (openPopup == bonusPopup)
                {
                    Close();
                }

                return;
            }

            PlayClip(AudioClipOf(a => a.enterBonusSfx));
            Open(bonusPopup, MODE_BONUS, PopupEvent.Enter);
        }

        private void Open(GameObject popup, int mode, PopupEvent eventType)
        {
            if (openPopup != null)
            {
                Close();
            }

            openPopup = popup;
            openMode = mode;
            openEvent = eventType;
            if (popup != null)
            {
                popup.SetActive(true);
            }

            if (OnPopupEvent != null)
            {
                OnPopupEvent(mode, eventType, true);
            }

            if (eventType != PopupEvent.Selection)
            {
                autoContinueCo = StartCoroutine(AutoContinue(popup));
            }
        }

        private IEnumerator AutoContinue(GameObject popup)
        {
            float waited = 0f;
            while (openPopup == popup)
            {
                waited += Time.deltaTime;
                bool autoPlay = spinManager != null && (spinManager.IsAutoSpinAvailable() || popup == null);
                if (autoPlay && waited >= autoContinueTime)
                {
                    autoContinueCo = null;
                    OnClickNextButton();
                    yield break;
                }

                yield return null;
            }
        }

        private void Close()
        {
            if (autoContinueCo != null)
            {
                StopCoroutine(autoContinueCo);
                autoContinueCo = null;
            }

            Hide(openPopup);
            if (OnPopupEvent != null)
            {
                OnPopupEvent(openMode, openEvent, false);
            }

            openPopup = null;
        }

        /// <summary>
        /// Closes the open pop-up and moves the game on.
        /// </summary>
        public void OnClickNextButton()
        {
            int mode = openMode;
            PopupEvent eventType = openEvent;
            Close();
            openMode = 0;
            if (spinManager == null)
            {
                return;
            }

            if (mode == MODE_FREE_SPIN && eventType == PopupEvent.Exit)
            {
                spinManager.ExitFreeSpinMode();
            }
            else if (mode == MODE_FREE_SPIN)
            {
                spinManager.EnterFreeSpinMode();
            }
        }

        private AudioClip AudioClipOf(System.Func<GameAudioManager.Clip, AudioClip> pick)
        {
            return audioManager != null && audioManager.clip != null ? pick(audioManager.clip) : null;
        }

        private void PlayClip(AudioClip clip)
        {
            if (audioManager != null && clip != null)
            {
                audioManager.PlaySfx(clip);
            }
        }

    }
}
