/*
 * Handles the chat channel of the shared SignalR socket for one app id. init registers this object
 * with VMSocketFactory under that id, replacing any earlier registrant, so replies and broadcasts
 * tagged with the id are routed here. JoinRoom, LeaveRoom and SendChatMessage wrap a JSON body in
 * a command envelope and send it through the factory. Replies return through getValueFromSocket
 * and broadcasts through broadcastFromSocket. Each is turned into a typed response object and
 * handed to the single listener stored for its command code, and a reply whose status is not 200
 * goes to the ERROR listener instead.
 */
using BestHTTP.SignalR;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BriveMex {
  /// <summary>
  /// Inner body of a join request; it is serialized with JsonUtility and stored as a string in the
  /// envelope's Body.
  /// </summary>
  [System.Serializable]
  internal class TXGenericJoinChatParamBody {
    public string RoomId = string.Empty;
    public string Name = string.Empty;
  }

  internal class TXGenericLeaveChatParamBody {
    public string RoomID = string.Empty;
  }

  internal class TXGenericSendChatParamBody {
    public string RoomId = string.Empty;
    public string Message = string.Empty;
  }

  /// <summary>
  /// Envelope sent with the Command method: Body holds the already serialized inner JSON, Cmd holds
  /// the command code and AppId holds the registered chat app id.
  /// </summary>
  internal class TXGenericJoinChatParam {
    public string AppId = string.Empty;
    public string Body = string.Empty;
    public int Cmd = -1;
  }

  internal class TXGenericSendChatParam {
    public string AppId = string.Empty;
    public string Body = string.Empty;
    public int Cmd = -1;
  }

  /// <summary>
  /// Cmd starts at 200, the LEAVE_CHAT code, because LeaveRoom never sets it.
  /// </summary>
  internal class LeaveChatParam {
    public string AppId = string.Empty;
    public string Body = string.Empty;
    public int Cmd = 200;
  }

  /// <summary>
  /// Response objects handed to listeners; status and RespTs are copied from the reply body's
  /// Status and RespTs.
  /// </summary>
  internal class TaiXiuChatJoinRoomRespObj {
    public int status = -1;
    public long RespTs = -1;
  }

  internal class TaiXiuChatLeaveRoomRespObj {
    public int status = -1;
    public long RespTs = -1;
  }

  internal class TaiXiuChatSendMessageRespObj {
    public int status = -1;
    public long RespTs = -1;
  }

  /// <summary>
  /// Handed to the ERROR listener with the failing command code and the status the server returned.
  /// </summary>
  internal class TaiXiuChatErrorRespObj {
    public int status = -1;
    public int command = -1;
  }

  internal class TaiXiuChatReceiveMessageRespObj {
    public List<TaiXiuChatContentlNode> nodes = new List<TaiXiuChatContentlNode>();
  }

  /// <summary>
  /// One received chat message, built from a broadcast's time, sender name and text.
  /// </summary>
  internal class TaiXiuChatContentlNode {
    public long TimeStamp = -1;
    public string Name = string.Empty;
    public string MsgContent = string.Empty;
  }

  /// <summary>
  /// A UnityEvent that carries any response object, so one event type serves every command.
  /// </summary>
  [System.Serializable]
  class ChatRoomObjUnityEvent : UnityEvent<object> { }
  public class VMChatConnManager : IVMSocketable {
    /// <summary>
    /// Stays empty until init receives a non-empty id; every outgoing envelope is tagged with it.
    /// </summary>
    string CHAT_APP_ID = string.Empty;
    /// <summary>
    /// One event per command code; a code holds at most one listener, because addEvtListener
    /// ignores codes that are already present.
    /// </summary>
    Dictionary<int, ChatRoomObjUnityEvent> evtDict = new Dictionary<int, ChatRoomObjUnityEvent>();

    public void init(string appId) {
      // An empty id leaves the previous id and registration unchanged.
      if (appId == string.Empty) {
        return;
      }

      CHAT_APP_ID = appId;

      // Unregistering first lets this object replace an earlier registrant, because the factory's
      // register ignores an id that is already present.
      if (Singleton<VMSocketFactory>.Instance.hasRegister(CHAT_APP_ID)) {
        Singleton<VMSocketFactory>.Instance.unregister(CHAT_APP_ID);
      }

      Singleton<VMSocketFactory>.Instance.register(CHAT_APP_ID, this);
    }

    public void LogoutGame() {
      destroy();
    }

    /// <summary>
    /// Add listener
    /// </summary>
    /// <param name="command"></param>
    /// <param name="action"></param>
    public void addEvtListener(TaiXiuChatEnum.CommandCode command, UnityAction<object> action) {
      // A second listener for the same command is dropped without notice; call removeEvtListener
      // first to replace it.
      int intCmd = (int)command;

      if (evtDict.ContainsKey(intCmd)) {
        return;
      }

      ChatRoomObjUnityEvent e = new ChatRoomObjUnityEvent();
      e.AddListener(action);
      evtDict.Add(intCmd, e);
    }

    /// <summary>
    /// Remove listener
    /// </summary>
    /// <param name="command"></param>
    public void removeEvtListener(int command) {
      // Drops the event for that code, so later messages with it reach no listener.
      if (evtDict.ContainsKey(command)) {
        evtDict.Remove(command);
      }
    }

    /// <summary>
    /// Destructor
    /// </summary>
    public void destroy() {
      // Clears every listener but keeps the app id and the factory registration.
      foreach(KeyValuePair<int, ChatRoomObjUnityEvent> pair in evtDict) {
        pair.Value.RemoveAllListeners();
      }

      evtDict.Clear();
    }

    public void JoinRoom(string _roomId, string _name) {
      TXGenericJoinChatParam param = new TXGenericJoinChatParam();
      param.AppId = CHAT_APP_ID;
      param.Cmd = (int)TaiXiuChatEnum.CommandCode.JOIN_CHAT;
      TXGenericJoinChatParamBody body = new TXGenericJoinChatParamBody();
      body.RoomId = _roomId;
      body.Name= _name;
      // JsonUtility writes public fields, so Body becomes nested JSON text such as
      // {"RoomId":"r1","Name":"n"}.
      param.Body = JsonUtility.ToJson(body);

      Singleton<VMSocketFactory>.Instance.callMethod(VMSocketMethod.COMMAND, param);
    }

    public void LeaveRoom(string _roomId) {
      LeaveChatParam param = new LeaveChatParam();
      TXGenericLeaveChatParamBody body = new TXGenericLeaveChatParamBody();

      param.AppId = CHAT_APP_ID;
      body.RoomID = _roomId;
      param.Body = JsonUtility.ToJson(body);

      Singleton<VMSocketFactory>.Instance.callMethod(VMSocketMethod.COMMAND, param);
    }

    public void SendChatMessage(TaiXiuChatEnum.CommandCode command, string _roomId, string _msg) {
      int intCmd = (int)command;
      TXGenericSendChatParam param = new TXGenericSendChatParam();
      TXGenericSendChatParamBody body = new TXGenericSendChatParamBody();

      body.RoomId = _roomId;
      body.Message = _msg;

      param.AppId = CHAT_APP_ID;
      param.Cmd = intCmd;
      param.Body = JsonUtility.ToJson(body);

      Singleton<VMSocketFactory>.Instance.callMethod(VMSocketMethod.COMMAND, param);
    }

    /// <summary>
    /// The factory passes on the reply's Body value only for response code 200. It is read here as
    /// JSON text whose own Body holds Status and RespTs.
    /// </summary>
    public void getValueFromSocket(string method, int command, object result) {
      // handling string data properly
      string resultObj = result as string;
      JSONNode node = JSON.Parse(resultObj);
      JSONNode resultBdy = node["Body"];

      switch (method) {
        case VMSocketMethod.COMMAND: // <<< R E S P O N S E >>>
          // Status decides whether HandleVMSCommand reports an error or dispatches the body to a
          // command handler.
          int status = int.Parse(resultBdy["Status"].ToString());
          long resTs = long.Parse(resultBdy["RespTs"].ToString());

          HandleVMSCommand(command, status, resultBdy);

          break;

        default:
          Debug.LogWarning("{Tai Xiu Extra Unhandled Method}\n" + string.Format("[{0}]", method));
          break;
      }
    }

    public void broadcastFromSocket(int command, JSONNode result) {
      HandleVMSBroadcast(command, result);
    }

    public void onReconnectedFromSocket(bool connect) {
      if (!connect) {
      }
    }

    public void connectedFromSocket(bool connect) {
      if (!connect) {
      }
    }

    public void setMaintenanceStatus(bool isMaintenance) {
    }

    public void disconnectedFromSocket() {
    }

    public void onErrorFromSocket() {
    }

    /// <summary>
    /// The broadcast body is JSON text holding an array of time, sender and text, in that order.
    /// For ["5","ann","hi"] the listener gets TimeStamp 5, Name ann and MsgContent hi. Nothing is
    /// parsed when no listener exists.
    /// </summary>
    void ProcessReceiveMessageBroadCastParam(int command, JSONNode obj) {
      if (!evtDict.ContainsKey(command)) {
        return;
      }

      string stringObj = (string)obj;
      JSONNode node = JSONNode.Parse(stringObj);
      TaiXiuChatContentlNode nodeObj = new TaiXiuChatContentlNode();
      string time = (string)node[0];
      string requester = (string)node[1];
      string content = (string)node[2];
      nodeObj.MsgContent = content;
      nodeObj.Name = requester;
      nodeObj.TimeStamp = long.Parse(time);

      evtDict[command].Invoke(nodeObj);
    }

    /// <summary>
    /// Each command handler returns early when there is no listener, and otherwise copies RespTs
    /// and Status from the body into its response object.
    /// </summary>
    void ProcessJoinChatCommandParam(int command, JSONNode obj) {
      if (!evtDict.ContainsKey(command)) {
        return;
      }

      TaiXiuChatJoinRoomRespObj respObj = new TaiXiuChatJoinRoomRespObj();
      respObj.RespTs = long.Parse(obj["RespTs"].ToString());
      respObj.status = int.Parse(obj["Status"].ToString());

      evtDict[command].Invoke(respObj);
    }

    void ProcessLeaveChatCommandParam(int command, JSONNode obj) {
      if (!evtDict.ContainsKey(command)) {
        return;
      }

      TaiXiuChatLeaveRoomRespObj respObj = new TaiXiuChatLeaveRoomRespObj();
      respObj.RespTs = long.Parse(obj["RespTs"].ToString());
      respObj.status = int.Parse(obj["Status"].ToString());

      evtDict[command].Invoke(respObj);
    }

    void ProcessSendMessageCommandParam(int command, JSONNode obj) {
      if (!evtDict.ContainsKey(command)) {
        return;
      }

      TaiXiuChatSendMessageRespObj respObj = new TaiXiuChatSendMessageRespObj();
      respObj.RespTs = long.Parse(obj["RespTs"].ToString());
      respObj.status = int.Parse(obj["Status"].ToString());
      evtDict[command].Invoke(respObj);
    }

    /// <summary>
    /// Any status other than 200 becomes a TaiXiuChatErrorRespObj for the ERROR listener, carrying
    /// the original command. For example, status 402 on JOIN_CHAT reaches ERROR with command 100
    /// and never reaches the JOIN_CHAT listener.
    /// </summary>
    void HandleVMSCommand(int command, int status, JSONNode resultBdy) {
      if (!ValidateStatus(status)) {
        int evtCode = (int)TaiXiuChatEnum.CommandCode.ERROR;

        TaiXiuChatErrorRespObj respObj = new TaiXiuChatErrorRespObj();
        respObj.command = command;
        respObj.status = status;

        if (evtDict.ContainsKey(evtCode)) {
          evtDict[evtCode].Invoke(respObj);
        }

        return;
      }

      // Codes without a case, such as BROADCAST_MESSAGE arriving as a reply, are only logged.
      switch ((TaiXiuChatEnum.CommandCode)command) {
        case TaiXiuChatEnum.CommandCode.JOIN_CHAT:

          ProcessJoinChatCommandParam(command, resultBdy);
          break;

        case TaiXiuChatEnum.CommandCode.LEAVE_CHAT:

          ProcessLeaveChatCommandParam(command, resultBdy);
          break;

        case TaiXiuChatEnum.CommandCode.SEND_MESSAGE:

          ProcessSendMessageCommandParam(command, resultBdy);
          break;

        default:
          Debug.LogWarning("Tai Xiu CHAT Command: " + command);
          break;
      }
    }

    /// <summary>
    /// Only BROADCAST_MESSAGE broadcasts are handled; every other code is logged.
    /// </summary>
    void HandleVMSBroadcast(int command, JSONNode resultBdy) {
      switch (command) {
        case (int)TaiXiuChatEnum.CommandCode.BROADCAST_MESSAGE:

        ProcessReceiveMessageBroadCastParam(command, resultBdy);
        break;

        default:
        Debug.LogWarning("Tai Xiu CHAT Broadcast: " + command);
        break;
      }
    }

    bool ValidateStatus(int status) {
      return (status == 200);
    }
  }
}
