using System;
using System.Collections.Generic;
using System.IO;

namespace FenreLin.Logger
{
    /// <summary>
    /// Writes the log to LogDirectory/LogFilename, moving a file past LogMaxFileSize KB to .1,
    /// .1 to .2 and so on up to LogHistoryCount. The cache is reloaded from the file's tail.
    /// </summary>
    public class OzLogConsumerFile : OzLogConsumer
    {
        private const int BytesPerCachedLine = 256;

        public OzLogConsumerFileConfig config;
        private OzFileLocal _file;

        public OzLogConsumerFile(string dirName, string fileName)
            : base(fileName, new OzLogConsumerFileConfig(dirName, fileName))
        {
        }

        public OzLogConsumerFile(OzLogConsumerFileConfig configuration)
            : base(configuration.LogFilename, configuration)
        {
        }

        protected override void Init(string name, OzLogConsumerConfig configuration)
        {
            config = (OzLogConsumerFileConfig)configuration;
            _file = new OzFileLocal(config.LogDirectory, config.LogFilename);
            base.Init(name, configuration);
        }

        protected override void Open()
        {
            _file.OpenForAppend();
        }

        protected override void Close()
        {
            _file.Close();
        }

        protected override void Log(OzLogMessage logEntry)
        {
            // Errors of the file itself are not written into it.
            if (logEntry.LogSource == OzFile.logSource)
                return;

            _file.WriteLine(logEntry.ToString());
            if (_file.FileInfo.Exists && _file.FileInfo.Length > config.LogMaxFileSize * 1024L)
            {
                Rotate();
            }
        }

        private void Rotate()
        {
            _file.Close();
            var path = _file.FullFilePath;
            for (int i = config.LogHistoryCount; i > 0; i--)
            {
                var older = path + "." + i;
                var newer = i > 1 ? path + "." + (i - 1) : path;
                if (File.Exists(older))
                    File.Delete(older);
                if (File.Exists(newer))
                    File.Move(newer, older);
            }
            _file.OpenForAppend();
        }

        protected override List<OzLogMessage> LoadLogCache()
        {
            var messages = new List<OzLogMessage>();
            int byteCount = config.LogCacheSize * BytesPerCachedLine;
            var lines = _file.ReadTail(byteCount).Split(new[] { OzCommonStrings.CrLf, "\n" }, StringSplitOptions.RemoveEmptyEntries);

            // After a seek the first line is only a part of one.
            int first = _file.FileInfo.Exists && _file.FileInfo.Length > byteCount ? 1 : 0;
            for (int i = Math.Max(first, lines.Length - config.LogCacheSize); i < lines.Length; i++)
            {
                var message = new OzLogMessage().Parse(lines[i]);
                if (message != null)
                    messages.Add(message);
            }
            return messages;
        }
    }
}
