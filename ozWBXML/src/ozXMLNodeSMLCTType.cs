/*
 * Sets up the CTType SML element with byte code 0x0E.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLCTType : ozXMLNodeSML
    {
        public ozXMLNodeSMLCTType()
        {
            nodename = "CTType";
            byteval = 0x0E;
        }
    }
}
