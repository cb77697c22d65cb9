/*
 * Runs a message loop on one background thread: callers post OzThreadMessages from any thread into
 * two queues, and the worker drains them, raising OnMessageReceived for each and the start and
 * stop events for the control ids. A non-priority post goes to the postponed queue whenever the
 * main queue is non-empty, and the consumer moves one postponed message forward each time the main
 * queue runs dry, so priority posts overtake postponed ones. A manual-reset event wakes the
 * consumer; posts set it, and GetMessages resets it under the queue lock once both queues are
 * empty. Start creates the worker, which posts WM_STARTED, claims the queue and loops until
 * WM_OZ_STOP sets _stopped; RequestStop and StopAndWait post the stop messages. Every module joins
 * a static registry sorted by name, and failures are logged, passed to a local or global handler
 * and reflected in the health fields.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using FenreLin;

namespace FenreLin
{
    /// <summary>
    /// Implements IComparable so ThreadList can sort the shared registry by ThreadName.
    /// </summary>
    public sealed class OzThreadModule : OzPart, IComparable
    {
        /// <summary>
        /// Raised on the worker thread for every handled message, including the internal start and
        /// stop ids, before DoOnMessage acts on those ids.
        /// </summary>
        public event EventHandler<ThreadMessageReceivedArgs> OnMessageReceived;
        public event EventHandler<EventArgs> OnStartRequested;
        public event EventHandler<EventArgs> OnStopRequested;

        private void CallOnMessageReceived(OzThreadMessage message)
        {
            // Copying the delegate to a local means a concurrent unsubscribe between the null
            // check and the call cannot leave it null.
            var handler = OnMessageReceived;
            if (handler != null) handler(this, new ThreadMessageReceivedArgs(message));
        }

        private void CallOnStartRequested()
        {
            var handler = OnStartRequested;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private void CallOnStopRequested()
        {
            var handler = OnStopRequested;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Control ids: DoOnMessage acts on 501, 502 and 1000 after OnMessageReceived has seen them
        /// like any other message.
        /// </summary>
        private const int WM_THREADSYSTEM = 500;
        private const int WM_STARTED = 501;
        private const int WM_STOPREQUESTED = 502;
        private const int WM_OZ_STOP = 1000;
        public const int WM_APP = 10000;
        /// <summary>
        /// Shared parent log source; the constructor replaces each instance's logSource with a
        /// sub-source named after the module.
        /// </summary>
        public static OzLogSource logSourceTM = OzBase.LogSource.RegisterSubSource("OzThreadModule");
        public OzLogSource logSource = logSourceTM;


        /// <summary>
        /// Registry of constructed modules, guarded by locking on the list itself; Construct adds
        /// to it, and DoExecute's exit and the finalizer remove from it.
        /// </summary>
        private static volatile List<OzThreadModule> _threadList;
        private readonly object _startedLock = new object();
        /// <summary>
        /// Receives formatted exception lines; when set, GlobalExceptionHandler is not called for
        /// this module.
        /// </summary>
        public OnThreadModuleException LocalExceptionHandler;
        public static OnThreadModuleException GlobalExceptionHandler;

        /// <summary>
        /// Set under _startedLock by StartFake and cleared only when the worker leaves DoExecute,
        /// so a second start before then throws.
        /// </summary>
        private bool _started;
        public OzThreadMessage LastMessage;
        /// <summary>
        /// Main queue: priority posts and any post made while it is empty. Its lock also guards
        /// _postPonedMessageQueue.
        /// </summary>
        private readonly Queue<OzThreadMessage> _messageQueue;
        /// <summary>
        /// Holds non-priority posts made while the main queue is non-empty; GetMessages feeds them
        /// into the main queue one at a time.
        /// </summary>
        private readonly Queue<OzThreadMessage> _postPonedMessageQueue;
        /// <summary>
        /// Manual reset, so it stays signalled until GetMessages finds both queues empty and resets
        /// it.
        /// </summary>
        private readonly ManualResetEvent _messageAvailable;
        private object ThreadIdLock = new object();
        /// <summary>
        /// Hash code of the one thread allowed to consume the queues; -1 until claimed.
        /// </summary>
        private int _firstThreadCallingGetMessage = -1;
        /// <summary>
        /// Starts true so Running is false before Start; StartFake clears it and WM_OZ_STOP sets it
        /// again.
        /// </summary>
        private bool _stopped = true;
        private ManualResetEvent ModuleStarted = new ManualResetEvent(false);
        private ManualResetEvent ModuleStopped = new ManualResetEvent(false);
        public Thread thread;

        private string _executeLocation = "Undefined execution.";
        public string Healthcolour = "green";
        public string Healthdetails = String.Empty;
        /// <summary>
        /// TickCount of the last exception that escaped Execute; DoExecute compares it with the
        /// current tick to decide when health returns to green.
        /// </summary>
        private int _lastErrorTimeStamp = Environment.TickCount;

        public OzThreadModule(string name)
            : base(name)
        {
            MessageHistory = new List<OzThreadMessage>();
            SlowMessageHistory = new List<OzThreadMessage>();
            _messageQueue = new Queue<OzThreadMessage>();
            _postPonedMessageQueue = new Queue<OzThreadMessage>();
            _messageAvailable = new ManualResetEvent(false);
            logSource = logSourceTM.RegisterSubSource(name);

            Construct(name);
        }

        ~OzThreadModule()
        {
            lock (_threadList)
            {
                if (_threadList.Contains(this))
                    _threadList.Remove(this);
            }
        }

        

        /// <summary>
        /// Sorts the shared list in place under its lock, then returns a copy, so callers can
        /// enumerate it without holding the lock or seeing later changes.
        /// </summary>
        public static List<OzThreadModule> ThreadList
        {
            get
            {
                lock (_threadList)
                {
                    _threadList.Sort();
                    return new List<OzThreadModule>(_threadList);
                }
            }
        }

        public List<OzThreadMessage> MessageHistory { get; private set; }
        public List<OzThreadMessage> SlowMessageHistory { get; private set; }
        public string ThreadName { get; private set; }

        /// <summary>
        /// Counts are read without taking the queue lock, so they are momentary values.
        /// </summary>
        public int QueueSize
        {
            get { return _messageQueue.Count + _postPonedMessageQueue.Count; }
        }

        public int PriorityQueueSize
        {
            get { return _messageQueue.Count; }
        }

        public int NormalQueueSize
        {
            get { return _postPonedMessageQueue.Count; }
        }

        private void Construct(string name)
        {
            // The registry is created lazily by the first constructed module.
            if (_threadList == null) _threadList = new List<OzThreadModule>();
            lock (_threadList)
                _threadList.Add(this);

            ThreadName = name;
        }

        public bool Running
        {
            get { return !_stopped; }

        }

        /// <summary>
        /// Runs on the worker thread for each dequeued message.
        /// </summary>
        private void DoOnMessage(OzThreadMessage threadMessage)
        {
            CallOnMessageReceived(threadMessage);

            switch (threadMessage.MessageId)
            {
                case WM_STARTED:
                    if (OnStartRequested != null) CallOnStartRequested();
                    break;

                case WM_STOPREQUESTED:
                    if (OnStopRequested != null) CallOnStopRequested();
                    break;

                case WM_OZ_STOP:
                    // _started is cleared when the worker thread ends, which allows Start to be called again.
                    // Messages still queued behind WM_OZ_STOP are not processed by this run.
                    _stopped = true;
                    break;
            }
        }

        private bool PeekMessages()
        {
            return PeekMessages(-1);
        }

        /// <summary>
        /// Counts both queues under the lock and enters GetMessages only when something waits, so
        /// it does not block on an empty queue.
        /// </summary>
        private bool PeekMessages(int maxIterations)
        {
            var count = 0;
            lock (_messageQueue)
            {
                count = _messageQueue.Count + _postPonedMessageQueue.Count;
            }
            return count > 0 && GetMessages(maxIterations);
        }

        private bool GetMessages()
        {
            return GetMessages(-1);
        }

        /// <summary>
        /// Blocks until signalled, then handles messages until the queues run dry, the module stops
        /// or the iteration limit is spent; -1 means no limit.
        /// </summary>
        private bool GetMessages(int maxIterations)
        {
            var threadId = Thread.CurrentThread.GetHashCode();
            // The claimed thread skips the lock; the first other caller claims the slot, and any
            // later different thread gets an exception.
            if (_firstThreadCallingGetMessage != threadId)
            {
                lock (ThreadIdLock)
                {
                    if (_firstThreadCallingGetMessage == -1)
                        _firstThreadCallingGetMessage = threadId;
                    else
                        throw new Exception("CRITICAL ERROR: multiple threads are using the getMessages() function!");
                }
            }

            // No timeout: the call blocks until a post sets the event.
            if (_messageAvailable.WaitOne())
            {
                {
                    var keepChecking = true;
                    // _stopped is rechecked on each pass, so handling WM_OZ_STOP ends the loop
                    // right after that message.
                    while (keepChecking && !_stopped && (maxIterations == -1 || maxIterations-- > 0))
                    {
                        keepChecking = false;
                        var found = false;
                        OzThreadMessage message = null;

                        lock (_messageQueue)
                        {
                            // Trace: main [B], postponed [C]; B is taken and C is moved forward;
                            // the next pass takes C and, with both queues empty, resets the event.
                            // A priority P posted while B waits lands behind B and so runs before
                            // C.
                            if (_messageQueue.Count > 0)
                            {
                                found = true;
                                message = _messageQueue.Dequeue();
                                if (_messageQueue.Count > 0)
                                {
                                    keepChecking = true;
                                }
                                else if (_postPonedMessageQueue.Count > 0)
                                {
                                    // Moving one postponed message forward keeps the main queue
                                    // non-empty while others wait, so later non-priority posts
                                    // keep landing behind them.
                                    _messageQueue.Enqueue(_postPonedMessageQueue.Dequeue());
                                    keepChecking = true;
                                }
                                else _messageAvailable.Reset();
                            }
                            else if (_postPonedMessageQueue.Count > 0)
                            {
                                found = true;
                                message = _postPonedMessageQueue.Dequeue();
                                if (_postPonedMessageQueue.Count > 0)
                                {
                                    _messageQueue.Enqueue(_postPonedMessageQueue.Dequeue());
                                    keepChecking = true;
                                }
                                else _messageAvailable.Reset();
                            }
                            else
                            {
                                // Resetting under the same lock the posters use means a post
                                // either happens before this check and is seen, or after it and
                                // sets the event again.
                                _messageAvailable.Reset();
                            }
                        }

                        // The handler runs outside the queue lock, so other threads can post while
                        // it executes.
                        if (found)
                        {
                            try
                            {
                                LastMessage = message;

                                // Keeps the last 100 handled messages, oldest dropped first; this
                                // lock also guards SlowMessageHistory.
                                lock (MessageHistory)
                                {
                                    MessageHistory.Add(LastMessage);
                                    while (MessageHistory.Count > 100)
                                        MessageHistory.RemoveAt(0);
                                }
                                message.Executestarted = Environment.TickCount;
                                DoOnMessage(message);
                                message.Executecompleted = Environment.TickCount;
                                // Times are TickCount milliseconds: started 5000 and completed
                                // 5400 gives 400 > 300, so the message is recorded as slow. A
                                // message whose handler throws skips this.
                                if (message.Executecompleted - message.Executestarted > 300)
                                {
                                    lock (MessageHistory)
                                    {
                                        SlowMessageHistory.Add(LastMessage);
                                        while (SlowMessageHistory.Count > 100)
                                            SlowMessageHistory.RemoveAt(0);
                                    }
                                }

                                // MessageProcessed is optional; when present it is signalled once
                                // handling completes.
                                if (message != null && message.MessageProcessed != null)
                                    message.MessageProcessed.Set();

                            }
                            catch (Exception ex)
                            {
                                // A failure is logged and the message's MessageProcessed is still
                                // set so waiters are released; ExecutionResult gets the exception
                                // text and the loop goes on to the next message.
                                OzLogger.Log(logSource, LogLevel.ERROR, ex.ToString());

                                if (message != null && message.MessageProcessed != null)
                                    message.MessageProcessed.Set();
                                var info = String.Empty;

                                if (LastMessage != null)
                                {
                                    info = "MSG: " + this + "; " + LastMessage + "; ";
                                    info += LastMessage.Caller;
                                    LastMessage.ExecutionResult = ex.ToString();
                                    message.Executecompleted = Environment.TickCount;
                                    OzLogger.Log(logSource, LogLevel.ERROR, info);
                                }
                                HandleException(ex, info);
                            }
                        }
                    }
                    if (keepChecking && maxIterations == 0)
                    {
                        _messageAvailable.Set();
                    }
                }

            }

            // The result is always true.
            return true;
        }

        private void HandleException(Exception ex, string info)
        {
            // Produces text such as "Worker (Type/Method) - System.InvalidOperationException:
            // message, context".
            string exceptionline = String.Format("{0} ({1}/{2}) - {3}: {4}, {5}", ThreadName, ex.TargetSite.DeclaringType, ex.TargetSite.Name, ex.GetType().FullName, ex.Message, info);

            // Exceptions thrown by either handler are swallowed so they cannot escape into the
            // message loop.
            if (LocalExceptionHandler != null)
            {
                try
                {
                    LocalExceptionHandler(exceptionline);
                }
                catch (Exception) { }
            }
            else if (GlobalExceptionHandler != null)
            {
                try
                {
                    GlobalExceptionHandler(exceptionline);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Overwrites the consumer claim rather than checking it, signals ModuleStarted once the
        /// claim is made, then pumps messages until stopped.
        /// </summary>
        private void Execute()
        {
            _executeLocation = "Default execution.";

            lock (ThreadIdLock)
            {
                _firstThreadCallingGetMessage = Thread.CurrentThread.GetHashCode();
            }

            ModuleStarted.Set();

            while (!_stopped)
            {
                GetMessages();
            }

            ModuleStopped.Set();
        }

        private void DoExecute()
        {
            // WM_STARTED is an ordinary post, so OnStartRequested fires on the worker after
            // anything already in the main queue.
            PostMessage(this, WM_STARTED);
            while (!_stopped)
            {
                try
                {
                    _executeLocation = "Customized execution.";
                    Execute();
                    // Health turns green again only when more than 10000 ms have passed
                    // since the last error. This is reached only after Execute returns, which
                    // happens once the module is stopped.
                    if (Environment.TickCount - 10000 > _lastErrorTimeStamp)
                    {
                        Healthcolour = "green";
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex, _executeLocation);
                    // After an exception escapes Execute, the worker sleeps 1000 ms
                    // and then re-enters Execute. That re-claims the queue for this thread and
                    // sets ModuleStarted again.
                    Thread.Sleep(1000);
                    Healthcolour = "red";
                    // Details are not cleared when health later turns green; they keep the last
                    // escaped exception.
                    Healthdetails = DateTime.Now + " " + ex.Message + OzCommonStrings.CrLf + " " + ex.StackTrace;
                    _lastErrorTimeStamp = Environment.TickCount;
                }
            }

            ModuleStopped.Set();

            // After this removal the finalizer finds nothing to remove.
            lock (_threadList)
            {
                _threadList.Remove(this);
            }

            // Not under _startedLock: StopAndWait holds it while it joins this thread.
            _started = false;
        }

        /// <summary>
        /// Always lands in the main queue, ahead of every waiting postponed message; the message
        /// object is not returned.
        /// </summary>
        public void PostPriorityMessage(object sender, int messageId, object messageParam1, object messageParam2)
        {
            PostMessage(sender, messageId, messageParam1, messageParam2, true);
        }

        /// <summary>
        /// Returns the queued message so the caller can track it; GetMessages fills in its timings
        /// and result.
        /// </summary>
        public OzThreadMessage PostMessage(object sender, int messageId,
                                  object messageParam1 = null, object messageParam2 = null, bool priority = false)
        {
            var start = false;
            var threadMessage = new OzThreadMessage(sender, messageId, messageParam1, messageParam2);
            lock (_messageQueue)
            {
                if (priority)
                {
                    _messageQueue.Enqueue(threadMessage);
                }
                else
                {
                    if (_messageQueue.Count > 0)
                        _postPonedMessageQueue.Enqueue(threadMessage);
                    else
                        _messageQueue.Enqueue(threadMessage);
                }
                // A count of exactly one covers the empty-to-non-empty change; setting an already
                // set event is harmless.
                if (_messageQueue.Count == 1)
                    start = true;
            }
            if (start)
                _messageAvailable.Set();
            return threadMessage;
        }

        /// <summary>
        /// Same placement as a non-priority PostMessage, without returning the message.
        /// </summary>
        public void PostPostponedMessage(object sender, int messageId, object messageParam1, object messageParam2)
        {
            var start = false;
            var threadMessage = new OzThreadMessage(sender, messageId, messageParam1, messageParam2);
            lock (_messageQueue)
            {
                if (_messageQueue.Count > 0)
                    _postPonedMessageQueue.Enqueue(threadMessage);
                else
                {
                    _messageQueue.Enqueue(threadMessage);
                    if (_messageQueue.Count == 1)
                        start = true;
                }
            }
            if (start)
                _messageAvailable.Set();
        }

        /// <summary>
        /// Matches on id and reference equality of the parameters, since == on object compares
        /// references; two separately boxed 5s do not match and both get queued.
        /// </summary>
        public bool PostMessageIfNotInQueue(object sender, int messageId,
                                                       object messageParam1 = null, object messageParam2 = null,
                                                       bool postponed = false)
        {
            var start = false;
            lock (_messageQueue)
            {
                foreach (var queuedMessage in _messageQueue)
                {
                    if (queuedMessage.MessageId == messageId &&
                        queuedMessage.MessageParam1 == messageParam1 &&
                        queuedMessage.MessageParam2 == messageParam2)
                    {
                        return false;
                    }
                }
                foreach (var queuedMessage in _postPonedMessageQueue)
                {
                    if (queuedMessage.MessageId == messageId &&
                        queuedMessage.MessageParam1 == messageParam1 &&
                        queuedMessage.MessageParam2 == messageParam2)
                    {
                        return false;
                    }
                }

                // Without postponed the message always goes into the main queue, as a priority
                // post would.
                if (postponed && _messageQueue.Count > 0)
                    _postPonedMessageQueue.Enqueue(new OzThreadMessage(sender, messageId, messageParam1, messageParam2));
                else
                    _messageQueue.Enqueue(new OzThreadMessage(sender, messageId, messageParam1, messageParam2));

                if (_messageQueue.Count == 1)
                    start = true;
            }
            if (start)
                _messageAvailable.Set();

            return true;
        }

        /// <summary>
        /// The event is left as it is; if still set, the next wait returns at once, finds both
        /// queues empty and resets it.
        /// </summary>
        public void ClearMessageQueue()
        {
            lock (_messageQueue)
            {
                _messageQueue.Clear();
                _postPonedMessageQueue.Clear();
            }
        }

        /// <summary>
        /// Marks the module started and running without creating a thread; it throws if already
        /// started.
        /// </summary>
        public void StartFake()
        {
            lock (_startedLock)
            {
                if (_started == true)
                {
                    throw new Exception("Module alread started");
                }
                _started = true;
                this._stopped = false;
            }
        }

        /// <summary>
        /// StartFake runs first so a second Start throws before the events are reset; resetting
        /// them before the thread starts keeps waiters from seeing the previous run's signals.
        /// </summary>
        public void Start()
        {
            StartFake();
            ModuleStarted.Reset();
            ModuleStopped.Reset();

            thread = new Thread(DoExecute);
            // A background thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// No timeout: this blocks until Execute has claimed the queue.
        /// </summary>
        public void WaitUntilStarted()
        {
            ModuleStarted.WaitOne();
        }

        public void StartAndWait()
        {
            Start();
            WaitUntilStarted();
        }

        public void WaitUntilStopped()
        {
            ModuleStopped.WaitOne();
        }

        /// <summary>
        /// Both are non-priority posts, so they queue behind pending work and OnStopRequested fires
        /// before WM_OZ_STOP ends the loop.
        /// </summary>
        public void RequestStop()
        {
            PostMessage(this, WM_STOPREQUESTED);
            PostMessage(this, WM_OZ_STOP);
        }

        /// <summary>
        /// Holding _startedLock makes a concurrent Start or StartFake wait until shutdown finishes;
        /// if already stopped, this does nothing.
        /// </summary>
        public void StopAndWait()
        {
            lock (_startedLock)
            {
                if (!_stopped)
                {
                    RequestStop();
                    WaitUntilStopped();
                    // ModuleStopped is set before the worker leaves its loop and stays set, so a
                    // restart could meet the old worker still running.
                    if (thread != null && thread != Thread.CurrentThread)
                        thread.Join();
                }
            }
        }

        public bool IsStopped()
        {
            return _stopped;
        }

        /// <summary>
        /// Looks only at the main queue. The posting and dequeue paths move postponed messages only
        /// while the main queue is non-empty, so an empty main queue means nothing waits; the count
        /// is read without the lock.
        /// </summary>
        public bool Busy()
        {
            return _messageQueue.Count > 0;
        }

        /// <summary>
        /// Uses the default culture-sensitive string comparison; any non-module sorts as greater,
        /// because -1 is returned.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is OzThreadModule)
            {
                return ThreadName.CompareTo(((OzThreadModule)obj).ThreadName);
            }
            return -1;
        }

        /// <summary>
        /// Shows the main and postponed counts, for example "OzThread 'Worker', Q:2+3".
        /// </summary>
        public override string ToString()
        {
            return "OzThread '" + ThreadName + "', Q:" + _messageQueue.Count + "+" + _postPonedMessageQueue.Count;
        }


    }
}
