/*
 * Sets up the RefID SML element with byte code 0x13 and maxLengthInBytes 20.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLRefID : ozXMLNodeSML
    {
        public ozXMLNodeSMLRefID()
    
        {
            nodename = "RefID";
            byteval = 0x13;
            maxLengthInBytes = 20;
        }
    }
}
