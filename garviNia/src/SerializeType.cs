/*
 * Offers two choices, XML and AMPERSAND, which take the default values 0 and 1.
 */
using System.Web;
using System.Xml.Serialization;

namespace garviNia
{
    public enum SerializeType
    {
        XML,
        AMPERSAND
    } 
}
