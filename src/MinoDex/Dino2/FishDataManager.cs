/*
 * Sits between a socket connection and a fish-shooting game controller. Incoming JSON text is
 * parsed with SimpleJSON, routed by its top-level "id" (system, lobby or in-game) and then by
 * "actionId" to handlers that read positional eventData arrays. Those handlers build Game,
 * TargetObject, SeatInfo and GunShoot values and hand them to the registered controller. Outgoing
 * requests go back through SendSocketRequestData with matching id and actionId strings. The
 * connected event must arrive before seat and fish data, because the player id it stores decides
 * which seat and bullet counter are the local player's, and Register must have set the controller
 * first, since the in-game handlers call it without a null check. A group of simulation methods
 * drives the same controller from random local data kept in fishDict.
 */
using RalmeNo.Common.Connection;
using RalmeNo.Common.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino2
{
    /// <summary>
    /// url, socketManager, SendSocketRequestData and the ping-pong helpers are not declared here
    /// and come from the base type; the overrides below are the connection callbacks it raises.
    /// </summary>
    public class FishDataManager : DataManager
    {
        /// <summary>
        /// Serialized so it is set in the Inspector; Register reads it to choose between
        /// GameImpl.InitGame and GameImpl.StandaloneInitGame.
        /// </summary>
        [SerializeField] protected bool integrateWithOneS = false;

        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();

        /// <summary>
        /// Looked up with FindObjectOfType the first time a game controller registers; if none
        /// exists in the scene it stays null, and the next such Register searches again.
        /// </summary>
        protected GameImpl gameImpl = null;

        private string lobbyMessage = string.Empty;
        /// <summary>
        /// Every registered connector, without duplicates; OnConnectionClosed notifies each of
        /// them.
        /// </summary>
        private List<IConnector> connectorList = new List<IConnector>();

        /// <summary>
        /// Set only in Register; every in-game handler dereferences it directly.
        /// </summary>
        private FishGameController gameHandler;

        //internal game logic
        private string _username;
        /// <summary>
        /// Credit is replaced both by the connected event and by each player update; the other
        /// fields here are written only by the connected event.
        /// </summary>
        private double _credit;
        private string _dateTime;
        private int _baseCurrType;
        private double _baseCurrRate;
        private int _playerCurrType;
        private double _playerCurrRate;

        #region Current Player Info

        /// <summary>
        /// Stays -1 until the connected event; sit-in and fish status data compare player ids
        /// against it, and SimulateInit sets it to 1.
        /// </summary>
        private int _id = -1;

        //Example ID = "MY"
        private string _countryCode = "-1";

        //Based on Profile Picture
        private int _avatarId = -1;

        //Based on their spot in Fish Game
        private int _playerSeatNum = -1;

        //Plater Weapon and Bet Amount
        private int _betAmountIndex = 0;

        /// <summary>
        /// ChangeBetAmount clamps the index into this array, so with 12 entries the index stays
        /// within 0..11.
        /// </summary>
        private int[] _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };

        /// <summary>
        /// Starts at 0, so the first ChangeWeaponType call selects 1.
        /// </summary>
        private int _weaponIndex;
        /// <summary>
        /// Serves only as the lock target in UpdateGunShoot.
        /// </summary>
        private Object locker = new Object();

        /// <summary>
        /// Taken from the local player's sit-in data, reset to 0 on a new fish batch, and
        /// incremented before every shot is sent, so the first shot after a reset sends 1.
        /// </summary>
        private long bulletId = 0;

        #endregion

        #region Testing Simulation
        /// <summary>
        /// Maps each simulated target id to its TargetInfo; filled by SimulateInit and
        /// SimulateSuperWeapon and read by SimulateFishDeath.
        /// </summary>
        Dictionary<int, TargetObject.TargetInfo> fishDict = null;
        Game game = null;
        /// <summary>
        /// SimulateFishDeath and SimulateSwFire use this to restore the previous weapon after a
        /// super-weapon shot.
        /// </summary>
        private int lastUseWeapon = 1;
        /// <summary>
        /// SimulateInit draws with Random.Range(1, Length); the integer overload excludes the
        /// maximum, so indexes 1..12 are picked and the first entry never is.
        /// </summary>
        private int[] singleGroup = new int[] { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };

        //Shooting Size Object
        List<int> swIdList = null;
        /// <summary>
        /// Simulated super-weapon objects take ids 9999 to 10008, one per pass of
        /// SimulateSuperWeapon.
        /// </summary>
        private int swStartingId = 9999;
        /// <summary>
        /// Left at 0, so each simulated spawn delay falls between 0 and swSpawnManTime (5) seconds.
        /// </summary>
        private float swSpawnMinTime;
        private float swSpawnManTime = 5f;
        private float swSpawnInterval = 30f;
        private TargetObject obj = null;

        #endregion

        #region Game Param
        private int roomMul = 2;
        #endregion


        /// <summary>
        /// Only a connector that is a Fish_ArcadeGameController becomes gameHandler and triggers
        /// the GameImpl lookup; every connector, of any type, is added to the list once.
        /// </summary>
        public override void Register(IConnector connector)
        {
            if (connector is Fish_ArcadeGameController)
            {
                gameHandler = (FishGameController)connector;

                // Either init path runs only once, when gameImpl is first found; later
                // registrations leave the existing GameImpl alone.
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

            // The Contains check keeps a connector that registers twice from being notified twice
            // on close.
            if (connectorList.Contains(connector) == false)
                connectorList.Add(connector);
        }

        /// <summary>
        /// gameHandler is not cleared here, so handlers keep calling the controller after it
        /// unregisters.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
                connectorList.Remove(connector);
        }

        /// <summary>
        /// The ip is stored in url before connecting, while ReconnectToGame leaves url untouched.
        /// </summary>
        public void InitGame(string ip, int port, string token)
        {
            url = ip;
            socketManager.ConnectSocket(ip, port, token);
        }

        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        /// <summary>
        /// Messages whose id is not "0", "1" or "2" fall through every branch and are dropped
        /// without notice.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            //Getting the action Id
            var jsonResult = SimpleJSON.JSON.Parse(data);
            // The id is read as a string, so the comparisons below are against the text "0", "1"
            // and "2", not numbers.
            string messageId = (string)jsonResult["id"];

            if (messageId == "0")  //Receive System Event
            {
                ProcessSystemIncomingMessage(jsonResult);
            }

            else if (messageId == "1") //Recieve Lobby Event
            {
                ProcessLobbyIncomingMessage(jsonResult);
            }

            else if (messageId == "2") //Receive Ingame Event
            {
                ProcessIngameIncomingMsg(jsonResult);
            }
        }

        /// <summary>
        /// An actionId outside "1".."4" is ignored.
        /// </summary>
        private void ProcessSystemIncomingMessage(SimpleJSON.JSONNode jsonResult)
        {
            string jsonActionId = (string)jsonResult["actionId"];
            if (jsonActionId == "1") //System Connected
            {
                OnReceiveSystemConnected(jsonResult);
            }
            else if (jsonActionId == "2") //System Ping Pong
            {
                OnReceiveSystemPong(jsonResult);
            }
            else if (jsonActionId == "3") //System Player Update
            {
                OnReceivePlayerUpdate(jsonResult);
            }
            else if (jsonActionId == "4") //System Maintenance
            {
                OnReceiveSystemMaintenance(jsonResult);
            }
        }

        /// <summary>
        /// Values are only stored here and the controller is not told; the avatar id is the first
        /// element of the "setting" array.
        /// </summary>
        private void OnReceiveSystemConnected(SimpleJSON.JSONNode jsonResult)
        {
            //Setup Player Credit information + display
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
        }

        /// <summary>
        /// The reply's contents are not read; the elapsed time comes from GetPingPongTime in the
        /// base type.
        /// </summary>
        private void OnReceiveSystemPong(SimpleJSON.JSONNode jsonResult)
        {
            double pongTime = GetPingPongTime();
            UpdateConnectionRespondTime(pongTime);
        }

        /// <summary>
        /// The new credit overwrites _credit before it is forwarded, so later credit reads see the
        /// server value.
        /// </summary>
        private void OnReceivePlayerUpdate(SimpleJSON.JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;

            Debug.Log("onReceivePlayerUpdate: " + jsonResult);

            if (gameHandler != null)
                gameHandler.OnPlayerCreditUpdate(_credit);
        }

        /// <summary>
        /// eventData is a four-element array read by position as error code, message and two code
        /// strings, then forwarded unchanged.
        /// </summary>
        private void OnReceiveSystemMaintenance(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"].AsArray;

            int errCd = dataList[0].AsInt;
            string strMsg = (string)dataList[1];
            string fromCd = (string)dataList[2];
            string toCd = (string)dataList[3];
            if (gameHandler != null)
                gameHandler.OnReceiveSystemMaintenance(errCd, strMsg, fromCd, toCd);
        }

        /// <summary>
        /// An actionId of "2" or any value outside "1", "3", "4", "5" and "6" is ignored.
        /// </summary>
        private void ProcessLobbyIncomingMessage(SimpleJSON.JSONNode jsonResult)
        {
            string jsonActionId = (string)jsonResult["actionId"];
            if (jsonActionId == "1") //P8P: 1001
            {
                OnReceiveTableList(jsonResult);
            }

            else if (jsonActionId == "3") //P8P: 1002 Table - Reject Join
            {
                OnReceiveTableRejectJoin(jsonResult);
            }

            else if (jsonActionId == "4") //P8P: 1005 Table - Update
            {
                OnReceiveTableUpdate(jsonResult);
            }

            else if (jsonActionId == "5") //P8P: 0002 - Lobby - Receive Message
            {
                OnReceiveLobbyMessage(jsonResult);
            }

            else if (jsonActionId == "6") //P8P: 0002 - Lobby - Receive State
            {
                OnReceiveLobbyState(jsonResult);
            }
        }

        /// <summary>
        /// The list's contents are not read; receiving it always sends a join request for table 1.
        /// </summary>
        private void OnReceiveTableList(SimpleJSON.JSONNode jsonResult) //P8P: 1001
        {
            OnRequestJoinTable(1);
        }

        /// <summary>
        /// Here eventData is a plain string, not an array, and it is passed on as the error text.
        /// </summary>
        private void OnReceiveTableRejectJoin(SimpleJSON.JSONNode jsonResult) //P8P: 1002
        {
            var dataList = jsonResult["eventData"];
            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult);

            string errMsg = (string)dataList;

            if (gameHandler != null)
                gameHandler.OnReceiveJoinTableReject(errMsg);
        }

        private void OnReceiveTableUpdate(SimpleJSON.JSONNode jsonResult) //P8P: 1005
        {
            var dataList = jsonResult["eventData"].AsArray;

            var tableGridState = dataList[0].AsArray;
        }

        /// <summary>
        /// Only the first element of eventData is kept.
        /// </summary>
        private void OnReceiveLobbyMessage(SimpleJSON.JSONNode jsonResult)
        {
            lobbyMessage = (string)jsonResult["eventData"].AsArray[0];
        }

        /// <summary>
        /// eventData is a single integer here; state 0 makes the controller handle a kick, and any
        /// other value does nothing.
        /// </summary>
        private void OnReceiveLobbyState(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"];

            int roomState = (dataList.AsInt);
            if (roomState == 0 && gameHandler != null)
                gameHandler.OnRecieveTableKick();

        }
        /// <summary>
        /// Action "8" and any value outside "1" to "7" and "9" are ignored.
        /// </summary>
        private void ProcessIngameIncomingMsg(SimpleJSON.JSONNode jsonResult)
        {
            string jsonActionId = (string)jsonResult["actionId"];
            if (jsonActionId == "1") //P8P: 2000: Game - Start Game
            {
                OnReceiveStartGameData(jsonResult);
            }

            else if (jsonActionId == "2") //P8P: 2001: Game - Sit In
            {
                OnReceiveSitInData(jsonResult);
            }

            else if (jsonActionId == "3") //P8P: 2002: Round Update
            {
                OnReceiveRoundUpdateData(jsonResult);
            }

            else if (jsonActionId == "4") //P8P: 2003: Receive Shooting Data
            {
                OnReceiveFireinfo(jsonResult);
            }

            else if (jsonActionId == "5") //P8P: 2004: Fish Kill Info
            {
                OnReceiveFishStatus(jsonResult);
            }

            else if (jsonActionId == "6") //P8P: 2005: Player Leave
            {
                OnReceivePlayerLeave(jsonResult);
            }

            else if (jsonActionId == "7") //P8P: 2006: Fish List
            {
                OnReceiveFishList(jsonResult);
            }

            else if (jsonActionId == "9")//P8P: 2009: Player Weapon
            {
                OnReceiveGunType(jsonResult);
            }
        }

        #region 2000
        /// <summary>
        /// eventData is positional: element 2 holds the seats (or -1) and element 3 holds the game
        /// (or -1). In the game entry, element 0 is a header and element 1 is the target list. With
        /// a header of [20, 60, 2], _accTime is 60, _limitTime is 60 - 20 = 40, and the Game is
        /// built as Game(1, 2, 60, 40).
        /// </summary>
        private void OnReceiveStartGameData(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"].AsArray;

            Game _curGame;
            List<TargetObject> _curShowTargetList = new List<TargetObject>();

            List<SeatInfo> _curSeatInfoClass = new List<SeatInfo>();

            // When the game entry is -1, a placeholder Game is used and neither targets nor seats
            // are parsed, yet the controller is still initialized and a sit request is still sent.
            if (dataList[3].AsInt == -1)    //invalid
            {
                _curGame = new Game(-1, -1, 60, 60);
            }
            else
            {
                double _accTime = dataList[3].AsArray[0].AsArray[1].AsDouble;
                double _limitTime = _accTime - dataList[3].AsArray[0].AsArray[0].AsDouble;
                _curGame = new Game(1, dataList[3].AsArray[0].AsArray[2].AsInt, _accTime, _limitTime);
                var _gameDataList = dataList[3].AsArray[1].AsArray;
                for (int i = 0; i < _gameDataList.Count; i++)
                {
                    var _tempTarget = _gameDataList[i].AsArray;
                    var _spawnTime = _tempTarget[3].AsDouble;
                    // A target is kept only if its spawn time (element 3) is later than the new
                    // game's curGameTime, so targets that have already spawned are skipped.
                    if (_spawnTime > _curGame.curGameTime)
                    {
                        // Each target entry is [int, name node, [x, y], spawn time, double, info
                        // list]; the position pair becomes a Vector2.
                        TargetObject _newTarget = new TargetObject(_tempTarget[0].AsInt, _tempTarget[1], new Vector2(_tempTarget[2].AsArray[0].AsFloat, _tempTarget[2].AsArray[1].AsFloat), _tempTarget[3].AsDouble, _tempTarget[4].AsDouble);
                        List<TargetObject.TargetInfo> _newTargetContent = new List<TargetObject.TargetInfo>();
                        var _dataTargetinfoList = _tempTarget[5].AsArray;
                        // The number of info entries read comes from FishGameInfo.groupInfo for
                        // the target's group, not from the array's length, so FishGameInfo must be
                        // initialized and the server list must hold at least that many entries.
                        int _curTargetInfoLength = FishGameInfo.groupInfo[_newTarget.groupId];
                        for (int j = 0; j < _curTargetInfoLength; j++)
                        {
                            TargetObject.TargetInfo _newTargetinfo = new TargetObject.TargetInfo(_dataTargetinfoList[j].AsArray[0].AsInt, _dataTargetinfoList[j].AsArray[1].AsInt, _dataTargetinfoList[j].AsArray[2].AsDouble);
                            _newTargetContent.Add(_newTargetinfo);
                        }
                        _newTarget.SetTargetInfo(_newTargetContent.ToArray());

                        _curShowTargetList.Add(_newTarget);
                    }
                }

                // Seats are parsed only inside the valid-game branch and only when element 2 is
                // not -1.
                if (dataList[2].AsInt != -1)
                {
                    //Get SeatInfo
                    var _seatInfoList = dataList[2].AsArray;
                    for (int i = 0; i < _seatInfoList.Count; i++)
                    {
                        Debug.LogWarning("Start game Data Player Data For Loop : " + i);
                        var _tempSeatinfo = _seatInfoList[i].AsArray;

                        // Elements are passed in the order 3, 0, 1, 2, 4, 5, 6, the same order
                        // OnReceiveSitInData uses, where they are labelled player id, seat id,
                        // nickname, avatar, credit, point and weapon.
                        SeatInfo _newSeatInfo = new SeatInfo(_tempSeatinfo[3].AsInt,
                        _tempSeatinfo[0].AsInt,
                        _tempSeatinfo[1],
                        _tempSeatinfo[2].AsInt,
                        _tempSeatinfo[4].AsDouble,
                        _tempSeatinfo[5].AsFloat,
                        _tempSeatinfo[6].AsDouble);

                        _curSeatInfoClass.Add(_newSeatInfo);
                    }
                }
            }

            //Show Fish & Seat Info
            Debug.LogWarning("Start game Data : " + _curSeatInfoClass.Count);
            // The controller receives the local _id with the data, and a sit request follows at
            // once, so the server's sit-in reply (in-game action "2") comes after initialization.
            gameHandler.InitGame(_curGame, _curShowTargetList, _curSeatInfoClass, _id);
            OnRequestSitTable();
        }
        #endregion

        #region 2001
        /// <summary>
        /// eventData is [errCd, seat array]; errCd 0 means the sit succeeded.
        /// </summary>
        public void OnReceiveSitInData(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"].AsArray;
            int errCd = dataList[0].AsInt;
            if (errCd == 0)
            {
                var _seatInfoList = dataList[1].AsArray;

                // The bullet counter is taken from seat element 7 only when seat element 0 equals
                // _id; for any other seat it keeps its value.
                if (_seatInfoList[0].AsInt == _id)
                    bulletId = _seatInfoList[7].AsInt; //Bullet ID

                SeatInfo _newSeatInfo = new SeatInfo(_seatInfoList[3].AsInt, //Player ID
                _seatInfoList[0].AsInt, //Seat ID
                _seatInfoList[1], //Nickname
                _seatInfoList[2].AsInt,//Avatar ID
                _seatInfoList[4].AsDouble, //Credit
                _seatInfoList[5].AsFloat, //Point
                _seatInfoList[6].AsInt); // Weapon Type

                // The local seat number is recorded only for the local player; for other players'
                // sit-ins, the last known local seat is passed along unchanged.
                if (_newSeatInfo.playerId == _id)
                {
                    _playerSeatNum = _newSeatInfo.seatId;
                }
                //Take player Seat Data and get infos
                gameHandler.OnReceivePlayerSitIn(_newSeatInfo, _playerSeatNum);

            }
            else
            {
                // Any nonzero errCd goes to the controller as a failed sit.
                gameHandler.ReceiveSitInFail(errCd);
            }
        }
        #endregion

        #region 2002
        /// <summary>
        /// Only the first element, the round state, is read and forwarded.
        /// </summary>
        public void OnReceiveRoundUpdateData(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"].AsArray;

            int _roundState = dataList[0].AsInt;

            gameHandler.ReceiveRoundUpdate(_roundState);
        }

        #endregion

        #region 2003
        /// <summary>
        /// eventData elements 0..5 feed GunShoot with elements 1 and 2 swapped. Element 0 also
        /// serves as the player id, and element 5 as that player's new credit.
        /// </summary>
        public void OnReceiveFireinfo(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"].AsArray;

            GunShoot _curFire = new GunShoot(dataList[0].AsInt,
            dataList[2].AsInt,
            dataList[1].AsFloat,
            dataList[3].AsDouble,
            dataList[4].AsInt,
            dataList[5].AsDouble
            );

            gameHandler.UpdateAllGunShoot(_curFire);
            gameHandler.UpdatePlayerCredit(dataList[0].AsInt, dataList[5].AsDouble);

        }
        #endregion

        #region 2004
        /// <summary>
        /// eventData is [player id, accumulated bullet, total payout, fish list, bullet]; each fish
        /// entry holds three ints, an alive flag where 1 means true, and a double.
        /// </summary>
        public void OnReceiveFishStatus(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"].AsArray;

            int _plrId = dataList[0].AsInt;
            int _bullet = dataList[4].AsInt;
            // Read as a 32-bit int and then widened, so values beyond int range do not survive.
            long _accBullet = dataList[1].AsInt;
            double _totalPayout = dataList[2].AsDouble;
            int _specWeapon = -1;

            var _fishData = dataList[3].AsArray;
            List<TargetObject.TargetInfo> _killedTarget = new List<TargetObject.TargetInfo>();
            for (int i = 0; i < _fishData.Count; i++)
            {
                var statusData = _fishData[i];

                TargetObject.TargetInfo _smallTarget = new TargetObject.TargetInfo(statusData[0].AsInt, statusData[1].AsInt, statusData[2].AsInt, statusData[3].AsInt == 1 ? true : false, statusData[4].AsDouble);

                _killedTarget.Add(_smallTarget);

                // Only dead targets are checked, and only until the first one maps to a special
                // weapon. For dead types [5, 203, 203], the first 203 sets 6 and the rest are not
                // checked.
                if (_smallTarget.isAlive == false)
                {
                    if (_specWeapon < 0)
                        _specWeapon = VarifyIsSpecialWeapon(_smallTarget.targetType);
                }

            }

            gameHandler.UpdateFishDeath(_plrId, _bullet, _totalPayout, _killedTarget.ToArray());
            // The total payout is passed as the player's credit value, as in OnReceiveFireinfo
            // with element 5.
            gameHandler.UpdatePlayerCredit(_plrId, _totalPayout);

            // VarifyIsSpecialWeapon returns either 6 or -1, so only a 6 gets past this check.
            if (_specWeapon > 0)
            {
                gameHandler.ReceiveSpecialWeapon(_accBullet, _specWeapon, _plrId == _id);
                if (_plrId == _id)
                {
                    Debug.LogWarning("Fire Super Weapon Exp!");
                    // For the local player, this sends a real shot request through UpdateGunShoot,
                    // so bulletId also advances.
                    UpdateGunShoot(new GunShoot(_plrId, _specWeapon, 0f, 10));
                }
            }

        }
        #endregion

        #region 2005
        /// <summary>
        /// eventData is [player id, seat id]; the controller receives 0 as the third argument.
        /// </summary>
        public void OnReceivePlayerLeave(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"].AsArray;

            int _plrId = dataList[0].AsInt;
            int _plrSeatId = dataList[1].AsInt;

            gameHandler.OnReceiveTablePlayerLeave(_plrId, _plrSeatId, 0);
        }
        #endregion

        #region 2006
        /// <summary>
        /// eventData element 0 is a header [phase, start, accumulated, map-like value] and element
        /// 1 is the target list; unlike the start-game data, no target is filtered by spawn time
        /// here.
        /// </summary>
        public void OnReceiveFishList(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"].AsArray;
            Game _curGame;
            List<TargetObject> _curShowTargetList = new List<TargetObject>();


            //Get next batch of Fish Data
            var _fishDataList = dataList[1].AsArray;
            for (int i = 0; i < _fishDataList.Count; i++)
            {
                var _tempTarget = _fishDataList[i].AsArray;
                TargetObject _newTarget = new TargetObject(_tempTarget[0].AsInt, _tempTarget[1], new Vector2(_tempTarget[2].AsArray[0].AsFloat, _tempTarget[2].AsArray[1].AsFloat), _tempTarget[3].AsDouble, _tempTarget[4].AsDouble);
                List<TargetObject.TargetInfo> _newTargetContent = new List<TargetObject.TargetInfo>();
                var _dataTargetinfoList = _tempTarget[5].AsArray;
                // As in the start-game data, the info count comes from FishGameInfo.groupInfo for
                // the group, not from the server array's length.
                int _curTargetInfoLength = FishGameInfo.groupInfo[_newTarget.groupId];
                for (int j = 0; j < _curTargetInfoLength; j++)
                {
                    TargetObject.TargetInfo _newTargetinfo = new TargetObject.TargetInfo(_dataTargetinfoList[j].AsArray[0].AsInt, _dataTargetinfoList[j].AsArray[1].AsInt, _dataTargetinfoList[j].AsArray[2].AsDouble);
                    _newTargetContent.Add(_newTargetinfo);
                }
                _newTarget.SetTargetInfo(_newTargetContent.ToArray());

                _curShowTargetList.Add(_newTarget);
            }

            //Get Game Data
            double _accTime = dataList[0].AsArray[2].AsDouble;
            double _limitTime = _accTime - dataList[0].AsArray[1].AsDouble;
            _curGame = new Game(1, dataList[0].AsArray[3].AsInt, _accTime, _limitTime);

            //Determine whether the incoming is new batch of fish  _phaseId;1-active 0-new batch of fish
            var _phaseId = dataList[0].AsArray[0].AsInt;
            // Phase 0 starts a new round and restarts the bullet counter, so the next shot sends
            // bulletId 1; phase 1 adds targets to the running round, and any other phase value is
            // parsed and then dropped.
            if (_phaseId == 0)
            {
                bulletId = 0;
                gameHandler.OnGameRoundUpdate(_curShowTargetList, _curGame);
            }
            else if (_phaseId == 1)
            {
                gameHandler.ReceiveNextBatchFish(_curShowTargetList, _curGame);
            }
        }
        #endregion

        #region 2009
        /// <summary>
        /// eventData is [seat id, weapon type], forwarded as one GunTypeChanged.
        /// </summary>
        private void OnReceiveGunType(SimpleJSON.JSONNode jsonResult)
        {
            var dataList = jsonResult["eventData"].AsArray;


            int _plrSeatId = dataList[0].AsInt;
            int _weaponType = dataList[1].AsInt;

            GunTypeChanged _gunType = new GunTypeChanged(_plrSeatId, _weaponType);

            gameHandler.UpdateAllGunType(_gunType);
        }
        #endregion

        #region Perform Actions
        /// <summary>
        /// Lobby id "1", action "1", with the table id as text; OnReceiveTableList calls this with
        /// 1.
        /// </summary>
        public void OnRequestJoinTable(int tableId) //P8P: 1001 - Request Join & Tabl ID
        {
            Debug.LogWarning("Request Join Table");
            SendSocketRequestData("1", "1", tableId.ToString());
        }

        /// <summary>
        /// Lobby id "1", action "2", with the category id as text.
        /// </summary>
        public void OnRequestTableList(int categoryId) //P8P: 3001 Lobby - Request Table
        {
            Debug.LogWarning("Request Table List");
            SendSocketRequestData("1", "2", categoryId.ToString());
        }

        /// <summary>
        /// In-game id "2", action "1", with no payload; OnReceiveStartGameData sends this right
        /// after initializing the controller.
        /// </summary>
        public void OnRequestSitTable() //P8P: 2001 Game - Request Sit Table
        {
            Debug.LogWarning("Request Sit Table");
            SendSocketRequestData("2", "1");
        }

        // Gun Shoot : string id = "2", string actionId = "4"
        // Gun Type : string id = "2", string actionId = "6"

        #region Fish Related Action
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            // Send if there is a fish get hit
            if (hittedFish.Length > 0)
            {
                // Builds a JSON-style array by hand: for ids {3, 7, 12} the text becomes
                // "[3,7,12]". The closing bracket is added on the last element, and an empty array
                // sends nothing.
                string _stringEventData = "[";
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    _stringEventData += hittedFish[i].ToString();
                    if (i < hittedFish.Length - 1)
                    {
                        _stringEventData += ",";
                    }
                    else
                    {
                        _stringEventData += "]";
                    }
                }
                // Only the shoot id and the id list are sent; weaponId is not included in the
                // request.
                SendSocketRequestData("2", "5", shootId.ToString(), _stringEventData);
            }
        }
        #endregion

        #region Weapon Related Action
        /// <summary>
        /// Shot requests carry angle, gun type, bet value and bulletId as strings, in that order.
        /// </summary>
        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock (locker)
            {
                // Increment and send happen under one lock, so two callers cannot send the same
                // bulletId.
                bulletId++;
                SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());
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
        /// Type 203 maps to weapon 6 and every other type to -1, which OnReceiveFishStatus treats
        /// as no special weapon.
        /// </summary>
        private int VarifyIsSpecialWeapon(int fishType)
        {
            if (fishType == 203)
            {
                return 6;
            }
            return -1;
        }
        #endregion

        /// <summary>
        /// The index is clamped into the bet array: from index 10, a change of +5 gives 15, clamped
        /// to 11 (bet 10000); from 0, a change of -1 stays at 0.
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
        /// Cycles 0 to 1, 1 to 2, 2 to 3, 3 to 1, and any value of 3 or more goes back to 1. Only
        /// the controller is told; no socket request is sent here.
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
            // Remembered so that SimulateSwFire can restore this weapon after a super-weapon shot.
            lastUseWeapon = _weaponIndex;
            gameHandler.UpdateAllGunType(new GunTypeChanged(_playerSeatNum, _weaponIndex));
        }


        #endregion


        public override void OnSuspend()
        {
            Debug.Log("Suspend");
        }

        protected override bool isLoginScene()
        {
            return false;
        }

        #region Connection Status

        protected void UpdateConnectionRespondTime(double range)
        {
        }

        /// <summary>
        /// Called from OnDisconnect; passes the error type and game state to each registered
        /// connector that does not compare equal to null.
        /// </summary>
        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            foreach (IConnector connector in connectorList)
            {
                if (connector.Equals(null) == false)
                {
                    Debug.Log("<color=orange>We're going to disconnect</color>");
                    connector.OnConnectionClosed(type, gameState);
                }
            }
        }

        #endregion

        #region Implements BaseDataManager
        public override void OnCheckVersionFailed()
        {
        }

        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
        {
        }

        public override void LoginSuccess()
        {
            Debug.Log("<color=cyan>On Login Success</color>");
        }

        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            Debug.Log("<color=cyan>On Login Success</color>");
        }

        public override void OnConnectingSocket()
        {

            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        public override void OnReconnecting()
        {
            Debug.Log("<color=cyan>On Reconnecting</color>");
        }

        public override void OnRequestReconnect()
        {
        }

        public override void OnVerifying()
        {
            Debug.Log("<color=cyan>On Verifying</color>");
        }

        public override void OnConnectSocketFailed()
        {
            Debug.Log("<color=cyan>On Connect Socket Fail</color>");
        }

        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");
        }

        public override void OnConnectSocketSuccess()
        {
            Debug.Log("<color=cyan>On Connect Socket Success</color>");
        }

        /// <summary>
        /// Ping-pong starts only once verification succeeds; OnDisconnect and CleanUp both stop it.
        /// </summary>
        public override void OnVerifySuccess()
        {
            EnabledPingPong();

            Debug.Log("<color=cyan>On Verify Success</color>");
        }

        public override void OnReconnectFail()
        {
            Debug.Log("<color=cyan>On Reconnect Fail</color>");
        }

        /// <summary>
        /// Ping-pong is stopped before the connectors are told, with the game state fixed to
        /// Disconnected.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            DisablePingPong(false);
            OnConnectionClosed(typeId, GSGameState.Disconnected);
            Debug.Log("<color=cyan>On Disconnect</color>");
        }

        public override void OnReconnectSuccess()
        {
            Debug.Log("<color=cyan>On Reconnect Success</color>");
        }
        #endregion

        #region Clean up function
        /// <summary>
        /// This functional is run every time not going into the game
        /// </summary>
        public void CleanUp()
        {
            // The order matters: the leave request is sent while the socket is still open, then
            // the socket is closed, and finally this manager's GameObject is destroyed, so any
            // later use needs a new instance.
            DisablePingPong(true);
            OnRequestLeaveTable();
            socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            Destroy(gameObject);
        }
        #endregion

        #region Debug Simulate the receive message
        /// <summary>
        /// This function is to simulate the function gun shoot 
        /// </summary>
        /// <param name="gunShoot"></param>
        private void SimulateGunShoot(GunShoot gunShoot)
        {
            // Goes straight to the controller with no socket traffic, in the same way as a
            // received fire message.
            gameHandler.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// This function is to simulate the function when a super weapon is fire
        /// </summary>
        /// <param name="gunShoot"></param>
        public void SimulateSwFire(GunShoot gunShoot)
        {
            // Shows the shot, then switches the local player back to lastUseWeapon.
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }

        /// <summary>
        /// This function is to simulate the function when a fish is hit
        /// </summary>
        /// <param name="hittedFish">An array of hitted fish id.</param>
        /// <param name="weaponId">The Weapon use to hit.</param>
        private void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
        {
            // The integer Random.Range excludes its maximum, so _rand is 0..4 and the single-kill
            // branch below runs with a 1-in-5 chance.
            int _rand = Random.Range(0, 5);
            // Weapon ids above 3 count as super weapons: every hit id except 201 and 202 is marked
            // dead, with a payout of betValue times 1..9.
            bool _swFlag = weaponId > 3 ? true : false;
            if (_swFlag)
            {
                List<TargetObject.TargetInfo> swTargetData = new List<TargetObject.TargetInfo>();
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    if (hittedFish[i] != 201 && hittedFish[i] != 202)
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        fishDict[hittedFish[i]].setPayout(betValue * Random.Range(1, 10));
                        swTargetData.Add(fishDict[hittedFish[i]]);
                    }
                    // Inside the loop, the controller is called once per hit id with the list
                    // built so far.
                    gameHandler.UpdateFishDeath(_id, 1, _credit, swTargetData.ToArray());
                }
            }

            // This branch is independent of the super-weapon branch, so both can run for the same
            // call; hittedFish must be non-empty here, and every hit id must be in fishDict.
            if (_rand == 1)
            {
                FishDeathInfo _curFishDeathInfo = new FishDeathInfo(_id, hittedFish[0], _betAmountArray[_betAmountIndex] * Random.Range(1, 21));
                FishSfxController handlerFishSfx = FindObjectOfType<FishSfxController>();

                TargetObject.TargetInfo _tempTargetInfo = fishDict[hittedFish[0]];
                _tempTargetInfo.thisFishDeath();
                _tempTargetInfo.setPayout(betValue * Random.Range(1, 10));
                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { _tempTargetInfo });

                // Hitting the simulated object 201 switches the local player to weapon 4, and 202
                // to weapon 5; these are the type ids that SimulateSuperWeapon spawns.
                if (hittedFish[0] == 201 || hittedFish[0] == 202)
                {

                    int _tempNewWeaponIndex = 0;
                    _tempNewWeaponIndex = hittedFish[0] == 201 ? 4 : (hittedFish[0] == 202 ? 5 : 0);
                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, _tempNewWeaponIndex));
                }
            }

        }

        /// <summary>
        /// A function to simulate the integrateWithOneS round update
        /// </summary>
        /// <returns></returns>
        private IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
        {
            // Waits, then reports the round. The chain runs (2,1) after 2 s from SimulateInit,
            // then (2,2) after 60 s, (1,1) at once, (2,0) after 5 s, and then SimulateInit again,
            // which restarts the chain, so it repeats for as long as this component runs
            // coroutines.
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
        /// A function to simulate the initialization of stargame
        /// </summary>
        private void SimulateInit()
        {
            // fishDict is recreated on every call, so simulated ids restart at 0 each round.
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();
            game = new Game(1, Random.Range(1, 4), 60, 0.0);
            FishGameInfo.Init();
            List<TargetObject> targetObjects = new List<TargetObject>();
            TargetObject.TargetInfo[] targetInfos;
            int j = 0;
            for (int i = 0; i < 100; i++)
            {
                int _rand = Random.Range(0, 10);
                // Draws other than 2, 3 and 4 become 1, so group 1 is chosen 7 times out of 10.
                if (_rand != 2 && _rand != 3 && _rand != 4) _rand = 1;
                targetObjects.Add(new TargetObject(_rand, "L" + Random.Range(0, 500), Vector2.zero, Random.Range(0, 60), Random.Range(10, 20)));
                // The array is sized from FishGameInfo.groupInfo, yet groups 2 and 3 fill exactly
                // 4 and 3 slots, so those table entries must be at least that large.
                int groupInfo = FishGameInfo.groupInfo[_rand];
                targetInfos = new TargetObject.TargetInfo[groupInfo];
                if (_rand == 1)
                {
                    // j is a running id shared by all targets; it is also the fishDict key, so
                    // each TargetInfo gets a unique key.
                    targetInfos[0] = new TargetObject.TargetInfo(j, singleGroup[Random.Range(1, singleGroup.Length)], 10);
                    fishDict.Add(j, targetInfos[0]);
                    j++;
                }
                else if (_rand == 2)
                {
                    targetInfos[0] = new TargetObject.TargetInfo(j, 1, 10);
                    fishDict.Add(j, targetInfos[0]);
                    j++;
                    targetInfos[1] = new TargetObject.TargetInfo(j, 1, 10);
                    fishDict.Add(j, targetInfos[1]);
                    j++;
                    targetInfos[2] = new TargetObject.TargetInfo(j, 1, 10);
                    fishDict.Add(j, targetInfos[2]);
                    j++;
                    targetInfos[3] = new TargetObject.TargetInfo(j, 1, 10);
                    fishDict.Add(j, targetInfos[3]);
                    j++;
                }
                else if (_rand == 3)
                {
                    targetInfos[0] = new TargetObject.TargetInfo(j, 2, 10);
                    fishDict.Add(j, targetInfos[0]);
                    j++;
                    targetInfos[1] = new TargetObject.TargetInfo(j, 2, 10);
                    fishDict.Add(j, targetInfos[1]);
                    j++;
                    targetInfos[2] = new TargetObject.TargetInfo(j, 1, 10);
                    fishDict.Add(j, targetInfos[2]);
                    j++;
                }
                else if (_rand == 4)
                {
                    // Group 4 fills as many slots as its groupInfo entry gives, all with the same
                    // second value, 8.
                    for (int x = 0; x < groupInfo; x++)
                    {
                        targetInfos[x] = new TargetObject.TargetInfo(j, 8, 10);
                        fishDict.Add(j, targetInfos[x]);
                        j++;
                    }
                }
                targetObjects[i].SetTargetInfo(targetInfos);
            }
            // mapId 2 uses "D" and 21, mapId 3 uses "T" and 22, and any other map uses "C" and 20.
            string timeStr = "C";
            int timeStrIndex = 20;
            if (game.mapId == 2)
            {
                timeStr = "D";
                timeStrIndex = 21;
            }
            else if (game.mapId == 3)
            {
                timeStr = "T";
                timeStrIndex = 22;
            }
            // Four extra group-1 objects named timeStr plus 1..4 ("C1".."C4" on the default map)
            // are appended at indexes 100 to 103; their infos keep advancing j but are not added
            // to fishDict.
            targetObjects.Add(new TargetObject(1, timeStr + 1, Vector2.zero, Random.Range(0, 60), 25));
            int groupInfo1 = FishGameInfo.groupInfo[1];
            targetInfos = new TargetObject.TargetInfo[groupInfo1];
            for (int x = 0; x < groupInfo1; x++)
            {
                targetInfos[x] = new TargetObject.TargetInfo(j, timeStrIndex, 10);
                j++;
            }
            targetObjects[100].SetTargetInfo(targetInfos);
            targetObjects.Add(new TargetObject(1, timeStr + 2, Vector2.zero, Random.Range(0, 60), 25));
            targetInfos = new TargetObject.TargetInfo[groupInfo1];
            for (int x = 0; x < groupInfo1; x++)
            {
                targetInfos[x] = new TargetObject.TargetInfo(j, timeStrIndex, 10);
                j++;
            }
            targetObjects[101].SetTargetInfo(targetInfos);
            targetObjects.Add(new TargetObject(1, timeStr + 3, Vector2.zero, Random.Range(0, 60), 25));
            targetInfos = new TargetObject.TargetInfo[groupInfo1];
            for (int x = 0; x < groupInfo1; x++)
            {
                targetInfos[x] = new TargetObject.TargetInfo(j, timeStrIndex, 10);
                j++;
            }
            targetObjects[102].SetTargetInfo(targetInfos);
            targetObjects.Add(new TargetObject(1, timeStr + 4, Vector2.zero, Random.Range(0, 60), 25));
            targetInfos = new TargetObject.TargetInfo[groupInfo1];
            for (int x = 0; x < groupInfo1; x++)
            {
                targetInfos[x] = new TargetObject.TargetInfo(j, timeStrIndex, 10);
                j++;
            }
            targetObjects[103].SetTargetInfo(targetInfos);
            List<GunInfo> _gunInfoData = new List<GunInfo>();
            _gunInfoData.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
            _gunInfoData.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
            _gunInfoData.Add(new GunInfo(2, "VipGun", 0.15f, 2));
            List<SeatInfo> _seatInfoData = new List<SeatInfo>();
            // The local player is seat 1 with player id 1 in both InitGame and the sit-in.
            _playerSeatNum = 1;
            int _betValue1 = 250;
            gameHandler.InitGame(game, targetObjects, _seatInfoData, 1);
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567, 0, _betValue1), _playerSeatNum);
            // The countdown is started before _id is set, but it waits 2 s before acting, so _id
            // is 1 by the time it runs.
            StartCoroutine(CountDown(2, 1, 2));
            _id = 1;
            // The nine-entry array replaces the twelve-entry one. 250 is not among these values,
            // so the search leaves the index at 0 (bet 10).
            _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };
            _betAmountIndex = 0;
            for (int x = 0; x < _betAmountArray.Length; x++)
            {
                if (_betAmountArray[x] == _betValue1)
                {
                    _betAmountIndex = x;
                    break;
                }
            }
            gameHandler.PlayerChangeBetAmount(0);
        }

        /// <summary>
        /// Runs ten passes of swSpawnInterval seconds each: it waits a random delay, may spawn an
        /// object, then waits for the rest of the interval. With i = 2 and a delay of 3.2, the
        /// object's time argument is 3.2 + 5 + 60 = 68.2.
        /// </summary>
        private IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                float _spawnTime = Random.Range(swSpawnMinTime, swSpawnManTime);
                yield return new WaitForSeconds(_spawnTime);

                // 0 spawns type 201 and 1 spawns type 202. On 2 no new object is built, so obj
                // keeps the one from an earlier pass (or null on the first) while the id is still
                // listed and sent.
                int _rand = Random.Range(0, 3);
                if (_rand == 0)
                {
                    // The y offset is a negative value between 3 and 5 in size, and x is 0.
                    obj = new TargetObject(1, "S" + Random.Range(0, 2), new Vector2(0, -Random.Range(3.0f, 5.0f)), _spawnTime + 5 + i * swSpawnInterval, 20);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 201, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (_rand == 1)
                {
                    obj = new TargetObject(1, "S" + Random.Range(0, 2), new Vector2(0, -Random.Range(3.5f, 4.5f)), _spawnTime + 5 + i * swSpawnInterval, 10);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 202, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                swIdList.Add(swStartingId + i);
                gameHandler.ReceiveSwObj(obj);
                // Subtracting the random delay keeps each pass at exactly swSpawnInterval seconds
                // in total.
                yield return new WaitForSeconds(swSpawnInterval - _spawnTime);
            }
        }
        #endregion

    }
}
