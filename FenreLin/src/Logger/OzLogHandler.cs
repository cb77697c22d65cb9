/*
 * Keeps recent formatted log lines in memory, grouped by the FullName of the source that wrote
 * them. OnLog has the signature of OzLogger.OnLogWrite handlers and appends each message's
 * ToString text to its source's list, creating the list on first use. GetLogMessages later gathers
 * lines from every source whose key contains a given name. Both work on the one shared static
 * dictionary.
 */
using System.Collections.Generic;

namespace FenreLin.Logger
{
    public static class OzLogHandler
    {
        public static int MaxLogCount { get; set; }

        public static Dictionary<string, List<string>> LogsByLogSource { get; private set; }

        static OzLogHandler()
        {
            MaxLogCount = 100;
            LogsByLogSource = new Dictionary<string, List<string>>();
        }
        public static void GetLogMessages(string logSourceName, out List<string> messages)
        {
            messages = new List<string>();

            foreach (var logsource in LogsByLogSource)
            {
                // Contains is a substring test, so asking for "COM1" also collects the sub-sources
                // "COM1/a" and "COM1/b", concatenated in dictionary order.
                if (logsource.Key.Contains(logSourceName))
                {
                    messages.AddRange(logsource.Value);
                }
            }
        }
        public static void OnLog(object sender, OzLoggerEventArgs e)
        { 
            if (!LogsByLogSource.ContainsKey(e.LogMessage.LogSource.FullName))
            {
                LogsByLogSource[e.LogMessage.LogSource.FullName] = new List<string>();
            }
            
            // Remove first entries when MaxLogCount has been reached
            if (LogsByLogSource[e.LogMessage.LogSource.FullName].Count > MaxLogCount)
            {
                // The trim runs before the new line is added, so a list can reach MaxLogCount + 1
                // entries: with MaxLogCount 100, a list of 101 loses its oldest one and then gains
                // the new one, back to 101.
                LogsByLogSource[e.LogMessage.LogSource.FullName].RemoveRange(0,LogsByLogSource[e.LogMessage.LogSource.FullName].Count- MaxLogCount);
            }

            LogsByLogSource[e.LogMessage.LogSource.FullName].Add(e.LogMessage.ToString());
        }
    }
}
