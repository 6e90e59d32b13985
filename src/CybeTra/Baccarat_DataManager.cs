// Project class (was missing): the baccarat game-server session: sends the player's requests and turns server messages into table events.
using System.Collections.Generic;
using CybeTra.Game;
using CybeTra.Lobby;
using RalmeNo.Common.Connection;
using RalmeNo.Common.Data;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CybeTra
{
    /// <summary>
    /// Lives from the baccarat lobby scene to the end of the game (kept across scene loads, one
    /// instance). GameImpl gets the ticket from the host, then the socket session starts.
    ///
    /// Requests (id, actionId, eventData): 1,1 join [tableId]; 1,2 table list; 2,1 bet
    /// ["[banker,player,tie,playerPair,bankerPair]"]; 2,2 undo the last bet; 2,3 leave the table;
    /// 2,4 chat [message].
    /// Server messages: 0,1 connected [id, username, credit, avatarLink, personalMsg]; 0,3 credit
    /// [credit]; 1,1 table list [tables]; 1,2 table update [table]; 1,3 join refused [reason];
    /// 2,1 table snapshot {table}; 2,2 player sits {player}; 2,3 player leaves [seatId]; 2,4 new
    /// game [changeCard, remainingCard, roundName, cutCard, shuffleValue]; 2,5 betting opens
    /// [seconds, roundName]; 2,6 bet [playerId, seatId, betList, actionType, credit, totals];
    /// 2,7 no more bets; 2,8 show hand [hand, results, history, highestBanker, highestPlayer,
    /// topSeat]; 2,9 round reset [players, topWinName, topWinSeat, topWinRate, topWinAvatar];
    /// 2,10 chat [message].
    /// Table events wait in a queue, from the table's snapshot on, until the table scene's
    /// Baccarat_GameController registers.
    /// </summary>
    public class Baccarat_DataManager : DataManager
    {
        /// <summary>
        /// The single kept manager. Start checks against it so that only the kept copy looks up the
        /// host and opens a session.
        /// </summary>
        private static Baccarat_DataManager instance;

        /// <summary>
        /// Loaded when a join is refused; isLoginScene also compares the active scene against this
        /// name.
        /// </summary>
        [SerializeField] private string lobbySceneName = "SM_TB_Baccarat_Lobby";
        /// <summary>
        /// Loaded by OnRequestJoinTable right after the join request is sent.
        /// </summary>
        [SerializeField] private string tableSceneName = "SM_TB_Baccarat_Game";
        /// <summary>
        /// Ticket used when the scene has no host (GameMetadata) object.
        /// </summary>
        [SerializeField] private string standaloneTicket = string.Empty;

        /// <summary>
        /// Views that registered through Register. Lobbies filters the lobby views from it, and
        /// NotifyClosed reaches every entry.
        /// </summary>
        private readonly List<IConnector> connectorList = new List<IConnector>();
        /// <summary>
        /// Raw id-2 messages held while no controller is registered. They are cleared on join,
        /// leave and refusal, and replayed in arrival order by Register.
        /// </summary>
        private readonly List<JSONNode> pendingTableMessages = new List<JSONNode>();
        /// <summary>
        /// Null whenever the table scene's controller has not registered or has been dropped. Id-2
        /// messages are then queued or discarded instead of handled.
        /// </summary>
        private Baccarat_GameController gameController;
        private GameImpl gameImpl;

        /// <summary>
        /// Set by the 0,1 message and cleared by OnDisconnect and ForceDisconnect. It decides
        /// whether a leave request is sent and whether Register passes the cached player data to a
        /// newly registered view.
        /// </summary>
        private bool connected;
        private long playerId;
        private string username = string.Empty;
        /// <summary>
        /// Kept current from several messages: 0,3, the player's own seat in 2,2, the player's own
        /// bet in 2,6, and the player's own result in 2,8.
        /// </summary>
        private double credit;
        private string avatarLink = string.Empty;
        private string personalMsg = string.Empty;
        /// <summary>
        /// 0 means no table. It is set when a join is requested, overwritten by the snapshot's
        /// table number, and reset on leave, refusal and reconnect. Messages are queued only while
        /// it is non-zero.
        /// </summary>
        private int currentTableId;

        public bool IsConnected { get { return connected; } }
        public long PlayerId { get { return playerId; } }
        public string Username { get { return username; } }
        public double Credit { get { return credit; } }
        public int CurrentTableId { get { return currentTableId; } }

        /// <summary>
        /// Makes ForceDisconnect run its teardown only once, even when called again before the
        /// object is gone.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The manager brought from an earlier scene stays; the lobby scene's own copy goes at once,
        /// so FindObjectOfType finds the live one.
        /// </summary>
        private void Awake()
        {
            Baccarat_KeptObject.Keep(ref instance, this);
        }

        private void Start()
        {
            // A copy that is not the kept instance stops here, so it never connects a second
            // session.
            if (instance != this)
            {
                return;
            }
            // When gameImpl.InitGame(this) returns false and a standaloneTicket is set, the
            // manager connects itself to gameImpl's url and port with that ticket. With no ticket
            // it does nothing further.
            gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl == null)
            {
                Debug.LogError("Baccarat: no GameImpl in the scene");
                return;
            }
            if (!gameImpl.InitGame(this) && !string.IsNullOrEmpty(standaloneTicket))
            {
                InitGame(gameImpl.url, gameImpl.port, standaloneTicket);
            }
        }

        private void OnDestroy()
        {
            Baccarat_KeptObject.Release(ref instance, this);
        }

        #region Connection
        /// <summary>
        /// Stores ip, port, the token (in dtk) and url in the base fields before connecting.
        /// OnConnectSocketFailed later logs ip and port.
        /// </summary>
        public void InitGame(string ip, int port, string token)
        {
            this.ip = ip;
            this.port = port;
            dtk = token;
            url = ip;
            socketManager.ConnectSocket(ip, port, token);
        }

        /// <summary>
        /// Only dtk is stored here; ip and port go straight to the socket manager.
        /// </summary>
        public void ReconnectToGame(string ip, int port, string token)
        {
            dtk = token;
            socketManager.ReconnectSocket(ip, port, token);
        }

        /// <summary>
        /// Leaves the table, closes the session and removes the manager (the player leaves baccarat).
        /// </summary>
        public void ForceDisconnect()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            // The leave request goes out only while the session is up. Then ping-pong stops, the
            // socket closes as user-initiated, the views are forgotten, and the object is
            // destroyed; OnDestroy then releases instance.
            if (connected)
            {
                SendSocketRequestData("2", "3");
            }
            connected = false;
            DisablePingPong(true);
            socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            // Emptying the list first leaves NotifyClosed with no view to reach after this point.
            connectorList.Clear();
            Destroy(gameObject);
        }
        #endregion

        #region Requests
        public void OnRequestTableList()
        {
            // The answer arrives as the 1,1 message and is passed to every lobby and the
            // controller.
            SendSocketRequestData("1", "2");
        }

        /// <summary>
        /// Asks for a seat at the table and opens the table scene; the table's events wait until
        /// the scene is up.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            // When switching from one table to another, the current controller is told first. Its
            // reference is then dropped so that its later Unregister changes nothing.
            if (gameController != null)
            {
                gameController.OnRequestJoinTable();
            }
            // The table id is set before the request goes out. This way the new table's 2,1
            // snapshot, which needs a non-zero id, is queued rather than discarded.
            currentTableId = tableId;
            pendingTableMessages.Clear();
            gameController = null;
            SendSocketRequestData("1", "1", tableId.ToString());
            // Messages that arrive before the new scene's controller runs Start wait in
            // pendingTableMessages.
            SceneManager.LoadScene(tableSceneName);
        }

        /// <summary>
        /// Leaves the table; with no table joined (the lobby's leave) the player leaves baccarat,
        /// as Landscape_LeaveLobbyView does.
        /// </summary>
        public void OnRequestLeaveTable()
        {
            // A table id of 0 means the leave came from the lobby. Unity destroys the object only
            // at the end of the frame, so gameImpl can still be used after ForceDisconnect.
            if (currentTableId == 0)
            {
                ForceDisconnect();
                gameImpl.BackToOneS();
                return;
            }
            // State is reset before the request. Any table messages that arrive afterwards find no
            // controller and a table id of 0, so they are discarded rather than queued. No scene
            // is loaded here.
            pendingTableMessages.Clear();
            gameController = null;
            currentTableId = 0;
            SendSocketRequestData("2", "3");
        }

        /// <summary>
        /// betList holds this action's amounts: banker, player, tie, player pair, banker pair.
        /// </summary>
        public void OnRequestPlaceBet(int[] betList)
        {
            SendSocketRequestData("2", "1", (object)betList);
        }

        public void OnRequestUndoBet()
        {
            SendSocketRequestData("2", "2");
        }

        public void OnRequestSendMessage(string message)
        {
            SendSocketRequestData("2", "4", message);
        }
        #endregion

        #region Connectors
        /// <summary>
        /// Adds each connector only once. A lobby that registers after 0,1 has arrived still gets
        /// the cached player data and triggers a fresh table list request.
        /// </summary>
        public override void Register(IConnector connector)
        {
            if (!connectorList.Contains(connector))
            {
                connectorList.Add(connector);
            }
            Baccarat_LobbyMainView lobby = connector as Baccarat_LobbyMainView;
            if (lobby != null && connected)
            {
                lobby.OnReceiveSystemConnected(playerId, username, credit);
                OnRequestTableList();
            }
            Baccarat_GameController controller = connector as Baccarat_GameController;
            if (controller != null)
            {
                // The controller becomes the target of every id-2 message from here on. It first
                // receives the cached connected data, then the queued messages.
                gameController = controller;
                if (connected)
                {
                    controller.OnReceiveSystemConnected(playerId, username, credit, avatarLink, personalMsg);
                }
                // The queue is copied and cleared before the replay. Messages are then handled
                // directly instead of re-queued, and a handler that clears or changes the queue
                // cannot disturb the loop.
                List<JSONNode> pending = new List<JSONNode>(pendingTableMessages);
                pendingTableMessages.Clear();
                foreach (JSONNode message in pending)
                {
                    HandleTableMessage(message);
                }
            }
        }

        public override void Unregister(IConnector connector)
        {
            connectorList.Remove(connector);
            // The reference is cleared only when it still points to this connector, so a
            // controller from an earlier scene that unregisters late leaves the current one in
            // place.
            if (ReferenceEquals(connector, gameController))
            {
                gameController = null;
            }
        }

        /// <summary>
        /// Returns a new list on each call, so views that register or unregister during a broadcast
        /// do not change the list being iterated.
        /// </summary>
        private List<Baccarat_LobbyMainView> Lobbies()
        {
            List<Baccarat_LobbyMainView> lobbies = new List<Baccarat_LobbyMainView>();
            foreach (IConnector connector in connectorList)
            {
                Baccarat_LobbyMainView lobby = connector as Baccarat_LobbyMainView;
                if (lobby != null)
                {
                    lobbies.Add(lobby);
                }
            }
            return lobbies;
        }
        #endregion

        #region Server messages
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            JSONNode json = JSON.Parse(data);
            if (json == null)
            {
                return;
            }
            // id and actionId are compared as text, so for example "10" and "1" are different
            // actions.
            string id = json["id"];
            string actionId = json["actionId"];
            JSONNode eventData = json["eventData"];

            if (id == "0")
            {
                if (actionId == "1")
                {
                    connected = true;
                    // The id is read as a double and truncated to long; for example, 12345.0
                    // becomes 12345.
                    playerId = (long)eventData[0].AsDouble;
                    username = eventData[1].Value;
                    credit = eventData[2].AsDouble;
                    avatarLink = eventData[3].Value;
                    personalMsg = eventData[4].Value;
                    // Every lobby and the controller, if registered, get the same connected data;
                    // Register repeats it for views that arrive later.
                    foreach (Baccarat_LobbyMainView lobby in Lobbies())
                    {
                        lobby.OnReceiveSystemConnected(playerId, username, credit);
                    }
                    if (gameController != null)
                    {
                        gameController.OnReceiveSystemConnected(playerId, username, credit, avatarLink, personalMsg);
                    }
                }
                else if (actionId == "3")
                {
                    // A credit update replaces the cached credit before it is passed on, so later
                    // registrations see the new value.
                    credit = eventData[0].AsDouble;
                    foreach (Baccarat_LobbyMainView lobby in Lobbies())
                    {
                        lobby.UpdateCredit(credit);
                    }
                    if (gameController != null)
                    {
                        gameController.OnPlayerCreditUpdate(credit);
                    }
                }
            }
            else if (id == "1")
            {
                if (actionId == "1")
                {
                    List<Baccarat_LobbyTableData> tables = Baccarat_LobbyTableData.ParseList(eventData);
                    foreach (Baccarat_LobbyMainView lobby in Lobbies())
                    {
                        lobby.OnReceiveTableList(tables);
                    }
                    if (gameController != null)
                    {
                        gameController.OnReceiveTableList(tables);
                    }
                }
                else if (actionId == "2")
                {
                    // A table update carries a single table at eventData[0], parsed the same way
                    // as list entries.
                    Baccarat_LobbyTableData table = new Baccarat_LobbyTableData();
                    table.InitLobbyTableData(eventData[0]);
                    foreach (Baccarat_LobbyMainView lobby in Lobbies())
                    {
                        lobby.OnReceiveTableUpdate(table);
                    }
                    if (gameController != null)
                    {
                        gameController.OnReceiveTableUpdate(table);
                    }
                }
                else if (actionId == "3")
                {
                    // A refusal drops any queued messages and the controller reference, resets the
                    // table id, and returns to the lobby scene. The reason is only logged.
                    Debug.LogWarning("Baccarat: join refused: " + eventData[0].Value);
                    pendingTableMessages.Clear();
                    gameController = null;
                    currentTableId = 0;
                    SceneManager.LoadScene(lobbySceneName);
                }
            }
            else if (id == "2")
            {
                if (gameController == null)
                {
                    // Only the events of the table being joined are kept for the table scene:
                    // from its snapshot (2,1) on; events of a table just left come before it.
                    if (currentTableId != 0 && (pendingTableMessages.Count > 0 || actionId == "1"))
                    {
                        // For example, with currentTableId 7 and an empty queue, a 2,5 message is
                        // discarded. A 2,1 snapshot is queued, and every id-2 message after it is
                        // queued too, until Register replays them.
                        pendingTableMessages.Add(json);
                    }
                    return;
                }
                HandleTableMessage(json);
            }
        }

        /// <summary>
        /// Requires gameController to be set. It is called only from the id-2 branch once a
        /// controller exists, and from Register's replay.
        /// </summary>
        private void HandleTableMessage(JSONNode json)
        {
            string actionId = json["actionId"];
            JSONNode eventData = json["eventData"];
            switch (actionId)
            {
                case "1":
                    {
                        Baccarat_GameTableData tableData = new Baccarat_GameTableData();
                        tableData.InitTableData(eventData);
                        // The snapshot's table number replaces the id that was requested.
                        currentTableId = tableData._tableNumber;
                        gameController.OnReceiveTableInitData(tableData);
                        break;
                    }
                case "2":
                    {
                        Baccarat_GamePlayerData playerData = new Baccarat_GamePlayerData();
                        playerData.InitPlayerData(eventData);
                        // When the seated player is this player, their seat credit becomes the
                        // cached credit.
                        if (playerData._playerId == playerId)
                        {
                            credit = playerData._credit;
                        }
                        gameController.OnReceiveTablePlayerSit(playerData);
                        break;
                    }
                case "3":
                    gameController.OnReceivePlayerSitOut(eventData[0].AsInt);
                    break;
                case "4":
                    gameController.OnReceiveNewGame(eventData[0].AsBool, eventData[1].AsInt, eventData[2].Value, eventData[3].Value, eventData[4].AsInt);
                    break;
                case "5":
                    gameController.OnReceiveBetRound(eventData[0].AsInt, eventData[1].Value);
                    break;
                case "6":
                    {
                        // The player id is read as an int and widened for the comparison with the
                        // long playerId. mine is true only for this player's own bets.
                        int betPlayerId = eventData[0].AsInt;
                        double betCredit = eventData[4].AsDouble;
                        if (betPlayerId == playerId)
                        {
                            credit = betCredit;
                        }
                        // Ints always gives five slots, so both the bet list and the totals reach
                        // the views as fixed five-entry arrays.
                        gameController.OnReceivePlayerBet(betPlayerId, eventData[1].AsInt, Ints(eventData[2]), eventData[3].AsInt, betCredit, Ints(eventData[5]), betPlayerId == playerId);
                        break;
                    }
                case "7":
                    gameController.OnReceiveEndGame();
                    break;
                case "8":
                    {
                        Baccarat_ShowHandData showHand = new Baccarat_ShowHandData();
                        showHand.InitResult(eventData[0]);
                        List<Baccarat_GamePlayerResultData> results = new List<Baccarat_GamePlayerResultData>();
                        JSONArray resultArray = eventData[1].AsArray;
                        // The loop also runs safely when eventData[1] is not an array; results is
                        // then empty.
                        for (int i = 0; resultArray != null && i < resultArray.Count; i++)
                        {
                            Baccarat_GamePlayerResultData result = new Baccarat_GamePlayerResultData();
                            result.InitPlayerResult(resultArray[i]);
                            if (result.playerId == playerId)
                            {
                                // This player's gameBalance from the round result becomes the
                                // cached credit before the views see the hand.
                                credit = result.gameBalance;
                            }
                            results.Add(result);
                        }
                        Baccarat_HistoryData history = new Baccarat_HistoryData();
                        history.InitHistoryData(eventData[2]);
                        // highestBanker and highestPlayer are passed as lists of whatever length
                        // the server sent, unlike the five-slot bet arrays.
                        gameController.OnReceiveShowHand(showHand, results, history, IntList(eventData[3]), IntList(eventData[4]), eventData[5].AsInt);
                        break;
                    }
                case "9":
                    {
                        List<Baccarat_GamePlayerData> players = Baccarat_GamePlayerData.ParseList(eventData[0]);
                        gameController.OnReceiveTableReset(players, eventData[1].Value, eventData[2].AsInt, eventData[3].AsFloat, eventData[4].Value);
                        break;
                    }
                case "10":
                    gameController.OnReceiveMessage(eventData[0].Value);
                    break;
                // Unknown actions are logged and otherwise ignored; no view is called.
                default:
                    Debug.LogWarning("Baccarat: unknown table message " + actionId);
                    break;
            }
        }

        /// <summary>
        /// Always returns exactly five values: extra entries are dropped and missing ones stay 0.
        /// For example, [100,0,50] becomes [100,0,50,0,0], and a seven-entry array keeps its first
        /// five.
        /// </summary>
        private static int[] Ints(JSONNode node)
        {
            List<int> list = IntList(node);
            int[] values = new int[5];
            for (int i = 0; i < list.Count && i < values.Length; i++)
            {
                values[i] = list[i];
            }
            return values;
        }

        /// <summary>
        /// A null node, or one that yields no array, gives an empty list. Each element is converted
        /// with AsInt.
        /// </summary>
        private static List<int> IntList(JSONNode node)
        {
            List<int> list = new List<int>();
            JSONArray array = node == null ? null : node.AsArray;
            for (int i = 0; array != null && i < array.Count; i++)
            {
                list.Add(array[i].AsInt);
            }
            return list;
        }
        #endregion

        #region Socket events
        protected override bool isLoginScene()
        {
            // True only while the active scene is the lobby scene named in lobbySceneName.
            return SceneManager.GetActiveScene().name == lobbySceneName;
        }

        public override void OnSuspend()
        {
        }

        /// <summary>
        /// A dropped session asks the host for a new ticket; it comes back through ReconnectToGame.
        /// </summary>
        public override void OnRequestReconnect()
        {
            // gameImpl is null when Start found no GameImpl; then no new ticket is requested.
            if (gameImpl != null)
            {
                gameImpl.RequestNewToken();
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
        }

        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            Debug.LogWarning("Baccarat: login failed " + typeId);
        }

        public override void OnConnectingSocket()
        {
        }

        public override void OnConnectSocketFailed()
        {
            Debug.LogWarning("Baccarat: could not connect to " + ip + ":" + port);
            // A failed connect is reported to every view as DIS_SERVER.
            NotifyClosed(GSConnectionErrorType.DIS_SERVER);
        }

        public override void OnConnectSocketSuccess()
        {
        }

        public override void OnVerifying()
        {
        }

        public override void OnVerifyFailed()
        {
            // A failed verification is reported to every view as ERROR_GS_VERI.
            NotifyClosed(GSConnectionErrorType.ERROR_GS_VERI);
        }

        public override void OnVerifySuccess()
        {
            // Ping-pong starts only once the session is verified; OnReconnectSuccess starts it
            // again.
            EnabledPingPong();
        }

        public override void OnReconnecting()
        {
            if (gameController != null)
            {
                gameController.OnReconnecting();
            }
        }

        public override void OnReconnectFail()
        {
            if (gameController != null)
            {
                gameController.OnReconnectFailed();
            }
        }

        public override void OnReconnectSuccess()
        {
            // The controller reference and the table id are cleared before the controller is told.
            // Table messages arriving afterwards then find no controller and a table id of 0, so
            // they are discarded instead of reaching the old table's views.
            EnabledPingPong();
            if (gameController != null)
            {
                Baccarat_GameController controller = gameController;
                gameController = null;
                currentTableId = 0;
                controller.OnReconnectSuccess();
            }
        }

        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            // The cached connected flag is cleared, so Register stops passing the player data and
            // ForceDisconnect sends no leave request.
            DisablePingPong(false);
            connected = false;
            NotifyClosed(typeId);
        }

        private void NotifyClosed(GSConnectionErrorType typeId)
        {
            // Iterates a copy, so views that unregister inside OnConnectionClosed do not change
            // the list being walked. Null entries are skipped.
            foreach (IConnector connector in new List<IConnector>(connectorList))
            {
                if (connector != null)
                {
                    connector.OnConnectionClosed(typeId, GSGameState.Disconnected);
                }
            }
        }
        #endregion
    }
}
