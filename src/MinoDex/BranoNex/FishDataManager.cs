/*
 * Bridges a socket game server and the fish-shooting game controller, and can also simulate a
 * round locally without a server. Register stores the controller and starts GameImpl, which then
 * drives InitGame or ReconnectToGame to open the socket. Server JSON arrives in
 * OnReceiveIncomingMessage and is routed by "id" and then "actionId" to handlers that update
 * cached player fields and call gameHandler. Outgoing requests go through SendSocketRequestData
 * with a group code and an action code as the first two arguments. Connection events from the base
 * class update debugText and tell every registered connector when the link closes. The standalone
 * region fills fishDict with generated targets and runs coroutines that replay a round cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using RalmeNo.Common.Connection;
using RalmeNo.Common.Data;

using OneSDK.StarterPack;


namespace MinoDex.BranoNex
{
    /// <summary>
    /// Keeps the player's session state and the current table between messages, so the handlers
    /// below depend on earlier ones having run, for example _id from the connected message before
    /// sit-in replies can be matched.
    /// </summary>
    public class FishDataManager : RalmeNo.Common.Data.DataManager
    {
        /// <summary>
        /// Chooses whether Register starts GameImpl with InitGame or with StandaloneInitGame.
        /// </summary>
        [SerializeField]
        protected bool integrateWithOneS = false;

        /// <summary>
        /// Looked up once with FindObjectOfType and reused; Register and SelectPlayer only search
        /// again while it is still null.
        /// </summary>
        protected GameImpl gameImpl;
        /// <summary>
        /// Set only when a Fish_ArcadeGameController registers. Most in-game handlers call it
        /// without a null check, so in-game messages must not arrive before that registration.
        /// </summary>
        private FishGameController gameHandler;

        #region Data

        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();
        private string lobbyMessage = string.Empty;

        /// <summary>
        /// Stays -1 until the system connected message fills it; sit-in and fish status replies
        /// compare player ids against it.
        /// </summary>
        private int _id = -1;
        private string _username;
        private double _credit;
        private string _countryCode = "-1";
        private string _dateTime;
        private int _avatarId = -1;
        private int _baseCurrType;
        private double _baseCurrRate;
        private int _playerCurrType;
        private double _playerCurrRate;
        private int _betAmountIndex;
        private int _weaponIndex;
        /// <summary>
        /// Stays -1 until a sit-in reply names this player's seat.
        /// </summary>
        private int _playerSeatNum = -1;
        /// <summary>
        /// Bet steps chosen by _betAmountIndex. ChangeBetAmount clamps the index to this array's
        /// bounds, and SimulateInit swaps in a shorter array.
        /// </summary>
        private int[] _betAmountArray = { 10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };
        /// <summary>
        /// Lock object for UpdateGunShoot, so a bullet id is built, sent and echoed as a single
        /// step.
        /// </summary>
        private UnityEngine.Object locker = new UnityEngine.Object();
        private List<IConnector> connectorList = new List<IConnector>();
        /// <summary>
        /// Last bullet id made by UpdateGunShoot; a new round in OnReceiveFishList sets it back to
        /// 0.
        /// </summary>
        private long bulletId = 0L;
        /// <summary>
        /// 0 means no table has been joined yet. OnReceiveStartGameData sets it from the table
        /// info, and OnReceiveTableList uses it to choose between joining and rejoining.
        /// </summary>
        private int tableId = 0;

        #endregion

        //Player log
        public Text debugText;
        public SampleGameHelper helper;
        public GameObject loginPanel;
        /// <summary>
        /// Time of the last suspend, read by OnRequestReconnect. If OnSuspend never ran it keeps
        /// DateTime's default value, so the elapsed span is very large.
        /// </summary>
        public DateTime dateTimeDc;
        /// <summary>
        /// Both this flag and a gap over 30 seconds are needed before a reconnect sends the player
        /// back to the lobby.
        /// </summary>
        public bool isEnableDisconnectT = false;

        public FishDataManager() : base()
        {
        }

        /// <summary>
        /// Adds a connector to the list that OnConnectionClosed notifies. When the connector is the
        /// arcade game controller, it also becomes gameHandler and GameImpl is started once.
        /// </summary>
        public override void Register(IConnector connector)
        {
            // Only this controller type becomes gameHandler; any other connector is just added to
            // the list.
            if (connector is Fish_ArcadeGameController)
            {
                gameHandler = (FishGameController)connector;

                // With integration on, GameImpl runs the full InitGame flow; with it off, it runs
                // StandaloneInitGame. In both cases GameImpl receives this manager.
                if (integrateWithOneS)
                {
                    if (gameImpl == null)
                    {
                        gameImpl = FindObjectOfType<GameImpl>();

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
                        gameImpl = FindObjectOfType<GameImpl>();

                        if (gameImpl != null)
                        {
                            gameImpl.StandaloneInitGame(this);
                        }
                    }
                }
            }

            // A connector registered twice is stored once, so it is told of a closed connection
            // only once.
            if (!connectorList.Contains(connector))
            {
                connectorList.Add(connector);
            }
        }

        /// <summary>
        /// Sets one of four fixed player ids on the helper from a selection index: 0, 1 and 2 each
        /// pick their own id, and any other value, including negatives, picks the last one.
        /// </summary>
        public void SelectPlayer(int i)
        {
            if (i == 0)
            {
                helper.playerId = "33737298";
            }
            else if (i == 1)
            {
                helper.playerId = "75107581";
            }
            else if (i == 2)
            {
                helper.playerId = "77453746";
            }
            else
            {
                helper.playerId = "55201755";
            }

            // The login panel is hidden before GameImpl starts, so the start-up flow runs with the
            // panel gone.
            loginPanel.SetActive(false);

            {
                // If Register already found GameImpl, nothing is restarted here and the new helper
                // id only takes effect on whatever GameImpl does next.
                if (gameImpl == null)
                {
                    gameImpl = FindObjectOfType<GameImpl>();

                    if (gameImpl != null)
                    {
                        gameImpl.InitGame(this);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the connector from the close-notification list; a connector that was never
        /// registered is ignored. gameHandler keeps its reference even after its connector is
        /// unregistered.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
        }



        /// <summary>
        /// Saves the connection parameters in the base class fields, with url set to the same value
        /// as ip, then asks the socket manager to connect. Connection results come back through the
        /// event overrides further down.
        /// </summary>
        public void InitGame(string ip, int port, string token)
        {
            debugText.text = "Connect Socket...";

            this.ip = ip;
            this.port = port;
            this.dtk = token;
            this.url = ip;

            this.socketManager.ConnectSocket(ip, port, token);
        }

        /// <summary>
        /// Reconnects using the values passed in; unlike InitGame it does not update the stored ip,
        /// port or token.
        /// </summary>
        public void ReconnectToGame(string ip, int port, string token)
        {
            this.socketManager.ReconnectSocket(ip, port, token);
        }

        #region Process Incoming Message

        /// <summary>
        /// Every server message carries an "id" that picks the system, lobby or in-game group.
        /// Messages with any other id are dropped without notice.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            var jsonResult = JSON.Parse(data);
            string messageType = jsonResult["id"];
            switch (messageType)
            {
                case "0":
                    ProcessSystemIncomingMessage(jsonResult);
                    break;
                case "1":
                    ProcessLobbyIncomingMessage(jsonResult);
                    break;
                case "2":
                    ProcessIngameIncomingMsg(jsonResult);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// System messages: connection details, ping replies, credit changes and maintenance
        /// notices, chosen by actionId.
        /// </summary>
        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];
            switch (actionId)
            {
                case "1":   //SystemConnected
                    OnReceiveSystemConnected(jsonResult);
                    break;
                case "2":   //Pong
                    OnReceiveSystemPong(jsonResult);
                    break;
                case "3":   //PlayerUpdate
                    OnReceivePlayerUpdate(jsonResult);
                    break;
                case "4":   //Maintenance
                    OnReceiveSystemMaintenance(jsonResult);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills the cached player profile from eventData. It must come before any sit-in or fish
        /// status reply, since those compare against _id.
        /// </summary>
        private void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            _dateTime = jsonResult["eventData"]["serverDateTime"];
            _username = jsonResult["eventData"]["username"];
            _id = jsonResult["eventData"]["id"].AsInt;
            // The avatar id is taken from the first element of the setting array.
            var userSetting = jsonResult["eventData"]["setting"].AsArray;
            _avatarId = userSetting[0].AsInt;
            _baseCurrType = jsonResult["eventData"]["baseCurrType"].AsInt;
            _baseCurrRate = jsonResult["eventData"]["baseCurrRate"].AsDouble;
            _playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
            _playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;
            _countryCode = jsonResult["eventData"]["ctryCode"];
            // gameHandler is null-checked here because this message can arrive before the game
            // controller has registered.
            if (gameHandler != null)
            {
                gameHandler.CheckPlayerCredit(_credit);
            }
        }

        /// <summary>
        /// A pong only reports the elapsed ping time to UpdateConnectionRespondTime, which has an
        /// empty body in this class.
        /// </summary>
        private void OnReceiveSystemPong(JSONNode jsonResult)
        {
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        /// <summary>
        /// Overwrites the cached credit with the server's value and passes it on to the controller.
        /// </summary>
        private void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        /// <summary>
        /// eventData is a positional array: seconds until the maintenance starts, then the message,
        /// the date text and the duration text.
        /// </summary>
        private void OnReceiveSystemMaintenance(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            int secondsUntilStartTime = eventData[0].AsInt;
            string mtcMessage = eventData[1];
            string mtcDate = eventData[2];
            string mtcDuration = eventData[3];
            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(secondsUntilStartTime, mtcMessage, mtcDate, mtcDuration);
            }
        }

        /// <summary>
        /// Lobby messages, chosen by actionId. Action "2" has no case here, so a message with that
        /// action is ignored.
        /// </summary>
        private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];
            switch (actionId)
            {
                case "1":   //Table List
                    OnReceiveTableList(jsonResult);
                    break;
                case "3":   //Join Table Reject
                    OnReceiveTableRejectJoin(jsonResult);
                    break;
                case "4":   //LobbyTable Update
                    OnReceiveTableUpdate(jsonResult);
                    break;
                case "5":   //Lobby Messages
                    OnReceiveLobbyMessage(jsonResult);
                    break;
                case "6":   //Lobby State
                    OnReceiveLobbyState(jsonResult);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A table list reply always leads to a join request, so the lobby step is skipped.
        /// </summary>
        private void OnReceiveTableList(JSONNode jsonResult)
        {
            // For example, on the first connection tableId is 0, so the player joins table 1.
            // After a start game message has set tableId to 7, a later list reply asks to rejoin
            // table 7 instead.
            if (tableId == 0)
            {
                OnRequestJoinTable(1);
            }
            else
            {
                OnRequestReconnectJoinTable(tableId);
            }
        }

        /// <summary>
        /// The reject reason is read as the whole eventData value converted to a string.
        /// </summary>
        private void OnReceiveTableRejectJoin(JSONNode jsonResult)
        {
            string rejType = jsonResult["eventData"];
            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult.ToString());
            if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(rejType);
            }
        }

        private void OnReceiveTableUpdate(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            var room = eventData[0].AsArray;
        }

        private void OnReceiveLobbyMessage(JSONNode jsonResult)
        {
            lobbyMessage = jsonResult["eventData"].AsArray[0];
        }

        /// <summary>
        /// Only state 0 counts, and it tells the controller the player was removed from the table.
        /// Any other state is ignored.
        /// </summary>
        private void OnReceiveLobbyState(JSONNode jsonResult)
        {
            int state = jsonResult["eventData"].AsInt;
            if (state == 0)
            {
                if (gameHandler != null)
                {
                    gameHandler.OnRecieveTableKick();
                }
            }
        }

        /// <summary>
        /// In-game messages, chosen by actionId. Action "8" has no case here, so it is ignored.
        /// </summary>
        private void ProcessIngameIncomingMsg(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];
            switch (actionId)
            {
                case "1":   //Start Game Data (AllRoundIsOver)
                    OnReceiveStartGameData(jsonResult);
                    break;
                case "2":   //Player Sit In
                    OnReceiveSitInData(jsonResult);
                    break;
                case "3":   //Round Update (start round 2)
                    OnReceiveRoundUpdateData(jsonResult);
                    break;
                case "4":   // player shoot
                    OnReceiveFireinfo(jsonResult);
                    break;
                case "5":
                    OnReceiveFishStatus(jsonResult);
                    break;
                case "6":
                    OnReceivePlayerLeave(jsonResult);
                    break;
                case "7":
                    OnReceiveFishList(jsonResult);
                    break;
                case "9":
                    OnReceiveGunType(jsonResult);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the starting game, its remaining fish and its seats from the table snapshot,
        /// gives them to the controller and then asks to sit. eventData is positional: [0] table
        /// info with the table id at index 1, [2] the seats or -1, [3] the game or -1.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            var tableInfo = eventData[0].AsArray;
            // Remembered so that a later table list reply rejoins this table instead of table 1.
            tableId = tableInfo[1].AsInt;
            Game initialGame;
            List<TargetObject> fishList = new List<TargetObject>();
            List<SeatInfo> seatList = new List<SeatInfo>();
            // A value of -1 means no round is running. In that case no fish or seats are read,
            // even if seat data is present.
            if (eventData[3].AsInt != -1)
            {
                var game = eventData[3].AsArray;
                debugText.text = string.Empty;
                var gameTime = game[0].AsArray;
                // gameTime is [value subtracted from the total, round total time, map id]. For
                // example, a total of 300 and a first value of 120 give a current time of 180.
                double roundTotalTime = gameTime[1].AsDouble;
                double roundCurTime = roundTotalTime - gameTime[0].AsDouble;
                initialGame = new Game(1, gameTime[2].AsInt, roundTotalTime, roundCurTime);
                var fishesRawData = game[1].AsArray;
                for (int i = 0; i < fishesRawData.Count; i++)
                {
                    var fish = fishesRawData[i].AsArray;
                    double startTime = fish[3].AsDouble;
                    // Only fish whose start time is later than the game's current time are kept;
                    // the others are dropped.
                    if (startTime > initialGame.curGameTime)
                    {
                        var targetObj = new TargetObject(
                            fish[0].AsInt,
                            fish[1],
                            new Vector2(fish[2].AsArray[0].AsFloat, fish[2].AsArray[1].AsFloat),
                            (double)fish[3].AsDouble,
                            (double)fish[4].AsDouble
                            );
                        List<TargetObject.TargetInfo> temp = new List<TargetObject.TargetInfo>();
                        var tempData = fish[5].AsArray;
                        // The number of children read for each fish comes from the local group
                        // table using the fish's group id. The server's child array must hold at
                        // least that many entries.
                        int childNum = FishGameInfo.groupInfo[targetObj.groupId];
                        for (int j = 0; j < childNum; j++)
                        {
                            TargetObject.TargetInfo tempInfo = new TargetObject.TargetInfo(tempData[j].AsArray[0].AsInt,
                                tempData[j].AsArray[1].AsInt,
                                tempData[j].AsArray[2].AsDouble,
                                0,
                                tempData[j].AsArray[4].AsArray[0].AsInt);
                            temp.Add(tempInfo);
                        }
                        targetObj.SetTargetInfo(temp.ToArray());
                        fishList.Add(targetObj);
                    }

                }
                // Each seat array holds [player id, name, a number, seat id, two more numbers,
                // credit]. SeatInfo takes the seat id first.
                if (eventData[2].AsInt != -1)
                {
                    var seatRawData = eventData[2].AsArray;
                    for (int i = 0; i < seatRawData.Count; i++)
                    {
                        Debug.LogWarning("Start game Data Player Data For Loop : " + i);
                        var seat = jsonResult["eventData"][2][i].AsArray;
                        SeatInfo seatInfo = new SeatInfo(seat[3].AsInt, seat[0].AsInt, (string)seat[1], seat[2].AsInt, (double)seat[4].AsDouble, (float)seat[5].AsFloat, (double)seat[6].AsDouble);
                        seatList.Add(seatInfo);
                    }
                }

            }
            else
            {
                // A fallback game with -1 ids and 60 seconds is used when no round is running.
                initialGame = new Game(-1, -1, 60.0f, 60.0f);
            }

            Debug.LogWarning("Start game Data : " + seatList.Count);

            // The controller is set up before the sit request is sent, so it is ready when the
            // sit-in reply comes back.
            gameHandler.InitGame(initialGame, fishList, seatList, _id);

            OnRequestSitTable();
        }

        /// <summary>
        /// eventData is [error code, seat data]. Error code 0 means success; any other code goes to
        /// ReceiveSitInFail.
        /// </summary>
        public void OnReceiveSitInData(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            int errorCode = eventData[0].AsInt;
            if (errorCode == 0)
            {
                var dataList = eventData[1].AsArray;
                SeatInfo seat = new SeatInfo(dataList[3].AsInt, dataList[0].AsInt, dataList[1], dataList[2].AsInt, dataList[4].AsDouble, dataList[5].AsFloat, dataList[6].AsInt);
                // The seat number is only updated when the seated player is this user. For another
                // player's sit-in, the controller is given the seat this user already had, or -1
                // if none.
                if (seat.playerId == _id)
                {
                    _playerSeatNum = seat.seatId;
                }
                gameHandler.OnReceivePlayerSitIn(seat, _playerSeatNum);
            }
            else
            {
                gameHandler.ReceiveSitInFail(errorCode);
            }
        }

        /// <summary>
        /// The round status is the first element of eventData and is passed on unchanged.
        /// </summary>
        public void OnReceiveRoundUpdateData(JSONNode jsonResult)
        {
            debugText.text = string.Empty;
            var eventData = jsonResult["eventData"].AsArray;
            int roundStatus = eventData[0].AsInt;
            gameHandler.ReceiveRoundUpdate(roundStatus);
        }

        /// <summary>
        /// A shot fired by any player. eventData is positional: [0] player id, [1] angle, [2] gun
        /// type, [3] bet, [4] bullet id, [5] a value used both as the shot's last field and as the
        /// player's credit.
        /// </summary>
        public void OnReceiveFireinfo(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            GunShoot gunShoot = new GunShoot(
                eventData[0].AsInt,
                eventData[2].AsInt,
                (float)eventData[1].AsFloat,
                (double)eventData[3].AsDouble,
                eventData[4].AsLong,
                (double)eventData[5].AsDouble
                );
            gameHandler.UpdateAllGunShoot(gunShoot);
            // Credit is updated after the shot has been shown.
            gameHandler.UpdatePlayerCredit(eventData[0].AsInt, (double)eventData[5].AsDouble);
        }

        /// <summary>
        /// Result of a bullet hit. eventData is [player id, bullet id, payout, fish list, weapon
        /// id], and each fish entry has an alive flag at index 3 where 1 means alive.
        /// </summary>
        public void OnReceiveFishStatus(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            int playerId = eventData[0].AsInt;
            int weaponId = eventData[4].AsInt;
            long bulletId = eventData[1].AsLong;
            double payout = eventData[2].AsDouble;
            var fails = eventData[3].AsArray;
            List<TargetObject.TargetInfo> fishList = new List<TargetObject.TargetInfo>();
            int vipWeaponInt = -1;
            // vipWeaponInt is set by the first dead fish that VarifyIsSpecialWeapon maps to a
            // weapon. For example, if dead fish of types 5 and then 203 are hit, the result is 6
            // and no later fish is checked.
            for (int i = 0; i < fails.Count; i++)
            {
                var temp = fails[i];
                var fish = new TargetObject.TargetInfo(
                    temp[0].AsInt,
                    temp[1].AsInt,
                    temp[2].AsInt,
                    temp[3].AsInt == 1 ? true : false,
                    temp[4].AsDouble,
                    temp[5].AsArray);
                fishList.Add(fish);
                if (fish.isAlive == false)
                {
                    if (vipWeaponInt < 0)
                    {
                        vipWeaponInt = VarifyIsSpecialWeapon(fish.targetType);
                    }
                }
            }

            gameHandler.UpdateFishDeath(playerId, weaponId, payout, fishList.ToArray());
            gameHandler.UpdatePlayerCredit(playerId, payout);
            // A special weapon is only announced when a dead fish mapped to one. The last argument
            // tells the controller whether that weapon belongs to this user.
            if (vipWeaponInt > 0)
            {
                gameHandler.ReceiveSpecialWeapon(bulletId, vipWeaponInt, playerId == _id);
            }
        }

        /// <summary>
        /// eventData holds [player id, uid]; the third argument given to the controller is always
        /// 0.
        /// </summary>
        public void OnReceivePlayerLeave(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            int playerId = eventData[0].AsInt;
            int uid = eventData[1].AsInt;

            gameHandler.OnReceiveTablePlayerLeave(playerId, uid, 0);
        }

        /// <summary>
        /// A new fish batch. eventData[0] is positional: [0] phase, [1] value subtracted from the
        /// total, [2] total time, [3] map id, then three values copied into the Game unchanged.
        /// eventData[1] is the fish list, parsed the same way as in OnReceiveStartGameData except
        /// that no fish are skipped here.
        /// </summary>
        public void OnReceiveFishList(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            Game game;
            List<TargetObject> fishList = new List<TargetObject>();
            var fishRawData = eventData[1].AsArray;
            for (int i = 0; i < fishRawData.Count; i++)
            {
                var fish = fishRawData[i].AsArray;
                var targetObj = new TargetObject(
                fish[0].AsInt,
                fish[1],
                new Vector2(fish[2].AsArray[0].AsFloat, fish[2].AsArray[1].AsFloat),
                (double)fish[3].AsDouble,
                (double)fish[4].AsDouble
                );
                List<TargetObject.TargetInfo> temp = new List<TargetObject.TargetInfo>();
                var tempData = fish[5].AsArray;
                int childNum = FishGameInfo.groupInfo[targetObj.groupId];
                for (int j = 0; j < childNum; j++)
                {
                    TargetObject.TargetInfo tempInfo = new TargetObject.TargetInfo(tempData[j].AsArray[0].AsInt,
                        tempData[j].AsArray[1].AsInt,
                        tempData[j].AsArray[2].AsDouble,
                        0,
                        tempData[j].AsArray[4].AsArray[0].AsInt);
                    temp.Add(tempInfo);
                }
                targetObj.SetTargetInfo(temp.ToArray());
                fishList.Add(targetObj);
            }

            // For example, a total of 180 and a first value of 30 give a current time of 150.
            double _roundTotalTime = eventData[0].AsArray[2].AsDouble;
            double _roundCurTime = _roundTotalTime - eventData[0].AsArray[1].AsDouble;

            int ft = eventData[0].AsArray[4].AsInt;
            double am1 = eventData[0].AsArray[5].AsDouble;
            double am2 = eventData[0].AsArray[6].AsDouble;

            game = new Game(1, eventData[0].AsArray[3].AsInt, _roundTotalTime, _roundCurTime,
                ft, am1, am2);

            // Phase 0 starts a new round, phase 1 adds fish to the round in progress, and any
            // other phase builds the data but does nothing with it.
            int phaseStatus = eventData[0].AsArray[0].AsInt;
            if (phaseStatus == 0)
            {
                // Bullet numbering starts again with each new round.
                bulletId = 0;
                gameHandler.OnGameRoundUpdate(fishList, game);
            }
            else if (phaseStatus == 1)
            {
                gameHandler.ReceiveNextBatchFish(fishList, game);
            }
        }

        /// <summary>
        /// eventData holds two integers that go straight into GunTypeChanged, and the change is
        /// applied to every gun on the table.
        /// </summary>
        private void OnReceiveGunType(JSONNode jsonResult)
        {
            var eventData = jsonResult["eventData"].AsArray;
            GunTypeChanged gunChanged = new GunTypeChanged(eventData[0].AsInt, eventData[1].AsInt);
            gameHandler.UpdateAllGunType(gunChanged);
        }

        #endregion

        #region Socket Request Data

        /// <summary>
        /// Join request with the table id in the first data slot and -1 in the second.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            Debug.LogWarning("Request Join Table");
            SendSocketRequestData("1", "1", tableId.ToString(), "-1");
        }

        /// <summary>
        /// Rejoin request: the first data slot holds 1 and the remembered table id goes in the
        /// second.
        /// </summary>
        public void OnRequestReconnectJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", "1", tableId.ToString());
        }

        public void OnRequestTableList(int categoryId)
        {
            Debug.LogWarning("Request Table List");
            SendSocketRequestData("1", "2", categoryId.ToString());
        }

        /// <summary>
        /// Sent right after the start game data has been processed; the reply arrives as in-game
        /// action 2.
        /// </summary>
        public void OnRequestSitTable()
        {
            Debug.LogWarning("Request Sit Table");
            SendSocketRequestData("2", "1");
        }


        /// <summary>
        /// Sends hit fish ids as one text list. For example, { 4, 7 } becomes "[4,7]". An empty
        /// array sends nothing at all.
        /// </summary>
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            if (hittedFish.Length > 0)
            {
                string fishs = "[";
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    fishs += hittedFish[i].ToString();
                    if (i < hittedFish.Length - 1)
                    {
                        fishs += ",";
                    }
                    else
                    {
                        fishs += "]";
                    }
                }

                SendSocketRequestData("2", "5", shootId.ToString(), fishs);
            }
        }


        /// <summary>
        /// Gives the user's shot a bullet id, sends it to the server and shows it locally right
        /// away, without waiting for the server to echo it.
        /// </summary>
        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock (locker)
            {
                // The bullet id is the local clock printed as year down to fractions of a second
                // and parsed as a long. Two shots within the same fraction of a second can
                // therefore get the same id.
                bulletId = long.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                GunShoot finalGunShoot = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle,
                   gunShoot._betValue, bulletId, 0, gunShoot.fishId);
                SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(),
                    gunShoot._betValue.ToString(), bulletId.ToString());
                // The local copy has 0 in the slot the server fills with credit in
                // OnReceiveFireinfo, and it keeps the fish id from the caller's shot.
                gameHandler.UpdateOwnShoot(finalGunShoot);

            }
        }

        /// <summary>
        /// Sends a leave request with no data; CleanUp also uses it before closing the socket.
        /// </summary>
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

        #endregion

        #region In-Game Method

        /// <summary>
        /// Maps a dead fish's type to the weapon it gives: only type 203 gives weapon 6, and every
        /// other type returns -1.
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
        /// Moves the bet index by changeValue and clamps it to the array. For example, at index 10
        /// a change of +5 reaches 15 and is clamped to 11, which is 10000 in the default array.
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
        /// Weapon to return to after a special-weapon shot, as used by SimulateSwFire.
        /// </summary>
        int lastUseWeapon = 1;

        /// <summary>
        /// Cycles the weapon through 1, 2, 3 and back to 1. The starting value 0 goes to 1, and any
        /// index of 3 or more goes back to 1.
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
        /// Records when the app was suspended, which OnRequestReconnect uses to decide how to
        /// recover.
        /// </summary>
        public override void OnSuspend()
        {
            dateTimeDc = System.DateTime.Now;
            Debug.Log(dateTimeDc);
            Debug.Log("Suspend");
        }
        #endregion

        #region Event

        protected override bool isLoginScene()
        {
            return false;
        }

        protected void UpdateConnectionRespondTime(double range)
        {
        }

        /// <summary>
        /// Tells every registered connector first, then makes the game controller disconnect.
        /// </summary>
        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            foreach (IConnector conn in connectorList)
            {
                if (!conn.Equals(null))
                {

                    Debug.Log("<color=orange>We're going to disconnect</color>");
                    conn.OnConnectionClosed(type, gameState);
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

        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom,
        string mainTo, string downloadLink)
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
            if (gameHandler != null)
            {
                gameHandler.Disconnect();
            }
        }

        /// <summary>
        /// If more than 30 seconds passed since the last suspend and the flag is set, the player
        /// goes back to the lobby. Otherwise a new token is requested from GameImpl, which is
        /// looked up again here.
        /// </summary>
        public override void OnRequestReconnect()
        {
            var span = DateTime.Now.Subtract(dateTimeDc);
            Debug.Log(span.TotalSeconds);

            if (span.TotalSeconds > 30 && isEnableDisconnectT)
            {
                if (gameHandler != null)
                {
                    gameHandler.DisconnectBackLobby();
                }
            }
            else
            {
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

        /// <summary>
        /// The ping timer starts only after verification, and the pongs feed OnReceiveSystemPong.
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
        /// Ping stops before connectors are told, so no ping goes out on a closed link.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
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

        /// <summary>
        /// Stops ping, asks to leave the table, closes the socket as a user-started disconnect and
        /// then destroys this object. The leave request goes first so it is sent while the socket
        /// is still open.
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
                Destroy(this.gameObject);
            }
        }

        #region Standalone Actor and Data

        /// <summary>
        /// Maps each simulated fish id to its info so SimulateFishDeath can look up hit fish.
        /// SimulateInit replaces it, and SimulateSuperWeapon adds to it.
        /// </summary>
        Dictionary<int, TargetObject.TargetInfo> fishDict;

        /// <summary>
        /// Fish types used for single-fish groups. SimulateInit never picks index 0.
        /// </summary>
        private int[] singleGroup = new int[] { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };

        private Game game;

        void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// Shows a super weapon shot and then puts the gun back to lastUseWeapon.
        /// </summary>
        public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }

        void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
        {
            // The int overload of Random.Range leaves out the maximum, so rand is 0 to 4 and the
            // rand == 1 branch runs about one shot in five.
            int rand = UnityEngine.Random.Range(0, 5);
            // Weapon ids above 3 are the special weapons set by this simulation (4 and 5).
            bool isVipWeapon = (weaponId > 3) ? true : false;
            if (isVipWeapon)
            {
                List<TargetObject.TargetInfo> fishes = new List<TargetObject.TargetInfo>();
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    // Super weapon fish 201 and 202 cannot be killed by a special weapon. Every
                    // other hit fish dies with a payout of betValue times 1 to 9.
                    if (hittedFish[i] != 201 && hittedFish[i] != 202)
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        fishDict[hittedFish[i]].setPayout(betValue * UnityEngine.Random.Range(1, 10));
                        fishes.Add(fishDict[hittedFish[i]]);
                    }
                    // Called after each index with the list built so far, so the controller gets
                    // the earlier fish again on every pass.
                    gameHandler.UpdateFishDeath(_id, 1, _credit, fishes.ToArray());
                }
            }

            // The first hit fish dies. A hit on 201 switches the gun to weapon 4, and a hit on 202
            // switches it to weapon 5.
            if (rand == 1)
            {
                FishDeathInfo deathInfo = new FishDeathInfo(_id, hittedFish[0], _betAmountArray[_betAmountIndex] * UnityEngine.Random.Range(1, 21));
                var sfxController = FindObjectOfType<FishSfxController>();
                if (sfxController != null)
                {
                    sfxController.PlayFish();
                }
                TargetObject.TargetInfo info = fishDict[hittedFish[0]];
                info.thisFishDeath();
                info.setPayout(betValue * UnityEngine.Random.Range(1, 10));
                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { info });

                //if supper weapom
                if (hittedFish[0] == 201 || hittedFish[0] == 202)
                {
                    int targetWeaponInt = (hittedFish[0] == 201) ? 4 : ((hittedFish[0] == 202) ? 5 : 0);
                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, targetWeaponInt));
                }
            }
        }

        /// <summary>
        /// Waits timeDelta seconds, announces the round and phase, then schedules the next step.
        /// Starting from SimulateInit, the chain is (2,1) after 2 seconds, (2,2) after 60, (1,1) at
        /// once, (2,0) after 5, and (2,0) calls SimulateInit again, so the cycle repeats.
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
                StartCoroutine(CountDown(2, 0, 5f));
            }
        }

        /// <summary>
        /// Builds a random local round with 100 normal groups plus four boss groups, sits the user
        /// in seat 1 and starts the CountDown cycle. Fish ids start at 0 and count up, so every key
        /// added to fishDict is unique.
        /// </summary>
        void SimulateInit()
        {
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();
            game = new Game(1, UnityEngine.Random.Range(1, 4), 60, 0);
            FishGameInfo.Init();
            List<TargetObject> fishList = new List<TargetObject>();
            int fishIdCount = 0;
            // The indices 100 to 103 used below depend on this loop adding exactly 100 groups
            // first.
            for (int i = 0; i < 100; i++)
            {
                int randObj = UnityEngine.Random.Range(0, 10);
                // A random value of 2, 3 or 4 keeps its own group, and any other value becomes
                // group 1, so about 7 in 10 groups hold a single fish.
                if (randObj != 2 && randObj != 3 && randObj != 4)
                {
                    randObj = 1;
                }
                fishList.Add(new TargetObject(randObj, "L" + UnityEngine.Random.Range(0, 500), Vector2.zero, UnityEngine.Random.Range(0, 60), UnityEngine.Random.Range(10, 20)));
                // The array is sized from the group table. Groups 2 and 3 fill four and three
                // slots, so their table entries must be at least that large.
                int childNum = FishGameInfo.groupInfo[randObj];
                TargetObject.TargetInfo[] tempInfos = new TargetObject.TargetInfo[childNum];
                if (randObj == 1)
                {
                    tempInfos[0] = new TargetObject.TargetInfo(fishIdCount, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10);
                    fishDict.Add(fishIdCount, tempInfos[0]);
                    fishIdCount++;
                }
                else if (randObj == 2)
                {
                    tempInfos[0] = new TargetObject.TargetInfo(fishIdCount, 1, 10);
                    fishDict.Add(fishIdCount, tempInfos[0]);
                    fishIdCount++;
                    tempInfos[1] = new TargetObject.TargetInfo(fishIdCount, 1, 10);
                    fishDict.Add(fishIdCount, tempInfos[1]);
                    fishIdCount++;
                    tempInfos[2] = new TargetObject.TargetInfo(fishIdCount, 1, 10);
                    fishDict.Add(fishIdCount, tempInfos[2]);
                    fishIdCount++;
                    tempInfos[3] = new TargetObject.TargetInfo(fishIdCount, 1, 10);
                    fishDict.Add(fishIdCount, tempInfos[3]);
                    fishIdCount++;
                }
                else if (randObj == 3)
                {
                    tempInfos[0] = new TargetObject.TargetInfo(fishIdCount, 2, 10);
                    fishDict.Add(fishIdCount, tempInfos[0]);
                    fishIdCount++;
                    tempInfos[1] = new TargetObject.TargetInfo(fishIdCount, 2, 10);
                    fishDict.Add(fishIdCount, tempInfos[1]);
                    fishIdCount++;
                    tempInfos[2] = new TargetObject.TargetInfo(fishIdCount, 1, 10);
                    fishDict.Add(fishIdCount, tempInfos[2]);
                    fishIdCount++;
                }
                else if (randObj == 4)
                {
                    for (int j = 0; j < childNum; j++)
                    {
                        tempInfos[j] = new TargetObject.TargetInfo(fishIdCount, 8, 10);
                        fishDict.Add(fishIdCount, tempInfos[j]);
                        fishIdCount++;
                    }
                }
                fishList[i].SetTargetInfo(tempInfos);
            }
            // Map 2 uses code D with boss type 21, map 3 uses T with 22, and any other map uses C
            // with 20.
            string mapCode = "C";
            int bossInt = 20;
            if (game.mapId == 2)
            {
                mapCode = "D";
                bossInt = 21;
            }
            else if (game.mapId == 3)
            {
                mapCode = "T";
                bossInt = 22;
            }
            // The boss groups are named from the map code plus 1 to 4 and use group 1's child
            // count.
            fishList.Add(new TargetObject(1, mapCode + 1, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            int bossChildNum = FishGameInfo.groupInfo[1];
            TargetObject.TargetInfo[] bossInfos = new TargetObject.TargetInfo[bossChildNum];
            for (int j = 0; j < bossChildNum; j++)
            {
                bossInfos[j] = new TargetObject.TargetInfo(fishIdCount, bossInt, 10);
                fishDict.Add(fishIdCount, bossInfos[j]);
                fishIdCount++;
            }
            fishList[100].SetTargetInfo(bossInfos);
            fishList.Add(new TargetObject(1, mapCode + 2, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            bossInfos = new TargetObject.TargetInfo[bossChildNum];
            for (int j = 0; j < bossChildNum; j++)
            {
                bossInfos[j] = new TargetObject.TargetInfo(fishIdCount, bossInt, 10);
                fishDict.Add(fishIdCount, bossInfos[j]);
                fishIdCount++;
            }
            fishList[101].SetTargetInfo(bossInfos);
            fishList.Add(new TargetObject(1, mapCode + 3, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            bossInfos = new TargetObject.TargetInfo[bossChildNum];
            for (int j = 0; j < bossChildNum; j++)
            {
                bossInfos[j] = new TargetObject.TargetInfo(fishIdCount, bossInt, 10);
                fishDict.Add(fishIdCount, bossInfos[j]);
                fishIdCount++;
            }
            fishList[102].SetTargetInfo(bossInfos);
            fishList.Add(new TargetObject(1, mapCode + 4, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            bossInfos = new TargetObject.TargetInfo[bossChildNum];
            for (int j = 0; j < bossChildNum; j++)
            {
                bossInfos[j] = new TargetObject.TargetInfo(fishIdCount, bossInt, 10);
                fishDict.Add(fishIdCount, bossInfos[j]);
                fishIdCount++;
            }
            fishList[103].SetTargetInfo(bossInfos);


            List<GunInfo> gunInfos = new List<GunInfo>();
            gunInfos.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
            gunInfos.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
            gunInfos.Add(new GunInfo(2, "VipGun", 0.15f, 2));

            List<SeatInfo> seatList = new List<SeatInfo>();
            _playerSeatNum = 1;
            int playerCredit = 250;

            // The game is given the player id 1 before _id itself is set to 1 below.
            gameHandler.InitGame(game, fishList, seatList, 1);
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567.0d, 0, playerCredit), _playerSeatNum);

            // Starts the round cycle; SimulateInit runs again when it reaches round 2, phase 0.
            StartCoroutine(CountDown(2, 1, 2));
            _id = 1;
            // The simulation uses a shorter bet table. The search below looks for the credit, 250,
            // which is not in the table, so the index stays 0 (a bet of 10).
            _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };
            _betAmountIndex = 0;
            for (int i = 0; i < _betAmountArray.Length; i++)
            {
                if (_betAmountArray[i] == playerCredit)
                {
                    _betAmountIndex = i;
                    break;
                }
            }
            gameHandler.PlayerChangeBetAmount(0);
        }

        #endregion

        #region SuperWepon Simulate actions

        /// <summary>
        /// Ids of the super weapon fish that have been spawned.
        /// </summary>
        private List<int> swIdList;

        /// <summary>
        /// Super weapon fish ids start here so they are kept apart from the small sequential ids
        /// SimulateInit uses.
        /// </summary>
        private int swStartingId = 9999;
        /// <summary>
        /// The most random delay before a spawn within each interval; the least is swSpawnMinTime,
        /// which is never set and so is 0.
        /// </summary>
        private float swSpawnManTime = 5f;
        private float swSpawnInterval = 30f;
        int roomMul = 2;
        private float swSpawnMinTime;
        private TargetObject obj;

        /// <summary>
        /// Spawns up to ten super weapon fish, one every 30 seconds. In each round, a random value
        /// of 0 makes a fish of type 201 and a value of 1 makes one of type 202, and both are added
        /// to fishDict and sent to the controller. fishDict must already exist, so SimulateInit has
        /// to run first.
        /// </summary>
        IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                // The float Random.Range includes both ends, so the delay is between 0 and 5
                // seconds.
                var spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);
                yield return new WaitForSeconds(spawnTime);
                int rand = UnityEngine.Random.Range(0, 3);
                if (rand == 0)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3.0f, 5.0f)), spawnTime + 5 + i * swSpawnInterval, 20);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 201, 40) });
                    // The start time is pushed back by 5 seconds plus 30 for each earlier spawn.
                    // For example, spawn 2 with a delay of 3 gets 3 + 5 + 60 = 68.
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (rand == 1)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3.5f, 4.5f)), spawnTime + 5 + i * swSpawnInterval, 10);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 202, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                swIdList.Add((swStartingId + i));
                gameHandler.ReceiveSwObj(obj);
                // Waiting out the rest of the interval keeps each pass at exactly 30 seconds,
                // however long the random delay was.
                yield return new WaitForSeconds(swSpawnInterval - spawnTime);
            }
        }

        #endregion
    }
}
