// Project class (was missing): the RalmeNo base of the game-server data managers (fish, arcade, Fenrivia slot): owns the socket session, sends requests, keeps the ping.
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using RalmeNo.Common.Connection;
using SimpleJSON;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace RalmeNo.Common.Data
{
	/// <summary>
	/// Base of every game DataManager. It builds the GSSocketManager, pumps its events from
	/// Update, turns requests into the wire message, pings the server while the game runs, and
	/// receives the socket manager's callbacks, which the game subclass handles.
	///
	/// A request is one JSON object in the same shape as the server's messages:
	/// {"actionId":"4","id":"2","eventData":["1.5","1","10","2026..."]}, where id is the group
	/// (0 system, 1 lobby, 2 in-game), actionId the action inside it, and eventData the request's
	/// parameters in order, each as a string (an array parameter is written as its JSON text,
	/// "[1,2]"). Null parameters are left out. The ping is the request 0,2 without parameters;
	/// the server answers with the message 0,2.
	/// </summary>
	public abstract class DataManager : MonoBehaviour
	{
		private const float PING_INTERVAL_SECONDS = 5f;

		public string ip;
		public int port;
		public string dtk;
		public string url;

		private GSSocketManager _socketManager;
		private DataManager _socketOwner;

		private bool pingEnabled;
		private readonly Stopwatch clock = Stopwatch.StartNew();
		private double nextPingAt;
		private double pingSentAt = -1;
		private double lastPingPongTime;

		/// <summary>
		/// Made on first use. The owner check keeps a copied DataManager (Instantiate copies
		/// fields) from sharing the original's session.
		/// </summary>
		public GSSocketManager socketManager
		{
			get
			{
				if (_socketManager == null || !ReferenceEquals(_socketOwner, this))
				{
					_socketManager = new GSSocketManager(this);
					_socketOwner = this;
				}
				return _socketManager;
			}
		}

		protected virtual void Update()
		{
			TCPSocketLayer.DispatchEvents();
			if (_socketManager != null && ReferenceEquals(_socketOwner, this))
				_socketManager.ProcessEvent();

			if (pingEnabled && Seconds() >= nextPingAt)
			{
				nextPingAt = Seconds() + PING_INTERVAL_SECONDS;
				pingSentAt = Seconds();
				SendSocketRequestData("0", "2");
			}
		}

		#region Requests
		public void SendSocketRequestData(string id, string actionId, params string[] data)
		{
			Send(id, actionId, data, false);
		}

		public void SendSocketRequestData(string id, string actionId, params object[] data)
		{
			Send(id, actionId, data, false);
		}

		/// <summary>
		/// The form with a trailing flag: printLog writes the request to the log.
		/// </summary>
		public void SendSocketRequestData(string id, string actionId, string param1, string param2, string param3, bool printLog)
		{
			Send(id, actionId, new object[] { param1, param2, param3 }, printLog);
		}

		public void SendSocketRequestData(string id, string actionId, string param1, string param2, string param3, string param4, bool printLog)
		{
			Send(id, actionId, new object[] { param1, param2, param3, param4 }, printLog);
		}

		private void Send(string id, string actionId, IList data, bool printLog)
		{
			StringBuilder json = new StringBuilder();
			json.Append("{\"actionId\":");
			AppendString(json, actionId);
			json.Append(",\"id\":");
			AppendString(json, id);
			json.Append(",\"eventData\":[");
			bool first = true;
			if (data != null)
			{
				foreach (object param in data)
				{
					if (param == null)
						continue;
					if (!first)
						json.Append(',');
					first = false;
					AppendString(json, ParamToString(param));
				}
			}
			json.Append("]}");

			if (printLog)
				Debug.Log("Send request: " + json);
			socketManager.SendData(json.ToString());
		}

		private static string ParamToString(object param)
		{
			string text = param as string;
			if (text != null)
				return text;
			if (param is bool)
				return (bool)param ? "true" : "false";

			IEnumerable list = param as IEnumerable;
			if (list != null)
			{
				StringBuilder array = new StringBuilder("[");
				bool first = true;
				foreach (object item in list)
				{
					if (!first)
						array.Append(',');
					first = false;
					array.Append(Convert.ToString(item, CultureInfo.InvariantCulture));
				}
				return array.Append(']').ToString();
			}
			return Convert.ToString(param, CultureInfo.InvariantCulture);
		}

		private static void AppendString(StringBuilder json, string value)
		{
			json.Append('"');
			foreach (char c in value ?? string.Empty)
			{
				switch (c)
				{
					case '"': json.Append("\\\""); break;
					case '\\': json.Append("\\\\"); break;
					case '\n': json.Append("\\n"); break;
					case '\r': json.Append("\\r"); break;
					case '\t': json.Append("\\t"); break;
					default:
						if (c < ' ')
							json.Append("\\u").Append(((int)c).ToString("x4"));
						else
							json.Append(c);
						break;
				}
			}
			json.Append('"');
		}
		#endregion

		#region Ping-pong
		/// <summary>
		/// Starts pinging: the first ping goes out on the next frame, then one every 5 seconds.
		/// </summary>
		public void EnabledPingPong()
		{
			pingEnabled = true;
			nextPingAt = Seconds();
		}

		/// <summary>
		/// Stops pinging. With clearRecord, the measured round trip is forgotten as well (the game
		/// is closing); without it, the last value stays readable (the connection only dropped).
		/// </summary>
		public void DisablePingPong(bool clearRecord)
		{
			pingEnabled = false;
			pingSentAt = -1;
			if (clearRecord)
				lastPingPongTime = 0;
		}

		/// <summary>
		/// The round trip of the last answered ping, in milliseconds.
		/// </summary>
		public double GetPingPongTime()
		{
			return lastPingPongTime;
		}

		private double Seconds()
		{
			return clock.Elapsed.TotalSeconds;
		}
		#endregion

		#region Called by the socket manager
		/// <summary>
		/// One server message (one JSON object). A pong is timed here before the game handles
		/// the message.
		/// </summary>
		public void OnReceiveConnectionMessage(string message)
		{
			if (pingSentAt >= 0)
			{
				JSONNode node = JSON.Parse(message);
				if (node != null && (string)node["id"] == "0" && (string)node["actionId"] == "2")
				{
					lastPingPongTime = (Seconds() - pingSentAt) * 1000d;
					pingSentAt = -1;
				}
			}
			OnReceiveIncomingMessage(message);
		}

		/// <summary>
		/// The version check's answer: a JSON array [type, version, loginUrl, mainFrom, mainTo,
		/// downloadLink], or the bare version text.
		/// </summary>
		public void OnReceiveVersionData(string data)
		{
			data = data == null ? string.Empty : data.Trim();
			if (data.Length == 0)
			{
				OnCheckVersionFailed();
				return;
			}

			JSONArray array = null;
			try
			{
				JSONNode node = JSON.Parse(data);
				if (node != null)
					array = node.AsArray;
			}
			catch (Exception)
			{
				array = null;
			}

			if (array != null && array.Count >= 2)
				OnCheckVersionSuccess(array[0].AsInt, array[1], array[2], array[3], array[4], array[5]);
			else
				OnCheckVersionSuccess(0, data.Trim('"'), string.Empty, string.Empty, string.Empty, string.Empty);
		}

		/// <summary>
		/// The connection dropped for a reason that allows another try (time-out, duplicate
		/// session...): the game is asked for a new ticket, which comes back through
		/// ReconnectToGame.
		/// </summary>
		public virtual void OnRetryLogin()
		{
			Debug.Log("Connection lost, requesting a new ticket");
			OnRequestReconnect();
		}

		public virtual void OnGameLock(string gameType)
		{
			Debug.LogWarning("Game locked: " + gameType);
		}
		#endregion

		#region Called by the game
		public void OnRequestCheckVersion(string versionUrl)
		{
			StartCoroutine(socketManager.CheckVersion(versionUrl));
		}

		public void OnRequestLogout()
		{
			DisablePingPong(true);
			socketManager.Disconnect(GSConnectionErrorType.NONE);
		}
		#endregion

		#region Game side
		public abstract void Register(IConnector connector);
		public abstract void Unregister(IConnector connector);
		public abstract void OnReceiveIncomingMessage(string data, bool restore = false);
		protected abstract bool isLoginScene();
		public abstract void OnSuspend();
		public abstract void OnRequestReconnect();

		public abstract void OnCheckVersionFailed();
		public abstract void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink);
		public abstract void LoginSuccess();
		public abstract void OnLoginFailed(GSConnectionErrorType typeId);

		public abstract void OnConnectingSocket();
		public abstract void OnConnectSocketFailed();
		public abstract void OnConnectSocketSuccess();
		public abstract void OnVerifying();
		public abstract void OnVerifyFailed();
		public abstract void OnVerifySuccess();
		public abstract void OnReconnecting();
		public abstract void OnReconnectFail();
		public abstract void OnReconnectSuccess();
		public abstract void OnDisconnect(GSConnectionErrorType typeId);
		#endregion
	}
}
