/*
 * Front end for writing log entries. Log splits multi-line text into one OzLogMessage per
 * non-empty line and raises the static OnLogWrite event for each, passing the source as sender.
 * Nothing is stored here, so entries go only to whatever handlers are attached at that moment.
 */
using System;
using System.Linq;

namespace FenreLin
{
    public static class OzLogger
    {
        public static event EventHandler<OzLoggerEventArgs> OnLogWrite;
        
        private static void CallLogWrite(OzLogSource sender, OzLogMessage message)
        {
            // Copying the delegate first means a handler removed after the null check cannot cause
            // a null call.
            var handler = OnLogWrite;
            if (handler != null)
            {
                handler(sender, new OzLoggerEventArgs(message));
            }
        }

        /// <summary>
        /// An empty prefix makes each message take the plain, unprefixed format.
        /// </summary>
        public static void Log(OzLogSource sender, LogLevel level, string logMessage)
        {
            Log(sender, level, String.Empty, logMessage);
        }

        public static void Log(OzLogSource sender, LogLevel level, string prefix, string logMessage)
        {
            // Splits on "\n" and strips a trailing "\r", so "a\r\n\r\nb" raises two events, "a"
            // and "b", and blank lines are dropped.
            if (logMessage.Contains("\n"))
            {
                string[] split = logMessage.Split(new[] { '\n' });
                foreach (string message in split)
                {
                    var trimmed = message.TrimEnd('\r');
                    if (trimmed.Length > 0)
                    {
                        var logMsg = new OzLogMessage(sender, level, prefix, trimmed);
                        CallLogWrite(sender, logMsg);
                    }
                }
            }
            else {
                var logMsg = new OzLogMessage(sender, level, prefix, logMessage);
                CallLogWrite(sender, logMsg);
            }
        }
    }

    /// <summary>
    /// Carries the log message to OnLogWrite handlers; it is set once in the constructor.
    /// </summary>
    public class OzLoggerEventArgs : EventArgs
    {
        public OzLogMessage LogMessage { get; private set; }

        public OzLoggerEventArgs(OzLogMessage logMessage)
        {
            this.LogMessage = logMessage;
        }
    }
}
