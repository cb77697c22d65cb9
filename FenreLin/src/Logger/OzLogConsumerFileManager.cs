/*
 * Keeps one shared file log consumer for each directory and file name pair, in a static list that
 * lives for the whole process. A lookup compares the requested names with each cached consumer's
 * config. If nothing matches, it creates a consumer, stores it and returns it.
 */
using System.Collections.Generic;

namespace FenreLin.Logger
{
    /// <summary>
    /// Description of OzLogConsumerFileManager.
    /// </summary>
    public static class OzLogConsumerFileManager
    {
        private static List<OzLogConsumerFile> consumers = new List<OzLogConsumerFile>();

        public static OzLogConsumerFile GetLogConsumer(string dirName, string fileName)
        {
            foreach (OzLogConsumerFile consumer in consumers)
            {
                // The stored file name loses its last four characters and the directory keeps only
                // its last segment, so "C:\data\app" with "run.log" matches dirName "app" and
                // fileName "run". A directory with no backslash gives index 0 and is compared
                // whole.
                string logFilename = consumer.config.LogFilename.Substring(0, consumer.config.LogFilename.Length - 4);
                int indexLastChar = consumer.config.LogDirectory.LastIndexOf('\\') + 1;
                int charCount = consumer.config.LogDirectory.Length - indexLastChar;
                string logDirname = consumer.config.LogDirectory.Substring(indexLastChar, charCount);
                
                if (logFilename == fileName && logDirname == dirName)
                {
                    return consumer;
                }                
            }

            var logConsumer = new OzLogConsumerFile(dirName, fileName);
            consumers.Add(logConsumer);
            return logConsumer;
        }
    }
}
