/*
 * Runs the proxy login over the shared SignalR socket, registered with VMSocketFactory under its
 * default app id. init must come before any listener is added, and setTicket and setLoginInfo must
 * come before startConnect. init builds the connection and fresh events. When the socket reports
 * that it is connected, this object sends the stored ticket, client type and operator id with the
 * Login method. The Login reply fires the login event, while a close, a failed connect or a failed
 * reconnect fires the close event.
 */
using System;
using UnityEngine.Events;

namespace BriveMex {
  /// <summary>
  /// Object that used internally for Connection
  /// </summary>
  internal class LoginConnParam {
    /// <summary>
    /// Serialized with JsonUtility as the argument of the Login call.
    /// </summary>
    public string Ticket = string.Empty;
    public int ClientType;
    public string OperatorId = string.Empty;
  }

  /// <summary>
  /// Manager, proceed internal request about Connection
  /// </summary>
  public class VMProxyConnManager : IVMSocketable {
    /// <summary>
    /// Both events are created anew by init and set to null by destroy, so adding, removing or
    /// invoking before init or after destroy meets a null event.
    /// </summary>
    UnityEvent LoginEvtDisp = null;
    UnityEvent CloseEvtDisp = null;
    string tk;
    int clientID = 0;
    string opId;

    /// <summary>
    /// Proceed initial process in order to let this object join Connection
    /// </summary>
    public void init(string url, string hub) {
      // Unregisters first because the factory's register ignores an id that is already present, so
      // this instance could not otherwise replace an older one.
      if (Singleton<VMSocketFactory>.Instance.hasRegister(VMSocketFactory.DEFAULT_APP)) {
        UnRegisterProxeCon();
      }

      // Old listeners are dropped here, so callers must add theirs again after every init.
      if (LoginEvtDisp != null) {
        LoginEvtDisp.RemoveAllListeners();
        LoginEvtDisp = null;
      }

      LoginEvtDisp = new UnityEvent();

      if (CloseEvtDisp != null) {
        CloseEvtDisp.RemoveAllListeners();
        CloseEvtDisp = null;
      }

      CloseEvtDisp = new UnityEvent();

      Singleton<VMSocketFactory>.Instance.register(VMSocketFactory.DEFAULT_APP, this);
      // The factory keeps its first connection; a later init with another url or hub reuses the
      // existing one.
      Singleton<VMSocketFactory>.Instance.init(url, hub);
    }

    /// <summary>
    /// Next time will not recognized as a acceptable Connection
    /// </summary>
    public void UnRegisterProxeCon() {
      Singleton<VMSocketFactory>.Instance.unregister(VMSocketFactory.DEFAULT_APP);
    }

    public void setTicket(string ticket) {
      tk = ticket;
    }

    public void setLoginInfo(int _clientID, string _opID) {
      clientID = _clientID;
      opId = _opID;
    }

    /// <summary>
    /// Setup SignalR to connect SignalR
    /// </summary>
    public void startConnect() {
      // Opens the connection; the login is sent from connectedFromSocket once the connection
      // succeeds.
      Singleton<VMSocketFactory>.Instance.startAndOpen();
    }

    /// <summary>
    /// Destroy current connection properly
    /// </summary>
    public void EndConnect() {
      Singleton<VMSocketFactory>.Instance.EndAndClose();
    }

    /// <summary>
    /// Send login request
    /// </summary>
    void login() {
      // Uses the ticket and login info set most recently; the factory hides this request's JSON in
      // its log.
      LoginConnParam param = new LoginConnParam();
      param.Ticket = tk;
      param.ClientType = clientID;
      param.OperatorId = opId;

      Singleton<VMSocketFactory>.Instance.callMethod(VMSocketMethod.LOGIN, param);
    }

    /// <summary>
    /// Add login listener
    /// </summary>
    public void addLoginListener(UnityAction act) {
      if (LoginEvtDisp == null) {
        UnityEngine.Debug.Log("LoginEvtDisp is a null");
      }

      LoginEvtDisp.AddListener(act);
    }

    /// <summary>
    /// Remove login listener
    /// </summary>
    public void removeLoginListener(UnityAction act) {
      LoginEvtDisp.RemoveListener(act);
    }

    /// <summary>
    /// Add listener will trigger when connection begin to destroy
    /// </summary>
    public void addCloseListener(UnityAction act) {
      CloseEvtDisp.AddListener(act);
    }
    /// <summary>
    /// Remove listener will trigger when connection begin to destroy
    /// </summary>

    public void removeCloseListener(UnityAction act) {
      CloseEvtDisp.RemoveListener(act);
    }

    /// <summary>
    /// Destructor
    /// </summary>
    public void destroy() {
      // Also unregisters, so the factory stops routing socket events here until init runs again.
      if (LoginEvtDisp != null) {
        LoginEvtDisp.RemoveAllListeners();
        LoginEvtDisp = null;
      }

      if (CloseEvtDisp != null) {
        CloseEvtDisp.RemoveAllListeners();
        CloseEvtDisp = null;
      }

      Singleton<VMSocketFactory>.Instance.unregister(VMSocketFactory.DEFAULT_APP);
    }

    /// <summary>
    /// Retrieve package and marshal
    /// </summary>
    public void getValueFromSocket(string method, int command, object result) {
      // Only Login replies are acted on, and the factory forwards them only when the response code
      // is 200, so this event means the login succeeded.
      switch (method) {
        case VMSocketMethod.LOGIN:
        LoginEvtDisp.Invoke();
        break;
      }
    }

    public void setMaintenanceStatus(bool isMaintenance) {
    }

    public void broadcastFromSocket(int command, SimpleJSON.JSONNode result) {
    }

    /// <summary>
    /// A successful reconnect neither fires an event nor sends Login again.
    /// </summary>
    public void onReconnectedFromSocket(bool connect) {
      if (!connect) {
        CloseEvtDisp.Invoke();
      }
    }

    /// <summary>
    /// A successful connect sends the login; a failed one fires the close event.
    /// </summary>
    public void connectedFromSocket(bool connect) {
      if (connect) {
        login();
      }
      else {
        CloseEvtDisp.Invoke();
      }
    }

    public void disconnectedFromSocket() {
      CloseEvtDisp.Invoke();
    }

    public void onErrorFromSocket() {
    }
  }
}
