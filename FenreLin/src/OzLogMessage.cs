/*
 * Represents one log entry and turns it into text lines of the form timestamp, level, source name,
 * then message, and can read such a line back. The timestamp text is cached in static fields and
 * shared across instances, so building many messages in a burst avoids formatting the clock each
 * time. When a prefix is given, the constructor builds the full output at once, with the prefix
 * placed on each line. ToString returns that stored text, or formats the plain message when there
 * is no prefix.
 */
using System;
using System.Text;

namespace FenreLin
{
    public class OzLogMessage
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        // Cached timestamp to avoid unnecessary Datetime fetches
        private static int _lastTick = Environment.TickCount;
        /// <summary>
        /// Set once when the type is first used, so the first messages use this value until 500 ms
        /// pass.
        /// </summary>
        private static string _currentDateTime = DateTime.Now.ToString(DateFormat);

        public string TimeStamp { get; set; }
        public OzLogSource LogSource { get; set; }
        public LogLevel LogLevel { get; set; }
        public string LogMessage { get; set; }

        private string LogMessagePrefixed { get; set; }
        private string LogPrefix { get; set; }

        public OzLogMessage()
        {
        }

        public OzLogMessage(OzLogSource sender, LogLevel level, string prefix, string logMsg)
        {
            // If more than half a second has passed, cache a new time value
            if (Environment.TickCount - _lastTick > 500)
            {
                _lastTick = Environment.TickCount;
                _currentDateTime = DateTime.Now.ToString(DateFormat);
            }
            // Every message built within the same 500 ms window gets the same timestamp string.
            TimeStamp = _currentDateTime;
            LogSource = sender;
            LogLevel = level;
            LogPrefix = prefix;
            // Null characters become spaces so the text stays printable.
            LogMessage = logMsg.Replace('\0',' ');

            if (prefix != String.Empty)
            {
                var logMessagePrefixed = new StringBuilder();
                // The default separator is "\r"; a message that uses only "\n" therefore stays one
                // line here.
                var newLine = "\r";
                // Assume the newline convention is the same in both messages
                if (LogMessage.Contains("\r\n"))
                {
                    newLine = "\r\n";
                }
                // split it up so we can add a prefix in front of each line
                string[] messageLines = LogMessage.Split(new[] { newLine },StringSplitOptions.None);

                // For "a\r\nb\r\n" with prefix "P", the lines are "a", "b" and "", and the
                // trailing empty one is skipped, giving two formatted lines "P a" and "P b".
                for (int i = 0; i < messageLines.Length; i++)
                {
                    // don't write out the last newline
                    if (i == messageLines.Length-1 && messageLines[i].Trim() == string.Empty)  { continue; }
                    var messageLine = new StringBuilder();
                    messageLine.Append(LogPrefix);
                    messageLine.Append(" ");
                    messageLine.Append(messageLines[i]);
                    // AppendLine adds Environment.NewLine, which is why the trailing newline
                    // characters are trimmed afterwards.
                    logMessagePrefixed.AppendLine(ToFormatedLogLine(messageLine.ToString()));
                }
                // Lastly, trim the last newline
                LogMessagePrefixed = logMessagePrefixed.ToString().TrimEnd('\r','\n');
            }
        }

        /// <summary>
        /// Produces "timestamp LEVEL source: text", where the source name depends on the source's
        /// DisplayLevel.
        /// </summary>
        private string ToFormatedLogLine(string msg)
        {
            var message = new StringBuilder();
            message.Append(TimeStamp);
            message.Append(" ");
            message.Append(LogLevelToString()); 
            message.Append(" ");
            // Spaces become underscores, so a source named "my dev" is written as "my_dev".
            message.Append(LogSource.Name().Replace(" ", "_")); 
            message.Append(": ");
            message.Append(msg);
            return message.ToString();
        }

        /// <summary>
        /// A null or empty prefix takes the plain path; a non-empty one returns the text built in
        /// the constructor.
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(LogPrefix))
            {
                return LogMessagePrefixed;
            }
            return ToFormatedLogLine(LogMessage);
        }

        /// <summary>
        /// Any level not listed, including DEBUG itself, is written as "DEBUG".
        /// </summary>
        public string LogLevelToString()
        {
            switch (LogLevel)
            {
                case LogLevel.INFO:
                    return "INFO";
                case LogLevel.WARNING:
                    return "WARNING";
                case LogLevel.ERROR:
                    return "ERROR";
                case LogLevel.TRACE:
                    return "TRACE";
                case LogLevel.DEBUG:
                default:
                    return "DEBUG";
            }
        }

        /// <summary>
        /// Fills this instance from a line in the layout ToFormatedLogLine writes and returns it,
        /// or returns null if any step throws. The 19 characters match the length of DateFormat. A
        /// level word not in the switch leaves LogLevel unchanged. The source is rebuilt from the
        /// displayed name, not from the original FullName.
        /// </summary>
        internal OzLogMessage Parse(string logLine)
        {
            try
            {
                TimeStamp = OzCommonStrings.ChopFront(ref logLine, 19);
                OzCommonStrings.ChopFront(ref logLine, 1);
                var loglev = OzCommonStrings.Splithead(' ', ref logLine);
                switch (loglev)
                {
                    case "DEBUG":
                        LogLevel = LogLevel.DEBUG;
                        break;
                    case "WARNING":
                        LogLevel = LogLevel.WARNING;
                        break;
                    case "ERROR":
                        LogLevel = LogLevel.ERROR;
                        break;
                    case "INFO":
                        LogLevel = LogLevel.INFO;
                        break;
                    case "TRACE":
                        LogLevel = LogLevel.TRACE;
                        break;
                }
                var caller = OzCommonStrings.Splithead(": ", ref logLine);
                LogSource = new OzLogSource(caller);
                LogMessage = logLine;
                return this;
            }
            catch
            {
            }
            return null;
        }
    }
}
