/*
 * Drives a fish tournament thumbnail. It requests the session for this room's game code, counts
 * down to the start or end of the session, and animates a ticket progress bar. SetThumbnailParent
 * seeds progress from the inspector targets and sends the request. An OK JSON reply fills
 * ticketProgress, restarts the countdown only when a SessionInfo object is present, and always
 * updates the bar. When the countdown runs out the session is requested again, and hasDestroy
 * keeps late replies and tween callbacks away from a destroyed object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using SimpleJSON;
using BriveMex.Language;
using BriveMex.Game;
using static BriveMex.Network.LobbyServiceManager;
using BriveMex.Network;
using System;
using BriveMex;
using PelveRix.Tournament;

namespace PelveRix.TournamentFish
{

    public class FishTournamentPrefabRoomHandler: BasePrefabGameRoomHandler, ILocaleUpdated, IServiceDataResolver
    {

        /// <summary>
        /// Rebuilt per request with this room's game code and service URL.
        /// </summary>
        TournamenFishServiceGetSessionInfo sessionInfo;

        string countdownStartBaseStr = string.Empty;
        string countdownEndBaseStr = string.Empty;
        int localeId;
        /// <summary>
        /// Set from SessionInfo.IsOngoing; true selects the end stamp and end label, false the
        /// start ones.
        /// </summary>
        bool hasTournamentSession = false;
        bool hasDestroy = false;
        long currentTs = 0;
        /// <summary>
        /// Server clock read from SessionInfo; the countdown measures from this value.
        /// </summary>
        long currentServerTs = 0;

        long tournamentStartingTs = 0;
        long tournamentClosingTs = 0;

        /// <summary>
        /// Seconds left, reset by DoProcessData and decremented once a second by the countdown.
        /// </summary>
        long remainingSec = 0;

        /// <summary>
        /// Kept so a new reply can stop the running countdown first.
        /// </summary>
        Coroutine countDownCoroutine;
        WaitForSeconds waitOneSec = new WaitForSeconds(1);

        Progress ticketProgress = new Progress();
        /// <summary>
        /// While true, Update advances the bar every frame.
        /// </summary>
        bool isActiveProgressUpdate = false;
        /// <summary>
        /// showProgress is the value on the bar and the animation counter at once; diffBalance
        /// counts tickets still to animate.
        /// </summary>
        int showProgress = 0, showBalance = 0, diffBalance = 0;
        /// <summary>
        /// Bar units per frame for each ticket owed, set to Goal / 100.
        /// </summary>
        int progressSpeed = 0;
        /// <summary>
        /// End of the current fill pass: Goal while tickets remain, then Current.
        /// </summary>
        int currentProgressGoal = 0;

        /// <summary>
        /// Copied into ticketProgress before the first request, so the bar has numbers before any
        /// reply.
        /// </summary>
        [SerializeField]
        int targetCurrent = 1;
        [SerializeField]
        int targetGoal = 50000;
        [SerializeField]
        Text txtDesc;
        [SerializeField]
        Text txtPercentage;
        [SerializeField]
        Image imgFill;
        [SerializeField]
        GameObject refTicketPlus1;

        protected override void Start()
        {
            base.Start();
            // Registers for locale updates, which provide the countdown labels.
            LocalizationManager.Instance.RegisterListener(this);
        }

        /// <summary>
        /// Per-frame fill animation. With Goal 1000 (speed 10), saved progress 900, one ticket
        /// gained and Current 300, the bar climbs 10 per frame to 1000 and the ticket pops. It then
        /// restarts at 0 and climbs 10 per frame to 300, and the loop stops.
        /// </summary>
        void Update()
        {
            if (isActiveProgressUpdate)
            {
                // The step is progressSpeed times the tickets owed, clamped to 1..100. Past the
                // goal it pins the bar at the goal, which also pulls a higher saved value straight
                // down.
                UpdateProgressFill(showProgress < currentProgressGoal ? showProgress + (progressSpeed * Mathf.Clamp(diffBalance, 1, 100)) : currentProgressGoal, ticketProgress.Goal);
                if (showProgress >= currentProgressGoal)
                {
                    if (diffBalance > 0)
                    {

                        // Only the last ticket gets the callback, which re-enables the loop after
                        // the fade; with no tickets left, Update pins the bar and turns off again.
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

                        // Counts the ticket off and begins the next pass from zero.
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
        /// Flags destruction for pending replies and tweens, and stops the countdown.
        /// </summary>
        protected override void OnDestroy()
        {
            hasDestroy = true;
            StopAllCoroutines();
        }

        /// <summary>
        /// Resets progress to the inspector targets, then requests the session.
        /// </summary>
        public override void SetThumbnailParent(Transform _transform)
        {
            base.SetThumbnailParent(_transform);

            ticketProgress.Current = targetCurrent;
            ticketProgress.Goal = targetGoal;

            DoConnectionTournamentGetCurrentSession();
        }

        /// <summary>
        /// Stores the labels that prefix the countdown text.
        /// </summary>
        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            localeId = _localeData.GetLocaleId();

            countdownStartBaseStr = _localeData.GetStringByKey("tournament_thumbnailStart");
            countdownEndBaseStr = _localeData.GetStringByKey("tournament_thumbnailEnd");
        }

        /// <summary>
        /// Custom-service JSON replies only. A non-OK or missing Status (read as -1) is logged and
        /// leaves everything as it was, reporting false.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, dynamic _response, out bool _resolveResult)
        {
            _resolveResult = false;

            if (_serviceType == LobbyServiceAPI.custom)
            {
                CustomConnServiceData _cuscomData = _response as CustomConnServiceData;
                if (_cuscomData != null)
                {
                    JSONNode _jsonNode = JSON.Parse((string)_cuscomData.data);
                    int _status = _jsonNode["Status"] == null ? -1 : _jsonNode["Status"].AsInt;
                    if (_status == (int)HTTPResCode.OK)
                    {


                        if(_jsonNode["Ts"] != null)
                        {
                            currentTs = (int)_jsonNode["ServerTs"];
                        }

                        // Once Progress exists, all three fields are read into a new Progress
                        // without checking each one.
                        if (_jsonNode["Progress"] != null)
                        {

                            ticketProgress = new Progress();
                            ticketProgress.Current = _jsonNode["Progress"]["Current"].AsInt;
                            ticketProgress.Goal = _jsonNode["Progress"]["Goal"].AsInt;
                            ticketProgress.Balance = _jsonNode["Progress"]["Balance"].AsInt;

                        }

                        // Without SessionInfo the countdown is not touched and any running one
                        // keeps going; each field inside is overwritten only when present.
                        if( _jsonNode["SessionInfo"] != null)
                        {

                            if(_jsonNode["SessionInfo"]["IsOngoing"] != null)
                            {
                                hasTournamentSession = _jsonNode["SessionInfo"]["IsOngoing"].AsBool;
                            }

                            if (_jsonNode["SessionInfo"]["ServerTs"] != null)
                            {
                                currentServerTs = (int)_jsonNode["SessionInfo"]["ServerTs"];
                            }

                            if (_jsonNode["SessionInfo"]["StartTs"] != null)
                            {
                                tournamentStartingTs = (int)_jsonNode["SessionInfo"]["StartTs"];
                            }

                            if (_jsonNode["SessionInfo"]["EndTs"] != null)
                            {
                                tournamentClosingTs = (int)_jsonNode["SessionInfo"]["EndTs"];
                            }

                            DoProcessData();
                        }

                        // Runs on every OK reply, whether or not Progress came in, so the bar may
                        // be set from earlier or default values.
                        DoProcessTurnoverData();


                        _resolveResult = true;
                    }
                    else
                    {
                        Debug.LogError("Error: " + _status);
                    }
                }


            }
        }

        /// <summary>
        /// Both the game code and the service URL come from this room's assigned data; the reply
        /// returns through OnDataReceived as a custom service type.
        /// </summary>
        void DoConnectionTournamentGetCurrentSession()
        {
            sessionInfo = new TournamenFishServiceGetSessionInfo();
            sessionInfo.GameCode = assignedGameData.gameId;
            sessionInfo.BaseUrl = assignedGameData.customData.serviceUrl;
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(sessionInfo, "tournamentFish_getPreviousRoomLeaderboard", string.Empty, BestHTTP.HTTPMethods.Get, this, true, null);
        }

        void DoProcessData()
        {
            if (hasDestroy)
            {
                return;
            }

            // Stops the earlier countdown so two never run at once.
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            // Measures from the SessionInfo server clock. For example, if the session is not
            // ongoing, StartTs 5000 and ServerTs 4100 give 900 seconds, shown as 00:15:00.
            remainingSec = hasTournamentSession ? tournamentClosingTs - currentServerTs : tournamentStartingTs - currentServerTs;
            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        public void DoProcessTurnoverData()
        {
            if (hasDestroy)
            {
                return;
            }

            // Integer division: a Goal of 1000 gives 10 per frame.
            progressSpeed = ticketProgress.Goal / 100;
            // Only the first reply after entering a game, while IsTournamentDataLoaded is false,
            // animates from the saved values; other replies set the bar directly.
            if (Singleton<ValbeTiaGameManager>.Instance.IsEnteredGame && !Singleton<ValbeTiaGameManager>.Instance.IsTournamentDataLoaded)
            {
                Singleton<ValbeTiaGameManager>.Instance.IsTournamentDataLoaded = true;
                showProgress = Singleton<ValbeTiaGameManager>.Instance.LastTournamentTicketProgress;
                showBalance = Singleton<ValbeTiaGameManager>.Instance.LastTournamentTicketBalance;

                // Tickets gained since the saved balance. A gain fills to a full bar first,
                // otherwise the pass stops at Current, and a lower balance behaves like no
                // tickets.
                diffBalance = ticketProgress.Balance - showBalance;
                currentProgressGoal = diffBalance > 0 ? ticketProgress.Goal : ticketProgress.Current;

                isActiveProgressUpdate = true;
            }
            else
            {
                UpdateProgressFill(ticketProgress.Current, ticketProgress.Goal);
            }
            // Saved every time, so the next animated reply compares against these values.
            Singleton<ValbeTiaGameManager>.Instance.LastTournamentTicketBalance = ticketProgress.Balance;
            Singleton<ValbeTiaGameManager>.Instance.LastTournamentTicketProgress = ticketProgress.Current;
        }

        /// <summary>
        /// Updates the animation counter and the image together; 250 of 1000 fills 0.25 and shows
        /// 25%.
        /// </summary>
        void UpdateProgressFill(int _current, int _goal)
        {
            showProgress = _current;
            if (imgFill != null)
            {
                imgFill.fillAmount = showProgress / (float)_goal;
            }

            if (txtPercentage != null)
            {
                txtPercentage.text = Mathf.Floor(imgFill.fillAmount * 100) + "%";
            }

        }

        /// <summary>
        /// Writes the label and HH:MM:SS each second, flooring hours and clamping minutes and
        /// seconds at 0, so a negative remainder shows 00:00:00.
        /// </summary>
        IEnumerator RemainingTimeCountDownCoroutine()
        {
            while (true)
            {
                TimeSpan timeSpan = TimeSpan.FromSeconds(remainingSec);
                string result = string.Empty;

                string baseStr = hasTournamentSession ? countdownEndBaseStr : countdownStartBaseStr;
                // The hours field holds the total hours, so a day or more is counted in it: 90000
                // seconds shows as 25:00:00.
                result = baseStr + string.Format(" {0}:{1}:{2}", Mathf.Max((int)timeSpan.TotalHours, 0).ToString("00"), Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"),
                    Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00"));

                if (txtDesc != null)
                {
                    txtDesc.text = result;
                }

                // Below one second it waits once more, requests the session again and stops; the
                // new reply restarts the countdown.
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
        /// After the delay, spawns a copy of the ticket template at zero scale with a small random
        /// sideways nudge. The copy rises 0.5 units over 1.25 to 1.75 seconds, bounces to 1.5 scale
        /// and fades out over 1.5 seconds. When the fade ends it runs the callback and removes the
        /// copy 0.1 seconds later.
        /// </summary>
        void ActiveTicketTransition(float _delay, System.Action _onComplete = null)
        {
            LeanTween.delayedCall(_delay, () =>
            {
                // The delayed call can outlive the handler, so it is skipped once destroyed.
                if (hasDestroy)
                {
                    return;
                }
                GameObject newTix = GameObject.Instantiate(refTicketPlus1, refTicketPlus1.transform.position, refTicketPlus1.transform.rotation, refTicketPlus1.transform.parent);
                newTix.transform.localScale = Vector3.zero;
                newTix.transform.Translate(UnityEngine.Random.Range(-0.05f, 0.05f), 0, 0);
                newTix.transform.LeanMoveY(newTix.transform.position.y + 0.5f, UnityEngine.Random.Range(1.25f, 1.75f)).setEaseInCubic();
                newTix.transform.LeanScale(new Vector3(1.5f, 1.5f, 1f), UnityEngine.Random.Range(0.5f, 1f)).setEaseOutBounce();
                newTix.GetComponent<CanvasGroup>().EnableCanvasGroup(true, true);
                newTix.GetComponent<CanvasGroup>().LeanAlpha(0, 1.5f).setOnComplete(() =>
                {
                    // Checked again because the fade ends well after the spawn.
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
