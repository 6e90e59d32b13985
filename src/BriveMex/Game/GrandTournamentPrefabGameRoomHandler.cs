/*
 * Shows a grand tournament thumbnail whose countdown phase and ticket progress bar come from a
 * session request sent each time it is parented. OnDataReceived copies status-200 JSON fields into
 * the timestamp and progress fields. DoProcessData then picks which deadline to count to and
 * restarts the countdown coroutine. DoProcessTurnoverData either sets the bar at once or, on the
 * first load after entering a game, hands it to Update to animate from the values remembered in
 * the game manager. The countdown text uses prefixes supplied by OnLocaleUpdated, reaching zero
 * fetches the session again, and hasDestroy stops late responses and tween callbacks from touching
 * a destroyed object.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using BriveMex;
using BriveMex.Game;
using BriveMex.Language;
using BriveMex.Network;
using static BriveMex.Network.LobbyServiceManager;

namespace BriveMex.Game
{
    public class GrandTournamentPrefabGameRoomHandler : BasePrefabGameRoomHandler, ILocaleUpdated, LobbyServiceManager.IServiceDataResolver
    {
        #region Member
        /// <summary>
        /// Replaced with a new request object on every fetch.
        /// </summary>
        GrandTournamenServiceGetSessionInfo sessionInfo;
        /// <summary>
        /// Current countdown prefix, chosen by DoProcessData from the three locale strings below.
        /// </summary>
        string baseStr = string.Empty;
        string countdownStartBaseStr = string.Empty;
        string countdownStartRegisterStr = string.Empty;
        string countdownEndBaseStr = string.Empty;
        WaitForSeconds waitOneSec = new WaitForSeconds(1f);


        [SerializeField]
        Text txtDesc;
        [SerializeField]
        Text txtPercentage;
        [SerializeField]
        Image imgFill;
        [SerializeField]
        GameObject refTicketPlus1;

        int localeId;

        /// <summary>
        /// Holds 25000 of 50000 until a response carries a Progress node.
        /// </summary>
        ProgressGrand ticketProgress = new ProgressGrand();

        bool isRegisterStart;
        bool isGameStart;
        bool hasTournamentSession;
        /// <summary>
        /// Set in OnDestroy and checked by response processing and by tween callbacks.
        /// </summary>
        bool hasDestroy;

        /// <summary>
        /// Server time from the last response, in seconds; a missing field keeps its earlier value.
        /// </summary>
        long currentTs;

        long tournamentRegisterStartingTs;
        long tournamentStartingTs;
        long tournamentClosingTs;
        /// <summary>
        /// Seconds left in the current phase, counted down by the coroutine.
        /// </summary>
        long remainingSec;

        Coroutine countDownCoroutine;

        /// <summary>
        /// Animation state for Update. showProgress is the drawn value and currentProgressGoal its
        /// target; diffBalance counts the tickets still to award, and progressSpeed is the base
        /// step per frame.
        /// </summary>
        bool isActiveProgressUpdate;
        int showProgress;
        int showBalance;
        int diffBalance;
        int progressSpeed;
        int currentProgressGoal;

        #endregion

        protected override void Start()
        {
            base.Start();
            LocalizationManager.Instance.RegisterListener((ILocaleUpdated)this);
        }
        /// <summary>
        /// Each frame moves the bar by progressSpeed times diffBalance clamped to 1..100, or
        /// straight to the goal once it is reached. On reaching the goal with a ticket pending, a
        /// +1 effect spawns, diffBalance drops by one and the bar restarts at 0 toward the full
        /// Goal, or toward Current after the last ticket; with nothing pending the animation stops.
        /// For example, with Goal 50000, Current 10000, a start of 30000 and two new tickets, steps
        /// of 1000 reach 50000, steps of 500 go from 0 to 50000, then from 0 to 10000, and two
        /// effects play.
        /// </summary>
        private void Update()
        {
            if (isActiveProgressUpdate)
            {
                UpdateProgressFill(showProgress < currentProgressGoal ? showProgress + progressSpeed * Mathf.Clamp(diffBalance, 1, 100) : currentProgressGoal, ticketProgress.Goal);
                if (showProgress >= currentProgressGoal)
                {
                    if (diffBalance > 0)
                    {
                        if (diffBalance == 1)
                        {
                            // Only the last ticket's effect gets a callback, and it sets the
                            // active flag when its fade completes.
                            ActiveTicketTransition(0f, () =>
                            {
                                isActiveProgressUpdate = true;
                            });
                        }
                        else
                        {
                            ActiveTicketTransition(0f);
                        }

                        diffBalance--;
                        showProgress = 0;
                        currentProgressGoal = diffBalance > 0 ? ticketProgress.Goal : ticketProgress.Current;
                    }
                    else
                    {
                        isActiveProgressUpdate = false;
                    }
                }
            }
        }

        /// <summary>
        /// The flag lets pending responses and tween callbacks bail out after destruction.
        /// </summary>
        protected override void OnDestroy()
        {
            hasDestroy = true;
            StopAllCoroutines();
        }

        /// <summary>
        /// Each reparenting also starts a new session fetch.
        /// </summary>
        public override void SetThumbnailParent(Transform _transform)
        {
            base.SetThumbnailParent(_transform);
            DoConnectionTournamentGetCurrentSession();
        }
        #region ILocaleUpdated
        /// <summary>
        /// Stores the localized countdown prefixes. They take effect at the next DoProcessData,
        /// because baseStr is only picked there.
        /// </summary>
        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            localeId = _localeData.GetLocaleId();
            countdownStartBaseStr = _localeData.GetStringByKey("tournament_thumbnailProStart");
            countdownEndBaseStr = _localeData.GetStringByKey("tournament_thumbnailProEnd");
            countdownStartRegisterStr = _localeData.GetStringByKey("tournament_thumbnailProRegister");
        }

        /// <summary>
        /// Handles only custom service responses whose data parses to JSON with Status 200. A
        /// missing Status counts as -1, and any other case leaves _resolveResult false.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            _resolveResult = false;
            switch (_serviceType)
            {
                case LobbyServiceAPI.custom:
                    {
                        var resp = _response as CustomConnServiceData;
                        if (resp != null)
                        {
                            JSONNode getStr = JSON.Parse((string)resp.data);

                            int status = getStr["Status"] == null ? -1 : getStr["Status"].AsInt;
                            if (status == 200)
                            {
                                // Each field is copied only when present, so an absent one keeps
                                // its previous value.
                                if (getStr["IsOngoing"] != null)
                                {
                                    hasTournamentSession = getStr["IsOngoing"].AsBool;
                                }
                                if (getStr["Ts"] != null)
                                {
                                    currentTs = (int)getStr["Ts"];
                                }
                                if (getStr["RegTs"] != null)
                                {
                                    tournamentRegisterStartingTs = (int)getStr["RegTs"];
                                }
                                if (getStr["StartTs"] != null)
                                {
                                    tournamentStartingTs = (int)getStr["StartTs"];
                                }
                                if (getStr["ClosingTs"] != null)
                                {
                                    tournamentClosingTs = (int)getStr["ClosingTs"];
                                }
                                if (getStr["Progress"] != null)
                                {
                                    // A Progress node replaces the whole progress object rather
                                    // than updating fields one by one.
                                    ticketProgress = new ProgressGrand();
                                    ticketProgress.Current = getStr["Progress"]["Current"].AsInt;
                                    ticketProgress.Goal = getStr["Progress"]["Goal"].AsInt;
                                    ticketProgress.Balance = getStr["Progress"]["Balance"].AsInt;
                                }
                                DoProcessData();
                                DoProcessTurnoverData();
                                _resolveResult = true;
                            }
                        }
                        break;
                    }
            }
        }
        #endregion

        #region Action Method
        /// <summary>
        /// Passes this handler as the resolver, so the response arrives in OnDataReceived; the base
        /// URL comes from the room's custom data.
        /// </summary>
        private void DoConnectionTournamentGetCurrentSession()
        {
            sessionInfo = new GrandTournamenServiceGetSessionInfo();
            sessionInfo.BaseUrl = assignedGameData.customData.serviceUrl;
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(sessionInfo, "tournament_getPreviousRoomLeaderboard", string.Empty, HTTPMethods.Get, this, true);
        }

        private void DoProcessData()
        {
            if (hasDestroy)
            {
                return;
            }

            // Stops any earlier countdown so that only one coroutine writes the text.
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            // This first value survives only for an ongoing session whose registration has not
            // opened; in that case baseStr also keeps its previous value.
            remainingSec = hasTournamentSession ? tournamentClosingTs - currentTs : tournamentRegisterStartingTs - currentTs;
            isRegisterStart = currentTs >= tournamentRegisterStartingTs;
            isGameStart = currentTs >= tournamentStartingTs;
            // For an ongoing session, once registration has opened it counts to StartTs with the
            // register text; once the game has started it counts to ClosingTs with the end text
            // instead. For example, Ts 1000, RegTs 900 and StartTs 1200 give 200 seconds of
            // register text. tournamentStart is dispatched on every pass after registration opens.
            if (hasTournamentSession)
            {
                if (isRegisterStart)
                {
                    remainingSec = tournamentStartingTs - currentTs;
                    baseStr = countdownStartRegisterStr;

                    ValbeTiaGameManager.mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.tournamentStart);
                }
                if (isGameStart)
                {
                    remainingSec = tournamentClosingTs - currentTs;
                    baseStr = countdownEndBaseStr;
                }
            }
            else
            {
                // Without a session it counts to registration opening with the start text and
                // dispatches tournamentEnd.
                remainingSec = tournamentRegisterStartingTs - currentTs;
                baseStr = countdownStartBaseStr;
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.tournamentEnd);
            }
            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        public void DoProcessTurnoverData()
        {
            if (hasDestroy)
            {
                return;
            }

            // With a goal under 100 the step is at least 1 so the animated fill still moves.
            progressSpeed = Mathf.Max(1, ticketProgress.Goal / 100);
            // The animated path runs only on the first response after entering a game while
            // IsTournamentDataLoaded is false; later responses set the bar directly.
            if (ValbeTiaGameManager.Instance.IsEnteredGame && !ValbeTiaGameManager.Instance.IsTournamentDataLoaded)
            {
                ValbeTiaGameManager.Instance.IsTournamentDataLoaded = true;
                showProgress = ValbeTiaGameManager.Instance.LastGrandTournamentTicketProgress;
                showBalance = ValbeTiaGameManager.Instance.LastGrandTournamentTicketBalance;
                // A remembered balance of 2 and a new balance of 4 give two tickets to award; a
                // difference of zero or less only animates to Current.
                diffBalance = ticketProgress.Balance - showBalance;
                currentProgressGoal = diffBalance > 0 ? ticketProgress.Goal : ticketProgress.Current;

                isActiveProgressUpdate = true;
            }
            else
            {
                UpdateProgressFill(ticketProgress.Current, ticketProgress.Goal);
            }
            // The new values become the baseline for the next animated load.
            ValbeTiaGameManager.Instance.LastGrandTournamentTicketBalance = ticketProgress.Balance;
            ValbeTiaGameManager.Instance.LastGrandTournamentTicketProgress = ticketProgress.Current;
        }

        /// <summary>
        /// Stores the drawn value and shows it as a fraction of the goal, with the percentage
        /// floored from the fill: 0.4567 shows as 45%.
        /// </summary>
        private void UpdateProgressFill(int _current, int _goal)
        {
            showProgress = _current;
            if (imgFill != null)
            {
                imgFill.fillAmount = (float)showProgress / _goal;
            }
            if (txtPercentage != null)
            {
                txtPercentage.text = Mathf.Floor(imgFill.fillAmount * 100) + "%";
            }
        }
        /// <summary>
        /// Shows days:hours:minutes:seconds while a day or more remains and hours:minutes:seconds
        /// otherwise; 90061 seconds shows " 01:01:01:01" after the prefix.
        /// </summary>
        IEnumerator RemainingTimeCountDownCoroutine()
        {
            while (true)
            {
                TimeSpan tSpan = TimeSpan.FromSeconds(remainingSec);
                string result = string.Empty;
                if (Mathf.Clamp(tSpan.Days, 0, 31) > 0)
                {
                    result = baseStr + string.Format(" {0}:{1}:{2}:{3}",
                    Mathf.Clamp(tSpan.Days, 0, 31).ToString("00"),
                    Mathf.Clamp(tSpan.Hours, 0, 24).ToString("00"),
                    Mathf.Clamp(tSpan.Minutes, 0, 60).ToString("00"),
                    Mathf.Clamp(tSpan.Seconds, 0, 60).ToString("00")
                    );
                }
                else
                {
                    result = baseStr + string.Format(" {0}:{1}:{2}",
                    Mathf.Clamp(tSpan.Hours, 0, 24).ToString("00"),
                    Mathf.Clamp(tSpan.Minutes, 0, 60).ToString("00"),
                    Mathf.Clamp(tSpan.Seconds, 0, 60).ToString("00")
                    );
                }

                if (txtDesc != null)
                {
                    txtDesc.text = result;
                }

                // At zero it waits one more second, fetches the session again so the next response
                // sets the next phase, and ends.
                if (remainingSec < 1)
                {
                    yield return waitOneSec;
                    DoConnectionTournamentGetCurrentSession();
                    yield break;
                }
                yield return waitOneSec;
                remainingSec--;
            }
        }
        /// <summary>
        /// After the delay, clones the +1 ticket at the original's place and parent, starting from
        /// zero scale with a small random sideways offset. The clone rises 0.5 units over 1.25 to
        /// 1.75 seconds and bounces up to 1.5 scale while fading out over 1.5 seconds. When the
        /// fade completes, it runs the callback and destroys the clone 0.1 seconds later.
        /// </summary>
        private void ActiveTicketTransition(float _delay, Action _onComplete = null)
        {
            LeanTween.delayedCall(_delay, () =>
            {
                if (hasDestroy)
                {
                    return;
                }

                GameObject newTix = Instantiate(refTicketPlus1, refTicketPlus1.transform.position, refTicketPlus1.transform.rotation, refTicketPlus1.transform.parent);
                newTix.transform.localScale = Vector3.zero;
                newTix.transform.Translate(UnityEngine.Random.Range(-0.05f, 0.05f), 0, 0);
                newTix.transform.LeanMoveY(newTix.transform.position.y + 0.5f, UnityEngine.Random.Range(1.25f, 1.75f)).setEaseInCubic();
                newTix.transform.LeanScale(new Vector3(1.5f, 1.5f, 1f), UnityEngine.Random.Range(0.5f, 1f)).setEaseOutBounce();
                newTix.GetComponent<CanvasGroup>().EnableCanvasGroup(true, true);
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
        #endregion
    }
}
