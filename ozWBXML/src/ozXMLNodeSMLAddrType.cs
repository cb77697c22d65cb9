/*
 * A leaf AddrType node with tag code 0x06 that accepts only the content "1" through "5".
 */
namespace ozWBXML
{
    class ozXMLNodeSMLAddrType : ozXMLNodeSML
    {
        public ozXMLNodeSMLAddrType()
        {
            this.nodename = "AddrType";
            this.byteval = 0x06;

            for (int i = 1; i <= 5; i++)
            {
                possibleContents.Add(i.ToString());
            }
        }
    }
}
