/*
 * Sets up the ConRef SML element with byte code 0x0B. It takes children, checked by an ordering
 * pattern and by lists of mandatory and optional names.
 */
namespace ozWBXML
{
    internal class ozXMLNodeSMLConRef : ozXMLNodeSML
    {
        public ozXMLNodeSMLConRef()
        {
            nodename = "ConRef";
            byteval = 0x0B;
            canHaveChild = true;
            
            // Builds ^(ConType)(((Bearer)?AddrTypeAddr)|(RefID))$, so "ConTypeRefID" matches and
            // "ConTypeAddrTypeAddrRefID" does not.
            regexpr = @"" + "^(ConType)"
                        + @"(" + "(" + "(Bearer)?" + "AddrTypeAddr"
                        + @")" + "|" + "(" + "RefID" + ")" +
                        @")$";

            namesOfMandatorySMLChildren.Add("ConType");
            //bearer is in mandatory group but possible only once
            namesOfOptionalSMLChildren.Add("Bearer");
            namesOfOptionalSMLChildren.Add("RefID");
            namesOfOptionalSMLChildren.Add("Addr");
            namesOfOptionalSMLChildren.Add("AddrType");

            
        }
    }
}
