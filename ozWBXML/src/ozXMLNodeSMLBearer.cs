/*
 * Sets up the Bearer SML element with byte code 0x0A.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLBearer : ozXMLNodeSML
    {
        public ozXMLNodeSMLBearer()
        {
            nodename = "Bearer";
            byteval = 0x0A;
            
            // Adds twenty-four strings, "1" through "24".
            for (int i = 1; i <= 24; i++)
            {
                possibleContents.Add(i.ToString());
            }
        }
    }
}
