/*
 * Connects a socket game server to the fish-shooting game controller. Incoming JSON is routed by
 * its "id" category and "actionId" into system, lobby and in-game handlers. These parse positional
 * arrays into Game, TargetObject, SeatInfo and GunShoot values and hand them to the registered
 * FishGameController, while player actions go out through SendSocketRequestData with category and
 * action codes. The shown handlers chain as follows: table list, join request, start-game data,
 * sit request and sit-in reply, followed by round, fire and fish-status updates. Player id, seat
 * number, table id and bet table are filled from server messages and read by later handlers, and a
 * separate block drives the controller offline from random data through coroutines.
 */
using RalmeNo.Common.Connection;
using RalmeNo.Common.Data;
using OneSDK.StarterPack;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    /// <summary>
    /// Every in-game handler calls gameHandler without a null check, so in-game messages assume
    /// Register has already stored a Fish_ArcadeGameController.
    /// </summary>
    public class FishDataManager : DataManager
    {
        /// <summary>
        /// Chooses in Register whether GameImpl is started through InitGame or StandaloneInitGame.
        /// </summary>
        [SerializeField]
        protected bool integrateWithOneS = false;

        /// <summary>
        /// Static, so the currency string read on connect is shared by every instance and outlives
        /// this object.
        /// </summary>
        public static string _currency = string.Empty;

        /// <summary>
        /// Declared with an empty list here; no handler in this class fills or reads it.
        /// </summary>
        List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();
        string lobbyMessage = string.Empty;

        protected GameImpl gameImpl;

        FishGameController gameHandler;
        /// <summary>
        /// Connectors notified by OnConnectionClosed. Register adds each at most once, and
        /// Unregister removes it.
        /// </summary>
        List<IConnector> connectorList = new List<IConnector>();
        /// <summary>
        /// Player id from the connected message. It stays -1 until then, so seat matching in
        /// OnReceiveSitInData cannot succeed before connect.
        /// </summary>
        int _id = -1;

        private string _username;
        private string _countryCode = "-1";

        private int _avatarId = -1;

        private double _credit;
        private string _dateTime;

        /// <summary>
        /// Currency type and rate pairs for the base and player currencies, stored on connect; no
        /// shown method reads them.
        /// </summary>
        private int _baseCurrType = 0;
        private double _baseCurrRate = 0;
        private int _playerCurrType = 0;
        private double _playerCurrRate = 0;

        /// <summary>
        /// Seat of the local player, set only when a sit-in reply carries this player's id; -1
        /// means not seated.
        /// </summary>
        private int _playerSeatNum = -1;

        /// <summary>
        /// Bet steps indexed by _betAmountIndex. The connect handler replaces it with a six-value
        /// table for some currencies, and SimulateInit replaces it with a nine-value table.
        /// </summary>
        private int[] _betAmountArray = new int[] {10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };
        private int _betAmountIndex = 0;
        /// <summary>
        /// Weapon cycled by ChangeWeaponType through 1, 2 and 3. It starts at 0, so the first
        /// change selects 1.
        /// </summary>
        private int _weaponIndex = 0;

        /// <summary>
        /// Lookup from fish id to target info, filled only by SimulateInit and SimulateSuperWeapon
        /// and read by SimulateFishDeath.
        /// </summary>
        Dictionary<int, TargetObject.TargetInfo> fishDict;
        /// <summary>
        /// Last bullet id built by UpdateGunShoot; OnReceiveFishList resets it to 0 when a new
        /// round starts.
        /// </summary>
        private long bulletId = 0;

        Game game;
        /// <summary>
        /// The sw fields drive SimulateSuperWeapon: ids start at swStartingId, and each spawn waits
        /// a random time between swSpawnMinTime and swSpawnManTime inside a swSpawnInterval-second
        /// slot.
        /// </summary>
        List<int> swIdList;
        float swSpawnMinTime = 0;
        int swStartingId = 9999;
        float swSpawnManTime = 5;
        float swSpawnInterval = 30;
        TargetObject obj;
        /// <summary>
        /// Table id from the start-game data. Zero means none is known yet, which makes
        /// OnReceiveTableList send a fresh join instead of a reconnect join.
        /// </summary>
        int tableId = 0;

        int roomMul = 2;
        /// <summary>
        /// Lock object held by UpdateGunShoot while it builds and sends a bullet id.
        /// </summary>
        object locker = new object();

        /// <summary>
        /// Weapon to restore after a simulated special-weapon shot, updated by ChangeWeaponType.
        /// </summary>
        int lastUseWeapon = 1;

        /// <summary>
        /// Fish kinds from which SimulateInit picks a single fish at random.
        /// </summary>
        int[] singleGroup = new int[] { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };

        public Text debugText;
        public SampleGameHelper helper;
        public GameObject loginPanel;

        /// <summary>
        /// Only a connector of type Fish_ArcadeGameController becomes gameHandler and triggers the
        /// one-time GameImpl lookup, but any connector is added to the notification list.
        /// </summary>
        public override void Register(IConnector connector)
        {
            if (connector is Fish_ArcadeGameController)
            {
                gameHandler = (FishGameController)connector;

                // GameImpl is looked up only while none is held, so later registrations do not
                // start it again. If no GameImpl exists in the scene, nothing is started and a
                // later Register or SelectPlayer tries again.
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

            // A repeated Register with the same connector leaves a single entry, so
            // OnConnectionClosed does not notify it twice.
            if (!connectorList.Contains(connector))
                connectorList.Add(connector);
        }

        /// <summary>
        /// Index 0, 1 and 2 pick their own id, and any other value, negative ones included, falls
        /// to the last branch.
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
                helper.playerId = "30665970";
            loginPanel.SetActive(false);

            // Starts GameImpl through InitGame only if Register has not already found one, so
            // choosing a player after registration does not start it twice.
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

        /// <summary>
        /// Stores the endpoint and token in the base-class fields before connecting, with url set
        /// to the same ip. ReconnectToGame reuses these only through its own arguments and does not
        /// update them.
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

        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        /// <summary>
        /// Categories "0", "1" and "2" go to the system, lobby and in-game handlers. Any other
        /// value, or a message without "id", is dropped silently.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            var jsonResult = JSON.Parse(data);
            string cat = jsonResult["id"];

            if (cat == "0")
                ProcessSystemIncomingMessage(jsonResult);
            else if (cat == "1")
                ProcessLobbyIncomingMessage(jsonResult);
            else if (cat == "2")
                ProcessIngameIncomingMsg(jsonResult);
        }


        #region System Incoming Message
        /// <summary>
        /// Unknown action ids are ignored. Each branch reads its own eventData layout.
        /// </summary>
        void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            string eventId = jsonResult["actionId"];

            if (eventId == "1")
                OnReceiveSystemConnected(jsonResult);
            else if (eventId == "2")
                OnReceiveSystemPong(jsonResult);
            else if (eventId == "3")
                OnReceivePlayerUpdate(jsonResult);
            else if (eventId == "4")
                OnReceiveSystemMaintenance(jsonResult);
        }

        /// <summary>
        /// Fills the player fields from eventData and takes the avatar from the first element of
        /// the "setting" array. The credit check runs before the currency is read, so it sees the
        /// new credit with the bet table not yet changed.
        /// </summary>
        void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            _dateTime = jsonResult["eventData"]["serverDateTime"];
            _username = jsonResult["eventData"]["username"];
            _id = jsonResult["eventData"]["id"].AsInt;
            _avatarId = jsonResult["eventData"]["setting"].AsArray[0].AsInt;

            _baseCurrType = jsonResult["eventData"]["baseCurrType"].AsInt;
            _baseCurrRate = jsonResult["eventData"]["baseCurrRate"].AsDouble;
            _playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
            _playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;
            _countryCode = jsonResult["eventData"]["ctryCode"];

            // init credit here
            if (gameHandler != null)
            {
                gameHandler.CheckPlayerCredit(_credit);
            }

            // The bet table is swapped only when a currency field is present and contains "HP";
            // otherwise the default twelve steps stay. _betAmountIndex is left unchanged by the
            // swap.
            if (jsonResult["eventData"]["currency"] != null)
            {
                _currency = jsonResult["eventData"]["currency"];
                if(_currency.Contains("HP"))
                {
                    _betAmountArray = new int[] { 100, 150, 200, 300, 500, 1000 };
                }
            }

        }

        void OnReceiveSystemPong(JSONNode jsonResult)
        {
            // Passes the measured ping-pong time to UpdateConnectionRespondTime, whose body in
            // this class is empty.
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        /// <summary>
        /// Keeps _credit in step with the server so later simulated death updates send the latest
        /// value.
        /// </summary>
        void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        /// <summary>
        /// eventData is a four-element array read in the order type, title, content, link, and it
        /// is forwarded unchanged.
        /// </summary>
        void OnReceiveSystemMaintenance(JSONNode jsonResult)
        {
            JSONArray dataArray = jsonResult["eventData"].AsArray;

            int type = dataArray[0].AsInt;
            string title = dataArray[1];
            string content = dataArray[2];
            string link = dataArray[3];

            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(type, title, content, link);
            }
        }

        #endregion

        #region Lobby Incoming Message
        /// <summary>
        /// Lobby action "2" has no branch here and is ignored along with any unknown id.
        /// </summary>
        void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
            string eventId = jsonResult["actionId"];

            if (eventId == "1")
                OnReceiveTableList(jsonResult);
            else if (eventId == "3")
                OnReceiveTableRejectJoin(jsonResult);
            else if (eventId == "4")
                OnReceiveTableUpdate(jsonResult);
            else if (eventId == "5")
                OnReceiveLobbyMessage(jsonResult);
            else if (eventId == "6")
                OnReceiveLobbyState(jsonResult);
        }

        /// <summary>
        /// The list content is not read; only the saved tableId decides the reply. With tableId 0
        /// the call is OnRequestJoinTable(1), which sends ("1","1","1","-1"). After a start-game
        /// message has set tableId to 7, the call sends ("1","1","1","7") instead.
        /// </summary>
        void OnReceiveTableList(JSONNode jsonResult)
        {

            if (tableId == 0)
                OnRequestJoinTable(1);
            else
                OnRequestReconnectJoinTable(tableId);

        }

        /// <summary>
        /// eventData is a single value here, read as the reason string and passed on.
        /// </summary>
        void OnReceiveTableRejectJoin(JSONNode jsonResult)
        {
            string reason = jsonResult["eventData"];

            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult.ToString());

            if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(reason);
            }
        }

        void OnReceiveTableUpdate(JSONNode jsonResult)
        {
            JSONArray updateData = jsonResult["eventData"].AsArray[0].AsArray;
        }

        void OnReceiveLobbyMessage(JSONNode jsonResult)
        {
            this.lobbyMessage = jsonResult["eventData"].AsArray[0];
        }

        /// <summary>
        /// Only state 0 is acted on, as a kick from the table. Other states are ignored.
        /// </summary>
        void OnReceiveLobbyState(JSONNode jsonResult)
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

        #endregion

        #region Ingame Incoming Message
        /// <summary>
        /// Action "8" has no branch, and unknown ids are dropped.
        /// </summary>
        void ProcessIngameIncomingMsg(JSONNode jsonResult)
        {
            string eventId = jsonResult["actionId"];

            if (eventId == "1")
                OnReceiveStartGameData(jsonResult);
            else if (eventId == "2")
                OnReceiveSitInData(jsonResult);
            else if (eventId == "3")
                OnReceiveRoundUpdateData(jsonResult);
            else if (eventId == "4")
                OnReceiveFireinfo(jsonResult);
            else if (eventId == "5")
                OnReceiveFishStatus(jsonResult);
            else if (eventId == "6")
                OnReceivePlayerLeave(jsonResult);
            else if (eventId == "7")
                OnReceiveFishList(jsonResult);
            else if (eventId == "9")
                OnReceiveGunType(jsonResult);
        }

        /// <summary>
        /// Layout used: element 0 holds the table id at index 1, element 2 holds the seat rows, and
        /// element 3 is either -1 or a pair of [start, time, map] and the target list. After
        /// InitGame the sit request is sent at once, and the server's sit-in reply arrives later as
        /// in-game action "2".
        /// </summary>
        void OnReceiveStartGameData(JSONNode jsonResult)
        {
            JSONArray dataArray = jsonResult["eventData"].AsArray;

            Game tempGame;
            List<TargetObject> objList = new List<TargetObject>();
            List<SeatInfo> seatList = new List<SeatInfo>();

            tableId = dataArray[0].AsArray[1].AsInt;

            // -1 means no round is running. A placeholder Game with id and map -1 and 60-second
            // time is used, and no targets or seats are parsed.
            if (dataArray[3].AsInt == -1)
            {
                // done wait next round
                tempGame = new Game(-1, -1, 60, 60);
            }
            else
            {
                debugText.text = string.Empty;

                double gameTime = dataArray[3].AsArray[0].AsArray[1].AsDouble;
                // Duration is the difference of the first two header values. For a header of [10,
                // 25, 2], gameTime is 25, duration 15 and map 2.
                double gameDuration = gameTime - dataArray[3].AsArray[0].AsArray[0].AsDouble;

                tempGame = new Game(1, dataArray[3].AsArray[0].AsArray[2].AsInt, gameTime, gameDuration);

                JSONArray targetArray = dataArray[3].AsArray[1].AsArray;
                for (int i = 0; i < targetArray.Count; i++)
                {
                    JSONArray objData = targetArray[i].AsArray;

                    double spawnTime = objData[3].AsDouble;

                    // Targets whose spawn time is not later than the game's current time are
                    // dropped, so only fish still to appear are passed on.
                    if (spawnTime > tempGame.curGameTime)
                    {
                        TargetObject obj = new TargetObject(objData[0].AsInt, objData[1],
                            new Vector2(objData[2].AsArray[0].AsFloat, objData[2].AsArray[1].AsFloat),
                            objData[3].AsDouble, objData[4].AsDouble);
                                
                        List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
                        JSONArray targetInfoArray = objData[5].AsArray;
                        // The number of fish read per object comes from FishGameInfo.groupInfo for
                        // its group id, not from the array length. A shorter array throws, and
                        // extra entries are ignored.
                        int length = FishGameInfo.groupInfo[obj.groupId];
                        for (int a = 0; a < length; a++)
                        {
                            // Each fish uses elements 0, 1 and 2, a fixed 0 in place of element 3,
                            // and the first value of element 4.
                            TargetObject.TargetInfo targetInfo = new TargetObject.TargetInfo(
                                targetInfoArray[a].AsArray[0].AsInt, targetInfoArray[a].AsArray[1].AsInt,
                                targetInfoArray[a].AsArray[2].AsDouble, 0d, targetInfoArray[a].AsArray[4].AsArray[0].AsInt
                                );
                                    
                            targetInfoList.Add(targetInfo);
                        }

                        obj.SetTargetInfo(targetInfoList.ToArray());
                        objList.Add(obj);
                    }
                }

                // -1 in element 2 means no seated players. Otherwise every row becomes a SeatInfo
                // taking its fields in the order 3, 0, 1, 2, 4, 5, 6.
                if (dataArray[2].AsInt != -1)
                {
                    JSONArray playerDataArray = dataArray[2].AsArray;

                    for (int i = 0; i < playerDataArray.Count; i++)
                    {
                        Debug.LogWarning("Start game Data Player Data For Loop : " + i);

                        JSONArray playerData = playerDataArray[i].AsArray;

                        SeatInfo sInfo = new SeatInfo(
                            playerData[3].AsInt, playerData[0].AsInt,
                            playerData[1], playerData[2].AsInt, playerData[4].AsDouble, playerData[5].AsFloat, playerData[6].AsDouble);

                        seatList.Add(sInfo);
                    }
                }
            }

            Debug.LogWarning("Start game Data : " + seatList.Count);

            // _id is passed so the controller can tell the local player's seat from others.
            gameHandler.InitGame(tempGame, objList, seatList, _id);

            OnRequestSitTable();
        }
        /// <summary>
        /// Result 0 is success with the seat row in element 1. Any other result code goes to
        /// ReceiveSitInFail.
        /// </summary>
        public void OnReceiveSitInData(JSONNode jsonResult)
        {
            JSONArray dataArray = jsonResult["eventData"].AsArray;

            int result = dataArray[0].AsInt;
            if (result == 0)
            {
                // sit success
                JSONArray seatInfoArray = dataArray[1].AsArray;
                SeatInfo sInfo = new SeatInfo(seatInfoArray[3].AsInt, seatInfoArray[0].AsInt, seatInfoArray[1], seatInfoArray[2].AsInt, seatInfoArray[4].AsDouble, seatInfoArray[5].AsFloat, seatInfoArray[6].AsInt);
                // The same reply is sent for other players joining. Only a row whose player
                // matches _id updates the local seat, and other rows pass the seat already stored.
                if (sInfo.playerId == _id)
                    _playerSeatNum = sInfo.seatId;
                gameHandler.OnReceivePlayerSitIn(sInfo, _playerSeatNum);
            }
            else
            {
                // Fail
                gameHandler.ReceiveSitInFail(result);
            }
        }

        /// <summary>
        /// Element 0 of the update is passed on as the round index.
        /// </summary>
        public void OnReceiveRoundUpdateData(JSONNode jsonResult)
        {
            debugText.text = string.Empty;

            JSONArray dataArray = jsonResult["eventData"].AsArray;


            int index = dataArray[0].AsInt;

            gameHandler.ReceiveRoundUpdate(index);
        }

        public void OnReceiveFireinfo(JSONNode jsonResult)
        {
            JSONArray dataArray = jsonResult["eventData"].AsArray;
            // The bullet id arrives as element 4 and is read as a long. Element 0 is used both as
            // the shooter for the GunShoot and as the player whose credit is set from element 5.
            GunShoot gunShoot = new GunShoot(dataArray[0].AsInt, dataArray[2].AsInt, dataArray[1].AsFloat, dataArray[3].AsDouble, dataArray[4].AsLong, dataArray[5].AsDouble);
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdatePlayerCredit(dataArray[0].AsInt, dataArray[5].AsDouble);
        }

        /// <summary>
        /// Each fish row is read as three ints, an alive flag that is true only when element 3
        /// equals 1, a double and a nested array. Credit is applied both through the death update
        /// and as a direct credit update for the same player.
        /// </summary>
        public void OnReceiveFishStatus(JSONNode jsonResult)
        {
            JSONArray dataArray = jsonResult["eventData"].AsArray;

            int playerId = dataArray[0].AsInt;
            int gunType = dataArray[4].AsInt;
            // The bullet id is read as a long, since an id built by UpdateGunShoot from the
            // clock has far more digits than an int holds.
            long bulletId = dataArray[1].AsLong;
            double credit = dataArray[2].AsDouble;
            int swTargetType = -1;

            JSONArray targetDataList = dataArray[3].AsArray;
            List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
            for (int i = 0; i < targetDataList.Count; i++)
            {
                JSONNode thefish = targetDataList[i];
                TargetObject.TargetInfo targetInfo = new TargetObject.TargetInfo(thefish[0].AsInt, thefish[1].AsInt, thefish[2].AsInt,thefish[3].AsInt == 1? true:false,thefish[4].AsDouble, thefish[5].AsArray);
                targetInfoList.Add(targetInfo);

                // Only the first dead fish whose type maps to a weapon sets it. For dead types 5
                // then 203, the first gives -1 and the loop keeps looking, so the second sets 6.
                if (!targetInfo.isAlive && swTargetType < 0)
                    swTargetType = VarifyIsSpecialWeapon(targetInfo.targetType);
            }

            gameHandler.UpdateFishDeath(playerId, gunType, credit, targetInfoList.ToArray());
            gameHandler.UpdatePlayerCredit(playerId, credit);

            // The special weapon is announced with the shot's bullet id and a flag telling whether
            // the shooter is the local player.
            if (swTargetType > 0)
                gameHandler.ReceiveSpecialWeapon(bulletId, swTargetType, playerId == _id);
        }

        public void OnReceivePlayerLeave(JSONNode jsonResult)
        {
            JSONArray dataArray = jsonResult["eventData"].AsArray;
            int playerId = dataArray[0].AsInt;
            int mapId = dataArray[1].AsInt;

            // The controller receives a fixed 0 as its third argument.
            gameHandler.OnReceiveTablePlayerLeave(playerId, mapId, 0);
        }

        /// <summary>
        /// Element 0 is a header [round index, start, time, map] and element 1 the targets, parsed
        /// as in the start-game data but without the spawn-time filter. Round index 0 starts a new
        /// round, 1 appends a batch, and any other index is parsed and then discarded.
        /// </summary>
        public void OnReceiveFishList(JSONNode jsonResult)
        {
            JSONArray dataArray = jsonResult["eventData"].AsArray;

            Game tempGame;
            List<TargetObject> objList = new List<TargetObject>();

            JSONArray targetArray = dataArray[1].AsArray;
            for (int i = 0; i < targetArray.Count; i++)
            {
                JSONArray objData = targetArray[i].AsArray;

                TargetObject obj = new TargetObject(objData[0].AsInt, objData[1],
                    new Vector2(objData[2].AsArray[0].AsFloat, objData[2].AsArray[1].AsFloat),
                    objData[3].AsDouble, objData[4].AsDouble);

                List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
                JSONArray targetInfoArray = objData[5].AsArray;
                int length = FishGameInfo.groupInfo[obj.groupId];
                for (int a = 0; a < length; a++)
                {
                    TargetObject.TargetInfo targetInfo = new TargetObject.TargetInfo(
                        targetInfoArray[a].AsArray[0].AsInt, targetInfoArray[a].AsArray[1].AsInt,
                        targetInfoArray[a].AsArray[2].AsDouble, 0d, targetInfoArray[a].AsArray[4].AsArray[0].AsInt
                        );
                    targetInfoList.Add(targetInfo);
                }

                obj.SetTargetInfo(targetInfoList.ToArray());
                objList.Add(obj);
            }

            double gameTime = dataArray[0].AsArray[2].AsDouble;
            double gameDuration = gameTime - dataArray[0].AsArray[1].AsDouble;

            tempGame = new Game(1, dataArray[0].AsArray[3].AsInt, gameTime, gameDuration);

            int roundIndex = dataArray[0].AsArray[0].AsInt;
            if (roundIndex == 0)
            {
                // A new round restarts the stored bullet id before the controller receives the
                // fish.
                bulletId = 0;

                gameHandler.OnGameRoundUpdate(objList, tempGame);
            }
            else if (roundIndex == 1)
            {
                gameHandler.ReceiveNextBatchFish(objList, tempGame);
            }
        }
        #endregion

        /// <summary>
        /// eventData is a pair whose two values are passed in order to GunTypeChanged.
        /// </summary>
        void OnReceiveGunType(JSONNode jsonResult)
        {
            JSONArray dataArray = jsonResult["eventData"].AsArray;
            GunTypeChanged gun = new GunTypeChanged(dataArray[0].AsInt, dataArray[1].AsInt);
            gameHandler.UpdateAllGunType(gun);
        }

        #region Send Request
        /// <summary>
        /// The table id goes in the first data slot and -1 in the second. Reconnect uses the
        /// reverse layout, with "1" first and the table id second.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            Debug.LogWarning("Request Join Table");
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

        /// <summary>
        /// No seat number is sent. The server's sit-in reply returns the seat, which
        /// OnReceiveSitInData stores.
        /// </summary>
        public void OnRequestSitTable()
        {
            Debug.LogWarning("Request Sit Table");
            SendSocketRequestData("2", "1");
        }
        #endregion

        /// <summary>
        /// Builds a JSON-style list of the hit fish ids and sends it with the shot id. For ids 3
        /// and 7 the text is "[3,7]", and an empty array sends nothing.
        /// </summary>
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            if (hittedFish.Length > 0)
            {
                string targetDataString = "[";

                for (int i = 0; i < hittedFish.Length; i++)
                {
                    targetDataString += hittedFish[i].ToString();

                    if (i < hittedFish.Length - 1)
                        targetDataString += ",";
                    else
                        targetDataString += "]";
                }

                SendSocketRequestData("2", "5", shootId.ToString(), targetDataString);
            }
        }

        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock (locker)
            {
                // The clock formatted as year through five fractional-second digits gives a
                // 19-digit number. It fits in a long because its leading year digits stay below
                // those of long.MaxValue.
                bulletId = long.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                // The local copy carries the new bullet id and a credit of 0, and it is shown at
                // once without waiting for the server echo.
                GunShoot shoot = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0);

                SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());

                gameHandler.UpdateOwnShoot(shoot);
            }
        }

        public void OnRequestLeaveTable()
        {
            Debug.Log("Leave Table");
            SendSocketRequestData("2", "3");
        }

        /// <summary>
        /// Only the category and action codes are sent; the gun change argument is not included.
        /// </summary>
        public void UpdateGunType(GunTypeChanged gunChanged)
        {
            SendSocketRequestData("2", "6");
        }

        /// <summary>
        /// Empty body, so gun movement is not sent to the server.
        /// </summary>
        public void UpdateGunMove(GunMove gunMove)
        {

        }

        /// <summary>
        /// Maps fish type 203 to weapon 6, and every other type to -1. OnReceiveFishStatus acts
        /// only on results above 0.
        /// </summary>
        int VarifyIsSpecialWeapon(int fishType)
        {
            if (fishType == 203)
            {
                return 6;
            }

            return -1;
        }

        /// <summary>
        /// Moves along the bet table by changeValue and clamps to its ends. Starting at index 0
        /// with -1 stays at 0, and with the twelve-step table index 11 plus 1 stays at 11.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            _betAmountIndex += changeValue;

            if (_betAmountIndex <= 0)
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
        /// Cycles 1, 2, 3, 1 and so on. From the initial 0, the first call gives 1.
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

        public override void OnSuspend()
        {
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
        /// Every registered connector that does not compare equal to null is told first, and
        /// gameHandler then gets Disconnect. A registered gameHandler therefore receives both
        /// calls.
        /// </summary>
        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            foreach (IConnector connector in connectorList)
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

        #region H5 Version Log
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
            Debug.Log("<color=cyan>On Login Failed</color>");
            debugText.text = "Login Fail...";
        }
        #endregion

        #region Socket Connection log
        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        /// <summary>
        /// The game side is disconnected as soon as reconnecting starts, before the result is
        /// known.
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
        /// Called when [request reconnect].
        /// </summary>
        public override void OnRequestReconnect()
        {
            // Looks GameImpl up again rather than using the stored gameImpl field. If none is in
            // the scene, this line throws.
            GameImpl gi = FindObjectOfType<GameImpl>();
            gi.RequestNewToken();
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
        /// Ping-pong starts only after verification. Reconnect success restarts it and disconnect
        /// stops it.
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
        /// Ping-pong is stopped before the connectors are notified, so no pings go out on a closed
        /// socket.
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
        /// Order matters: ping-pong stops, then the leave request is sent while the socket is still
        /// open, then the socket is closed as a user-initiated disconnect, and finally this
        /// GameObject is destroyed.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);
            OnRequestLeaveTable();

            if (socketManager != null)
                socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            if (gameObject != null)
                Destroy(gameObject);
        }

        #region Single Player Test Function

        void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// After the shot, the gun shown for _id returns to the weapon last picked with
        /// ChangeWeaponType.
        /// </summary>
        public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }

        /// <summary>
        /// Random.Range(0, 5) gives 0 to 4, so the extra death branch runs one time in five.
        /// Payouts use Range(1, 10), multiplying the bet by 1 to 9. Every id must exist in
        /// fishDict, or the lookup throws.
        /// </summary>
        void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
        {
            int val = UnityEngine.Random.Range(0, 5);

            // Only weapon ids above 3 count as a hit for the multi-fish branch.
            bool isValidHit = weaponId > 3 ? true : false;

            if (isValidHit)
            {
                List<TargetObject.TargetInfo> fishDeath = new List<TargetObject.TargetInfo>();
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    // Ids 201 and 202 are skipped here. In the branch below they switch the gun
                    // instead.
                    if (!(hittedFish[i] == 201 || hittedFish[i] == 202))
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        fishDict[hittedFish[i]].setPayout(betValue*UnityEngine.Random.Range(1,10));
                        fishDeath.Add(fishDict[hittedFish[i]]);
                    }
                    // Runs once per hit id inside the loop, each time sending the list built so
                    // far.
                    gameHandler.UpdateFishDeath(_id, 1, _credit, fishDeath.ToArray());
                }
            }

            // Uses the first hit id, so hittedFish must not be empty when this branch is taken.
            if (val == 1)
            {
                FishDeathInfo fDeathInfo = new FishDeathInfo(_id, hittedFish[0], _betAmountArray[_betAmountIndex] * UnityEngine.Random.Range(1, 21));
                FishSfxController fsc = FindObjectOfType<FishSfxController>();
                if (fsc != null)
                    fsc.PlayFish();

                TargetObject.TargetInfo tInfo = fishDict[hittedFish[0]];
                tInfo.thisFishDeath();
                tInfo.setPayout(betValue*UnityEngine.Random.Range(1,10));
                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { tInfo });

                if (hittedFish[0] == 201 || hittedFish[0] == 202)
                {
                    // swtich gun type
                    int swId = hittedFish[0] == 201 ? 4 : hittedFish[0] == 202 ? 5 : 0;
                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, swId));
                }
            }
        }

        /// <summary>
        /// Sends a round update after the delay and then schedules the next phase. From
        /// SimulateInit the chain runs (2,1) after 2 s, (2,2) after 60 s, (1,1) at once, and (2,0)
        /// after 5 s, which calls SimulateInit again and restarts the cycle.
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

        /// <summary>
        /// Builds a fresh offline round: 100 random fish groups plus four fixed groups, an empty
        /// seat list with the local player seated afterwards, and the round timer started.
        /// </summary>
        void SimulateInit()
        {
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();

            int type = UnityEngine.Random.Range(1, 4);
            game = new Game(1, type, 60, 0);

            FishGameInfo.Init();
            List<TargetObject> objList = new List<TargetObject>();
            int idCounter = 0;
            for (int i = 0; i < 100; i++)
            {
                // Range(0, 10) gives 0 to 9. Every value other than 2, 3 and 4 becomes 1, so about
                // seven groups in ten are single fish.
                int fishType = UnityEngine.Random.Range(0, 10);
                if (fishType != 2 && fishType != 3 && fishType != 4)
                    fishType = 1;
                objList.Add(new TargetObject(fishType, "L" + UnityEngine.Random.Range(0, 500), Vector2.zero, UnityEngine.Random.Range(0, 60), UnityEngine.Random.Range(10, 20)));
                int tempFishCount = FishGameInfo.groupInfo[fishType];
                TargetObject.TargetInfo[] tempInfoList = new TargetObject.TargetInfo[tempFishCount];

                if (fishType == 1)
                {
                    // Range(1, singleGroup.Length) gives indices 1 through 12, so the entry at
                    // index 0 is never picked.
                    tempInfoList[0] = new TargetObject.TargetInfo(idCounter, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10);
                    fishDict.Add(idCounter, tempInfoList[0]);
                    idCounter++;
                }
                else if (fishType == 2)
                {
                    // Fills four slots with fixed kinds, which needs FishGameInfo.groupInfo[2] to
                    // be at least 4; a smaller value throws here.
                    tempInfoList[0] = new TargetObject.TargetInfo(idCounter, 1, 10);
                    fishDict.Add(idCounter, tempInfoList[0]);
                    idCounter++;
                    tempInfoList[1] = new TargetObject.TargetInfo(idCounter, 1, 10);
                    fishDict.Add(idCounter, tempInfoList[1]);
                    idCounter++;
                    tempInfoList[2] = new TargetObject.TargetInfo(idCounter, 1, 10);
                    fishDict.Add(idCounter, tempInfoList[2]);
                    idCounter++;
                    tempInfoList[3] = new TargetObject.TargetInfo(idCounter, 1, 10);
                    fishDict.Add(idCounter, tempInfoList[3]);
                    idCounter++;
                }
                else if (fishType == 3)
                {
                    // Fills three slots, so FishGameInfo.groupInfo[3] must be at least 3.
                    tempInfoList[0] = new TargetObject.TargetInfo(idCounter, 2, 10);
                    fishDict.Add(idCounter, tempInfoList[0]);
                    idCounter++;
                    tempInfoList[1] = new TargetObject.TargetInfo(idCounter, 2, 10);
                    fishDict.Add(idCounter, tempInfoList[1]);
                    idCounter++;
                    tempInfoList[2] = new TargetObject.TargetInfo(idCounter, 1, 10);
                    fishDict.Add(idCounter, tempInfoList[2]);
                    idCounter++;
                }
                else if (fishType == 4)
                {
                    for (int a = 0; a < tempFishCount; a++)
                    {
                        tempInfoList[a] = new TargetObject.TargetInfo(idCounter, 8, 10);
                        fishDict.Add(idCounter, tempInfoList[a]);
                        idCounter++;
                    }
                }

                objList[i].SetTargetInfo(tempInfoList);
            }

            // Map 2 selects group "D" with fish kind 21, map 3 selects "T" with 22, and any other
            // map keeps "C" with 20.
            string groupName = "C";
            int fishId = 20;
            if (game.mapId == 2)
            {
                groupName = "D";
                fishId = 21;
            }
            else if (game.mapId == 3)
            {
                groupName = "T";
                fishId = 22;
            }
            // The four fixed groups sit at indices 100 to 103. They get ids from the same counter
            // but are not added to fishDict.
            objList.Add(new TargetObject(1, groupName + 1, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            int tempCCFishCount = FishGameInfo.groupInfo[1];
            TargetObject.TargetInfo[] tempCCInfoList = new TargetObject.TargetInfo[tempCCFishCount];
            for (int c = 0; c < tempCCFishCount; c++)
            {
                tempCCInfoList[c] = new TargetObject.TargetInfo(idCounter, fishId, 10);
                idCounter++;
            }
            objList[100].SetTargetInfo(tempCCInfoList);
            objList.Add(new TargetObject(1, groupName + 2, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            tempCCInfoList = new TargetObject.TargetInfo[tempCCFishCount];
            for (int c = 0; c < tempCCFishCount; c++)
            {
                tempCCInfoList[c] = new TargetObject.TargetInfo(idCounter, fishId, 10);
                idCounter++;
            }
            objList[101].SetTargetInfo(tempCCInfoList);
            objList.Add(new TargetObject(1, groupName + 3, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            tempCCInfoList = new TargetObject.TargetInfo[tempCCFishCount];
            for (int c = 0; c < tempCCFishCount; c++)
            {
                tempCCInfoList[c] = new TargetObject.TargetInfo(idCounter, fishId, 10);
                idCounter++;
            }
            objList[102].SetTargetInfo(tempCCInfoList);
            objList.Add(new TargetObject(1, groupName + 4, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            tempCCInfoList = new TargetObject.TargetInfo[tempCCFishCount];
            for (int c = 0; c < tempCCFishCount; c++)
            {
                tempCCInfoList[c] = new TargetObject.TargetInfo(idCounter, fishId, 10);
                idCounter++;
            }
            objList[103].SetTargetInfo(tempCCInfoList);

            List<GunInfo> gList = new List<GunInfo>();
            gList.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
            gList.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
            gList.Add(new GunInfo(2, "VipGun", 0.15f, 2));

            List<SeatInfo> passingSeatInfo = new List<SeatInfo>();
            _playerSeatNum = 1;
            int betAmount = 250;
            // The literal 1 passed as the player id matches the _id set just below.
            gameHandler.InitGame(game, objList, passingSeatInfo, 1);
            // Seats the local player at seat 1 with player id 1 and a bet of 250.
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567, 0.0f, betAmount), _playerSeatNum);
            StartCoroutine(CountDown(2, 1, 2));

            _id = 1;
            _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };

            _betAmountIndex = 0;
            // Looks for the seated bet in the new table. 250 is not among its nine values, so the
            // loop finds nothing and the index stays 0, the first step.
            for (int a = 0; a < _betAmountArray.Length; a++)
            {
                if (_betAmountArray[a] == betAmount)
                {
                    _betAmountIndex = a;
                    break;
                }
            }

            gameHandler.PlayerChangeBetAmount(0);
        }

        /// <summary>
        /// Needs fishDict from SimulateInit, since each spawn adds its fish there. Ten passes give
        /// ids swStartingId to swStartingId + 9, that is 9999 to 10008.
        /// </summary>
        IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                float spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);
                yield return new WaitForSeconds(spawnTime);
                // Range(0, 3) gives 0, 1 or 2, and only 0 and 1 build a new object, as fish 201 or
                // 202.
                int rand = UnityEngine.Random.Range(0, 3);
                if(rand == 0)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2),
                    new Vector2(0, -UnityEngine.Random.Range(3f, 5f)), spawnTime + 5 + i * swSpawnInterval, 20);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 201, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (rand == 1)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2),
                    new Vector2(0, -UnityEngine.Random.Range(3.5f, 4.5f)), spawnTime + 5 + i * swSpawnInterval, 10);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 202, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                swIdList.Add(swStartingId + i);
                gameHandler.ReceiveSwObj(obj);
                // The two waits add up to one interval, so passes start 30 s apart. For example, a
                // spawn time of 2 waits 2 s and then 28 s.
                yield return new WaitForSeconds(swSpawnInterval - spawnTime);
            }
        }
        #endregion
    }
}
