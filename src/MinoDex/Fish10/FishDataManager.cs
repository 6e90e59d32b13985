// Joined from MinoDex.Fish4.FishDataManager (the family copy of the shared fish framework), namespace changed to MinoDex.Fish10; ChangeBetAmount returns the new bet; round sound named as in this family's FishSfxController.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeNo.Common.Data;
using RalmeNo.Common.Connection;
using SimpleJSON;
using UnityEngine.UI;
using OneSDK.StarterPack;

namespace MinoDex.Fish10
{
    /// <summary>
    /// Client side of the fish-game socket. Register ties the game controller and the connector
    /// list to it, InitGame opens the socket, and OnReceiveIncomingMessage routes each JSON message
    /// by "id" and "actionId". A parser then builds Game, TargetObject, SeatInfo or GunShoot values
    /// and hands them to gameHandler. Outgoing requests go through SendSocketRequestData as a
    /// category, an action and string parameters. The in-game parsers call gameHandler without a
    /// null check, so Register must have run with the arcade controller first. The last region
    /// drives gameHandler from random local data instead of the server.
    /// </summary>
    public class FishDataManager : DataManager
    {
        /// <summary>
        /// Chooses how Register sets up GameImpl: InitGame when set, StandaloneInitGame when not.
        /// </summary>
        [SerializeField] protected bool integrateWithOneS;

        protected GameImpl gameImpl;
        private FishGameController gameHandler;

        private string _username;
        private double _credit;
        private string _dateTime;

        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();
        private string lobbyMessage = string.Empty;
        private int _baseCurrType;
        private double _baseCurrRate;

        private int _playerCurrType;
        private double _playerCurrRate;

        /// <summary>
        /// _id, _avatarId and _countryCode keep -1 or "-1" until the connected message arrives.
        /// _playerSeatNum stays -1 until the local player's sit-in succeeds.
        /// </summary>
        private int _id = -1;
        private string _countryCode = "-1";
        private int _avatarId = -1;
        private int _playerSeatNum = -1;

        private int _betAmountIndex;
        /// <summary>
        /// Bet ladder of 12 steps that ChangeBetAmount walks through _betAmountIndex. The index
        /// starts at 0, a bet of 10. SimulateInit swaps in a 9-step ladder.
        /// </summary>
        private int[] _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };

        /// <summary>
        /// Starts at 0. ChangeWeaponType moves it to 1 on the first call and then cycles it from 1
        /// to 3.
        /// </summary>
        private int _weaponIndex;

        private List<IConnector> connectorList = new List<IConnector>();

        /// <summary>
        /// Lock object for UpdateGunShoot, so building a bullet id and sending its request happen
        /// as one step per call.
        /// </summary>
        UnityEngine.Object locker = new UnityEngine.Object();

        /// <summary>
        /// Last bullet id built by UpdateGunShoot. It is reset to 0 when a new round's fish list
        /// arrives.
        /// </summary>
        private long bulletId;
        /// <summary>
        /// 0 until start-game data gives a table id. OnReceiveTableList uses it to choose between a
        /// fresh join and a reconnect join.
        /// </summary>
        private int tableId;

        private int roomMul = 2;

        public Text debugText;

        public SampleGameHelper helper;

        public GameObject loginPanel;

        public DateTime dateTimeDc;
        /// <summary>
        /// With this set, OnRequestReconnect sends the player back to the lobby after more than 30
        /// s away, measured from dateTimeDc, which OnSuspend records.
        /// </summary>
        public bool isEnableDisconnectT;

        public override void Register(IConnector connector)
        {
            // Only the arcade controller becomes gameHandler and triggers GameImpl setup, and only
            // while gameImpl is still unset and a GameImpl exists in the scene. Every connector,
            // arcade or not, joins connectorList.
            if (connector is Fish_ArcadeGameController)
            {
                gameHandler = (FishGameController)connector;

                if (integrateWithOneS)
                {
                    if (gameImpl == null)
                    {
                        gameImpl = FindObjectOfType<GameImpl>();
                        if (gameImpl != null)
                            gameImpl.InitGame(this);
                    }
                }
                else
                {
                    if (gameImpl == null)
                    {
                        gameImpl = FindObjectOfType<GameImpl>();
                        if (gameImpl != null)
                            gameImpl.StandaloneInitGame(this);
                    }
                }
            }

            // Duplicates are skipped so that OnConnectionClosed tells each connector once.
            if(!connectorList.Contains(connector))
                connectorList.Add(connector);
        }

