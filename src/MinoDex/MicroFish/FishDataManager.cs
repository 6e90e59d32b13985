/*
 * Connects a socket session to the fish game controller, in both directions. Incoming JSON text is
 * parsed with SimpleJSON and routed by its "id" (system, lobby or in-game) and then by its
 * "actionId" to handlers. These handlers keep the player's state (credit, currency, seat, table)
 * and pass typed objects such as TargetObject, SeatInfo and GunShoot to the registered
 * FishGameController. Outgoing requests go through SendSocketRequestData as a category code, an
 * action code and string arguments. Register must supply the controller before in-game messages
 * arrive, since those handlers call gameHandler without checking it. A simulation region builds
 * rounds, fish groups and kills locally from random values, driving the same controller methods
 * through a chain of CountDown coroutines.
 */
namespace MinoDex.MicroFish
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using RalmeNo.Common.Connection;
    using RalmeNo.Common.Data;
    using OneSDK.StarterPack;
    using MinoDex.MicroFish;

    /// <summary>
    /// This is sample API in Unity to communicate with socket server.
    /// Please reference this sample to build your own API according to the protocol provided.
    /// </summary>
    public class FishDataManager : DataManager
    {
        /// <summary>
        /// When true, Register initialises the found GameImpl with InitGame. When false, it uses
        /// StandaloneInitGame instead.
        /// </summary>
        [SerializeField]
        //enable this for 1S platform, disable this if the game does not support 1S platform
        protected bool integrateWithOneS = false;

        /// <summary>
        /// Found with FindObjectOfType the first time Register or SelectPlayer runs, then kept, so
        /// later calls skip both the search and the init call.
        /// </summary>
        protected GameImpl gameImpl;
        /// <summary>
        /// Set in Register. Every in-game handler and the simulation send their results here.
        /// </summary>
        private FishGameController gameHandler;

        //====================Data Component (Start)====================//
        private int _id = -1;

        private string _username;

        /// <summary>
        /// Player balance. It is replaced by the connect message and by each system player update,
        /// and passed to the controller each time.
        /// </summary>
        private double _credit;

        private string _dateTime;

        /// <summary>
        /// Stays "-1" until the connect message supplies a country code.
        /// </summary>
        private string _countryCode = "-1";

        /// <summary>
        /// This field and the three below are filled from the exchange-rate fields of the connect
        /// message.
        /// </summary>
        private int _baseCurrType;

        private double _baseCurrRate;

        private int _playerCurrType;

        private double _playerCurrRate;

        /// <summary>
        /// Selectable bet sizes, indexed by _betAmountIndex: index 0 means 10 and index 11 means
        /// 10000. A currency containing "HP" replaces it with a six-value table, and SimulateInit
        /// replaces it with a nine-value one.
        /// </summary>
        private int[] _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };
        /// <summary>
        /// ChangeBetAmount keeps it between 0 and the table length minus one.
        /// </summary>
        private int _betAmountIndex;

        /// <summary>
        /// Taken from the first element of the "setting" array in the connect message.
        /// </summary>
        private int _avatarId = -1;

        /// <summary>
        /// Stays -1 until a sit-in reply names this player's own seat.
        /// </summary>
        private int _playerSeatNum = -1;

        /// <summary>
        /// Cycles 1, 2, 3 in ChangeWeaponType. It starts at 0, so the first call selects 1.
        /// </summary>
        private int _weaponIndex;
        /// <summary>
        /// Id of the last shot stamped by UpdateGunShoot. It is reset to 0 when a fish list with
        /// flag 0 starts a new round.
        /// </summary>
        private long bulletId;

        /// <summary>
        /// 0 means no table yet. OnReceiveStartGameData stores the room's table id here, and
        /// OnReceiveTableList uses it to choose between a fresh join and a reconnect join.
        /// </summary>
        private int tableId;
        public Text debugText;
        /// <summary>
        /// Lock object for UpdateGunShoot, so id stamping, sending and the local shot update run as
        /// one unit per call.
        /// </summary>
        private UnityEngine.Object locker = new UnityEngine.Object();
        public int value;
        public SampleGameHelper helper;
        public GameObject loginPanel;

        /// <summary>
        /// Gun type that SimulateSwFire restores after a special-weapon shot. ChangeWeaponType
        /// keeps it equal to _weaponIndex.
        /// </summary>
        private int lastUseWeapon = 1;

        // ========================Fish Game Map Info==================================
        ///<summary>
        ///Fish n GroupId in FishGameInfo
        ///</summary>
        private Dictionary<int, TargetObject.TargetInfo> fishDict;
        
        //============================================================
        
        //====================Data Component (End)====================//

        #region DataManager info

        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();

        /// <summary>
        /// Latest lobby message text, taken from the first element of its event data.
        /// </summary>
        private string lobbyMessage = string.Empty;

        #endregion
        /// -------------------------------------Fish General Settings----------------------------------------////
        
        private int[] singleGroup = new[] {1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14};

        /// <summary>
        /// Id of the first simulated special-weapon target. Spawn i gets swStartingId + i, so the
        /// ten spawns use 9999 to 10008.
        /// </summary>
        private int swStartingId = 9999;

        /// <summary>
        /// Upper bound of the random wait before each simulated special weapon appears.
        /// swSpawnMinTime is the lower bound.
        /// </summary>
        private float swSpawnManTime = 5f;

        /// <summary>
        /// Length of each spawn slot in SimulateSuperWeapon. The waits before and after a spawn add
        /// up to this many seconds.
        /// </summary>
        private float swSpawnInterval = 30f;

        private int roomMul = 2;

        /// --------------------------------------------------------------------////
        public static string _currency = string.Empty;

        /// <summary>
        /// Game built by SimulateInit. Its mapId picks the special fish prefix and group.
        /// </summary>
        private Game game;

        // Initializing list for register port and ip
        private List<IConnector> connectorList = new List<IConnector>();
        
        // ---------Special Weapon-------- //
        private List<int> swIdList;
        
        /// <summary>
        /// Lower bound for the random spawn wait. Nothing here assigns it, so it stays 0 and waits
        /// fall between 0 and swSpawnManTime.
        /// </summary>
        private float swSpawnMinTime;
        
        // Object n SuperWeaponID table
        private TargetObject obj;
        
        
        
        // ------------------------------- //
     

        public FishDataManager()
        {
        }

        /// <summary>
        /// Only for the arcade controller type does this store gameHandler and run the one-time
        /// GameImpl initialisation. Every connector of any type is then added to connectorList
        /// once, because the Contains check skips duplicates.
        /// </summary>
        public override void Register(IConnector connector)
        {
            if (connector is Fish_ArcadeGameController)
            {
                gameHandler = (FishGameController) connector;
                if (integrateWithOneS)
                {
                    // Only the first successful search initialises. If no GameImpl is in the
                    // scene, gameImpl stays null and the next Register call tries again.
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

            if (!connectorList.Contains(connector))
            {
                connectorList.Add(connector);
            }
        }
        
        /// <summary>
        /// Picks a test account by number, hides the login panel, and starts GameImpl with InitGame
        /// if it has not been started yet. Numbers outside 1 to 18 leave helper.playerId as it was.
        /// </summary>
        public void SelectPlayer(int i)
        {
            helper.password = "YOUR_TEST_PASSWORD";
            if (i == 7)
                helper.playerId = "10000007";
            else if (i == 1)
                helper.playerId = "10000001";
            else if (i == 2)
                helper.playerId = "10000002";
            else if (i == 3)
                helper.playerId = "10000003";
            else if (i == 4)
                helper.playerId = "10000004";
            else if (i == 5)
                helper.playerId = "10000005";
            else if (i == 6)
                helper.playerId = "10000006";
            else if (i == 8)
                helper.playerId = "10000008";
            else if (i == 9)
                helper.playerId = "10000009";
            else if (i == 10)
                helper.playerId = "10000010";
            else if(i == 11)
                helper.playerId = "10000011";
            else if(i == 12)
                helper.playerId = "10000012";
            else if(i == 13)
                helper.playerId = "10000013";
            else if(i == 14)
                helper.playerId = "10000014";
            else if(i == 15)
                helper.playerId = "10000015";
            else if(i == 16)
                helper.playerId = "10000016";
            else if(i == 17)
                helper.playerId = "10000004";
            else if(i == 18)
                helper.playerId = "10000003";
            if (loginPanel != null)
            {
                loginPanel.SetActive(false);
            }
            // Unlike Register, this path uses InitGame whatever integrateWithOneS holds.
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
                if (gameImpl != null)
                {
                    gameImpl.InitGame(this);
                }
            }
        }

        /// <summary>
        /// Removing a connector that is not in the list does nothing.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
        }

        /// <summary>
        /// Records the endpoint and token in the inherited fields, then asks socketManager to
        /// connect. The outcome arrives through the connection callbacks further down. debugText
        /// must be assigned before this runs.
        /// </summary>
        public void InitGame(string ip, int port, string token)
        {
            debugText.text = "Connect Socket...";
            this.ip = ip;
            this.port = port;
            this.dtk = token;
            url = ip;
            socketManager.ConnectSocket(ip, port, token);
        }

        /// <summary>
        /// Passes the new endpoint and token straight to socketManager. The stored ip, port and
        /// token fields are not updated.
        /// </summary>
        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        /// <summary>
        /// Every message is a JSON object whose "id" selects the handler family: "0" system, "1"
        /// lobby, "2" in-game. Any other id is ignored, and the restore flag is not read here.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            // The id is read as a string, so ids are compared as the text "0", "1" and "2", not as
            // numbers.
            var jsonResult = SimpleJSON.JSON.Parse(data);
            var idValue = (string) jsonResult["id"];

            if (idValue == "0")
            {
                ProcessSystemIncomingMessage(jsonResult);
            }
            else if (idValue == "1")
            {
                ProcessLobbyIncomingMessage(jsonResult);
            }
            else if (idValue == "2")
            {
                ProcessIngameIncomingMsg(jsonResult);
            }
        }

        /// <summary>
        /// System actions: "1" connect data, "2" pong, "3" credit update, "4" maintenance notice.
        /// Unknown actions are dropped.
        /// </summary>
        private void ProcessSystemIncomingMessage(SimpleJSON.JSONNode jsonResult)
        {
            var actionValue = (string) jsonResult["actionId"];

            if (actionValue == "1")
            {
                OnReceiveSystemConnected(jsonResult);
            }
            else if (actionValue == "2")
            {
                OnReceiveSystemPong(jsonResult);
            }
            else if (actionValue == "3")
            {
                OnReceivePlayerUpdate(jsonResult);
            }
            else if (actionValue == "4")
            {
                OnReceiveSystemMaintenance(jsonResult);
            }
        }

        /// <summary>
        /// Fills the player's state from the connect message's eventData: credit, server time,
        /// name, id, avatar, currency types and rates, and country code.
        /// </summary>
        private void OnReceiveSystemConnected(SimpleJSON.JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            _dateTime = (string) jsonResult["eventData"]["serverDateTime"];

            _username = (string) jsonResult["eventData"]["username"];
            _id = jsonResult["eventData"]["id"].AsInt;

            // The avatar is the first entry of the "setting" array, so that array must be present
            // with at least one element.
            _avatarId = jsonResult["eventData"]["setting"].AsArray[0].AsInt;

            //=================Exchange Rate
            _baseCurrType = jsonResult["eventData"]["baseCurrType"].AsInt;
            _baseCurrRate = jsonResult["eventData"]["baseCurrRate"].AsDouble;

            _playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
            _playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;

            _countryCode = (string) jsonResult["eventData"]["ctryCode"];

            // The controller checks the credit only if Register has already supplied one.
            if (gameHandler != null)
            {
                gameHandler.CheckPlayerCredit(_credit);
            }

            // For any currency string containing "HP", the bet table shrinks to six steps from 100
            // to 1000. _currency is static, so every instance sees the same value.
            if (jsonResult["eventData"]["currency"] != null)
            {
                _currency = (string) jsonResult["eventData"]["currency"];

                if (_currency.Contains("HP"))
                {
                    _betAmountArray = new int[] { 100, 150, 200, 300, 500, 1000 };
                }
            }
        }

        /// <summary>
        /// The message body is unused. Only the inherited ping-pong timing is passed on.
        /// </summary>
        private void OnReceiveSystemPong(SimpleJSON.JSONNode jsonResult)
        {
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        /// <summary>
        /// Replaces the stored credit and notifies the controller if one is registered.
        /// </summary>
        private void OnReceivePlayerUpdate(SimpleJSON.JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        /// <summary>
        /// eventData is a four-element array: maintenance type, then server, start and end
        /// date-time strings, passed on unchanged.
        /// </summary>
        private void OnReceiveSystemMaintenance(SimpleJSON.JSONNode jsonResult)
        {
            var resultArray = jsonResult["eventData"].AsArray;

            var type = resultArray[0].AsInt;
            var serverDateTime = (string) resultArray[1];
            var startDateTime = (string) resultArray[2];
            var endDateTime = (string) resultArray[3];

            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(type, serverDateTime, startDateTime, endDateTime);
            }
        }

        /// <summary>
        /// Lobby actions: "1" table list, "3" join rejected, "4" table update, "5" lobby message,
        /// "6" lobby state. Other values are dropped.
        /// </summary>
        private void ProcessLobbyIncomingMessage(SimpleJSON.JSONNode jsonResult)
        {
            var actionValue = (string) jsonResult["actionId"];

            if (actionValue == "1")
            {
                OnReceiveTableList(jsonResult);
            }
            else if (actionValue == "3")
            {
                OnReceiveTableRejectJoin(jsonResult);
            }
            else if (actionValue == "4")
            {
                OnReceiveTableUpdate(jsonResult);
            }
            else if (actionValue == "5")
            {
                OnReceiveLobbyMessage(jsonResult);
            }
            else if (actionValue == "6")
            {
                OnReceiveLobbyState(jsonResult);
            }
        }

        /// <summary>
        /// A table list reply triggers the join itself. With no remembered table (0) it joins table
        /// 1; otherwise it reconnects to the table stored from the last start-game data. The list
        /// content is only logged.
        /// </summary>
        private void OnReceiveTableList(SimpleJSON.JSONNode jsonResult)
        {
            Debug.Log("OnReceiveTableList: " + jsonResult);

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
        /// eventData holds the rejected table id as a string, which is forwarded to the controller.
        /// </summary>
        private void OnReceiveTableRejectJoin(SimpleJSON.JSONNode jsonResult)
        {
            var tableIdValue = (string) jsonResult["eventData"];
            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult);

            if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(tableIdValue);
            }
        }

        private void OnReceiveTableUpdate(SimpleJSON.JSONNode jsonResult)
        {
            var dataArray = jsonResult["eventData"].AsArray[0].AsArray;
        }

        private void OnReceiveLobbyMessage(SimpleJSON.JSONNode jsonResult) 
        {
            lobbyMessage = jsonResult["eventData"].AsArray[0];
        }

        /// <summary>
        /// A state of 0 tells the controller the player was kicked from the table. Other values are
        /// ignored.
        /// </summary>
        private void OnReceiveLobbyState(SimpleJSON.JSONNode jsonResult)
        {
            var value = jsonResult["eventData"].AsInt;

            if (value == 0)
            {
                if (gameHandler != null)
                { 
                    gameHandler.OnRecieveTableKick();
                }
            }
        }

        /// <summary>
        /// In-game actions 1 to 7 and 9 each map to one handler. Action 8 and unknown values are
        /// dropped.
        /// </summary>
        private void ProcessIngameIncomingMsg(SimpleJSON.JSONNode jsonResult) 
        {
            var actionValue = (string) jsonResult["actionId"];

            if (actionValue == "1")
            {
                OnReceiveStartGameData(jsonResult);
            }
            else if (actionValue == "2")
            {
                OnReceiveSitInData(jsonResult);
            }
            else if (actionValue == "3")
            {
                OnReceiveRoundUpdateData(jsonResult);
            }
            else if (actionValue == "4")
            {
                OnReceiveFireinfo(jsonResult);
            }
            else if (actionValue == "5")
            {
                OnReceiveFishStatus(jsonResult);
            }
            else if (actionValue == "6")
            {
                OnReceivePlayerLeave(jsonResult);
            }
            else if (actionValue == "7")
            {
                OnReceiveFishList(jsonResult);
            }
            else if (actionValue == "9")
                OnReceiveGunType(jsonResult);
        }

        /// <summary>
        /// Builds the start-of-game snapshot. eventData[0] is room info whose second entry is the
        /// table id. eventData[3] is either -1 (no round running) or a pair of round timing and
        /// fish list, and eventData[2] is either -1 or the seat list. The controller is initialised
        /// with the result before the sit request goes out, so sitting happens after the scene is
        /// set up.
        /// </summary>
        private void OnReceiveStartGameData(SimpleJSON.JSONNode jsonResult)
        {
            Debug.Log("OnReceiveStartGameData: " + jsonResult);
            
            var gameData = jsonResult["eventData"].AsArray;
            var roomInfo = gameData[0].AsArray;

            // Remembered so that a later table list reply reconnects to this table instead of
            // joining table 1.
            tableId = roomInfo[1].AsInt;
            Game gameInfo;
            List<TargetObject> gameObjList = new List<TargetObject>();
            List<SeatInfo> seatInfoList = new List<SeatInfo>();
            if (gameData[3].AsInt == -1)
            {
               // Without a running round, the game gets -1 for its first two values and 60 for
               // both times, and no fish or seats are read.
               gameInfo = new Game(-1, -1, 60d, 60d);
            }
            else
            {
                debugText.text = string.Empty;
                // The timing row is read as entries 0, 1 and 2. leftTime is entry 1 minus entry 0,
                // so 90 and 30 give 60, and entry 2 becomes the map.
                var endTime = gameData[3].AsArray[0].AsArray[1].AsDouble;
                var leftTime = endTime - gameData[3].AsArray[0].AsArray[0].AsDouble;
                gameInfo = new Game(1, gameData[3].AsArray[0].AsArray[2].AsInt, endTime, leftTime);
                var fishArray = gameData[3].AsArray[1].AsArray;

                for (int i = 0; i < fishArray.Count; i++)
                {
                    var fishArrayValue = fishArray[i].AsArray;
                    var delay = fishArrayValue[3].AsDouble;
                    
                    // Only fish whose delay is greater than the game's curGameTime are kept. The
                    // others are skipped without building their paths.
                    if (delay > gameInfo.curGameTime)
                    {
                        TargetObject obj = new TargetObject(fishArrayValue[0].AsInt, fishArrayValue[1],
                            new Vector2(fishArrayValue[2].AsArray[0].AsFloat, fishArrayValue[2].AsArray[1].AsFloat),
                            fishArrayValue[3].AsDouble, fishArrayValue[4].AsDouble);
                        var targetInfo = new List<TargetObject.TargetInfo>();
                        var paths = fishArrayValue[5].AsArray;
                        // The number of path rows comes from FishGameInfo.groupInfo for the fish's
                        // group, not from the paths array, so the server must send at least that
                        // many rows. Each row supplies entries 0, 1 and 2 plus the first element
                        // of entry 4, with 0 passed in place of entry 3.
                        var infoRows = FishGameInfo.groupInfo[obj.groupId];

                        for (int pathIndex = 0; pathIndex < infoRows; pathIndex++)
                        {
                            var temp = new TargetObject.TargetInfo(paths[pathIndex].AsArray[0].AsInt,
                                paths[pathIndex].AsArray[1].AsInt,
                                paths[pathIndex].AsArray[2].AsDouble, 0,
                                paths[pathIndex].AsArray[4].AsArray[0].AsInt);
                            targetInfo.Add(temp);
                            
                        }

                        obj.SetTargetInfo(targetInfo.ToArray());

                        gameObjList.Add(obj);
                    }
                }

                // Seats are read only when eventData[2] is not -1. Each seat array is reordered
                // for SeatInfo, with entry 3 passed first.
                if (gameData[2].AsInt != -1)
                {
                    var seatArray = gameData[2].AsArray;
                    for (int i = 0; i < seatArray.Count; i++)
                    {
                        var infoArray = seatArray[i].AsArray;

                        SeatInfo seat = new SeatInfo(infoArray[3].AsInt, infoArray[0].AsInt, infoArray[1],
                            infoArray[2].AsInt,
                            infoArray[4].AsDouble, infoArray[5].AsFloat, infoArray[6].AsDouble);

                        seatInfoList.Add(seat);

                    }
                }


            }

            
            // gameHandler is used here without a null check, so Register must already have
            // supplied it.
            gameHandler.InitGame(gameInfo, gameObjList, seatInfoList, _id);
            OnRequestSitTable();
        }

        /// <summary>
        /// eventData[0] is a status. Any value other than 0 is passed to the controller as the
        /// failure code.
        /// </summary>
        public void OnReceiveSitInData(SimpleJSON.JSONNode jsonResult)
        {
            var resultArray = jsonResult["eventData"].AsArray;

            // 0 = Sit In, others = failure code
            var gameStatus = resultArray[0].AsInt;

            if (gameStatus == 0)
            {
                var playerInfoArr = resultArray[1].AsArray;

                // The seat array is read in the same order as in the start-game data, except that
                // its last value is read as an int here.
                SeatInfo seat = new SeatInfo(playerInfoArr[3].AsInt, playerInfoArr[0].AsInt, 
                                    playerInfoArr[1], playerInfoArr[2].AsInt, 
                                    playerInfoArr[4].AsDouble, playerInfoArr[5].AsFloat, playerInfoArr[6].AsInt);

                //Receive sit in data
                if (seat.playerId == _id)
                {
                    // Another player's sit-in leaves the remembered seat unchanged. The controller
                    // therefore receives the newcomer's seat together with this player's own seat
                    // number.
                    _playerSeatNum = seat.seatId;
                }
                gameHandler.OnReceivePlayerSitIn(seat, _playerSeatNum);
            }
            else
            {
                gameHandler.ReceiveSitInFail(gameStatus);
            }
        }

        /// <summary>
        /// Only the round phase in the first element is used, and the debug text is cleared each
        /// time.
        /// </summary>
        public void OnReceiveRoundUpdateData(SimpleJSON.JSONNode jsonResult)
        {
            debugText.text = string.Empty;
            var roundArray = jsonResult["eventData"].AsArray;
            var roundPhase = roundArray[0].AsInt;
            
            gameHandler.ReceiveRoundUpdate(roundPhase);
        }

        /// <summary>
        /// eventData is read as [player, angle, gun type, bet, shot id, credit]. The constructor
        /// takes gun type before angle, so entries 2 and 1 are swapped here. The same credit value
        /// also updates that player's display.
        /// </summary>
        public void OnReceiveFireinfo(SimpleJSON.JSONNode jsonResult)
        {
            var resultArr = jsonResult["eventData"].AsArray;

            GunShoot gunShoot = new GunShoot(resultArr[0].AsInt, resultArr[2].AsInt, resultArr[1].AsFloat, resultArr[3].AsDouble, resultArr[4].AsLong, resultArr[5].AsDouble);

            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdatePlayerCredit(resultArr[0].AsInt, resultArr[5].AsDouble);
        }

        /// <summary>
        /// eventData is [player, timestamp, a double, targets, shot id]. Each target row becomes a
        /// TargetInfo whose alive flag is true when entry 3 equals 1. The first dead target whose
        /// type maps to a special weapon decides weaponId; once one is found, no later target is
        /// checked.
        /// </summary>
        public void OnReceiveFishStatus(SimpleJSON.JSONNode jsonResult)
        {
            var resultArr = jsonResult["eventData"].AsArray;

            var playerId = resultArr[0].AsInt;
            var bulletId = resultArr[4].AsInt;
            // The timestamp is read as a long.
            long timeStamp = resultArr[1].AsLong;
            var freezeTime = resultArr[2].AsDouble;
            
            var weaponId = -1;
            

            var targetArray = resultArr[3].AsArray;
            
            List<TargetObject.TargetInfo> targetInfo = new List<TargetObject.TargetInfo>();
            for (int i = 0; i < targetArray.Count; i++)
            {
                var targetInfoArray = targetArray[i];

                TargetObject.TargetInfo tempInfo = new TargetObject.TargetInfo(
                    targetInfoArray[0].AsInt,
                    targetInfoArray[1].AsInt,
                    targetInfoArray[2].AsInt,
                    targetInfoArray[3].AsInt == 1,
                    targetInfoArray[4].AsDouble, targetInfoArray[5].AsArray);

                targetInfo.Add(tempInfo);

                if (!tempInfo.isAlive && weaponId < 0)
                {
                    weaponId = VarifyIsSpecialWeapon(tempInfo.targetType);
                }
            }

            gameHandler.UpdateFishDeath(playerId, bulletId, freezeTime, targetInfo.ToArray());
            gameHandler.UpdatePlayerCredit(playerId, freezeTime);
            // Only dead type 203 yields a positive id (6), so only then is the special weapon
            // announced. It is flagged as the local player's when the shooter id equals _id.
            if (weaponId > 0)
            {
                gameHandler.ReceiveSpecialWeapon(timeStamp, weaponId, playerId == _id);
            }
        }

        /// <summary>
        /// eventData is [player id, seat id]. The third argument passed on is always 0.
        /// </summary>
        public void OnReceivePlayerLeave(SimpleJSON.JSONNode jsonResult)
        {
            var resultArr = jsonResult["eventData"].AsArray;
            var id = resultArr[0].AsInt;
            var seatId = resultArr[1].AsInt;
            gameHandler.OnReceiveTablePlayerLeave(id, seatId, 0);

        }

        /// <summary>
        /// eventData is [game info, fish list]. Each fish is [group, name, start x/y, two doubles,
        /// paths] and is built as in the start-game data, but without the delay filter.
        /// </summary>
        public void OnReceiveFishList(SimpleJSON.JSONNode jsonResult)
        {
            var resultArr = jsonResult["eventData"].AsArray;

            var gameInfo = resultArr[0].AsArray;
            var fishList = resultArr[1].AsArray;

            
            //Adding tobject into list
            List<TargetObject> fishObjList = new List<TargetObject>();

            for (int i = 0; i < fishList.Count; i++)
            {
                var fish = fishList[i].AsArray;

                var obj = new TargetObject(fish[0].AsInt, fish[1], new Vector2(fish[2].AsArray[0].AsFloat, fish[2].AsArray[1].AsFloat),
                            fish[3].AsDouble, fish[4].AsDouble);
                
                List<TargetObject.TargetInfo> tInfoList = new List<TargetObject.TargetInfo>();
                
                var path = fish[5].AsArray;

                // As in the start-game data, the row count comes from groupInfo, so each path
                // array must have at least that many rows.
                var infoRows = FishGameInfo.groupInfo[obj.groupId];
				
				for (int j = 0; j < infoRows; j++)
				{
                    var tInfoArray = path[j].AsArray;
                    var tInfo = new TargetObject.TargetInfo(
                        tInfoArray[0].AsInt, tInfoArray[1].AsInt, tInfoArray[2].AsDouble, 0, tInfoArray[4].AsArray[0].AsInt);

					tInfoList.Add(tInfo);
				}

                obj.SetTargetInfo(tInfoList.ToArray());
                fishObjList.Add(obj);
            }
            
            //Parsing game / room data
            var gameStartTime = gameInfo[0].AsArray[2].AsDouble;
            var curTime = gameStartTime - gameInfo[0].AsArray[1].AsDouble;
            
            Game game = new Game(1, gameInfo[0].AsArray[3].AsInt, gameStartTime, curTime);

            var specialValue = gameInfo[0].AsArray[0].AsInt;
            
            // Flag 0 starts a new round and clears bulletId. Flag 1 queues the batch for the next
            // round. Any other flag drops the list.
            if (specialValue == 0)
            {
                bulletId = 0;
                gameHandler.OnGameRoundUpdate(fishObjList, game);
            }
            else if (specialValue == 1) //means the next game is about to start
            {
                gameHandler.ReceiveNextBatchFish(fishObjList, game);
            }
        }

        /// <summary>
        /// eventData is [seat, gun type], passed to the controller as one change for that seat.
        /// </summary>
        private void OnReceiveGunType(SimpleJSON.JSONNode jsonResult)
        {
            var resultArr = jsonResult["eventData"].AsArray;

            var seatRole = resultArr[0].AsInt;
            var gunType = resultArr[1].AsInt;


            var gunChanged = new GunTypeChanged(seatRole, gunType);

            gameHandler.UpdateAllGunType(gunChanged);
        }

        /// <summary>
        /// Lobby join request with the table id in the third field and -1 in the fourth. The
        /// reconnect form below sends 1 in the third field and the remembered id in the fourth.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", tableId.ToString(), "-1");
        }
        public void OnRequestReconnectJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", "1", tableId.ToString());
        }

        /// <summary>
        /// Asks the lobby for the tables of a category. The reply arrives as lobby action 1.
        /// </summary>
        public void OnRequestTableList(int categoryId)
        {
            SendSocketRequestData("1", "2",
                categoryId.ToString());
        }

        /// <summary>
        /// In-game action 1 with no arguments. The reply comes back as in-game action 2.
        /// </summary>
        public void OnRequestSitTable()
        {
            SendSocketRequestData("2", "1");
        }

        /// <summary>
        /// Sends the hit fish ids as array text, so {3, 7, 9} becomes "[3,7,9]" and a single id 4
        /// becomes "[4]". An empty array sends nothing, and weaponId is not part of the message.
        /// </summary>
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            if (hittedFish.Length > 0)
            {
                string fishString = "[";

                for (int i = 0; i < hittedFish.Length; i++)
                {
                    fishString += hittedFish[i].ToString();
                    if (i < hittedFish.Length - 1)
                    {
                        fishString += ",";
                    }
                    else
                    {
                        fishString += "]";
                    }
                }

                SendSocketRequestData("2",
                    "5", shootId.ToString(), fishString);
            }
        }

        /// <summary>
        /// Stamps each shot with a new id from the local clock and sends angle, gun type, bet and
        /// id to the server. It then shows the shot locally at once with credit 0, without waiting
        /// for the server's fire info.
        /// </summary>
        public void UpdateGunShoot(GunShoot gunShoot) 
        {
            lock (locker) 
            {
                // The pattern produces 19 digits (four for the year, two each from month to
                // seconds, five fractional), which Int64.Parse turns into the shot id.
                bulletId = Int64.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                
                
                GunShoot gun = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0,gunShoot.fishId);
                
                SendSocketRequestData("2",
                    "4", gunShoot.shootAngle.ToString(),
                    gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());
                //Single Player Gun Shoot
                
                gameHandler.UpdateOwnShoot(gun);
            }
        }

        /// <summary>
        /// In-game action 3. CleanUp sends this before closing the socket.
        /// </summary>
        public void OnRequestLeaveTable()
        {
            Debug.Log("Leave Table");
            SendSocketRequestData("2", "3");
        }

        /// <summary>
        /// Sends in-game action 6 with no arguments.
        /// </summary>
        public void UpdateGunType(GunTypeChanged gunChanged)
        {
            SendSocketRequestData("2",
                "6");
        }

        public void UpdateGunMove(GunMove gunMove) 
        {
            
        }

        //all weapon at this moment is bomb type
        private int VarifyIsSpecialWeapon(int fishType)
        {
            // Fish type 203 maps to weapon 6. Every other type returns -1, which callers treat as
            // no special weapon.
            if (fishType == 203)
            {
                return 6;
            }

            return -1;
        }

        /// <summary>
        /// Moves the bet index and clamps it. For example, index 10 plus 5 gives 15, clamped to 11
        /// (10000 in the default table), and index 0 minus 1 stays at 0. The chosen amount goes to
        /// the controller for this player's id.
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
        /// Steps the gun type through 1, 2, 3 and wraps back to 1. The change is applied locally to
        /// this player's seat, with no server request.
        /// </summary>
        public void ChangeWeaponType()
        {
            Debug.Log("Change Gun Type Func Called");
            if (_weaponIndex <3)
                _weaponIndex += 1;
            else
                _weaponIndex = 1;
            
            //keep last time player used gun type
            
            lastUseWeapon = _weaponIndex;
            
            gameHandler.UpdateAllGunType(new GunTypeChanged(_playerSeatNum, _weaponIndex));
        }

        public override void OnSuspend()
        {
            Debug.Log("Suspend");
        }

        /// <summary>
        /// Always false, so the base class treats this manager as running outside a login scene.
        /// </summary>
        protected override bool isLoginScene()
        {
            return false;
        }

        protected void UpdateConnectionRespondTime(double range)
        {
        }

        /// <summary>
        /// Tells every registered connector about the closure first, then makes the game controller
        /// disconnect.
        /// </summary>
        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            foreach (IConnector connection in connectorList)
            {
                if (!connection.Equals(null))
                {
                    Debug.Log("<color=orange>We're going to disconnect</color>");
                    connection.OnConnectionClosed(type, gameState);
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
            Debug.Log("<color=cyan>On Login Failed</color>");
            debugText.text = "Login Fail...";

        }
        #region ConnectManager info

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        /// <summary>
        /// The game controller is disconnected as soon as reconnecting starts, before the outcome
        /// is known.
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
        /// Looks up GameImpl again instead of using the field, then asks it for a new token. This
        /// throws if no GameImpl is in the scene.
        /// </summary>
        public override void OnRequestReconnect()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.RequestNewToken();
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

            // Showing the error needs a registered controller. A socket failure before Register
            // reaches a null gameHandler here.
            gameHandler.ShowError("Connect Socket Fail");
        }

        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");

            debugText.text = "Verify Failed...";

            gameHandler.ShowError("Verify Failed");
        }

        public override void OnConnectSocketSuccess()
        {
            Debug.Log("<color=cyan>On Connect Socket Success</color>");

            debugText.text = "Connect Socket Success...";
        }

        /// <summary>
        /// Ping-pong is enabled once the connection is verified, and again after a successful
        /// reconnect.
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

            gameHandler.ShowError("On Reconnect Fail");
        }

        /// <summary>
        /// Stops ping-pong first, then notifies connectors and the controller with the Disconnected
        /// state.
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
        /// The order matters. Ping-pong stops, the leave request goes out while the socket is still
        /// open, the socket closes as a user-initiated disconnect, and finally this object's
        /// GameObject is destroyed.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);

            OnRequestLeaveTable(); // Must leave the current table

            if (socketManager != null)
            {
                socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            }

            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }

        #region Fish Game Simulation

        /// <summary>
        /// Shows a shot locally without any server call.
        /// </summary>
        private void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
         }
        
       /// <summary>
       /// Shows a special-weapon shot, then restores lastUseWeapon as the gun type for _id.
       /// </summary>
       public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }

        /// <summary>
        /// Decides kills locally. Every id in hittedFish must be a key in fishDict, which
        /// SimulateInit and SimulateSuperWeapon fill.
        /// </summary>
        private void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
        {
            // The integer Range(0, 5) makes killRoll 1 one chance in five, so about a fifth of normal
            // hits kill.
            var killRoll = UnityEngine.Random.Range(0, 5);
            bool isSpecialWeapon;
            // Weapons above 3, such as the 4 and 5 granted for targets 201 and 202, count as
            // special.
            if (weaponId > 3)
            {
                isSpecialWeapon = true;
            }
            else
            {
                isSpecialWeapon = false;
            }

            if (isSpecialWeapon)
            {
                //Special weapon + Fish got hit
                List<TargetObject.TargetInfo> tempDieTarget = new List<TargetObject.TargetInfo>();
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    // A special weapon does not kill targets 201 and 202. Every other hit dies
                    // with a payout of betValue times 1 to 9, so a bet of 250 pays 250 to 2250.
                    if (hittedFish[i] != 201 && hittedFish[i] != 202)
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        fishDict[hittedFish[i]].setPayout(betValue * UnityEngine.Random.Range(1, 10));
                        tempDieTarget.Add(fishDict[hittedFish[i]]);
                    }
                    gameHandler.UpdateFishDeath(_id, 1, _credit, tempDieTarget.ToArray());
                }
            }
            
            //Normal Weapon
            if(killRoll == 1)
            {
                FishDeathInfo fishDeath = new FishDeathInfo(_id, hittedFish[0], _betAmountArray[_betAmountIndex] * UnityEngine.Random.Range(1, 21));

                // The fish sound plays only if a FishSfxController is in the scene, and the scene
                // is searched on every kill.
                FishSfxController _fishSfxController = FindObjectOfType<FishSfxController>();
                if(_fishSfxController != null)
                {
                    _fishSfxController.PlayFish();
                }
                // Only the first hit fish can die on the normal roll. This also applies to special
                // weapons after the block above, so hittedFish must hold at least one id.
                TargetObject.TargetInfo target = fishDict[hittedFish[0]];
                target.thisFishDeath();
                target.setPayout(betValue * UnityEngine.Random.Range(1, 10));
                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[1] { target});
                // Killing target 201 grants gun type 4 to this player, and killing 202 grants 5.
                if(hittedFish[0] == 201 || hittedFish[0] == 202)
                {
                    int weaponType = hittedFish[0] == 201 ? 4 :
                        hittedFish[0] == 202 ? 5 : 0;
                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, weaponType));
                }
            }
        }


        /// <summary>
        /// Waits timeDelta seconds, posts the round state, then chains the next step. This forms a
        /// loop: (2,1) 2 s after SimulateInit, (2,2) 60 s later, (1,1) at once, (2,0) 5 s later,
        /// which rebuilds the field through SimulateInit and starts again. Any other pair ends the
        /// chain.
        /// </summary>
        private IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
        {
            yield return new WaitForSeconds(timeDelta);
            
            var tempRound = new RoundUpdate(roundIndex, roundPhase);
            gameHandler.UpdateRoundInfo(tempRound);

            if (roundIndex == 2 && roundPhase == 0)
            {
                SimulateInit();
            }
            else if (roundIndex == 2 && roundPhase == 1)
            {
                StartCoroutine(CountDown(2, 2, 60f));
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
        /// Builds a fresh simulated round: 100 random fish groups, four special groups for the
        /// chosen map, a seated local player, and the first CountDown step. fishDict is replaced,
        /// so ids from earlier rounds are gone.
        /// </summary>
        private void SimulateInit()
        {
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();
            // Random.Range with ints excludes the upper bound, so the map id is 1, 2 or 3.
            game = new Game(1, UnityEngine.Random.Range(1, 4), 60f, 0f);
            FishGameInfo.Init();
            List<TargetObject> startObjList = new List<TargetObject>();
            int fishTagNum = 0;
            for(int i = 0; i < 100; i++)
            {
                // Draws 0 to 9. Values 2, 3 and 4 keep their group and the other seven become
                // group 1, so single fish make up about seventy percent of the groups.
                int _type = UnityEngine.Random.Range(0, 10);
                if (_type != 2 && _type != 3 && _type != 4)
                    _type = 1;
                //single type is most easy to create
                startObjList.Add(new TargetObject(_type, "L" + UnityEngine.Random.Range(0,500) , UnityEngine.Vector2.zero, UnityEngine.Random.Range(0,60),UnityEngine.Random.Range(10,20)));
                // The array size comes from groupInfo, so groups 2 and 3 need at least four and
                // three slots for the fixed assignments below.
                int groupSize = FishGameInfo.groupInfo[_type];
                TargetObject.TargetInfo[] tInfo = new TargetObject.TargetInfo[groupSize];
                if (_type == 1)
                {
                    // The index starts at 1, so the fish type is drawn from the last twelve
                    // entries of singleGroup, the values 2 to 14 without 8.
                    tInfo[0] = new TargetObject.TargetInfo(fishTagNum, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10);
                    // fishTagNum gives each fish its own dictionary key. Dictionary.Add throws on
                    // a repeated key, so the counter must only grow.
                    fishDict.Add(fishTagNum, tInfo[0]);
                    fishTagNum++;
                }
                else if (_type == 2)
                {
                    tInfo[0] = new TargetObject.TargetInfo(fishTagNum, 1, 10);
                    fishDict.Add(fishTagNum, tInfo[0]);
                    fishTagNum++;
                    tInfo[1] = new TargetObject.TargetInfo(fishTagNum, 1, 10);
                    fishDict.Add(fishTagNum, tInfo[1]);
                    fishTagNum++;
                    tInfo[2] = new TargetObject.TargetInfo(fishTagNum, 1, 10);
                    fishDict.Add(fishTagNum, tInfo[2]);
                    fishTagNum++;
                    tInfo[3] = new TargetObject.TargetInfo(fishTagNum, 1, 10);
                    fishDict.Add(fishTagNum, tInfo[3]);
                    fishTagNum++;
                }
                else if (_type == 3)
                {
                    tInfo[0] = new TargetObject.TargetInfo(fishTagNum, 2, 10);
                    fishDict.Add(fishTagNum, tInfo[0]);
                    fishTagNum++;
                    tInfo[1] = new TargetObject.TargetInfo(fishTagNum, 2, 10);
                    fishDict.Add(fishTagNum, tInfo[1]);
                    fishTagNum++;
                    tInfo[2] = new TargetObject.TargetInfo(fishTagNum, 1, 10);
                    fishDict.Add(fishTagNum, tInfo[2]);
                    fishTagNum++;
                }
                else if(_type == 4)
                { 
                    for(int j = 0; j < groupSize; j++)
                    {
                        tInfo[j] = new TargetObject.TargetInfo(fishTagNum, 8, 10);
                        fishDict.Add(fishTagNum, tInfo[j]);
                        fishTagNum++;
                    }
                }
               
                startObjList[i].SetTargetInfo(tInfo);
            }
            // Map 1 keeps prefix C and group 20, map 2 uses D and 21, and map 3 uses T and 22.
            string SpecialPrefix = "C";
            int specialGroup = 20;
            if(game.mapId == 2)
            {
                SpecialPrefix = "D";
                specialGroup = 21;
            }
            if(game.mapId == 3)
            {
                SpecialPrefix = "T";
                specialGroup = 22;
            }
            // Four special groups follow at list positions 100 to 103, named by the prefix plus 1
            // to 4. Each is sized by groupInfo[1], and their ids come from the same counter.
            startObjList.Add(new TargetObject(1, SpecialPrefix + 1, UnityEngine.Vector2.zero, UnityEngine.Random.Range(0,60),25));
            int spNum = FishGameInfo.groupInfo[1];
            TargetObject.TargetInfo[] spInfo = new TargetObject.TargetInfo[spNum];
            for(int j = 0; j < spNum; j++)
            {
                spInfo[j] = new TargetObject.TargetInfo(fishTagNum, specialGroup, 10);
                fishTagNum++;
            }
            
            startObjList[100].SetTargetInfo(spInfo);
            
            startObjList.Add(new TargetObject(1, SpecialPrefix + 2, UnityEngine.Vector2.zero, UnityEngine.Random.Range(0,60),25));
            spInfo = new TargetObject.TargetInfo[spNum];
            for(int j = 0; j < spNum; j++)
            {
                spInfo[j] = new TargetObject.TargetInfo(fishTagNum, specialGroup, 10);
                fishTagNum++;
            }

            startObjList[101].SetTargetInfo(spInfo);
            
            startObjList.Add(new TargetObject(1, SpecialPrefix + 3, UnityEngine.Vector2.zero, UnityEngine.Random.Range(0,60),25));
            spInfo = new TargetObject.TargetInfo[spNum];
            for(int j = 0; j < spNum; j++)
            {
                spInfo[j] = new TargetObject.TargetInfo(fishTagNum, specialGroup, 10);
                fishTagNum++;
            }
            
            startObjList[102].SetTargetInfo(spInfo);
            
            startObjList.Add(new TargetObject(1, SpecialPrefix + 4, UnityEngine.Vector2.zero, UnityEngine.Random.Range(0,60),25));
            spInfo = new TargetObject.TargetInfo[spNum];
            for(int j = 0; j < spNum; j++)
            {
                spInfo[j] = new TargetObject.TargetInfo(fishTagNum, specialGroup, 10);
                fishTagNum++;
            }
            
            startObjList[103].SetTargetInfo(spInfo);
           
            
            List<GunInfo> gunInfoList = new List<GunInfo>();
            gunInfoList.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
            gunInfoList.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
            gunInfoList.Add(new GunInfo(2, "VipGun", 0.15f, 2));
            
            List<SeatInfo> seatInfoList = new List<SeatInfo>();
            // Seat 1 and the 250 bet are fixed for the simulation. _id becomes 1 only after the
            // sit-in call below.
            _playerSeatNum = 1;
            var betValue = 250;
            
            //InitGame
            gameHandler.InitGame(game, startObjList, seatInfoList, 1);
            
            //PlayerSitIn
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567.0, 0, betValue), _playerSeatNum);
            // Starts the round loop described at CountDown.
            StartCoroutine(CountDown(2, 1, 2f));
            
            //PlayerChangeBetAmount
            _id = 1;
            _betAmountArray = new int[]{10,20,50,100,150,200,300,500,1000};
            _betAmountIndex = 0;
            // The search moves the index only if 250 is in the table. With these nine values it is
            // not, so the index stays 0, a bet of 10.
            for (int i = 0; i < _betAmountArray.Length; i++)
            {
                if (_betAmountArray[i] ==  betValue)
                {
                    _betAmountIndex = i;
                    break;
                }
            }
            gameHandler.PlayerChangeBetAmount(0);
        }

        /// <summary>
        /// Runs ten 30-second slots, spawning one special-weapon target per slot. After a random
        /// wait of spawnTime seconds it builds a 201 or 202 target, records it in fishDict and
        /// swIdList, and hands it to the controller. It then waits out the rest of the slot, so
        /// spawnTime 2 gives waits of 2 and 28 seconds.
        /// </summary>
        private IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();
            
            for (int i = 0; i < 10; i++)
            { 
                    //Create
                    var spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);
                    yield return new WaitForSeconds(spawnTime);
                    
                    // Outcome 0 builds a type 201 target and outcome 1 a type 202 target. They
                    // differ in their vertical start range and their last constructor value.
                    var rand = UnityEngine.Random.Range(0, 3);
                    
                    if (rand == 0)
                    {
                        // The fourth value, spawnTime + 5 + i * 30, places the target in its own
                        // slot: i = 3 with spawnTime 2 gives 97.
                        obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2),
                            new Vector2(0, -UnityEngine.Random.Range(3f, 5f)), spawnTime + 5 + i * swSpawnInterval, 20);
                        obj.SetTargetInfo(new TargetObject.TargetInfo[]{new TargetObject.TargetInfo(swStartingId+i, 201, 40)});
                        fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                    }
                    else if(rand == 1)
                    {
                        obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2),
                            new Vector2(0, -UnityEngine.Random.Range(3.5f, 4.5f)), spawnTime + 5 + i * swSpawnInterval, 10);
                        obj.SetTargetInfo(new TargetObject.TargetInfo[]{new TargetObject.TargetInfo(swStartingId+i, 202, 40)});
                        fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                    }
                    
                    // The id is recorded whichever outcome was drawn, always as swStartingId plus
                    // the slot index.
                    swIdList.Add(swStartingId + i);
                    
                    gameHandler.ReceiveSwObj(obj);
                    
                    yield return new WaitForSeconds(swSpawnInterval - spawnTime);
            }
        }

        #endregion
    }
}
