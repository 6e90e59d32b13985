/*
 * Drives the end-of-tournament result panel. Setup wires every confirm button and registers for
 * locale updates. ShowPanel activates the panel, shows localized loading text and starts a
 * timeout; if ApplyData has not arrived when it expires, the timeout reveals the confirm buttons
 * and fires OnTimeOut. ApplyData cancels that timeout, fills the name, rank and amount texts, and
 * fires the win/lose and per-rank UnityEvents set in the inspector. A confirm click disables the
 * buttons, waits a configured delay and then invokes the exit callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using BriveMex;
using BriveMex.Language;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    public class TournamentResultPanelController : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private TextHandler textHandler;
        [SerializeField]
        private TriggerEvent triggerEvent;
        [SerializeField]
        private RawImage[] profileImage;
        [SerializeField]
        private RankProperties[] rankPropertieses;
        [SerializeField]
        private Button[] confirmButtons;
        /// <summary>
        /// Seconds between a confirm click and the call to the exit callback.
        /// </summary>
        [SerializeField]
        private float bostConfirmExitDuration;

        private Action onExitCallback;
        /// <summary>
        /// Set by the first ShowPanel and not cleared anywhere here, so any later ShowPanel call on
        /// this instance returns early.
        /// </summary>
        private bool showed;

        /// <summary>
        /// Seconds after ShowPanel before SetTimeOut runs, unless ApplyData stops the coroutine
        /// first.
        /// </summary>
        [SerializeField]
        private float postShowPanelTimeoutDuration = 15;

        private Coroutine timeOutCoroutine;

        public void Setup()
        {
            for(int i = 0; i < confirmButtons.Length; ++i)
            {
                confirmButtons[i].onClick.AddListener(ConfirmButtonClicked);
            }

            // The text helpers read the locale data stored by OnLocaleUpdated, so their lookups
            // depend on this registration having delivered locale data before ShowPanel or
            // ApplyData.
            if(ValbeTiaGameManager.mLocalizationManagerHandler != null)
            {
                ValbeTiaGameManager.mLocalizationManagerHandler.RegisterListener(this);
            }
        }

        public void SetExitCallback(Action callback)
        {
            // ExecuteExitPanel invokes this callback without a null check, so it must be set
            // before any confirm button is clicked.
            onExitCallback = callback;
        }

        public void ShowPanel()
        {
            Debug.Log("TournamentResultPanelController -> ShowPanel");

            if(showed)
            {
                return;
            }

            gameObject.SetActive(true);

            textHandler.SetLoadingText();

            triggerEvent.OnShow.Invoke();

            showed = true;

            // The returned handle is kept so that ApplyData can cancel the timeout once real data
            // arrives.
            timeOutCoroutine = StartCoroutine(ExecuteTimeOut());
        }

        /// <summary>
        /// Reached from the timeout coroutine and also callable directly. Activating the confirm
        /// buttons makes the exit path through ConfirmButtonClicked available even when no result
        /// data has been applied.
        /// </summary>
        public void SetTimeOut()
        {
            for(int i = 0;i < confirmButtons.Length; ++i)
            {
                confirmButtons[i].gameObject.SetActive(true);
            }

            triggerEvent.OnTimeOut.Invoke();
        }

        public void ApplyData(ResultData data, TournamentType tournamentType)
        {
            // Stops a pending timeout so that SetTimeOut does not fire after the result is shown.
            // If ApplyData runs before ShowPanel, there is nothing to stop, and a later ShowPanel
            // still starts the timeout.
            if(timeOutCoroutine != null)
            {
                StopCoroutine(timeOutCoroutine);
            }

            // The logged-in player's name is the default; only Grand tournaments show the name
            // carried in the result data.
            string playerDisplayName = ValbeTiaGameManager.Instance.loginData.playerName;

            if(tournamentType == TournamentType.Grand)
            {
                playerDisplayName = data.DisplayName;
            }

            textHandler.SetPanelTexts(playerDisplayName, data.HasWon, data.Ranking, data.Amount);

            triggerEvent.OnDisplayDataApplied.Invoke();

            if (data.HasWon)
            {
                triggerEvent.OnPlayerWin.Invoke();
            }
            else
            {
                triggerEvent.OnPlayerNotWin.Invoke();
            }

            // Only the first RankProperties whose winIndex equals the ranking fires. Later
            // duplicates are ignored, and a ranking with no match fires no rank event.
            for(int i = 0; i < rankPropertieses.Length; ++i)
            {
                if(rankPropertieses[i].winIndex == data.Ranking)
                {
                    rankPropertieses[i].triggerEvent.Invoke();
                    break;
                }
            }
        }


        public void ApplyProfileImage(Texture targetTexture)
        {
            for(int i = 0; i < profileImage.Length; ++i)
            {
                profileImage[i].texture = targetTexture;
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter localeData)
        {
            textHandler.UpdateLocale(localeData);
        }

        private void ConfirmButtonClicked()
        {
            for(int i = 0; i < confirmButtons.Length;++i)
            {
                // Disabling every button first keeps a second click from starting another exit
                // coroutine and invoking the callback twice.
                confirmButtons[i].interactable = false;
            }

            triggerEvent.OnConfirmButtonClicked.Invoke();

            StartCoroutine(ExecuteExitPanel());
        }

        private IEnumerator ExecuteExitPanel()
        {
            // WaitForSeconds uses scaled time, so a Time.timeScale of 0 holds the exit
            // indefinitely.
            yield return new WaitForSeconds(bostConfirmExitDuration);

            onExitCallback.Invoke();
        }

        private IEnumerator ExecuteTimeOut()
        {
            yield return new WaitForSeconds(postShowPanelTimeoutDuration);
            SetTimeOut();
        }

        [Serializable]
        public class TriggerEvent
        {
            public UnityEvent OnShow;
            public UnityEvent OnConfirmButtonClicked;
            public UnityEvent OnDisplayDataApplied;

            public UnityEvent OnPlayerWin;
            public UnityEvent OnPlayerNotWin;

            public UnityEvent OnTimeOut;
        }

        /// <summary>
        /// Holds the panel's Text references and fills them from locale strings. When a lookup
        /// yields null or empty, the text already in the component is kept, or is used as the
        /// format template.
        /// </summary>
        [Serializable]
        public class TextHandler
        {
            [SerializeField]
            private Text loadingText;
            [SerializeField]
            private Text loadingButtonText;

            [SerializeField]
            private Text wonTextSection1;
            [SerializeField]
            private Text wonTextSection2;

            [SerializeField]
            private Text loseTextSection1;
            [SerializeField]
            private Text loseTextSection2;
            [SerializeField]
            private Text loseTextSection3;

            [SerializeField]
            private Text[] winAmountText;
            [SerializeField]
            private Text[] nameText;

            private LocaleDataAdapter localeData;

            public void UpdateLocale(LocaleDataAdapter localeData)
            {
                this.localeData = localeData;
            }

            public void SetLoadingText()
            {
                string localizedSection1 = localeData.GetStringByKey("tournament_sessionEnd");
                string localizedSection2 = localeData.GetStringByKey("tournament_continue");

                if(!string.IsNullOrEmpty(localizedSection1))
                {
                    loadingText.text = localizedSection1;
                }

                if (!string.IsNullOrEmpty(localizedSection2))
                {
                    loadingButtonText.text = localizedSection2;
                }
            }

            public void SetPanelTexts(string playerName, bool hasWin, int rank, long winAmount)
            {
                string processedPlayerName = playerName;

                // Names longer than 8 characters are cut to 8 and suffixed, so "abcdefghijk"
                // becomes "abcdefgh...". A null name throws here.
                if(processedPlayerName.Length > 8)
                {
                    processedPlayerName = playerName.Substring(0, 8) + "...";
                }

                for(int i = 0; i < nameText.Length; ++i)
                {
                    nameText[i].text = processedPlayerName;
                }

                if (hasWin)
                {
                    string localizedSection1 = localeData.GetStringByKey("tournament_won_des1");
                    string localizedSection2 = localeData.GetStringByKey("tournament_won_des2");

                    if(!string.IsNullOrEmpty(localizedSection1))
                    {
                        wonTextSection1.text = string.Format(localizedSection1,rank.ToString());
                    }
                    else
                    {
                        // On this fallback the Text's current content serves as the format string,
                        // so it needs a {0} placeholder for the rank to appear.
                        wonTextSection1.text = string.Format(wonTextSection1.text, rank.ToString());
                    }

                    if (!string.IsNullOrEmpty(localizedSection2))
                    {
                        wonTextSection2.text = localizedSection2;
                    }

                    for(int i = 0;i < winAmountText.Length; ++i)
                    {
                        // The amount is written with the default long formatting, without digit
                        // grouping.
                        winAmountText[i].text = winAmount.ToString();
                    }
                }
                else
                {
                    string localizedTextSection1 = localeData.GetStringByKey("tournament_lose01");
                    string localizedTextSection2 = localeData.GetStringByKey("tournament_lose02");
                    string localizedTextSection3 = localeData.GetStringByKey("tournament_lose03");

                    if (!string.IsNullOrEmpty(localizedTextSection1))
                    {
                        loseTextSection1.text = localizedTextSection1;
                    }

                    if (!string.IsNullOrEmpty(localizedTextSection2))
                    {
                        loseTextSection2.text = string.Format(localeData.GetStringByKey("tournament_lose02"), rank.ToString());
                    }
                    else
                    {
                        loseTextSection2.text = string.Format(loseTextSection2.text, rank.ToString());
                    }

                    if (!string.IsNullOrEmpty(localizedTextSection3))
                    {
                        loseTextSection3.text = localizedTextSection3;
                    }
                }
            }
        }

        /// <summary>
        /// Immutable result record whose values are set only through the constructor and read by
        /// ApplyData.
        /// </summary>
        public class ResultData
        {
            private string displayName;
            private int ranking;
            private bool hasWon;
            private long amount;

            public ResultData(string displayName, int ranking, bool hasWon, long amount)
            {
                this.displayName = displayName;
                this.ranking = ranking;
                this.hasWon = hasWon;
                this.amount = amount;
            }

            public string DisplayName
            {
                get
                {
                    return displayName;
                }
            }

            public int Ranking
            {
                get
                {
                    return ranking;
                }
            }

            public bool HasWon
            {
                get
                {
                    return hasWon;
                }
            }

            public long Amount
            {
                get
                {
                    return amount;
                }
            }
        }

        /// <summary>
        /// Inspector entry pairing a ranking with the UnityEvent that ApplyData fires for that
        /// ranking.
        /// </summary>
        [Serializable]
        public class RankProperties
        {
            public int winIndex;
            public UnityEvent triggerEvent;
        }
    }
}
