/*
 * Holds a log consumer's cache size and threading mode, serialized to logsettings.xml. Cache size
 * defaults to 1000 and UseThread to false.
 */
using System.Runtime.Serialization;

namespace FenreLin
{
    [DataContract]
    public class OzLogConsumerConfig : OzConfigXML
    {
        protected override string FileBaseName
        {
            get { return "logsettings.xml"; }
        }

        public OzLogConsumerConfig()
        {
            LogCacheSize = 1000;
        }

        [DataMember]
        public int LogCacheSize { get; set; }

        [DataMember]
        public bool UseThread { get; set; }
    }
}
