/*
 * Defines an Sms XML root whose four public fields serialize as child elements of the same names.
 */
using System.Xml.Serialization;

namespace garviNia.TemplateDir
{
    [XmlRoot("Sms")]
    public class Default
    {
        public string sender;
        public string receiver;
        public string messageData;
        public string messageId;
    }
}
