/*
 * Models PARM elements, each carrying one NAME and one VALUE attribute. The code checks the VALUE
 * and writes the element either as XML text or as WBXML bytes. The base constructor adds empty
 * NAME and VALUE entries. Each subclass constructor then sets the NAME text, the NAME code byte,
 * the given VALUE and the attribute flag, plus either a table of allowed values with their byte
 * codes or a byte length limit. ParmValueValueCheck and toWBXML both branch on whether that table
 * is empty, so the check and the encoding always take the same path, while setAttrValue maps a
 * value byte back to text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections;

namespace ozWBXML
{
    /// <summary>
    /// Base for PARM elements; each subclass sets the NAME code and either a byte table of allowed
    /// values or a byte length limit.
    /// </summary>
    internal class ozXMLNodeParm : ozXMLNode
    {
        /// <summary>
        /// Byte limit for free-text values, read only when the value table is empty; subclasses
        /// that fill a table leave it at 0.
        /// </summary>
        protected int maxLengthInBytes;
        /// <summary>
        /// WBXML code written right after the PARM tag to say which parameter this is, for example
        /// 0x14 for PORT or 0x17 for URL.
        /// </summary>
        public int bytevalOfName;
        /// <summary>
        /// Keyed by a VALUE text, each entry holding a List&lt;string&gt; of PARM names; only
        /// BEARER fills this table and the optional one below, so other subclasses keep both empty.
        /// </summary>
        public Hashtable mandatoryParmNames = new Hashtable();
        public Hashtable optionalParmNames = new Hashtable();
        #region construction
        /// <summary>
        /// Protected, so a PARM is made only through a subclass; the subclass constructor body runs
        /// after this one and overwrites the NAME and VALUE entries that construct() adds.
        /// </summary>
        protected ozXMLNodeParm()
        {
            construct();
            
        }
        protected void construct()
        {
            nodename = "PARM";
            canHaveChild = false;
            // Two attributes matches the NAME and VALUE pair that every PARM carries.
            maxAttributeCount = 2;
            // 0x07 is the tag code that toWBXML passes to tagStart2WBXML for every PARM subclass.
            byteval = 0x07;  
            // NAME and VALUE are always present, so later lookups of either key never miss; both
            // start as empty strings.
            attributes.Add("NAME", "");
            attributes.Add("VALUE", "");
        }
        #endregion
        /// <summary>
        /// Reverse lookup from a WBXML value byte to its text; an unknown byte leaves VALUE
        /// unchanged. PPP_LOGINTYPE and PROXY_LOGINTYPE share bytes, but each subclass has its own
        /// table, so the match is unique.
        /// </summary>
        public void setAttrValue(int valueByte)
        {
            if (possibleAttributeValuesAndItsByteCodes.ContainsValue(valueByte))
            {
                IDictionaryEnumerator en = possibleAttributeValuesAndItsByteCodes.GetEnumerator();
                while (en.MoveNext())
                {
                    // Every entry is compared, and the matching key's text becomes VALUE; for
                    // example, byte 0x6B in the CSD_CALLSPEED table sets VALUE to "9600".
                    if (en.Value.Equals(valueByte))
                    {
                        attributes["VALUE"] = en.Key
                            .ToString();
                    }
                }
            }
        }
        /// <summary>
        /// Check value attribute:
        /// <br>- Check for length [ATTENTION: only bytewise, since my StreamReader code
        /// is only bytewise!]</br>
        /// <br>or</br>
        /// <br>- Check for contents</br>
        /// </summary>
        /// <param name="errorList">ArrayList having all errors</param>
        /// <returns>bool if still more children are possible</returns>
        protected virtual bool ParmValueValueCheck(ArrayList errorList)
        {
            //Check for length [ATTENTION: only bytewise, since my StreamReader code
            // is only bytewise!]
            if (possibleAttributeValuesAndItsByteCodes.Count == 0)
            {
                // Length is counted in bytes, not characters. maxLengthInBytes defaults to 0 when
                // a subclass sets neither a table nor a limit.
                if (!ozBaseThingsForWBXML.isGoodStringLengthInBytes(attributes["VALUE"].ToString(), maxLengthInBytes))
                {
                    // Example: PROXY has a 21-byte limit, so a 22-byte value reaches this branch,
                    // which records the error and returns false.
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "\""
                                + attributes["VALUE"].ToString() +
                                "\"" + " is longer than "
                                + maxLengthInBytes + " byte(s)!");
                    errorList.Add(newErr);
                    return false;
                }
            }
            //or
            else
            {
                //Check for contents

                // we found out, that this VALUE is not in the possible
                // values and return
                if (!possibleAttributeValuesAndItsByteCodes
                                    .ContainsKey(attributes["VALUE"].ToString()))
                {
                    // Example: a PORT value of "8080" is not a key in the PORT table, so it is
                    // reported here even if it is a valid number.
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "VALUE=\"" +
                                attributes["VALUE"].ToString() +
                                "\" in not possible in " +
                                attributes["NAME"].ToString() +
                                " named " + nodename + "!");
                    errorList.Add(newErr);
                    return false;
                }
            }
            // True means the value passed whichever check applied; the subclass fromXML methods
            // discard this result, so a failure shows only in errorList.
            return true;
        }
        /// <summary>
        /// Get name of NAME attribute
        /// </summary>
        /// <returns>value of NAME attribute</returns>
        public String GetNameOfName()
        {
            // Both getters read keys that construct() adds, so they find an entry even before a
            // subclass sets a real value.
            return attributes["NAME"].ToString();
        }
        public String GetValueOfValue()
        {
            return attributes["VALUE"].ToString();
        }


        #region conversions
        /// <summary>
        /// Writes the parm node in xml format
        /// </summary>
        /// <param name="sb">StringBuilder along which is passed</param>
        /// <param name="newLineString">newLineString example : "\n"</param>
        public override void toXML(StringBuilder sb, string newLineString)
        {
            // SecurityElement.Escape replaces &, <, >, quotes and apostrophes, so a URL containing
            // & still yields well-formed XML.
            StringBuilder sbAttr = new StringBuilder();
            sbAttr.Append(" NAME=\"" + System.Security.SecurityElement.Escape(attributes["NAME"].ToString()) + "\"");
            //all parm tags should include VALUE
            if (attributes.ContainsKey("VALUE"))
            {
                sbAttr.Append(" VALUE=\"" + System.Security.SecurityElement.Escape(attributes["VALUE"].ToString()) + "\"");
            }
            // Written as a self-closing tag because PARM has no children; newLineString then puts
            // the next element on its own line.
            sb.Append("<" + nodename + sbAttr + "/>");
            sb.Append(newLineString);
        }
        /// <summary>
        /// Writes the PARM element to WBXML
        /// </summary>
        /// <param name="sb">StringBuilder</param>
        /// <param name="errorList">ArrayList of ozXMLError</param>
        public override void toWBXML(StringBuilder sb, ArrayList errorList)
        {
            // Writes PARM code 0x07, then the NAME byte, then VALUE as either one table byte or an
            // inline string.
            ozBaseThingsForWBXML.tagStart2WBXML(sb, hasAttribute, hasContent, byteval);
            // The NAME code goes in as a single char straight after the tag code, so a PORT
            // element starts 0x07, 0x14 when no flags are set.
            sb.Append((char)bytevalOfName);
            // Same test as ParmValueValueCheck: a non-empty table means VALUE is written as its
            // one table byte, for example "GPRS" as 0x49.
            if (possibleAttributeValuesAndItsByteCodes.Count != 0)
            {
                // Expects VALUE to have passed ParmValueValueCheck; an unlisted value gives a null
                // lookup, and casting it to int throws.
                sb.Append((char)(int)possibleAttributeValuesAndItsByteCodes[attributes["VALUE"]]);
            }
            else
            {
                // 0x11 comes before the inline string, which then carries VALUE as text rather
                // than a table byte.
                sb.Append((char)0x11);
                // Writes the VALUE text itself; for URL this can be up to 255 bytes when the
                // length check has passed.
                ozBaseThingsForWBXML.inlineString2WBXML(sb, attributes["VALUE"].ToString());
            }
            // Closes the PARM element after its NAME byte and its VALUE byte or string.
            ozBaseThingsForWBXML.tagEnd2WBXML(sb);
        }
        #endregion

        
    }

    /// <summary>
    /// BEARER also records, for each bearer value, which other PARM names are required and which
    /// are allowed.
    /// </summary>
    internal class ozXMLNodeParmBearer : ozXMLNodeParm
    {
        /// <summary>
        /// VALUE is stored as given; nothing is checked until fromXML runs ParmValueValueCheck.
        /// </summary>
        public ozXMLNodeParmBearer(string Value, bool hasAttr)
        {
            bytevalOfName = 0x12;
            attributes["NAME"] = "BEARER";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
            #region possibleAttributeValuesAndItsByteCodes
            // look at WBXML Reference table at
            // http://www.openmobilealliance.org/tech/omna
            possibleAttributeValuesAndItsByteCodes["GSM/CSD"] = 0x45;
            possibleAttributeValuesAndItsByteCodes["GSM/SMS"] = 0x46;
            possibleAttributeValuesAndItsByteCodes["GSM/USSD"] = 0x47;
            possibleAttributeValuesAndItsByteCodes["IS-136/CSD"] = 0x48;
            possibleAttributeValuesAndItsByteCodes["GPRS"] = 0x49;
            #endregion

            #region optionalParmNames
            // optional parameter for a specific BEARER
            List<string> names = new List<string>();
            // PORT is optional for all five bearer values, and PROXY is required for all five.
            names.Add("PORT");
            names.Add("CSD_CALLTYPE");
            names.Add("CSD_CALLSPEED");
            names.Add("PPP_AUTHTYPE");
            names.Add("PPP_AUTHNAME");
            names.Add("PPP_AUTHSECRET");
            names.Add("PPP_LOGINTYPE");
            names.Add("PROXY_AUTHNAME");
            names.Add("PROXY_AUTHSECRET");
            names.Add("PROXY_LOGINTYPE");
            names.Add("ISP_NAME");
            // The list is keyed by the bearer value text, so the keys must match the entries in
            // possibleAttributeValuesAndItsByteCodes exactly.
            optionalParmNames.Add("GSM/CSD", names);

            
            // A new list is made for each entry, because reusing one list would share it between
            // keys.
            names = new List<string>();
            // Hashtable.Add throws on a repeated key, so each bearer value can be added only once
            // to each of the two name tables.
            names.Add("PROXY");
            names.Add("CSD_DIALSTRING");
            mandatoryParmNames.Add("GSM/CSD", names);

            //GSM/SMS
            names = new List<string>();
            names.Add("PORT");
            optionalParmNames.Add("GSM/SMS", names);

            // GSM/SMS requires the SMSC address in place of the dial string that GSM/CSD requires.
            names = new List<string>();
            names.Add("PROXY");
            names.Add("SMS_SMSC_ADDRESS");
            mandatoryParmNames.Add("GSM/SMS", names);

            //GSM/USSD
            names = new List<string>();
            names.Add("PORT");
            optionalParmNames.Add("GSM/USSD", names);

            // GSM/USSD is the only bearer value that requires PROXY_TYPE and USSD_SERVICE_CODE.
            names = new List<string>();
            names.Add("PROXY");
            names.Add("PROXY_TYPE");
            names.Add("USSD_SERVICE_CODE");
            mandatoryParmNames.Add("GSM/USSD", names);

            //IS-136/CSD
            names = new List<string>();
            // Same optional names as GSM/CSD except CSD_CALLTYPE and CSD_CALLSPEED, with the same
            // two required names.
            names.Add("PORT");
            names.Add("PPP_AUTHTYPE");
            names.Add("PPP_AUTHNAME");
            names.Add("PPP_AUTHSECRET");
            names.Add("PPP_LOGINTYPE");
            names.Add("PROXY_AUTHNAME");
            names.Add("PROXY_AUTHSECRET");
            names.Add("PROXY_LOGINTYPE");
            names.Add("ISP_NAME");
            optionalParmNames.Add("IS-136/CSD", names);

            names = new List<string>();
            names.Add("PROXY");
            names.Add("CSD_DIALSTRING");
            mandatoryParmNames.Add("IS-136/CSD", names);
            //GPRS
            names = new List<string>();
            // GPRS allows the IS-136/CSD optional set plus GPRS_ACCESSPOINTNAME; only PROXY is
            // required, so the access point name may be left out.
            names.Add("PORT");
            names.Add("GPRS_ACCESSPOINTNAME");
            names.Add("PPP_AUTHTYPE");
            names.Add("PPP_AUTHNAME");
            names.Add("PPP_AUTHSECRET");
            names.Add("PPP_LOGINTYPE");
            names.Add("PROXY_AUTHNAME");
            names.Add("PROXY_AUTHSECRET");
            names.Add("PROXY_LOGINTYPE");
            names.Add("ISP_NAME");
            optionalParmNames.Add("GPRS", names);

            names = new List<string>();
            names.Add("PROXY");
            mandatoryParmNames.Add("GPRS", names);
            #endregion
        }
        /// <summary>
        /// Only checks VALUE; the reader is not moved, so the caller has already consumed this
        /// element.
        /// </summary>
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// Accepts only the eight listed speeds as text, such as "AUTO" or "9600", and writes each as
    /// its table byte.
    /// </summary>
    internal class ozXMLNodeParmCSDCallspeed : ozXMLNodeParm
    {
        public ozXMLNodeParmCSDCallspeed(string Value, bool hasAttr)
        {
            bytevalOfName = 0x29;
            attributes["NAME"] = "CSD_CALLSPEED";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
            possibleAttributeValuesAndItsByteCodes["AUTO"] = 0x6A;
            possibleAttributeValuesAndItsByteCodes["9600"] = 0x6B;
            possibleAttributeValuesAndItsByteCodes["14400"] = 0x6C;
            possibleAttributeValuesAndItsByteCodes["19200"] = 0x6D;
            possibleAttributeValuesAndItsByteCodes["28800"] = 0x6E;
            possibleAttributeValuesAndItsByteCodes["38400"] = 0x6F;
            // The codes jump from 0x6F to 0x74; 0x70 to 0x73 belong to the PPP_AUTHTYPE and
            // CSD_CALLTYPE tables in this file.
            possibleAttributeValuesAndItsByteCodes["43200"] = 0x74;
            possibleAttributeValuesAndItsByteCodes["57600"] = 0x75;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// Two values only, so any other call type fails ParmValueValueCheck and is reported.
    /// </summary>
    internal class ozXMLNodeParmCSDCallType : ozXMLNodeParm
    {
        public ozXMLNodeParmCSDCallType(string Value, bool hasAttr)
        {
            bytevalOfName = 0x28;
            attributes["NAME"] = "CSD_CALLTYPE";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
            possibleAttributeValuesAndItsByteCodes["ANALOGUE"] = 0x72;
            possibleAttributeValuesAndItsByteCodes["ISDN"] = 0x73;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// No value table, so VALUE is checked by length, at most 21 bytes, and written as an inline
    /// string.
    /// </summary>
    internal class ozXMLNodeParmCSDDialstring : ozXMLNodeParm
    {
        public ozXMLNodeParmCSDDialstring(string Value, bool hasAttr)
        {
            bytevalOfName = 0x21;
            maxLengthInBytes = 21;
            attributes["NAME"] = "CSD_DIALSTRING";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// A 100-byte limit, the second largest after URL's 255.
    /// </summary>
    internal class ozXMLNodeParmGPRSAccessPointName : ozXMLNodeParm
    {
        public ozXMLNodeParmGPRSAccessPointName(string Value, bool hasAttr)
        {
            bytevalOfName = 0x1C;
            maxLengthInBytes = 100;
            attributes["NAME"] = "GPRS_ACCESSPOINTNAME";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// ISP_NAME is free text limited to 20 bytes and checked by isGoodStringLengthInBytes.
    /// </summary>
    internal class ozXMLNodeParmISPName : ozXMLNodeParm
    {
        public ozXMLNodeParmISPName(string Value, bool hasAttr)
        {
            bytevalOfName = 0x7E;
            maxLengthInBytes = 20;
            attributes["NAME"] = "ISP_NAME";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    internal class ozXMLNodeParmName : ozXMLNodeParm
    {
        /// <summary>
        /// The type is upper-cased before matching, so "bookmark" also gets the 50-byte limit; an
        /// unsupported type throws from the constructor, so no node is created.
        /// </summary>
        public ozXMLNodeParmName(string typeOfCharacteristic, string Value, bool hasAttr)
        {
            // The byte limit depends on the parent CHARACTERISTIC type: NAME 20, BOOKMARK 50, ID
            // 8. Any other type throws, and the exception carries the message text.
            switch (typeOfCharacteristic.ToUpper())
            {
                case "NAME":
                    maxLengthInBytes = 20;
                    break;
                case "BOOKMARK":
                    maxLengthInBytes = 50;
                    break;

                case "ID":
                    maxLengthInBytes = 8;
                    break; 
                default:
                    // nodename is already "PARM" here, because the base constructor ran first.
                    throw new Exception("CHARACTERISTIC type " + typeOfCharacteristic + " does not support " + nodename + " NAME=\"NAME\"!");

            }
            // The NAME code and attributes are set only after the switch, once the type is known
            // to be supported.
            bytevalOfName = 0x15;
            attributes["NAME"] = "NAME";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    internal class ozXMLNodeParmPort : ozXMLNodeParm
    {
        public ozXMLNodeParmPort(string Value, bool hasAttr)
        {
            bytevalOfName = 0x14;
            attributes["NAME"] = "PORT";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
            // Only the four ports 9200 to 9203 can be encoded; any other port number is rejected.
            possibleAttributeValuesAndItsByteCodes["9200"] = 0x60;
            // Example: "9201" passes the check and toWBXML writes it as 0x61; setAttrValue(0x61)
            // turns it back into "9201".
            possibleAttributeValuesAndItsByteCodes["9201"] = 0x61;
            possibleAttributeValuesAndItsByteCodes["9202"] = 0x62;
            possibleAttributeValuesAndItsByteCodes["9203"] = 0x63;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// Login names get 32 bytes, while the matching secret gets 20.
    /// </summary>
    internal class ozXMLNodeParmPPPAuthname : ozXMLNodeParm
    {
        public ozXMLNodeParmPPPAuthname(string Value, bool hasAttr)
        {
            bytevalOfName = 0x23;
            maxLengthInBytes = 32;
            attributes["NAME"] = "PPP_AUTHNAME";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// Free text of at most 20 bytes, the same limit as PROXY_AUTHSECRET.
    /// </summary>
    internal class ozXMLNodeParmPPPAuthsecret : ozXMLNodeParm
    {
        public ozXMLNodeParmPPPAuthsecret(string Value, bool hasAttr)
        {
            bytevalOfName = 0x24;
            maxLengthInBytes = 20;
            attributes["NAME"] = "PPP_AUTHSECRET";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// MS_CHAP's code 0x78 follows IPV4's 0x77 in the PROXY_TYPE table rather than sitting next to
    /// PAP and CHAP.
    /// </summary>
    internal class ozXMLNodeParmPPPAuthtype : ozXMLNodeParm
    {
        public ozXMLNodeParmPPPAuthtype(string Value, bool hasAttr)
        {
            bytevalOfName = 0x22;
            attributes["NAME"] = "PPP_AUTHTYPE";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
            possibleAttributeValuesAndItsByteCodes["PAP"] = 0x70;
            possibleAttributeValuesAndItsByteCodes["CHAP"] = 0x71;
            possibleAttributeValuesAndItsByteCodes["MS_CHAP"] = 0x78;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// Same two values and byte codes as PROXY_LOGINTYPE; in WBXML only the NAME code, 0x1D against
    /// 0x1E, tells the two apart.
    /// </summary>
    internal class ozXMLNodeParmPPPLogintype : ozXMLNodeParm
    {
        public ozXMLNodeParmPPPLogintype(string Value, bool hasAttr)
        {
            bytevalOfName = 0x1D;
            attributes["NAME"] = "PPP_LOGINTYPE";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
            possibleAttributeValuesAndItsByteCodes["AUTOMATIC"] = 0x64;
            possibleAttributeValuesAndItsByteCodes["MANUAL"] = 0x65;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// Required for every bearer value; its VALUE is free text of at most 21 bytes.
    /// </summary>
    internal class ozXMLNodeParmProxy : ozXMLNodeParm
    {
        public ozXMLNodeParmProxy(string Value, bool hasAttr)
        {
            bytevalOfName = 0x13;
            maxLengthInBytes = 21;
            attributes["NAME"] = "PROXY";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// 32-byte limit, matching PPP_AUTHNAME.
    /// </summary>
    internal class ozXMLNodeParmProxyAuthname : ozXMLNodeParm
    {
        public ozXMLNodeParmProxyAuthname(string Value, bool hasAttr)
        {
            bytevalOfName = 0x18;
            maxLengthInBytes = 32;
            attributes["NAME"] = "PROXY_AUTHNAME";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    internal class ozXMLNodeParmProxyAuthsecret : ozXMLNodeParm
    {
        public ozXMLNodeParmProxyAuthsecret(string Value, bool hasAttr)
        {
            bytevalOfName = 0x19;
            maxLengthInBytes = 20;
            attributes["NAME"] = "PROXY_AUTHSECRET";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// Shares its table with PPP_LOGINTYPE but uses NAME code 0x1E.
    /// </summary>
    internal class ozXMLNodeParmProxyLogintype : ozXMLNodeParm
    {
        public ozXMLNodeParmProxyLogintype(string Value, bool hasAttr)
        {
            bytevalOfName = 0x1E;
            attributes["NAME"] = "PROXY_LOGINTYPE";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
            possibleAttributeValuesAndItsByteCodes["AUTOMATIC"] = 0x64;
            possibleAttributeValuesAndItsByteCodes["MANUAL"] = 0x65;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// Two address kinds; the GSM/USSD bearer lists this PARM among its required names.
    /// </summary>
    internal class ozXMLNodeParmProxyType : ozXMLNodeParm
    {
        public ozXMLNodeParmProxyType(string Value, bool hasAttr)
        {
            bytevalOfName = 0x16;
            attributes["NAME"] = "PROXY_TYPE";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
            possibleAttributeValuesAndItsByteCodes["MSISDN_NO"] = 0x76;
            possibleAttributeValuesAndItsByteCodes["IPV4"] = 0x77;

        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// 21-byte limit, the same as PROXY and CSD_DIALSTRING.
    /// </summary>
    internal class ozXMLNodeParmSMSSMSCAddress : ozXMLNodeParm
    {
        public ozXMLNodeParmSMSSMSCAddress(string Value, bool hasAttr)
        {
            bytevalOfName = 0x1A;
            maxLengthInBytes = 21;
            attributes["NAME"] = "SMS_SMSC_ADDRESS";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// URL has the largest limit in this file, 255 bytes, and relies most on the escaping in toXML
    /// because URLs can contain &amp;.
    /// </summary>
    internal class ozXMLNodeParmURL : ozXMLNodeParm
    {
        public ozXMLNodeParmURL(string Value, bool hasAttr)
        {
            bytevalOfName = 0x17;
            maxLengthInBytes = 255;
            attributes["NAME"] = "URL";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
    /// <summary>
    /// A 10-byte limit, the smallest free-text limit here apart from the 8 bytes PARM NAME gets
    /// under an ID characteristic.
    /// </summary>
    internal class ozXMLNodeParmUSSDServiceCode : ozXMLNodeParm
    {
        public ozXMLNodeParmUSSDServiceCode(string Value, bool hasAttr)
        {
            bytevalOfName = 0x1B;
            maxLengthInBytes = 10;
            attributes["NAME"] = "USSD_SERVICE_CODE";
            attributes["VALUE"] = Value;
            hasAttribute = hasAttr;
        }
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            ParmValueValueCheck(errorList);
        }
    }
}
