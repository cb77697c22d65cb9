/*
 * Persists configuration objects as XML through DataContractSerializer, in a file under the
 * executable's Config folder. The file name comes from FileBaseName, which subclasses override, so
 * each config type gets its own file. Load returns a freshly deserialized instance when the file
 * can be read and otherwise returns the current instance. Save writes the current instance back to
 * the same path. Both run under a per-instance lock.
 */
namespace FenreLin
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;

    [DataContract]
    public class OzConfigXML : @object
    {
        public static OzLogSource LogSourceConfigXml = OzBase.LogSource.RegisterSubSource("OzConfigXML");
        /// <summary>
        /// This starts as the shared source and is replaced in Init by a sub-source named after the
        /// file.
        /// </summary>
        public OzLogSource LogSource = LogSourceConfigXml;
        
        private object _sync;
        private string _configFileName = "config.xml";

        public string DirectoryPath { get; set; }

        protected virtual string FileBaseName
        {
            get { return _configFileName; }
        }

        /// <summary>
        /// Sets up the per-instance state that serialization does not carry: the log source, the
        /// lock object and the folder path. It also creates the folder if needed.
        /// </summary>
        private void Init(string filename)
        {
            LogSource = LogSourceConfigXml.RegisterSubSource(filename);
            _configFileName = filename;
            _sync = new object();
            DirectoryPath = OzFileManager.ExeDir + "Config";

            OzFileManager.CreateDirIfNe(DirectoryPath);
        }

        public OzConfigXML() 
            : base("XMLConfig")
        {
            // FileBaseName is virtual, so a subclass's override is already used here; an
            // OzLogConsumerConfig, for example, gets "logsettings.xml".
            Init(FileBaseName);
        }

        public OzConfigXML(string filename) : base(filename)
        {
            Init(filename);
        }

        /// <summary>
        /// The filename argument is not used; the path always comes from GetFilePath.
        /// </summary>
        public override @object Load(string filename)
        {
            lock (_sync)
            {
                string filepath = GetFilePath();

                try
                {
                    // If the file already exists
                    if (File.Exists(filepath))
                    {
                        // Open it for reading
                        using (var reader = File.OpenRead(filepath))
                        {
                            // Interpret it as an object return from this function
                            var xmlser = new DataContractSerializer(this.GetType());
                            // DataContractSerializer builds the object without running its
                            // constructors, so the new instance gets Init (and with it a lock, log
                            // source and DirectoryPath) before it is returned.
                            var objOut = xmlser.ReadObject(reader);
                            ((OzConfigXML)objOut).Init(FileBaseName);
                            OzLogger.Log(LogSource, LogLevel.DEBUG, "Configuration updated from '" + FileBaseName + "'");
                            return (OzConfigXML)objOut;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any read or parse failure lands here and falls through to returning this
                    // instance unchanged. A missing file skips the try body and returns this
                    // without logging.
                    OzLogger.Log(LogSource, LogLevel.ERROR, "Configuration not found at '" + FileBaseName + "'. Using default." + e.Message);
                    // Any run-time errors should be treated the same
                    // as if the file didn't exist
                }

                return this;
            }
        }

        public override bool Save(string fileName)
        {
            lock (_sync)
            {
                // Write the serialized object to a file
                try
                {
                    // DirectoryPath has a public setter and the folder may have been removed since
                    // Init, so it is checked again before writing.
                    if (!Directory.Exists(DirectoryPath))
                    {
                        Directory.CreateDirectory(DirectoryPath);
                    }

                    string filepath = GetFilePath();

                    // File.Create overwrites an existing file. Any exception is logged and
                    // reported as false.
                    using (var writer = File.Create(filepath))
                    {
                        var xmlser = new DataContractSerializer(this.GetType());
                        xmlser.WriteObject(writer, this);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    OzLogger.Log(LogSource, LogLevel.ERROR, "Coulc not save configuration '" + FileBaseName + "'. Using default." + e.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Joins folder, separator and base name, for example ExeDir + "Config", then FileSep, then
        /// "logfilesettings.xml".
        /// </summary>
        string GetFilePath()
        {
            var sb = new StringBuilder();
            return sb.Append(DirectoryPath).Append(OzCommonStrings.FileSep).Append(FileBaseName).ToString();
        }
    }
}
