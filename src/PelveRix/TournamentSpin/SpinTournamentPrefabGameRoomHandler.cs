/*
 * Drives a spin-tournament game-room thumbnail: it requests session info through
 * SpinTournamenServiceGetSessionInfo, then shows a countdown to the tournament's start or end and
 * a ticket progress bar. The request goes out each time the thumbnail is parented. Its answer
 * arrives in OnDataReceived, which updates the timestamps and Progress, then runs DoProcessData
 * for the countdown and DoProcessTurnoverData for the bar. Update animates the bar frame by frame
 * through every ticket earned since the values saved on ValbeTiaGameManager.Instance, spawning a
 * +1 ticket effect for each. A countdown that reaches zero sends a new request, which restarts the
 * cycle.
 */
using System;
using System.Collections;
using BestHTTP;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using BriveMex;
using BriveMex.Game;
using BriveMex.Language;
using BriveMex.Network;
using static BriveMex.Network.LobbyServiceManager;

namespace PelveRix.TournamentSpin
{
    public class SpinTournamentPrefabGameRoomHandler : BasePrefabGameRoomHandler, ILocaleUpdated, IServiceDataResolver
    {
        [SerializeField] private Text txtDesc;
        [SerializeField] private Text txtPercentage;
        [SerializeField] private Image imgFill;
        [SerializeField] private GameObject refTicketPlus1;

        private string countdownStartBaseStr = string.Empty;
        private string countdownEndBaseStr = string.Empty;
        private WaitForSeconds waitOneSec = new WaitForSeconds(1.0f);

        private SpinTournamenServiceGetSessionInfo sessionInfo;
        private int localeId;

        private bool hasTournamentSession;
        /// <summary>
        /// Raised by OnDestroy. The processing methods and the LeanTween callbacks check it,
        /// because a response or a tween can complete after the object is destroyed.
        /// </summary>
        private bool hasDestroy = false;

        private long currentTs;
        private long tournamentStartingTs;
        private long tournamentClosingTs;
        private long remainingSec;
        private Coroutine countDownCoroutine;

        /// <summary>
        /// Holds the Progress defaults until a response with a Progress object replaces it.
        /// </summary>
        private Progress ticketProgress = new Progress();


        private bool isActiveProgressUpdate;
        private int showProgress;
        private int showBalance;
        private int diffBalance;
        private int progressSpeed;
        private int currentProgressGoal;


        protected override void Start()
        {
            base.Start();

            // Registers for locale changes. OnLocaleUpdated supplies the countdown prefixes, which
            // stay empty until then.
            LocalizationManager.Instance.RegisterListener(this);
        }

        private void Update()
        {
            if (!isActiveProgressUpdate)
            {
                return;
            }

            // Below the target, the bar moves by progressSpeed times the ticket backlog clamped to
            // 1..100, so it still moves at base speed with no new tickets. At or past the target,
            // it is held at the target.
            UpdateProgressFill((showProgress < currentProgressGoal) ? showProgress + progressSpeed * Mathf.Clamp(diffBalance, 1, 100) : currentProgressGoal, ticketProgress.Goal);
            if (showProgress >= currentProgressGoal)
            {
                // Example: Goal 20000 (speed 200), saved 15000, Current 4000, balance up by 1.
                // Steps of 200 take 25 frames to reach 20000 and the +1 effect plays. diffBalance
                // then drops to 0 and the target becomes Current, so the bar refills from 0 to
                // 4000 in 20 frames and stops.
                if (diffBalance > 0)
                {
                    if (diffBalance == 1)
                    {
                        ActiveTicketTransition(0, () =>
                        {
                            isActiveProgressUpdate = true;
                        });
                    }
                    else
                    {
                        ActiveTicketTransition(0);
                    }
                    diffBalance--;
                    showProgress = 0;
                    currentProgressGoal = (diffBalance > 0) ? ticketProgress.Goal : ticketProgress.Current;
                }
                else
                {
                    isActiveProgressUpdate = false;
                }
            }
        }

        
        protected override void OnDestroy()
        {
            hasDestroy = true;
            StopAllCoroutines();
        }

