using System;

namespace FenreLin
{
    /// <summary>
    /// Starts and stops the framework on its own thread module. The events may be raised on that
    /// thread.
    /// </summary>
    public static class BootLoader
    {
        public enum BootLoaderState
        {
            Stopped,
            Starting,
            Running,
            Stopping
        }

        public static OzLogSource logSource = OzBase.LogSource.RegisterSubSource("Bootloader");

        private static readonly object _sync = new object();
        private static OzThreadModule _bootThread;

        public static BootLoaderState BootState { get; private set; }

        public static event EventHandler<EventArgs> OnStartRequested;
        public static event EventHandler<EventArgs> OnStartCompleted;
        public static event EventHandler<EventArgs> OnStopRequested;
        public static event EventHandler<EventArgs> OnStopCompleted;
        public static event EventHandler<EventArgs> OnExecutionHalted;

        private static void CallEvent(EventHandler<EventArgs> handler)
        {
            if (handler != null) handler(null, EventArgs.Empty);
        }

        /// <summary>
        /// Returns at once, no longer Stopped; OnStartCompleted follows from the boot thread.
        /// </summary>
        public static void StartExecution(bool noConsole)
        {
            lock (_sync)
            {
                if (BootState != BootLoaderState.Stopped)
                    return;
                BootState = BootLoaderState.Starting;
                _bootThread = new OzThreadModule("BootLoader");
                _bootThread.OnStartRequested += BootThreadStarted;
            }
            OzLogger.Log(logSource, LogLevel.INFO, "Start requested.");
            CallEvent(OnStartRequested);
            _bootThread.Start();
        }

        private static void BootThreadStarted(object sender, EventArgs e)
        {
            lock (_sync)
            {
                if (BootState != BootLoaderState.Starting)
                    return;
                BootState = BootLoaderState.Running;
            }
            OzLogger.Log(logSource, LogLevel.INFO, Labeling.ProductName + " started.");
            CallEvent(OnStartCompleted);
        }

        /// <summary>
        /// Returns when stopped, so a start can follow at once.
        /// </summary>
        public static void Stop()
        {
            OzThreadModule bootThread;
            lock (_sync)
            {
                if (BootState == BootLoaderState.Stopped || BootState == BootLoaderState.Stopping)
                    return;
                BootState = BootLoaderState.Stopping;
                bootThread = _bootThread;
            }
            OzLogger.Log(logSource, LogLevel.INFO, "Stop requested.");
            CallEvent(OnStopRequested);
            bootThread.StopAndWait();
            lock (_sync)
            {
                BootState = BootLoaderState.Stopped;
            }
            OzLogger.Log(logSource, LogLevel.INFO, Labeling.ProductName + " stopped.");
            CallEvent(OnStopCompleted);
        }

        public static void StopExecution()
        {
            Stop();
            OzLogger.Log(logSource, LogLevel.INFO, "Execution halted.");
            CallEvent(OnExecutionHalted);
        }
    }
}
