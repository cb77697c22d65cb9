/*
 * Sets up the URI SML element with byte code 0x16 and maxLengthInBytes 100.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLURI : ozXMLNodeSML
    {
        public ozXMLNodeSMLURI()
        {
            nodename = "URI";
            byteval = 0x16;
            maxLengthInBytes = 100;
        }
    }
}