        /// <summary>
        /// Every call sends a fresh session-info request for this thumbnail.
        /// </summary>
        public override void SetThumbnailParent(Transform _transform)
        {
            base.SetThumbnailParent(_transform);
            DoConnectionTournamentGetCurrentSession();
        }

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            // The two strings become the countdown prefix on the countdown's next tick.
            localeId = _localeData.GetLocaleId();
            countdownStartBaseStr = _localeData.GetStringByKey("tournament_thumbnailStart");
            countdownEndBaseStr = _localeData.GetStringByKey("tournament_thumbnailEnd");
        }

        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            _resolveResult = false;
            switch (_serviceType)
            {
                case LobbyServiceAPI.custom:
                {
                    CustomConnServiceData customConnServiceData = _response as CustomConnServiceData;
                    if (customConnServiceData != null)
                    {
                        JSONNode jsonNode = JSON.Parse((string) customConnServiceData.data);
                        // A missing or non-200 Status leaves all state untouched and
                        // _resolveResult false.
                        int statusInt = (jsonNode["Status"] == null) ? -1 : jsonNode["Status"].AsInt;

                        if (statusInt == 200)
                        {
                            if (jsonNode["IsOngoing"] != null)
                            {
                                hasTournamentSession = jsonNode["IsOngoing"].AsBool;
                            }

                            if (jsonNode["Ts"] != null)
                            {
                                currentTs = jsonNode["Ts"];
                            }

                            if (jsonNode["StartTs"] != null)
                            {
                                tournamentStartingTs = jsonNode["StartTs"];
                            }

                            if (jsonNode["ClosingTs"] != null)
                            {
                                tournamentClosingTs = jsonNode["ClosingTs"];
                            }

                            // A present Progress is replaced as a whole. The other fields are
                            // copied one by one and keep their old values when absent.
                            if (jsonNode["Progress"] != null)
                            {
                                ticketProgress = new Progress();
                                ticketProgress.Current = jsonNode["Progress"]["Current"].AsInt;
                                ticketProgress.Goal = jsonNode["Progress"]["Goal"].AsInt;
                                ticketProgress.Balance = jsonNode["Progress"]["Balance"].AsInt;
                            }
                            
                            // Countdown first, then the bar. Each returns at once if the object
                            // has been destroyed.
                            DoProcessData();
                            DoProcessTurnoverData();

                            _resolveResult = true;
                        }
                    }
                    break;
                }
            }
        }

        private void DoConnectionTournamentGetCurrentSession()
        {
            sessionInfo = new SpinTournamenServiceGetSessionInfo();
            // The URL comes from the assigned game's custom data, so assignedGameData must be set
            // before the thumbnail is parented.
            sessionInfo.BaseUrl = assignedGameData.customData.serviceUrl;

            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(sessionInfo, "tournament_getPreviousRoomLeaderboard", string.Empty, HTTPMethods.Get, this, true);
        }

        private void DoProcessData()
        {
            if (hasDestroy)
            {
                return;
            }

            // Cancelling the running countdown matters because remainingSec is a shared field, and
            // two coroutines would both decrement it.
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            // Example: ongoing, with ClosingTs 5000 and Ts 4100, gives 900 seconds, shown as
            // 00:15:00.
            remainingSec = (hasTournamentSession) ? tournamentClosingTs - currentTs : tournamentStartingTs - currentTs;
            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        public void DoProcessTurnoverData()
        {
            if (hasDestroy)
            {
                return;
            }

            progressSpeed = ticketProgress.Goal / 100;
            // The animation is armed only for the first response after entering a game. Setting
            // IsTournamentDataLoaded right away sends later calls, from this or any other handler,
            // down the direct branch.
            if (ValbeTiaGameManager.Instance.IsEnteredGame && (!ValbeTiaGameManager.Instance.IsTournamentDataLoaded))
            {
                ValbeTiaGameManager.Instance.IsTournamentDataLoaded = true;

                showProgress = ValbeTiaGameManager.Instance.LastTournamentTicketProgress;
                showBalance = ValbeTiaGameManager.Instance.LastTournamentTicketBalance;

                // The number of tickets gained since the saved balance. Zero or less means the bar
                // only moves from the saved value to Current.
                diffBalance = ticketProgress.Balance - showBalance;

                currentProgressGoal = (diffBalance > 0) ? ticketProgress.Goal : ticketProgress.Current;

                isActiveProgressUpdate = true;
            }
            else
            {
                UpdateProgressFill(ticketProgress.Current, ticketProgress.Goal);
            }

            // These values become the start point for the next animated pass.
            ValbeTiaGameManager.Instance.LastTournamentTicketBalance = ticketProgress.Balance;
            ValbeTiaGameManager.Instance.LastTournamentTicketProgress = ticketProgress.Current;
        }

        private void UpdateProgressFill(int _current, int _goal)
        {
            showProgress = _current;

            if (imgFill != null)
            {
                imgFill.fillAmount = (float) showProgress / _goal;
            }

            if (txtPercentage != null)
            {
                // The percentage is clamped between 0 and 1 like fillAmount, so the text never
                // exceeds 100%.
                txtPercentage.text = Math.Floor(Mathf.Clamp01((float) showProgress / _goal) * 100f) + "%";
            }
        }

        private IEnumerator RemainingTimeCountDownCoroutine()
        {
            while (true)
            {
                // Only hours, minutes and seconds are shown. The hours field holds the total hours,
                // so 90000 s displays as 25:00:00.
                TimeSpan timeSpan = TimeSpan.FromSeconds(remainingSec);
                string result = string.Empty;
                string baseStr = (hasTournamentSession) ? countdownEndBaseStr : countdownStartBaseStr;
                
                result = baseStr + string.Format(" {0}:{1}:{2}", 
                             Mathf.Max((int)timeSpan.TotalHours, 0).ToString("00"), 
                             Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"),
                             Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00")
                         );
                
                if (txtDesc != null)
                {
                    txtDesc.text = result;
                }

                // When the time is used up, and negative values display as 00:00:00, the text is
                // held for one more second. A new request is then sent and the coroutine stops,
                // and the next response starts another.
                if (remainingSec < 1)
                {
                    yield return waitOneSec;
                    DoConnectionTournamentGetCurrentSession();
                    yield break;
                }

                yield return waitOneSec;

                // Decremented only after the one-second wait, so each value stays on screen for
                // about a second.
                remainingSec--;
            }
        }

        private void ActiveTicketTransition(float _delay, Action _onComplete = null)
        {
            LeanTween.delayedCall(_delay, () =>
            {
                if (hasDestroy)
                {
                    return;
                }
                // The clone shares the source's position, rotation and parent, starts at zero
                // scale and is shifted up to 0.05 along x, so successive tickets are spread
                // slightly.
                GameObject newTix = Instantiate(refTicketPlus1, refTicketPlus1.transform.position, refTicketPlus1.transform.rotation, refTicketPlus1.transform.parent);
                newTix.transform.localScale = Vector3.zero;
                newTix.transform.Translate(UnityEngine.Random.Range(-0.05f, 0.05f), 0, 0);
                newTix.transform.LeanMoveY(newTix.transform.position.y + 0.5f, UnityEngine.Random.Range(1.25f, 1.75f)).setEaseInCubic();
                newTix.transform.LeanScale(new Vector3(1.5f, 1.5f, 1f), UnityEngine.Random.Range(0.5f, 1f)).setEaseOutBounce();
                newTix.GetComponent<CanvasGroup>().EnableCanvasGroup(true);
                // The fade lasts 1.5 s while the rise takes 1.25 to 1.75 s. When the fade ends,
                // the callback runs and the clone is destroyed 0.1 s later, unless the handler was
                // destroyed first.
                newTix.GetComponent<CanvasGroup>().LeanAlpha(0, 1.5f).setOnComplete(() =>
                {
                    if (hasDestroy)
                    {
                        return;
                    }

                    if (_onComplete != null)
                    {
                        _onComplete();
                    }

                    Destroy(newTix, 0.1f);
                }).setEaseInCubic();
            });
        }
    }
}
