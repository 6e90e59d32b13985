/*
 * Keeps a slot machine's tournament state in step with the leaderboard UI. Setup and each
 * UpdateTournamentData call send the leaderboard rows, player rank, viewer count and remaining
 * time to the leaderboard controller. When HandleTimeOutLocally is true, they also restart a
 * coroutine that raises the timeout once that time runs out. On timeout, the panel shows at once
 * if the machine state is Idle or ResultMatured; otherwise a flag lets IsTimeOutedChecking show it
 * later. Lobby timeout notifications move the result panel from a pending wait to its timeout
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
	[Serializable]
	public class TournamentHandler : SlotMachineController.FlowExecutor
	{
		#region delegate

		/// <summary>
		/// Lets the handler read the controller's current state on demand; OnTournamentTimeOut uses
		/// it to decide whether the timeout panel may appear now.
		/// </summary>
		public delegate SlotMachineController.SlotMachineState StateAcquireMethod();

		#endregion

		#region public class

		public class TournamentLeaderboardNetworkData
		{
			#region variable

			private int viewerCount;
			private int playerRanking;
			/// <summary>
			/// Server time in whole seconds, matching the seconds offset that ConvertToLocal adds.
			/// </summary>
			private long timeStamp;
			private NodeData[] nodeDatas;

			#endregion

			#region public constructor

			public TournamentLeaderboardNetworkData(int viewerCount, int playerRanking, long timeStamp, NodeData[] nodeDatas)
			{
				this.viewerCount = viewerCount;
				this.playerRanking = playerRanking;
				this.timeStamp = timeStamp;
				this.nodeDatas = nodeDatas;
			}

			#endregion

			#region public property

			public int ViewerCount => viewerCount;
			public int PlayerRanking => playerRanking;

			public long TimeStamp => timeStamp;

			public NodeData[] NodeDatas => nodeDatas;

			#endregion

			#region public subclass

			/// <summary>
			/// One leaderboard row; RankIndex is compared with the snapshot's PlayerRanking to mark
			/// the player's own row.
			/// </summary>
			public class NodeData
			{
				#region variable

				private int rankIndex;
				private string playerName;
				private long turnOver;
				private int movement;
				private string profilePicUrl;

				#endregion

				#region public constructor

				public NodeData(int rankIndex, string playerName, long turnOver, int movement, string profilePicUrl)
				{
					this.rankIndex = rankIndex;
					this.playerName = playerName;
					this.turnOver = turnOver;
					this.movement = movement;
					this.profilePicUrl = profilePicUrl;
				}

				#endregion

				#region public property

				public int RankIndex => rankIndex;
				public string PlayerName => playerName;
				public long TurnOver => turnOver;
				public int Movement => movement;
				public string ProfilePicUrl => profilePicUrl;

				#endregion
			}

			#endregion
		}

		/// <summary>
		/// Result panel values, copied field by field into a ResultData in ApplyResultPanelData.
		/// </summary>
		public class TournamentResultNetworkData
		{
			#region variable

			private string displayName;
			private int ranking;
			private bool gameWon;
			private long amount;

			#endregion

			#region public constructor

			public TournamentResultNetworkData(string displayName, int ranking, bool gameWon, long amount)
			{
				this.displayName = displayName;
				this.ranking = ranking;
				this.gameWon = gameWon;
				this.amount = amount;
			}

			#endregion

			#region public property

			public string DisplayName => displayName;
			public int Ranking => ranking;
			public bool GameWon => gameWon;
			public long Amount => amount;

			#endregion
		}

		#endregion

		#region variable

		[SerializeField] private Grand.SyncUIElementAgent syncUIElementAgent;

		private bool tournamentEnabled;
		private bool handleTimeOutLocally;

		private TournamentGameInterface tournamentGameInterface = new TournamentGameInterface();

		private TournamentLeaderboardController tournamentLeaderboardController;

		private bool timeOuted;

		private Action fireTimeOutPanelAction;
		private StateAcquireMethod getStateAction;

		private MonoBehaviour monoAuthority;
		/// <summary>
		/// Tournament end in shifted local seconds; SetCurrentTime subtracts a current stamp
		/// shifted the same way, so the offset cancels out.
		/// </summary>
		private long endLocalTime;
		private Coroutine timeOutCr;

		/// <summary>
		/// Only the first and second notifications act; this class never resets the count, so later
		/// ones do nothing.
		/// </summary>
		private int lobbyTimeoutReceiveCount;
		private Coroutine resultPendingCoroutine;
		private float resultPendingMaxmimumDuration = 30f; // Hard code 30s for indefinite pending on result panel
		private SlotMachineController slotMachineCore;

		#endregion

		#region property

		public bool TournamentEnabled => tournamentEnabled;
		public bool HandleTimeOutLocally => handleTimeOutLocally;
		public TournamentGameInterface TournamentDataInterface => tournamentGameInterface;

		#endregion

		#region public method

		public void Setup(bool tournamentEnabled, long endTimeStamp, float totalDuration, TournamentLeaderboardController tournamentLeaderboardController, int maxParticipantCount, TournamentLeaderboardNetworkData initData,
									string profilePictureBaseUrl, Action fireTimeOutPanelAction, StateAcquireMethod getStateAction, Action resultPanelExitCallback, MonoBehaviour monoAuthority)
		{
			this.tournamentEnabled = tournamentEnabled;

			timeOuted = false;

			this.tournamentLeaderboardController = tournamentLeaderboardController;
			this.fireTimeOutPanelAction = fireTimeOutPanelAction;
			this.getStateAction = getStateAction;

			this.monoAuthority = monoAuthority;

			endLocalTime = ConvertToLocal(endTimeStamp);

			// Requires a SlotMachineController on the same GameObject as monoAuthority.
			slotMachineCore = monoAuthority.GetComponent<SlotMachineController>();

			// initData and its NodeDatas array must be non-null, since GenerateDisplayDatas reads
			// NodeDatas.Length.
			tournamentLeaderboardController.Setup(maxParticipantCount, GenerateDisplayDatas(initData), initData.PlayerRanking, initData.ViewerCount, totalDuration, profilePictureBaseUrl, slotMachineCore, syncUIElementAgent);
			tournamentLeaderboardController.SetResultPanelExitCallback(resultPanelExitCallback);

			// Runs after the leaderboard Setup because it pushes the remaining time into that
			// controller.
			SetCurrentTime(initData.TimeStamp);
		}

		/// <summary>
		/// notify from lobby tournament api with timeout_start , timeout_end
		/// </summary>
		public void LobbyTournamnetTimeoutNotification()
		{
			// The first notification starts a 30 s wait; if no second notification arrives, the
			// wait calls this method again, which then counts as the second.
			lobbyTimeoutReceiveCount++;
			if (lobbyTimeoutReceiveCount == 1)
			{
				// pending last spin result and retration of result panel
				if (resultPendingMaxmimumDuration != 0)
				{
					// Stopping an earlier wait keeps only one pending coroutine running.
					if (resultPendingCoroutine != null)
					{
						monoAuthority.StopCoroutine(resultPendingCoroutine);
					}
					resultPendingCoroutine = monoAuthority.StartCoroutine(TriggerResultPendingTimeOutCr(resultPendingMaxmimumDuration));
				}
			}
			else if (lobbyTimeoutReceiveCount == 2)
			{
				// On the second notification, the pending wait is cancelled so it cannot call back
				// a third time.
				if (resultPendingCoroutine != null)
				{
					monoAuthority.StopCoroutine(resultPendingCoroutine);
				}
				tournamentLeaderboardController.SetResultPanelToTimeOut();
			}
		}

		public void OnTournamentTimeOut()
		{
			Debug.Log("TournamentHandler -> OnTournamentTimeOut");

			var currentState = getStateAction();
			// In any other state a spin is still running, so the panel is left for
			// IsTimeOutedChecking to show after the spin.
			if (currentState == SlotMachineController.SlotMachineState.Idle || currentState == SlotMachineController.SlotMachineState.ResultMatured)
			{
				fireTimeOutPanelAction();
			}

			// Set in every state, so later checks report the timeout even when the panel was
			// already shown here.
			timeOuted = true;
		}

		public bool IsTimeOutedChecking()
		{
			if (tournamentEnabled == false) return false;
			if (timeOuted == false) return false;

			// Fires the panel on every call for as long as the tournament stays timed out.
			fireTimeOutPanelAction();
			return true;
		}

		public void TriggerResultPanel()
		{
			Debug.Log("TournamentHandler -> TriggerResultPanel");

			if (!tournamentEnabled) return;

			tournamentLeaderboardController.ShowResultPanel();
		}

		public void ApplyResultPanelData(TournamentResultNetworkData data)
		{
			Debug.Log("TournamentHandler -> ApplyResultPanelData");

			// Copies the network result into the panel's own data type before it is passed on.
			tournamentLeaderboardController.ApplyResultPanelData(new TournamentResultPanelController.ResultData(data.DisplayName, data.Ranking, data.GameWon, data.Amount));
		}

		public void UpdateTournamentData(TournamentLeaderboardNetworkData data)
		{
			if (tournamentEnabled == false)
			{
				Debug.LogError("Received display data request while tounrmanet mode disabled!");
				return;
			}

			if (tournamentLeaderboardController == null)
			{
				Debug.LogError("leaderboard controller is null!");
				return;
			}

			tournamentLeaderboardController.SetDisplayData(GenerateDisplayDatas(data));
			tournamentLeaderboardController.SetPlayerRank(data.PlayerRanking);
			tournamentLeaderboardController.SetViwerCount(data.ViewerCount);
			SetCurrentTime(data.TimeStamp);
		}

		public void CleanUp()
		{
			tournamentLeaderboardController.CleanUp();
		}

		#endregion

		#region private method

		private DisplayData[] GenerateDisplayDatas(TournamentLeaderboardNetworkData networkData)
		{
			DisplayData[] displayDatas = new DisplayData[networkData.NodeDatas.Length];
			for (int i = 0; i < displayDatas.Length; i++)
			{
				TournamentLeaderboardNetworkData.NodeData nodeData = networkData.NodeDatas[i];
				// Marks the player's row: with PlayerRanking 3, only the row whose RankIndex is 3
				// gets true.
				displayDatas[i] = new DisplayData(
					0,
					nodeData.RankIndex,
					nodeData.PlayerName,
					nodeData.TurnOver, 
					nodeData.Movement, 
					networkData.PlayerRanking == nodeData.RankIndex,
					nodeData.ProfilePicUrl);
			}

			return displayDatas;
		}

		private void SetCurrentTime(long currentServerTimeStamp)
		{
			// Example: an end of 1000 and a current stamp of 940 give 60 seconds left, whatever
			// the local offset.
			float remainingDuration = endLocalTime - ConvertToLocal(currentServerTimeStamp);
			tournamentLeaderboardController.SetRemainingTime(remainingDuration);
			// The timer is only restarted while time remains and no timeout has fired; the old
			// coroutine is stopped so only one timeout is pending.
			if (handleTimeOutLocally == true && remainingDuration > 0 && timeOuted == false)
			{
				if (timeOutCr != null)
				{
					monoAuthority.StopCoroutine(timeOutCr);
				}
				// Fires OnTournamentTimeOut after the remaining seconds pass.
				timeOutCr = monoAuthority.StartCoroutine(TriggerTimeOutCr(remainingDuration));
			}
		}

		private IEnumerator TriggerTimeOutCr(float durationToTimeOut)
		{
			yield return new WaitForSeconds(durationToTimeOut);
			OnTournamentTimeOut();
		}

		private IEnumerator TriggerResultPendingTimeOutCr(float duration)
		{
			yield return new WaitForSeconds(duration);
			LobbyTournamnetTimeoutNotification();
		}

		/// <summary>
		/// the lobby and game require same conversion method
		/// </summary>
		private long ConvertToLocal(long serverTimeStamp)
		{
			// The local offset from UTC; at UTC+8 it is 28800 seconds, added equally to every
			// stamp converted here.
			TimeSpan timeAdjustment = DateTime.Now - DateTime.UtcNow;
			return serverTimeStamp + (long)timeAdjustment.TotalSeconds;
		}

		#endregion
	}
}
