/*
 * Sets up the ConType SML element with byte code 0x0C.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLConType : ozXMLNodeSML
    {
        public ozXMLNodeSMLConType()
        {
            nodename = "ConType";
            byteval = 0x0C;
            
            // Adds the four strings "1" through "4".
            for (int i = 1; i <= 4; i++)
            {
                possibleContents.Add(i.ToString());
            }
        }
        
    }
}
