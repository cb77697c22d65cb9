/*
 * Sets up the AuthScheme SML element with byte code 0x09.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLAuthScheme : ozXMLNodeSML
    {
        public ozXMLNodeSMLAuthScheme()
        {
            nodename = "AuthScheme";
            byteval = 0x09;
            
            // Adds the two strings "1" and "2".
            for (int i = 1; i <= 2; i++)
            {
                possibleContents.Add(i.ToString());
            }    
        }
        
    }
}
