/*
 * Routes JSON messages from a socket connection to whichever screen controllers are currently
 * registered, and turns player actions into outgoing socket requests. Incoming text is parsed with
 * SimpleJSON and dispatched first by "id" (0 system, 1 lobby, 2 in-game), then by "actionId", to
 * handlers that unpack positional arrays into game objects. Controllers call Register when they
 * appear and Unregister when they go. The manager keeps the player profile, lobby message and any
 * pending start-game message, so a controller that registers later still receives what arrived
 * earlier. Connection callbacks from the base class toggle ping-pong, forward reconnect and
 * version events, and notify every registered connector on disconnect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalmeNo.Common.Connection;
using RalmeNo.Common.Data;
using SimpleJSON;

namespace MinoDex.Dino
{
	public class Dino_DataManager : DataManager
	{
		/// <summary>
		/// Chooses whether Register initialises the found GameImpl with InitGame or
		/// StandaloneInitGame, and whether BackToLobby hands control to gameImpl or tears this
		/// manager down.
		/// </summary>
		[SerializeField]
		protected bool integrateWithOneS;
		/// <summary>
		/// Looked up only while null, when a lobby controller registers; OnSuspend, OnReconnecting
		/// and ForceDisconnect clear it so the next lobby registration searches again.
		/// </summary>
		protected GameImpl gameImpl;

		/// <summary>
		/// Each handler is set by Register and cleared by Unregister. In-game handlers from
		/// OnReceiveSitInData onward call gameHandler without a null check, so they expect a game
		/// controller to be registered.
		/// </summary>
		private Dino_ArcadeLoginController loginHandler;
		private Dino_ArcadeLobbyController lobbyHandler;
		private Dino_GameController gameHandler;

		/// <summary>
		/// Replayed to the lobby controller on Register whenever it is non-empty.
		/// </summary>
		private List <Dino_ArcadeLobbyRoomData> lobbyTableDataList = new List<Dino_ArcadeLobbyRoomData>();
		/// <summary>
		/// Cached by OnReceiveLobbyMessage even when no lobby is registered, so it can be replayed
		/// on Register.
		/// </summary>
		private string lobbyMessage = string.Empty;

		private List<IConnector> connectorList = new List<IConnector>();

		/// <summary>
		/// Profile fields are filled by OnReceiveSystemConnected; a lobby that registers before
		/// that message receives these defaults, such as id -1 and country "-1".
		/// </summary>
		private int _id = -1;
		private string _username;
		private double _credit;
		private string _dateTime;
		private int _baseCurrType;
		private double _baseCurrRate;
		private int _playerCurrType;
		private double _playerCurrRate;
		private string _countryCode = "-1";
		private int _avatarId = -1;

		/// <summary>
		/// Updated only when a sit-in reply carries this player's own id, and passed along with
		/// every sit-in notification.
		/// </summary>
		private int _playerSeatNum = -1;

		/// <summary>
		/// Set by the two-argument OnRequestJoinTable; used as the table id when the game
		/// controller registers, and as the map of a new game.
		/// </summary>
		public int selectedMap = 0;

		private int lastUseWeapon = 1;

		/// <summary>
		/// Sent with every shot request; reset to 0 when a fish list arrives with arrival code 0.
		/// </summary>
		private int bulletId;

		//internal variable for restore sesssion
		private bool restoreSession = false;
		/// <summary>
		/// Holds a start-game message that arrived before any game controller existed; it is
		/// consumed once, when the game controller registers.
		/// </summary>
		private JSONNode restoreData = null;

		int TestTableId = 1;

		public Dino_DataManager()
		{
		}

		public override void Register(IConnector connector)
		{
			Debug.Log (connector);

			// The lobby branch first ensures gameImpl is found and initialised, then replays
			// cached state in this order: table list, lobby message, then profile.
			if (connector is Dino_ArcadeLobbyController) {
				lobbyHandler = connector as Dino_ArcadeLobbyController;

				if (integrateWithOneS) {

					Debug.Log (gameImpl);

					if (gameImpl == null) {
						gameImpl = FindObjectOfType<GameImpl> ();

						if (gameImpl != null) {
							gameImpl.InitGame (this);
						}
					}
				} else {
					if (gameImpl == null) {
						gameImpl = FindObjectOfType<GameImpl> ();

						if (gameImpl != null) {
							gameImpl.StandaloneInitGame (this);
						}
					}
				}

				if (lobbyTableDataList.Count > 0) {
					lobbyHandler.OnReceiveTableList (lobbyTableDataList);
				}

				if (lobbyMessage.Length > 0 && lobbyHandler != null) {
					lobbyHandler.OnReceiveLobbyMessage (lobbyMessage);
				}
				// Sends the profile even if the connect message has not arrived yet, in which case
				// the lobby receives the field defaults.
				lobbyHandler.OnReceiveSystemConnected (_id, _username, _credit, _dateTime, _avatarId, _baseCurrType, _baseCurrRate, _playerCurrType, _playerCurrRate, _countryCode);

			} else if (connector is Dino_ArcadeLoginController) {
				loginHandler = connector as Dino_ArcadeLoginController;

				if (lobbyMessage.Length > 0 && lobbyHandler != null) {
					lobbyHandler.OnReceiveLobbyMessage (lobbyMessage);
				}

			} else if (connector is Dino_ArcadeGameController) {
				// The game branch either replays the stored start-game message or, if none is
				// pending, asks to join table selectedMap.
				gameHandler = connector as Dino_GameController;

				// usually this one will not check as it already on game scene
				if (restoreSession) {
					// The flag is cleared before the replay so the stored message is processed
					// only once.
					restoreSession = false;
					OnReceiveStartGameData (restoreData);
					restoreData = null;
				} else {
					OnRequestJoinTable (selectedMap);
				}
			}

			// connectorList holds each connector once; OnConnectionClosed walks it.
			if (!connectorList.Contains (connector)) {
				connectorList.Add (connector);
			}
		}

		public override void Unregister(IConnector connector)
		{
			// The list entry is removed first, then the matching handler field is cleared by type.
			if (connectorList.Contains (connector)) {
				connectorList.Remove (connector);
			}

			if (connector is Dino_ArcadeLobbyController) {
				lobbyHandler = null;
			} else if (connector is Dino_ArcadeLoginController) {
				loginHandler = null;
			} else if (connector is Dino_GameController) {
				gameHandler = null;
			}
		}

		public void InitGame(string ip, int port, string token)
		{
			// InitGame and ReconnectToGame both just open the socket with the given endpoint and
			// token.
			socketManager.ConnectSocket (ip, port, token);
		}

		public void ReconnectToGame(string ip, int port, string token)
		{
			socketManager.ConnectSocket (ip, port, token);
		}

		//handle Received Message
		public override void OnReceiveIncomingMessage(string data, bool restore = false)
		{
			Debug.Log ("OnReceiveIncomingMessage::" + data);

			// Example: {"id":"2","actionId":"4",...} goes to ProcessIngameIncomingMsg and then to
			// OnReceiveFireinfo. Messages whose id is not 0, 1 or 2 are ignored.
			var result = JSON.Parse (data);
			string id = (string)result ["id"];
			if (id == "0") {
				ProcessSystemIncomingMessage (result);
			} else if (id == "1") {
				ProcessLobbyIncomingMessage (result);
			} else if (id == "2") {
				ProcessIngameIncomingMsg (result);
			}
		}

		private void ProcessSystemIncomingMessage(JSONNode jsonResult)
		{
			string actionId = (string)jsonResult ["actionId"];
			if (actionId == "1") {
				OnReceiveSystemConnected (jsonResult);
			} else if (actionId == "2") {
				OnReceiveSystemPong (jsonResult);
			} else if (actionId == "3") {
				OnReceivePlayerUpdate (jsonResult);
			} else if (actionId == "4") {
				OnReceiveSystemMaintenance (jsonResult);
			}
		}

		private void OnReceiveSystemConnected(JSONNode jsonResult)
		{
			// All profile values come from "eventData". The avatar is the first element of its
			// "setting" array.
			_credit 			= jsonResult ["eventData"]["credit"].AsDouble;
			_dateTime   		= (string)	jsonResult ["eventData"]["serverDateTime"];
			_username 			= (string)	jsonResult ["eventData"]["username"];
			_id 				= jsonResult ["eventData"]["id"].AsInt;
			_avatarId			= jsonResult ["eventData"]["setting"].AsArray[0].AsInt;
			_baseCurrType		= jsonResult ["eventData"]["baseCurrType"].AsInt;
			_baseCurrRate		= jsonResult ["eventData"]["baseCurrRate"].AsDouble;
			_playerCurrType		= jsonResult ["eventData"]["playerCurrType"].AsInt;
			_playerCurrRate		= jsonResult ["eventData"]["playerCurrRate"].AsDouble;
			_countryCode		= (string)	jsonResult ["eventData"]["ctryCode"];
			if (lobbyHandler != null) {
				lobbyHandler.OnReceiveSystemConnected (_id, _username, _credit, _dateTime, _avatarId, _baseCurrType, _baseCurrRate, _playerCurrType, _playerCurrRate, _countryCode);
			}
		}

		private void OnReceiveSystemPong(JSONNode jsonResult)
		{
			// The round-trip time is measured by the base class GetPingPongTime and reaches the
			// lobby only.
			UpdateConnectionRespondTime (GetPingPongTime());
		}

		private void OnReceivePlayerUpdate(JSONNode jsonResult)
		{
			// Credit is stored and then pushed to both the lobby and the game controllers,
			// whichever are registered.
			_credit = jsonResult ["eventData"]["credit"].AsDouble;
			Debug.Log ("onReceivePlayerUpdate: " + jsonResult);
			if (lobbyHandler != null) {
				lobbyHandler.OnPlayerCreditUpdate (_credit);
			}
			if (gameHandler != null) {
				gameHandler.OnPlayerCreditUpdate (_credit);
			}
		}

		private void OnReceiveSystemMaintenance(JSONNode jsonResult)
		{
			// eventData is positional: [server status code, status, message, world clock].
			var result = jsonResult ["eventData"].AsArray;

			int serverStatus 	= result [0].AsInt;
			string status		= (string)	result [1];
			string message		= (string)	result [2];
			string worldClock	= (string)	result [3];

			if (lobbyHandler != null) {
				lobbyHandler.OnReceiveSystemMaintenance (serverStatus, status, message, worldClock);
			}
			if (gameHandler != null) {
				gameHandler.OnReceiveSystemMaintenance (serverStatus, status, message, worldClock);
			}
		}

		private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
		{
			// Lobby action "2" and any unlisted action fall through without effect.
			string actionId = (string)jsonResult ["actionId"];
			if (actionId == "1") {
				OnReceiveTableList (jsonResult);
			} else if (actionId == "3") {
				//table join
				OnReceiveTableRejectJoin(jsonResult);
			} else if (actionId == "4") {
				//Lobby table receive
				OnReceiveTableUpdate(jsonResult);
			} else if (actionId == "5") {
				//Lobby messgae
				OnReceiveLobbyMessage(jsonResult);
			} else if (actionId == "6") {
				//session status update
				OnReceiveLobbyState (jsonResult);
			}
		}

		private void OnReceiveTableList(JSONNode jsonResult)
		{

		}

		//Lobby actions
		private void OnReceiveTableRejectJoin(JSONNode jsonResult)
		{
			// Only one controller receives the rejection: the lobby if registered, otherwise the
			// game controller.
			string res 				= (string)	jsonResult ["eventData"];

			if (lobbyHandler != null) {
				lobbyHandler.OnReceiveJoinTableReject (res);
			} else if (gameHandler != null) {
				gameHandler.OnReceiveJoinTableReject (res);
			}
		}

		private void OnReceiveTableUpdate(JSONNode jsonResult)
		{
			// Only the first element of eventData is read, and that inner array is handed to
			// Dino_ArcadeLobbyRoomData.
			var result = jsonResult ["eventData"].AsArray [0].AsArray;

			if (lobbyHandler != null) {

				Dino_ArcadeLobbyRoomData data = new Dino_ArcadeLobbyRoomData (result);

				lobbyHandler.OnReceiveTableUpdate (data);
			}
		}

		private void OnReceiveLobbyMessage(JSONNode jsonResult)
		{
			lobbyMessage			= (string)	jsonResult ["eventData"].AsArray [0];
			if (lobbyHandler != null) {
				lobbyHandler.OnReceiveLobbyMessage (lobbyMessage);
			}
		}

		private void OnReceiveLobbyState(JSONNode jsonResult)
		{
			// eventData is a single number; 0 kicks the player from the table, but only if a game
			// controller is present.
			int mapId 	= jsonResult ["eventData"].AsInt;

			if (mapId == 0 && gameHandler != null) {
				gameHandler.OnRecieveTableKick ();
			}
		}

		private void ProcessIngameIncomingMsg(JSONNode jsonResult)
		{
			// Action "1" is applied at once if a game controller exists. Otherwise it is stored
			// and the lobby is told to load the game scene, and the game controller's Register
			// replays it there. Action "8" is not handled.
			string actionId = (string)jsonResult ["actionId"];
			if (actionId == "1") {

				if (gameHandler != null) {
					OnReceiveStartGameData(jsonResult);
				} else {
					//send store data here
					restoreData = jsonResult;
					restoreSession = true;
					if (lobbyHandler != null) {
						lobbyHandler.LoadGameScene ();
					}
				}

			} else if (actionId == "2") {
				OnReceiveSitInData(jsonResult);
			} else if (actionId == "3") {
				OnReceiveRoundUpdateData(jsonResult);
			} else if (actionId == "4") {
				OnReceiveFireinfo(jsonResult);
			} else if (actionId == "5") {
				OnReceiveFishStatus(jsonResult);
			} else if (actionId == "6") {
				OnReceivePlayerLeave(jsonResult);
			} else if (actionId == "7") {
				OnReceiveFishList(jsonResult);
			} else if (actionId == "9") {
				OnReceiveGunType(jsonResult);
			}
		}

		private void OnReceiveStartGameData(JSONNode jsonResult)
		{
			// eventData layout: index 2 is the player array or -1; index 3 is -1 for a new game,
			// or [timing array, fish list] for a game in progress.
			var result = jsonResult ["eventData"].AsArray;

			Dino_Game gameInfo;
			List<Dino_TargetObject> targetList = new List<Dino_TargetObject> ();
			List<Dino_SeatInfo> seatInfo = new List<Dino_SeatInfo> ();

			// A new game uses selectedMap and 60 for both time values, and starts with no targets.
			if (result [3].AsInt == -1) {

				//new game

				gameInfo = new Dino_Game (-1, selectedMap, 60d, 60d);

				if (result [2].AsInt != -1) {

					var playerArray = result [2].AsArray;

					for (int j = 0; j < playerArray.Count; j++) {

                        Debug.LogWarning("Start game Data Player Data For Loop : " + j);

						var player = playerArray [j].AsArray;

						// Seat constructor order takes player element 3 first, then 0, the name
						// string at 1, then 2, 4, 5 and 6. The sit-in and continue-game paths use
						// the same order.
						Dino_SeatInfo s = new Dino_SeatInfo (
							player[3].AsInt,
							player[0].AsInt,
							(string)player[1],
							player[2].AsInt,
							(double)player[4].AsDouble,
							(float)player[5].AsFloat,
                            player[6].AsInt
                        );

						seatInfo.Add (s);
					}
				}
			} else {
				//continue game
				double srvDateDouble = result [3].AsArray [0].AsArray [1].AsDouble;
				// The timing array is [t0, server time, map]; for example, server time 1500.0 with
				// t0 1200.0 gives a fish time of 300.0.
				double calculatedFishTime = (srvDateDouble - result [3].AsArray [0].AsArray [0].AsDouble);

				gameInfo = new Dino_Game (1, result [3].AsArray [0].AsArray [2].AsInt, srvDateDouble, calculatedFishTime);

				//fish list
				var fishArray = result [3].AsArray [1].AsArray;
				for (int i = 0; i < fishArray.Count; i++) {
					var fish = fishArray [i].AsArray;

					double aliveTimeDouble = fish [3].AsDouble;

					// Only fish whose alive time (element 3) exceeds gameInfo.curGameTime are
					// rebuilt; the rest are dropped.
					if (aliveTimeDouble > gameInfo.curGameTime) {
						Dino_TargetObject t = new Dino_TargetObject (
							fish [0].AsInt, //groupId
							(string)fish [1], //slot name
							new Vector2 ((float)fish [2].AsArray [0].AsFloat, (float)fish [2].AsArray [1].AsFloat), //pos
							aliveTimeDouble,
							(double)fish [4].AsDouble
						);

						List<Dino_TargetObject.TargetInfo> tInfo = new List<Dino_TargetObject.TargetInfo> ();
						var tInfoArray = fish [5].AsArray;
						// The number of parts read from fish[5] comes from DinoGameInfo.groupInfo
						// for the group id, not from the array length, so the two must agree.
						int tLength = DinoGameInfo.groupInfo [t.groupId];
						for (int j = 0; j < tLength; j++) {
							Dino_TargetObject.TargetInfo temp = new Dino_TargetObject.TargetInfo (
								tInfoArray [j].AsArray [0].AsInt,
								tInfoArray [j].AsArray [1].AsInt,
								(double)tInfoArray [j].AsArray [2].AsDouble);

							tInfo.Add (temp);
						}

						t.SetTargetInfo (tInfo.ToArray ());
						targetList.Add (t);
					}
				}

				// For player seat info
				if (result [2].AsInt != -1) {

					var playerArray = result [2].AsArray;

					for (int j = 0; j < playerArray.Count; j++) {

						Debug.LogWarning ("Start game Data Player Data For Loop : " + j);

						var player = playerArray [j].AsArray;


						Dino_SeatInfo s = new Dino_SeatInfo (
							player [3].AsInt,
							player [0].AsInt,
							(string)player [1],
							player [2].AsInt,
							(double)player [4].AsDouble,
							(float)player [5].AsFloat,
                            player [6].AsInt
                        );

						seatInfo.Add (s);
					}
				}
			}

			Debug.LogWarning("Start game Data : " + seatInfo.Count);

			// The game controller is initialised with this player's id, and a sit request follows
			// immediately.
			gameHandler.InitGame (gameInfo, targetList, seatInfo, _id);

			// complete return do sit in
			OnRequestSitTable();
		}


		public void OnReceiveSitInData(JSONNode jsonResult)
		{

			var result = jsonResult ["eventData"].AsArray;

			// Return code 0 means seated; any other code is passed unchanged to ReceiveSitInFail.
			int retCode = result [0].AsInt;

			if (retCode == 0) {

				var player = result [1].AsArray;

				Dino_SeatInfo s = new Dino_SeatInfo (
					player[3].AsInt,
					player[0].AsInt,
					(string)player[1],
					player[2].AsInt,
					(double)player[4].AsDouble,
                    (float)player[5].AsFloat,
                    player[6].AsInt
				);

				// Another player's sit-in forwards the previously stored seat, not theirs.
				if (s.playerId == _id) {
					_playerSeatNum = s.seatId;
				}

				gameHandler.OnReceivePlayerSitIn (s, _playerSeatNum);
			} else {
				gameHandler.ReceiveSitInFail (retCode);
			}
		}

		public void OnReceiveRoundUpdateData(JSONNode jsonResult)
		{
			var result = jsonResult ["eventData"].AsArray;

			int toggle = result [0].AsInt;

			gameHandler.ReceiveRoundUpdate (toggle);
		}

		public void OnReceiveFireinfo(JSONNode jsonResult)
		{
			var result = jsonResult ["eventData"].AsArray;

			// The element order is not sequential: element 2 is the second argument and element 1
			// the third. Element 5 also feeds the credit update for player element 0.
			Dino_GunShoot g = new Dino_GunShoot (
				result[0].AsInt,
				result[2].AsInt,
				(float) result[1].AsFloat,
				(double) result[3].AsDouble,
				result[4].AsInt,
                (double) result[5].AsDouble
			);

			gameHandler.UpdateAllGunShoot (g);
			gameHandler.UpdatePlayerCredit (new Dino_PlayerCredit (result [0].AsInt, (double) result [5].AsDouble, 0));
		}

		public void OnReceiveFishStatus(JSONNode jsonResult)
		{
			var result = jsonResult ["eventData"].AsArray;

			int playerId = result [0].AsInt;
			int shootId = result [1].AsInt;
			double currentCredit = (double) result[2].AsDouble;
			// Reads the same element as shootId, widened to long for ReceiveSpecialWeapon.
			long tempId = result[1].AsInt;

			int isSpecialWeapon = -1;

			var fishList = result [3].AsArray;

			List<Dino_TargetObject.TargetInfo> hitFishList = new List<Dino_TargetObject.TargetInfo> ();

			// Each hit entry has its alive flag at index 3 (1 means alive). Only the first dead
			// target whose type maps to a weapon sets isSpecialWeapon; later entries are not
			// checked, because the value is then above zero.
			for (int i = 0; i < fishList.Count; i++) {
				var info = fishList [i];
				Dino_TargetObject.TargetInfo d = new Dino_TargetObject.TargetInfo (
					info[0].AsInt,
					info[1].AsInt,
					info[2].AsInt,
					(info[3].AsInt==1 ? true : false),
					(double) info[4].AsDouble
				);

				hitFishList.Add (d);

				if (d.isAlive == false && isSpecialWeapon < 0) {
					isSpecialWeapon = VarifyIsSpecialWeapon (d.targetType);
				}
			}

			gameHandler.UpdateFishDeath (playerId, shootId, currentCredit, hitFishList.ToArray ());
			gameHandler.UpdatePlayerCredit (new Dino_PlayerCredit (playerId, currentCredit, 0));

			// For the local player, a special-weapon award also sends a shot with weapon type 6
			// through UpdateGunShoot, built from playerId, the weapon, 0f and 10d.
			if (isSpecialWeapon > 0) {
				gameHandler.ReceiveSpecialWeapon (tempId, isSpecialWeapon, (playerId == _id));

				if (playerId == _id) {
					UpdateGunShoot (new Dino_GunShoot (playerId, isSpecialWeapon, 0f, 10d));
				}
			}
		}

		public void OnReceivePlayerLeave(JSONNode jsonResult)
		{
			var result = jsonResult ["eventData"].AsArray;

			// eventData is [remaining count, seat id].
			int remain 		= result [0].AsInt;
			int seatId 		= result [1].AsInt;

			gameHandler.OnReceiveTablePlayerLeave (seatId, remain, 0);
		}

		public void OnReceiveFishList(JSONNode jsonResult)
		{
			var result = jsonResult ["eventData"].AsArray;

			Dino_Game gameInfo;
			List<Dino_TargetObject> fishList = new List<Dino_TargetObject> ();

			// Fish entries use the same layout as the start-game list, but none are filtered by
			// alive time.
			var fishArray = result [1].AsArray;
			for (int i = 0; i < fishArray.Count; i++) {
				var fish = fishArray [i].AsArray;

				Dino_TargetObject t = new Dino_TargetObject (
					fish[0].AsInt, //groupId
					(string)fish[1], //slot name
					new Vector2((float)fish[2].AsArray[0].AsFloat, (float)fish[2].AsArray[1].AsFloat), //pos
					(double)fish[3].AsDouble,
					(double)fish[4].AsDouble
				);

				List<Dino_TargetObject.TargetInfo> tInfo = new List<Dino_TargetObject.TargetInfo> ();
				var tInfoArray = fish [5].AsArray;
				int tLength = DinoGameInfo.groupInfo [t.groupId];
				for (int j = 0; j < tLength; j++) {
					Dino_TargetObject.TargetInfo temp = new Dino_TargetObject.TargetInfo (
						tInfoArray[j].AsArray[0].AsInt,
						tInfoArray[j].AsArray[1].AsInt,
						(double)tInfoArray[j].AsArray[2].AsDouble);

					tInfo.Add (temp);
				}

				t.SetTargetInfo (tInfo.ToArray());
				fishList.Add (t);
			}

			// The header result[0] is [arrival code, t0, server time, map], and fish time is
			// server time minus t0.
			double srvDateDouble = result [0].AsArray [2].AsDouble;
			double calculatedFishTime = (srvDateDouble - result [0].AsArray [1].AsDouble);

			gameInfo = new Dino_Game (1, result [0].AsArray [3].AsInt, srvDateDouble, calculatedFishTime);

			int arrivalCode = result [0].AsArray [0].AsInt;

			// Code 0 begins a new round and resets bulletId; code 1 appends a batch; any other
			// code builds the list but delivers nothing.
			if (arrivalCode == 0) {
				// new session
				bulletId = 0;
				gameHandler.OnGameRoundUpdate (fishList, gameInfo);
			} else if (arrivalCode == 1) {
				// next batch fish
				gameHandler.ReceiveNextBatchFish (fishList, gameInfo);
			}
		}

		private void OnReceiveGunType(JSONNode jsonResult)
		{
			var result = jsonResult ["eventData"].AsArray;

			Dino_GunTypeChanged g = new Dino_GunTypeChanged (
				result [0].AsInt,
				result [1].AsInt
			);

			gameHandler.UpdateAllGunType (g);
		}

		public void OnRequestJoinTable(int tableId)
		{
			Debug.LogWarning ("Request Join Table");
			// Request ids follow the incoming numbering: group "1" for lobby requests and "2" for
			// in-game requests.
			SendSocketRequestData ("1", "1", tableId.ToString (), null, null, false);
		}

		public void OnRequestJoinTable(int mapId, int tableId) {
			// This overload sends nothing to the server; it records the map and reports success
			// with 0 to the lobby.
			selectedMap = mapId; // map ID from lobby
			Debug.Log (selectedMap);
			lobbyHandler.OnReceiveJoinTableSuccess (0);

			//have no case for multiple maps
		}

		public void OnRequestTableList(int categoryId)
		{
			Debug.LogWarning ("Request Table List");
			SendSocketRequestData ("1", "2", categoryId.ToString (), null, null, false);
		}

		public void OnRequestSitTable()
		{
			Debug.LogWarning ("Request Sit Table");
			SendSocketRequestData ("2", "1", null, null, null, false);
		}

		public void UpdateGunShoot(Dino_GunShoot gunShoot) {
			// Shot fields and the current bulletId are sent as strings; bulletId itself is not
			// changed here.
			SendSocketRequestData ("2", "4", 
				gunShoot.shootAngle.ToString (),
				gunShoot.gunType.ToString (),
				gunShoot.betAmount.ToString (),
				bulletId.ToString (),
				false
			);
		}

		public void UpdateHitedFishes(int[] hittedFish, int weaponType, long shootId)
		{
			if (hittedFish.Length > 0) {

				// Builds a bracketed list, e.g. {4,7,9} becomes "[4,7,9]" and {5} becomes "[5]".
				// An empty array is only logged, and nothing is sent.
				string arryStr = "[";
				for (int i = 0; i < hittedFish.Length; i++) {
					arryStr += hittedFish [i].ToString ();
					if (i < hittedFish.Length - 1) {
						arryStr += ",";
					} else {
						arryStr += "]";
					}
				}

				SendSocketRequestData ("2", "5",
					shootId.ToString (),
					arryStr,
					null,
					false);

			} else {
				Debug.LogWarning ("Fish Array is empty");
			}
		}

		public void OnRequestLeaveTable()
		{
			Debug.Log ("Leave Table");
			SendSocketRequestData ("2", "3", null, null, null, false);
		}

		public void UpdateGunType(Dino_GunTypeChanged gunChanged)
		{
			Debug.Log ("Change Gun Type");
			SendSocketRequestData ("2", "6", null, null, null, false);
		}

		public void UpdateGunMove(Dino_GunMove gunMove)
		{

		}

		private int VarifyIsSpecialWeapon(int fishType) {
			// Target type 203 maps to weapon 6; every other type yields -1, which
			// OnReceiveFishStatus treats as no special weapon.
			if (fishType == 203) {
				return 6;
			} else {
				return -1;
			}
		}

		public void ChangeBetAmount(int betValue)
		{
			gameHandler.UpdateBetAmount (_id, betValue);
		}

		public override void OnSuspend()
		{
			Debug.Log ("Suspend");
			// Dropping gameImpl makes the next lobby registration look it up and initialise it
			// again.
			gameImpl = null;
		}

		protected override bool isLoginScene()
		{
			return false;
		}

		/*Socket Manager's Handler Section*/

			protected void UpdateConnectionRespondTime(double range) {
			// The response time reaches the lobby only; other controllers are not told.
			if (lobbyHandler != null) {
				lobbyHandler.OnUpdateServerRespondTime (range);
			}
		}

		protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState) {
			// Every registered connector that does not compare equal to null is told the close
			// reason and game state.
			foreach (IConnector connector in connectorList) {
				if (!connector.Equals(null)) {
					Debug.Log ("<color=orange>We're going to disconnect</color>");
					connector.OnConnectionClosed (type, gameState);
				}
			}
		}

		public override void OnCheckVersionFailed ()
		{
			if (loginHandler != null) {
				loginHandler.OnCheckVersionFailed ();
			}
		}

		public override void OnCheckVersionSuccess (int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
		{
			if (loginHandler != null) {
				loginHandler.OnCheckVersionSuccess (type, version, loginUrl, mainFrom, mainTo, downloadLink);
			}
		}

		public override void LoginSuccess ()
		{
			Debug.Log ("<color=cyan>On Login Success</color>");
		}

		public override void OnLoginFailed(GSConnectionErrorType typeId)
		{
			Debug.Log ("<color=cyan>On Login Success</color>");
		}

		public override void OnConnectingSocket()
		{
			Debug.Log ("<color=cyan>On Connecting Socket</color>");
		}

		public override void OnReconnecting()
		{
			// Ping-pong stops during reconnection, and gameImpl is released so the next lobby
			// registration fetches it again.
			DisablePingPong (false);
			gameImpl = null;
			Debug.Log ("<color=cyan>On Reconnecting</color>");
		}

		public override void OnRequestReconnect()
		{
			// The reconnect prompt goes to each registered controller (lobby, login and game), not
			// just one of them.
			if (lobbyHandler != null) {
				lobbyHandler.OnRequestReconnect ();
			}

			if (loginHandler != null) {
				loginHandler.OnRequestReconnect ();
			}

			if (gameHandler) {
				gameHandler.OnRequestReconnect ();
			}
		}

		public override void OnVerifying()
		{
			Debug.Log ("<color=cyan>On Verifying</color>");
		}

		public override void OnConnectSocketFailed()
		{
			Debug.Log ("<color=cyan>On Connect Socket Fail</color>");
		}

		public override void OnVerifyFailed()
		{
			Debug.Log ("<color=cyan>On Verify Fail</color>");
		}

		public override void OnConnectSocketSuccess()
		{
			Debug.Log ("<color=cyan>On Connect Socket Success</color>");
		}

		public override void OnVerifySuccess()
		{
			if (loginHandler != null) {
				// The login controller is told success with code 0, then ping-pong starts; its
				// replies arrive as system action "2" and reach OnReceiveSystemPong.
				loginHandler.OnSuccess (0);
			}
			EnabledPingPong ();
			Debug.Log ("<color=cyan>On Verify Success</color>");
		}

		public override void OnReconnectFail()
		{
			Debug.Log ("<color=cyan>On Reconnect Fail</color>");
		}

		public override void OnDisconnect(GSConnectionErrorType typeId)
		{
			// Ping-pong stops before connectors are told, and every connector receives
			// GSGameState.Disconnected.
			DisablePingPong (false);
			OnConnectionClosed (typeId, GSGameState.Disconnected);
			Debug.Log ("<color=cyan>On Disconnect</color>");
		}

		public override void OnReconnectSuccess()
		{
			Debug.Log ("<color=cyan>On Reconnect Success</color>");
		}

		/*Socket Manager's Handler Section*/

		public void CleanUp() {
			Debug.Log("Clean up");
			// The leave request is sent before the disconnect so it still goes over the open
			// socket; the object is then destroyed.
			OnRequestLeaveTable();

			socketManager.Disconnect (GSConnectionErrorType.USER_INITIATE_DISCONNECT);

			Destroy (gameObject);
		}

		public void ForceDisconnect() {
			// Unlike CleanUp, sends no leave request and keeps this object alive.
			socketManager.Disconnect (GSConnectionErrorType.USER_INITIATE_DISCONNECT);
			gameImpl = null;
		}

		public void BackToLobby()
		{
			Debug.LogWarning("Back To Dino Lobby Press");

			// Without integrateWithOneS, this leaves the table, disconnects and destroys the
			// manager; with it, control passes to gameImpl.BackToOneS, so gameImpl must be set at
			// that point.
			if (integrateWithOneS == false) {
				CleanUp ();
			} else {
				gameImpl.BackToOneS ();
			}
		}

		public void BackDinoLobby() {
			// Sends only the leave request; the connection and this manager stay alive.
			OnRequestLeaveTable ();
		}
	}
}
