// Project class (was missing): the socket event kinds used by SocketClient (src root).

/// <summary>
/// What a SocketBaseEvent reports. ON_MESSAGE carries the frame text in Params["message"];
/// ON_ERROR carries Params["errorMessage"].
/// </summary>
public enum SocketEvent
{
	ON_CONNECT,
	ON_MESSAGE,
	ON_ERROR,
	ON_DISCONNECT
}

public delegate void OnSocketEventDelegate(SocketBaseEvent evt);
