/*
 * Mirrors a slot machine session to a tournament sync endpoint by posting one JSON message per
 * gameplay action. Setup takes the endpoint and session from the tournament interface. It hooks
 * server responses, the play-bar buttons of the normal and free-spin layouts, the synced UI
 * buttons and the auto-spin callbacks, and each hook turns its event into an ActionType plus a
 * string parameter. ExecuteSendData wraps that in a RawData envelope with the game token, session
 * and a millisecond timestamp, then starts a POST through one shared connector. StopSend silences
 * all later sends.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.PlayBar;

namespace ValbeTia.SlotMachine.UnityUI.Tournament.Grand {
	public class DataSender : MonoBehaviour {

		SlotMachineController smc;
		SyncUIElementAgent syncUIElementAgent;

		SyncDataConnector connector;

		TournamentGameInterface tournamentInterface;

		/// <summary>
		/// setuped gates only OnReceiveLoginEvent. stopSend is never cleared here, so once set,
		/// every later send is dropped.
		/// </summary>
		bool setuped;
		bool stopSend;

		/// <summary>
		/// The Unix epoch in UTC, used to turn the current time into milliseconds for RawData.Ts.
		/// </summary>
		DateTime epochStart = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		[SerializeField] string tokenn;
		/// <summary>
		/// Every available bet amount cast to int. It is captured on first use and then reused, so
		/// later changes to the bet table are not reflected.
		/// </summary>
		int[] availableLinebetParamater;

		public void Setup(SlotMachineController smc, SyncUIElementAgent syncUIElementAgent)
		{
			this.smc = smc;

			tournamentInterface = smc.GetTournamentHandler.TournamentDataInterface;

			this.syncUIElementAgent = syncUIElementAgent;

			// Every send shares this connector; each send overwrites its request before starting a
			// new Connect coroutine.
			connector = new SyncDataConnector ();
			connector.IsLogEnabled = true;

			connector.url = smc.GetTournamentHandler.TournamentDataInterface.GameSyncUrl;

			// Server responses are forwarded by request type in OnReceiveResult; other request
			// types are ignored.
			smc.GetNetworkRequestHandler.requestRespondedCallback += OnReceiveResult;

			var normalLayoutProparties = smc.GetMainLayoutHandler.GetLayoutProperties (SlotMachineController.MainLayoutHandler.Layout.Normal);

			NormalPlayBarInterface normalPlaybarInterface = null;
			// The cast throws if the normal layout's play bar is not a NormalPlayBarInterface. A
			// missing layout just skips these listeners.
			if (normalLayoutProparties != null)
				normalPlaybarInterface = (NormalPlayBarInterface)normalLayoutProparties.playBarInterface;

			if (normalPlaybarInterface != null) {
				normalPlaybarInterface.StartSpinButton.onClick.AddListener (SendBaseGameSpin);
				normalPlaybarInterface.StopSpinButton.onClick.AddListener (SendBaseGameStop);
			}

			var freeSpinLayoutProparties = smc.GetMainLayoutHandler.GetLayoutProperties (SlotMachineController.MainLayoutHandler.Layout.FreeSpin);

			FreeSpinPlayBarInterface freeSpinPlaybarInterface = null;
			if (freeSpinLayoutProparties != null)
				freeSpinPlaybarInterface = (FreeSpinPlayBarInterface)freeSpinLayoutProparties.playBarInterface;

			if (freeSpinPlaybarInterface != null) {
				freeSpinPlaybarInterface.StartFreeSpinButton.onClick.AddListener (SendFreeGameStart);
				freeSpinPlaybarInterface.StartSpinButton.onClick.AddListener (SendFreeGameSpin);
				freeSpinPlaybarInterface.StopSpinButton.onClick.AddListener (SendFreeGameStop);
			}

			if (syncUIElementAgent != null) 
				syncUIElementAgent.ActivateButtonsListener (SendSyncButton);

			// Auto-spin start and stop requests are reported only outside the free-spin layout.
			// The end of an auto-spin and each auto-spin spin are always reported.
			smc.GetAutoSpinHandler.autoSpinStartedCallback += OnAutoSpinStarted;
			smc.GetAutoSpinHandler.autoSpinFinishedCallback += OnAutoSpinEnded;
			smc.GetAutoSpinHandler.stopAutoSpinRequestedCallback += OnStopAutoSpinRequested;
			smc.GetAutoSpinHandler.requestSpinAction += OnAutoSpinSpinRequested;

			setuped = true;
		}

		public void StopSend()
		{
			stopSend = true;
		}

		public void OnReceiveLoginEvent(object[] parameters)
		{

			if (!setuped)
				return;
			
			// Precondition: parameters holds at least four entries and the fourth is a string;
			// otherwise this throws.
			string freePlayFlag = (string)parameters [3];

			// The seed sync runs first, so the seed message's send starts before the login
			// result's send.
			SyncPopOutRandomSeedChecking ();

			SendLoginResult (freePlayFlag);
		}

		void OnReceiveResult(NetworkRequestHandler.RequestType requestType, string respondString)
		{

			switch (requestType) {
			case NetworkRequestHandler.RequestType.Spin:
				// Only base spins check for a seed sync. Free spin, pre-free-spin and bonus
				// results are sent as they are.
				SyncPopOutRandomSeedChecking ();
				SendBaseSpinResult (respondString);
				break;
			case NetworkRequestHandler.RequestType.FreeSpin:
				SendFreeSpinResult (respondString);
				break;
			case NetworkRequestHandler.RequestType.PreFreeSpin:
				SendPreFreeSpinResult (respondString);
				break;
			case NetworkRequestHandler.RequestType.BonusGame:
				SendBonusGameResult (respondString);
				break;
			}
		}

		void OnAutoSpinStarted()
		{

			if (smc.GetMainLayoutHandler.CurrentLayout != SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
				SendAutoSpinStarted (smc.GetAutoSpinHandler.RemainingSpinCount);
		}

		void OnAutoSpinEnded()
		{
			SendStopAutoSpinData ();
		}

		void OnStopAutoSpinRequested()
		{

			if (smc.GetMainLayoutHandler.CurrentLayout != SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
				SendRequestStopAutoSpin ();
		}

		void OnAutoSpinSpinRequested(int requestType, object parameter)
		{
			SendAutoSpinSpin (smc.GetAutoSpinHandler.RemainingSpinCount);
		}

		void SyncPopOutRandomSeedChecking()
		{

			var triggeredEvent = smc.GetCrucialEventConditionChecker.PeekTriggeredEvent ();

			// A seed is needed only when the triggered events include a bonus game or a
			// pre-free-spin.
			bool needSyncSeed = false;
			for (int i = 0; i < triggeredEvent.Count; i++) {
				if (triggeredEvent [i] == CrucialEventConditionChecker.CrucialEventType.BonusGame
				    || triggeredEvent [i] == CrucialEventConditionChecker.CrucialEventType.PreFreespin) {
					needSyncSeed = true;
					break;
				}
			}

			if (!needSyncSeed)
				return;

			// Casting the tick count to int keeps only its low 32 bits, which may be negative. The
			// same seed drives every pop-out's System.Random, seeds UnityEngine.Random in
			// SendSyncRandomPopOutSeed, and is sent as text.
			int randomedSeed = (int)DateTime.Now.Ticks;

			smc.GetPopOutHandler.SetAllPopOutRandomer (new System.Random (randomedSeed));
			SendSyncRandomPopOutSeed (randomedSeed);
		}

		void SendLoginResult(string parameter)
		{
			ExecuteSendData (ActionType.GameServerData_SlotLogin, parameter);
		}

		void SendBaseSpinResult(string parameter)
		{
			ExecuteSendData (ActionType.GameServerData_SlotSpin, parameter);
		}

		void SendFreeSpinResult(string parameter)
		{
			ExecuteSendData (ActionType.GameServerData_SlotFreeSpin, parameter);
		}

		void SendPreFreeSpinResult(string parameter)
		{
			ExecuteSendData (ActionType.GameServerData_SlotPreFreeSpin, parameter);
		}

		void SendBonusGameResult(string parameter)
		{
			ExecuteSendData (ActionType.GameServerData_SlotBonus, parameter);
		}

		void SendAutoSpinStarted(int remainingCount)
		{
			
			GameClientSyncStartAutoSpinData startData = new GameClientSyncStartAutoSpinData (remainingCount);

			ExecuteSendData (ActionType.GameClientSync_StartAutoSpin, JsonUtility.ToJson (startData));
		}

		void SendStopAutoSpinData()
		{
			// This message carries an empty parameter, as do the other stop and button-press
			// messages.
			ExecuteSendData (ActionType.GameClientSync_StopAutoSpin, string.Empty);
		}

		void SendRequestStopAutoSpin()
		{
			ExecuteSendData (ActionType.PlayerAction_PressStopAutospinButton, string.Empty);
		}

		void SendAutoSpinSpin(int remainingCount)
		{

			if (availableLinebetParamater == null)
				CaptureAvailableLineBetParameter ();
			
			// The line bet is the bet table entry at the normal play bar's current bet index,
			// narrowed from long to int. For example, index 2 of [10, 20, 50] sends lb 50 with
			// albs [10, 20, 50].
			long linebet = smc.SlotDataHandler.AvailableBetAmounts [smc.GetMainLayoutHandler.NormalPlayBar.BetAmountHandleComponent.CurrentBetIndex];

			GameClientSyncAutoSpinSpinData spinData = new GameClientSyncAutoSpinSpinData (remainingCount, (int)linebet, availableLinebetParamater);

			ExecuteSendData (ActionType.GameClientSync_AutoSpinSpin, JsonUtility.ToJson (spinData));
		}

		void SendSyncLineBet()
		{

			if (availableLinebetParamater == null)
				CaptureAvailableLineBetParameter ();
			
			long linebet = smc.SlotDataHandler.AvailableBetAmounts [smc.GetMainLayoutHandler.NormalPlayBar.BetAmountHandleComponent.CurrentBetIndex];

			GameClientSyncLineBetData syncData = new GameClientSyncLineBetData ((int)linebet, availableLinebetParamater);
			ExecuteSendData (ActionType.GameClientSync_SetLineBet, JsonUtility.ToJson (syncData));
		}

		void SendSyncRandomPopOutSeed(int randomedSeed)
		{
			// Seeding UnityEngine.Random here affects every other use of it in the game as well.
			UnityEngine.Random.InitState (randomedSeed);
			ExecuteSendData (ActionType.GameClientSync_SyncRandomPopOutSeed, randomedSeed.ToString());
		}

		void SendBaseGameSpin()
		{

			if (availableLinebetParamater == null)
				CaptureAvailableLineBetParameter ();
			
			long linebet = smc.SlotDataHandler.AvailableBetAmounts [smc.GetMainLayoutHandler.NormalPlayBar.BetAmountHandleComponent.CurrentBetIndex];
			PlayerActionClickBaseGameSpinButtonData data = new PlayerActionClickBaseGameSpinButtonData ((int)linebet, smc.GetSettingHandler.FastSpin, availableLinebetParamater);
			ExecuteSendData (ActionType.PlayerAction_PressBaseGameSpin, JsonUtility.ToJson (data));
		}

		void SendBaseGameStop()
		{
			ExecuteSendData (ActionType.PlayerAction_PressBaseGameStop, string.Empty);
		}

		void SendFreeGameStart()
		{
			ExecuteSendData (ActionType.PlayerAction_PressFreeGameStart, string.Empty);
		}

		void SendFreeGameSpin()
		{
			ExecuteSendData (ActionType.PlayerAction_PressFreeGameSpin, string.Empty);
		}

		void SendFreeGameStop()
		{
			ExecuteSendData (ActionType.PlayerAction_PressFreeGameStop, string.Empty);
		}

		void SendSyncButton(int buttonIndex)
		{
			// Sends the button's index within SyncUIElementAgent's list as text.
			ExecuteSendData (ActionType.PlayerAction_PressSyncedButton, buttonIndex.ToString());
		}

		void ExecuteSendData(ActionType actionType, string parameter = "")
		{

			// After StopSend, every message is dropped silently, whether it is a result, auto-spin
			// or button message.
			if (stopSend)
				return;
			
			RawData rawData = new RawData ();

			rawData.Act = 3;
			rawData.Tkn = tournamentInterface.GetTournamentGameToken();
			rawData.Ts = (long)(DateTime.UtcNow - epochStart).TotalMilliseconds;
			rawData.SessionId = tournamentInterface.GetTournamentSession();
			BodyData body = new BodyData (actionType, parameter);

			Debug.Log ("sending " + actionType + " param : " + parameter);

			rawData.Bdy = body;

			connector.SetParam (rawData);
			StartCoroutine (connector.Connect ());
		}

		void CaptureAvailableLineBetParameter()
		{
			availableLinebetParamater = new int[smc.SlotDataHandler.AvailableBetAmounts.Length];

			for (int i = 0; i < smc.SlotDataHandler.AvailableBetAmounts.Length; i++)
				availableLinebetParamater [i] = (int)smc.SlotDataHandler.AvailableBetAmounts [i];
		}
	}

	/// <summary>
	/// The envelope posted for every message. JsonUtility writes these public fields with their
	/// names as the JSON keys.
	/// </summary>
	[Serializable]
	public class RawData {

		public string Tkn;
		public int SessionId;
		public long Ts;
		public BodyData Bdy;
		public int Act;

	}

	[Serializable]
	public class PackedData
	{
		public string playerId;
		public long timeStamp;
		public BodyData parameter;

		public PackedData()
		{

		}

		public PackedData(string playerId, long timeStamp, BodyData parameter)
		{
			this.playerId = playerId;
			this.timeStamp = timeStamp;
			this.parameter = parameter;
		}
	}

	/// <summary>
	/// actionType is an enum, so JsonUtility writes it as its integer value, not its name.
	/// </summary>
	[Serializable]
	public class BodyData
	{
		public ActionType actionType;
		public string parameter;

		public BodyData(ActionType actionType, string parameter)
		{
			this.actionType = actionType;
			this.parameter = parameter;
		}

		public BodyData()
		{

		}
	}

	[Serializable]
	public class GameClientSyncStartAutoSpinData
	{
		public int remCount;

		public GameClientSyncStartAutoSpinData(int remainingCount)
		{
			this.remCount = remainingCount;
		}
	}

	/// <summary>
	/// The field names are the JSON keys as written, so renaming a field changes the message
	/// format.
	/// </summary>
	[Serializable]
	public class GameClientSyncAutoSpinSpinData
	{
		public int remCount;
		public int lb;
		public int[] albs;

		public GameClientSyncAutoSpinSpinData(int remainingCount, int lb, int[] albs)
		{
			this.remCount = remainingCount;
			this.lb = lb;
			this.albs = albs;
		}
	}

	[Serializable]
	public class GameClientSyncLineBetData
	{
		public int lb;
		public int[] albs;

		public GameClientSyncLineBetData(int lb, int[] albs)
		{
			this.lb = lb;
			this.albs = albs;
		}
	}

	[Serializable]
	public class PlayerActionClickBaseGameSpinButtonData
	{
		public int lb;
		public bool fast;
		public int[] albs;

		public PlayerActionClickBaseGameSpinButtonData(int lb, bool fast, int[] albs)
		{
			this.lb = lb;
			this.fast = fast;
			this.albs = albs;
		}
	}

	public class SyncDataConnector : OneSDK.StarterPack.Net.BaseConnector
	{
		object request;
		/// <summary>
		/// Setup replaces this default with the tournament interface's sync URL.
		/// </summary>
		public string url = "http://172.18.5.12:6767/api/sync/command";

		public SyncDataConnector() : base(null)
		{
		}

		public override string GetUrl()
		{
			return url;
		}

		public override RequestMethod GetRequestMethod ()
		{
			return RequestMethod.POST;
		}

		/// <summary>
		/// Serializes whatever request was last passed to SetParam, using JsonUtility.
		/// </summary>
		public override string InitParameters ()
		{
			return JsonUtility.ToJson (request);
		}

		public void SetParam(object request)
		{
			this.request = request;
		}

	}

}
