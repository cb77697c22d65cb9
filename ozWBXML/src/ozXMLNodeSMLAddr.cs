/*
 * A leaf Addr node whose WBXML tag code is 0x05.
 */
namespace ozWBXML
{
    class ozXMLNodeSMLAddr : ozXMLNodeSML
    {
        public ozXMLNodeSMLAddr()
        {
            this.nodename = "Addr";
            this.byteval = 0x05;
        }
    }
}
