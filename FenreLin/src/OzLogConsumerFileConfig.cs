/*
 * Adds file-sink settings to the consumer config and stores them in logfilesettings.xml. Every
 * constructor first applies defaults: Log.txt under ExeDir + Logs, max size 20000 and history 4.
 */
namespace FenreLin
{
    using System.Runtime.Serialization;

    [DataContract]
    public class OzLogConsumerFileConfig : OzLogConsumerConfig
    {
        protected override string FileBaseName
        {
            get { return "logfilesettings.xml"; }
        }

        [DataMember]
        public string LogFilename { get; set; }

        [DataMember]
        public string LogDirectory { get; set; }

        [DataMember]
        public int LogMaxFileSize { get; set; }

        [DataMember]
        public int LogHistoryCount { get; set; }

        public OzLogConsumerFileConfig()
        {
            Initialize();
        }

        /// <summary>
        /// The name is used as given, with no extension added.
        /// </summary>
        public OzLogConsumerFileConfig(string logfilename)
        {
            Initialize();
            LogFilename = logfilename;
        }

        /// <summary>
        /// dirName becomes a subfolder of Logs and ".txt" is appended to the name; ("net", "trace")
        /// gives ExeDir + Logs\net and trace.txt.
        /// </summary>
        public OzLogConsumerFileConfig(string dirName, string fileName)
        {
            Initialize();
            LogDirectory = OzFileManager.ExeDir + "Logs\\" + dirName;
            LogFilename = fileName + ".txt";
        }

        void Initialize()
        {
            LogFilename = "Log.txt";
            LogDirectory = OzFileManager.ExeDir + "Logs";
            LogMaxFileSize = 20000;
            LogHistoryCount = 4;
        }
    }
}
