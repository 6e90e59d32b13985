/*
 * Connects a socket session to a fish shooting game controller. Incoming JSON messages are routed
 * by their "id" field into system, lobby and in-game handlers, and then by "actionId" within each
 * group. The handlers unpack positional arrays into Game, TargetObject, SeatInfo and GunShoot
 * values and pass them to the registered FishGameController. Outgoing requests (join, sit, shoot,
 * hit report, leave) are sent as string arguments through the inherited SendSocketRequestData.
 * Connection lifecycle overrides update a debug label and pass disconnects to every registered
 * connector. A simulation section builds random rounds, fish and special targets locally and
 * drives the same controller calls.
 */
using System.Collections;
using System.Collections.Generic;
using RalmeNo.Common.Connection;
using RalmeNo.Common.Data;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using OneSDK;
using OneSDK.StarterPack;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    /// <summary>
    /// Lives on a scene object: it uses StartCoroutine, FindObjectOfType and Destroy(gameObject).
    /// Most in-game handlers call gameHandler without a null check, so the game controller must be
    /// registered before in-game messages arrive.
    /// </summary>
    public class FishDataManager : DataManager
    {
        /// <summary>
        /// Chooses the GameImpl setup in Register: InitGame when true, StandaloneInitGame when
        /// false.
        /// </summary>
        [SerializeField] protected bool integrateWithOneS = false;
        /// <summary>
        /// Written on most connection steps without a null check, so it must be assigned in the
        /// inspector.
        /// </summary>
        public Text debugText;
        /// <summary>
        /// SelectPlayer writes the chosen player id into this helper.
        /// </summary>
        public SampleGameHelper helper;
        public GameObject loginPanel;

        /// <summary>
        /// Found lazily in the scene. Once it is set, neither Register nor SelectPlayer initialises
        /// it again.
        /// </summary>
        protected GameImpl gameImpl;
        /// <summary>
        /// Set only when Register receives a Fish_ArcadeGameController. It is the target of nearly
        /// every message handler below.
        /// </summary>
        private FishGameController gameHandler;

        /// <summary>
        /// Stamped in OnSuspend and read in OnRequestReconnect to log how many seconds passed since
        /// the suspend.
        /// </summary>
        public System.DateTime dateTimeDc;
        public bool isEnableDisconnectT = false;
        
        /// <summary>
        /// These fields are filled from the eventData of the system "connected" message. _credit is
        /// also refreshed by player updates.
        /// </summary>
        private string  _username;
        private double  _credit;

        private string  _dateTime;
        private int     _baseCurrType;
        private double  _baseCurrRate;
        private int     _playerCurrType;
        private double  _playerCurrRate;

        /// <summary>
        /// Index into _betAmountArray. ChangeBetAmount clamps it to the array bounds.
        /// </summary>
        private int     _betAmountIndex;
        /// <summary>
        /// Starts at 0. ChangeWeaponType then cycles it through 1, 2, 3 and back to 1.
        /// </summary>
        private int     _weaponIndex;

        /// <summary>
        /// Holds the last shoot id generated from the clock. A fish list of type 0 resets it to 0.
        /// </summary>
        private long    bulletId;
        /// <summary>
        /// 0 means no table has been joined yet. OnReceiveTableList uses this to choose a fresh
        /// join or a reconnect join, and start game data sets it.
        /// </summary>
        private int     tableId = 0;

        /// <summary>
        /// Simulation-only map from target id to target info. SimulateInit creates it, so
        /// SimulateFishDeath and SimulateSuperWeapon need SimulateInit to run first.
        /// </summary>
        private Dictionary<int, TargetObject.TargetInfo>   fishDict;

        /// <summary>
        /// Simulation state: the current simulated game, the ids of spawned super weapon targets,
        /// and the lower bound of their random spawn delay.
        /// </summary>
        private Game            game;
        List<int>               swIdList;
        float                   swSpawnMinTime;

        /// <summary>
        /// Holds the last super weapon target built by SimulateSuperWeapon.
        /// </summary>
        TargetObject            obj;

        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();
        /// <summary>
        /// Holds the text of the most recent lobby message (lobby action 5).
        /// </summary>
        private string lobbyMessage = string.Empty;
        /// <summary>
        /// Registered connectors, with no duplicates. OnConnectionClosed notifies each of them.
        /// </summary>
        private List<IConnector> connectorList = new List<IConnector>();
        /// <summary>
        /// Stays -1 until the system "connected" message arrives. It is compared with player ids to
        /// find this player's own seat.
        /// </summary>
        private int _id = -1;
        private string _countryCode = "-1";
        private int _avatarId = -1;
        /// <summary>
        /// Stays -1 until this player's own sit-in is received, or until SimulateInit fixes it at
        /// 1.
        /// </summary>
        private int _playerSeatNum = -1;

        public FishDataManager()
        {
            
        }

        /// <summary>
        /// Every connector is added to connectorList once. A Fish_ArcadeGameController also becomes
        /// gameHandler, which relies on it being a FishGameController for the cast to succeed. In
        /// that case GameImpl is looked up and initialised if none has been found yet.
        /// </summary>
        public override void Register(IConnector connector)
        {
            if (connector is Fish_ArcadeGameController)
            {
                gameHandler = (FishGameController)connector;
                if (integrateWithOneS)
                {
                    if (gameImpl == null)
                    {
                        // If no GameImpl is in the scene, gameImpl stays null and a later Register
                        // or SelectPlayer tries the lookup again.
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

            // The Contains check keeps the list free of duplicates, so a closed connection
            // notifies each connector exactly once.
            if (!connectorList.Contains(connector))
            {
                connectorList.Add(connector);
            }
        }

        /// <summary>
        /// Choices 0, 1 and 2 map to fixed player ids, and any other value maps to the fourth. The
        /// login panel is then hidden. GameImpl is initialised through the non-standalone InitGame
        /// path, but only if Register has not already found it.
        /// </summary>
        public void SelectPlayer(int i)
        {
            if(i == 0)
                helper.playerId = "10000001";
            else if (i == 1)
                helper.playerId = "10000002";
            else if (i == 2)
                helper.playerId = "10000003";
            else
                helper.playerId = "10000004";

            loginPanel.SetActive(false);
            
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
        /// Removing a connector that was never registered does nothing. gameHandler keeps its
        /// reference either way.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
        }

        /// <summary>
        /// Stores the address on the inherited ip, port and url fields and the token in dtk before
        /// connecting. url receives the same value as ip.
        /// </summary>
        public void InitGame(string ip, int port, string token)
        {
            debugText.text = "Connect Socket...";
            this.ip = ip;
            this.port = port;
            dtk = token;
            url = ip;
            socketManager.ConnectSocket(ip, port, token);
        }

        /// <summary>
        /// Passes the arguments straight to the socket manager. The stored ip, port and token are
        /// not updated here.
        /// </summary>
        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip , port, token);
        }
        #region Socket Message Handling
        /// <summary>
        /// An "id" of "0" means system, "1" lobby and "2" in-game. Any other id, or a missing one,
        /// is dropped silently. The string casts use SimpleJSON's implicit conversion of a node to
        /// its string value.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            JSONNode jsonResult = JSON.Parse(data);
            string messageType = (string)jsonResult["id"];

            if (messageType == "0")
            {
                ProcessSystemIncomingMessage(jsonResult);
            }
            else if(messageType == "1")
            {
                ProcessLobbyIncomingMessage(jsonResult);
            }
            else if(messageType == "2")
            {
                ProcessIngameIncomingMsg(jsonResult);
            }
        }

        /// <summary>
        /// Handles system actions 1 (connected), 2 (pong), 3 (player credit update) and 4
        /// (maintenance). Any other action is ignored.
        /// </summary>
        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            string actionId = (string)jsonResult["actionId"];
            if (actionId == "1")
            {
                OnReceiveSystemConnected(jsonResult);
            }
            else if (actionId == "2")
            {
                OnReceiveSystemPong(jsonResult);
            }
            else if(actionId == "3")
            {
                OnReceivePlayerUpdate(jsonResult);
            }
            else if(actionId == "4")
            {
                OnReceiveSystemMaintenance(jsonResult);
            }
        }

        /// <summary>
        /// Must arrive before start game and sit-in data, because it sets _id, which those handlers
        /// use to recognise this player. The avatar id is the first element of the "setting" array.
        /// </summary>
        private void OnReceiveSystemConnected(JSONNode jsonResult){
            _credit         = jsonResult["eventData"]["credit"].AsDouble;
            _dateTime       = (string)jsonResult["eventData"]["serverDateTime"];
            _username       = (string)jsonResult["eventData"]["username"];
            _id             = jsonResult["eventData"]["id"].AsInt;
            _avatarId       = jsonResult["eventData"]["setting"].AsArray[0].AsInt;
            _baseCurrType   = jsonResult["eventData"]["baseCurrType"].AsInt;
            _baseCurrRate   = jsonResult["eventData"]["baseCurrRate"].AsDouble;
            _playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
            _playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;
            _countryCode    = (string)jsonResult["eventData"]["ctryCode"];
            
            if (gameHandler != null)
            {
                gameHandler.CheckPlayerCredit(_credit);
            }
        }
        /// <summary>
        /// Passes the ping-pong time from the base class to UpdateConnectionRespondTime. The body
        /// of that method is empty here.
        /// </summary>
        private void OnReceiveSystemPong(JSONNode jsonResult){
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        /// <summary>
        /// Only the credit is read from a player update. It replaces _credit and is passed to the
        /// controller if one is registered.
        /// </summary>
        private void OnReceivePlayerUpdate(JSONNode jsonResult){
            _credit = jsonResult["eventData"]["credit"].AsDouble;

            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        /// <summary>
        /// The eventData array is positional: [selfCheck, endTime, serverTime, title].
        /// </summary>
        private void OnReceiveSystemMaintenance(JSONNode jsonResult){
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int selfCheck = eventData[0].AsInt;
            string endTime = (string)eventData[1];
            string serverTime = (string)eventData[2];
            string title = (string)eventData[3];
            
            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(selfCheck, endTime, serverTime, title);
            }
        }

        /// <summary>
        /// Handles lobby actions 1, 3, 4, 5 and 6. Action 2 and unknown actions are ignored.
        /// </summary>
        private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
            string actionId = (string)jsonResult["actionId"];
            if (actionId == "1")
            {
                OnReceiveTableList(jsonResult);
            }
            else if(actionId == "3")
            {
                OnReceiveTableRejectJoin(jsonResult);
            }
            else if (actionId == "4")
            {
                OnReceiveTableUpdate(jsonResult);
            }
            else if(actionId == "5")
            {
                OnReceiveLobbyMessage(jsonResult);
            }
            else if(actionId == "6")
            {
                OnReceiveLobbyState(jsonResult);
            }
        }

        /// <summary>
        /// A table list triggers the join. With tableId still 0 it joins table 1. After start game
        /// data has set the table id, for example to 7, it sends the reconnect form ("1", "1", "1",
        /// "7") instead.
        /// </summary>
        private void OnReceiveTableList(JSONNode jsonResult){
            if(tableId == 0)
            {
                OnRequestJoinTable(1);
            }
            else
            {
                OnRequestReconnectJoinTable(tableId);
            }
        }

        private void OnReceiveTableRejectJoin(JSONNode jsonResult)
        {
            // Here eventData is read as a single string, which is passed unchanged to the
            // controller's reject handler.
            string eventData = (string)jsonResult["eventData"];
            
            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult);
            
            if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(eventData);
            }
        }

        private void OnReceiveTableUpdate(JSONNode jsonResult){
            JSONArray eventData = jsonResult["eventData"].AsArray[0].AsArray;
        }

        private void OnReceiveLobbyMessage(JSONNode jsonResult){
            // Only the first element of the eventData array is kept.
            lobbyMessage = (string)jsonResult["eventData"].AsArray[0];
        }

        /// <summary>
        /// Here eventData is a single integer. 0 makes the controller handle a table kick, and any
        /// other value is ignored.
        /// </summary>
        private void OnReceiveLobbyState(JSONNode jsonResult){
            int selfCheck = jsonResult["eventData"].AsInt;

            if(selfCheck == 0 && gameHandler != null)
            {
                gameHandler.OnRecieveTableKick();
            }
        }

        /// <summary>
        /// Handles in-game actions 1 to 7 and 9. Action 8 and unknown actions are ignored.
        /// </summary>
        private void ProcessIngameIncomingMsg(JSONNode jsonResult)
        {
            string actionId = (string)jsonResult["actionId"];
            if (actionId == "1")
            {
                OnReceiveStartGameData(jsonResult);
            }
            else if(actionId == "2")
            {
                OnReceiveSitInData(jsonResult);
            }
            else if (actionId == "3")
            {
                OnReceiveRoundUpdateData(jsonResult);
            }
            else if(actionId == "4")
            {
                OnReceiveFireinfo(jsonResult);
            }
            else if(actionId == "5")
            {
                OnReceiveFishStatus(jsonResult);
            }
            else if(actionId == "6")
            {
                OnReceivePlayerLeave(jsonResult);
            }
            else if(actionId == "7")
            {
                OnReceiveFishList(jsonResult);
            }
            else if(actionId == "9")
            {
                OnReceiveGunType(jsonResult);
            }
        }

        /// <summary>
        /// eventData is positional. Element 0 is a table array with the table id at index 1,
        /// element 2 is the player list or -1, and element 3 is the game data or -1. Once parsed,
        /// the controller is initialised and a sit request is sent immediately. That is why this
        /// message must come before any sit-in response.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            Game receiveGame;
            List<TargetObject> targetList = new List<TargetObject>();

            List<SeatInfo> seatList = new List<SeatInfo>();

            tableId = eventData[0].AsArray[1].AsInt;

            // When the game slot is -1, a placeholder Game(-1, -1, 60, 60) is used. No targets or
            // seats are built, even if players are present.
            if(eventData[3].AsInt == -1)
            {
                receiveGame = new Game(-1, -1,60,60);
            }            
            else
            {
                debugText.text = string.Empty;
                // Game(int type, int id, double gt, double cgt)
                double gt = eventData[3].AsArray[0].AsArray[1].AsDouble;
                double cgt = gt - eventData[3].AsArray[0].AsArray[0].AsDouble;

                receiveGame = new Game(1, 
                    eventData[3].AsArray[0].AsArray[2].AsInt,
                    gt,
                    cgt);

                JSONArray fishArray = eventData[3].AsArray[1].AsArray;
                for (int iFish = 0; iFish < fishArray.Count; iFish++)
                {
                    JSONArray fishdata = fishArray[iFish].AsArray;
                    double fishCGT = fishdata[3].AsDouble;
                    // Only fish whose element 3 is above the game's curGameTime are built; the
                    // rest are skipped. With curGameTime 40, a fish at 35 is dropped and one at 45
                    // is kept.
                    if(fishCGT > receiveGame.curGameTime)
                    {
                        // Fish fields 0 to 4 feed the TargetObject constructor in order. Field 2
                        // is a two-element position array read as floats.
                        TargetObject tempTargetObj = new TargetObject(
                            fishdata[0].AsInt,
                            (string)fishdata[1],
                            new Vector2(fishdata[2].AsArray[0].AsFloat, fishdata[2].AsArray[1].AsFloat),
                            fishdata[3].AsDouble,
                            fishdata[4].AsDouble
                            );

                        List<TargetObject.TargetInfo> tempInfoList = new List<TargetObject.TargetInfo>();
                        JSONArray groupTargetInfo = fishdata[5].AsArray;
                        // The member count comes from FishGameInfo.groupInfo for the object's
                        // group, not from the length of field 5. The server array must hold at
                        // least that many entries.
                        int targetLength = FishGameInfo.groupInfo[tempTargetObj.groupId];

                        for(int i = 0; i < targetLength; i++)
                        {
                            // Each member uses elements 0, 1 and 2 and the first entry of element
                            // 4. Element 3 is not read, and 0 is passed in its place.
                            TargetObject.TargetInfo singleInfo = new TargetObject.TargetInfo(
                                groupTargetInfo[i].AsArray[0].AsInt,
                                groupTargetInfo[i].AsArray[1].AsInt,
                                groupTargetInfo[i].AsArray[2].AsDouble,
                                0,
                                groupTargetInfo[i].AsArray[4].AsArray[0].AsInt
                                );
                            tempInfoList.Add(singleInfo);
                        }
                        tempTargetObj.SetTargetInfo(tempInfoList.ToArray());
                        targetList.Add(tempTargetObj);
                    }
                }

                // -1 in the player slot means nobody is seated yet. With SeatInfo ordered (seatId,
                // playerId, nickname, avatarId, credit, betAmount, gunType), element 3 is the seat
                // and elements 0, 1, 2, 4, 5 and 6 fill the rest.
                if (eventData[2].AsInt != -1)
                {
                    JSONArray playerDataArray = eventData[2].AsArray;
                    for (int iPlayer = 0; iPlayer < playerDataArray.Count; iPlayer++)
                    {
                        Debug.LogWarning("Start game Data Player Data For Loop : " + iPlayer);
                        JSONArray playerArrayData = playerDataArray[iPlayer].AsArray;
                        SeatInfo tempSeatInfo = new SeatInfo(
                            playerArrayData[3].AsInt,
                            playerArrayData[0].AsInt,
                            (string)playerArrayData[1],
                            playerArrayData[2].AsInt,
                            playerArrayData[4].AsDouble,
                            playerArrayData[5].AsFloat,
                            playerArrayData[6].AsDouble
                            );
                        seatList.Add(tempSeatInfo);
                    }
                }
            }

			Debug.LogWarning("Start game Data : " + seatList.Count);

            // _id is passed so the controller can pick out this player's own seat among seatList.
            gameHandler.InitGame(receiveGame, targetList, seatList, _id);

            // Asks to sit as soon as the table has been initialised. The answer arrives as in-game
            // action 2.
            OnRequestSitTable();
        }

        /// <summary>
        /// Code 0 means success, and element 1 then holds a seat array with the same layout as the
        /// start game players. Any other code goes to ReceiveSitInFail. The own seat number is
        /// updated only when the seated player id equals _id; sit-ins by others pass on the
        /// existing value, which stays -1 until the own one arrives.
        /// </summary>
        public void OnReceiveSitInData(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int code = eventData[0].AsInt;
            if (code == 0)
            {
                JSONArray sitInData = eventData[1].AsArray;
                SeatInfo tempSeatInfo = new SeatInfo(
                    sitInData[3].AsInt,
                    sitInData[0].AsInt,
                    (string)sitInData[1],
                    sitInData[2].AsInt,
                    sitInData[4].AsDouble,
                    sitInData[5].AsFloat,
                    sitInData[6].AsInt
                );

                if (tempSeatInfo.playerId == _id)
                {
                    _playerSeatNum = tempSeatInfo.seatId;
                }

                gameHandler.OnReceivePlayerSitIn(tempSeatInfo, _playerSeatNum);
            }
            else
            {
                gameHandler.ReceiveSitInFail(code);
            }
        }

        public void OnReceiveRoundUpdateData(JSONNode jsonResult)
        {
            // Clears the debug label, then passes phase element 0 to the controller.
            debugText.text = string.Empty;
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int phaseIndex = eventData[0].AsInt;

            gameHandler.ReceiveRoundUpdate(phaseIndex);
        }

        /// <summary>
        /// Element 0 identifies the shooter for both controller calls. Elements 2 and 1 are swapped
        /// when passed to GunShoot, and element 5 is also passed on as that player's credit.
        /// </summary>
        public void OnReceiveFireinfo(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            GunShoot gunShoot = new GunShoot(eventData[0].AsInt, 
                eventData[2].AsInt,
                eventData[1].AsFloat,
                eventData[3].AsDouble,
                eventData[4].AsInt,
                eventData[5].AsDouble
                );

            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdatePlayerCredit(eventData[0].AsInt, eventData[5].AsDouble);
        }
        /// <summary>
        /// eventData is [seat, shootId, addCredit, fishList, bulletIndex]. Each fish entry has six
        /// fields, and field 3 equal to 1 becomes the boolean. Only the first entry whose isAlive
        /// is false and whose type maps to a special weapon sets specialFish. Because
        /// VarifyIsSpecialWeapon returns 6 or -1, ReceiveSpecialWeapon only fires for type 203.
        /// </summary>
        public void OnReceiveFishStatus(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int seatId = eventData[0].AsInt;
            int bulletIndex = eventData[4].AsInt;
            // The shoot id is read as a long, since ids generated from the clock in
            // UpdateGunShoot exceed the int range.
            long shootId = eventData[1].AsLong;
            double addCredit = eventData[2].AsDouble;
            int specialFish = -1;

            JSONArray fishDataList = eventData[3].AsArray;

            List<TargetObject.TargetInfo> deathFishList = new List<TargetObject.TargetInfo>();

            for (int iFish = 0; iFish < fishDataList.Count; iFish++)
            {
                JSONNode fishData = fishDataList[iFish];
                TargetObject.TargetInfo targetInfo = new TargetObject.TargetInfo(fishData[0].AsInt,
                    fishData[1].AsInt,
                    fishData[2].AsInt,
                    fishData[3].AsInt == 1 ? true : false,
                    fishData[4].AsDouble,
                    fishData[5].AsArray
                );
                deathFishList.Add(targetInfo);

                if(!targetInfo.isAlive && specialFish < 0)
                {
                    specialFish = VarifyIsSpecialWeapon(targetInfo.targetType);
                }
            }

            // The same addCredit value is passed both as the award on the death update and as the
            // credit for UpdatePlayerCredit.
            gameHandler.UpdateFishDeath(seatId, bulletIndex, addCredit, deathFishList.ToArray());
            gameHandler.UpdatePlayerCredit(seatId, addCredit);
            if (specialFish > 0)
            {
                // Element 0 is the killer's player id, so the last flag marks this player's own kill.
                gameHandler.ReceiveSpecialWeapon(shootId, specialFish , seatId == _id);
            }
        }

        /// <summary>
        /// eventData is [leaving seat, new host seat]. The controller's third argument is always 0.
        /// </summary>
        public void OnReceivePlayerLeave(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int playerSeat = eventData[0].AsInt;
            int NewHostSeat = eventData[1].AsInt;
            gameHandler.OnReceiveTablePlayerLeave(playerSeat, NewHostSeat, 0);
        }

        /// <summary>
        /// Unlike start game data, every fish in the list is built, with no curGameTime filter. The
        /// header eventData[0] is [type, element 1, gt, gameId, mapId, payout, credit]. Type 0
        /// resets bulletId and starts a new round, type 1 adds a batch to the running round, and
        /// other types are dropped after parsing.
        /// </summary>
        public void OnReceiveFishList(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;

            Game receiveGame;
            List<TargetObject> targetList = new List<TargetObject>();

            JSONArray fishArray = eventData[1].AsArray;
            for (int iFish = 0; iFish < fishArray.Count; iFish++)
            {
                JSONArray fishdata = fishArray[iFish].AsArray;
                TargetObject tempTargetObj = new TargetObject(
                    fishdata[0].AsInt,
                    (string)fishdata[1],
                    new Vector2(fishdata[2].AsArray[0].AsFloat, fishdata[2].AsArray[1].AsFloat),
                    fishdata[3].AsDouble,
                    fishdata[4].AsDouble
                );

                List<TargetObject.TargetInfo> tempInfoList = new List<TargetObject.TargetInfo>();
                JSONArray groupTargetInfo = fishdata[5].AsArray;
                int targetLength = FishGameInfo.groupInfo[tempTargetObj.groupId];

                for (int i = 0; i < targetLength; i++)
                {
                    TargetObject.TargetInfo singleInfo = new TargetObject.TargetInfo(
                        groupTargetInfo[i].AsArray[0].AsInt,
                        groupTargetInfo[i].AsArray[1].AsInt,
                        groupTargetInfo[i].AsArray[2].AsDouble,
                        0,
                        groupTargetInfo[i].AsArray[4].AsArray[0].AsInt
                    );
                    tempInfoList.Add(singleInfo);
                }
                tempTargetObj.SetTargetInfo(tempInfoList.ToArray());
                targetList.Add(tempTargetObj);
            }
            // For example, a header of [0, 15, 90, 2, 3, 0, 5000] gives gt 90, cgt 75, game id 2,
            // map 3, payout 0 and credit 5000.
            double gt = eventData[0].AsArray[2].AsDouble;
            double cgt = gt - eventData[0].AsArray[1].AsDouble;
            int mapId = eventData[0].AsArray[4].AsInt;
            double payout = eventData[0].AsArray[5].AsDouble;
            double credit = eventData[0].AsArray[6].AsDouble;

            receiveGame = new Game(
                1, 
                eventData[0].AsArray[3].AsInt,
                gt,
                cgt,
                mapId,
                payout,
                credit
                );
            int type = eventData[0].AsArray[0].AsInt;
            if (type == 0)
            {
                bulletId = 0;
                gameHandler.OnGameRoundUpdate(targetList, receiveGame);
            }else if(type == 1)
            {
                gameHandler.ReceiveNextBatchFish(targetList, receiveGame);
            }
        }

        private void OnReceiveGunType(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            // The two integers are passed to GunTypeChanged in the order the server sends them.
            GunTypeChanged gun = new GunTypeChanged(
                eventData[0].AsInt,
                eventData[1].AsInt
                );
            
            gameHandler.UpdateAllGunType(gun);
        }

        #endregion



        #region Socket Send Function

        /// <summary>
        /// A fresh join sends group "1", action "1", the table id and "-1". The reconnect form
        /// below uses the same group and action but puts "1" third and the table id fourth.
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

        /// <summary>
        /// Asks for the tables of one category (lobby action 2). The reply arrives as lobby action
        /// 1.
        /// </summary>
        public void OnRequestTableList(int categoryId)
        {
            Debug.LogWarning("Request Table List");
            SendSocketRequestData("1", "2", categoryId.ToString());
        }

        /// <summary>
        /// Sit request: in-game group "2", action "1", with no arguments.
        /// </summary>
        public void OnRequestSitTable()
        {
            Debug.LogWarning("Request Sit Table");
            SendSocketRequestData("2", "1");
        }

        /// <summary>
        /// Builds the JSON array text by hand, adding a comma after each id but the last and the
        /// closing bracket after the last. For example, {5, 12, 30} gives "[5,12,30]". An empty
        /// array sends nothing. weaponId is not included in the request.
        /// </summary>
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            if (hittedFish.Length > 0)
            {
                string jsonString = "[";
                for (int iFish = 0; iFish < hittedFish.Length; iFish++)
                {
                    jsonString += hittedFish[iFish].ToString();
                    if (iFish < hittedFish.Length - 1)
                    {
                        jsonString += ",";
                    }
                    else
                    {
                        jsonString += "]";
                    }
                }
                SendSocketRequestData("2", "5", shootId.ToString(), jsonString);
            }
            else
            {
            }

        }

        /// <summary>
        /// Shared by UpdateGunShoot and UpdateSlashGun, so the id generation and the send in each
        /// run one at a time.
        /// </summary>
        private UnityEngine.Object locker = new UnityEngine.Object();

        /// <summary>
        /// The new shoot id is the local time formatted as "yyyyMMddHHmmssfffff". That is
        /// 4+2+2+2+2+2+5 = 19 digits, which fits a long but not an int. The request carries the
        /// angle, gun type, bet and id, and a copy of the shot with the new id is shown locally
        /// through UpdateOwnShoot.
        /// </summary>
        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock(locker)
            {
                bulletId = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                GunShoot g = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0, gunShoot.fishId);
                SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());
                gameHandler.UpdateOwnShoot(g);
            }
        }

        /// <summary>
        /// Sends the same shoot request as UpdateGunShoot but does not call UpdateOwnShoot. It
        /// returns the new id so the caller can match later fish status replies.
        /// </summary>
        public long UpdateSlashGun(GunShoot gunShoot)
        {
            lock (locker)
            {
                bulletId = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                GunShoot g = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0, gunShoot.fishId);
                SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());
                return bulletId;
            }
        }

        public void OnRequestLeaveTable()
        {
            Debug.Log("Leave Table");
            // Leave request: in-game group "2", action "3", with no arguments.
            SendSocketRequestData("2", "3");
        }

        public void UpdateGunType(GunTypeChanged gunChanged)
        {
            // Sends in-game action 6 with no arguments, so the values in gunChanged do not reach
            // the server.
            SendSocketRequestData("2", "6");
        }

        public void UpdateGunMove(GunMove gunMove)
        {
        }

        #endregion
        protected void UpdateConnectionRespondTime(double range)
        {
        }

        /// <summary>
        /// Each connector is notified first, then the controller is told to disconnect. Because the
        /// controller is also in connectorList, it gets both calls. Connectors must not Unregister
        /// during this callback, since changing the list inside the foreach throws.
        /// </summary>
        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            foreach (IConnector con in connectorList)
            {
                // For connectors that are Unity objects, Equals(null) uses Unity's overridden
                // equality, so destroyed ones are skipped.
                if (!con.Equals(null))
                {
                    Debug.Log("<color=orange>We're going to disconnect</color>");
                    con.OnConnectionClosed(type, gameState);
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
            Debug.Log("<color=cyan>On Login Failed</color>");
            debugText.text = "Login Fail...";
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        /// <summary>
        /// A reconnect attempt already moves the controller to its disconnected state, before the
        /// outcome is known.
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
        /// Logs the seconds since the last OnSuspend, then sends the controller back to the lobby.
        /// Without a prior suspend, dateTimeDc is DateTime.MinValue and the logged value is very
        /// large.
        /// </summary>
        public override void OnRequestReconnect()
        {
            

            var result = System.DateTime.Now.Subtract(dateTimeDc);
            Debug.Log(result.TotalSeconds);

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
        /// Ping-pong is started only after verification. OnReconnectSuccess restarts it the same
        /// way.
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
        /// Ping-pong is stopped with false before the connectors are notified. CleanUp uses true
        /// instead.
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

        /// <summary>
        /// The order matters. Ping-pong stops first, then the leave request goes out while the
        /// socket is still open. Only then does the socket close as a user-initiated disconnect,
        /// and finally this object is destroyed.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);

            OnRequestLeaveTable();

            if(socketManager != null) socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);

            // Uses Unity's overloaded null check, which also treats an already destroyed object as
            // null.
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }

        //==============Simulation===============
        private void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// Set by ChangeWeaponType and reapplied by SimulateSwFire after a super weapon shot.
        /// </summary>
        int lastUseWeapon = 1;

        /// <summary>
        /// Shows the shot, then switches this player's gun back to the last weapon chosen with
        /// ChangeWeaponType.
        /// </summary>
        public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }

        /// <summary>
        /// Candidate types for one-member groups in SimulateInit. Indices are drawn from 1 up to
        /// the last, so the first entry is not picked.
        /// </summary>
        int[] singleGroup =
        {
            1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14
        };

        /// <summary>
        /// There are two independent paths. A weaponId above 3 kills every hit target except 201
        /// and 202. Separately, a draw of 1 from 0 to 4 (one in five) kills the first hit target.
        /// Payouts are betValue times 1 to 9, since the integer Random.Range excludes its upper
        /// bound. Every hit id must be in fishDict, and the second path needs at least one hit.
        /// </summary>
        private void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
        {
            int rand = Random.Range(0, 5);

            bool isAwardFish = weaponId > 3 ? true : false;
            if (isAwardFish)
            {
                List<TargetObject.TargetInfo> fishDeathInfoList = new List<TargetObject.TargetInfo>();
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    if (hittedFish[i] != 201 && hittedFish[i] != 202)
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        fishDict[hittedFish[i]].setPayout(betValue * Random.Range(1, 10));
                        fishDeathInfoList.Add(fishDict[hittedFish[i]]);
                    }
                    // This runs once per hit, each time with the list so far. Hits [3, 7] with
                    // weapon 4 report [3] and then [3, 7].
                    gameHandler.UpdateFishDeath(_id, 1, _credit, fishDeathInfoList.ToArray());
                }
            }

            if (rand == 1)
            {
                FishDeathInfo fishDeathInfo = new FishDeathInfo(_id, hittedFish[0], _betAmountArray[_betAmountIndex] * Random.Range(1, 21));
                FishSfxController fishSFXControl = FindObjectOfType<FishSfxController>();

                //Directly use fishDict without calling Instantiate or New, check if fish module already have the refrrence of the object
                TargetObject.TargetInfo fish = fishDict[hittedFish[0]];
                fish.thisFishDeath();
                fish.setPayout(betValue * Random.Range(1, 10));

                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { fish });

                // Hitting target 201 switches this player to weapon 4, and 202 to weapon 5.
                if (hittedFish[0] == 201 || hittedFish[0] == 202)
                {
                    int weapon = hittedFish[0] == 201 ? 4 : (hittedFish[0] == 202 ? 5 : 0);
                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, weapon));
                }


            }
        }

        /// <summary>
        /// Waits timeDelta seconds, sends the round info, then schedules the next step, forming a
        /// loop. SimulateInit starts it at (2,1) after 2 seconds. From there (2,2) follows after
        /// 60, (1,1) at once, (2,0) after 5, and (2,0) rebuilds the round through SimulateInit,
        /// which starts the cycle again.
        /// </summary>
        private IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta){
            yield return new WaitForSeconds(timeDelta);

            RoundUpdate tempRound = new RoundUpdate(roundIndex, roundPhase);
            gameHandler.UpdateRoundInfo(tempRound);
            if(roundIndex == 2 && roundPhase == 0)
            {
                SimulateInit();
            }else if(roundIndex == 2 && roundPhase == 1)
            {
                StartCoroutine(CountDown(2, 2, 60));
            }else if(roundIndex == 2 && roundPhase == 2)
            {
                StartCoroutine(CountDown(1, 1, 0));
            }
            else if (roundIndex == 1 && roundPhase == 1)
            {
                StartCoroutine(CountDown(2, 0, 5));
            }
        }

        /// <summary>
        /// Builds 100 random targets plus four special ones, seats this player at seat 1, starts
        /// the round countdown and resets the bet index. Each call replaces fishDict and game.
        /// Member ids run sequentially across all groups, starting at 0.
        /// </summary>
        private void SimulateInit()
        {
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();

            game = new Game(1, Random.Range(1, 4), 60, 0);
            FishGameInfo.Init();
            List<TargetObject> _Test = new List<TargetObject>();
            int id = 0;
            for (int i = 0; i < 100; i++)
            {
                // Draws from 0 to 9. Anything other than 2, 3 or 4 becomes group 1, so group 1
                // comes up about 70% of the time.
                int rand = Random.Range(0, 10);
                if(rand != 2 && rand != 3 && rand != 4)
                {
                    rand = 1;
                }

                // The integer Random.Range excludes its upper bound, so names run from L0 to L499,
                // start times from 0 to 59 and the last argument from 10 to 19.
                _Test.Add(new TargetObject(rand, "L" + Random.Range(0, 500), Vector2.zero, Random.Range(0, 60), Random.Range(10, 20)));

                // Groups 2 and 3 fill four and three slots by hand, so their groupInfo entries
                // must be at least 4 and 3.
                int targetLength = FishGameInfo.groupInfo[rand];
                TargetObject.TargetInfo[] infoL = new TargetObject.TargetInfo[targetLength];
                if (rand == 1)
                {
                    infoL[0] = new TargetObject.TargetInfo(id, singleGroup[Random.Range(1, singleGroup.Length)], 10);
                    fishDict.Add(id, infoL[0]);
                    id++;
                }
                else if (rand == 2)
                {
                    infoL[0] = new TargetObject.TargetInfo(id, 1, 10);
                    fishDict.Add(id, infoL[0]);
                    id++;

                    infoL[1] = new TargetObject.TargetInfo(id, 1, 10);
                    fishDict.Add(id, infoL[1]);
                    id++;

                    infoL[2] = new TargetObject.TargetInfo(id, 1, 10);
                    fishDict.Add(id, infoL[2]);
                    id++;

                    infoL[3] = new TargetObject.TargetInfo(id, 1, 10);
                    fishDict.Add(id, infoL[3]);
                    id++;
                }
                else if (rand == 3)
                {
                    infoL[0] = new TargetObject.TargetInfo(id, 2, 10);
                    fishDict.Add(id, infoL[0]);
                    id++;

                    infoL[1] = new TargetObject.TargetInfo(id, 2, 10);
                    fishDict.Add(id, infoL[1]);
                    id++;

                    infoL[2] = new TargetObject.TargetInfo(id, 1, 10);
                    fishDict.Add(id, infoL[2]);
                    id++;
                }
                else if (rand == 4)
                {
                    for (int j = 0; j < targetLength; j++)
                    {
                        infoL[j] = new TargetObject.TargetInfo(id, 8, 10);
                        fishDict.Add(id, infoL[j]);
                        id++;
                    }
                }

                _Test[i].SetTargetInfo(infoL);
            }


            // Map 2 uses prefix "D" with type 21 and map 3 uses "T" with type 22. Any other map
            // keeps "C" with type 20. The four special targets are named prefix1 to prefix4, for
            // example D1 to D4.
            string targetString = "C";
            int specialTargetType = 20;

            if (game.mapId == 2)
            {
                targetString = "D";
                specialTargetType = 21;
            }
            else if(game.mapId == 3)
            {
                targetString = "T";
                specialTargetType = 22;
            }


            _Test.Add(new TargetObject(1, targetString + 1, Vector2.zero, Random.Range(0, 60), 25));
            int length = FishGameInfo.groupInfo[1];
            TargetObject.TargetInfo[] info = new TargetObject.TargetInfo[length];
            // The ids of the special members continue the sequence but are not added to fishDict.
            for (int j = 0; j < length; j++)
            {
                info[j] = new TargetObject.TargetInfo(id, specialTargetType, 10);
                id++;
            }
            _Test[100].SetTargetInfo(info);



            _Test.Add(new TargetObject(1, targetString + 2, Vector2.zero, Random.Range(0, 60), 25));
            info = new TargetObject.TargetInfo[length];
            for (int j = 0; j < length; j++)
            {
                info[j] = new TargetObject.TargetInfo(id, specialTargetType, 10);
                id++;
            }
            _Test[101].SetTargetInfo(info);



            _Test.Add(new TargetObject(1, targetString + 3, Vector2.zero, Random.Range(0, 60), 25));
            info = new TargetObject.TargetInfo[length];
            for (int j = 0; j < length; j++)
            {
                info[j] = new TargetObject.TargetInfo(id, specialTargetType, 10);
                id++;
            }
            _Test[102].SetTargetInfo(info);



            _Test.Add(new TargetObject(1, targetString + 4, Vector2.zero, Random.Range(0, 60), 25));
            info = new TargetObject.TargetInfo[length];
            for (int j = 0; j < length; j++)
            {
                info[j] = new TargetObject.TargetInfo(id, specialTargetType, 10);
                id++;
            }
            _Test[103].SetTargetInfo(info);



            List<GunInfo> _normalGun = new List<GunInfo>();
            _normalGun.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
            _normalGun.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
            _normalGun.Add(new GunInfo(2, "VipGun", 0.15f, 2));


            List<SeatInfo> _seatInfo = new List<SeatInfo>();
            // The literal 1 given to InitGame and assigned to _id afterwards keeps this player's
            // id and seat consistent.
            _playerSeatNum = 1;
            int betAmount = 250;
            //SeatInfo(int seatId, int playerId, string nickname, int avatarId, double credit, double betAmount, int 	gunType)
            gameHandler.InitGame(game, _Test, _seatInfo, 1);
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1",0,1234567, 0f, betAmount), _playerSeatNum);
            StartCoroutine(CountDown(2, 1, 2));
            _id = 1;
            // This replaces the 12-entry default with 9 entries. 250 is not among them, so the
            // search leaves the index at 0, a bet of 10.
            _betAmountArray = new int[]{10, 20, 50, 100, 150, 200, 300, 500, 1000 };
            _betAmountIndex = 0;
            for (int i = 0; i < _betAmountArray.Length; i++)
            {
                if (_betAmountArray[i] == betAmount)
                {
                    _betAmountIndex = i;
                    break;
                }
            }
            gameHandler.PlayerChangeBetAmount(0);

        }

        #region Methods
        /// <summary>
        /// Super weapon targets use ids 9999 to 10008, one per loop slot.
        /// </summary>
        int 	swStartingId = 9999;
        /// <summary>
        /// Upper bound in seconds of the random delay before each super weapon spawn.
        /// </summary>
        private float swSpawnManTime = 5f;
        /// <summary>
        /// Each spawn slot lasts this many seconds in total.
        /// </summary>
        private float swSpawnInterval = 30f;
        private int roomMul = 2;


        /// <summary>
        /// Runs ten slots of 30 seconds each. Each slot waits a random delay, then on two of three
        /// draws builds a single-member target of type 201 or 202. After sending the object it
        /// waits out the rest of the slot. The start time passed is (delay + 5) + slot × 30, so
        /// slot 2 with a delay of 3 gives 68.
        /// </summary>
        IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();

            for (int i = 0; i < 10; i++)
            {
                float spawnTime = Random.Range(swSpawnMinTime, swSpawnManTime);
                yield return new WaitForSeconds(spawnTime); 

                int rand = Random.Range(0, 3);

                if (rand == 0)
                {
                    obj = new TargetObject(1, "S" + Random.Range(0,2), new Vector2(0, -Random.Range(3f, 5f)), (spawnTime + 5f) + i * swSpawnInterval, 20);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[]{new TargetObject.TargetInfo(swStartingId + i, 201, 40)});
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (rand == 1)
                {
                    obj = new TargetObject(1, "S" + Random.Range(0, 2), new Vector2(0, -Random.Range(3.5f, 4.5f)), (spawnTime + 5f) + i * swSpawnInterval, 10);
                    obj.SetTargetInfo( new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 202, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }

                swIdList.Add(swStartingId + i);
                gameHandler.ReceiveSwObj(obj);


                yield return new WaitForSeconds(swSpawnInterval - spawnTime);
            }
        }


        #endregion

        /// <summary>
        /// Only target type 203 maps to a special weapon, with value 6. Every other type gives -1.
        /// </summary>
        private int VarifyIsSpecialWeapon(int fishType){
            if(fishType == 203){
                return 6;
            }
            return -1;
        }


        /// <summary>
        /// Moves the index and clamps it to the array. With the 12-entry default, index 10 plus 5
        /// clamps to 11, a bet of 10000. After SimulateInit the array has 9 entries, so the top is
        /// 1000.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            _betAmountIndex += changeValue;

            if(_betAmountIndex < 0)
            {
                _betAmountIndex = 0;
            }
            else if(_betAmountIndex >= _betAmountArray.Length)
            {
                _betAmountIndex = _betAmountArray.Length - 1;
            }

            gameHandler.UpdateBetAmount(_id, _betAmountArray[_betAmountIndex]);
        }
        
        /// <summary>
        /// The default bet table. SimulateInit replaces it with a shorter one.
        /// </summary>
        private int[] _betAmountArray = {10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000};

        /// <summary>
        /// Starting from 0, the first call gives 1, and after that 1 becomes 2, 2 becomes 3 and 3
        /// becomes 1. The change is sent with _playerSeatNum, while SimulateSwFire uses _id.
        /// </summary>
        public void ChangeWeaponType()
        {
			Debug.Log("Change Gun Type Func Called");
            if (_weaponIndex >= 3)
            {
                _weaponIndex = 1;
            }
            else
            {
                _weaponIndex += 1;
            }

            lastUseWeapon = _weaponIndex;
            gameHandler.UpdateAllGunType(new GunTypeChanged(_playerSeatNum, _weaponIndex));
        }

        /// <summary>
        /// Records the suspend time so OnRequestReconnect can log how long the app was away.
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
	}
}
