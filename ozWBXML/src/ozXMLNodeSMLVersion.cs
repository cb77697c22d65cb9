/*
 * Sets up the Version SML element with byte code 0x18.
 */
using System;

namespace ozWBXML
{
    internal class ozXMLNodeSMLVersion : ozXMLNodeSML
    {
        public ozXMLNodeSMLVersion()
        {
            nodename = "Version";
            byteval = 0x18;
        }
    }
}
