/*
 * Sets up the Username SML element with byte code 0x17 and maxLengthInBytes 80.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLUsername : ozXMLNodeSML
    {
        public ozXMLNodeSMLUsername()
        {
            nodename = "Username";
            byteval = 0x17;
            maxLengthInBytes = 80;
        }
    }
}
