// Project class (was missing): the send thread used by SocketClient (src root): writes queued frames off the main thread.
using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// One background thread that runs queued send calls in order. Start is called before every
/// connect and Stop after every disconnect; a Start after a Stop runs a new thread. Frames
/// still queued at Stop are dropped.
/// </summary>
public class ThreadManager
{
	private class SendJob
	{
		public Action<string> callback;
		public string data;
	}

	private readonly object locker = new object();
	private Queue<SendJob> queue = new Queue<SendJob>();
	private Thread thread;
	private bool running;

	public void Start()
	{
		lock (locker)
		{
			if (running)
				return;
			running = true;
			queue = new Queue<SendJob>();
			Queue<SendJob> ownQueue = queue;
			thread = new Thread(() => SendLoop(ownQueue));
			thread.IsBackground = true;
			thread.Name = "SocketSend";
			thread.Start();
		}
	}

	public void Stop()
	{
		lock (locker)
		{
			if (!running)
				return;
			running = false;
			queue.Clear();
			Monitor.PulseAll(locker);
		}
	}

	public void EnqueueSend(Action<string> callback, string data)
	{
		lock (locker)
		{
			if (!running)
				return;
			queue.Enqueue(new SendJob { callback = callback, data = data });
			Monitor.PulseAll(locker);
		}
	}

	private void SendLoop(Queue<SendJob> ownQueue)
	{
		while (true)
		{
			SendJob job;
			lock (locker)
			{
				// A Stop, or a Stop followed by a new Start, gives this thread's queue up.
				while (running && queue == ownQueue && ownQueue.Count == 0)
					Monitor.Wait(locker);
				if (!running || queue != ownQueue)
					return;
				job = ownQueue.Dequeue();
			}

			try
			{
				job.callback(job.data);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("Socket send failed: " + e.Message);
			}
		}
	}
}
