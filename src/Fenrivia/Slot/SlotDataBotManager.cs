/*
 * Connects a bot client to the slot game server and hands parsed server responses to a SlotAutoBot
 * found in the scene. InitGame or ConnectSocket opens the socket. The DataManager callbacks
 * overridden here only log, toggle ping-pong or clear loginSuccess. Incoming JSON is routed by its
 * "id" and "actionId" fields, and start data, mode changes and spin results reach the bot only if
 * Start found one. Outgoing requests are built as bracketed integer lists by
 * ConvertIntArrayToString and sent through SendSocketRequestData.
 */
using System;
using System.Collections.Generic;
using Fenrivia.Slot;
using RalmeNo.Common.Connection;
using RalmeNo.Common.Data;
using SimpleJSON;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Fenrivia.Slot
{
    public class SlotDataBotManager : DataManager, IDataConnect
    {
        BaseController controller;

        public bool loginSuccess;

        int _id = -1;

        string _username;
        double _credit;
        string _dateTime;
        public string token;

        private GameImpl gameImpl;

        List<IConnector> connectorList = new List<IConnector>();

        /// <summary>
        /// Set once in Start. Each forwarding method tests it with Unity's object truth check, so a
        /// missing or destroyed SlotAutoBot means the message is dropped.
        /// </summary>
        SlotAutoBot bot;
        /// <summary>
        /// Picks which of the two fixed hosts ConnectSocket uses.
        /// </summary>
        public bool isLocal;

        BaseController baseController;

        public float startTimer;

        public void InitGame(string ip, int port, string token, int environment)
        {
            // Environment 2 replaces the caller's ip with a fixed host name; any other value keeps
            // the caller's ip.
            if (environment == 2)
            {
                ip = "slot.gameserver.example";
            }
            // The chosen host is kept in url so ReconnectToGame can reach the same server later.
            url = ip;
            // This assigns the parameter, not a field, so the caller's port is discarded and the
            // socket always opens on 8989.
            port = 8989;
            socketManager.ConnectSocket(ip, port, token);
        }

        public void ReconnectToGame(string ip, int port, string token)
        {
            // Reconnect to the same endpoint InitGame connected to; every connect path uses port 8989.
            if (!string.IsNullOrEmpty(url))
                ip = url;
            socketManager.ReconnectSocket(ip, 8989, token);
        }

        public void CleanUp()
        {
            // Order matters: ping-pong is stopped first, then the socket is closed with a
            // user-initiated reason, and the GameObject is destroyed last, at the end of the
            // current frame.
            DisablePingPong(true);
            socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            Destroy(gameObject);
        }

        void Start()
        {
            // Looked up only once; a SlotAutoBot created after Start is never picked up.
            bot = FindObjectOfType<SlotAutoBot>();
        }

        public override void OnCheckVersionFailed()
        {
        }

        public void ConnectSocket(string token)
        {
            // Opens the socket without going through InitGame, so url is left as it was and
            // ReconnectToGame falls back to its own ip argument if url is empty.
            if (!isLocal)
                socketManager.ConnectSocket("203.0.113.10", 8989, token);
            else
                socketManager.ConnectSocket("172.18.9.32", 8989, token); ;
        }
        /// <summary>
        /// Connectors are not tracked in this class, so connectorList stays empty.
        /// </summary>
        public override void Register(IConnector connector)
        {
        }

        public override void Unregister(IConnector connector)
        {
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
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        public override void OnReconnecting()
        {
            // Ping-pong is paused while reconnecting and turned back on in OnReconnectSuccess.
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
            // loginSuccess is cleared here, in OnVerifyFailed and in OnDisconnect.
            loginSuccess = false;

        }

        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");

            loginSuccess = false;
        }

        public override void OnGameLock(string gameType)
        {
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
            // Ping-pong starts only after the session is verified or a reconnect succeeds.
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
        }

        public override void OnReconnectSuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Reconnect Success</color>");
        }

        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            // Routes on the string "id": "0" goes to system handling, "2" to game handling, and
            // any other id is ignored.
            JSONNode node = JSON.Parse(data);

            string cmdID = node["id"];

            if (cmdID == "0")
                ProcessSystemIncomingMessage(node);
            else if (cmdID == "2")
                ProcessGameIncomingMessage(node);
        }

        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            // System actions "1", "2" and "3" reach empty handlers in this class; "4" and unknown
            // ids do nothing.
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

        }

        void OnReceiveSystemConnected(JSONNode jsonResult)
        {
        }

        private void ProcessGameIncomingMessage(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];
            // eventId is read from eventData[0][0] for every game message, but only actionId "9"
            // uses it: "1" is a spin result, "2" free-spin info and "4" bonus info; other values
            // are ignored.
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
                else if(eventId == "2")
                {
                    OnReceiveFreeInfo(jsonResult["eventData"]);
                }
                else if(eventId == "4")
                {
                    OnReceiveBonusInfo(jsonResult["eventData"]);
                }
            }
        }

        private void OnReceiveChangeMode(JSONNode jsonResult)
        {
			// The bot's mode is changed without reading anything from the message body.
			if (bot)
				bot.ChangeMode ();
		}

		private void OnReceiveStartGameData(JSONNode jsonResult)
		{
            // SlotSpinStartData parses the eventData array, and only the player name is passed on
            // to report a successful login.
            SlotSpinStartData data = new SlotSpinStartData();
            data.Init(jsonResult);

            if (bot)
            {
				bot.SuccessLogin (data.playerData.playerName);
            }
		}

        void OnReceiveFreeInfo(JSONNode jsonResult)
        {
        }

        void OnReceiveBonusInfo(JSONNode jsonResult)
        {
        }

		private void OnReceiveSpinResult(JSONNode jsonResult)
		{
            // SlotSpinData.Init turns the eventData array into reel symbols, win lines and totals
            // before the bot sees it.
            SlotSpinData spinData = new SlotSpinData();
            spinData.Init(jsonResult);

            if (bot)
                bot.OnReceiveResponse(spinData);
		}

		public void OnRequestSpinResult(int lineNumber, int betValue, int multiplier)
		{
			// new int[1] holds a single zero, so the first list is "[0]". Example: lineNumber 25,
			// betValue 10, multiplier 1 send "[0]", "[25,10,1]" and "[10]".
			SendSocketRequestData ("2", "6", ConvertIntArrayToString (new int[1]), ConvertIntArrayToString(new int[]{ lineNumber, betValue, multiplier }), ConvertIntArrayToString (new int[]{ betValue }));
		}

		/// <summary>
		/// Appends each value followed by a comma, then trims the last comma and closes the
		/// bracket. Null or empty input returns an empty string, not "[]".
		/// </summary>
		string ConvertIntArrayToString(int[] param1)
		{
			string param1Str =string.Empty;
			if (param1 != null && param1.Length > 0) {
				param1Str += "[";
				foreach (int param in param1)
					param1Str += (param + ",");

				// Example: {3,7} builds "[3,7," and removing the final character leaves "[3,7"
				// before "]" is added.
				param1Str = param1Str.Substring(0, param1Str.Length - 1);
				param1Str += "]";
			}

			return param1Str;
		}

        public void OnRequestFreeSpinResult(int lineNumber, int betValue, int multiplier)
        {
            Debug.Log("OnRequestFreeSpinResult");
            // Passes raw int arrays instead of converted strings, so another SendSocketRequestData
            // overload does the formatting; the leading value is 1 where a normal spin sends 0.
            SendSocketRequestData("2", "6", new int[] { 1 }, new int[] { lineNumber, betValue, multiplier});
        }

        public void OnRequestFreeInfo()
        {
            // Sends the same request as OnRequestFreeInfo(0).
            SendSocketRequestData("2", "6", "[" + 0 + "]");
        }

        public void OnRequestFreeInfo(int number)
        {
            SendSocketRequestData ("2", "6", ConvertIntArrayToString(new int[]{number}));
        }

        public void OnRequestBonusInfo(int number)
        {
            // Produces exactly the same message shape as OnRequestFreeInfo(number); only the
            // number tells them apart.
            SendSocketRequestData("2", "6", ConvertIntArrayToString (new int[]{number}));
        }

        public void RequestForGamble()
        {
            // The three gamble requests share ids "2" and "6" and differ in their first list:
            // "[2]" here, "[0]" plus the chosen number for a result, "[1]" to collect.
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
        }
    }
}
