/*
 * Drives a leaderboard popup for a single tournament. Init registers handlers for the two server
 * leaderboard events, and InsertTournamanetData supplies the tournament record. Each event then
 * parses a JSON string held by the game manager singleton into a reused player list, fills 50 rank
 * views and refreshes either the ongoing or the previous info panel. The rank views are created on
 * the first fill and kept for reuse, and ShowPopup blanks them again. For an ongoing tournament a
 * one-second coroutine counts down to zero and then shows a session-end popup. Cleanup removes the
 * handlers that Init added.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;

using EntryDataContract = BriveMex.Tournament.TournamentData.PlayerData;


namespace BriveMex.Tournament.Leaderboard
{
    public class LeaderboardLandingController : PopupPanelBehaviour
    {
        [SerializeField] bool isIgnoreLoadAssetBundle = default;

        /// <summary>
        /// prefabRankingFourth is instantiated under rtParentFourth for places 4 to 10, and
        /// prefabRankingEleventh under rtParentEleventh for places 11 to 50. Both prefabs need a
        /// LeaderboardDataViewRank component, which GenerateRankingData reads with GetComponent.
        /// </summary>
        [Space(5)]
        [Header("Prefab references")]
        [SerializeField] GameObject prefabRankingFourth;
        [SerializeField] GameObject prefabRankingEleventh;

        /// <summary>
        /// SetupTournamentType hides all six renderers through their alpha, then shows one type
        /// badge and one ticket badge.
        /// </summary>
        [Space(5)]
        [Header("UI info references")]
        [SerializeField] CanvasRenderer crTypeVip;
        [SerializeField] CanvasRenderer crTypeMytical;
        [SerializeField] CanvasRenderer crTypePremier;
        [SerializeField] CanvasRenderer crTypeOrdinary;
        [SerializeField] CanvasRenderer crTicketNormal;
        [SerializeField] CanvasRenderer crTicketVIP;
        [SerializeField] CanvasGroup topPanel = default;
        [SerializeField] RectTransform rtParentFourth = default;
        [SerializeField] RectTransform rtParentEleventh = default;
        [SerializeField] Button btnBack;

        [Space(5)]
        [Header("UI ongoing info references")]
        [SerializeField] CanvasGroup cgOngoingUIParent = default;
        [SerializeField] Button btnJoin = default;
        [SerializeField] Button btnContinue = default;
        [SerializeField] Text txtTotalPlayers = default;
        [SerializeField] Text txtTime = default;
        [SerializeField] Text txtRequiredTicket = default;

        /// <summary>
        /// These texts and their parent group are only filled for TournamentStatus.Previous.
        /// </summary>
        [Space(5)]
        [Header("UI ongoing info references")]
        [SerializeField] CanvasGroup cgPreviousUIParent = default;
        [SerializeField] Text txtParticipatedPlayers = default;
        [SerializeField] Text txtEndedTime = default;
        [SerializeField] Text txtEndedDate = default;

        /// <summary>
        /// The first three views hold places 1 to 3 and are added to leaderboardRanks directly
        /// instead of being instantiated. currentPlayerRank is a separate view for the local
        /// player's own entry.
        /// </summary>
        [Space(5)]
        [Header("Rank UI info references")]
        [SerializeField] LeaderboardDataViewRank leaderboardRankFirst = default;
        [SerializeField] LeaderboardDataViewRank leaderboardRankSecond = default;
        [SerializeField] LeaderboardDataViewRank leaderboardRankThird = default;
        [SerializeField] LeaderboardDataViewRank currentPlayerRank = default;

        /// <summary>
        /// Invoked on every tick while 1 to 10 seconds remain, so listeners can get up to ten
        /// calls, not one.
        /// </summary>
        [Header("Event Listener")]
        [SerializeField] UnityEngine.Events.UnityEvent OnTournamentAlmostEnd = new UnityEngine.Events.UnityEvent();

        TournamentController mTournamentController = default;
        TournamentData mData = default;
        /// <summary>
        /// Index i holds the view for place i+1. The list reaches 50 entries on the first
        /// GenerateRankingData call and never shrinks, so later calls reuse the same views.
        /// </summary>
        List<LeaderboardDataViewRank> leaderboardRanks = new List<LeaderboardDataViewRank>();
        /// <summary>
        /// Seconds left until closing. It is loaded from mData.RemainingSecondsEnd and decremented
        /// by CountDownCoroutine.
        /// </summary>
        long remainingSec = 0;
        /// <summary>
        /// Any running countdown is stopped before a new one starts, so at most one coroutine
        /// writes txtTime.
        /// </summary>
        Coroutine countDownCoroutine = null;
        int localeId = -1;
        int totalBundleDownloaded = 0;
        bool isPlayable = false;
        bool isDownloading = false;
        bool isInDownloadQueue = false;
        /// <summary>
        /// One cached yield instruction is reused for every tick instead of allocating a new one
        /// each second.
        /// </summary>
        WaitForSeconds waitOneSec = new WaitForSeconds(1);

        #region Leaderboard Data

        int viewerCount = 0;
        /// <summary>
        /// The local player's place. ResetData sets it to -1, and any value of 0 or less hides
        /// currentPlayerRank.
        /// </summary>
        int playerRanking = 0;
        List<EntryDataContract> playerDataList = new List<EntryDataContract>();

        #endregion

        /// <summary>
        /// Each button is optional, and a null reference just gets no listener.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            if (btnBack != null)
            {
                btnBack.onClick.AddListener(OnBackLanding);
            }

            if (btnJoin != null)
            {
                btnJoin.onClick.AddListener(OnJoinGameClicked);
            }

            if (btnContinue != null)
            {
                btnContinue.onClick.AddListener(OnContinueGameClicked);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// The handlers are bound to this instance. Pair each Init with a Cleanup so the same
        /// handlers are not registered twice.
        /// </summary>
        public void Init(TournamentController _sceneController)
        {
            mTournamentController = _sceneController;

            // Listener from Server Event
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedLeaderboard, OnReceivedLeaderboard);
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedPreviousLeaderboard, OnReceivedPreviousLeaderboard);
        }

        public void Cleanup()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedLeaderboard, OnReceivedLeaderboard);
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedPreviousLeaderboard, OnReceivedPreviousLeaderboard);
        }

        /// <summary>
        /// Must run before any leaderboard event is useful, because both handlers return early
        /// while mData is null.
        /// </summary>
        public void InsertTournamanetData(TournamentData _data)
        {
            mData = _data;
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;

            SetupLeaderboardData();
            SetupTournamentType();
        }

        #region PanelBehaviour

        public override void HidePopup()
        {
            base.HidePopup();
            topPanel.EnableCanvasGroup(false, false);
        }

        /// <summary>
        /// Returns early when already open so the ranks on screen are not wiped. Otherwise it
        /// blanks all views and hides both info panels before the base class shows the popup.
        /// </summary>
        public override void ShowPopup()
        {
            if (IsPanelActive)
            {
                return;
            }

            topPanel.EnableCanvasGroup(true, false);
            
            ResetData();
            base.ShowPopup(true);
        }
        #endregion

        #region  Leaderboard Mechanism

        /// <summary>
        /// Order matters here. Parsing updates mData's player count and times, and
        /// SetupLeaderboardData reads them afterwards.
        /// </summary>
        void OnReceivedLeaderboard()
        {
            if (mData == null)
            {
                return;
            }

            // While the manager reports an unfinished game, the current leaderboard is not redrawn
            // at all.
            if (Singleton<TournamentGameManager>.Instance.GetHasUnfinishedGame())
            {
                return;
            }

            ResolveLeaderboardData(Singleton<TournamentGameManager>.Instance.currentLeaderboardInfoString);

            GenerateRankingData(); // Add more ranking behaviour based on the data received
            SetupLeaderboardData();
        }

        /// <summary>
        /// Unlike the current leaderboard, this path has no unfinished-game check. It also leaves
        /// mData's counts and times unchanged.
        /// </summary>
        void OnReceivedPreviousLeaderboard()
        {
            if (mData == null)
            {
                return;
            }

            ResolvePreviousLeaderboardData(Singleton<TournamentGameManager>.Instance.currentPreviousLeaderboardInfoString);

            GenerateRankingData(); // Add more ranking behaviour based on the data received
            SetupLeaderboardData();
        }

        /// <summary>
        /// Expects an outer "Leaderboard" object holding ViewerCount, PlayerRanking and an inner
        /// "Leaderboard" array of pipe-separated strings. For an entry a|b|c|d|e|f, the constructor
        /// receives int a, e, b, ulong c, int d and int f. A field that fails to parse, or fewer
        /// than six fields, throws and leaves the entries added so far in the list.
        /// </summary>
        void ResolveLeaderboardData(string _response)
        {
            if (playerDataList == null)
            {
                playerDataList = new List<EntryDataContract>();
            }
            playerDataList.Clear();

            var N = JSON.Parse(_response);
            var leaderboardNodePlayerRankingInfo = N["Leaderboard"];

            // Each value is only overwritten when its key is present. Otherwise the previous value
            // stays, for example -1 for playerRanking after ResetData.
            if (leaderboardNodePlayerRankingInfo["ViewerCount"] != null)
            {
                viewerCount = leaderboardNodePlayerRankingInfo["ViewerCount"].AsInt;
            }
            if (leaderboardNodePlayerRankingInfo["PlayerRanking"] != null)
            {
                playerRanking = leaderboardNodePlayerRankingInfo["PlayerRanking"].AsInt;
            }

            var leaderboardNode = leaderboardNodePlayerRankingInfo["Leaderboard"];

            int numOfParticipants = leaderboardNode.Count;
            for (int i = 0; i < numOfParticipants; i++)
            {
                string playerInfo = leaderboardNode[i];
                string[] playerSplit = playerInfo.Split('|');
                if (i < playerDataList.Count)
                {
                    playerDataList[i].UpdatePlayerData(
                            int.Parse(playerSplit[0]),
                            playerSplit[4],
                            playerSplit[1],
                            ulong.Parse(playerSplit[2]),
                            int.Parse(playerSplit[3]),
                            int.Parse(playerSplit[5])
                    );
                }
                else
                {
                    var historyData = new EntryDataContract(
                            int.Parse(playerSplit[0]),
                            playerSplit[4],
                            playerSplit[1],
                            ulong.Parse(playerSplit[2]),
                            int.Parse(playerSplit[3]),
                            int.Parse(playerSplit[5])
                    );
                    playerDataList.Add(historyData);
                }
            }
            // Refreshes mData's time fields against the current server timestamp, keeping its own
            // start and close times. It then sets the participant count to the number of parsed
            // entries, keeping the existing maximum.
            mData.SetEpochDateTime(Singleton<TournamentGameManager>.Instance.CurrentServerTimeStamp, mData.StartingTs, mData.ClosingTs);
            mData.SetPlayers(numOfParticipants, mData.MaxPlayerAllowed);
        }

        /// <summary>
        /// Expects a top-level "Players" array and a "PlayerRanking" value. For an entry a|b|c|d,
        /// the constructor receives int a, d, b, ulong c and a fixed 0. A missing "Players" array
        /// leaves the list empty.
        /// </summary>
        void ResolvePreviousLeaderboardData(string _response)
        {
            if (playerDataList == null)
            {
                playerDataList = new List<EntryDataContract>();
            }
            playerDataList.Clear();

            var leaderboardNodePlayerRankingInfo = JSON.Parse(_response);
            var leaderboardNode = leaderboardNodePlayerRankingInfo["Players"];
            var playerRankingNode = leaderboardNodePlayerRankingInfo["PlayerRanking"];

            if (leaderboardNode != null)
            {
                var numOfParticipants = leaderboardNode.Count;
                for (int i = 0; i < numOfParticipants; i++)
                {
                    string playerInfo = leaderboardNode[i];
                    string[] playerSplit = playerInfo.Split('|');
                    if (i < playerDataList.Count)
                    {
                        playerDataList[i].UpdatePlayerData(
                                int.Parse(playerSplit[0]),
                                playerSplit[3],
                                playerSplit[1],
                                ulong.Parse(playerSplit[2]),
                                0
                        );
                    }
                    else
                    {
                        var historyData = new EntryDataContract(
                                int.Parse(playerSplit[0]),
                                playerSplit[3],
                                playerSplit[1],
                                ulong.Parse(playerSplit[2]),
                                0
                        );
                        playerDataList.Add(historyData);
                    }
                }
            }

            if (playerRankingNode != null)
            {
                playerRanking = leaderboardNodePlayerRankingInfo["PlayerRanking"].AsInt;
            }
        }

        /// <summary>
        /// Always walks all 50 places, whatever the list length. Filled places animate with a
        /// staggered delay of i*0.05 seconds over 0.3 seconds, so place 21 (index 20) starts after
        /// 1 second. Places past the list length are shown empty.
        /// </summary>
        void GenerateRankingData()
        {
            for (int i = 0; i < 50; i++)
            {
                GameObject obj = null;
                LeaderboardDataViewRank rank = null;

                // True only for indices 0 to 2, the three top places.
                bool isFive = i < 3;
                if (i >= leaderboardRanks.Count)
                {
                    switch (i)
                    {
                        case 0:
                            {
                                rank = leaderboardRankFirst;
                                break;
                            }

                        case 1:
                            {
                                rank = leaderboardRankSecond;
                                break;
                            }

                        case 2:
                            {
                                rank = leaderboardRankThird;
                                break;
                            }

                        default:
                            {
                                if (i < 10)
                                {
                                    obj = Instantiate(prefabRankingFourth, rtParentFourth.transform);
                                }
                                else
                                {
                                    obj = Instantiate(prefabRankingEleventh, rtParentEleventh.transform);
                                }
                                rank = obj.GetComponent<LeaderboardDataViewRank>();
                                break;
                            }
                    }

                    // New views start blank and are added in index order. The branch below then
                    // fills or empties them like the reused ones.
                    rank.ShowEmptyRank(isFive, (i + 1));
                    rank.ResetData();
                    leaderboardRanks.Add(rank);
                }

                if (i < playerDataList.Count)
                {
                    leaderboardRanks[i].ShowFullRankDetail(true);
                    leaderboardRanks[i].InsertDataWithTransition(playerDataList[i], (i * 0.05f), 0.3f);
                }
                else
                {
                    leaderboardRanks[i].ShowEmptyRank(isFive, (i + 1));
                    leaderboardRanks[i].ResetData();
                }

                // With MaxPlayerAllowed at 30, indices 30 to 49 (places 31 to 50) are dimmed after
                // being filled or emptied.
                if (i >= mData.MaxPlayerAllowed)
                {
                    leaderboardRanks[i].DimTextRank();
                }
            }

            if (playerRanking > 0) // ranking greater than 0 is count/place in leaderboard where the player participate/played 
            {
                currentPlayerRank.ShowFullRankDetail(true);
                // Finds the entry whose PlayerRank equals playerRanking. FirstOrDefault yields
                // null when that place is not in the list.
                currentPlayerRank.InsertData(playerDataList.FirstOrDefault(x => x.PlayerRank == playerRanking));
            }
            else
            {
                currentPlayerRank.ShowFullRankDetail(false);
            }
        }

        /// <summary>
        /// Keeps the view objects and only blanks them. Setting playerRanking to -1 keeps
        /// currentPlayerRank hidden until a response supplies a positive ranking.
        /// </summary>
        void ResetData()
        {
            for (int i = 0; i < leaderboardRanks.Count; i++)
            {
                bool isFive = i < 3;
                leaderboardRanks[i].ShowEmptyRank(isFive, (i + 1));
                leaderboardRanks[i].ResetData();
            }

            playerRanking = -1;
            currentPlayerRank.ShowFullRankDetail(false);
            currentPlayerRank.ResetData();

            cgOngoingUIParent.EnableCanvasGroup(false, false);
            cgPreviousUIParent.EnableCanvasGroup(false, false);
        }
        #endregion

        #region  Set UI Data
        /// <summary>
        /// Previous stops any countdown and fills the ended info. Ongoing restarts the countdown
        /// from mData.RemainingSecondsEnd on every call, so each leaderboard refresh resyncs the
        /// timer. Any other status only logs and leaves both panels untouched.
        /// </summary>
        void SetupLeaderboardData()
        {
            switch (mData.mTournamentStatus)
            {
                case TournamentStatus.Previous:
                    {
                        if (countDownCoroutine != null)
                        {
                            StopCoroutine(countDownCoroutine);
                            countDownCoroutine = null;
                        }
                        txtParticipatedPlayers.text = mData.ParticipatedPlayers;
                        // Lowercases the time and removes its spaces, so "10:30 PM" becomes
                        // "10:30pm".
                        txtEndedTime.text = mData.EndTime.ToLower().Replace(" ", string.Empty);
                        txtEndedDate.text = mData.EndDate;
                        cgPreviousUIParent.EnableCanvasGroup(true, false);
                        break;
                    }

                case TournamentStatus.Ongoing:
                    {
                        cgOngoingUIParent.EnableCanvasGroup(true, false);

                        remainingSec = mData.RemainingSecondsEnd;
                        txtTotalPlayers.text = mData.ParticipatedPlayers;
                        txtTime.text = mData.RemainingTimeEnd;
                        // 121 seconds shows white and 120 shows red. The colour is only set here,
                        // so the coroutine does not change it between refreshes.
                        txtTime.color = remainingSec > 120 ? Color.white : Color.red;

                        txtRequiredTicket.text = mData.RequiredTicket.ToString();
                        if (countDownCoroutine != null)
                        {
                            StopCoroutine(countDownCoroutine);
                            countDownCoroutine = null;
                        }

                        // Join is re-enabled on each ongoing refresh unless the tournament is
                        // full, which undoes the disabling done by OnJoinGameClicked.
                        if (mData.IsTournamentFull)
                        {
                            btnJoin.interactable = false;
                        }
                        else
                        {
                            btnJoin.interactable = true;
                        }

                        countDownCoroutine = StartCoroutine(CountDownCoroutine());
                        break;
                    }

                default:
                    {
                        Debug.Log("Invalid status for tournament leaderboard...");
                        break;
                    }
            }
        }

        /// <summary>
        /// Vip pairs with the VIP ticket and the other three types with the normal ticket. Heroic
        /// shows crTypePremier and Classic shows crTypeOrdinary. A type with no case leaves every
        /// badge hidden.
        /// </summary>
        void SetupTournamentType()
        {
            crTypeVip.SetAlpha(0f);
            crTicketVIP.SetAlpha(0f);
            crTicketNormal.SetAlpha(0f);
            crTypeMytical.SetAlpha(0f);
            crTypePremier.SetAlpha(0f);
            crTypeOrdinary.SetAlpha(0f);

            switch (mData.mTournamentType)
            {
                case TournamentType.Vip:
                    {
                        crTypeVip.SetAlpha(1f);
                        crTicketVIP.SetAlpha(1f);
                        break;
                    }

                case TournamentType.Mytical:
                    {
                        crTypeMytical.SetAlpha(1f);
                        crTicketNormal.SetAlpha(1f);
                        break;
                    }

                case TournamentType.Heroic:
                    {
                        crTypePremier.SetAlpha(1f);
                        crTicketNormal.SetAlpha(1f);
                        break;
                    }

                case TournamentType.Classic:
                    {
                        crTypeOrdinary.SetAlpha(1f);
                        crTicketNormal.SetAlpha(1f);
                        break;
                    }
            }
        }
        #endregion

        #region  Buttons Onclick Behaviour

        /// <summary>
        /// The button is disabled before the join request so a second click cannot send it again.
        /// </summary>
        void OnJoinGameClicked()
        {
            btnJoin.interactable = false;
            mTournamentController.DoJoinRoom(mData);
        }

        /// <summary>
        /// This class never re-enables Continue once it has been clicked.
        /// </summary>
        void OnContinueGameClicked()
        {
            btnContinue.interactable = false;
            mTournamentController.DoJoinRoom(mData);
        }

        /// <summary>
        /// Draws first, then waits, then decrements. Starting at 3 it shows 00:00:03, 00:00:02 and
        /// 00:00:01, then ends without drawing 00:00:00. A start of 0 or less still waits one
        /// second before ending.
        /// </summary>
        IEnumerator CountDownCoroutine()
        {
            while (true)
            {
                TimeSpan t = TimeSpan.FromSeconds(remainingSec);
                string result = string.Empty;
                // t.Hours leaves out whole days, so 90000 seconds (one day and one hour) is shown
                // as 01:00:00.
                result += string.Format("{0}:{1}:{2}", t.Hours.ToString("00"), t.Minutes.ToString("00"), t.Seconds.ToString("00"));
                txtTime.text = result;
                yield return waitOneSec;
                remainingSec--;

                if (remainingSec > 0 && remainingSec <= 10)
                {
                    ProceedSessionRoomLastAlmostEnd();
                }

                if (remainingSec <= 0)
                {
                    ProceedSessionRoomEnd();
                    yield break;
                }
            }
        }

        /// <summary>
        /// Needs Init to have set mTournamentController.
        /// </summary>
        void OnBackLanding()
        {
            mTournamentController.DoEnterLanding();
        }
        #endregion
        
        #region  Localization

        void ProceedSessionRoomLastAlmostEnd()
        {
            OnTournamentAlmostEnd.Invoke();
        }

        /// <summary>
        /// Stops the game manager's countdown and data refresh, then shows a localized session-end
        /// message. Its okay button calls DoEnterLanding.
        /// </summary>
        void ProceedSessionRoomEnd()
        {
            Singleton<TournamentGameManager>.Instance.StopCountdown();
            Singleton<TournamentGameManager>.Instance.StopRefreshData();
            TournamentGameManager.mPopupManagerHandler.ShowPopup(
                TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_sessionEnd"),
                TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentErrorString("general_okay"),
                mTournamentController.DoEnterLanding
            );
        }
        #endregion
    }

}
