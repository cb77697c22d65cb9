/*
 * Defines the TestTemplate request XML. The Order values fix the element sequence from action
 * through dst, and dst wraps repeated num elements.
 */
using System.Xml.Serialization;

namespace garviNia.TemplateDir
{
    [XmlRoot("TestTemplate")]
    public class TestTemplate_SendRequest
    {
        /// <summary>
        /// Once any member of a type uses Order, XmlSerializer requires every member of that type
        /// to use it, so a new field here needs an Order too.
        /// </summary>
        [XmlElement(Order = 1)]
        public string action;
        [XmlElement(Order = 2)]
        public string userName;
        [XmlElement(Order = 3)]
        public string password;
        [XmlElement(Order = 4)]
        public string textMessage;
        [XmlElement(Order = 5)]
        public string sender;
        [XmlElement(Order = 6)]
        public string receiver;
        [XmlElement(Order = 7)]
        public Dst dst;
    }
    [XmlType("HttpProvider.TestTemplate.Dst")]
    [XmlRoot("dst")]
     public class Dst
     {
         [XmlElement(Order = 1)]
         public string[] num;
     }
}
