/*
 * Reads a TestTemplate reply whose result and description elements are expected in that order.
 */
using System.Xml.Serialization;

namespace garviNia.TemplateDir
{
    [XmlRoot("TestTemplate")]
    public class TestTemplate_SendResponse
    {
        [XmlElement(Order = 1)]
        public string result;
        [XmlElement(Order = 2)]
        public string description;
    }
}
