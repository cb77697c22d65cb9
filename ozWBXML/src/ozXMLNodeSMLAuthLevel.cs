/*
 * Sets up the AuthLevel SML element with byte code 0x08.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLAuthLevel : ozXMLNodeSML
    {
        public ozXMLNodeSMLAuthLevel()
        {
            nodename = "AuthLevel";
            byteval = 0x08;
            
            // Adds the three strings "1", "2" and "3".
            for (int i = 1; i <= 3; i++)
            {
                possibleContents.Add(i.ToString());
            }
        }
    }
}
