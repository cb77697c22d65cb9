using System;
using System.Collections.Generic;
using System.Threading;

namespace OzCommon
{
	public class OzThreadMessage
	{
		public object Sender;
		public int MessageId;
		public object MessageParam1;
		public object MessageParam2;

		public OzThreadMessage(object sender, int messageId, object messageParam1, object messageParam2)
		{
			Sender = sender;
			MessageId = messageId;
			MessageParam1 = messageParam1;
			MessageParam2 = messageParam2;
		}

		public override string ToString()
		{
			return "Message " + MessageId;
		}
	}

	/// <summary>
	/// A worker thread handling posted messages in order. Subclasses override OnMessage (and pass
	/// unknown ids to the base) and may override Execute, which runs the message loop.
	/// </summary>
	public class OzThreadModule
	{
		private const int WM_OZ_STOP = 1000;

		private readonly Queue<OzThreadMessage> _messageQueue = new Queue<OzThreadMessage>();
		private readonly Queue<OzThreadMessage> _priorityQueue = new Queue<OzThreadMessage>();
		private readonly ManualResetEvent _messageAvailable = new ManualResetEvent(false);
		private readonly object _startedLock = new object();

		protected readonly ManualResetEvent ModuleStarted = new ManualResetEvent(false);
		protected readonly ManualResetEvent ModuleStopped = new ManualResetEvent(false);
		public Thread thread;

		public string ThreadName { get; private set; }
		public bool Stopped { get; protected set; }

		public OzThreadModule(string name)
		{
			ThreadName = name;
			Stopped = true;
		}

		protected virtual void OnMessage(OzThreadMessage threadMessage)
		{
			switch (threadMessage.MessageId)
			{
				case WM_OZ_STOP:
					// Messages still queued behind the stop message wait for the next Start.
					Stopped = true;
					break;
			}
		}

		/// <summary>
		/// Handles the queued messages without waiting; may be called from inside OnMessage.
		/// </summary>
		public bool PeekMessages()
		{
			lock (_messageQueue)
			{
				if (_messageQueue.Count + _priorityQueue.Count == 0)
					return false;
			}
			return GetMessages();
		}

		/// <summary>
		/// Waits for a message, then handles the queued ones until the queue is empty or the
		/// module stops.
		/// </summary>
		public bool GetMessages()
		{
			_messageAvailable.WaitOne();
			while (!Stopped)
			{
				OzThreadMessage message;
				lock (_messageQueue)
				{
					if (_priorityQueue.Count > 0)
						message = _priorityQueue.Dequeue();
					else if (_messageQueue.Count > 0)
						message = _messageQueue.Dequeue();
					else
					{
						_messageAvailable.Reset();
						break;
					}
				}
				try
				{
					OnMessage(message);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ThreadName + ": " + message + ": " + ex);
				}
			}
			return true;
		}

		public OzThreadMessage PostMessage(object sender, int messageId, object messageParam1 = null, object messageParam2 = null, bool priority = false)
		{
			OzThreadMessage threadMessage = new OzThreadMessage(sender, messageId, messageParam1, messageParam2);
			lock (_messageQueue)
			{
				if (priority)
					_priorityQueue.Enqueue(threadMessage);
				else
					_messageQueue.Enqueue(threadMessage);
				_messageAvailable.Set();
			}
			return threadMessage;
		}

		protected virtual void Execute()
		{
			ModuleStarted.Set();

			while (!Stopped)
			{
				GetMessages();
			}

			ModuleStopped.Set();
		}

		private void DoExecute()
		{
			try
			{
				Execute();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ThreadName + ": " + ex);
				Stopped = true;
				ModuleStopped.Set();
			}
		}

		public void Start()
		{
			lock (_startedLock)
			{
				if (!Stopped)
					throw new Exception("Module already started");
				// a stopped run's thread may still be on its way out
				if (thread != null && thread != Thread.CurrentThread)
					thread.Join();

				ModuleStarted.Reset();
				ModuleStopped.Reset();
				Stopped = false;
				thread = new Thread(DoExecute);
				thread.IsBackground = true;
				thread.Name = ThreadName;
				thread.Start();
			}
		}

		public void WaitUntilStarted()
		{
			ModuleStarted.WaitOne();
		}

		public void WaitUntilStopped()
		{
			ModuleStopped.WaitOne();
		}

		/// <summary>
		/// Asks the thread to stop after the messages posted before.
		/// </summary>
		public virtual void Stop()
		{
			PostMessage(this, WM_OZ_STOP, null, null, false);
		}

		public void StopAndWait()
		{
			if (!Stopped)
			{
				Stop();
				WaitUntilStopped();
			}
		}
	}
}
