/*
 * Sets up the Port SML element with byte code 0x12 and maxLengthInBytes 5.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLPort : ozXMLNodeSML
    {
        public ozXMLNodeSMLPort()
        {
            nodename = "Port";
            byteval = 0x12;
            maxLengthInBytes = 5;
        }
    }
}
