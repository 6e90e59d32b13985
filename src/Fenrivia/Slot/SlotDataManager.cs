/*
 * Connects the player's slot client to the game server, keeps a list of registered connectors and
 * sends parsed server messages to a BaseController found in the scene. InitGame stores the host
 * and port it connected with, and ReconnectToGame reuses both, so InitGame has to run first.
 * Connection callbacks toggle ping-pong and clear loginSuccess, and failures are reported to
 * gameImpl with numeric error codes. A disconnect also tears the manager down through CleanUp.
 * Requests are built as bracketed integer lists and sent through SendSocketRequestData.
 */
using System;
using System.Collections.Generic;
using RalmeNo.Common.Connection;
using RalmeNo.Common.Data;
using SimpleJSON;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Fenrivia.Slot
{
    public class SlotDataManager : DataManager, IDataConnect
    {
        public bool loginSuccess;

        int _id = -1;

        string _username;
        double _credit;
        string _dateTime;
        public string token;

        private GameImpl gameImpl;

        List<IConnector> connectorList = new List<IConnector>();

        /// <summary>
        /// controller receives every routed message; baseController is only set and cleared by
        /// Register and Unregister.
        /// </summary>
        BaseController controller;
        BaseController baseController;
        public bool isLocal;

        /// <summary>
        /// Holds Time.time at the last spin request, set in OnRequestSpinResult.
        /// </summary>
        public float startTimer;

        public void InitGame(string ip, int port, string token, int environment)
        {
            // Environment 2 replaces the caller's ip with a fixed host name; any other value keeps
            // the caller's ip.
            if (environment == 2)
            {
                ip = "slot.gameserver.example";
            }
            // Stored so that ReconnectToGame connects to the same host.
            url = ip;

            // The caller's port is discarded here; only the environment variable below can change
            // it.
            port = 8989;
            string standInServer = System.Environment.GetEnvironmentVariable("FENRIVIA_SLOT_SERVER"); // stand-in setting: the slot server (host:port) for every environment
            // When FENRIVIA_SLOT_SERVER is set, its first colon-separated part becomes the host
            // and its second part is parsed as the port, so "host:9000" connects on 9000; url
            // follows the new host too.
            if (!string.IsNullOrEmpty(standInServer)) { ip = standInServer.Split(':')[0]; port = int.Parse(standInServer.Split(':')[1]); url = ip; }
            // Saving the final port in the field lets ReconnectToGame reuse it.
            this.port = port;

            socketManager.ConnectSocket(ip, port, token);
        }

        public void ReconnectToGame(string ip, int port, string token)
        {
            // Both the ip and port arguments are ignored; the reconnect goes to url and this.port
            // as InitGame left them.
            socketManager.ReconnectSocket(url, this.port, token);
        }

        public void CleanUp()
        {
            // Ping-pong is stopped first, then the socket is closed with a user-initiated reason,
            // and the GameObject is destroyed last, at the end of the current frame.
            DisablePingPong(true);
            socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            Destroy(gameObject);
        }

        void Start()
        {
            // Every message handler below calls controller without a null check, so a
            // BaseController must be in the scene when Start runs.
            controller = FindObjectOfType<BaseController>();

            // In local mode the socket opens at once with a fixed host and session token,
            // bypassing InitGame and leaving url and this.port unchanged.
            if (isLocal)
                socketManager.ConnectSocket("172.18.9.15", 8989, "LOCAL_SESSION_TOKEN");
        }

        public override void OnCheckVersionFailed()
        {
        }

        public override void Register(IConnector connector)
        {
            // A later BaseController replaces an earlier one in baseController. The list has no
            // duplicate check, so registering the same connector twice adds it twice.
            Debug.Log(connector);
            if (connector is BaseController)
                baseController = (BaseController)(connector);

            connectorList.Add(connector);
        }

        public override void Unregister(IConnector connector)
        {
            // Connectors that are not in the list return early, so baseController is cleared only
            // when a registered connector is removed. List.Remove drops just one occurrence.
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
            else
            {
                return;
            }

            if (connector is BaseController)
                baseController = null;
        }

        public override void OnSuspend()
        {
        }

        protected override bool isLoginScene()
        {
            return false;
        }

        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            // Error codes used here: 9299 for a failed login, 9204 for a failed connect or a
            // disconnect, 9201 for an expired session and 9200 for a game lock.
            gameImpl.OnError(9299, "Login Failed.");
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        public override void OnReconnecting()
        {
            DisablePingPong(false);
            Debug.Log("<color=cyan>On Reconnecting</color>");
        }

        public override void OnVerifying()
        {
            Debug.Log("<color=cyan>On Verifying</color>");
        }

        public override void OnConnectSocketFailed()
        {
            Debug.Log("<color=cyan>On Connect Socket Fail</color>");
            gameImpl.OnError(9204, "Login Failed.");
            loginSuccess = false;
           
        }

        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");

            loginSuccess = false;
        }

        public override void OnGameLock(string gameType)
        {
            FenriviaGameId fenriviaGameType = new FenriviaGameId();
            // The server's game type is mapped through FenriviaGameId.GetGameId and shown between
            // angle brackets.
            gameImpl.OnError(9200, "Player is required to complete unfinished progress in Game : <" + fenriviaGameType.GetGameId(gameType) + ">");

        }

        public override void LoginSuccess()
        {
            Debug.Log("<color=cyan>On Login Success</color>");
        }

        public override void OnConnectSocketSuccess()
        {
            Debug.Log("<color=cyan>On Connect Socket Success</color>");
        }

        public override void OnVerifySuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Verify Success</color>");
        }

        public override void OnReconnectFail()
        {
            Debug.Log("<color=cyan>On Reconnect Fail</color>");
        }

        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            DisablePingPong(false);
            Debug.Log("<color=cyan>On Disconnect</color>");
            loginSuccess = false;

            // Session expiry reports 9201; every other disconnect reason reports 9204.
            if (typeId == GSConnectionErrorType.SESSION_EXPIRED)
            {
                gameImpl.OnError(9201, "Session Expired.");
            }
            else
            {
                gameImpl.OnError(9204, "Disconnect From Server.");
            }

            // After the error is reported, gameImpl is told to disconnect, and CleanUp closes the
            // socket and destroys this object.
            gameImpl.Disconnect();
            CleanUp();
        }

        public override void OnReconnectSuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Reconnect Success</color>");
        }

        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            JSONNode node = JSON.Parse(data);

            string cmdID = node["id"];

            // "0" goes to system handling, "2" to game handling, and any other id is ignored.
            if (cmdID == "0")
                ProcessSystemIncomingMessage(node);
            else if (cmdID == "2")
                ProcessGameIncomingMessage(node);
        }

        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];

            if (actionId == "1")
                OnReceiveSystemConnected(jsonResult);
            else if (actionId == "2")
                OnReceiveSystemPong(jsonResult);
            else if (actionId == "3")
                OnReceivePlayerUpdate(jsonResult);
            else if (actionId == "4")
            {
            }
        }

        void OnReceiveSystemPong(JSONNode jsonResult)
        {
        }

        void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            // Note the argument order: eventData[1], read as a double, goes first and
            // eventData[0], read as an int, goes second.
            controller.OnReceivePlayerUpdate(jsonResult["eventData"][1].AsDouble, jsonResult["eventData"][0].AsInt);
        }

        void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            // Payload layout is [0] id, [1] username, [2] credit, [3] date-time text. All four are
            // cached, but only the username and credit reach the controller.
            _credit = jsonResult["eventData"][2].AsDouble;
            _dateTime = jsonResult["eventData"][3];
            _username = jsonResult["eventData"][1];
            _id = jsonResult["eventData"][0].AsInt;

            controller.OnReceiveSystemConnected(_username, _credit);
        }

        private void ProcessGameIncomingMessage(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];
            // Read for every game message but used only under actionId "9": "1" is a spin result,
            // "2" free-spin info and "4" bonus info; other values are ignored.
            string eventId = jsonResult["eventData"][0][0];

            if (actionId == "1")
                OnReceiveStartGameData(jsonResult["eventData"]);
            else if (actionId == "2")
                OnReceiveChangeMode(jsonResult);
            else if (actionId == "9")
            {
                if (eventId == "1")
                {
                    OnReceiveSpinResult(jsonResult["eventData"]);
                }
                else if (eventId == "2")
                {
                    OnReceiveFreeInfo(jsonResult["eventData"]);
                }
                else if (eventId == "4")
                {
                    OnReceiveBonusInfo(jsonResult["eventData"]);
                }
            }
        }

        private void OnReceiveChangeMode(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveChangeMode : " + jsonResult);
            // Only the eventData part is handed on; the whole message is just logged.
            controller.OnReceiveChangeMode(jsonResult["eventData"]);

        }

        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            Debug.Log("onReceiveStartGameData : " + jsonResult.ToString());
            SlotSpinStartData data = new SlotSpinStartData();
            data.Init(jsonResult);

            controller.OnReceiveStartGameData(data);
        }

        void OnReceiveFreeInfo(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveFreeInfo : " + jsonResult.ToString());

            // The eventData array is passed on unparsed; the bonus handler below does the same.
            controller.OnReceiveFreeSpinInfo(jsonResult);
        }

        void OnReceiveBonusInfo(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveBonusInfo : " + jsonResult.ToString());

            controller.OnReceiveBonusInfo(jsonResult);
        }

        private void OnReceiveSpinResult(JSONNode jsonResult)
        {
            SlotSpinData spinData = new SlotSpinData();
            spinData.Init(jsonResult);

            // SlotSpinData.Init turns the eventData array into reel symbols, win lines and totals
            // before the controller gets it.
            controller.OnReceiveResponse(spinData);
        }

        public void OnRequestSpinResult(int lineNumber, int betValue, int multiplier)
        {
            // Records when the spin was requested, before the request is sent.
            startTimer = Time.time;

            // new int[1] becomes "[0]". Example: lineNumber 25, betValue 10, multiplier 1 send
            // "[0]", "[25,10,1]" and "[10]".
            SendSocketRequestData("2", "6", ConvertIntArrayToString(new int[1]), ConvertIntArrayToString(new int[] { lineNumber, betValue, multiplier }), ConvertIntArrayToString(new int[] { betValue }));

        }

        /// <summary>
        /// Appends each value and a comma, then trims the final comma and closes the bracket; null
        /// or empty input returns an empty string, not "[]".
        /// </summary>
        string ConvertIntArrayToString(int[] param1)
        {
            string param1Str = string.Empty;
            if (param1 != null && param1.Length > 0)
            {
                param1Str += "[";
                foreach (int param in param1)
                    param1Str += (param + ",");

                // Example: {3,7} builds "[3,7," and this leaves "[3,7" before "]" is added.
                param1Str = param1Str.Substring(0, param1Str.Length - 1);
                param1Str += "]";
            }

            return param1Str;
        }

        public void OnRequestFreeSpinResult(int lineNumber, int betValue, int multiplier)
        {
            Debug.Log("OnRequestFreeSpinResult");
            // Raw int arrays go to another SendSocketRequestData overload; the leading value is 1
            // where a normal spin sends 0.
            SendSocketRequestData("2", "6", new int[] { 1 }, new int[] { lineNumber, betValue, multiplier });
        }

        public void OnRequestFreeInfo()
        {
            // Same request as OnRequestFreeInfo(0).
            SendSocketRequestData("2", "6", "[" + 0 + "]");
        }

        public void OnRequestFreeInfo(int number)
        {
            SendSocketRequestData("2", "6", ConvertIntArrayToString(new int[] { number }));
        }

        public void OnRequestBonusInfo(int number)
        {
            // Produces exactly the same message as OnRequestFreeInfo(number); only the number
            // tells them apart.
            SendSocketRequestData("2", "6", ConvertIntArrayToString(new int[] { number }));
        }

        public void RequestForGamble()
        {
            // The gamble requests differ only in their first list: "[2]" here, "[0]" plus the
            // chosen number for a result, "[1]" to collect.
            SendSocketRequestData("2", "6", "[" + 2 + "]");
        }

        public void RequestGambleResult(int number)
        {
            SendSocketRequestData("2", "6", "[" + 0 + "]", ConvertIntArrayToString(new int[] { number }));
        }

        public void RequestCollectGambleReward()
        {
            SendSocketRequestData("2", "6", "[" + 1 + "]");
        }

        public override void OnRequestReconnect()
        {
        }

        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
        {
        }

        public void OnGeneralError(FenriviaErrorCode errCode, string msg)
        {
            // The enum value is cast to its underlying int and used directly as the error code.
            gameImpl.OnError((int)errCode, msg);
        }
    }
}
