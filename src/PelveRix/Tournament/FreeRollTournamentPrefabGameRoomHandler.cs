/*
 * Drives a free-roll tournament thumbnail. It asks the tournament service for the current session,
 * shows a countdown to the start or end, and animates a ticket progress bar. SetThumbnailParent
 * seeds progress from the inspector targets and sends the request. OnDataReceived parses the JSON
 * reply, restarts the countdown through DoProcessData and, when Current and Goal are present,
 * updates the bar through DoProcessTurnoverData. When the countdown runs out it requests the
 * session again. Progress and balance are kept on the game manager, so the first reply after
 * entering a game can fill the bar from the saved values while Update plays one ticket animation
 * per ticket gained.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using BriveMex.Language;
using BriveMex.Game;
using static BriveMex.Network.LobbyServiceManager;
using BriveMex.Network;
using System;
using BriveMex;
using SimpleJSON;

namespace PelveRix.Tournament
{

    public class FreeRollTournamenServiceGetSessionInfo : CustomConnectionService
    {
        string baseUrl = string.Empty;
        public string BaseUrl
        {
            get
            {
                return baseUrl;
            }
            set
            {
                baseUrl = value;
            }
        }

        /// <summary>
        /// Appends the lite session path to BaseUrl and passes the lobby token as the lsToken query
        /// value, so BaseUrl must be set before the request is sent.
        /// </summary>
        public override string GetUrl()
        {
            return baseUrl + "/Game/CurrentSessionInfoLite?" + "lsToken=" + Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken;
        }
    }

    /// <summary>
    /// Ticket progress as the service reports it: Current toward Goal within the present ticket,
    /// and Balance, which is compared between replies to count tickets gained. The defaults apply
    /// to any field a reply leaves out.
    /// </summary>
    [Serializable]
    public class Progress
    {
        public int Current = 1;
        public int Goal = 50000;
        public int Balance = 0;
    }

    public class FreeRollTournamentPrefabGameRoomHandler: BasePrefabGameRoomHandler, ILocaleUpdated, IServiceDataResolver
    {

        FreeRollTournamenServiceGetSessionInfo sessionInfo;

        string countdownStartBaseStr = string.Empty;
        string countdownEndBaseStr = string.Empty;
        int localeId;
        /// <summary>
        /// True while the session is ongoing; it selects the closing stamp and end label, otherwise
        /// the start stamp and start label.
        /// </summary>
        bool hasTournamentSession = false;
        bool hasDestroy = false;
        /// <summary>
        /// Server clock from the last reply; the countdown treats its difference from the start or
        /// closing stamp as seconds.
        /// </summary>
        long currentTs = 0;

        long tournamentStartingTs = 0;
        long tournamentClosingTs = 0;

        /// <summary>
        /// Seconds left; DoProcessData resets it and the countdown coroutine decrements it once a
        /// second.
        /// </summary>
        long remainingSec = 0;

        /// <summary>
        /// Kept so a new reply can stop the running countdown before starting another.
        /// </summary>
        Coroutine countDownCoroutine;
        WaitForSeconds waitOneSec = new WaitForSeconds(1);

        Progress ticketProgress = new Progress();
        /// <summary>
        /// While true, Update advances the bar every frame.
        /// </summary>
        bool isActiveProgressUpdate = false;
        /// <summary>
        /// showProgress is both the value on the bar and the animation counter; diffBalance is the
        /// number of tickets still to animate.
        /// </summary>
        int showProgress = 0, showBalance = 0, diffBalance = 0;
        /// <summary>
        /// Bar units added per frame for each ticket owed; Goal / 100, so a single-ticket fill
        /// takes about 100 frames.
        /// </summary>
        int progressSpeed = 0;
        /// <summary>
        /// Where the current fill pass stops: Goal while tickets remain to animate, then Current.
        /// </summary>
        int currentProgressGoal = 0;

        /// <summary>
        /// Copied into ticketProgress in SetThumbnailParent, so the bar has numbers before the
        /// first reply.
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
            // Registers for locale updates, which supply the two countdown labels.
            LocalizationManager.Instance.RegisterListener(this);
        }

        /// <summary>
        /// Per-frame fill animation. With Goal 50000 (speed 500), saved progress 45000, two tickets
        /// gained and Current 10000, the bar climbs 1000 per frame to 50000 and the first ticket
        /// pops. It then restarts at 0 and climbs 500 per frame to 50000, the second ticket pops,
        /// and the last pass stops at 10000 before the loop turns off.
        /// </summary>
        void Update()
        {
            if (isActiveProgressUpdate)
            {
                // Steps by progressSpeed times the tickets owed, clamped to 1..100, so more
                // tickets fill faster. Once at or past the pass goal it pins the bar there, and a
                // saved value already above the goal jumps straight down to it.
                UpdateProgressFill(showProgress < currentProgressGoal ? showProgress + (progressSpeed * Mathf.Clamp(diffBalance, 1, 100)) : currentProgressGoal, ticketProgress.Goal);
                if (showProgress >= currentProgressGoal)
                {
                    if (diffBalance > 0)
                    {

                        // Only the last ticket's animation carries a callback. It turns the loop
                        // on again when its fade ends; unless a new reply changed the fields,
                        // Update then just pins the bar and stops.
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

                        // Counts this ticket off and starts the next pass from an empty bar; the
                        // full bar stays on screen until the next frame sets it from zero.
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
        /// Marks the object gone so late replies and tween callbacks bail out, and stops the
        /// countdown.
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
        /// Stores the start and end labels that prefix the countdown text.
        /// </summary>
        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            localeId = _localeData.GetLocaleId();

            countdownStartBaseStr = _localeData.GetStringByKey("tournament_thumbnailStart");
            countdownEndBaseStr = _localeData.GetStringByKey("tournament_thumbnailEnd");
        }

        /// <summary>
        /// Handles only custom-service replies whose data is a JSON string. A missing Status is
        /// read as -1 and, like any non-OK status, leaves every field unchanged and reports false.
        /// Each flag or timestamp is overwritten only when its key is present, so a partial reply
        /// keeps earlier values.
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
                        if (_jsonNode["IsOngoing"] != null)
                        {
                            hasTournamentSession = _jsonNode["IsOngoing"].AsBool;
                        }

                        if (_jsonNode["Ts"] != null)
                        {
                            currentTs = (int)_jsonNode["Ts"];
                        }

                        if (_jsonNode["StartTs"] != null)
                        {
                            tournamentStartingTs = (int)_jsonNode["StartTs"];
                        }

                        if (_jsonNode["ClosingTs"] != null)
                        {
                            tournamentClosingTs = (int)_jsonNode["ClosingTs"];
                        }

                        if (_jsonNode["Progress"] != null)
                        {
                            // A new Progress starts from the class defaults 1, 50000 and 0, not
                            // the inspector targets, so any field missing from the reply takes
                            // those defaults.
                            ticketProgress = new Progress();
                            if (_jsonNode["Progress"]["Current"] != null)
                            {
                                ticketProgress.Current = _jsonNode["Progress"]["Current"].AsInt;
                            }
                            if (_jsonNode["Progress"]["Goal"] != null)
                            {
                                ticketProgress.Goal = _jsonNode["Progress"]["Goal"].AsInt;
                            }
                            if (_jsonNode["Progress"]["Balance"] != null)
                            {
                                ticketProgress.Balance = _jsonNode["Progress"]["Balance"].AsInt;
                            }
                        }

                        // The countdown restarts on every OK reply, even one without timestamps,
                        // using whatever values are held.
                        DoProcessData();

                        // The bar is updated only when both Current and Goal came in; Balance
                        // alone does not trigger it.
                        if (_jsonNode["Progress"]["Current"] != null && _jsonNode["Progress"]["Goal"] != null)
                        {
                            DoProcessTurnoverData();
                        }

                        _resolveResult = true;
                    }
                }


            }
        }

        void DoConnectionTournamentGetCurrentSession()
        {
            // A fresh service object per request, pointed at the URL from this room's custom data;
            // the reply returns to OnDataReceived as a custom service type.
            sessionInfo = new FreeRollTournamenServiceGetSessionInfo();
            sessionInfo.BaseUrl = assignedGameData.customData.serviceUrl;
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(sessionInfo, "tournament_getPreviousRoomLeaderboard", string.Empty, BestHTTP.HTTPMethods.Get, this, true, null);
        }

        void DoProcessData()
        {
            if (hasDestroy)
            {
                return;
            }

            // Stops any earlier countdown so repeated replies never run two at once.
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            // Counts to the closing time while ongoing, else to the start time. For example,
            // ClosingTs 1000 and Ts 400 give 600 seconds, shown as 00:10:00.
            remainingSec = hasTournamentSession ? tournamentClosingTs - currentTs : tournamentStartingTs - currentTs;
            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        public void DoProcessTurnoverData()
        {
            if (hasDestroy)
            {
                return;
            }

            // Integer division: a Goal of 50000 gives 500 per frame.
            progressSpeed = ticketProgress.Goal / 100;
            // Only the first reply after entering a game, while IsTournamentDataLoaded is still
            // false, animates from the values saved on the game manager; every other reply sets
            // the bar directly.
            if (Singleton<ValbeTiaGameManager>.Instance.IsEnteredGame && !Singleton<ValbeTiaGameManager>.Instance.IsTournamentDataLoaded)
            {
                Singleton<ValbeTiaGameManager>.Instance.IsTournamentDataLoaded = true;
                showProgress = Singleton<ValbeTiaGameManager>.Instance.LastTournamentTicketProgress;
                showBalance = Singleton<ValbeTiaGameManager>.Instance.LastTournamentTicketBalance;

                // Tickets gained since the saved balance. With gains the pass runs to a full bar,
                // otherwise only to Current; a lower balance gives a negative value, which Update
                // treats as no tickets.
                diffBalance = ticketProgress.Balance - showBalance;
                currentProgressGoal = diffBalance > 0 ? ticketProgress.Goal : ticketProgress.Current;
                isActiveProgressUpdate = true;
            }
            else
            {
                UpdateProgressFill(ticketProgress.Current, ticketProgress.Goal);
            }
            // Saved on every call, so the next animated reply compares against these values.
            Singleton<ValbeTiaGameManager>.Instance.LastTournamentTicketBalance = ticketProgress.Balance;
            Singleton<ValbeTiaGameManager>.Instance.LastTournamentTicketProgress = ticketProgress.Current;
        }

        /// <summary>
        /// Sets both the displayed value and the animation counter. For example, 12345 of 50000
        /// fills 0.2469 of the image and shows 24%.
        /// </summary>
        void UpdateProgressFill(int _current, int _goal)
        {
            showProgress = _current;
            if(imgFill != null)
            {
                imgFill.fillAmount = showProgress / (float)_goal;
            }

            if(txtPercentage != null)
            {
                txtPercentage.text = Mathf.Floor(imgFill.fillAmount * 100) + "%";
            }

        }

        /// <summary>
        /// Writes the label plus HH:MM:SS every second. A negative remainder shows 00:00:00,
        /// because hours are floored at 0 and minutes and seconds are clamped at 0.
        /// </summary>
        IEnumerator RemainingTimeCountDownCoroutine()
        {
            while (true)
            {
                TimeSpan timeSpan = TimeSpan.FromSeconds(remainingSec);
                string result = string.Empty;

                string baseStr = hasTournamentSession ? countdownEndBaseStr : countdownStartBaseStr;
                // The hours field holds the total hours, so days are counted in it.
                result = baseStr + string.Format(" {0}:{1}:{2}", Mathf.Max((int)timeSpan.TotalHours, 0).ToString("00"), Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"),
                    Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00"));

                if (txtDesc != null)
                {
                    txtDesc.text = result;
                }

                // Once under one second it waits one more second, requests the session again and
                // ends; the next reply starts a fresh countdown.
                if(remainingSec < 1)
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
        /// After the delay, spawns a copy of the ticket template beside it. The copy starts at zero
        /// scale with a small random sideways offset, rises 0.5 units over 1.25 to 1.75 seconds,
        /// bounces up to 1.5 scale and fades out over 1.5 seconds. When the fade ends it runs the
        /// callback and destroys the copy 0.1 seconds later.
        /// </summary>
        void ActiveTicketTransition(float _delay, System.Action _onComplete = null)
        {
            LeanTween.delayedCall(_delay, () =>
            {
                // Skipped once destroyed, since the delayed call can outlive the handler.
                if (hasDestroy)
                {
                    return;
                }
                GameObject newTix = GameObject.Instantiate(refTicketPlus1, refTicketPlus1.transform.position, refTicketPlus1.transform.rotation, refTicketPlus1.transform.parent);
                newTix.transform.localScale = Vector3.zero;
                newTix.transform.Translate(UnityEngine.Random.Range(-0.05f, 0.05f), 0, 0);
                newTix.transform.LeanMoveY(newTix.transform.position.y + 0.5f, UnityEngine.Random.Range(1.25f, 1.75f)).setEaseInCubic();
                newTix.transform.LeanScale( new Vector3(1.5f, 1.5f, 1f), UnityEngine.Random.Range(0.5f, 1f)).setEaseOutBounce();
                newTix.GetComponent<CanvasGroup>().EnableCanvasGroup(true, true);
                newTix.GetComponent<CanvasGroup>().LeanAlpha(0, 1.5f).setOnComplete(()=>
                {
                    // Checked again because the fade finishes well after the spawn.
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
