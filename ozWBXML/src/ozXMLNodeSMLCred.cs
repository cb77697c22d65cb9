/*
 * Sets up the Cred SML element with byte code 0x0D and maxLengthInBytes 80.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLCred : ozXMLNodeSML
    {
        public ozXMLNodeSMLCred()
        {
            nodename = "Cred";
            byteval = 0x0D;
            maxLengthInBytes = 80;
        }
    }
}
