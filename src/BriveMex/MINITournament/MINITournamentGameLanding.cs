/*
 * Runs the tournament landing screen, which has a name field with join and home buttons, a game
 * thumbnail, and a starts-in or ends-in countdown. Each receivedGetSession event resets the panels
 * and rebuilds tournament and game data from the manager's session string. When the game is found,
 * it shows the panel for the current state and restarts two countdowns: a global one whose
 * callback asks the manager for a fresh session, and a local coroutine that redraws the digits
 * every second. Init must run before joining or the big-screen hand-off, because both use the
 * stored controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BriveMex.Language;

namespace BriveMex.MINITournament {

    public class MINITournamentGameLanding : MonoBehaviour {

        /// <summary>
        /// Exact remaining-second value at which OnTriggerCountDown fires. With 10 it fires once,
        /// while the display shows 00:00:10, and it never fires if a session starts with fewer
        /// seconds left.
        /// </summary>
        [SerializeField]
        private int countDownStartSecs = 10;

        [Header("UI Reference")]
        [SerializeField]
        private CanvasRenderer crStartsIn;
        [SerializeField]
        private CanvasRenderer crEndsIn;
        [SerializeField]
        private RawImage imgThumbnail;
        [SerializeField]
        private InputField ifPlayerName;
        [SerializeField]
        private Button btnJoin;
        [SerializeField]
        private Button btnHome;
        [SerializeField]
        private Text[] txtHours;
        [SerializeField]
        private Text[] txtMinutes;
        [SerializeField]
        private Text[] txtSeconds;

        [Header("Animations and Effects")]
        [SerializeField]
        private Animator landingAnimator;
        [SerializeField]
        private Animator animatorJoinButton;
        [SerializeField]
        private GameObject particleLandingThumbnail01;
        [SerializeField]
        private GameObject particleLandingThumbnail02;

        [Header("Mini Tournament Events")]
        [SerializeField]
        private UnityEvent OnTriggerCountDown = new UnityEvent();
        [SerializeField]
        private UnityEvent OnTriggerCountDownEnd = new UnityEvent();

        private int remainingSec;
        private Coroutine countDownCoroutine;
        private WaitForSeconds waitOneSec = new WaitForSeconds(1);

        private bool isLeaderboardActive;
        /// <summary>
        /// Set true by OnStartAnimationCountdown and false by OnCompleteAnimationCountdown; while
        /// it is true, a session event on the big screen does not hand off to the controller.
        /// </summary>
        private bool isInCountdown;

        // Reference classes
        private MiniTournamentData tournamentData;
        private GameProperties gameData;
        private MINITournamentGameController mTournamentController;
        private DisplayType displayType = DisplayType.mobile;
        Regex regex = new Regex("^[a-zA-Z]+$");

        private void Start() {

            if (btnJoin != null) {
                btnJoin.onClick.AddListener(DoJoinTournamentRoom);
            }
            if (btnHome != null) {
                btnHome.onClick.AddListener(DoBackHome);
            }

            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedGetSession, OnReceivedGetSession);

            if (crEndsIn != null) {
                crEndsIn.SetAlpha(0f);
            }
        }

        private void OnDestroy() {
            if (btnJoin != null) {
                btnJoin.onClick.RemoveListener(DoJoinTournamentRoom);
            }
            if (btnHome != null) {
                btnHome.onClick.RemoveListener(DoBackHome);
            }

            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedGetSession, OnReceivedGetSession);
        }

        /// <summary>
        /// Stores the controller used for joining and for the big-screen hand-off, sets the display
        /// type, and prefills the name field with the manager's current player name.
        /// </summary>
        public void Init(MINITournamentGameController _sceneController, DisplayType _type) {
            mTournamentController = _sceneController;
            displayType = _type;

            if (ifPlayerName != null) {
                ifPlayerName.text = Singleton<MINITournamentManager>.Instance.CurrentPlayerName;
            }
        }

        /// <summary>
        /// Only the big screen tracks the leaderboard flag; on mobile the call does nothing.
        /// Turning the flag off returns the landing animator to its idle state.
        /// </summary>
        public void SetTournamentActive(bool _value) {
            if (displayType == DisplayType.bigScreen) {
                this.isLeaderboardActive = _value;

                if (!isLeaderboardActive && landingAnimator != null) {
                    landingAnimator.Play("bs_cd_parent_idle");
                }
            }
        }

        /// <summary>
        /// Puts the landing into a neutral state, with join disabled and both time panels hidden.
        /// HandleMiniTournamentStateData then re-enables whatever the current state needs.
        /// </summary>
        public void Reset() {
            if (btnJoin != null) {
                btnJoin.interactable = false;
            }
            if (crStartsIn != null) {
                crStartsIn.SetAlpha(0f);
            }
            if (crEndsIn != null) {
                crEndsIn.SetAlpha(0f);
            }
        }

        private void OnReceivedGetSession() {
            Reset();

            tournamentData = MiniTournamentData.ResolveTournamentData(Singleton<MINITournamentManager>.Instance.getSessionInfoString);
            // The game lookup decides the path. With no matching game, the thumbnail, panels and
            // countdowns stay as Reset left them and only an error is logged.
            gameData = Singleton<MINITournamentManager>.Instance.GetAvailableGames(tournamentData.CurrentGameId);

            if (gameData != null) {
                HandleMiniTournamentData();
                HandleMiniTournamentStateData();

                StartCountdown();

            } else {
                Debug.LogErrorFormat("Game Id {0} not a  mini tournament game", tournamentData.CurrentGameId);
            }

            // Restart Countdown for Big Screen
            if (displayType == DisplayType.bigScreen && !isLeaderboardActive && !isInCountdown && tournamentData.currentGame != null) {
                if (particleLandingThumbnail01 != null) {
                    particleLandingThumbnail01.SetActive(false);
                }
                if (particleLandingThumbnail02 != null) {
                    particleLandingThumbnail02.SetActive(false);
                }
                GetComponent<CanvasGroup>().EnableCanvasGroup(false, false);
                mTournamentController.DoCompleteAnimationCountdown(gameData, tournamentData);
            }
        }

        private void HandleMiniTournamentData() {

            remainingSec = this.tournamentData.CurrentRemainingSec;
            imgThumbnail.texture = gameData.GetThumbnailTexture(LocalizationManager.Instance.CurrentLocaleId);
        }

        private void HandleMiniTournamentStateData() {

            // Only Upcoming and Ongoing change the UI, and only Ongoing makes join usable. Any
            // other state keeps Reset's result: join disabled and both panels hidden.
            switch (this.tournamentData.currentTournamentState) {

                case TournamentState.Upcoming:

                    if (animatorJoinButton != null) {
                        animatorJoinButton.SetBool("hasSession", false);
                    }

                    if (crStartsIn != null) {
                        crStartsIn.SetAlpha(1f);
                    }
                    break;

                case TournamentState.Ongoing:

                    if (animatorJoinButton != null) {
                        animatorJoinButton.SetBool("hasSession", true);
                    }

                    if (btnJoin != null) {
                        btnJoin.interactable = true;
                    }

                    if (crEndsIn != null) {
                        crEndsIn.SetAlpha(1f);
                    }
                    break;
            }

        }

        /// <summary>
        /// Checks run in order: not empty, letters only, then at most eight characters. Each failed
        /// check reports its own error and stops. For example, Alice passes and joins as alice,
        /// Al1ce fails the letter check, and Alexandrab (ten letters) fails the length check.
        /// </summary>
        private void DoJoinTournamentRoom() {
            if (string.IsNullOrEmpty(ifPlayerName.text)) {
                MINITournamentManager.mLobbyGameManagerHandler.NotifyConnectionError(-1, "Please enter your display name", ValbeTiaGameManager.ErrorAction.DoNothing);
                return;
            }

            if (!regex.Match(ifPlayerName.text).Success) {
                MINITournamentManager.mLobbyGameManagerHandler.NotifyConnectionError(-1, "Please enter alphabet only", ValbeTiaGameManager.ErrorAction.DoNothing);
                return;
            }

            if (ifPlayerName.text.ToCharArray().Length > 8) {
                MINITournamentManager.mLobbyGameManagerHandler.NotifyConnectionError(-1, "Only 8 characters is allowed", ValbeTiaGameManager.ErrorAction.DoNothing);
                return;
            }

            mTournamentController.DoJoinRoom(gameData, tournamentData, ifPlayerName.text.ToLower());
        }

        private void DoBackHome() {
            Singleton<MINITournamentManager>.Instance.GoLobby();
        }

        /// <summary>
        /// Stopping the previous coroutine keeps repeated session events from running two tickers
        /// that would each decrement remainingSec every second.
        /// </summary>
        private void StartCountdown() {
            if (this.countDownCoroutine != null) {
                StopCoroutine(this.countDownCoroutine);
                this.countDownCoroutine = null;
            }

            Singleton<MINITournamentManager>.Instance.DoGlobalTimestampCountdown(this.remainingSec, OnCompleteCountDown);
            this.countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        /// <summary>
        /// Redraws the six digit texts from remainingSec once a second. For example, 3725 s gives a
        /// TimeSpan of 1:02:05, so the texts read 0 1, 0 2, 0 5. TimeSpan.Hours is only the hour
        /// part within a day, so 90000 s (1 day 1 hour) shows 01.
        /// </summary>
        private IEnumerator RemainingTimeCountDownCoroutine() {

            while (true) {

                TimeSpan timeSpan = TimeSpan.FromSeconds(remainingSec);
                string result = string.Empty;

                char[] hours = Mathf.Clamp(timeSpan.Hours, 0, 24).ToString("00").ToCharArray();
                char[] minutes = Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00").ToCharArray();
                char[] seconds = Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00").ToCharArray();

                txtHours[0].text = hours[0].ToString();
                txtHours[1].text = hours[1].ToString();
                txtMinutes[0].text = minutes[0].ToString();
                txtMinutes[1].text = minutes[1].ToString();
                txtSeconds[0].text = seconds[0].ToString();
                txtSeconds[1].text = seconds[1].ToString();

                if (remainingSec == this.countDownStartSecs) {
                    OnTriggerCountDown.Invoke();
                }

                // At zero or below, including a session that starts at zero, the end event fires
                // at once and the loop stops; otherwise the loop waits one second and then counts
                // down.
                if (remainingSec < 1) {
                    OnTriggerCountDownEnd.Invoke();
                    yield break;

                } else {
                    yield return waitOneSec;
                    this.remainingSec--;
                }
            }

        }

        /// <summary>
        /// Requests a fresh session from the manager; StartCountdown passes this method as the
        /// callback of DoGlobalTimestampCountdown.
        /// </summary>
        private void OnCompleteCountDown() {
            Singleton<MINITournamentManager>.Instance.DoRefreshGetSession();
        }

        private void OnStartAnimationCountdown() {
            this.isInCountdown = true;
        }

        /// <summary>
        /// Clears the countdown flag and hands the current game and tournament data to the
        /// controller, the same hand-off that OnReceivedGetSession makes on the big screen.
        /// </summary>
        private void OnCompleteAnimationCountdown() {
            this.isInCountdown = false;
            mTournamentController.DoCompleteAnimationCountdown(gameData, tournamentData);
        }

        private void OnHideLanding() {
            GetComponent<CanvasGroup>().EnableCanvasGroup(false, false);
        }
    }

}
