using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace ozWBXML
{

    /// <summary>
    /// ozXMLNodeCharacteristic class as subclass of ozXMLNode class.
    /// Other subclasses are some of ozXMLNodeParms.
    /// It has three functions (->) and ozWBXMLDecode calss has one.
    /// 
    /// ozFromWBXML:
    /// It takes an array which is appropriated to WBXML 1.1.
    /// It decodes the byte array, containing WBXML and constructs tree (DOM).
    /// ParmReader is called if the element is PARM one.
    /// ChildCheck is called if all element is loaded.
    /// 
    /// ozToXML:
    /// It takes StringBuilder which is needed to build up the XML document.
    /// Constructs the text of XML document.
    /// 
    /// ozFromXML:
    /// It takes XMLTextReader (from System.Xml namespace) which contains XML document to load.
    /// It loads XML and constructs tree (DOM).
    /// ParmReader is called if the element is PARM one
    /// ChildCheck is called if all element is loaded.
    ///  
    /// ozToWBXML:
    /// It takes StringBuilder which is needed to build up the WBXML document.
    /// It takes ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// Constructs WBXML (from tree).
    /// 
    /// ParmReader:
    /// It is a helper function. It is for decoding and parsing the PARM element in the ozFromXML function.
    /// It takes XMLTextReader and ArrayList.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// constract:
    /// Initializes private members.
    /// 
    /// ChildCheck:
    /// Checkes the children.
    /// Makes sure that the XML or WBXML code is semantically correct.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// CheckParmAndMoveToFirstPlaceIfNecessary:
    /// Checkes parm is inside or not.
    /// Makes sure the first PARM is (e.g.) BEARER PARM (is the first duty).
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// CheckMandatoryParms:
    /// Checks first PARM is inside or not.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// CheckMandatoryParmsURLMMSURL:
    /// Make sure there are no PARMs.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// ParmPartnerCheck:
    /// Makes sure that every XML element PARM is semantically correct.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// AttributeCheck:
    /// Makes sure that every XML element called Characteristic is semantically correct.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// AttrCountCheck:
    /// Makes sure that every XML element called Characteristic is semantically correct.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// AttrCountAndLenghtCheckURLMMSURL: 
    /// Adding elements literaly.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList.  
    /// 
    /// LengthOfAttrCheck:
    /// Checks for length in bytes of actual string.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// toWBXMLType:
    /// Writes WBXML to a StringBuilder.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList.
    /// 
    /// fromWBXMLCreateAndAddChildNode:
    /// It takes StreamReader and ArrayList.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// 
    /// fromWBXMLAddAndSetAttributesURLMMSURL:
    /// It takes StreamReader, an ArrayList which is needed and two strings.
    /// It takes an ArrayList which is needed. If one error was occured then adds this to ArrayList. 
    /// </summary>
    class ozXMLNodeCharacteristic : ozXMLNode
    {
        public const string WAP_OTA_characteristic_type_is_address_string = "ADDRESS";
        public const int WAP_OTA_characteristic_type_is_address = 0x06;
        public const string WAP_OTA_characteristic_type_is_url_string = "URL";
        public const int WAP_OTA_characteristic_type_is_url = 0x07;
        /// <summary>
        /// URL and MMSURL may never have PARM children. These flags drive AttrCountCheck, toXML and
        /// toWBXML alike.
        /// </summary>
        public bool canHaveChildURL = false;
        /// <summary>
        /// Upper bound, in bytes, for the VALUE of a URL characteristic. It is checked by
        /// LengthOfAttrCheck when loading XML.
        /// </summary>
        public const int WAP_OTA_characteristic_type_is_url_value_max_size_in_bytes = 100;//SMS WAP Binary Message
        public const string WAP_OTA_characteristic_type_is_mmsurl_string = "MMSURL";
        public const int WAP_OTA_characteristic_type_is_mmsurl = 0x7C;
        public bool canHaveChildMMSURL = false;
        /// <summary>
        /// Same byte limit for the VALUE of an MMSURL characteristic.
        /// </summary>
        public const int WAP_OTA_characteristic_type_is_mmsurl_value_max_size_in_bytes = 100;//SMS WAP Binary Message
        public const string WAP_OTA_characteristic_type_is_name_string = "NAME";
        public const int WAP_OTA_characteristic_type_is_name = 0x08;
        /// <summary>
        /// These per-TYPE flags are instance fields, so changing one affects only this node's
        /// validation and output.
        /// </summary>
        public bool canHaveChildAddress = true;
        public bool canHaveChildName = true;
        public const string WAP_OTA_characteristic_type_is_id_string = "ID";
        public const int WAP_OTA_characteristic_type_is_id = 0x7D;
        public bool canHaveChildId = true;
        public const string WAP_OTA_characteristic_type_is_bookmark_string = "BOOKMARK";
        public const int WAP_OTA_characteristic_type_is_bookmark = 0x7F;
        public bool canHaveChildBookmark = true;

        /// <summary>
        /// For ADDRESS this PARM must exist and is moved to the front. Its VALUE then selects which
        /// other PARMs are allowed.
        /// </summary>
        public string mandatoryFirstParmIfTypeIsAddress = "BEARER";
        public string[] mandatoryParmsIfTypeIsName = { "NAME" };
        public string[] mandatoryParmsIfTypeIsId = { "NAME" };
        /// <summary>
        /// BOOKMARK needs exactly these PARMs. Extras are rejected by the count check in
        /// CheckMandatoryParms.
        /// </summary>
        public string[] mandatoryParmsIfTypeIsBookmark = { "NAME", "URL" };

        /// <summary>
        /// Constructor to initialize private members.
        /// </summary>
        public ozXMLNodeCharacteristic()
        {
            construct();
        }

        /// <summary>
        /// Constructor to initialize private members.
        /// And it calls fromWBXMLHasAttrAndHasCont function.
        /// </summary>
        /// <param name="byteValue"></param>
        public ozXMLNodeCharacteristic(int byteValue)
        {
            construct();
            // The tag byte sets hasAttribute and hasContent, which fromWBXML reads before
            // consuming anything.
            fromWBXMLHasAttrAndHasCont(byteValue);
        }

        /// <summary>
        /// Initializes private members.
        /// 
        /// nodename needs to be "CHARACTERISTIC".
        /// canHaveChild needs to be true.
        /// maxAttributeCount needs to be 2.
        /// byteval needs to be 0x06.
        /// </summary>
        protected void construct()
        {
            // The node name is compared upper-case against end elements in fromXML, and is used in
            // every error message.
            nodename = "CHARACTERISTIC";
            canHaveChild = true;
            // TYPE and VALUE are the only attributes this element reads. The per-TYPE checks then
            // narrow the count to 1 or 2.
            maxAttributeCount = 2;
            // This is the tag token, written by tagStart2WBXML. It is the same number as the
            // ADDRESS attribute token 0x06, but it appears in the tag position, not the attribute
            // position.
            byteval = 0x06;
        }

        /// <summary>
        /// Reads from XML file and contructs tree.
        /// Calls ParmReader if we have PARM object!
        /// Calls ChildCheck() at the end.
        /// </summary>
        /// <param name="xr"></param>
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            try
            {
                // IsEmptyElement must be read here, while the reader is still on the element.
                // After MoveToNextAttribute the reader sits on an attribute, where IsEmptyElement
                // is always false.
                bool isEmpty = false;
                if (xr.IsEmptyElement)
                {
                    isEmpty = true;
                }
                while (xr.MoveToNextAttribute())// Read the attributes.
                {
                    switch (xr.Name.ToUpper())
                    {
                        case "TYPE":
                            // TYPE is upper-cased so it matches the TYPE constants used in every
                            // switch. VALUE keeps its case and only loses surrounding white space.
                            attributes.Add("TYPE", xr.Value.ToUpper());
                            break;
                        case "VALUE":
                            attributes.Add("VALUE", xr.Value.Trim());
                            break;
                        default://something is wrong!
                            ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " has unknown attribute: " + xr.Name + "!");
                            errorList.Add(xe);
                            break;
                    }
                }//End while
                // An empty element is treated as having no children. AttributeCheck then compares
                // this with whether the TYPE allows children, so <CHARACTERISTIC TYPE="URL"
                // ...></CHARACTERISTIC> fails even with nothing inside.
                if (AttributeCheck(!isEmpty, errorList) == false)//check attributes.
                {
                    return;
                }
                if (!isEmpty)
                {
                    bool end = false;
                    while (xr.Read())// Read the value and the contens.
                    {
                        switch (xr.NodeType)
                        {
                            case XmlNodeType.Element:// A PARM node.
                                if (xr.Name.ToUpper().Equals("PARM"))
                                {
                                    // hasContent is set as soon as a PARM tag is seen, even if
                                    // ParmReader rejects it. This flag later drives the WBXML tag
                                    // start byte.
                                    hasContent = true;
                                    // ParmReader has already walked the PARM attributes, so the
                                    // reader is positioned on its last attribute when the child's
                                    // fromXML runs.
                                    ozXMLNode child = ParmReader(xr, errorList);
                                    if (child != null)
                                    {
                                        children.Add(child);
                                        child.fromXML(xr, errorList);
                                    }
                                }
                                else//something is wrong
                                {
                                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG, "Unknown XML tag in this context: " + xr.Name + "!");
                                    errorList.Add(xe);
                                }
                                break;
                            case XmlNodeType.EndElement://A CHARACTERISTIC node end!
                                // PARM must be an empty tag, so the only end element expected here
                                // is the closing CHARACTERISTIC.
                                if (xr.Name.ToUpper().Equals(nodename))
                                {
                                    end = true;
                                }
                                break;
                        }//End switch
                        if (end) //when reached end return
                        {
                            break;
                        }
                    }//End while
                }//End if (not Empty).
                // ChildCheck runs even when errors were collected in the loop above. Its result is
                // not used here; problems show up only in errorList.
                ChildCheck(errorList);//check children
            }
            catch (Exception ex)
            {
                if (ex is System.IO.IOException)
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_IO_EXCEPTION, ex.Message);
                    errorList.Add(xe);
                }
                else
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, ex.Message);
                    errorList.Add(xe);
                }
                return;
            }
        }//Function fromXML END

        /// <summary>
        /// It is a helper function for more strictly ozFromXML function.
        /// It decodes and parses PARM elements in ozFromXML function. 
        /// </summary>
        /// <param name="xr"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected ozXMLNodeParm ParmReader(XmlTextReader xr, ArrayList errorList)
        {
            // Both keys are seeded with empty strings so the ToString calls below never meet a
            // missing key.
            Hashtable parmAttributes = new Hashtable();
            parmAttributes.Add("NAME", "");
            parmAttributes.Add("VALUE", "");
            ozXMLError xe = null;
            if (!xr.IsEmptyElement)
            {
                xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM must be empty tag!");
                errorList.Add(xe);
                return null;
            }
            bool wasName = false;
            bool wasValue = false;
            while (xr.MoveToNextAttribute())//PARM Attribute reading
            {
                switch (xr.Name.ToUpper())
                {
                    case "NAME":
                        {
                            // A repeated NAME is reported but parsing goes on, and the last value
                            // wins.
                            if (wasName)
                            {
                                xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM must contain only one (" + xr.Name + ") attribute in this context!");
                                errorList.Add(xe);
                            }
                            parmAttributes["NAME"] = xr.Value.ToUpper();
                            wasName = true;
                            break;
                        }
                    case "VALUE":
                        {
                            if (wasValue)
                            {
                                xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM must contain only one (" + xr.Name + ") attribute in this context!");
                                errorList.Add(xe);
                            }
                            parmAttributes["VALUE"] = xr.Value.Trim();
                            wasValue = true;
                            break;
                        }
                    // An unknown attribute stops the PARM at once, so no child is created and
                    // later attributes are not read.
                    default:
                        xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM has unknown attribute (" + xr.Name + ") in this context!");
                        errorList.Add(xe);
                        return null;
                }//End switch
            }//End while
            // Both NAME and VALUE are required. A PARM lacking either is reported and dropped.
            if (!wasName || !wasValue)
            {
                xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM must contain NAME and VALUE attributes!");
                errorList.Add(xe);
                return null;
            }
            // NAME was upper-cased above, so name="bearer" also selects the BEARER class.
            switch (parmAttributes["NAME"].ToString())//Which object we need?
            {
                case "BEARER":
                    return new ozXMLNodeParmBearer(parmAttributes["VALUE"].ToString(),true);
                case "PPP_AUTHTYPE":
                    return new ozXMLNodeParmPPPAuthtype(parmAttributes["VALUE"].ToString(), true);
                case "PPP_AUTHNAME":
                    return new ozXMLNodeParmPPPAuthname(parmAttributes["VALUE"].ToString(), true);
                case "PPP_AUTHSECRET":
                    return new ozXMLNodeParmPPPAuthsecret(parmAttributes["VALUE"].ToString(), true);
                case "PPP_LOGINTYPE":
                    return new ozXMLNodeParmPPPLogintype(parmAttributes["VALUE"].ToString(), true);
                case "PROXY":
                    return new ozXMLNodeParmProxy(parmAttributes["VALUE"].ToString(), true);
                case "PROXY_TYPE":
                    return new ozXMLNodeParmProxyType(parmAttributes["VALUE"].ToString(), true);
                case "PROXY_AUTHNAME":
                    return new ozXMLNodeParmProxyAuthname(parmAttributes["VALUE"].ToString(), true);
                case "PROXY_AUTHSECRET":
                    return new ozXMLNodeParmProxyAuthsecret(parmAttributes["VALUE"].ToString(), true);
                case "PROXY_LOGINTYPE":
                    return new ozXMLNodeParmProxyLogintype(parmAttributes["VALUE"].ToString(), true);
                case "PORT":
                    return new ozXMLNodeParmPort(parmAttributes["VALUE"].ToString(), true);
                case "CSD_DIALSTRING":
                    return new ozXMLNodeParmCSDDialstring(parmAttributes["VALUE"].ToString(), true);
                case "CSD_CALLTYPE":
                    return new ozXMLNodeParmCSDCallType(parmAttributes["VALUE"].ToString(), true);
                case "CSD_CALLSPEED":
                    return new ozXMLNodeParmCSDCallspeed(parmAttributes["VALUE"].ToString(), true);
                case "ISP_NAME":
                    return new ozXMLNodeParmISPName(parmAttributes["VALUE"].ToString(), true);
                case "SMS_SMSC_ADDRESS":
                    return new ozXMLNodeParmSMSSMSCAddress(parmAttributes["VALUE"].ToString(), true);
                case "USSD_SERVICE_CODE":
                    return new ozXMLNodeParmUSSDServiceCode(parmAttributes["VALUE"].ToString(), true);
                case "GPRS_ACCESSPOINTNAME":
                    return new ozXMLNodeParmGPRSAccessPointName(parmAttributes["VALUE"].ToString(), true);
                case "NAME":
                    // The NAME PARM takes the TYPE of this characteristic. TYPE is present here
                    // because fromXML only reads PARMs after AttributeCheck succeeded.
                    return new ozXMLNodeParmName(attributes["TYPE"].ToString(), parmAttributes["VALUE"].ToString(), true);
                case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url_string:
                    return new ozXMLNodeParmURL(parmAttributes["VALUE"].ToString(), true);
                default://something is wrong
                    xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM has unknown NAME value (" + parmAttributes["NAME"].ToString() + ") in this context!");
                    errorList.Add(xe);
                    return null;
            }//End switch
        }//Function ParmReader END

        /// <summary>
        /// Constructs to string if characteristic can have children
        /// elements inside or not and parent element(s).
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="newLineString"></param>
        public override void toXML(StringBuilder sb, string newLineString)
        {
            StringBuilder tempSb = new StringBuilder();
            if (attributes.ContainsKey("TYPE"))
            {
                tempSb.Append(" TYPE=\"" + attributes["TYPE"].ToString() + "\"");
            }
            // ADDRESS, BOOKMARK, ID and NAME pass AttributeCheck only with a single attribute, so
            // only URL and MMSURL carry VALUE.
            if (attributes.ContainsKey("VALUE"))// Some CHARACTERISTIC(s) doesn't have VALUE attribute!
            {
                tempSb.Append(" VALUE=\"" + System.Security.SecurityElement.Escape(attributes["VALUE"].ToString()) + "\"");
            }
            // An unrecognised TYPE keeps this false, which writes a self-closing tag and drops any
            // children from the output.
            bool characteristicCanHaveChildren = false;//depend on TYPE attribute
            if (attributes.ContainsKey("TYPE"))
            {
                switch (attributes["TYPE"].ToString())
                {
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_address_string:
                        characteristicCanHaveChildren = canHaveChildAddress;
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_bookmark_string:
                        characteristicCanHaveChildren = canHaveChildBookmark;
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_id_string:
                        characteristicCanHaveChildren = canHaveChildId;
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_name_string:
                        characteristicCanHaveChildren = canHaveChildName;
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url_string:
                        characteristicCanHaveChildren = canHaveChildURL;
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_mmsurl_string:
                        characteristicCanHaveChildren = canHaveChildMMSURL;
                        break;
                }//End switch
            }

            // Children are written only when the TYPE allows them, so PARMs under a URL or MMSURL
            // never reach the XML text.
            if (characteristicCanHaveChildren)
            {
                sb.Append("<" + nodename + tempSb.ToString() + ">");
                sb.Append(newLineString);
                for (int i = 0; i < children.Count; i++)
                {                
                    ((ozXMLNode)children[i]).toXML(sb, newLineString);
                }//End forr
                sb.Append("</" + nodename + ">");
                sb.Append(newLineString);
            }
            else
            {
                sb.Append("<" + nodename + tempSb.ToString() + "/>");
                sb.Append(newLineString);
            }
        }//Function toXML END

        /// <summary>
        /// Constructs to Wireless Binary XML (WBXML) if characteristic can
        /// have children elements inside or not.
        /// </summary>
        /// <param name="sb"></param>
        public override void toWBXML(StringBuilder sb, ArrayList errorList)
        {
            // hasAttribute and hasContent were set while loading (AttributeCheck, the PARM loop,
            // or the WBXML tag byte). They decide which flag bits go on the tag byte.
            ozBaseThingsForWBXML.tagStart2WBXML(sb, hasAttribute, hasContent, byteval);
            if (attributes.ContainsKey("TYPE"))
            {
                // A node without TYPE writes only its tag start and nothing else.
                switch (attributes["TYPE"].ToString())
                {
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_address_string:
                        toWBXMLType(sb, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_address, canHaveChildAddress, errorList);
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_bookmark_string:
                        toWBXMLType(sb, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_bookmark, canHaveChildBookmark, errorList);
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_id_string:
                        toWBXMLType(sb, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_id, canHaveChildId, errorList);
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_name_string:
                        toWBXMLType(sb, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_name, canHaveChildName, errorList);
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url_string:
                        toWBXMLType(sb, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url, canHaveChildURL, errorList);
                        break;
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_mmsurl_string:
                        toWBXMLType(sb, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_mmsurl, canHaveChildMMSURL, errorList);
                        break;
                }//End switch
            }
        }//Function toWBXML END

        /// <summary>
        /// Helper function to write a characteristic to ozToWBXML function as WBXML.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="byteValue"></param>
        /// <param name="canHaveChildType"></param>
        /// <returns></returns>
        protected void toWBXMLType(StringBuilder sb, int byteValue, bool canHaveChildType, ArrayList errorList)
        {
            // The TYPE token value is written as the first attribute byte. For example, ADDRESS
            // writes 0x06 directly after the tag byte.
            sb.Append((char)byteValue);//code of TYPE attribute
            if (attributes.ContainsKey("VALUE"))
            {
                // 0x11 is the VALUE attribute token. It is followed by the value as an inline
                // string.
                sb.Append((char)0x11);//it contains VALUE attribute! WBXML 1.1 update
                ozBaseThingsForWBXML.inlineString2WBXML(sb, attributes["VALUE"].ToString());
            }
            // 0x01 closes the attribute list. For the allowed-children types the element END comes
            // after the PARMs, below.
            sb.Append((char)ozBaseThingsForWBXML.END);//it contains parm so no END at this poin we have END tag
            // For URL and MMSURL no PARMs and no element END are written after the attribute list.
            if (canHaveChildType)
            {
                for (int i=0; i<children.Count; i++)
                {
                    ((ozXMLNode)children[i]).toWBXML(sb, errorList);
                }
                ozBaseThingsForWBXML.tagEnd2WBXML(sb);//END tag is here
            }
        }//Function toWBXMLType END
        	
        /// <summary>
        /// Constructs tree if characteristic has child elements.
        /// 
        /// WAP binary XML for characteristic it must start with these bytes:
        /// 
        /// WAP OTA ADDRESS characteristic for example:
        /// <   0x06 0x11 BEARER INLINE 0x00  0x01 PARM start tag
        /// 0x12 0x03 NAME INLINE 0x00   0x11 VALUE 0x03 VALUE INLINE 0x00 0x01 PARM end tag >
        /// now we will have some another PARM tags inline (it can be 0)
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="errorList"></param>
        public override void fromWBXML(StreamReader sr, ArrayList errorList)
        {
            try
            {
                // hasAttribute comes from the tag byte this node was built from. Without it, the
                // element is rejected before any content byte is read.
                if (hasAttribute)
                {
                    //One of these attribute can be
                    //there are three possibilities for VALUE attribute
                    // 1.) has child element ADDRESS for example (if it has it we must read!)
                    // 2.) we don't read child elements
                    // 3.) VALUE attribute has no inline string
                    while (sr.Peek() >= 0)
                    {
                        bool end = false;
                        // Bytes are consumed one at a time until the 0x01 that closes the
                        // attribute list. For example, 0x06 0x01 gives TYPE ADDRESS.
                        int continuedByteVal = sr.Read();
                        switch (continuedByteVal)
                        {
                            case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_address://ADDRESS
                                addAndSetAttributes("TYPE", ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_address_string);
                                break;
                            case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_bookmark://BOOKMARK
                                addAndSetAttributes("TYPE", ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_bookmark_string);
                                break;
                            case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_id://ID
                                addAndSetAttributes("TYPE", ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_id_string);
                                break;
                            case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_name://NAME
                                addAndSetAttributes("TYPE", ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_name_string);
                                break;
                            case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url://URL
                                // URL and MMSURL carry a VALUE inline string right after the TYPE
                                // token. The helper reads those bytes too, so the loop continues
                                // at the 0x01.
                                fromWBXMLAddAndSetAttributesURLMMSURL(sr, "TYPE", ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url_string, errorList);
                                break;
                            case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_mmsurl://MMSURL
                                fromWBXMLAddAndSetAttributesURLMMSURL(sr, "TYPE", ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_mmsurl_string, errorList);
                                break;
                            case ozBaseThingsForWBXML.END://reached the end of characteristic!
                                end = true;
                                break;
                            // 0x7E and any unrecognised byte in the attribute list are skipped
                            // without an error.
                            case 0x7E://there is no inline string! if we reach this it is shouldn't be! canHaveChild is false!!!
                                break;
                            default://something is wrong
                                break;
                        }//End switch
                        if (end)
                        {
                            break;
                        }
                    }//End while
                }//End hasParm if
                else
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " must contain attribute(s)!");
                    errorList.Add(xe);
                    return;
                }
                // Content is read only when the tag byte said so. Otherwise the element ends with
                // its attribute list.
                if (hasContent)
                {
                    bool end = false;
                    while (sr.Peek() >= 0)//Create object(s)
                    {
                        int continuedByteVal = sr.Read();
                        switch (continuedByteVal)
                        {
                            // PARM's tag token is 0x07. The 0x80 bit marks attributes and the 0x40
                            // bit marks content, so 0xC7 = 0x07 | 0x80 | 0x40.
                            case 0x07://PARM
                                fromWBXMLCreateAndAddChildNode(false, false, sr, errorList);
                                break;
                            case 0x87://PARM with attribute(s)
                                fromWBXMLCreateAndAddChildNode(true, false, sr, errorList);
                                break;
                            case 0x47://PARM with content(s)
                                fromWBXMLCreateAndAddChildNode(false, true, sr, errorList);
                                break;
                            case 0xC7://PARM with attribute(s) AND content(s)
                                fromWBXMLCreateAndAddChildNode(true, true, sr, errorList);
                                break;
                            case ozBaseThingsForWBXML.END://reached the end of characteristic!
                                end = true;
                                break;
                            // An unexpected byte is reported and skipped, and reading carries on
                            // with the next byte.
                            default://something is wrong
                                string hexCode = string.Format("{0:X2}", continuedByteVal);
                                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, "Code " + hexCode + " is not PARM element!");
                                errorList.Add(xe);
                                break;
                        }//End switch		
                        if (end)
                        {
                            break;
                        }
                    }//End while(sr.peek()
                    // The stream ran out before the 0x01 that closes this CHARACTERISTIC.
                    if (end==false)//something is wrong!
                    {
                        ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, "No end for "+nodename+"!");
                        errorList.Add(xe);
                    }
                }//End hasContent if.
                ChildCheck(errorList);//check children
            }
            catch (Exception ex)
            {
                if (ex is System.IO.IOException)
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_IO_EXCEPTION, ex.Message);
                    errorList.Add(xe);
                }
                else
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, ex.Message);
                    errorList.Add(xe);
                }
                return;
            }
        }//Function fromWBXML END

        /// <summary>
        /// Helper Function to ozFromWBXML function.
        /// Creates an object from new class according to hasAttribute and hasContent.
        /// Needs to get StreamReader object.
        /// 
        /// WAP binary XML for characteristic it must start with these bytes:
        /// 
        /// WAP OTA ADDRESS characteristic for example:
        /// <   0x06 0x11 BEARER INLINE 0x00  0x01 PARM start tag
        /// 0x12 0x03 NAME INLINE 0x00   0x11 VALUE 0x03 VALUE INLINE 0x00 0x01 PARM end tag >
        /// now we will have some another PARM tags inline (it can be 0)
        /// </summary>
        /// <param name="hasAttr"></param>
        /// <param name="hasCont"></param>
        /// <param name="sr"></param>
        /// <param name="errorList"></param>
        protected void fromWBXMLCreateAndAddChildNode(bool hasAttr, bool hasCont, StreamReader sr, ArrayList errorList)
        {
            // -1 means no name byte was read. A child is then not created and no error is added.
            int mParmName = -1;//code of value of NAME for example: -1, 0x12=BEARER so fromCode will be: 0x12
            int mParmValue = -1;//code of parm code for example: -1, 0x11=VALUE so fromCode will be: 0x11
            string mInlineValue = "";//inline string for example: abcd
            if (hasAttr)
            {
                #region FirstAttribute
                //One of these attribute can be
                if (sr.Peek() >= 0)
                {
                    // The first attribute byte is the PARM NAME token. For example, 0x12 is BEARER
                    // according to the case list below.
                    mParmName = sr.Read();
                }
                #endregion
                #region SecondAttribute
                //Second attribute can be inline string
                //there are two possibilities
                // 1.) it contains NAME(Inline-String) so MUST read
                // 2.) it does NOT contains NAME(Inline-String) so do NOT read
                bool end = false;
                while (sr.Peek() >= 0)
                {
                    // Bytes are read until 0x01 closes the PARM attribute list. Any byte other
                    // than 0x01 or 0x11 is taken as a value token, and the last one wins.
                    int attrByte = sr.Read();
                    switch (attrByte)
                    {
                        case ozBaseThingsForWBXML.END://reached the end of PARM so nothing to do!
                            end = true;
                            break;
                        case 0x11://HERE we must read next IF statement IS inline.
                                  //error message is in the fromWBXMLInlineStringReader function.
                            if (sr.Peek() >= 0)
                            {
                                // After 0x11, only an inline string (0x03, then text ended by a
                                // 0x00 byte) is accepted. Anything else aborts this PARM without
                                // creating it.
                                if (sr.Read() == ozBaseThingsForWBXML.STR_I)//inline string
                                {
                                    mInlineValue = ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList);
                                }
                                else//something is wrong!
                                {
                                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM VALUE should be inline string (code of name is " + string.Format("{0:X2}", mParmName) + ")! Inline string start missing!");
                                    errorList.Add(xe);
                                    return;
                                }//End else we have no inline string!
                            }//End peek
                            break;
                        default://here we have VALUE attribute
                            mParmValue = attrByte;
                            break;
                    }//End switch
                    if (end)
                    {
                        break;
                    }
                }//End while
                #endregion
            }//End if(hasAttr)
            else//we have no Attribute
            {
                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM has no attributes!");
                errorList.Add(xe);
                return;
            }
            // PARM must be empty. The method returns without creating the child and without
            // reading the content bytes.
            if (hasCont)
            {
                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM mustn't contain child elements!");
                errorList.Add(xe);
                return;
            }
            if (mParmName != -1)//allright
            {
                ozXMLNodeParm pa = null;
                switch (mParmName)
                {
                    case 0x12://BEARER
                        pa = new ozXMLNodeParmBearer("", hasAttr);
                        // Token-valued PARMs get their value from the byte code through
                        // setAttrValue. The string passed in is empty, and mParmValue stays -1 if
                        // no value byte appeared.
                        pa.setAttrValue(mParmValue);
                        break;
                    case 0x22://PPP_AUTHTYPE
                        pa = new ozXMLNodeParmPPPAuthtype("", hasAttr);
                        pa.setAttrValue(mParmValue);
                        break;
                    case 0x23://PPP_AUTHNAME
                        // String-valued PARMs take the inline string. It stays "" if no 0x11 0x03
                        // sequence appeared.
                        pa = new ozXMLNodeParmPPPAuthname(mInlineValue, hasAttr);
                        break;
                    case 0x24://PPP_AUTHSECRET
                        pa = new ozXMLNodeParmPPPAuthsecret(mInlineValue, hasAttr);
                        break;
                    case 0x1D://PPP_LOGINTYPE
                        pa = new ozXMLNodeParmPPPLogintype("", hasAttr);
                        pa.setAttrValue(mParmValue);
                        break;
                    case 0x13://PROXY
                        pa = new ozXMLNodeParmProxy(mInlineValue, hasAttr);
                        break;
                    case 0x16://PROXY_TYPE
                        pa = new ozXMLNodeParmProxyType("", hasAttr);
                        pa.setAttrValue(mParmValue);
                        break;
                    case 0x18://PROXY_AUTHNAME
                        pa = new ozXMLNodeParmProxyAuthname(mInlineValue, hasAttr);
                        break;
                    case 0x19://PROXY_AUTHSECRET
                        pa = new ozXMLNodeParmProxyAuthsecret(mInlineValue, hasAttr);
                        break;
                    case 0x1E://PROXY_LOGINTYPE
                        pa = new ozXMLNodeParmProxyLogintype("", hasAttr);
                        pa.setAttrValue(mParmValue);
                        break;
                    case 0x14://PORT
                        pa = new ozXMLNodeParmPort("", hasAttr);
                        pa.setAttrValue(mParmValue);
                        break;
                    case 0x21://CSD_DIALSTRING
                        pa = new ozXMLNodeParmCSDDialstring(mInlineValue, hasAttr);
                        break;
                    case 0x28://CSD_CALLTYPE
                        pa = new ozXMLNodeParmCSDCallType("", hasAttr);
                        pa.setAttrValue(mParmValue);
                        break;
                    case 0x29://CSD_CALLSPEED
                        pa = new ozXMLNodeParmCSDCallspeed("", hasAttr);
                        pa.setAttrValue(mParmValue);
                        break;
                    case 0x7E://ISP_NAME
                        pa = new ozXMLNodeParmISPName(mInlineValue, hasAttr);
                        break;
                    case 0x1A://SMS_SMSC_ADDRESS
                        pa = new ozXMLNodeParmSMSSMSCAddress(mInlineValue, hasAttr);
                        break;
                    case 0x1B://USSD_SERVICE_CODE
                        pa = new ozXMLNodeParmUSSDServiceCode(mInlineValue, hasAttr);
                        break;
                    case 0x1C://GPRS_ACCESSPOINTNAME
                        pa = new ozXMLNodeParmGPRSAccessPointName(mInlineValue, hasAttr);
                        break;
                    case 0x15://NAME
                        // The NAME PARM is told the TYPE of this characteristic. TYPE must already
                        // be set by the attribute loop in fromWBXML.
                        pa = new ozXMLNodeParmName(attributes["TYPE"].ToString(), mInlineValue, hasAttr);
                        break;
                    case 0x17://URL
                        pa = new ozXMLNodeParmURL(mInlineValue, hasAttr);
                        break;
                    default://something is not OK
                        {
                            ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM has unknown NAME value code (" + mParmName.ToString() + ") in this context!");
                            errorList.Add(xe);
                            break;
                        }
                }//End switch
                if (pa!=null)
                {
                    children.Add(pa);
                }
            }//End if (mParmName!=-1)
        }//Function fromWBXMLCreateAndAddChildNode END

        /// <summary>
        /// Helper Function to ozFromWBXML functions.
        /// Creates attribute(s) from new class according to hasAttribute and hasContent.
        /// Needs to get StreamReader object.
        /// 
        /// WAP binary XML for characteristic it must start with these bytes:
        /// 
        /// WAP OTA ADDRESS characteristic for example:
        /// <   0x06 0x11 BEARER INLINE 0x00  0x01 PARM start tag
        /// 0x12 0x03 NAME INLINE 0x00   0x11 VALUE 0x03 VALUE INLINE 0x00 0x01 PARM end tag >
        /// now we will have some another PARM tags inline (it can be 0)
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="attrType"></param>
        /// <param name="attrVal"></param>
        /// <param name="errorList"></param>
        protected void fromWBXMLAddAndSetAttributesURLMMSURL(StreamReader sr, string attrType, string attrVal, ArrayList errorList)
        {
            // TYPE is set before VALUE is read, so TYPE is kept even if the VALUE bytes turn out
            // to be malformed.
            addAndSetAttributes(attrType, attrVal);// Set the value of attribute "type".
            if (sr.Peek() >= 0)
            {
                // The byte after the URL or MMSURL type token must be 0x11 (VALUE), and then 0x03
                // (inline string). If the stream ends first, no VALUE is stored and no error is
                // added.
                if (sr.Read() == 0x11)// There is an URL inline
                {
                    if (sr.Peek() >= 0)
                    {
                        if (sr.Read() == ozBaseThingsForWBXML.STR_I)// The URL is an Inline-String. So there is no variable.
                        {
                            addAndSetAttributes("VALUE", ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList));// Save the address.
                        }
                        else//something is wrong here. for example we has no inline string after VALUE attribute.
                        {
                            ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " type is " + attrVal + " but attribute URL is not an inline string!");
                            errorList.Add(xe);
                            return;
                        }
                    }
                }
                else//something is wrong here. for example we has no Value
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " type is " + attrVal + " but does not contain URL value!");
                    errorList.Add(xe);
                    return;
                }
            }
        }//functions fromWBXMLAddAndSetAttributesURLMMSURL END

        /// <summary>
        /// ChildCheck is checkes children and checks for semantically errors
        /// in our XML or WBXML which was parsed.
        /// It checks the Characteristic data type and we check attributes,
        /// PARM(s) mandatory things.
        /// 
        /// CheckParmAndMoveToFirstPlaceIfNecessary:
        /// Checkes parm is inside or not.
        /// Makes sure the first PARM is (e.g.) BEARER PARM (is the first duty).
        /// 
        /// CheckMandatoryParms:
        /// Checks first PARM is inside or not.
        /// 
        /// CheckMandatoryParmsURLMMSURL:
        /// Make sure there are no PARMs.
        /// 
        /// ParmPartnerCheck:
        /// Makes sure that every XML element PARM is semantically correct.
        /// 
        /// AttributeCheck:
        /// Makes sure that every XML element called Characteristic is semantically correct.
        /// 
        /// AttrCountCheck:
        /// Makes sure that every XML element called Characteristic is semantically correct.
        /// 
        /// AttrCountAndLenghtCheckURLMMSURL: 
        /// Adding elements literaly.
        /// 
        /// LengthOfAttrCheck:
        /// Checks for length in bytes of actual string.
        /// </summary>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected bool ChildCheck(ArrayList errorList)
        {
            // The cast assumes every child is a PARM. Only PARM nodes are ever added to children
            // in this class.
            List<string> childrenNames = new List<string>();
            for (int i = 0; i < children.Count; i++)
            {//create List and add PARM NAME of direct children (convert to upper)
                childrenNames.Add(((ozXMLNodeParm)children[i]).GetNameOfName());
            }
            for (int i = 0; i < childrenNames.Count; i++)//Go over List of names
            {//LastIndexOf() function gives the last one's index if there are doubles!
                // LastIndexOf beyond i means the same NAME occurs again later. Each earlier copy
                // raises one error, so three BEARER PARMs give two errors.
                if (childrenNames.LastIndexOf(childrenNames[i]) > i)//there are doubles!?
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " (TYPE is " + attributes["TYPE"].ToString() + ") contains same named PARM names (" + childrenNames[i] + ")!");
                    errorList.Add(xe);
                }
            }
            // ADDRESS checks against the partner tables of its first PARM. BOOKMARK, ID and NAME
            // check against fixed lists. URL and MMSURL must have no PARMs.
            if (attributes.ContainsKey("TYPE"))
            {
                switch (attributes["TYPE"].ToString())
                {
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_address_string:
                        return CheckParmAndMoveToFirstPlaceIfNecessary(mandatoryFirstParmIfTypeIsAddress, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_address_string, errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_bookmark_string:
                        return CheckMandatoryParms(mandatoryParmsIfTypeIsBookmark, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_bookmark_string, errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_id_string:
                        return CheckMandatoryParms(mandatoryParmsIfTypeIsId, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_id_string, errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_name_string:
                        return CheckMandatoryParms(mandatoryParmsIfTypeIsName, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_name_string, errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url_string:
                        return CheckMandatoryParmsURLMMSURL(ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url_string, errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_mmsurl_string:
                        return CheckMandatoryParmsURLMMSURL(ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_mmsurl_string, errorList);
                }//End switch
            }//End if
            // Reached only when TYPE is missing or unknown. AttributeCheck has already reported
            // that case.
            return false;
        }//Function ChildCheck END

        /// <summary>
        /// It checks the PARM of Characteristic and error if it was not found.
        /// It is chechking the existens of PARM p of this Characteristic
        /// then if it is found pass it to ParmPartnerCheck function.
        /// </summary>
        /// <param name="parmName"></param>
        /// <param name="chType"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected bool CheckParmAndMoveToFirstPlaceIfNecessary(string parmName, string chType, ArrayList errorList)
        {
            // Only the first PARM with the given name is used. Duplicates were already reported by
            // ChildCheck.
            bool found = false;
            int where = -1;
            for (int i = 0; i < children.Count; i++)
            {
                if (((ozXMLNodeParm)children[i]).GetNameOfName() == parmName)
                {
                    found = true;
                    where = i;
                    break;
                }
            }//End for
            if (!found)
            {
                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " type is " + chType + " but does not cointain " + parmName + " named PARM!");
                errorList.Add(xe);
                return false;
            }
            else
            {
                if (where != 0)//put to first place(to the beginning of children)!
                {
                    // The anchor PARM is moved to index 0 so that toXML and toWBXML always emit it
                    // first, and so that ParmPartnerCheck below receives it at index 0. The order
                    // of the other PARMs stays unchanged.
                    object temp = children[where];//move to first place(element) ADDRESS is first all the time!
                    children.RemoveAt(where);
                    children.Insert(0, temp);//push temp to the 0 place (to the first place).
                    where = 0;
                }
                return ParmPartnerCheck((ozXMLNodeParm)children[where], errorList);
            }
        }//Function CheckParmAndMoveToFirstPlaceIfNecessary END

        /// <summary>
        /// Returns boolean according to found or not the list of parm(s) mandatory parm(s).
        /// Check is here for type 1.
        /// </summary>
        /// <param name="parmNames"></param>
        /// <param name="chType"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected bool CheckMandatoryParms(string[] parmNames, string chType, ArrayList errorList)
        {
            // C# initialises bool arrays to false, so the loop below only restates the default.
            bool[] foundNames = new bool[parmNames.Length];
            for (int i = 0; i < foundNames.Length; i++)
            {
                foundNames[i] = false;
            }
            List<string> childrenNames = new List<string>();

            for (int i = 0; i < children.Count; i++)
            {//create List and add PARM NAME of direct children (convert to upper)
                childrenNames.Add(((ozXMLNodeParm)children[i]).GetNameOfName());
            }
            // Presence is all that counts here. Order does not matter, and a duplicate counts
            // once.
            for (int i = 0; i < parmNames.Length; i++)//Go over the parms list
            {
                if (childrenNames.Contains(parmNames[i]))
                {
                    foundNames[i] = true;
                }
            }
            for (int i = 0; i < foundNames.Length; i++)
            {
                // Only the first missing mandatory name is reported before returning.
                if (!foundNames[i])
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " type is " + chType + " but does not cointain " + parmNames[i] + " named PARM!");
                    errorList.Add(xe);
                    return false;
                }
            }
            // Every mandatory name was found, so extra children mean PARMs outside the list. For
            // BOOKMARK with NAME, URL, NAME, 3 > 2 reports an error even though the duplicate is
            // also reported by ChildCheck.
            if (parmNames.Length < children.Count)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < parmNames.Length; i++)
                {
                    sb.Append(parmNames[i]);
                    if (i != parmNames.Length - 1)
                    {
                        sb.Append(", ");
                    }
                }
                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " type is " + chType + " cointains other PARMs than " + sb.ToString() + "!");
                errorList.Add(xe);
                return false;
            }
            return true;
        }//Function CheckMandatoryParms END

        /// <summary>
        /// Returns boolean according to find or not parm(s) under the CHARACTERISTIC element.
        /// Returns with false if some children (parm(s)) found.
        /// chType is type of characteristic.
        /// Check is here for the type 3 (URL and MMSURL chTypes)
        /// </summary>
        /// <param name="chType"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected bool CheckMandatoryParmsURLMMSURL(string chType, ArrayList errorList)
        {
            // URL and MMSURL keep their data in the VALUE attribute, so any PARM is an error.
            if (children.Count != 0)
            {
                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " type is " + chType + " even so cointains PARM!");
                errorList.Add(xe);
                return false;
            }
            return true;
        }//Function CheckMandatoryParmsURLMMSURL END

        /// <summary>
        /// It is called from CheckParmAndMoveToFirstPlaceIfNecessary function.
        /// The start point of this function is the PARM element.
        /// PARM element has attribute.
        /// We have to check the class type (name of attribute) and t
        /// ChildCheck function passes this iff type is 1.
        /// </summary>
        /// <param name="nodeParm"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected bool ParmPartnerCheck(ozXMLNodeParm nodeParm, ArrayList errorList)
        {
            // Mandatory and optional PARM names come from tables on the anchor PARM, keyed by that
            // PARM's VALUE attribute. So for an ADDRESS, the allowed siblings depend on which
            // BEARER value was given.
            List<string> mandatoryNames = (List<string>)nodeParm.mandatoryParmNames[nodeParm.attributes["VALUE"]];
            List<string> optionalNames = (List<string>)nodeParm.optionalParmNames[nodeParm.attributes["VALUE"]];
            List<string> childrenNames = new List<string>();
            for (int i = 0; i < children.Count; i++)
            {//create List and add PARM NAME of direct children (convert to upper)
                childrenNames.Add(((ozXMLNodeParm)children[i]).GetNameOfName());
            }
            // Only the first missing mandatory partner is reported before returning.
            for (int i = 0; i < mandatoryNames.Count; i++)
            {//mandatory parms must be inside! all mandatory parm is inside!
                if (!childrenNames.Contains(mandatoryNames[i]))
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "PARM attribute name is " + nodeParm.GetNameOfName() + ", attribute value is " + nodeParm.GetValueOfValue() + " but does not cointain a mandatory PARM (" + mandatoryNames[i] + ") of CHARACTERISTIC!");
                    errorList.Add(xe);
                    return false;
                }
            }
            // Each PARM under this characteristic must be mandatory, optional or the anchor
            // itself. The first one outside all three stops the check.
            for (int i = 0; i < children.Count; i++)//for children (PARM(s)) under the Characteristic!! (not under#parm)
            {
                bool found = false;
                if (mandatoryNames.Contains(childrenNames[i]))
                {//search this in the mandatory parms (mandatoryNames)
                    found = true;
                }
                if (optionalNames.Contains(childrenNames[i]))
                {//search this in the optional parms (optionalNames)
                    found = true;
                }
                // The anchor PARM itself is exempt, because its own NAME (e.g. BEARER) need not
                // appear in its own mandatory or optional list.
                if (!found && childrenNames[i] != nodeParm.attributes["NAME"].ToString())
                {//this is unknown parameter. We havent found it in the mandatory or optional and it isnt mandatory under the mandatory
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " type is " + attributes["TYPE"].ToString() + " so PARM (" + ((ozXMLNodeParm)children[i]).GetNameOfName() + ") is not valid here!");
                    errorList.Add(xe);
                    return false;
                }
            }
            return true;
        }//Function ParmpartnerCheck END

        /// <summary>
        /// AttributeCheck returns with boolean which is origin from simply checking
        /// the count of attributes and checking their names.
        /// </summary>
        /// <param name="hasChild"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected bool AttributeCheck(bool hasChild, ArrayList errorList)
        {
            // Too many attributes is reported but checking continues, so the per-TYPE checks below
            // can add more errors.
            if (attributes.Count > maxAttributeCount)//size check! not too much!
            {
                hasAttribute = true;
                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " mustn't be more attributes than " + maxAttributeCount + "!");
                errorList.Add(xe);
            }
            else if (attributes.Count > 0)//size check! is ok but not empty!
            {
                // hasAttribute is set here from the XML side. toWBXML later uses it for the
                // attribute bit of the tag byte.
                hasAttribute = true;
                if (!attributes.ContainsKey("TYPE"))//is TYPE attribute of CHARACTERISTIC element OK! check!
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " must contain attribute TYPE!");
                    errorList.Add(xe);
                    return false;
                }
            }
            else if (attributes.Count == 0)//size check! is ok but empty not allowed!
            {
                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " must contain attribute TYPE at least!");
                errorList.Add(xe);
                return false;
            }
            if (attributes.ContainsKey("TYPE"))
            {
                switch (attributes["TYPE"].ToString())
                {
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_address_string:
                        // ADDRESS, BOOKMARK, ID and NAME must have exactly one attribute (TYPE
                        // only). URL and MMSURL must have exactly two (TYPE and VALUE).
                        return AttrCountCheck(hasChild, canHaveChildAddress, 1, attributes["TYPE"].ToString(), errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_bookmark_string:
                        return AttrCountCheck(hasChild, canHaveChildBookmark, 1, attributes["TYPE"].ToString(), errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_id_string:
                        return AttrCountCheck(hasChild, canHaveChildId, 1, attributes["TYPE"].ToString(), errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_name_string:
                        return AttrCountCheck(hasChild, canHaveChildName, 1, attributes["TYPE"].ToString(), errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url_string:
                        return AttrCountAndLengthCheckURLMMSURL(hasChild, canHaveChildURL, 2, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_url_value_max_size_in_bytes, attributes["TYPE"].ToString(), errorList);
                    case ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_mmsurl_string:
                        return AttrCountAndLengthCheckURLMMSURL(hasChild, canHaveChildMMSURL, 2, ozXMLNodeCharacteristic.WAP_OTA_characteristic_type_is_mmsurl_value_max_size_in_bytes, attributes["TYPE"].ToString(), errorList);
                    default://unknow type attribute
                        ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " type is " + attributes["TYPE"].ToString() + ". It is unknown in this context!");
                        errorList.Add(xe);
                        return false;
                }//End switch
            }
            // Reached when more than maxAttributeCount attributes were given and none of them was
            // TYPE.
            return false;
        }//Function AttributeCheck END

        /// <summary>
        /// Makes sure that the XML or WBXML code is semantically correct.
        /// hasChild parameter tells us we and canHaveChildType tells us
        /// characteristic element can have children or not. type is the chType.
        /// maxAttrCount is about max. count of attributes.
        /// CheckParmAndMoveToFirstPlaceIfNecessary function needs it (maxAttrCount).
        /// AttributeCheck function needs it too (maxAttrCount).
        /// </summary>
        /// <param name="hasChild"></param>
        /// <param name="canHaveChildType"></param>
        /// <param name="maxAttrCount"></param>
        /// <param name="chType"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected bool AttrCountCheck(bool hasChild, bool canHaveChildType, int maxAttrCount, string chType, ArrayList errorList)
        {
            // hasChild and canHaveChild has to be the same because it
            // depends on actual TYPE (it is in LOOP!)
            if(hasChild !=canHaveChildType)
            {
                ozXMLError xe = null;
                // The message depends on which side is wrong: children given where the TYPE
                // forbids them, or an empty tag where the TYPE needs PARMs.
                if (!canHaveChildType)
                {
                    xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " mustn't contain PARM(s) if TYPE is " + chType + "!");
                }
                else//canHaveChildType is true
                {
                    xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " must contain PARM(s) if TYPE is " + chType + "!");
                }//End else
                errorList.Add(xe);
                return false;
            }
            // The count must match exactly, not just stay under the limit. A NAME characteristic
            // with a VALUE attribute fails here.
            if (attributes.Count != maxAttrCount)//size check! is ok or true attributes count ok?
            {
                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " must contain " + maxAttrCount + " attribute(s) if TYPE is " + chType + "!");
                errorList.Add(xe);
                return false;
            }
            return true;
        }//Function AttrCountCheck END

        /// <summary>
        /// It returns with error or true on basis of MAX_BYTE_SIZE.
        /// It checks the existence of some elements (attribute(s)).
        /// It checks the length in byte(s) of URL or MMSURL element.
        /// </summary>
        /// <param name="hasChild"></param>
        /// <param name="canHaveChildType"></param>
        /// <param name="maxAttrCount"></param>
        /// <param name="maxAttrLength"></param>
        /// <param name="chType"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected bool AttrCountAndLengthCheckURLMMSURL(bool hasChild, bool canHaveChildType, int maxAttrCount, int maxAttrLength, string chType, ArrayList errorList)
        {
            // Count and child rules are checked first. The VALUE presence and length checks run
            // only if those pass.
            if (AttrCountCheck(hasChild, canHaveChildType, maxAttrCount, chType, errorList))
            {
                // With a count of 2, the second attribute could still be something other than
                // VALUE only if TYPE appeared twice, so VALUE is checked by name.
                if (!attributes.ContainsKey("VALUE"))
                {
                    ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " must contain attribute VALUE if TYPE is " + chType + "!");
                    errorList.Add(xe);
                    return false;
                }
                return LengthOfAttrCheck(attributes["VALUE"].ToString(), maxAttrLength, chType, errorList);
            }
            return false;
        }//Function AttrCountAndLengthCheckURLMMSURL END

        /// <summary>
        /// Checks attrValue (for example: bla bla) maxLength in bytes and returns false
        /// if attrValues length in bytes is greater than maxLength.
        /// </summary>
        /// <param name="attrValue"></param>
        /// <param name="maxLength"></param>
        /// <param name="chType"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        protected bool LengthOfAttrCheck(string attrValue, int maxLength, string chType, ArrayList errorList)
        {
            // The limit is in bytes of the encoded string, not in characters, so a 60-character
            // value with multi-byte characters can exceed 100.
            if (!ozBaseThingsForWBXML.isGoodStringLengthInBytes(attrValue, maxLength))//is TRUE?
            {
                ozXMLError xe = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "Length in bytes of attribute VALUE of " + nodename + " is greater than " + maxLength + " (TYPE is " + chType + ")!");
                errorList.Add(xe);
                return false;
            }
            return true;
        }
    }//Class ozXMLNodeCharacteristic END
}//Namespace ozWBXML END
