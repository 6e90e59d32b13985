/*
 * Wraps one SignalR connection and hub that every feature shares, and routes traffic to registered
 * IVMSocketable handlers by app id. callMethod serializes a request with JsonUtility and invokes
 * the named hub method. The reply comes back to OnGetValueDone, which logs it with its timing and
 * hands it to marshalProxyData, where the reply's AppId picks the handler. Server calls to the
 * Broadcast method are parsed and routed the same way by onBroadcast. Connection state changes go
 * out to every registered handler, and messages without an AppId go to the handler under
 * DEFAULT_APP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using BestHTTP;
using BestHTTP.SignalR;
using BestHTTP.SignalR.Hubs;
using System.Diagnostics;
using BestHTTP.SignalR.Messages;
using MiniJSON;

namespace BriveMex {
  /// <summary>
  /// Hub method names used both for outgoing calls and for the broadcast subscription.
  /// </summary>
  public class VMSocketMethod {
    public const string LOGIN = "Login";
    public const string COMMAND = "Command";
    public const string BROADCAST = "Broadcast";
  }

  public class TaiXiuEnum {
    public enum CommandCode {
      JOIN_GAME = 2,
      GAME_SERVER_DISCONNECTED = 4,
      BET = 100,
      WAYBILL_HISTORY = 102,
      MY_BET_HISTORY = 103,
      ROUND_HISTORY = 104,
      BROADCAST_TOTAL_BETS = 200,
      BROADCAST_RESULT = 201,
      BROADCAST_BALANCE = 202,
      MAINTENANCE = 203,
      ERROR = -9999
    }

    public enum BetType {
      BIG = 1,
      SMALL = 2
    }

    public enum ErrorCode {
      BAD_REQUEST = 400,
      UNAUTHORISED = 401,
      INTERNAL_SERVER_ERROR = 500,
      INVALID_BET_OPTION = 701,
      INVALID_BET_VALUE = 702,
      INSUFFICIENT_COIN = 703,
      OVER_PLAYER_LIMIT = 704,
      TICKET_EXPIRED = 705,
      INVALID_TICKET = 706,
      BET_CLOSED = 707,
      MULTIPLE_REQUEST = 708,
      INVALID_APP_ID = 709,
      INVALID_PARSER = 710
    }
  }

  /// <summary>
  /// Command codes go into the envelope's Cmd and come back in replies and broadcasts;
  /// VMChatConnManager uses ERROR only as a local key for its error listener.
  /// </summary>
  public class TaiXiuChatEnum {
    public enum CommandCode {
      JOIN_CHAT = 100,
      LEAVE_CHAT = 200,
      SEND_MESSAGE = 300,
      BROADCAST_MESSAGE = 301,
      ERROR = -9999
    }

    public enum ErrorCode {
      INCOMPLETE_REQUEST = 400,
      INVALID_APP_ID = 401,
      ROOM_NOT_AVAILABLE = 402,
      PLAYER_NOT_IN_CHATROOM = 403,
      CHATROOM_FULL = 404,
      INTERNAL_ERROR = 500
    }
  }

  public class VMSocketFactory : Singleton<VMSocketFactory> {
    /// <summary>
    /// Handlers whose messages carry no AppId register under this id.
    /// </summary>
    public static string DEFAULT_APP = "deFAult999";

    Connection _conn;
    Hub _hub;
    bool _isConnected;
    /// <summary>
    /// One handler per app id; register keeps the first one added for an id.
    /// </summary>
    Dictionary<string, IVMSocketable> _dict = new Dictionary<string, IVMSocketable>();
    /// <summary>
    /// One stopwatch serves every call, and each request resets it, so with overlapping calls the
    /// logged time runs from the latest request.
    /// </summary>
    Stopwatch swatch = new Stopwatch();

    public void init(string url, string hubName) {
      // Only the first init builds a connection; later calls keep the original url and hub.
      if (_conn != null) {
        return;
      }

      Uri u = new Uri(url);
      Hub h = new Hub(hubName);
      Connection connection = new Connection(u, h);

      initConnection(connection, h);
    }

    void initConnection(Connection conn, Hub h) {

      conn.OnConnected += Connected;
      conn.OnClosed += Disconnected;
      conn.OnError += ConnectionError;
      conn.OnReconnecting += Reconnecting;
      conn.OnReconnected += Reconnected;
      _conn = conn;
      _hub = h;
      // Server calls to the Broadcast hub method are routed through onBroadcast.
      _hub.On(VMSocketMethod.BROADCAST, onBroadcast);
    }

    public void startAndOpen() {
      // Needs init first, because _conn stays null until then.
      _conn.Open();
    }

    public void EndAndClose() {
      _conn.Close();
    }

    public void stopAndDestroy() {

    }

    /// <summary>
    /// Register a listener to socket, prevent duplicated
    /// </summary>
    /// <param name="appId"></param>
    /// <param name="s"></param>
    public void register(string appId, IVMSocketable s) {
      if (_dict.ContainsKey(appId)) {
        return;
      }

      _dict.Add(appId, s);
    }

    /// <summary>
    /// Unregister a listener from socket
    /// </summary>
    /// <param name="appId"></param>
    public void unregister(string appId) {
      if (_dict.ContainsKey(appId)) {
        _dict.Remove(appId);
      }
    }

    public bool hasRegister(string appId) {
      return _dict.ContainsKey(appId);
    }

    /// <summary>
    /// Each connection event updates _isConnected and forwards to every handler. A handler must not
    /// register or unregister inside these callbacks, because changing a Dictionary while it is
    /// being enumerated throws.
    /// </summary>
    void Connected(Connection conn) {
      UnityEngine.Debug.Log("Connected to the SignalR server!");
      _isConnected = true;

      foreach (KeyValuePair<string, IVMSocketable> iter in _dict) {
        iter.Value.connectedFromSocket(_isConnected);
      }
    }

    void Disconnected(Connection conn) {
      UnityEngine.Debug.Log("Disconnected from the SignalR server!!!!!");
      _isConnected = false;

      foreach (KeyValuePair<string, IVMSocketable> iter in _dict) {
        iter.Value.disconnectedFromSocket();
      }
    }

    void ConnectionError(Connection conn, string error) {
      UnityEngine.Debug.LogError("Error: " + error);
      _isConnected = false;

      foreach (KeyValuePair<string, IVMSocketable> iter in _dict) {
        iter.Value.onErrorFromSocket();
      }
    }

    void Reconnecting(Connection conn) {
      UnityEngine.Debug.Log("Reconnecting..............");
    }

    void Reconnected(Connection conn) {
      UnityEngine.Debug.Log("==========Reconnected============= !");
      _isConnected = true;

      foreach (KeyValuePair<string, IVMSocketable> iter in _dict) {
        iter.Value.onReconnectedFromSocket(_isConnected);
      }
    }

    public bool isConnected {
      get {
        return _isConnected;
      }
    }

    void onBroadcast(Hub hub, MethodCallMessage msg) {
      string logStr = string.Format("<color=#7FFF00><b>[{0}]</b> [{1}]</color>",
        VMSocketMethod.BROADCAST, msg.Arguments[0]);
      UnityEngine.Debug.Log(logStr);

      // The first argument is JSON text. For {"AppId":"chat","Cmd":"301","Body":...} the handler
      // registered as chat gets command 301 and the Body node. A missing Cmd gives -1, and
      // broadcasts for unregistered app ids are dropped.
      string json = msg.Arguments[0] as string;
      JSONNode node = JSON.Parse(json);
      string appId = node["AppId"];
      appId = (appId == null) ? DEFAULT_APP : appId;
      string v = node["Cmd"];
      int msgType = (v == null) ? -1 : int.Parse(v);

      if (!_dict.ContainsKey(appId)) {
        return;
      }

      _dict[appId].broadcastFromSocket(msgType, node["Body"]);
    }

    /// <summary>
    /// A Respcde of 711 sets maintenance on the app's handler and stops there. Any other code
    /// except 200 is logged and dropped. A 200 reply passes its Body, or null, to the handler along
    /// with the method name and Cmd, which is -1 when absent.
    /// </summary>
    void marshalProxyData(string method, object result) {
      Dictionary<string, object> resultData = result as Dictionary<string, object>;
      string appId = resultData.ContainsKey("AppId") ? resultData["AppId"].ToString() : DEFAULT_APP;
      string responseCode = resultData["Respcde"].ToString();
      int command = resultData.ContainsKey("Cmd") ? int.Parse(resultData["Cmd"].ToString()) : -1;
      int intResponseCode = int.Parse(responseCode);

      if (intResponseCode == 711) {
        bool isMaintenance = true;

        _dict[appId].setMaintenanceStatus(isMaintenance);

        return;
      }

      if (intResponseCode != 200) {
        UnityEngine.Debug.LogError("Response Code: " + intResponseCode);
        return;
      }

      if (!_dict.ContainsKey(appId)) {
        return;
      }

      object retVal = resultData.ContainsKey("Body") ? resultData["Body"] : null;

      _dict[appId].getValueFromSocket(method, command, retVal);
    }

    /// <summary>
    /// Stopping the shared stopwatch here gives the round-trip time for the log.
    /// </summary>
    void OnGetValueDone(Hub hub, ClientMessage originalMessage, ResultMessage result) {
      swatch.Stop();

      string consoleMethod = "Method: " + originalMessage.Method;
      string consoleResult = Json.Serialize(result.ReturnValue);
      string logStr = string.Format("<color=#008B8B><b>[{0}]</b> [{1}ms] [Response][{2}]</color>",
        consoleMethod, swatch.ElapsedMilliseconds.ToString(), consoleResult);

      UnityEngine.Debug.Log(logStr);

      marshalProxyData(originalMessage.Method, result.ReturnValue);
    }

    /// <summary>
    /// The reply to every call arrives in OnGetValueDone. Needs init first, because _hub stays null
    /// until then. Login request bodies appear as {hidden} in the log.
    /// </summary>
    public void callMethod(string method, object obj) {
      string json = JsonUtility.ToJson(obj);

      swatch.Reset();
      swatch.Start();

      string logStr = string.Format("<color=#007AA5><b>[{0}]</b> [{1}ms] [Request]</color>\n{2}",
       method, swatch.ElapsedMilliseconds.ToString(), method == VMSocketMethod.LOGIN ? "{hidden}" : json);

      UnityEngine.Debug.Log(logStr);

      _hub.Call(method, OnGetValueDone, json);
    }
  }
}
