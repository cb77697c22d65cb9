/*
 * Sets up the RemoteDB SML element with byte code 0x14. It takes children, checked by an ordering
 * pattern and by name lists.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLRemoteDB : ozXMLNodeSML
    {
        public ozXMLNodeSMLRemoteDB()
        {
            nodename = "RemoteDB";
            byteval = 0x14;
            canHaveChild = true;
            
            // For example, "CTTypeCTVerCTVerURIName" matches. "URICTType" does not match, because
            // CTType must come first.
            regexpr = @"^((CTType(CTVer)*)+URI(Name)?(Auth)?)$";

            namesOfMandatorySMLChildren.Add("URI");
            namesOfMandatorySMLChildren.Add("CTType");
            namesOfOptionalSMLChildren.Add("CTVer");
            namesOfOptionalSMLChildren.Add("Auth");
            namesOfOptionalSMLChildren.Add("Name");
        }
    }
}
