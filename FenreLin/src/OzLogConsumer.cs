/*
 * Base class for log sinks. Subclasses override Open, Close, Log and LoadLogCache. If the config
 * sets UseThread, every call is posted as a message to a dedicated OzThreadModule and handled in
 * MyThreadMessageReceived; otherwise it runs on the caller's thread. Either way, each logged
 * message also goes into a bounded in-memory cache, which callers can copy. The lifecycle is load
 * cache, open, log, then close, and after DoClose further messages are dropped.
 */
namespace FenreLin
{
    using System.Collections.Generic;

    public class OzLogConsumer
    {
        /// <summary>
        /// Message ids that MyThreadMessageReceived switches on; any other id is ignored.
        /// </summary>
        const int WM_OPEN = 10001;
        const int WM_LOG = 10002;
        const int WM_CLOSE = 10003;
        const int WM_LOADLOGCACHE = 10004;

        private string _name;
        private bool _isClosed;

        OzLogConsumerConfig _config;
        OzThreadModule _myThread;

        List<OzLogMessage> _logCache;
        
        public virtual OzLogConsumerConfig Config { get { return _config; } }

        /// <summary>
        /// The handler is attached before anything is posted. The cache load is posted ahead of the
        /// open request, which mirrors the synchronous branch's order.
        /// </summary>
        protected virtual void Init(string name, OzLogConsumerConfig configuration)
        {
            _isClosed = false;
            _name = name;
            _config = configuration;
            _logCache = new List<OzLogMessage>();

            if (Config.UseThread)
            {
                _myThread = new OzThreadModule(name);
                _myThread.StartAndWait();
                _myThread.OnMessageReceived += MyThreadMessageReceived;

                _myThread.PostMessage(this, WM_LOADLOGCACHE, null, null);
                _myThread.PostMessage(this, WM_OPEN, null, null);
            }
            else
            {
                UpdateLogCache(LoadLogCache());
                Open();
            }
        }
        
        public OzLogConsumer(string name)
        {
            Init(name, new OzLogConsumerConfig());
        }

        public OzLogConsumer(string name, OzLogConsumerConfig configuration)
        {
            Init(name, configuration);
        }

        /// <summary>
        /// A shallow copy taken under the lock, so the caller can enumerate it while another thread
        /// adds entries; the message objects themselves are shared.
        /// </summary>
        public List<OzLogMessage> GetLogCacheCopy()
        {
            List<OzLogMessage> returnValue = new List<OzLogMessage>();

            lock (_logCache)
            {
                foreach (var item in _logCache)
                {
                    returnValue.Add(item);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// In threaded mode, caching and Log both happen on the worker thread; otherwise they run
        /// inline on the caller's thread.
        /// </summary>
        internal void DoLog(OzLogMessage logMessage)
        {
            if (!_isClosed)
            {
                if (Config.UseThread)
                {
                    _myThread.PostMessage(this, WM_LOG, logMessage, null);
                }
                else
                {
                    AddToLogCache(logMessage);
                    Log(logMessage);
                }
            }
        }

        internal void DoClose()
        {
            // Setting the flag first means DoLog calls arriving after this point are dropped
            // rather than posted.
            _isClosed = true; 

            if (Config.UseThread)
            {
                // Posts the close request, then StopAndWait blocks until the worker thread stops.
                _myThread.PostMessage(this, WM_CLOSE, null, null);

                // Wait for this thread to exit, before destructing
                _myThread.StopAndWait();
            }
            else
            {
                Close();
            }
        }

        protected virtual void Open()
        {
        }

        protected virtual void Close()
        {
        }

        protected virtual void Log(OzLogMessage logEntry)
        {
        }

        protected virtual List<OzLogMessage> LoadLogCache()
        {
            return new List<OzLogMessage>();
        }

        void MyThreadMessageReceived(object sender, ThreadMessageReceivedArgs e)
        {
            switch (e.ThreadMessage.MessageId)
            {
                case WM_OPEN:
                    Open();
                    break;
                case WM_CLOSE:
                    Close();
                    break;
                case WM_LOG:
                    AddToLogCache((OzLogMessage)e.ThreadMessage.MessageParam1);
                    Log((OzLogMessage)e.ThreadMessage.MessageParam1);
                    break;
                case WM_LOADLOGCACHE:
                    UpdateLogCache(LoadLogCache());
                    break;
            }
            
        }

        /// <summary>
        /// Trims from the front, so the oldest entries go first. With LogCacheSize 1000, adding
        /// entry 1001 removes index 0. A size of zero or less leaves the cache empty after every
        /// add.
        /// </summary>
        private void AddToLogCache(OzLogMessage logEntry)
        {
            lock (_logCache)
            {
                _logCache.Add(logEntry);
                while (_logCache.Count > Config.LogCacheSize)
                {
                    _logCache.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Appends loaded items without trimming, so the cache can exceed LogCacheSize until the
        /// next AddToLogCache trims it.
        /// </summary>
        private void UpdateLogCache(List<OzLogMessage> logCacheItems)
        {
            lock (_logCache)
            {
                foreach (var item in logCacheItems)
                {
                    _logCache.Add(item);
                }
            }
        }
    }
}