        /// <summary>
        /// Test login. Index 0, 1 and 2 each pick their own fixed player id, and any other value
        /// picks the fourth. The panel is then hidden and GameImpl is set up with InitGame if no
        /// earlier call found one.
        /// </summary>
        public void SelectPlayer(int i)
        {
            if(i == 0)
            {
                helper.playerId = "10000001";
            } 
            else if(i == 1)
            {
                helper.playerId = "10000002";
            }
            else if(i == 2)
            {
                helper.playerId = "10000003";
            }
            else
            {
                helper.playerId = "10000004";
            }

            loginPanel.SetActive(false);

            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
                if (gameImpl != null)
                    gameImpl.InitGame(this);
            }
        }

        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
                connectorList.Remove(connector);
        }

        public void InitGame(string ip, int port, string token)
        {
            if (debugText != null)
                debugText.text = "Connect Socket...";

            // Address, port and token go into base-class fields, url also taking the ip, before
            // the socket is opened.
            this.ip = ip;
            this.port = port;
            dtk = token;
            this.url = ip;

            socketManager.ConnectSocket(ip, port, token);
        }

        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            // The top-level "id" picks the channel: "0" is system, "1" is lobby and "2" is
            // in-game. Any other id is dropped without a log.
            var jsonResult = JSON.Parse(data);

            string receiveId = (string)jsonResult["id"];

            if (receiveId == "0") //system
            {
                ProcessSystemIncomingMessage(jsonResult);
            }
            else if (receiveId == "1") //lobby
            {
                ProcessLobbyIncomingMessage(jsonResult);
            }
            else if (receiveId == "2") //in-game
            {
                ProcessIngameIncomingMsg(jsonResult);
            }
        }

        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            // Unknown action ids are ignored here, and the lobby and in-game routers below do the
            // same.
            string actionId = (string)jsonResult["actionId"];

            if (actionId == "1") //connected
            {
                OnReceiveSystemConnected(jsonResult);
            }
            else if (actionId == "2") //pong
            {
                OnReceiveSystemPong(jsonResult);
            }
            else if (actionId == "3") //player update
            {
                OnReceivePlayerUpdate(jsonResult);
            }
            else if (actionId == "4") //maintenance
            {
                OnReceiveSystemMaintenance(jsonResult);
            }
        }

        private void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            // Everything is read from eventData, and the avatar is the first entry of its setting
            // array. The credit then goes to gameHandler's check when a handler is registered.
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            _dateTime = (string)jsonResult["eventData"]["serverDateTime"];
            _username = (string)jsonResult["eventData"]["username"];
            _id = jsonResult["eventData"]["id"].AsInt;
            _avatarId = jsonResult["eventData"]["setting"].AsArray[0].AsInt;
            _baseCurrType = jsonResult["eventData"]["baseCurrType"].AsInt;
            _baseCurrRate = jsonResult["eventData"]["baseCurrRate"].AsDouble;

            _playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
            _playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;

            _countryCode = (string)jsonResult["eventData"]["ctryCode"];

            if (gameHandler != null)
                gameHandler.CheckPlayerCredit(_credit);
        }

        private void OnReceiveSystemPong(JSONNode jsonResult)
        {
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        private void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            // Only the credit is read from a player update.
            _credit = jsonResult["eventData"]["credit"].AsDouble;

            if (gameHandler != null)
                gameHandler.OnPlayerCreditUpdate(_credit);
        }

        private void OnReceiveSystemMaintenance(JSONNode jsonResult)
        {
            // eventData is a four-entry array: a message id followed by three string parameters,
            // passed on unchanged.
            JSONArray json = jsonResult["eventData"].AsArray;
            int messageId = json[0].AsInt;
            string firstParam = json[1];
            string secondParam = json[2];
            string thirdParam = json[3];

            if (gameHandler != null)
                gameHandler.OnReceiveSystemMaintenance(messageId, firstParam, secondParam, thirdParam);
        }

        private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
            string actionId = (string)jsonResult["actionId"];

            if (actionId == "1") //table list
            {
                OnReceiveTableList(jsonResult);
            }
            else if (actionId == "3") //table reject join
            {
                OnReceiveTableRejectJoin(jsonResult);
            }
            else if (actionId == "4") //table list update
            {
                OnReceiveTableUpdate(jsonResult);
            }
            else if (actionId == "5") //room message
            {
                OnReceiveLobbyMessage(jsonResult);
            }
            else if (actionId == "6") //lobby state
            {
                OnReceiveLobbyState(jsonResult);
            }
        }

        private void OnReceiveTableList(JSONNode jsonResult)
        {

            // A table list triggers a join. With no table yet (tableId 0) it asks for table 1. If,
            // say, start data had given table 7, it sends a reconnect join for table 7.
            if (tableId == 0)
            OnRequestJoinTable(1);
            else
            OnRequestReconnectJoinTable(tableId);
        }

        private void OnReceiveTableRejectJoin(JSONNode jsonResult)
        {
            string eventData = (string)jsonResult["eventData"];

            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult);

            if (gameHandler != null)
                gameHandler.OnReceiveJoinTableReject(eventData);
        }

        private void OnReceiveTableUpdate(JSONNode jsonResult)
        {
            JSONArray jsonArray = jsonResult["eventData"].AsArray[0].AsArray;
        }

        private void OnReceiveLobbyMessage(JSONNode jsonResult)
        {
            lobbyMessage = jsonResult["eventData"].AsArray[0];
        }

        private void OnReceiveLobbyState(JSONNode jsonResult)
        {
            int lobbyState = jsonResult["eventData"].AsInt;

            // Only state 0 is acted on, and it kicks the player from the table.
            if (lobbyState == 0)
            {
                if (gameHandler != null)
                    gameHandler.OnRecieveTableKick();
            }
        }

        private void ProcessIngameIncomingMsg(JSONNode jsonResult)
        {
            string actionId = (string)jsonResult["actionId"];

            if (actionId == "1") //init game
            {
                OnReceiveStartGameData(jsonResult);
            }
            else if (actionId == "2") //Player sit-in
            {
                OnReceiveSitInData(jsonResult);
            }
            else if (actionId == "3") //Game Round Update
            {
                OnReceiveRoundUpdateData(jsonResult);
            }
            else if (actionId == "4") // Gun Shoot
            {
                OnReceiveFireinfo(jsonResult);
            }
            else if (actionId == "5") // Fish on Get Hit
            {
                OnReceiveFishStatus(jsonResult);
            }
            else if (actionId == "6") // Player Leaved
            {
                OnReceivePlayerLeave(jsonResult);
            }
            else if (actionId == "7") // Receive Fish List
            {
                OnReceiveFishList(jsonResult);
            }
            else if (actionId == "9") // On Gun Type Change
            {
                OnReceiveGunType(jsonResult);
            }
        }

        /// <summary>
        /// eventData layout: [0][1] is the table id, [2] the seat list or -1, and [3] either -1 or
        /// a pair of round times and fish groups. The table id is stored first, so a later table
        /// list reconnects to it.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            JSONArray jsonArray = jsonResult["eventData"].AsArray;
            Game receivedGame;
            List<TargetObject> receivedObj = new List<TargetObject>();
            List<SeatInfo> seatInfoArray = new List<SeatInfo>();

            tableId = jsonArray[0].AsArray[1].AsInt;

            if (jsonArray[3].AsInt == -1)
            {
                // -1 means no round is running. A placeholder Game is built and no fish or seats
                // are parsed, even if [2] carries seats.
                receivedGame = new Game(-1, -1, 60, 60);
            }
            else
            {
                debugText.text = string.Empty;

                // The round entry is [start, end, map]. Start 100 and end 400 give an end time of
                // 400 and a duration of 300.
                double gameEndTime = jsonArray[3].AsArray[0].AsArray[1].AsDouble;
                double gameDuration = gameEndTime - jsonArray[3].AsArray[0].AsArray[0].AsDouble;
                receivedGame = new Game(1, jsonArray[3].AsArray[0].AsArray[2].AsInt, gameEndTime, gameDuration);

                JSONArray fishArray = jsonArray[3].AsArray[1].AsArray;
                for (int i = 0; i < fishArray.Count; i++)
                {
                    JSONArray tempObj = fishArray[i].AsArray;
                    var appearTime = tempObj[3].AsDouble;
                    
                    
                    // Groups whose appear time is not after the game's curGameTime are left out of
                    // the list.
                    if (appearTime > receivedGame.curGameTime)
                    {
                        var obj = new TargetObject(tempObj[0].AsInt, tempObj[1], new Vector2(tempObj[2].AsArray[0].AsFloat, tempObj[2].AsArray[1].AsFloat), tempObj[3].AsDouble, tempObj[4].AsDouble);

                        List<TargetObject.TargetInfo> tempInfo = new List<TargetObject.TargetInfo>();
                        JSONArray unitArray = tempObj[5].AsArray;
                        // The unit count comes from FishGameInfo.groupInfo for the group id, not
                        // from the message, so the unit array must hold at least that many
                        // entries.
                        var unitCount = FishGameInfo.groupInfo[obj.groupId];

                        for (int unitIndex = 0; unitIndex < unitCount; unitIndex++)
                        {
                            // Each unit supplies id, type and a double from its first three
                            // entries, a fixed 0, and the first value of its fifth entry. Its
                            // fourth entry is not read.
                            var fishInfo = new TargetObject.TargetInfo(unitArray[unitIndex].AsArray[0].AsInt, unitArray[unitIndex].AsArray[1].AsInt, unitArray[unitIndex].AsArray[2].AsDouble, 0, unitArray[unitIndex].AsArray[4].AsArray[0].AsInt);
                            tempInfo.Add(fishInfo);
                        }

                        obj.SetTargetInfo(tempInfo.ToArray());
                        receivedObj.Add(obj);
                    }
                    
                }

                if (jsonArray[2].AsInt != -1)
                {
                    JSONArray playerInfoArray = jsonArray[2].AsArray; //player seat info

                    for (int i = 0; i < playerInfoArray.Count; i++)
                    {
                        Debug.LogWarning("Start game Data Player Data For Loop : " + i);

                        JSONArray psInfoArray = playerInfoArray[i].AsArray;
                        // Seat entries are reordered for SeatInfo: entry 3 is the seat, 0 the
                        // player id and 1 the name, followed by 2, 4, 5 and 6 in order.
                        var psInfo = new SeatInfo(psInfoArray[3].AsInt, psInfoArray[0].AsInt, psInfoArray[1], psInfoArray[2].AsInt, psInfoArray[4].AsDouble, psInfoArray[5].AsFloat, psInfoArray[6].AsDouble);
                        seatInfoArray.Add(psInfo);
                    }
                }
            }

            Debug.LogWarning("Start game Data : "+seatInfoArray.Count);

            // gameHandler receives the game before the sit request is sent.
            gameHandler.InitGame(receivedGame, receivedObj, seatInfoArray, _id);
            OnRequestSitTable();
        }

        public void OnReceiveSitInData(JSONNode jsonResult)
        {
            JSONArray jsonArray = jsonResult["eventData"].AsArray; //player seat info
            int status = jsonArray[0].AsInt;

            // Status 0 is success, with the seat entry at [1] read in the same order as in start
            // data. Any other status goes to ReceiveSitInFail unchanged.
            if (status == 0)
            {
                JSONArray psInfoArray = jsonArray[1].AsArray;
                SeatInfo psInfo = new SeatInfo(psInfoArray[3].AsInt, psInfoArray[0].AsInt, psInfoArray[1], psInfoArray[2].AsInt, psInfoArray[4].AsDouble, psInfoArray[5].AsFloat, psInfoArray[6].AsInt);

                // Only the local player's sit-in sets _playerSeatNum. Other players' sit-ins pass
                // the stored value, which is -1 until the local player sits.
                if (psInfo.playerId == _id)
                {
                    _playerSeatNum = psInfo.seatId;
                }

                gameHandler.OnReceivePlayerSitIn(psInfo, _playerSeatNum);

            }
            else
            {
                
                gameHandler.ReceiveSitInFail(status);
            }
        }

        public void OnReceiveRoundUpdateData(JSONNode jsonResult)
        {
            debugText.text = string.Empty;

            JSONArray jsonArray = jsonResult["eventData"].AsArray;
            int roundIndex = jsonArray[0].AsInt;

            gameHandler.ReceiveRoundUpdate(roundIndex);
        }

        public void OnReceiveFireinfo(JSONNode jsonResult)
        {
            JSONArray jsonArray = jsonResult["eventData"].AsArray; //gun shoot info

            // Fire entry mapping: [0] player id, [1] angle, [2] gun type, [3] bet, [4] shoot id,
            // [5] the player's credit. The credit also updates that player's credit display.
            GunShoot gunShoot = new GunShoot(jsonArray[0].AsInt, jsonArray[2].AsInt, jsonArray[1].AsFloat, jsonArray[3].AsDouble, jsonArray[4].AsLong, jsonArray[5].AsDouble);

            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdatePlayerCredit(jsonArray[0].AsInt, jsonArray[5].AsDouble);
        }

        public void OnReceiveFishStatus(JSONNode jsonResult)
        {
            JSONArray jsonArray = jsonResult["eventData"].AsArray;

            // eventData: [0] player id, [1] shoot id, [2] payout, [3] list of hit fish, [4] gun
            // type. Each fish entry has six fields. The fourth becomes true only when it equals 1,
            // and the sixth is kept as an array.
            int playerId = jsonArray[0].AsInt;
            int gunType = jsonArray[4].AsInt;
            long shootId = jsonArray[1].AsLong;
            double payOutValue = jsonArray[2].AsDouble;
            int specialWeapon = -1;
            JSONArray fishInfoArray = jsonArray[3].AsArray;
            List<TargetObject.TargetInfo> tempInfo = new List<TargetObject.TargetInfo>();

            for (int i = 0; i < fishInfoArray.Count; i++)
            {
                JSONNode tempFishInfo = fishInfoArray[i];
                var fishInfo = new TargetObject.TargetInfo(tempFishInfo[0].AsInt, tempFishInfo[1].AsInt, tempFishInfo[2].AsInt, tempFishInfo[3].AsInt == 1 ? true : false, tempFishInfo[4].AsDouble, tempFishInfo[5].AsArray);

                tempInfo.Add(fishInfo);
                // Among the dead fish, the first whose type maps to a weapon sets it. A dead type
                // 203 gives 6. Any other type keeps -1 and the search goes on.
                if (!fishInfo.isAlive && specialWeapon < 0)
                    specialWeapon = VarifyIsSpecialWeapon(fishInfo.targetType);
            }

            gameHandler.UpdateFishDeath(playerId, gunType, payOutValue, tempInfo.ToArray());
            gameHandler.UpdatePlayerCredit(playerId, payOutValue);

            // Only a found weapon is announced, with a flag telling whether the killer is the
            // local player.
            if (specialWeapon > 0)
                gameHandler.ReceiveSpecialWeapon(shootId, specialWeapon, playerId == _id);
        }

        public void OnReceivePlayerLeave(JSONNode jsonResult)
        {
            JSONArray jsonArray = jsonResult["eventData"].AsArray;
            int gameState = jsonArray[0].AsInt;
            int playerId = jsonArray[1].AsInt;

            // eventData is [game state, player id], and the third argument is passed as 0.
            gameHandler.OnReceiveTablePlayerLeave(gameState, playerId, 0);
        }

        public void OnReceiveFishList(JSONNode jsonResult)
        {
            JSONArray jsonArray = jsonResult["eventData"].AsArray;
            Game receivedGame;
            List<TargetObject> receivedObj = new List<TargetObject>();
            // eventData: [0] is [update type, start, end, map] and [1] holds the fish groups.
            // Unlike start data, no group is skipped by appear time.
            JSONArray fishArray = jsonArray[1].AsArray;

            for (int i = 0; i < fishArray.Count; i++)
            {
                JSONArray tempObj = fishArray[i].AsArray;
                var obj = new TargetObject(tempObj[0].AsInt, tempObj[1], new Vector2(tempObj[2].AsArray[0].AsFloat, tempObj[2].AsArray[1].AsFloat), tempObj[3].AsDouble, tempObj[4].AsDouble);

                List<TargetObject.TargetInfo> tempInfo = new List<TargetObject.TargetInfo>();
                JSONArray unitArray = tempObj[5].AsArray;
                var unitCount = FishGameInfo.groupInfo[obj.groupId];

                for (int unitIndex = 0; unitIndex < unitCount; unitIndex++)
                {
                    var fishInfo = new TargetObject.TargetInfo(unitArray[unitIndex].AsArray[0].AsInt, unitArray[unitIndex].AsArray[1].AsInt, unitArray[unitIndex].AsArray[2].AsDouble, 0, unitArray[unitIndex].AsArray[4].AsArray[0].AsInt);
                    tempInfo.Add(fishInfo);
                }

                obj.SetTargetInfo(tempInfo.ToArray());
                receivedObj.Add(obj);
            }

            var gameEndTime = jsonArray[0].AsArray[2].AsDouble;
            var gameDuration = gameEndTime - jsonArray[0].AsArray[1].AsDouble;
            receivedGame = new Game(1, jsonArray[0].AsArray[3].AsInt, gameEndTime, gameDuration);


            var updateType = jsonArray[0].AsArray[0].AsInt;
            // Update type 0 starts a round and resets bulletId. Type 1 adds a batch to the running
            // round. Any other value is dropped after parsing.
            if (updateType == 0) //Game Start Receive
            {
                bulletId = 0;
                gameHandler.OnGameRoundUpdate(receivedObj, receivedGame);
            }
            else if (updateType == 1) //Game Running Receive
            {
                gameHandler.ReceiveNextBatchFish(receivedObj, receivedGame);
            }
        }

        private void OnReceiveGunType(JSONNode jsonResult)
        {
            JSONArray jsonArray = jsonResult["eventData"].AsArray; // gun type change
            GunTypeChanged gunType = new GunTypeChanged(jsonArray[0].AsInt, jsonArray[1].AsInt);

            gameHandler.UpdateAllGunType(gunType);
        }

        public void OnRequestJoinTable(int tableId)
        {
            Debug.LogWarning("Request Join Table");
            // A join sends the table id and then -1. The reconnect join below sends a fixed 1 and
            // then the table id.
            SendSocketRequestData("1", "1", tableId.ToString(), "-1");

        }

        public void OnRequestReconnectJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", "1", tableId.ToString());
        }

        public void OnRequestTableList(int categoryId)
        {
            Debug.LogWarning("Request Table List");
            SendSocketRequestData("1", "2", categoryId.ToString());

        }

        public void OnRequestSitTable()
        {
            Debug.LogWarning("Request Sit Table");
            SendSocketRequestData("2", "1");
        }


        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            // An empty hit list sends nothing. Ids are joined into a bracketed list, so {5, 9}
            // becomes "[5,9]", and sent with the shoot id.
            if (hittedFish.Length > 0)
            {
                string fishIdString = "[";

                for (int i = 0; i < hittedFish.Length; i++)
                {
                    fishIdString = fishIdString + hittedFish[i];

                    if (i < hittedFish.Length - 1)
                        fishIdString = fishIdString + ",";
                    else
                        fishIdString = fishIdString + "]";
                }

                SendSocketRequestData("2", "5", shootId.ToString(), fishIdString);
            }
        }

        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock (locker)
            {
                // The id is local time written as a 19-digit number, from the year down to five
                // digits of second fractions. The lock keeps two calls from interleaving their ids
                // and sends.
                bulletId = Convert.ToInt64(DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                GunShoot tempGunShoot = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0);

                // Gun type 2 sends two shots with ids bulletId + 1 and bulletId + 2. Other types
                // send one shot with bulletId itself.
                if (gunShoot.gunType == 2)
                {
                    SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), (bulletId + 1).ToString());
                    SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), (bulletId + 2).ToString());
                }
                else
                {
                    SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());
                }

                // The local shot goes to UpdateOwnShoot at once, built with bulletId and 0 as its
                // last value.
                gameHandler.UpdateOwnShoot(tempGunShoot);
            }
        }

        public void OnRequestLeaveTable()
        {
            Debug.Log("Leave Table");
            SendSocketRequestData("2", "3");
        }

        public void UpdateGunType(GunTypeChanged gunChanged)
        {
            SendSocketRequestData("2", "6");
        }

        public void UpdateGunMove(GunMove gunMove)
        {
        }

        /// <summary>
        /// Only type 203 maps to a weapon, 6. All other types return -1.
        /// </summary>
        private int VarifyIsSpecialWeapon(int fishType)
        {
            if (fishType == 203)
            {
                return 6;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Moves by any step count and clamps at both ends. For example, from index 10 a change of
        /// +5 ends at 11, which is 10000.
        /// </summary>
        /// <summary>
        /// Returns the new bet (Fish10 PoolView passes it back to its caller).
        /// </summary>
        public int ChangeBetAmount(int changeValue)
        {
            // From index 0, a change of -1 gives -1, which clamps back to 0, a bet of 10.
            _betAmountIndex += changeValue;

            if (_betAmountIndex < 0)
                _betAmountIndex = 0;
            else if (_betAmountIndex >= _betAmountArray.Length)
                _betAmountIndex = _betAmountArray.Length - 1;

            // gameHandler gets the new bet under the local player id before the value is returned.
            gameHandler.UpdateBetAmount(_id, _betAmountArray[_betAmountIndex]);
            return _betAmountArray[_betAmountIndex];
        }

        public void ChangeWeaponType()
        {
            Debug.Log("Change Gun Type Func Called");

            // Cycles 1, 2, 3, 1. From the starting 0 the first call gives 1, and an index above 3
            // also falls back to 1.
            if (_weaponIndex < 3)
            {
                _weaponIndex += 1;
            }
            else
            {
                _weaponIndex = 1;
            }

            lastUseWeapon = _weaponIndex;

            // The change is announced under the local seat number, which is -1 until the player
            // has sat.
            gameHandler.UpdateAllGunType(new GunTypeChanged(_playerSeatNum, _weaponIndex));
        }

        public override void OnSuspend()
        {
            // Records when the app was suspended, and OnRequestReconnect measures the time away
            // from this.
            dateTimeDc = DateTime.Now;
            Debug.Log("Suspend");
        }

        protected override bool isLoginScene()
        {
            return false;
        }

        protected void UpdateConnectionRespondTime(double range)
        {
        }

        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            // Every registered connector is told first, then gameHandler disconnects.
            foreach (IConnector connector in connectorList)
            {
                if (!connector.Equals(null))
                {
                    Debug.Log("<color=orange>We're going to disconnect</color>");

                    connector.OnConnectionClosed(type, gameState);
                }
            }

            if (gameHandler != null)
                gameHandler.Disconnect();
        }

        #region Socket Event Data
        public override void OnCheckVersionFailed()
        {
        }

        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
        {
        }

        public override void LoginSuccess()
        {
            Debug.Log("<color=cyan>On Login Success</color>");

            debugText.text = "Login Success...";
        }

        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            Debug.Log("<color=cyan>On Login Success</color>");
            debugText.text = "Login Fail...";
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        public override void OnReconnecting()
        {
            Debug.Log("<color=cyan>On Reconnecting</color>");

            // A reconnect attempt disconnects the game controller first.
            if (gameHandler != null)
                gameHandler.Disconnect();
        }

        public override void OnRequestReconnect()
        {
            // dateTimeDc stays at DateTime.MinValue if OnSuspend never ran, so the gap is then
            // taken as zero.
            TimeSpan ts = dateTimeDc == DateTime.MinValue ? TimeSpan.Zero : DateTime.Now.Subtract(dateTimeDc);
            Debug.Log(ts.TotalSeconds);

            // For example, 45 s away with isEnableDisconnectT set goes back to the lobby. 45 s
            // with the flag cleared, or 20 s either way, asks for a new token.
            if (ts.TotalSeconds > 30 && isEnableDisconnectT)
            {
                //BACK TO DASHBOARD!

                if (gameHandler != null)
                    gameHandler.DisconnectBackLobby();
            }
            else
            {
                // GameImpl is looked up afresh here instead of using the gameImpl field.
                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                gameImpl.RequestNewToken();
            }
        }

        public override void OnVerifying()
        {
            Debug.Log("<color=cyan>On Verifying</color>");

            debugText.text = "Verifying...";
        }

        public override void OnConnectSocketFailed()
        {
            Debug.Log("<color=cyan>On Connect Socket Fail</color>");
            debugText.text = "Connect Socket Fail...";
        }

        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");
            debugText.text = "Verify Failed...";
        }

        public override void OnConnectSocketSuccess()
        {
            Debug.Log("<color=cyan>On Connect Socket Success</color>");
            debugText.text = "Connect Socket Success...";
        }

        public override void OnVerifySuccess()
        {
            // Ping-pong starts only after verification or a reconnect succeeds, and OnDisconnect
            // stops it.
            EnabledPingPong();
            Debug.Log("<color=cyan>On Verify Success</color>");
            debugText.text = "Verify Success...";
        }

        public override void OnReconnectFail()
        {
            Debug.Log("<color=cyan>On Reconnect Fail</color>");
        }

        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            // Ping-pong is stopped with false here, while CleanUp passes true.
            DisablePingPong(false);
            OnConnectionClosed(typeId, GSGameState.Disconnected);
            Debug.Log("<color=cyan>On Disconnect</color>");
            debugText.text = "Disconnected...";
        }

        public override void OnReconnectSuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Reconnect Success</color>");
        }
        #endregion

        private int lastUseWeapon = 1;
        public void CleanUp()
        {
            // Order: ping-pong stops, the leave request is sent while the socket is still open,
            // then the socket closes as a user-initiated disconnect and this object is destroyed.
            DisablePingPong(true);
            OnRequestLeaveTable();
            if (socketManager != null)
            {
                socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            }

            if (gameObject != null)
            {
                GameObject.Destroy(gameObject);
            }
        }


        #region Debug Simulate Functions
        /// <summary>
        /// Local simulation: these methods feed gameHandler random or fixed data in place of server
        /// messages.
        /// </summary>
        private void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
        }

        public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
            // After the shot, the gun goes back to lastUseWeapon under the local id.
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }

        private int[] singleGroup = new int[] { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };
        private void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
        {
            // Range(0, 5) gives 0 to 4, so the single-fish death below happens on about one call
            // in five.
            var randomResult = UnityEngine.Random.Range(0, 5);
            // Weapon ids above 3 count as boss weapons and kill every hit fish at once, except ids
            // 201 and 202. Each remaining id must be a key in fishDict.
            var isBossWeapon = (weaponId > 3) ? true : false;

            if (isBossWeapon)
            {
                List<TargetObject.TargetInfo> temp = new List<TargetObject.TargetInfo>();
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    if (hittedFish[i] != 201 && hittedFish[i] != 202)
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        // The payout is the bet times 1 to 9, so a bet of 10 gives 10 to 90.
                        fishDict[hittedFish[i]].setPayout(betValue * UnityEngine.Random.Range(1, 10));
                        temp.Add(fishDict[hittedFish[i]]);
                    }

                    gameHandler.UpdateFishDeath(_id, 1, _credit, temp.ToArray());
                }
            }

            if (randomResult == 1) //control how many times fish death
            {
                // Range(1, 21) gives 1 to 20, so a current bet of 10 gives 10 to 200.
                FishDeathInfo fishDeathInfo = new FishDeathInfo(_id, hittedFish[0], (_betAmountArray[_betAmountIndex]) * UnityEngine.Random.Range(1, 21));

                FishSfxController fis = FindObjectOfType<FishSfxController>();
                if (fis != null)
                {
                    fis.PlayLowFish();
                }

                // The first hit fish dies. Its payout is the passed bet times 1 to 9, while the
                // credit sent is the stored _credit.
                TargetObject.TargetInfo temp = fishDict[hittedFish[0]];
                temp.thisFishDeath();
                temp.setPayout(betValue * UnityEngine.Random.Range(1, 10));
                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { temp });

                // Hitting 201 equips gun type 4, and 202 equips type 5.
                if (hittedFish[0] == 201 || hittedFish[0] == 202) //special weapon gun
                {
                    var selectType = (hittedFish[0] == 201) ? 4 :
                        (hittedFish[0] == 202) ? 5 : 0;

                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, selectType));
                }
            }
        }

        private Dictionary<int, TargetObject.TargetInfo> fishDict;

        Game game;
        /// <summary>
        /// Runs the simulated round loop. SimulateInit starts (2, 1) after 2 s, which starts (2, 2)
        /// after 60 s, then (1, 1) with no wait, then (2, 0) after 5 s. (2, 0) calls SimulateInit
        /// again, so each cycle takes about 67 s.
        /// </summary>
        IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
        {


            yield return new WaitForSeconds(timeDelta);

            RoundUpdate tempRound = new RoundUpdate(roundIndex, roundPhase);
            gameHandler.UpdateRoundInfo(tempRound);

            if (roundIndex == 2 && roundPhase == 0)
            {
                SimulateInit();
            }
            else if (roundIndex == 2 && roundPhase == 1)
            {
                StartCoroutine(CountDown(2, 2, 60));
            }
            else if (roundIndex == 2 && roundPhase == 2)
            {
                StartCoroutine(CountDown(1, 1, 0));
            }
            else if (roundIndex == 1 && roundPhase == 1)
            {
                StartCoroutine(CountDown(2, 0, 5));
            }
        }

        private void SimulateInit()
        {
            // Rebuilds fishDict and picks a random map from 1 to 3, then creates 100 random groups
            // plus four map groups. Fish ids run upward from 0 and serve as the fishDict keys.
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();
            game = new Game(1, UnityEngine.Random.Range(1, 4), (60), (0));

            FishGameInfo.Init();

            List<TargetObject> simulatedObj = new List<TargetObject>();
            int fishUniqueId = 0;

            for (int i = 0; i < 100; i++)
            {
                // Range(0, 10) gives 0 to 9. Anything but 2, 3 or 4 becomes 1, so about seven in
                // ten groups are single fish.
                int groupId = UnityEngine.Random.Range(0, 10);
                if (groupId != 2 && groupId != 3 && groupId != 4)
                    groupId = 1;

                // Each group gets a name from "L0" to "L499", position (0, 0), an appear time of 0
                // to 59 and a fifth value of 10 to 19.
                simulatedObj.Add(new TargetObject(groupId, "L" + UnityEngine.Random.Range(0, 500), new Vector2(0, 0), UnityEngine.Random.Range(0, 60), UnityEngine.Random.Range(10, 20)));
                int unitCounter = FishGameInfo.groupInfo[groupId];
                TargetObject.TargetInfo[] infoArray = new TargetObject.TargetInfo[unitCounter];

                if (groupId == 1)
                {
                    // Range(1, Length) starts at the second entry, so a single fish is one of
                    // types 2 to 14 except 8.
                    infoArray[0] = new TargetObject.TargetInfo(fishUniqueId, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10);
                    fishDict.Add(fishUniqueId, infoArray[0]);
                    fishUniqueId += 1;
                }
                else if (groupId == 2)
                {
                    // Group 2 fills four slots and group 3 fills three, so groupInfo must give at
                    // least those counts or the array writes go out of range.
                    infoArray[0] = new TargetObject.TargetInfo(fishUniqueId, 1, 10);
                    fishDict.Add(fishUniqueId, infoArray[0]);
                    fishUniqueId += 1;

                    infoArray[1] = new TargetObject.TargetInfo(fishUniqueId, 1, 10);
                    fishDict.Add(fishUniqueId, infoArray[1]);
                    fishUniqueId += 1;

                    infoArray[2] = new TargetObject.TargetInfo(fishUniqueId, 1, 10);
                    fishDict.Add(fishUniqueId, infoArray[2]);
                    fishUniqueId += 1;

                    infoArray[3] = new TargetObject.TargetInfo(fishUniqueId, 1, 10);
                    fishDict.Add(fishUniqueId, infoArray[3]);
                    fishUniqueId += 1;
                }
                else if (groupId == 3)
                {
                    infoArray[0] = new TargetObject.TargetInfo(fishUniqueId, 2, 10);
                    fishDict.Add(fishUniqueId, infoArray[0]);
                    fishUniqueId += 1;

                    infoArray[1] = new TargetObject.TargetInfo(fishUniqueId, 2, 10);
                    fishDict.Add(fishUniqueId, infoArray[1]);
                    fishUniqueId += 1;

                    infoArray[2] = new TargetObject.TargetInfo(fishUniqueId, 1, 10);
                    fishDict.Add(fishUniqueId, infoArray[2]);
                    fishUniqueId += 1;
                }
                else if (groupId == 4)
                {
                    for (int fishUnitIndex = 0; fishUnitIndex < unitCounter; fishUnitIndex++)
                    {
                        infoArray[fishUnitIndex] = new TargetObject.TargetInfo(fishUniqueId, 8, 10);
                        fishDict.Add(fishUniqueId, infoArray[fishUnitIndex]);
                        fishUniqueId += 1;
                    }
                }
                

                simulatedObj[i].SetTargetInfo(infoArray);
            }

            // Map 1 keeps C and type 20, map 2 uses D and 21, and map 3 uses T and 22.
            string mapId = "C";
            int groupID = 20;
            if (game.mapId == 2)
            {
                mapId = "D";
                groupID = 21;
            }
            else if (game.mapId == 3)
            {
                mapId = "T";
                groupID = 22;
            }

            // Four extra groups sit at list indices 100 to 103. They are named by the map letter
            // plus 1 to 4, and each is filled with the map's type at group 1's unit count. These
            // fish are not added to fishDict.
            simulatedObj.Add(new TargetObject(1, mapId + 1, new Vector2(0, 0), UnityEngine.Random.Range(0, 60), 25));
            TargetObject.TargetInfo[] tempInfo;
            var tempUnit = FishGameInfo.groupInfo[1];

            tempInfo = new TargetObject.TargetInfo[tempUnit];
            for (int fishUnitIndex = 0; fishUnitIndex < tempUnit; fishUnitIndex++)
            {
                tempInfo[fishUnitIndex] = new TargetObject.TargetInfo(fishUniqueId, groupID, 10);

                fishUniqueId += 1;
            }

            simulatedObj[100].SetTargetInfo(tempInfo);



            simulatedObj.Add(new TargetObject(1, mapId + 2, new Vector2(0, 0), UnityEngine.Random.Range(0, 60), 25));
            tempInfo = new TargetObject.TargetInfo[tempUnit];
            for (int fishUnitIndex = 0; fishUnitIndex < tempUnit; fishUnitIndex++)
            {
                tempInfo[fishUnitIndex] = new TargetObject.TargetInfo(fishUniqueId, groupID, 10);
                fishUniqueId += 1;
            }

            simulatedObj[101].SetTargetInfo(tempInfo);



            simulatedObj.Add(new TargetObject(1, mapId + 3, new Vector2(0, 0), UnityEngine.Random.Range(0, 60), 25));
            tempInfo = new TargetObject.TargetInfo[tempUnit];
            for (int fishUnitIndex = 0; fishUnitIndex < tempUnit; fishUnitIndex++)
            {
                tempInfo[fishUnitIndex] = new TargetObject.TargetInfo(fishUniqueId, groupID, 10);
                fishUniqueId += 1;
            }

            simulatedObj[102].SetTargetInfo(tempInfo);



            simulatedObj.Add(new TargetObject(1, mapId + 4, new Vector2(0, 0), UnityEngine.Random.Range(0, 60), 25));
            tempInfo = new TargetObject.TargetInfo[tempUnit];
            for (int fishUnitIndex = 0; fishUnitIndex < tempUnit; fishUnitIndex++)
            {
                tempInfo[fishUnitIndex] = new TargetObject.TargetInfo(fishUniqueId, groupID, 10);
                fishUniqueId += 1;
            }
            simulatedObj[103].SetTargetInfo(tempInfo);

            List<GunInfo> gunList = new List<GunInfo>();
            gunList.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
            gunList.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
            gunList.Add(new GunInfo(2, "VipGun", 0.15f, 2));

            List<SeatInfo> seatList = new List<SeatInfo>();

            // The local player sits in seat 1 as player 1. _id is set to 1 only after InitGame has
            // already been called with 1.
            _playerSeatNum = 1;
            int initialBet = 250;
            gameHandler.InitGame(game, simulatedObj, seatList, 1);
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567, 0f, initialBet), _playerSeatNum);

            StartCoroutine(CountDown(2, 1, 2));

            _id = 1;

            // The ladder is replaced by nine steps. 250 is not among them, so the search leaves
            // the index at 0 and the bet at 10.
            _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };
            _betAmountIndex = 0;

            for (int amountIndex = 0; amountIndex < _betAmountArray.Length; amountIndex++)
            {
                if (_betAmountArray[amountIndex] == initialBet)
                {
                    _betAmountIndex = amountIndex;
                    break;
                }
            }

            gameHandler.PlayerChangeBetAmount(0);
        }

        private int swStartingId = 9999;
        private float swSpawnMinTime;
        private float swSpawnManTime = 5f;
        private float swSpawnInterval = 30;

        private List<int> swIdList;
        /// <summary>
        /// Ten spawn slots, 30 s apart. Each waits a random 0 to 5 s, picks 0, 1 or 2, and then
        /// waits out the rest of its 30 s. Slot 2 with a wait of 3 s appears at 3 + 5 + 60 = 68.
        /// </summary>
        private IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                float spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);

                yield return new WaitForSeconds(spawnTime);

                int rand = UnityEngine.Random.Range(0, 3);
                // 0 makes a type 201 fish and 1 a type 202 fish, each with id 9999 plus the slot
                // index.
                if (rand == 0)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3f, 5f)), spawnTime + 5 + (i * swSpawnInterval), 20);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 201, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (rand == 1)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3.5f, 4.5f)), spawnTime + 5 + (i * swSpawnInterval), 10);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 202, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }

                swIdList.Add(swStartingId + i);
                gameHandler.ReceiveSwObj(obj);


                yield return new WaitForSeconds(swSpawnInterval - spawnTime);
            }
        }

        private TargetObject obj;
        #endregion
    }
}
