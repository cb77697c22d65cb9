/*
 * Sets up the HostAddr SML element with byte code 0x10 and maxLengthInBytes 150.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLHostAddr : ozXMLNodeSML
    {
        public ozXMLNodeSMLHostAddr()
        {
            nodename = "HostAddr";
            byteval = 0x10;
            maxLengthInBytes = 150;
        }
    }
}
