using System;
using FenreLin.Logger;

namespace FenreLin
{
    /// <summary>
    /// The program's log: every OzLogger line goes to the Log event and to the log file set in
    /// Config/logfilesettings.xml.
    /// </summary>
    public static class OzAppLogger
    {
        private static OzLogConsumerFile _logFile;

        public static event EventHandler<OzLoggerEventArgs> Log;

        static OzAppLogger()
        {
            OzLogger.OnLogWrite += LogWrite;
        }

        public static void OpenLogFile()
        {
            if (_logFile != null)
                return;

            var config = (OzLogConsumerFileConfig)new OzLogConsumerFileConfig().Load(null);
            config.Save(null);
            _logFile = new OzLogConsumerFile(config);
        }

        public static void CloseLogFile()
        {
            var logFile = _logFile;
            _logFile = null;
            if (logFile != null)
                logFile.DoClose();
        }

        private static void LogWrite(object sender, OzLoggerEventArgs e)
        {
            var handler = Log;
            if (handler != null)
            {
                handler(sender, e);
            }
            var logFile = _logFile;
            if (logFile != null)
            {
                logFile.DoLog(e.LogMessage);
            }
        }
    }
}
