/*
 * Drives the tournament leaderboard popup. After Init registers two dispatcher listeners, each
 * leaderboard event parses the manager's cached JSON string into playerDataList, pushes the
 * entries into the rank widgets in order, and fills the ongoing or previous info panel according
 * to mData's tournament status. InsertTournamanetData must be called before events arrive, since
 * both handlers return early while mData is null. For an ongoing tournament, a one-second
 * coroutine counts remainingSec down, raises OnTournamentAlmostEnd in the last ten seconds and, at
 * zero, stops the manager's refresh and shows a session-end popup that leads back to the landing
 * screen. Cleanup and OnDestroy both detach the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ValbeTia.Utils.UI;
using SimpleJSON;

namespace BriveMex.GrandTournament {
	public class GrandTournamentLeaderboardController : PopupPanelBehaviour {

		private GrandTournamentController mTournamentController = null;
		private GrandTournamentData mData = null;

		// Leaderboard data
		private List<GrandTournamentData.PlayerData> playerDataList = new List<GrandTournamentData.PlayerData>();
		/// <summary>
		/// Set from the ViewerCount key only when that key is present; otherwise it keeps the value
		/// from an earlier response.
		/// </summary>
		private int viewerCount = 0;
		/// <summary>
		/// Written by both parsers, each only when its PlayerRanking key exists, so a response
		/// without the key leaves the old ranking in place.
		/// </summary>
		private int playerRanking = 0;

		[Header("UIs reference")]
		[SerializeField] private Image imgCountdownIcon = null;
		[SerializeField] private Text txtCountdown = null;
		[SerializeField] private HorizontalLayoutGroup layoutTop3 = null;
		[SerializeField] private Canvas canvasTop3Parent = null;
		[SerializeField] private CanvasGroup topPanel = null;
		[SerializeField] private Button btnBack = null;

		[Space(5f)]
		[Header("UI ongoing info references")]
		[SerializeField] private CanvasGroup cgOngoingUIParent = null;
		[SerializeField] private CanvasGroup cgPreviousUIParent = null;
		[SerializeField] private Text txtParticipatedPlayers = null;
		[SerializeField] private Text txtEndedTime = null;
		[SerializeField] private Text txtEndedDate = null;

		[Header("Rank UIs reference")]
		[SerializeField] private GrandTournamentLeaderboardRank[] leaderboardRanks = null;

		[Header("Animator reference")]
		[SerializeField] private Animator animatorLeaderboard = null;

		[Header("Particle effects reference")]
		[SerializeField] private GameObject particleFirework01 = null;
		[SerializeField] private GameObject particleFirework02 = null;
		[SerializeField] private GameObject[] particleObjects = null;

		[Header("Audio reference")]
		[SerializeField] private AudioSource audioCountdown = null;
		[SerializeField] private AudioSource audioFireworks = null;
		[SerializeField] private AudioSource audioApplause = null;

		// Cache
		private WaitForSeconds waitOneSec = new WaitForSeconds(1f);

		/// <summary>
		/// Seconds left in the ongoing tournament, seeded from mData.RemainingSecondsEnd in
		/// SetupLeaderboardData and lowered by one per coroutine tick.
		/// </summary>
		private long remainingSec = 0L;
		/// <summary>
		/// Kept so a restart can stop the running countdown first; two live coroutines would each
		/// subtract a second per tick.
		/// </summary>
		private Coroutine countDownCoroutine = null;

		/// <summary>
		/// Invoked on every tick while 1 to 10 seconds remain, so listeners can fire up to ten
		/// times per countdown.
		/// </summary>
		[SerializeField] private UnityEvent OnTournamentAlmostEnd = new UnityEvent();

		#region Monobehaviour Functions
		private void Start () {
			if(btnBack != null) {
				btnBack.onClick.AddListener(OnBackLanding);
			}
		}

		/// <summary>
		/// Lets the owner detach both dispatcher listeners before destruction; OnDestroy repeats
		/// the same removal.
		/// </summary>
		public void Cleanup () {
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedLeaderboard, OnReceivedGetLeaderboard);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedPreviousLeaderboard, OnReceivedPreviousLeaderboard);
		}

		private void OnDestroy () {
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedLeaderboard, OnReceivedGetLeaderboard);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedPreviousLeaderboard, OnReceivedPreviousLeaderboard);
		}
		#endregion

		/// <summary>
		/// The two handlers only receive leaderboard events after this call has run.
		/// </summary>
		public void Init (GrandTournamentController _sceneController) {
			mTournamentController = _sceneController;

			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedLeaderboard, OnReceivedGetLeaderboard);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedPreviousLeaderboard, OnReceivedPreviousLeaderboard);
		}

		public void InsertTournamanetData(GrandTournamentData _data) {
			mData = _data;
		}

		public void TriggerShowLeaderboard() {
			if(animatorLeaderboard != null) {
				animatorLeaderboard.SetTrigger("triggerIn");
			}

			if(animatorLeaderboard != null) {
				animatorLeaderboard.SetBool("triggerCountdownTransition", true);
			}
		}

		/// <summary>
		/// Passing true deactivates every object in particleObjects and false activates them; the
		/// array and its elements are used without null checks.
		/// </summary>
		public void HideRankParticle(bool isHide  = true) {
			for(int i = 0; i < particleObjects.Length; i++) {
				particleObjects[i].SetActive(!isHide);
			}
		}

		public override void HidePopup() {
			base.HidePopup();
			
			topPanel.EnableCanvasGroup(false);
			HideRankParticle(true);
		}

		public override void ShowPopup() {
			// Returning while already active keeps ResetData from blanking a board that is on
			// screen.
			if(IsPanelActive) {
				return;
			}

			topPanel.EnableCanvasGroup(true);
			// Resets every rank widget and hides both info panels; they stay hidden until the next
			// leaderboard event calls SetupLeaderboardData.
			ResetData();
			base.ShowPopup(true);
			HideRankParticle(false);
		}

		private void OnReceivedGetLeaderboard() {
			if(mData == null) {
				return;
			}

			// While the manager reports an unfinished game, the event is ignored and the board
			// keeps its previous contents.
			if(Singleton<GrandTournamentGameManager>.Instance.GetHasUnfinishedGame()) {
				return;
			}

			ResolveLeaderboardData(Singleton<GrandTournamentGameManager>.Instance.currentLeaderboardInfoString);
		}

		private void OnReceivedPreviousLeaderboard() {
			if(mData == null) {
				return;
			}

			ResolvePreviousLeaderboardData(Singleton<GrandTournamentGameManager>.Instance.currentPreviousLeaderboardInfoString);
			// The previous-leaderboard parser only fills the rank widgets, so the info panel is
			// set up here.
			SetupLeaderboardData();
		}

		private void ResetData() {
			for (int i = 0; i < leaderboardRanks.Length; i++) {
				leaderboardRanks[i].Reset();
			}	

			cgOngoingUIParent.EnableCanvasGroup(false);
			cgPreviousUIParent.EnableCanvasGroup(false);
		}

		/// <summary>
		/// Each array entry is a pipe-separated record; fields 0 and 3 are parsed as int and field
		/// 2 as ulong, and field 4 is passed before field 1. Example: "3|abc|1500|2|xyz" gives (3,
		/// "xyz", "abc", 1500, 2). A record with fewer than five fields or a non-numeric number
		/// field throws, and the remaining records are not read.
		/// </summary>
		private void ResolveLeaderboardData(string _response) {
			if (playerDataList == null) {
				playerDataList = new List<GrandTournamentData.PlayerData>();
			}
			// The list is emptied so it holds only this response's entries, in response order.
			playerDataList.Clear();
			
			JSONNode myJsonNode = JSON.Parse(_response);
			// The response nests an outer Leaderboard object holding ViewerCount, PlayerRanking
			// and an inner Leaderboard array of records.
			JSONNode lb_lv2 = myJsonNode["Leaderboard"];
			if (lb_lv2["ViewerCount"] != null) {
				viewerCount = lb_lv2["ViewerCount"].AsInt;
			}

			if (lb_lv2["PlayerRanking"] != null) {
				playerRanking = lb_lv2["PlayerRanking"].AsInt;	
			}

			JSONNode jsonNode = lb_lv2["Leaderboard"];
			
			// The record count also becomes mData's player count below.
			int tournamentPlayerCount = jsonNode.Count;
			for(int i = 0; i < tournamentPlayerCount; i++) {
				string records = jsonNode[i];
				string[] recordDetails = records.Split('|');

				// check index
				if(i < playerDataList.Count) {
					playerDataList[i].UpdatePlayerData(int.Parse(recordDetails[0]),
														recordDetails[4],
														recordDetails[1],
														ulong.Parse(recordDetails[2]),
														int.Parse(recordDetails[3]));
				} else {
					playerDataList.Add(new GrandTournamentData.PlayerData(	int.Parse(recordDetails[0]),
															recordDetails[4],
															recordDetails[1],
															ulong.Parse(recordDetails[2]),
															int.Parse(recordDetails[3])));
				}
			}

			// update data info

			mData.SetPlayers(tournamentPlayerCount, mData.MaxPlayerAllowed);
			// Refreshes mData with the current server timestamp while keeping its stored start and
			// closing times, before SetupLeaderboardData reads the remaining time from it.
			mData.SetEpochDateTime(Singleton<GrandTournamentGameManager>.Instance.CurrentServerTimeStamp, mData.StartingTs, mData.ClosingTs, 0);

			UpdateLeaderboardData();
			SetupLeaderboardData();
		}

		/// <summary>
		/// Previous records have four fields: field 0 is parsed as int, field 2 as ulong, and field
		/// 3 is passed before field 1. Unlike the ongoing parser, this one leaves mData unchanged
		/// and does not set up the info panel.
		/// </summary>
		private void ResolvePreviousLeaderboardData(string _response) {
			if (playerDataList == null) {
				playerDataList = new List<GrandTournamentData.PlayerData>();
			}
			playerDataList.Clear();

			JSONNode myJsonNode = JSON.Parse(_response);
			JSONNode jsonNode = myJsonNode["Players"];
			JSONNode jsonNode2 = myJsonNode["PlayerRanking"];

			// Without a Players key the list stays empty, so UpdateLeaderboardData resets every
			// rank widget.
			if(jsonNode != null) {
				int tournamentPlayerCount = jsonNode.Count;
				for(int i = 0; i < tournamentPlayerCount; i++) {
					string records = jsonNode[i];
					string[] recordDetails = records.Split('|');

					// check index
					if(i < playerDataList.Count) {
						playerDataList[i].UpdatePlayerData(int.Parse(recordDetails[0]),
															recordDetails[3],
															recordDetails[1],
															ulong.Parse(recordDetails[2]));
					} else {
						playerDataList.Add(new GrandTournamentData.PlayerData(int.Parse(recordDetails[0]),
															recordDetails[3],
															recordDetails[1],
															ulong.Parse(recordDetails[2])));
					}
				}
			}

			if(jsonNode2 != null) {
				playerRanking = myJsonNode["PlayerRanking"].AsInt;
			}

			UpdateLeaderboardData();
		}

		/// <summary>
		/// Previous shows the stored participant count and end time; EndTime is lowercased and
		/// stripped of spaces, so "10:30 PM" becomes "10:30pm". Ongoing shows the countdown. The
		/// colour is chosen once here: above 120 seconds it is white, so 121 is white and 120 is
		/// red. The coroutine afterwards changes only the text.
		/// </summary>
		private void SetupLeaderboardData() {
			switch (mData.mTournamentStatus) {
				case TournamentStatus.Previous :
					txtParticipatedPlayers.text = mData.ParticipatedPlayers;
					txtEndedTime.text = mData.EndTime.ToLower().Replace(" ", string.Empty);
					txtEndedDate.text = mData.EndDate;
					cgPreviousUIParent.EnableCanvasGroup(true);
				break;

				case TournamentStatus.Ongoing :
					cgOngoingUIParent.EnableCanvasGroup(true);
					remainingSec = mData.RemainingSecondsEnd;
					txtCountdown.text = mData.RemainingTimeEnd;
					txtCountdown.color = remainingSec > 120 ? Color.white : Color.red;

					// Stops any running countdown so only one coroutine lowers remainingSec.
					if(countDownCoroutine != null) {
						StopCoroutine(countDownCoroutine);
						countDownCoroutine = null;
					}
					countDownCoroutine = StartCoroutine(CountDownCoroutine());
					break;

				default :
					Debug.Log("Invalid status for tournament leaderboard...");
				break;
			}
		}

		private void StartCountdown() {
			if(countDownCoroutine != null) {
				StopCoroutine(countDownCoroutine);
				countDownCoroutine = null;
			}
			countDownCoroutine = StartCoroutine(CountDownCoroutine());
		}

		/// <summary>
		/// Widget i shows list entry i, so the order of leaderboardRanks is the display order;
		/// widgets beyond the data count are reset to "-" and 0.
		/// </summary>
		private void UpdateLeaderboardData() {
			for(int i = 0; i < leaderboardRanks.Length; i++) {
				if(i < playerDataList.Count) {
					leaderboardRanks[i].InsertRankData(playerDataList[i]);
				} else {
					leaderboardRanks[i].Reset();
				}
			}
		}

		// =================================================
		// countdown time for just entered
		// =================================================
		private IEnumerator CountDownCoroutine() {
			while (true) {
				// Only the hours, minutes and seconds components are shown; for example, 3725
				// seconds gives 01:02:05.
				TimeSpan time = TimeSpan.FromSeconds(remainingSec);
				string result = string.Empty;

				result += string.Format("{0}:{1}:{2}", time.Hours.ToString("00"), time.Minutes.ToString("00"), time.Seconds.ToString("00"));
				txtCountdown.text = result;
				// The current value is shown before waiting, so the first tick displays the
				// starting value.
				yield return waitOneSec;

				remainingSec -= 1;

				// Checked after the decrement, so the values 10 down to 1 each invoke the event.
				if(remainingSec > 0 && remainingSec <= 10) {
					ProceedSessionRoomLastAlmostEnd();
				}

				// A start value of 0 still shows for one second and then ends here at -1.
				if (remainingSec <= 0) {
					ProceedSessionRoomEnd();
					yield break;
				}
			}
		}

		private void ProceedSessionRoomLastAlmostEnd() {
			OnTournamentAlmostEnd.Invoke();
		}

		/// <summary>
		/// Stops the manager's countdown and data refresh. The localized popup's okay button calls
		/// DoEnterLanding.
		/// </summary>
		private void ProceedSessionRoomEnd() {
			Singleton<GrandTournamentGameManager>.Instance.StopCountdown();
			Singleton<GrandTournamentGameManager>.Instance.StopRefreshData();

			GrandTournamentGameManager.mPopupManagerHandler.ShowPopup(
				GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_sessionEnd"),
				GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentErrorString("general_okay"),
				mTournamentController.DoEnterLanding);
		}

		/// <summary>
		/// Hides the rank particles before leaving, so they do not stay visible over the landing
		/// screen.
		/// </summary>
		private void OnBackLanding() {
			HideRankParticle(true);
			mTournamentController.DoEnterLanding();
		}

		/// <summary>
		/// Enables both firework objects at once; the firework and applause sounds start half a
		/// second later.
		/// </summary>
		private void DoActiveFirework() {
			particleFirework01.SetActive(true);
			particleFirework02.SetActive(true);
			audioFireworks.PlayDelayed(0.5f);
			audioApplause.PlayDelayed(0.5f);
		}
	}
}
