/*
 * Shows the tournament leaderboard and counts down to its end. Two dispatcher events, one for the
 * current leaderboard and one for the history leaderboard, both reload tournament data from the
 * manager and parse the matching JSON string into playerDataList. The rows are then copied into
 * the rank slots, and a once-a-second countdown starts when more than five seconds remain. When
 * the countdown reaches zero, DoTournamentEnd plays the end animations, stops the countdown sound
 * and resets every rank slot's action. PlayerData holds one parsed row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace BriveMex.MINITournament {

    public class MINITournamentLeaderboardController : MonoBehaviour {

        [Header("UIs reference")]
        [SerializeField]
        private Image imgCountdownIcon;
        [SerializeField]
        private Text txtCountdown;
        [SerializeField]
        private HorizontalLayoutGroup layoutTop3;
        [SerializeField]
        private Canvas canvasTop3Parent;

        [Header("Rank UIs reference")]
        [SerializeField]
        private MINITournamentLeaderboardRank[] leaderboardRanks;

        [Header("Animator reference")]
        [SerializeField]
        private Animator animatorLeaderboard;

        [Header("Particle effects reference")]
        [SerializeField]
        private GameObject particleFirework01;
        [SerializeField]
        private GameObject particleFirework02;

        [Header("Audio reference")]
        [SerializeField]
        private AudioSource audioCountdown;
        [SerializeField]
        private AudioSource audioFireworks;
        [SerializeField]
        private AudioSource audioApplause;

        // Reference class
        private MINITournamentGameController mTournamentController;
        private MiniTournamentData mData;
        /// <summary>
        /// Cleared and refilled on each leaderboard response, in response order.
        /// </summary>
        private List<PlayerData> playerDataList = new List<PlayerData>();

        private int remainingSec;
        /// <summary>
        /// viewerCount and playerRanking keep their previous values when a response lacks the
        /// matching key.
        /// </summary>
        private int viewerCount;
        private int playerRanking;

        private Coroutine countDownCoroutine;
        private WaitForSeconds waitOneSec = new WaitForSeconds(1);

        private void Start() {
            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedGetLeaderboard, OnReceivedGetLeaderboard);
            MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedHisLeaderboard, OnReceivedHisLeaderboard);
        }

        /// <summary>
        /// Releasing Z or X fills every rank slot with a fixed sample row, passing i * 0.1 as the
        /// second argument so each later slot gets a larger value.
        /// </summary>
        private void Update() {

            if (Input.GetKeyUp(KeyCode.Z)) {
                for (int i = 0; i < leaderboardRanks.Length; i++) {
                    leaderboardRanks[i].InsertRankData(new PlayerData(1, string.Empty, "AAaaaaaaaaa", 123456789, Random.Range(1, 1024)), i * 0.1f);
                }
            }
            if (Input.GetKeyUp(KeyCode.X)) {
                for (int i = 0; i < leaderboardRanks.Length; i++) {
                    leaderboardRanks[i].InsertRankData(new PlayerData(1, string.Empty, "zxcxzc", 123, 5), i * 0.1f);
                }
            }
        }

        private void OnDestroy() {
            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedGetLeaderboard, OnReceivedGetLeaderboard);
            MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedHisLeaderboard, OnReceivedHisLeaderboard);
        }

        public void Init(MINITournamentGameController _sceneController) {
            mTournamentController = _sceneController;
        }

        /// <summary>
        /// Stores the data; the leaderboard events later replace it with the manager's current
        /// tournament data.
        /// </summary>
        public void InsertTournamanetData(MiniTournamentData _data) {
            this.mData = _data;
        }

        /// <summary>
        /// Sets the entry trigger and the countdown-transition flag; DoTournamentEnd clears that
        /// flag.
        /// </summary>
        public void TriggerShowLeaderboard() {
            if (animatorLeaderboard != null) {
                animatorLeaderboard.SetTrigger("triggerIn");
            }
            if (animatorLeaderboard != null) {
                animatorLeaderboard.SetBool("triggerCountdownTransition", true);
            }
        }

        /// <summary>
        /// mData must be set before parsing, because ResolveLeaderboardData reads the remaining
        /// time and the capacity from it.
        /// </summary>
        private void OnReceivedGetLeaderboard() {
            this.mData = Singleton<MINITournamentManager>.Instance.CurrentTournamentData;
            ResolveLeaderboardData(Singleton<MINITournamentManager>.Instance.getLeaderboardInfoString);
            Reset();
        }

        private void OnReceivedHisLeaderboard() {
            this.mData = Singleton<MINITournamentManager>.Instance.CurrentTournamentData;
            ResolveLeaderboardData(Singleton<MINITournamentManager>.Instance.getHisLeaderboardInfoString);
            Reset();
        }

        private void Reset() {

        }

        /// <summary>
        /// Expects {"Leaderboard": {"ViewerCount", "PlayerRanking", "Leaderboard": [rows]}}. Each
        /// row is a pipe-separated string in the order rank, name, won amount, action, avatar. For
        /// example, 2|amy|5000|1|pic gives rank 2, name amy, won 5000, action 1 and avatar pic. A
        /// row with fewer than five fields, or with a non-numeric rank, amount or action, makes
        /// parsing throw.
        /// </summary>
        private void ResolveLeaderboardData(string _response) {

            if (playerDataList == null) {
                playerDataList = new List<PlayerData>();
            }
            this.playerDataList.Clear();

            JSONNode fullResult = JSON.Parse(_response);
            JSONNode result = fullResult["Leaderboard"];


            // In SimpleJSON an absent key yields a node that compares equal to null, so a missing
            // value leaves the old number in place.
            if (result["ViewerCount"] != null) {
                viewerCount = result["ViewerCount"].AsInt;
            }

            if (result["PlayerRanking"] != null) {
                playerRanking = result["PlayerRanking"].AsInt;
            }

            JSONNode leaderboardData = result["Leaderboard"];
            int leaderboardDataCount = leaderboardData.Count;

            for (int i = 0; i < leaderboardDataCount; i++) {
                string str = leaderboardData[i];
                string[] split = str.Split('|');

                if (i < playerDataList.Count) {
                    playerDataList[i].UpdatePlayerData(int.Parse(split[0]), split[4], split[1], ulong.Parse(split[2]), int.Parse(split[3]));

                } else {
                    playerDataList.Add(new PlayerData(int.Parse(split[0]), split[4], split[1], ulong.Parse(split[2]), int.Parse(split[3])));
                }
            }

            // Remaining time comes from mData, not from the response; currCapacity becomes the
            // number of rows received.
            remainingSec = mData.CurrentRemainingSec;
            this.mData.currentGame.currCapacity = leaderboardDataCount;
            this.mData.currentGame.maxCapacity = mData.currentGame.MaxCapacity;
            UpdateLeaderboardData();

            // At five seconds or less no new ticker starts. A ticker that is already running keeps
            // going from the updated remainingSec, since it reads the field each second.
            if (this.remainingSec > 5) {
                StartCountdown();
            }

        }

        private void StartCountdown() {
            if (this.countDownCoroutine != null) {
                StopCoroutine(this.countDownCoroutine);
                this.countDownCoroutine = null;
            }

            this.countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        /// <summary>
        /// Slot i shows row i, and slots past the last row are reset. With ten slots and three
        /// rows, slots 0 to 2 are filled and slots 3 to 9 are cleared; rows beyond the slot count
        /// are not shown.
        /// </summary>
        private void UpdateLeaderboardData() {
            for(int i = 0; i < leaderboardRanks.Length; i++) {
                if (i < playerDataList.Count) {
                    leaderboardRanks[i].InsertRankData(playerDataList[i]);
                } else {
                    leaderboardRanks[i].Reset();
                }
            }
        }

        /// <summary>
        /// Shows minutes and seconds only, so 3700 s reads 01:40 because the hour part is dropped.
        /// From ten seconds down, the text and icon turn red, and the countdown sound plays once
        /// per second from 10 through 1 but not at zero.
        /// </summary>
        private IEnumerator RemainingTimeCountDownCoroutine() {

            while (true) {

                System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(remainingSec);
                string result = timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");

                char[] hours = Mathf.Clamp(timeSpan.Hours, 0, 24).ToString("00").ToCharArray();
                char[] minutes = Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00").ToCharArray();
                char[] seconds = Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00").ToCharArray();

                txtCountdown.text = result;
                txtCountdown.color = remainingSec <= 10 ? Color.red : Color.white;
                imgCountdownIcon.color = remainingSec <= 10 ? Color.red : Color.white;

                if (audioCountdown != null && remainingSec > 0 && remainingSec <= 10) {
                    audioCountdown.Play();
                }

                // Zero or below ends the tournament view and stops the loop; a positive value
                // waits one second and then decrements.
                if (remainingSec < 1) {
                    DoTournamentEnd();
                    yield break;

                } else {
                    yield return waitOneSec;
                    this.remainingSec--;
                }
            }

        }

        /// <summary>
        /// Sets both end triggers, clears the transition flag set by TriggerShowLeaderboard, stops
        /// the countdown sound and resets each rank slot's action.
        /// </summary>
        private void DoTournamentEnd() {
            if (animatorLeaderboard != null) {
                animatorLeaderboard.SetTrigger("triggerCountdownTournamentEnd");
            }
            if (animatorLeaderboard != null) {
                animatorLeaderboard.SetTrigger("triggerGameEnd");
            }
            if (animatorLeaderboard != null) {
                animatorLeaderboard.SetBool("triggerCountdownTransition", false);
            }
            if (audioCountdown != null) {
                audioCountdown.Stop();
            }

            for (int i = 0; i < leaderboardRanks.Length; i++) {
                leaderboardRanks[i].ResetAction();
            }
        }

        /// <summary>
        /// Resets each rank slot's action and disables the top-three layout group, so that group no
        /// longer arranges its children.
        /// </summary>
        private void DoTop3Focus() {

            for (int i = 0; i < leaderboardRanks.Length; i++) {
                leaderboardRanks[i].ResetAction();
            }

            layoutTop3.enabled = false;
        }

        /// <summary>
        /// Turns on both firework particles and starts the fireworks and applause sounds after half
        /// a second.
        /// </summary>
        private void DoActiveFirework() {
            particleFirework01.SetActive(true);
            particleFirework02.SetActive(true);

            audioFireworks.PlayDelayed(0.5f);
            audioApplause.PlayDelayed(0.5f);
        }
    }

    /// <summary>
    /// The constructor and UpdatePlayerData share one assignment path. The action integer is cast
    /// to TournamentPlayerActionType as is, so a value with no named member is kept unchanged.
    /// </summary>
    [System.Serializable]
    public class PlayerData {

        private int rank;
        private ulong wonAmount;
        private string avatarUrl = string.Empty;
        private string displayName = string.Empty;

        private TournamentPlayerActionType playerActionType;

        public PlayerData(int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction) {
            UpdatePlayerData(_rank, _avatarUrl, _name, _won, _playerAction);
        }

        public void UpdatePlayerData(int _rank, string _avatarUrl, string _name, ulong _won, int _playerAction) {
            this.rank = _rank;
            this.avatarUrl = _avatarUrl;
            this.displayName = _name;
            this.wonAmount = _won;
            this.playerActionType = (TournamentPlayerActionType)_playerAction;
        }

        // Variables
        public int PlayerRank {
            get { return rank; }
        }
        public string AvatarUrl {
            get { return avatarUrl; }
        }
        public string DisplayName {
            get { return displayName; }
        }
        public ulong WonAmountInteger {
            get { return wonAmount; }
        }

        // ENUM
        public TournamentPlayerActionType PlayerActionType {
            get { return playerActionType; }
        }

    }
}
