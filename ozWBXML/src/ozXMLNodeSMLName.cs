/*
 * Sets up the Name SML element with byte code 0x11 and maxLengthInBytes 50.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLName : ozXMLNodeSML
    {
        public ozXMLNodeSMLName()
        {
            nodename = "Name";
            byteval = 0x11;
            maxLengthInBytes = 50;
        }
    }
}
