/*
 * Runs one special-event button in the lobby. It swaps in the event's own music and sound effects,
 * shows a thumbnail for the current locale, and keeps the button locked behind a countdown until
 * the event's start time in Unix seconds. Either Setup overload must run first: it registers for
 * locale updates, wires clicks to Trigger and starts the countdown coroutine when the start is
 * still ahead. Trigger reports the event through the callback, then disables the button for
 * minTriggerInterval seconds until ResumeTriggerable re-enables it. OnLocaleUpdated refreshes the
 * thumbnail and the strings the countdown formats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using BriveMex;
using BriveMex.Language;

namespace BriveMex {
    public class SpecialEventNode : MonoBehaviour, ILocaleUpdated {

        /// <summary>
        /// Seconds the button stays disabled after each trigger.
        /// </summary>
        [SerializeField]
        private float minTriggerInterval;

        [SerializeField]
        private SpecialEventData eventData;

        [SerializeField]
        private GameObject notificationObject = null;

        [SerializeField]
        private AudioClip [] bgmClips = null;

        [SerializeField]
        private NewAppLobbySoundController.AudioClipProperties [] sfxClips = null;
        private NewAppLobbySoundController lobbySoundController;

        /// <summary>
        /// True from a Trigger until the scheduled ResumeTriggerable, blocking repeat triggers in
        /// between.
        /// </summary>
        private bool isEventTriggered = false;
        private bool isEventAvailable = false;

        private Action<SpecialEventData> triggeredCallback = null;

        /// <summary>
        /// Set only by OnLocaleUpdated, so Setup uses sprite 0 unless a locale update has already
        /// arrived.
        /// </summary>
        private int currentLocaleId;
        private Button btnTrigger = null;
        private GenericUnityEventTriggerHandler stateReporter = null;

        [Space (5f)]
        [Header ("Locale thumnails")]
        [SerializeField]
        private Image imgThumbnail = null;

        [SerializeField]
        private Sprite [] spriteLocaleComponent = null;

        [Space (5f)]
        [Header ("Coming soon timer")]

        [SerializeField]
        private CanvasGroup cgCountDown = null;
        [SerializeField]
        private Text txtCountDown = null;
        private UIEffect uiEffect = null;
        /// <summary>
        /// Seconds left until the event starts, reduced by one on each countdown tick.
        /// </summary>
        private int totalSecDiff = 0;

        /// <summary>
        /// Shared across ticks, so the loop reuses one wait object.
        /// </summary>
        WaitForSeconds waitOneSec = new WaitForSeconds (1);
        private string defaultCountdown = string.Empty;
        private string defaultCountdownDay = string.Empty;
        
        public string EventId { get { return eventData.id; } }
        public SpecialEventData EventData { get { return eventData; } }

        public void Setup (bool isNew, Action<SpecialEventData> triggeredCallback) {
            ValbeTiaGameManager.mLocalizationManagerHandler.RegisterListener (this);

            this.triggeredCallback = triggeredCallback;
            isEventTriggered = false;
            isEventAvailable = false;
            stateReporter = GetComponent<GenericUnityEventTriggerHandler> ();
            if (stateReporter != null) {
                stateReporter.TriggerEvent ("Setup");
            }

            if (notificationObject != null) {
                notificationObject.SetActive (isNew);
            }

            lobbySoundController = FindObjectOfType<NewAppLobbySoundController> ();
            if (bgmClips != null && bgmClips.Length > 0) {
                lobbySoundController.SetupAndPlayBGM (bgmClips);
            }
            if (sfxClips != null && sfxClips.Length > 0) {
                for (int i = 0; i < sfxClips.Length; i++)
                    lobbySoundController.ReplaceAudioClip (sfxClips [i].key, sfxClips [i].clip);
            }

            //countdown to event
            int totalSec = (int) (DateTime.UtcNow - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            // The comparison is strict: when startDate equals the current second, the event starts
            // unavailable, the difference is 0, and the coroutine unlocks it on its first check.
            isEventAvailable = eventData.startDate < totalSec;
            if(cgCountDown != null) {
                cgCountDown.alpha = isEventAvailable ? 0.0f : 1.0f;
            }

            if(!isEventAvailable) {
                totalSecDiff = eventData.startDate - totalSec;
                StartCoroutine (CountDownCoroutine ());
            }

            if (imgThumbnail != null) {
                // Falls back to sprite 0 when the locale id has no matching sprite.
                int spriteIndex = currentLocaleId >= spriteLocaleComponent.Length ? 0 : currentLocaleId;
                imgThumbnail.sprite = spriteLocaleComponent [spriteIndex];

                uiEffect = imgThumbnail.transform.GetComponent<UIEffect>();
                if(uiEffect != null) {
                    uiEffect.effectFactor = isEventAvailable ? 0.0f : 1.0f;
                }
            }

            btnTrigger = GetComponent<Button> ();
            if (btnTrigger != null) {
                // Stays locked until the start time passes; CountDownCoroutine unlocks it later.
                btnTrigger.interactable = isEventAvailable;
                btnTrigger.onClick.AddListener (Trigger);
            }
        }

        public void Setup (SpecialEventData eventData, bool isNew, Action<SpecialEventData> triggeredCallback) {
            this.eventData = eventData;
            Setup (isNew, triggeredCallback);
        }

        public void SetImage (Texture imageData) {
        }

        public void OnLocaleUpdated (LocaleDataAdapter _localeData) {
            currentLocaleId = _localeData.GetLocaleId ();
            if (imgThumbnail != null) {
                int spriteIndex = currentLocaleId >= spriteLocaleComponent.Length ? 0 : currentLocaleId;
                imgThumbnail.sprite = spriteLocaleComponent [spriteIndex];
            }
            defaultCountdown = _localeData.GetStringByKey ("lobbyEvent_countdown");
            defaultCountdownDay = _localeData.GetStringByKey ("lobbyEvent_day");
        }

        public void Trigger () {
            if (!isEventTriggered) {
                isEventTriggered = true;
                if (stateReporter != null) {
                    stateReporter.TriggerEvent ("Trigger");
                }
                triggeredCallback (eventData);
                btnTrigger.interactable = false;
                // Cancelling first leaves at most one pending ResumeTriggerable.
                CancelInvoke ("ResumeTriggerable");
                Invoke ("ResumeTriggerable", minTriggerInterval);
            }
        }

        private void ResumeTriggerable () {
            isEventTriggered = false;
            btnTrigger.interactable = true;
        }

        IEnumerator CountDownCoroutine() {
            while(true) {
                
                TimeSpan ts = TimeSpan.FromSeconds (totalSecDiff);
                // When the countdown reaches zero, the timer is hidden and the effect factor reset
                // as in Setup's available state. The button is unlocked unless a trigger cooldown
                // is still running.
                if(totalSecDiff < 1) {
                    cgCountDown.alpha = 0.0f;
                    isEventAvailable = true;
                    if (btnTrigger != null) {
                        btnTrigger.interactable = !isEventTriggered;
                    }
                    if (uiEffect != null) {
                        uiEffect.effectFactor = 0.0f;
                    }
                    yield break;
                } else {
                    string result = string.Empty;

                    // At 30 days or more, only the label is shown, without a number.
                    if(ts.TotalDays >= 30) {
                        result = defaultCountdown;
                    } else if(ts.TotalDays > 1) {
                        result = defaultCountdown + " <color=yellow>" + ts.Days + "</color> " + defaultCountdownDay;
                    } else {
                        // Whole days are folded into the hours, so 86400 seconds shows 24:00:00
                        // and 3725 seconds shows 01:02:05.
                        result = defaultCountdown + " <color=yellow>" + string.Format("{0}:{1}:{2}", (ts.Days * 24 + ts.Hours).ToString("00"), ts.Minutes.ToString("00"), ts.Seconds.ToString("00")) + "</color>";
                    }

                    txtCountDown.text = result;

                    yield return waitOneSec;
                    // The remaining time is counted down once per tick rather than read again from
                    // the clock.
                    totalSecDiff--;
                }
                
            }
        }
    }
}
