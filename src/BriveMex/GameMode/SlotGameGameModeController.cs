/*
 * Shows a banner for the game mode that ValbeTiaGameManager reports, along with a countdown of the
 * days and hours left. DetectAndInitGameMode picks the canvas group and GameModeElement at index
 * CurrentGameMode - 1. It hooks up that element's button and its DragonBones COMPLETE event, then
 * starts a countdown coroutine that ticks once per second. A click toggles the open and close
 * animations. When the open animation finishes, the element loops and closes itself after
 * nextActionSecs. When the countdown reaches zero, it writes GAME_MODE_NONE back to the manager
 * and hides every mode group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using BriveMex.Language;

namespace BriveMex.GameMode
{
    public class SlotGameGameModeController : MonoBehaviour, ILocaleUpdated
    {
        /// <summary>
        /// Sentinel mode value for no mode. DetectAndInitGameMode does nothing for it, and the
        /// countdown writes it back when time runs out.
        /// </summary>
        const int GAME_MODE_NONE = -99;

        /// <summary>
        /// cgGameMode and modes are indexed in parallel by CurrentGameMode - 1, so mode 1 uses
        /// element 0 of each.
        /// </summary>
        [SerializeField]
        CanvasGroup[] cgGameMode;
        [SerializeField]
        Text[] txtDayRemaining;
        [SerializeField]
        Text[] txtHoursRemaining;
        [SerializeField]
        Image[] imgDays;

        [SerializeField]
        GameModeElement[] modes;

        /// <summary>
        /// Seconds the open loop stays up before PlayNextAction plays the close animation.
        /// </summary>
        [SerializeField]
        float nextActionSecs = 5f;

        /// <summary>
        /// One cached wait that every countdown tick reuses.
        /// </summary>
        WaitForSeconds waitOneSec = new WaitForSeconds(1f);
        /// <summary>
        /// currentBtn and currentMode hold what is currently subscribed, so its listeners can be
        /// removed before switching modes or on disable.
        /// </summary>
        Button currentBtn;

        GameModeElement currentMode;

        Coroutine coCallAction;
        Coroutine coTimerCountDown;
        /// <summary>
        /// Seconds left in the mode; set when the countdown starts and reduced by one after each
        /// one-second wait.
        /// </summary>
        long remainingTime = 0;

        /// <summary>
        /// True means closed. ButtonOnClick flips it before acting, so the first click opens.
        /// </summary>
        bool isClicked = true;

        void Start()
        {
            // Every mode group starts hidden until DetectAndInitGameMode enables one.
            Reset();
            LocalizationManager.Instance.RegisterListener(this);
        }

        void OnDisable()
        {
            if (currentBtn != null)
            {
                currentBtn.onClick.RemoveListener(ButtonOnClick);
            }
            if (currentMode != null)
            {
                currentMode.GetDBObject().RemoveDBEventListener(EventObject.COMPLETE, AnimationHandler);
            }
        }

        /// <summary>
        /// Precondition: CurrentGameMode must be in 1..cgGameMode.Length (and within modes), or the
        /// array index below throws. Nothing is shown while a tournament is alive.
        /// </summary>
        public void DetectAndInitGameMode()
        {
            if (ValbeTiaGameManager.Instance.CurrentGameMode == GAME_MODE_NONE || ValbeTiaGameManager.Instance.CheckTournamentAlive())
            {
                return;
            }

            int modeIndex = ValbeTiaGameManager.Instance.CurrentGameMode - 1;
            cgGameMode[modeIndex].EnableCanvasGroup(true);
            // Old listeners are removed before the new mode is stored, so repeated calls never
            // leave a button or armature subscribed twice.
            if (currentBtn != null)
            {
                currentBtn.onClick.RemoveListener(ButtonOnClick);
            }
            if (currentMode != null)
            {
                currentMode.GetDBObject().RemoveDBEventListener(EventObject.COMPLETE, AnimationHandler);
            }
            currentMode = modes[modeIndex];
            // InitMode plays the close loop, so a freshly selected mode starts in its closed pose.
            currentMode.InitMode();

            currentBtn = modes[modeIndex].GetButton();
            currentBtn.onClick.AddListener(ButtonOnClick);

            if (currentMode != null)
            {
                currentMode.GetDBObject().AddDBEventListener(EventObject.COMPLETE, AnimationHandler);
            }
            // Any running countdown is stopped first, so only one coroutine writes the labels.
            if (coTimerCountDown != null)
            {
                StopCoroutine(coTimerCountDown);
                coTimerCountDown = null;
            }
            // The timer only runs while the end time is ahead of the server time; otherwise the
            // group stays shown without a countdown.
            if (ValbeTiaGameManager.Instance.CurrentGameModeEndTime > ValbeTiaGameManager.Instance.CurrentServerTS)
            {
                coTimerCountDown = StartCoroutine(RemainingTimeCountDownCoroutine());
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
        }

        /// <summary>
        /// Each tick formats remainingTime, writes the labels, waits one second and decrements.
        /// Example: 90061 s is 1 day, 1 h, 1 min, 1 s, so the hour labels show " 01:01:01" and the
        /// day labels show "1".
        /// </summary>
        IEnumerator RemainingTimeCountDownCoroutine()
        {
            remainingTime = ValbeTiaGameManager.Instance.CurrentGameModeRemainingTime;

            int tempDays = 0;
            while (true)
            {
                TimeSpan t = TimeSpan.FromSeconds(remainingTime);
                string result = string.Empty;
                string days = string.Empty;

                // The empty result plus a space gives the hour text a leading space. The clamps
                // turn negative components from a negative remainingTime into 0.
                result = string.Format("{0}{1}:{2}:{3}",
                    result + " ",
                    string.Format("{0:00}", Mathf.Clamp(t.Hours, 0, 24)),
                    string.Format("{0:00}", Mathf.Clamp(t.Minutes, 0, 60)),
                    string.Format("{0:00}", Mathf.Clamp(t.Seconds, 0, 60)));

                // Whole days, clamped to 0..30, as text. It is parsed back into tempDays to decide
                // whether the day labels show.
                days = string.Format("{0}",
                    string.Format("{0:0}", Mathf.Clamp(t.Days, 0, 30)));

                tempDays = int.Parse(days);

                for (int i = 0; i < txtHoursRemaining.Length; i++)
                {
                    if (txtHoursRemaining[i] != null)
                    {
                        txtHoursRemaining[i].text = result;
                    }
                }
                // Once days drop to zero the day labels and icons are hidden; they are shown again
                // while days remain.
                if (tempDays > 0)
                {
                    for (int i = 0; i < txtDayRemaining.Length; i++)
                    {
                        if (txtDayRemaining[i] != null)
                        {
                            txtDayRemaining[i].text = days;
                            txtDayRemaining[i].gameObject.SetActive(true);
                        }
                    }
                    for (int i = 0; i < imgDays.Length; i++)
                    {
                        if (imgDays[i] != null)
                        {
                            imgDays[i].gameObject.SetActive(true);
                        }
                    }

                }
                else
                {
                    for (int i = 0; i < txtDayRemaining.Length; i++)
                    {
                        if (txtDayRemaining[i] != null)
                        {
                            txtDayRemaining[i].gameObject.SetActive(false);
                        }
                    }
                    for (int i = 0; i < imgDays.Length; i++)
                    {
                        if (imgDays[i] != null)
                        {
                            imgDays[i].gameObject.SetActive(false);
                        }
                    }
                }
                // Checked after the labels update, so " 00:00:00" is displayed on the final tick
                // before the mode is cleared and the groups hidden.
                if (remainingTime < 1)
                {
                    ValbeTiaGameManager.Instance.CurrentGameMode = GAME_MODE_NONE;
                    Reset();
                    yield break;
                }
                yield return waitOneSec;
                remainingTime--;
            }
        }

        /// <summary>
        /// Opening plays the one-shot open animation. Closing cancels any pending auto-close from
        /// PlayNextAction before playing close, so close does not play twice.
        /// </summary>
        void ButtonOnClick()
        {
            isClicked = !isClicked;

            if (!isClicked)
            {
                currentMode.PlayOpen();
            }
            else
            {
                if (coCallAction != null)
                {
                    StopCoroutine(coCallAction);
                }
                currentMode.PlayClose();
            }
        }

        /// <summary>
        /// Disables every mode group, whichever one is active.
        /// </summary>
        void Reset()
        {
            for (int i = 0; i < cgGameMode.Length; i++)
            {
                cgGameMode[i].EnableCanvasGroup(false);
            }
        }

        /// <summary>
        /// Runs the scheduled close after nextActionSecs and marks the state closed, so the next
        /// click opens again.
        /// </summary>
        IEnumerator PlayNextAction(Action nexAction)
        {
            yield return new WaitForSeconds(nextActionSecs);
            nexAction.Invoke();
            isClicked = true;
        }

        /// <summary>
        /// Drives the animation sequence. A finished open moves into the open loop and schedules an
        /// auto-close. A finished close moves into the close loop. Completions are matched by
        /// animation name against currentMode.
        /// </summary>
        void AnimationHandler(string eventName, EventObject _onTriggerEvent)
        {
            EventObject data = _onTriggerEvent;

            switch (eventName)
            {
                case EventObject.COMPLETE:
                    {
                        if (data.animationState.name == currentMode.open)
                        {
                            currentMode.PlayOpenLoop();

                            // Restarting the timer keeps at most one auto-close pending.
                            if (coCallAction != null)
                            {
                                StopCoroutine(coCallAction);
                            }
                            coCallAction = StartCoroutine(PlayNextAction(currentMode.PlayClose));
                        }
                        else if (data.animationState.name == currentMode.close)
                        {
                            currentMode.PlayCloseLoop();
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// One mode's armature, toggle button, language-specific objects and the names of its four
        /// animations.
        /// </summary>
        [Serializable]
        public class GameModeElement
        {
            [SerializeField]
            private UnityArmatureComponent dbGameMode;
            [SerializeField]
            private Button btnMode;

            [SerializeField]
            GameObject[] objCN;
            [SerializeField]
            GameObject[] objEN;

            public string open;
            public string openLoop;
            public string close;
            public string closeLoop;

            /// <summary>
            /// Open and close play once, so they complete and raise the COMPLETE event that
            /// AnimationHandler uses to move to the matching loop.
            /// </summary>
            public void PlayOpen()
            {
                dbGameMode.animation.Play(open, 1);
                // Calling CheckLanguage after every play keeps the CN and EN objects in line with
                // the current locale.
                CheckLanguage();
            }

            public void PlayOpenLoop()
            {
                dbGameMode.animation.Play(openLoop);
                CheckLanguage();
            }

            public void PlayClose()
            {
                dbGameMode.animation.Play(close, 1);
                CheckLanguage();
            }

            public void PlayCloseLoop()
            {
                dbGameMode.animation.Play(closeLoop);
                CheckLanguage();
            }

            public void InitMode()
            {
                PlayCloseLoop();
            }

            public UnityArmatureComponent GetDBObject()
            {
                return dbGameMode;
            }
            public Button GetButton()
            {
                return btnMode;
            }

            /// <summary>
            /// Hides the objects of the other language and shows those of the current one.
            /// </summary>
            void CheckLanguage()
            {
                if (LocalizationManager.Instance.CurrentLocale == LocaleType.CN)
                {
                    for (int i = 0; i < objEN.Length; i++)
                    {
                        objEN[i].SetActive(false);
                    }
                    for (int i = 0; i < objCN.Length; i++)
                    {
                        objCN[i].SetActive(true);
                    }
                }
                else
                {
                    for (int i = 0; i < objCN.Length; i++)
                    {
                        objCN[i].SetActive(false);
                    }
                    for (int i = 0; i < objEN.Length; i++)
                    {
                        objEN[i].SetActive(true);
                    }
                }
            }
        }
    }
}
