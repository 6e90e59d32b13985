/*
 * Network events raised by TCPSocketLayer are queued by OnEventAdd and dispatched later, on
 * whatever thread calls ProcessEvent, to the single delegate registered for each event type.
 * Outgoing strings pass through ThreadManager's send queue before reaching the layer.
 * ConnectSocket cancels any pending delayed disconnect and starts the ThreadManager. CleanUp
 * schedules the disconnect and thread stop 200 ms later on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Timers;

/// <summary>
/// Pairs an event type with its Hashtable payload.
/// </summary>
public class SocketBaseEvent {
    private Hashtable data;
    
    public SocketBaseEvent(SocketEvent eventType, Hashtable data) {
        this.eventType = eventType;
        this.data = data;
    }

    public SocketEvent eventType { get; private set; }

    public IDictionary Params {
        get { return data; }
        // The 'as' cast means assigning any IDictionary that is not a Hashtable stores null.
        set { data = value as Hashtable; }
    }
}

/// <summary>
/// This class is used to send Message with socket.
/// </summary>
public class SocketClient {
    #region Parameters
    TCPSocketLayer tcpsocket;
    System.Timers.Timer disconnectTimer;
    /// <summary>
    /// Filled by OnEventAdd and drained by ProcessEvent.
    /// </summary>
    Queue<SocketBaseEvent> msgQueue = new Queue<SocketBaseEvent>();
    ThreadManager _threadManager = new ThreadManager();
    
    public ThreadManager threadManager {
        get { return _threadManager; }
    }

    /// <summary>
    /// This method is used to process each message in queue.
    /// </summary>
    public void ProcessEvent() {
        // Events with no registered delegate are dequeued and dropped; the loop also drains events
        // that a delegate enqueues while it runs.
        while (msgQueue.Count > 0) {
            SocketBaseEvent evt = msgQueue.Dequeue();
            if (eventDict.ContainsKey(evt.eventType)) {
                eventDict[evt.eventType](evt);
            }
        }
    }
    #endregion

    #region Init
    /// <summary>
    /// One delegate per event type; AddEventDelegate uses Add, so registering the same type twice
    /// throws ArgumentException.
    /// </summary>
    Dictionary<SocketEvent, OnSocketEventDelegate> eventDict;
    public SocketClient() {
        tcpsocket = new TCPSocketLayer(this);
        tcpsocket.onEvent += OnEventAdd;
        eventDict = new Dictionary<SocketEvent, OnSocketEventDelegate>();
    }

    public void AddEventDelegate(SocketEvent eventType, OnSocketEventDelegate callBack) {
        eventDict.Add(eventType, callBack);
    }

    /// <summary>
    /// This is used to connect to server.
    /// </summary>
    /// <param name="ip">ip address.</param>
    /// <param name="port">port number.</param>
    public void ConnectSocket(string ip, int port) {
        if (disconnectTimer != null) disconnectTimer.Enabled = false; // a clean-up still pending from the last connection must not close this one
        threadManager.Start();
        tcpsocket.Connect(ip, port);
    }
    #endregion
    #region channels

    /// <summary>
    /// This method is used to send data.
    /// </summary>
    /// <param name="data">Data.</param>
    public void Send(string data) {
        // Deferred through ThreadManager, whereas SendData below writes to the layer directly on
        // the caller's thread.
        threadManager.EnqueueSend(SendData, data);
    }

    public void SendData(string data) {
        tcpsocket.SendData(data);
    }
    #endregion

    
    #region Network Event Processing
    void OnEventAdd(SocketBaseEvent evt) {        
        msgQueue.Enqueue(evt);        
    }
    #endregion

    #region CleanUp
    /// <summary>
    /// This method is called clean up the resources.
    /// </summary>
    public void CleanUp() {
        DisconnectConnection(200);        
    }    

    /// <summary>
    /// The timer is created once and reused, so only the first interval counts. AutoReset false
    /// makes each enable fire a single time; a ConnectSocket within the 200 ms cancels it.
    /// </summary>
    private void DisconnectConnection(int interval) {
        if (disconnectTimer == null) {
            disconnectTimer = new System.Timers.Timer(interval);
        }
        disconnectTimer.AutoReset = false;
        disconnectTimer.Elapsed += OnDisconnectConnectionEvent;
        disconnectTimer.Enabled = true;
    }

    /// <summary>
    /// Runs on a thread-pool thread, since the System.Timers timer has no synchronizing object
    /// here, and disables the timer before tearing down the socket and threads.
    /// </summary>
    private void OnDisconnectConnectionEvent(object source, ElapsedEventArgs e) {
        if (disconnectTimer != null)  disconnectTimer.Enabled = false;
                
        tcpsocket.DisconnectFromServer();
        threadManager.Stop();
    }
    #endregion
}
