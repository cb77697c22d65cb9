using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FenreLin;
using FenreLin.Logger;

namespace FenreLin
{
    /// <summary>
    /// Static class to call the Framework from a console without any manipulation of the current running process
    /// </summary>
    public static class StartConsole
    {
          #region P/Invokes

        [DllImport("kernel32.dll", EntryPoint = "AllocConsole", SetLastError = true)]
        static extern bool AllocConsole();

        [DllImport("kernel32.dll", EntryPoint = "FreeConsole", SetLastError = true)]
        static extern bool FreeConsole();

        [DllImport("kernel32", SetLastError=true)] 
        static extern bool AttachConsole(int dwProcessId);

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// The GetWindowThreadProcessId function retrieves the identifier of the thread that created the specified window and, 
        /// optionally, the identifier of the process that created the window.
        /// </summary>
        /// <param name="hWnd">C++ ( hWnd [in]. Type: HWND )<br>A handle to the window.</br></param>
        /// <param name="lpdwProcessId">C++ ( lpdwProcessId [out, optional]. Type: LPDWORD )<br>A pointer to a variable that receives the process identifier. If this parameter is not NULL, 
        /// GetWindowThreadProcessId copies the identifier of the process to the variable; otherwise, it does not.</br>
        /// </param>
        /// <returns>
        /// C++ ( Type: DWORD )<br>The return value is the identifier of the thread that created the window.</br>
        /// </returns>
        [DllImport("user32.dll", SetLastError = true)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        #endregion

        #region Console Mode
        /// <summary>
        /// Gets a value indicating whether one should display log output to .NET Console.
        /// </summary>
        /// <value><c>true</c> if log to console; otherwise, <c>false</c>.</value>
        public static bool LogToConsole
        {
            get
            {
                return ProgramInit.LogToConsole;
            }
        }

        /// <summary>
        /// Executes the framework synchronously within the console.
        /// </summary>
        public static void OpenConsole()
        {
            // The handler is attached only while the framework runs, so console output stops after
            // the loop.
            OzAppLogger.Log += LoggerLog;
            BootLoader.StartExecution(true);
            // Blocks the calling thread and polls every 100 ms until BootLoader reports Stopped.
            while (BootLoader.BootState != BootLoader.BootLoaderState.Stopped)
            {
                Thread.Sleep(100);
            }
            OzAppLogger.Log -= LoggerLog;

            // SendKeys is skipped under Mono.
            if (OzCommonWindows.IsRunningOnMono())
            {
                return;
            }
            // this is quite a mouthful, but in essence we need to release the console explicitly
            // this is required because we had it attached to the console at the same time as an FCL process
            // FreeConsole should return focus to the FCL process but unfortunately NOT allow it to read self from Console (receive keystrokes)
            // so we send the {enter} key to the process via SendKeys
            SendKeys.SendWait("{ENTER}");
            SendKeys.Flush();            
        }
        
        private static void LoggerLog(object sender, OzLoggerEventArgs e)
        {
            if (LogToConsole)
            {
                Console.WriteLine(e.LogMessage.ToString());
                // The prompt is rewritten after each log line because the line overwrote the
                // previous one.
                WritePrompt();
            }
        }
        
        public static void WritePrompt()
        {
            Console.Write("> ");
        }
        
        #endregion
    }
}
