namespace ozWBXML
{
    /// <summary>
    /// Container holding authentication details for its parent.
    /// </summary>
    class ozXMLNodeSMLAuth : ozXMLNodeSML
    {
        //A manufacturer that sets both the AuthScheme and Cred elements to a value of zero SHALL be interpreted to indicate no authentication requiredment by the recipient
        //That has no effect on the message sent to the recipient. That must be taken care by the programming logic in DeviceClient. (Anonymous if the settings empty)
        public ozXMLNodeSMLAuth()
        {
            this.nodename = "Auth";
            this.byteval = 0x07;
            this.canHaveChild = true;
            // Order: optional AuthLevel, then AuthScheme, then Username, Cred or both in that
            // order; the pattern needs at least one of them even though only AuthScheme is listed
            // as mandatory.
            this.regexpr = "^((AuthLevel)?AuthScheme((Username)|(Cred)|(UsernameCred)))$";

            // Names outside these two lists are rejected before the order pattern is tried.
            this.namesOfMandatorySMLChildren.Add("AuthScheme");

            this.namesOfOptionalSMLChildren.Add("AuthLevel");
            this.namesOfOptionalSMLChildren.Add("Username");
            this.namesOfOptionalSMLChildren.Add("Cred");
        }
    }
}
