/*
 * Sets up the CTVer SML element with byte code 0x0F.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLCTVer : ozXMLNodeSML
    {
        public ozXMLNodeSMLCTVer()
        {
            nodename = "CTVer";
            byteval = 0x0F;
        }
    }
}
