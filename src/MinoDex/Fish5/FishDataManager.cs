/*
 * Routes JSON messages from a socket game server to a fish-shooting game controller and sends the
 * player's requests back. OnReceiveIncomingMessage parses each message with SimpleJSON and picks a
 * handler by its "id" and then its "actionId". The handlers update the local player's identity,
 * credit, seat and table, then pass parsed seats, targets and shots to gameHandler. Outgoing
 * requests go through SendSocketRequestData as event and action id strings plus string arguments.
 * The controller must be registered before the server's in-game messages arrive, and the system
 * "connected" message fills _id, which later sit-in and fish-status messages compare against. A
 * simulation region builds rounds and targets locally with coroutines instead of using the server.
 */
using System.Collections;
using System.Collections.Generic;
using RalmeNo.Common.Connection;
using OneSDK.StarterPack;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    /// <summary>
    /// Connection callbacks from the base class update debugText and turn ping-pong on or off. The
    /// message handlers keep the local player state that later outgoing requests rely on.
    /// </summary>
    public class FishDataManager : RalmeNo.Common.Data.DataManager
    {
        /// <summary>
        /// When true, Register starts GameImpl through InitGame; when false, through
        /// StandaloneInitGame.
        /// </summary>
        [SerializeField]
        protected bool integrateWithOneS;
        /// <summary>
        /// Looked up in the scene only while null, so once found neither Register nor SelectPlayer
        /// initialises it again.
        /// </summary>
        protected GameImpl gameImpl;
        /// <summary>
        /// Set by Register. Most in-game handlers call it without a null check, so it must be
        /// assigned before in-game messages are processed.
        /// </summary>
        private FishGameController gameHandler;

        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();

        private string lobbyMessage = string.Empty;

        /// <summary>
        /// Holds every connector passed to Register, with no duplicates; OnConnectionClosed
        /// notifies each entry in turn.
        /// </summary>
        private List<RalmeNo.Common.Connection.IConnector> connectorList = new List<RalmeNo.Common.Connection.IConnector>();

        private string _username;

        /// <summary>
        /// The local player's server id, taken from the connected message and -1 until then. The
        /// sit-in, fish-status and bet code compare or send it as the own id.
        /// </summary>
        private int _id = -1;
        private double _credit;
        private string _dateTime;
        private string _countryCode = "-1";

        private int _avatarId = -1;
        /// <summary>
        /// The local player's seat. It is -1 until a sit-in message carries a player id equal to
        /// _id.
        /// </summary>
        private int _playerSeatNum = -1;

        private int _baseCurrType;
        private double _baseCurrRate;

        private int _playerCurrType;
        private double _playerCurrRate;

        /// <summary>
        /// Twelve bet steps, selected by _betAmountIndex and clamped in ChangeBetAmount.
        /// SimulateInit replaces this array with a nine-step one.
        /// </summary>
        private int[] _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };
        private int _betAmountIndex;

        private int _weaponIndex;
        /// <summary>
        /// A shared lock object, so UpdateGunShoot and UpdateSlashGun never generate and send a
        /// shot id at the same time.
        /// </summary>
        private UnityEngine.Object locker = new UnityEngine.Object();
        /// <summary>
        /// Id of the latest outgoing shot, built from the local clock. OnReceiveFishList resets it
        /// to 0 when a new round's fish list arrives.
        /// </summary>
        private long bulletId = 0;

        /// <summary>
        /// Stays 0 until start-game data supplies a table id. OnReceiveTableList reads it to choose
        /// between a fresh join and a reconnect join.
        /// </summary>
        private int tableId = 0;
        public Text debugText;
        public SampleGameHelper helper;
        public GameObject loginPanel;

        /// <summary>
        /// Time of the most recent OnSuspend; OnRequestReconnect logs the seconds elapsed since
        /// then.
        /// </summary>
        public System.DateTime dateTimeDc;

        //  debug for tour
        public bool isEnableDisconnectT = false;

        public FishDataManager()
        {
        }


        /// <summary>
        /// Only the arcade controller type sets gameHandler and may start GameImpl. Other
        /// connectors are just added to connectorList. If GameImpl is not in the scene, gameImpl
        /// stays null, and the next arcade registration searches again.
        /// </summary>
        public override void Register(RalmeNo.Common.Connection.IConnector connector)
        {
            if (connector is Fish_ArcadeGameController)
            {
                gameHandler = (FishGameController)connector;

                if (integrateWithOneS)
                {
                    if (gameImpl == null)
                    {
                        this.gameImpl = GameObject.FindObjectOfType<GameImpl>();

                        if (gameImpl != null)
                        {
                            gameImpl.InitGame(this);
                        }
                    }
                }
                else
                {
                    if (gameImpl == null)
                    {
                        this.gameImpl = GameObject.FindObjectOfType<GameImpl>();

                        if (gameImpl != null)
                        {
                            gameImpl.StandaloneInitGame(this);
                        }
                    }
                }
            }

            if (!connectorList.Contains(connector))
            {
                connectorList.Add(connector);
            }
        }

        /// <summary>
        /// Chooses helper.playerId from a fixed set by index; any index other than 0, 1 or 2 falls
        /// through to the last entry. It then hides the login panel and starts GameImpl through
        /// InitGame, regardless of integrateWithOneS, but only if gameImpl has not been found yet.
        /// </summary>
        public void SelectPlayer(int i)
        {
            if (i == 0)
                helper.playerId = "33737298";
            else if (i == 1)
                helper.playerId = "75107581";
            else if (i == 2)
                helper.playerId = "77453746";
            else
                helper.playerId = "55201755";

            loginPanel.SetActive(false);

            if (gameImpl == null)
            {
                this.gameImpl = GameObject.FindObjectOfType<GameImpl>();

                if (gameImpl != null)
                {
                    gameImpl.InitGame(this);
                }
            }
        }

        /// <summary>
        /// Removes the connector only if it is listed; gameHandler and gameImpl are left unchanged
        /// even when the controller itself is unregistered.
        /// </summary>
        public override void Unregister(RalmeNo.Common.Connection.IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
        }

        /// <summary>
        /// Stores the address, port and token on the inherited connection fields, with url taking
        /// the ip as well, before asking socketManager to connect. The later callbacks show their
        /// progress in debugText.
        /// </summary>
        public void InitGame(string ip, int port, string token)
        {
            debugText.text = "Connect Socket...";
            this.ip = ip;
            this.port = port;
            this.dtk = token;
            this.url = ip;

            socketManager.ConnectSocket(ip, port, token);
        }

        /// <summary>
        /// Unlike InitGame, this does not overwrite the stored ip, port, url or token; it passes
        /// the arguments straight to socketManager.
        /// </summary>
        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }
        #region OnReceiveIncomingMessage
        /// <summary>
        /// The "id" field selects the group: "0" for system, "1" for lobby, "2" for in-game. Any
        /// other value, or a missing id, is ignored. The restore flag is not used here.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            var jsonResult = JSON.Parse(data);
            var eventBatch = (string)jsonResult["id"];

            if (eventBatch == "0")
            {
                ProcessSystemIncomingMessage(jsonResult);
            }
            else if (eventBatch == "1")
            {
                ProcessLobbyIncomingMessage(jsonResult);
            }
            else if (eventBatch == "2")
            {
                ProcessIngameIncomingMsg(jsonResult);
            }
        }

        /// <summary>
        /// Action ids 1 to 4 map to connected, pong, player update and maintenance; any other
        /// action id is dropped.
        /// </summary>
        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            var actionId = (string)jsonResult["actionId"];

            if (actionId == "1")
            {
                OnReceiveSystemConnected(jsonResult);
            }
            else if (actionId == "2")
            {
                OnReceiveSystemPong(jsonResult);
            }
            else if (actionId == "3")
            {
                OnReceivePlayerUpdate(jsonResult);
            }
            else if (actionId == "4")
            {
                OnReceiveSystemMaintenance(jsonResult);
            }
        }

        /// <summary>
        /// Fills the local identity and currency state from eventData. This must run before sit-in
        /// messages, or _playerSeatNum is never matched.
        /// </summary>
        private void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            this._credit = jsonResult["eventData"]["credit"].AsDouble;
            this._dateTime = (string)jsonResult["eventData"]["serverDateTime"];
            this._username = (string)jsonResult["eventData"]["username"];
            this._id = jsonResult["eventData"]["id"].AsInt;
            // The avatar id is the first element of the "setting" array; an empty array would
            // yield no usable element here.
            this._avatarId = jsonResult["eventData"]["setting"].AsArray[0].AsInt;

            this._baseCurrType = jsonResult["eventData"]["baseCurrType"].AsInt;
            this._baseCurrRate = jsonResult["eventData"]["baseCurrRate"].AsDouble;

            this._playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
            this._playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;
            this._countryCode = (string)jsonResult["eventData"]["ctryCode"];


            // The controller checks the starting credit only if it is already registered; the
            // stored fields are set either way.
            if (gameHandler != null)
            {
                gameHandler.CheckPlayerCredit(_credit);
            }
        }


        /// <summary>
        /// Reports the base class's measured ping-pong time; the message content itself is not
        /// read.
        /// </summary>
        private void OnReceiveSystemPong(JSONNode jsonResult)
        {
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        /// <summary>
        /// Overwrites the cached credit with the server's value rather than adding to it, then
        /// tells the controller if it is registered.
        /// </summary>
        private void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            this._credit = jsonResult["eventData"]["credit"].AsDouble;

            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        /// <summary>
        /// eventData is a positional array: [0] duration as an int, then three strings for message,
        /// url and link at [1] to [3].
        /// </summary>
        private void OnReceiveSystemMaintenance(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            var maintenanceDuration = eventData[0].AsInt;
            var mesgArray = (string)eventData[1];
            var url = (string)eventData[2];
            var link = (string)eventData[3];

            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(maintenanceDuration, mesgArray, url, link);
            }

        }


        #endregion OnReceiveIncomingMessage

        #region LobbyOnReceiveMessage

        /// <summary>
        /// Handles lobby action ids 1, 3, 4, 5 and 6; action 2 and any others are ignored.
        /// </summary>
        private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
            var actionId = (string)jsonResult["actionId"];

            if (actionId == "1")
            {
                OnReceiveTableList(jsonResult);
            }
            else if (actionId == "3")
            {
                OnReceiveTableRejectJoin(jsonResult);
            }
            else if (actionId == "4")
            {
                OnReceiveTableUpdate(jsonResult);
            }
            else if (actionId == "5")
            {
                OnReceiveLobbyMessage(jsonResult);
            }
            else if (actionId == "6")
            {
                OnReceiveLobbyState(jsonResult);
            }

        }

        /// <summary>
        /// A table list triggers an automatic join: with tableId still 0 it joins table 1; after
        /// start-game data has set tableId, for example to 7, it sends a reconnect join for table 7
        /// instead.
        /// </summary>
        private void OnReceiveTableList(JSONNode jsonResult)
        {
            if (tableId == 0)
                OnRequestJoinTable(1);
            else
                OnRequestReconnectJoinTable(tableId);
        }

        /// <summary>
        /// eventData is read as a single string, logged together with the whole message and passed
        /// to the controller as the rejection reason.
        /// </summary>
        private void OnReceiveTableRejectJoin(JSONNode jsonResult)
        {
            var eventData = (string)jsonResult["eventData"];
            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult.ToString());
            if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(eventData);
            }
        }

        private void OnReceiveTableUpdate(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray[0].AsArray;
        }

        /// <summary>
        /// Keeps only the first element of the message array; later elements are dropped.
        /// </summary>
        private void OnReceiveLobbyMessage(JSONNode jsonResult)
        {
            var lobbyMessageArray = jsonResult["eventData"].AsArray;
            lobbyMessage = (string)lobbyMessageArray[0];
        }

        /// <summary>
        /// Only state 0 kicks the player from the table; other values are ignored.
        /// </summary>
        private void OnReceiveLobbyState(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsInt;
            if (eventData == 0)
            {
                if (gameHandler != null)
                {
                    gameHandler.OnRecieveTableKick();
                }
            }
        }



        #endregion LobbyOnReceiveMessage

        #region GameOnReceiveMessage

        /// <summary>
        /// In-game action ids 1 to 7 and 9 are handled; 8 and unknown ids are ignored.
        /// </summary>
        private void ProcessIngameIncomingMsg(JSONNode jsonResult)
        {
            var actionId = (string)jsonResult["actionId"];

            if (actionId == "1")
            {
                OnReceiveStartGameData(jsonResult);
            }
            else if (actionId == "2")
            {
                OnReceiveSitInData(jsonResult);
            }
            else if (actionId == "3")
            {
                OnReceiveRoundUpdateData(jsonResult);
            }
            else if (actionId == "4")
            {
                OnReceiveFireinfo(jsonResult);
            }
            else if (actionId == "5")
            {
                OnReceiveFishStatus(jsonResult);
            }
            else if (actionId == "6")
            {
                OnReceivePlayerLeave(jsonResult);
            }
            else if (actionId == "7")
            {
                OnReceiveFishList(jsonResult);
            }
            else if (actionId == "9")
            {
                OnReceiveGunType(jsonResult);
            }
        }

        /// <summary>
        /// Layout: eventData[0][1] is the table id, eventData[2] is the seat list or -1, and
        /// eventData[3] is -1 or the pair [game header, target list]. After the controller is
        /// initialised, a sit request is always sent, even in checking mode.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            Game game;
            List<TargetObject> targetObjList = new List<TargetObject>();
            List<SeatInfo> playerDataList = new List<SeatInfo>();


            // Saving the table id here lets a later table list reconnect to the same table instead
            // of joining table 1.
            tableId = eventData[0].AsArray[1].AsInt;
            //If Mode Is checking Mode
            if (eventData[3].AsInt == -1)
            {
                // Checking mode builds a placeholder game and skips both targets and seats, so the
                // controller receives two empty lists.
                game = new Game(-1, -1, 60, 60);
            }
            else
            {
                debugText.text = string.Empty;
                var curEndTime = eventData[3].AsArray[0].AsArray[1].AsDouble;
                // The header is [start, end, third value]; the current game time is end minus
                // start. For example, start 30 and end 120 give 90.
                var curGameTime = curEndTime - eventData[3].AsArray[0].AsArray[0].AsDouble;
                game = new Game(1, eventData[3].AsArray[0].AsArray[2].AsInt, curEndTime, curGameTime);

                var targetObjArray = eventData[3].AsArray[1].AsArray;

                for (int i = 0; i < targetObjArray.Count; i++)
                {
                    var tempTargetObj = targetObjArray[i].AsArray;

                    var serverEndTime = tempTargetObj[3].AsDouble;

                    // Only targets whose end time at [3] is later than curGameTime are kept. With
                    // curGameTime 90, a target ending at 85 is dropped and one ending at 95 is
                    // built.
                    if (serverEndTime > game.curGameTime)
                    {
                        TargetObject tempObj = new TargetObject(tempTargetObj[0].AsInt, (string)tempTargetObj[1], new Vector2(tempTargetObj[2].AsArray[0].AsFloat, tempTargetObj[2].AsArray[1].AsFloat), tempTargetObj[3].AsDouble, tempTargetObj[4].AsDouble);


                        List<TargetObject.TargetInfo> targetInfo = new List<TargetObject.TargetInfo>();
                        var tempTargetInfo = tempTargetObj[5].AsArray;
                        // The number of members read comes from FishGameInfo.groupInfo for the
                        // target's group, not from the length of the array, so the server must
                        // send at least that many entries.
                        for (int j = FishGameInfo.groupInfo[tempObj.groupId], ctr = 0; ctr < j; ctr++)
                        {
                            // The fourth argument is always 0, and the last argument is the first
                            // element of each member's nested array at [4].
                            TargetObject.TargetInfo target = new TargetObject.TargetInfo(tempTargetInfo[ctr].AsArray[0].AsInt, tempTargetInfo[ctr].AsArray[1].AsInt, tempTargetInfo[ctr].AsArray[2].AsDouble, 0, tempTargetInfo[ctr].AsArray[4].AsArray[0].AsInt);
                            targetInfo.Add(target);
                        }

                        tempObj.SetTargetInfo(targetInfo.ToArray());

                        targetObjList.Add(tempObj);
                    }
                }

                // The seat list is parsed only when it is not the -1 marker; each row is in the
                // same order as the sit-in data.
                if (eventData[2].AsInt != -1)
                {
                    var playerDataArray = eventData[2].AsArray;

                    for (int i = 0; i < playerDataArray.Count; i++)
                    {
                        Debug.LogWarning("Start game Data Player Data For Loop : " + i);
                        var tempSitdata = playerDataArray[i].AsArray;
                        // The SeatInfo constructor takes the seat id first, from row index 3, and
                        // the player id second, from row index 0.
                        SeatInfo tempSeatData = new SeatInfo(tempSitdata[3].AsInt, tempSitdata[0].AsInt, (string)tempSitdata[1], tempSitdata[2].AsInt, tempSitdata[4].AsDouble, tempSitdata[5].AsFloat, tempSitdata[6].AsDouble);
                        playerDataList.Add(tempSeatData);
                    }
                }
            }
            Debug.LogWarning("Start game Data : " + playerDataList.Count);
            // Assumes Register has already set gameHandler. _id comes from the connected message,
            // so it is -1 if that message has not arrived yet.
            gameHandler.InitGame(game, targetObjList, playerDataList, _id);
            OnRequestSitTable();
        }

        /// <summary>
        /// eventData[0] is a status code where 0 means success; any other value is passed on
        /// unchanged as the failure code.
        /// </summary>
        public void OnReceiveSitInData(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            var password = eventData[0].AsInt;

            if (password == 0)
            {
                var getTempPlayerData = eventData[1].AsArray; // 0 playerId , 1 playerName , 2 slotLvl , 3 seatId , 4 credits , 5 point , 6 curcType
                SeatInfo tempSeatInfo = new SeatInfo(getTempPlayerData[3].AsInt, getTempPlayerData[0].AsInt, (string)getTempPlayerData[1], getTempPlayerData[2].AsInt, getTempPlayerData[4].AsDouble, getTempPlayerData[5].AsFloat, getTempPlayerData[6].AsInt);

                // Every sit-in is forwarded, but only the one carrying the local id updates
                // _playerSeatNum. The controller also gets the current seat so it can tell its own
                // player from the others.
                if (tempSeatInfo.playerId == _id)
                {
                    _playerSeatNum = tempSeatInfo.seatId;
                }
                gameHandler.OnReceivePlayerSitIn(tempSeatInfo, _playerSeatNum);
            }
            else
            {
                gameHandler.ReceiveSitInFail(password);
            }
        }

        /// <summary>
        /// Only the phase at eventData[0] is forwarded; it also clears debugText.
        /// </summary>
        public void OnReceiveRoundUpdateData(JSONNode jsonResult)
        {
            debugText.text = string.Empty;
            var eventData = jsonResult["eventData"].AsArray;
            var roundPhase = eventData[0].AsInt;

            gameHandler.ReceiveRoundUpdate(roundPhase);
        }

        /// <summary>
        /// The GunShoot constructor takes eventData[2] before eventData[1]. eventData[0] is the
        /// player id and eventData[5] is the credit, which is also sent separately as that player's
        /// credit update.
        /// </summary>
        public void OnReceiveFireinfo(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            GunShoot tempGunShootInfo = new GunShoot(eventData[0].AsInt, eventData[2].AsInt, eventData[1].AsFloat, eventData[3].AsDouble, eventData[4].AsLong, eventData[5].AsDouble);
            gameHandler.UpdateAllGunShoot(tempGunShootInfo);
            gameHandler.UpdatePlayerCredit(eventData[0].AsInt, eventData[5].AsDouble);
        }

        /// <summary>
        /// eventData holds the player id, a weapon id read as a long, the credit earned, the
        /// per-target statuses and the bullet id at [4]. The local bulletId hides the field with
        /// the same name.
        /// </summary>
        public void OnReceiveFishStatus(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;

            var playerId = eventData[0].AsInt;
            var bulletId = eventData[4].AsInt;
            // Read as a long.
            long weaponId = eventData[1].AsLong;
            var earnCredit = eventData[2].AsDouble;
            int weaponType = -1;

            var fishStatusArray = eventData[3].AsArray;
            List<TargetObject.TargetInfo> fishStatus = new List<TargetObject.TargetInfo>();

            for (int i = 0; i < fishStatusArray.Count; i++)
            {
                JSONNode node = fishStatusArray[i];
                // A status node is [id, type, third int, flag equal to 1, double, array]; any flag
                // value other than 1 becomes false.
                TargetObject.TargetInfo tInfo = new TargetObject.TargetInfo(node[0].AsInt, node[1].AsInt, node[2].AsInt, node[3].AsInt == 1 ? true : false, node[4].AsDouble, node[5].AsArray);
                fishStatus.Add(tInfo);
                // Every target passed to the constructor with a false flag is checked until one
                // gives a non-negative weapon type, so the first target of type 203 in the list
                // decides the special weapon.
                if (!tInfo.isAlive && weaponType < 0)
                {
                    weaponType = VarifyIsSpecialWeapon(tInfo.targetType);
                }
            }

            gameHandler.UpdateFishDeath(playerId, bulletId, earnCredit, fishStatus.ToArray());
            gameHandler.UpdatePlayerCredit(playerId, earnCredit);

            // With no such target weaponType stays -1 and nothing is sent. The last argument tells
            // the controller whether the weapon belongs to the local player.
            if (weaponType > 0)
            {
                gameHandler.ReceiveSpecialWeapon(weaponId, weaponType, playerId == _id);
            }
        }

        /// <summary>
        /// eventData is [player id, seat id]; the third argument is always 0.
        /// </summary>
        public void OnReceivePlayerLeave(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            int id = eventData[0].AsInt, seatid = eventData[1].AsInt;
            gameHandler.OnReceiveTablePlayerLeave(id, seatid, 0);
        }

        /// <summary>
        /// Unlike the start-game handler, every target in the list is built, with no end-time
        /// filter. Member counts again come from FishGameInfo.groupInfo.
        /// </summary>
        public void OnReceiveFishList(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            Game tempGameInfo;

            List<TargetObject> targetObjList = new List<TargetObject>();

            var targetObjArray = eventData[1].AsArray;

            for (int i = 0; i < targetObjArray.Count; i++)
            {
                var tempTargetObj = targetObjArray[i].AsArray;
                TargetObject tempObj = new TargetObject(tempTargetObj[0].AsInt, (string)tempTargetObj[1], new Vector2(tempTargetObj[2].AsArray[0].AsFloat, tempTargetObj[2].AsArray[1].AsFloat), tempTargetObj[3].AsDouble, tempTargetObj[4].AsDouble);

                var tempTargetInfo = tempTargetObj[5].AsArray;
                List<TargetObject.TargetInfo> targetInfo = new List<TargetObject.TargetInfo>();

                for (int j = FishGameInfo.groupInfo[tempObj.groupId], ctr = 0; ctr < j; ctr++)
                {
                    TargetObject.TargetInfo target = new TargetObject.TargetInfo(tempTargetInfo[ctr].AsArray[0].AsInt, tempTargetInfo[ctr].AsArray[1].AsInt, tempTargetInfo[ctr].AsArray[2].AsDouble, 0, tempTargetInfo[ctr].AsArray[4].AsArray[0].AsInt);
                    targetInfo.Add(target);
                }

                tempObj.SetTargetInfo(targetInfo.ToArray());

                targetObjList.Add(tempObj);
            }

            // Header indices: [0] round id, [1] start, [2] end, [3] passed as the Game's second
            // argument, [4] ref id, [5] multiplier, [6] screen toggle. For example, end 60 and
            // start 15 give a current game time of 45.
            var curEndTime = eventData[0].AsArray[2].AsDouble;
            var curGameTime = curEndTime - eventData[0].AsArray[1].AsDouble;
            var curRefId = eventData[0].AsArray[4].AsInt;
            var curMultiplyer = eventData[0].AsArray[5].AsDouble;
            var curScreenToggle = eventData[0].AsArray[6].AsDouble;

            tempGameInfo = new Game(1, eventData[0].AsArray[3].AsInt, curEndTime, curGameTime, curRefId, curMultiplyer, curScreenToggle);
            var roundId = eventData[0].AsArray[0].AsInt;

            // Round id 0 starts a new round and resets the shot counter field; 1 appends a batch
            // of fish; any other value discards the list.
            if (roundId == 0)
            {
                bulletId = 0;
                gameHandler.OnGameRoundUpdate(targetObjList, tempGameInfo);
            }
            else if (roundId == 1)
            {
                gameHandler.ReceiveNextBatchFish(targetObjList, tempGameInfo);
            }
        }

        /// <summary>
        /// eventData is [first int, second int], passed to GunTypeChanged in that order.
        /// </summary>
        private void OnReceiveGunType(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;

            GunTypeChanged gunChanged = new GunTypeChanged(eventData[0].AsInt, eventData[1].AsInt);
            gameHandler.UpdateAllGunType(gunChanged);
        }
        #endregion GameOnReceiveMessage

        #region SendSocketRequest

        /// <summary>
        /// A fresh join puts the table id in the third slot and "-1" in the fourth.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            Debug.LogWarning("Request Join Table");
            SendSocketRequestData("1", "1", tableId.ToString(), "-1", null, false);
        }

        /// <summary>
        /// A reconnect join sends "1" in the third slot and the saved table id in the fourth, the
        /// reverse of a fresh join.
        /// </summary>
        public void OnRequestReconnectJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", "1", tableId.ToString(), null, false);
        }

        public void OnRequestTableList(int categoryId)
        {
            Debug.LogWarning("Request Table List");
            SendSocketRequestData("1", "2", categoryId.ToString());
        }

        /// <summary>
        /// Sent automatically after start-game data has been handed to the controller.
        /// </summary>
        public void OnRequestSitTable()
        {
            Debug.LogWarning("Request Sit Table");
            SendSocketRequestData("2", "1");
        }

        //eventId  2    actioneventId 5
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            // An empty hit list sends nothing. Otherwise the ids are joined into a JSON-style
            // array string, sent with the shot id; weaponId is not sent.
            if (hittedFish.Length > 0)
            {
                string fishArrayStr = "[";

                // The comma is added between ids and the bracket after the last one, so {4, 7}
                // becomes "[4,7]" and {9} becomes "[9]".
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    fishArrayStr += hittedFish[i].ToString();
                    if (i < hittedFish.Length - 1)
                    {
                        fishArrayStr += ",";
                    }
                    else
                    {
                        fishArrayStr += "]";
                    }
                }
                SendSocketRequestData("2", "5", shootId.ToString(), fishArrayStr);
            }
            else
            {
            }
        }

        //eventId  2    actioneventId 4
        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock (locker)
            {
                // The date-time format gives a 19-digit number, which fits in a long. Two shots
                // within the same format tick get the same id.
                bulletId = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfffff"));

                // The local copy uses the new id and a credit of 0. It is shown through
                // UpdateOwnShoot right away, without waiting for the server's fire echo.
                GunShoot gs = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0, gunShoot.fishId);
                SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());

                gameHandler.UpdateOwnShoot(gs);
            }
        }

        /// <summary>
        /// Sends the same fire request as UpdateGunShoot but shows no local shot; instead it
        /// returns the generated id so the caller can track it.
        /// </summary>
        public long UpdateSlashGun(GunShoot gunShoot)
        {
            lock (locker)
            {
                bulletId = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfffff"));

                GunShoot gs = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0, gunShoot.fishId);
                SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());
                return bulletId;
            }
        }

        //eventId 2    action Id 3
        public void OnRequestLeaveTable()
        {
            // CleanUp sends this before closing the socket, so the server receives it while the
            // connection is still open.
            Debug.Log("Leave Table");
            SendSocketRequestData("2", "3");
        }

        //eventId 2 actioneventId 6
        public void UpdateGunType(GunTypeChanged gunChanged)
        {
            // The request carries only the event and action ids.
            SendSocketRequestData("2", "6");
        }
        //eventId 2 actioneventId 7
        public void UpdateGunMove(GunMove gunMove)
        {

        }
        #endregion SendSocketRequest

        /// <summary>
        /// Maps a target type to a special weapon type: 203 gives 6, and anything else gives -1,
        /// which OnReceiveFishStatus treats as no weapon.
        /// </summary>
        private int VarifyIsSpecialWeapon(int fishType)
        {
            if (fishType == 203)//frozen Fish
            {
                return 6;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Moves the index by changeValue and clamps it to the array. For example, index 10 with +5
        /// becomes 15, which is clamped to 11 and gives a bet of 10000; index 0 with -1 stays 0 and
        /// gives 10. The result is shown locally and not sent to the server.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            _betAmountIndex += changeValue;

            if (_betAmountIndex < 0)
            {
                _betAmountIndex = 0;
            }
            else if (_betAmountIndex >= _betAmountArray.Length)
            {
                _betAmountIndex = _betAmountArray.Length - 1;
            }

            gameHandler.UpdateBetAmount(_id, _betAmountArray[_betAmountIndex]);
        }

        /// <summary>
        /// Cycles 1, 2, 3, 1: values below 3 go up by one, and 3 or higher wraps to 1. Starting
        /// from 0, the first call gives 1. The result is shown only for the local seat.
        /// </summary>
        public void ChangeWeaponType()
        {
            Debug.Log("Change Gun Type Func Called");
            if (_weaponIndex < 3)
            {
                _weaponIndex++;
            }
            else
            {
                _weaponIndex = 1;
            }
            lastUseWeapon = _weaponIndex;
            gameHandler.UpdateAllGunType(new GunTypeChanged(_playerSeatNum, _weaponIndex));
        }

        /// <summary>
        /// Set by ChangeWeaponType; SimulateSwFire uses it to restore the last chosen gun after a
        /// special-weapon shot.
        /// </summary>
        int lastUseWeapon = 1;

        /// <summary>
        /// Records the suspend time so that OnRequestReconnect can measure how long the app was
        /// away.
        /// </summary>
        public override void OnSuspend()
        {
            dateTimeDc = System.DateTime.Now;
            Debug.Log(dateTimeDc);
            Debug.Log("Suspend");
        }
        protected override bool isLoginScene()
        {
            return false;
        }
        protected void UpdateConnectionRespondTime(double range)
        {
        }

        /// <summary>
        /// Every registered connector that does not compare equal to null gets the close reason and
        /// state. After that, the controller is told to disconnect.
        /// </summary>
        protected void OnConnectionClosed(RalmeNo.Common.Connection.GSConnectionErrorType type, RalmeNo.Common.Connection.GSGameState gameState)
        {
            foreach (RalmeNo.Common.Connection.IConnector connector in connectorList)
            {
                if (!connector.Equals(null))
                {
                    Debug.Log("<color=orange>We're going to disconnect</color>");

                    connector.OnConnectionClosed(type, gameState);
                }
            }

            if (gameHandler != null)
            {
                gameHandler.Disconnect();
            }
        }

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

        /// <summary>
        /// The controller is disconnected as soon as a reconnect begins, before it is known whether
        /// the reconnect succeeds.
        /// </summary>
        public override void OnReconnecting()
        {
            Debug.Log("<color=cyan>On Reconnecting</color>");

            if (gameHandler != null)
            {
                gameHandler.Disconnect();
            }
        }

        /// <summary>
        /// Logs the seconds since the last OnSuspend and sends the controller back to the lobby. If
        /// OnSuspend never ran, dateTimeDc holds the default DateTime value.
        /// </summary>
        public override void OnRequestReconnect()
        {
            var getTimespan = System.DateTime.Now.Subtract(dateTimeDc);
            Debug.Log(getTimespan.TotalSeconds);
            if (gameHandler != null)
            {
                gameHandler.DisconnectBackLobby();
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

        /// <summary>
        /// Ping-pong starts only after verification; OnReceiveSystemPong then reports its timing.
        /// </summary>
        public override void OnVerifySuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Verify Success</color>");
            debugText.text = "Verify Success...";
        }

        public override void OnReconnectFail()
        {
            Debug.Log("<color=cyan>On Reconnect Fail</color>");
        }

        /// <summary>
        /// Stops ping-pong, then notifies every connector with the Disconnected state before
        /// updating the status text.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            DisablePingPong(false);
            OnConnectionClosed(typeId, RalmeNo.Common.Connection.GSGameState.Disconnected);
            Debug.Log("<color=cyan>On Disconnect</color>");

            debugText.text = "Disconnected...";
        }

        /// <summary>
        /// Ping-pong starts again after a reconnect, because OnDisconnect turned it off.
        /// </summary>
        public override void OnReconnectSuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Reconnect Success</color>");
        }

        /// <summary>
        /// The order matters: stop ping-pong, send the leave request while the socket is still
        /// open, close the socket as a user-initiated disconnect, and destroy this object last.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);
            OnRequestLeaveTable();
            if (socketManager != null)
            {
                socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            }

            if (this.gameObject != null)
            {
                GameObject.Destroy(this.gameObject);
            }
        }
        #region Simulation

        /// <summary>
        /// Maps simulated target ids to their info. SimulateInit and SimulateSuperWeapon fill it,
        /// and SimulateFishDeath looks targets up in it.
        /// </summary>
        private Dictionary<int, TargetObject.TargetInfo> fishDict;
        private Game game;

        private void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
        }
        /// <summary>
        /// Shows the shot, then restores the gun type for the local id to lastUseWeapon.
        /// </summary>
        public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }
        /// <summary>
        /// hittedFish must hold at least one id present in fishDict. Any weapon id above 3 follows
        /// the frozen path, and a separate one-in-five roll can kill the first hit target.
        /// </summary>
        private void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
        {
            int frozenFishChecker = UnityEngine.Random.Range(0, 5);
            // On the frozen path, each hit id except 201 and 202 is marked dead with a payout of
            // betValue times 1 to 9. The controller is updated after each id with the list built
            // so far.
            bool isFrozenFish = weaponId > 3 ? true : false;

            if (isFrozenFish)
            {
                List<TargetObject.TargetInfo> settleInfo = new List<TargetObject.TargetInfo>();

                for (int i = 0; i < hittedFish.Length; i++)
                {
                    if (hittedFish[i] != 201 && hittedFish[i] != 202)
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        fishDict[hittedFish[i]].setPayout(betValue * UnityEngine.Random.Range(1, 10));
                        settleInfo.Add(fishDict[hittedFish[i]]);
                    }

                    gameHandler.UpdateFishDeath(_id, 1, _credit, settleInfo.ToArray());
                }
            }

            // Random.Range(0, 5) returns 0 to 4, so the check passes with a chance of one in five.
            if (frozenFishChecker == 1)
            {
                FishDeathInfo fishDeathInfo;

                fishDeathInfo = new FishDeathInfo(_id, hittedFish[0], _betAmountArray[_betAmountIndex] * UnityEngine.Random.Range(1, 21));

                FishSfxController tempFishSfxController = GameObject.FindObjectOfType<FishSfxController>();
                TargetObject.TargetInfo tempTarget = fishDict[hittedFish[0]];

                tempTarget.thisFishDeath();
                tempTarget.setPayout(betValue * UnityEngine.Random.Range(1, 10));

                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { tempTarget });

                if (hittedFish[0] == 201 || hittedFish[0] == 202)
                {
                    // Killing target 201 gives gun type 4 and 202 gives gun type 5, set for the
                    // local id.
                    int wepaonType = hittedFish[0] == 201 ? 4 : hittedFish[0] == 202 ? 5 : 0;
                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, wepaonType));
                }
            }
        }

        /// <summary>
        /// Waits timeDelta seconds, reports the round state, then schedules the next step. After
        /// (2,1) comes (2,2) 60 seconds later, then (1,1) with no delay, then (2,0) 5 seconds
        /// later, which runs SimulateInit. SimulateInit schedules (2,1) again, so the cycle
        /// repeats.
        /// </summary>
        private IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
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
                StartCoroutine(CountDown(2, 2, 60.0f));
            }
            else if (roundIndex == 2 && roundPhase == 2)
            {
                StartCoroutine(CountDown(1, 1, 0.0f));
            }
            else if (roundIndex == 1 && roundPhase == 1)
            {
                StartCoroutine(CountDown(2, 0, 5.0f));
            }
        }

        /// <summary>
        /// Builds 100 random target groups plus four map groups, with ids numbered in order by
        /// targetCount. It then seats a local player, starts the countdown cycle and resets the bet
        /// steps.
        /// </summary>
        private void SimulateInit()
        {
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();

            // Random.Range(1, 4) returns 1 to 3, which selects one of the three map prefixes
            // below.
            game = new Game(1, UnityEngine.Random.Range(1, 4), 60, 0);

            FishGameInfo.Init();

            List<TargetObject> tempTargetObjList = new List<TargetObject>();
            int targetCount = 0;

            for (int i = 0; i < 100; i++)
            {
                // Draws 0 to 9 and turns every value except 2, 3 and 4 into 1, so single-target
                // groups come up 7 times in 10.
                int groupId = UnityEngine.Random.Range(0, 10);
                if (groupId != 2 && groupId != 3 && groupId != 4)
                {
                    groupId = 1;
                }
                tempTargetObjList.Add(new TargetObject(groupId, "L" + UnityEngine.Random.Range(0, 500), Vector2.zero, UnityEngine.Random.Range(0, 60), UnityEngine.Random.Range(10, 20)));
                int targetInfoCount = FishGameInfo.groupInfo[groupId];
                TargetObject.TargetInfo[] targetInfo = new TargetObject.TargetInfo[targetInfoCount];
                if (groupId == 1)
                {
                    // The index starts at 1, so the first singleGroup entry is never chosen.
                    targetInfo[0] = new TargetObject.TargetInfo(targetCount, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10);
                    fishDict.Add(targetCount, targetInfo[0]);

                    targetCount++;
                }
                else if (groupId == 2)
                {
                    // The fixed slots require FishGameInfo.groupInfo to give at least 4 for group
                    // 2 and at least 3 for group 3.
                    targetInfo[0] = new TargetObject.TargetInfo(targetCount, 1, 10);
                    fishDict.Add(targetCount, targetInfo[0]);

                    targetCount++;

                    targetInfo[1] = new TargetObject.TargetInfo(targetCount, 1, 10);
                    fishDict.Add(targetCount, targetInfo[1]);

                    targetCount++;

                    targetInfo[2] = new TargetObject.TargetInfo(targetCount, 1, 10);
                    fishDict.Add(targetCount, targetInfo[2]);

                    targetCount++;

                    targetInfo[3] = new TargetObject.TargetInfo(targetCount, 1, 10);
                    fishDict.Add(targetCount, targetInfo[3]);

                    targetCount++;
                }
                else if (groupId == 3)
                {
                    targetInfo[0] = new TargetObject.TargetInfo(targetCount, 2, 10);
                    fishDict.Add(targetCount, targetInfo[0]);

                    targetCount++;

                    targetInfo[1] = new TargetObject.TargetInfo(targetCount, 2, 10);
                    fishDict.Add(targetCount, targetInfo[1]);

                    targetCount++;

                    targetInfo[2] = new TargetObject.TargetInfo(targetCount, 1, 10);
                    fishDict.Add(targetCount, targetInfo[2]);

                    targetCount++;
                }
                else if (groupId == 4)
                {
                    // Group 4 fills every slot that groupInfo gives it with type 8.
                    for (int j = 0; j < targetInfoCount; j++)
                    {
                        targetInfo[j] = new TargetObject.TargetInfo(targetCount, 8, 10);
                        fishDict.Add(targetCount, targetInfo[j]);

                        targetCount++;
                    }
                }

                tempTargetObjList[i].SetTargetInfo(targetInfo);
            }
            // Map 1 uses prefix C with type 20, map 2 uses D with 21, and map 3 uses T with 22.
            string mapChecker = "C";
            int mapGroupId = 20;
            if (game.mapId == 2)
            {
                mapChecker = "D";
                mapGroupId = 21;
            }
            else if (game.mapId == 3)
            {
                mapChecker = "T";
                mapGroupId = 22;
            }

            // The four map groups take list indices 100 to 103 and use ids after the random ones,
            // but they are not added to fishDict.
            tempTargetObjList.Add(new TargetObject(1, mapChecker + 1, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            int tempMapTargetCount = FishGameInfo.groupInfo[1];
            TargetObject.TargetInfo[] tempMapTargetInfo = new TargetObject.TargetInfo[tempMapTargetCount];
            for (int j = 0; j < tempMapTargetCount; j++)
            {
                tempMapTargetInfo[j] = new TargetObject.TargetInfo(targetCount, mapGroupId, 10);
                targetCount++;
            }
            tempTargetObjList[100].SetTargetInfo(tempMapTargetInfo);

            tempTargetObjList.Add(new TargetObject(1, mapChecker + 2, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            tempMapTargetInfo = new TargetObject.TargetInfo[tempMapTargetCount];
            for (int j = 0; j < tempMapTargetCount; j++)
            {
                tempMapTargetInfo[j] = new TargetObject.TargetInfo(targetCount, mapGroupId, 10);
                targetCount++;
            }
            tempTargetObjList[101].SetTargetInfo(tempMapTargetInfo);

            tempTargetObjList.Add(new TargetObject(1, mapChecker + 3, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            tempMapTargetInfo = new TargetObject.TargetInfo[tempMapTargetCount];
            for (int j = 0; j < tempMapTargetCount; j++)
            {
                tempMapTargetInfo[j] = new TargetObject.TargetInfo(targetCount, mapGroupId, 10);
                targetCount++;
            }
            tempTargetObjList[102].SetTargetInfo(tempMapTargetInfo);

            tempTargetObjList.Add(new TargetObject(1, mapChecker + 4, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            tempMapTargetInfo = new TargetObject.TargetInfo[tempMapTargetCount];
            for (int j = 0; j < tempMapTargetCount; j++)
            {
                tempMapTargetInfo[j] = new TargetObject.TargetInfo(targetCount, mapGroupId, 10);
                targetCount++;
            }
            tempTargetObjList[103].SetTargetInfo(tempMapTargetInfo);

            List<GunInfo> gunInfoDict = new List<GunInfo>();

            gunInfoDict.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
            gunInfoDict.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
            gunInfoDict.Add(new GunInfo(2, "VipGun", 0.15f, 2));

            List<SeatInfo> seatInfoList = new List<SeatInfo>();

            // The local player sits at seat 1 with id 1, and 250 is passed as the last SeatInfo
            // argument.
            _playerSeatNum = 1;
            int initialBetAmount = 250;
            gameHandler.InitGame(game, tempTargetObjList, seatInfoList, 1);
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567, 0.0f, initialBetAmount), _playerSeatNum);

            StartCoroutine(CountDown(2, 1, 2.0f));

            _id = 1;
            // 250 is not in the new array, so the search finds nothing and _betAmountIndex stays
            // 0, which gives a bet of 10.
            _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };
            _betAmountIndex = 0;

            for (int i = 0; i < _betAmountArray.Length; i++)
            {
                if (_betAmountArray[i] == initialBetAmount)
                {
                    _betAmountIndex = i;
                    break;
                }
            }
            gameHandler.PlayerChangeBetAmount(0);
        }

        private List<int> swIdList;

        /// <summary>
        /// Special targets get ids 9999 and up, one per loop pass.
        /// </summary>
        private int swStartingId = 9999;
        private float swSpawnMinTime;
        private float swSpawnManTime = 5.0f;
        /// <summary>
        /// The length of each spawn slot: every pass waits a random spawn time and then the rest of
        /// the slot, so each pass lasts 30 seconds in total.
        /// </summary>
        private float swSpawnInterval = 30.0f;


        /// <summary>
        /// Runs ten passes. Each pass picks 0, 1 or 2: 0 builds a type-201 target and 1 builds a
        /// type-202 target, each registered in fishDict. The id is listed and obj is sent to the
        /// controller in every pass.
        /// </summary>
        private IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                float spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);

                yield return new WaitForSeconds(spawnTime);

                int rand = UnityEngine.Random.Range(0, 3);
                if (rand == 0)
                {
                    // The start value is spawnTime + 5 + i × 30. For example, pass 2 with a spawn
                    // time of 3 gives 68.
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3.0f, 5.0f)), (spawnTime + 5.0f + (i * swSpawnInterval)), 20);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 201, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (rand == 1)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3.5f, 4.5f)), (spawnTime + 5.0f + (i * swSpawnInterval)), 10);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 202, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                swIdList.Add(swStartingId + i);
                gameHandler.ReceiveSwObj(obj);

                // Waits out the rest of the 30-second slot, so the next pass starts on time
                // whatever spawnTime was drawn.
                yield return new WaitForSeconds(swSpawnInterval - spawnTime);
            }
        }

        private TargetObject obj;

        #endregion

        int roomMul = 2;

        /// <summary>
        /// Target types for single-target groups in the simulation.
        /// </summary>
        int[] singleGroup = new int[] { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };
    }
}
