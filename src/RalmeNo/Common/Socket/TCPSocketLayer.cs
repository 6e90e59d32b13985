// Project class (was missing): the TCP transport under SocketClient (src root): a real TCP client on background threads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// A TCP client whose frames are lines of text: each SendData writes the string and a "\n",
/// and each received line is one ON_MESSAGE. Connecting and reading run on a background thread.
/// Events are not raised on that thread: they wait in a queue until the main thread calls
/// DispatchEvents (the DataManager does it every frame before SocketClient.ProcessEvent), so
/// SocketClient's queue is only touched from the main thread.
/// Each connection reports ON_DISCONNECT once, whether the server closed it, a read or write
/// failed, or DisconnectFromServer was called. A failed connect reports ON_ERROR only.
/// </summary>
public class TCPSocketLayer
{
	private class Connection
	{
		public TcpClient client;
		public NetworkStream stream;
		public int closed;
		public readonly object writeLock = new object();
	}

	private const int CONNECT_TIMEOUT_MS = 10000;

	private static readonly ConcurrentQueue<Action> pendingEvents = new ConcurrentQueue<Action>();

	public event OnSocketEventDelegate onEvent;

	private readonly object locker = new object();
	private Connection current;

	/// <summary>
	/// The SocketClient that owns this layer subscribes to onEvent; nothing else is taken from it.
	/// </summary>
	public TCPSocketLayer(SocketClient owner)
	{
	}

	/// <summary>
	/// Raises, on the calling thread, every event that the socket threads have posted so far.
	/// </summary>
	public static void DispatchEvents()
	{
		Action raise;
		while (pendingEvents.TryDequeue(out raise))
			raise();
	}

	/// <summary>
	/// Drops any earlier connection without an event and starts a new one.
	/// </summary>
	public void Connect(string ip, int port)
	{
		Connection conn = new Connection();
		Connection previous;
		lock (locker)
		{
			previous = current;
			current = conn;
		}
		if (previous != null)
			Close(previous, false);

		Thread thread = new Thread(() => Run(conn, ip, port));
		thread.IsBackground = true;
		thread.Name = "SocketRead " + ip + ":" + port;
		thread.Start();
	}

	/// <summary>
	/// Called from the send thread. A failed write closes the connection.
	/// </summary>
	public void SendData(string data)
	{
		Connection conn;
		lock (locker)
			conn = current;
		if (conn == null || conn.stream == null || Volatile.Read(ref conn.closed) != 0)
			return;

		byte[] bytes = Encoding.UTF8.GetBytes(data + "\n");
		try
		{
			lock (conn.writeLock)
			{
				conn.stream.Write(bytes, 0, bytes.Length);
				conn.stream.Flush();
			}
		}
		catch (Exception e)
		{
			if (Volatile.Read(ref conn.closed) == 0)
				Post(SocketEvent.ON_ERROR, "errorMessage", e.Message);
			Close(conn, true);
		}
	}

	public void DisconnectFromServer()
	{
		Connection conn;
		lock (locker)
			conn = current;
		if (conn != null)
			Close(conn, true);
	}

	private void Run(Connection conn, string ip, int port)
	{
		try
		{
			TcpClient client = new TcpClient();
			conn.client = client;
			if (!client.ConnectAsync(ip, port).Wait(CONNECT_TIMEOUT_MS))
				throw new TimeoutException("Connect to " + ip + ":" + port + " timed out");
			client.NoDelay = true;
			conn.stream = client.GetStream();
		}
		catch (Exception e)
		{
			Exception cause = e is AggregateException && e.InnerException != null ? e.InnerException : e;
			if (Interlocked.Exchange(ref conn.closed, 1) == 0)
			{
				if (conn.client != null)
					conn.client.Close();
				Post(SocketEvent.ON_ERROR, "errorMessage", cause.Message);
			}
			return;
		}

		if (Volatile.Read(ref conn.closed) != 0)
		{
			conn.client.Close();
			return;
		}
		Post(SocketEvent.ON_CONNECT, null, null);

		try
		{
			StreamReader reader = new StreamReader(conn.stream, new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (Volatile.Read(ref conn.closed) != 0)
					return;
				if (line.Length > 0)
					Post(SocketEvent.ON_MESSAGE, "message", line);
			}
		}
		catch (Exception e)
		{
			if (Volatile.Read(ref conn.closed) == 0)
				Post(SocketEvent.ON_ERROR, "errorMessage", e.Message);
		}
		Close(conn, true);
	}

	private void Close(Connection conn, bool report)
	{
		if (Interlocked.Exchange(ref conn.closed, 1) != 0)
			return;
		try
		{
			if (conn.client != null)
				conn.client.Close();
		}
		catch (Exception)
		{
		}
		if (report && conn.stream != null)
			Post(SocketEvent.ON_DISCONNECT, null, null);
	}

	private void Post(SocketEvent type, string key, string value)
	{
		Hashtable data = new Hashtable();
		if (key != null)
			data[key] = value;
		SocketBaseEvent evt = new SocketBaseEvent(type, data);
		pendingEvents.Enqueue(() =>
		{
			OnSocketEventDelegate handler = onEvent;
			if (handler != null)
				handler(evt);
		});
	}
}
