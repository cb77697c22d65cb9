/*
 * Sets up the public SyncSettings SML element with byte code 0x15. Its children are described by
 * an ordering pattern and by lists of mandatory and optional names.
 */
using System;

namespace ozWBXML
{
    public class ozXMLNodeSMLSyncSettings : ozXMLNodeSML
    {
        public ozXMLNodeSMLSyncSettings()
        {
            nodename = "SyncSettings";
            byteval = 0x15;
            canHaveChild = true;

            // Expands to ^(VersionHostAddr(Port)?(RemoteDB)+(Name)?(Auth)*(ConRef)?)$. RemoteDB
            // can repeat, and Auth can repeat or be absent, so "VersionHostAddrRemoteDBAuthAuth"
            // matches.
            regexpr = @"^(" + "Version"
                + "HostAddr"
                + @"(" + "Port" + ")?"
                + @"(" + "RemoteDB" + ")+"
                + @"(" + "Name" + ")?"
                + @"(" + "Auth" + ")*"
                + @"(" + "ConRef" + ")?)$"; 

            namesOfMandatorySMLChildren.Add("Version");
            namesOfMandatorySMLChildren.Add("HostAddr");
            namesOfMandatorySMLChildren.Add("RemoteDB");
            namesOfOptionalSMLChildren.Add("Port");
            namesOfOptionalSMLChildren.Add("Name");
            namesOfOptionalSMLChildren.Add("Auth");
            namesOfOptionalSMLChildren.Add("ConRef");
        }
    }
}
