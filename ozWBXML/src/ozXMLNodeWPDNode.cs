/*
 * Represents one element of a WAP provisioning document and converts it between XML text and WBXML
 * bytes. The tags wap-provisioningdoc, characteristic and parm map to tokens 0x05 to 0x07, and
 * WBXML flag bits mark whether a tag has attributes or content. Characteristic types, parm names
 * and predefined parm values are looked up in per-code-page tables that every node of a tree
 * shares. fromXML and fromWBXML build the tree recursively, with each child consuming its own
 * subtree from the shared reader, and toXML and toWBXML write it back depth-first. WBXML reading
 * depends on the static current code page in ozBaseThingsForWBXML, which SWITCH_PAGE tokens
 * update, so bytes must be processed in stream order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;

namespace ozWBXML
{
    /// <summary>
    /// A node is built either from an element name, when reading XML, or from a tag byte, when
    /// reading WBXML. In both cases it keeps references to the same characteristic and parm tables
    /// and data model, and hands them unchanged to every child it creates.
    /// </summary>
    class ozXMLNodeWPDNode : ozXMLNode
    {

        /// <summary>
        /// Indexed by code page, and an entry may be null. A non-null entry holds at [0] a
        /// List&lt;string&gt; of characteristic type names and at [1] a List&lt;int&gt; of their
        /// bytecodes, matched by position.
        /// </summary>
        private ArrayList[] chInfo;   // Characteristic info in data model
        /// <summary>
        /// Indexed by code page, and null entries are skipped. A non-null entry holds lists matched
        /// by position: [0] parm names, [1] their bytecodes, [2] maximum value lengths, [3] value
        /// type strings, and [4] an ArrayList. Each item of [4] is null or an ArrayList[] indexed
        /// by code page, and each non-null element of that array holds [0] predefined value strings
        /// and [1] their bytecodes.
        /// </summary>
        private ArrayList[] pInfo;    // Parm info in data model

        private ozDataModelForWAPProv dmwp; // data model for WAP provisioning

        /// <summary>
        /// True when the element has no content. getTagName sets it from the content bit of the tag
        /// byte, and fromXML sets it from IsEmptyElement. It decides between "/&gt;" and a closing
        /// tag in toXML, and it stops fromWBXML before children are read.
        /// </summary>
        private bool isEmptyTag;
        /// <summary>
        /// Text content of the element. When it is non-null, both toXML and
        /// putChildrenOrContentToWBXML write it instead of the children.
        /// </summary>
        private string content;

        private int myCodePage = -2;    // The number of code page for tag(element) name

        // Constructor
        public ozXMLNodeWPDNode(string nodeName, ref ArrayList[] characteristicInfo, ref ArrayList[] parmInfo, ref ozDataModelForWAPProv WAPProvDataModel)
        {
            // The tables are kept by reference and not copied, so every node in one tree looks up
            // the same data.
            chInfo = characteristicInfo;
            pInfo = parmInfo;
            dmwp = WAPProvDataModel;

            nodename = nodeName;
            hasAttribute = false;
            hasContent = false;

            // hasAttribute and hasContent start false here, and fromXML sets them from what it
            // reads. An unknown element name yields -1 and aborts construction with an exception,
            // so building a tree from XML stops at the first unsupported element.
            byteval = getTagValue();
            if (byteval == -1)
            {
                throw new Exception("Not usable element name: " + nodename + "!");
            }
            myCodePage = getTagCodePage();
        }

        public ozXMLNodeWPDNode(int byteVal, ref ArrayList[] characteristicInfo, ref ArrayList[] parmInfo, ref ozDataModelForWAPProv WAPProvDataModel)
        {
            chInfo = characteristicInfo;
            pInfo = parmInfo;
            dmwp = WAPProvDataModel;

            // getTagName also sets byteval, hasAttribute, hasContent and isEmptyTag from the flag
            // bits of byteVal, so this constructor needs no separate flag setup.
            nodename = getTagName(byteVal);
            if (nodename == null)
            {
                throw new Exception("Not usable element code: " + string.Format("{0:X2}", byteVal) + "!");
            }
            // The tag token was decoded on the page set by the last SWITCH_PAGE read, so that
            // shared page is stored for this node.
            myCodePage = ozBaseThingsForWBXML.currentCodePage;
        }

        // ------ Special methods for WPD ------
        // Get code page for this element (node)
        protected int getTagCodePage()
        {
            int cp = -2;
            switch (nodename)
            {
                case "wap-provisioningdoc":
                    cp = 0;
                    break;
                case "characteristic":
                    cp = -1; // The number of code page can be set very late
                    break;
                case "parm":
                    cp = -1; // The number of code page can be set very late
                    break;
            }
            return cp;
        }

        // Get byte code value for XML tag (element) in current model.
        // Used for creating WBXML from XML.
        protected int getTagValue()
        {
            int val = -1;

            // These are the plain tag tokens. The WBXML flag bits 0x80 (has attributes) and 0x40
            // (has content) are added only when writing, in toWBXML.
            switch (nodename)
            {
                case "wap-provisioningdoc":
                    val = 0x05;
                    break;
                case "characteristic":
                    val = 0x06;
                    break;
                case "parm":
                    val = 0x07;
                    break;
            }

            return val;
        }

        // Get tag (element) name by byte code value in current model.
        // Used for creating XML from WBXML.
        // There are four different cases for each tag:
        // 1. tag without attribute and without content
        // 2. tag with attribute only
        // 3. tag with content only
        // 4. tag with attributes and with content
        protected string getTagName(int val)
        {
            // Each step strips one flag combination and retries, and the flags set just before a
            // successful return are the ones kept. Example: 0xC6 is not a plain token, and 0xC6 -
            // 0xC0 = 0x06 gives characteristic with attributes and content. 0x87 fails the plain
            // step and the 0xC0 step, where the difference is negative, and 0x87 - 0x80 = 0x07
            // gives parm with attributes only.
            string name = null;

            // byteval is left holding the stripped token of the step that matched, which is the
            // value toWBXML later adds flag bits back to.
            byteval = val;
            name = TagNameCheck(byteval);

            hasAttribute = false;
            hasContent = false;
            isEmptyTag = true;
            if (name != null) return name;

            // The both-flags step comes before the single-flag steps, and only bytes 0xC5 to 0xC7
            // can match here.
            byteval = val - 0xC0;
            name = TagNameCheck(byteval);

            hasAttribute = true;
            hasContent = true;
            isEmptyTag = false;
            if (name != null) return name;


            byteval = val - 0x80;
            name = TagNameCheck(byteval);

            hasAttribute = true;
            hasContent = false;
            isEmptyTag = true;
            if (name != null) return name;

            byteval = val - 0x40;
            name = TagNameCheck(byteval);

            hasAttribute = false;
            hasContent = true;
            isEmptyTag = false;
            if (name != null) return name;

            // With no match the name is null and the byte-code constructor throws.
            return null;
        }

        // Get parm (element) name by byte code value in current model.
        // Used for creating XML from WBXML.
        protected string TagNameCheck(int byteVal)
        {
            string name = null;

            // The reverse of getTagValue. Any other value, including the negative results of the
            // subtractions in getTagName, gives null.
            switch (byteVal)
            {
                case 0x05:
                    name = "wap-provisioningdoc";
                    break;
                case 0x06:
                    name = "characteristic";
                    break;
                case 0x07:
                    name = "parm";
                    break;
            }

            return name;
        }

        // Get xml node data from xml stream (override)
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            // Get attributes
            if (xr.IsEmptyElement)
            {
                isEmptyTag = true;
            }

            // IsEmptyElement is read before MoveToNextAttribute, because once the reader sits on
            // an attribute node that property no longer describes the element. Each attribute is
            // validated and stored in document order. The first rejected attribute stops this
            // node's parsing, and its children are then not read here.
            while (xr.MoveToNextAttribute())
            {
                hasAttribute = true;

                if (!isGoodAttribute(xr.Name, xr.Value, errorList))
                {
                    return;
                }
            }

            // An empty element has no children or end tag to consume, so the reader is left where
            // the parent expects it.
            if (isEmptyTag) return;
            
            // Get children
            hasContent = true;

            bool stopIt = false;
            // Reads until this element's end tag. A nested element gets its own node, which reads
            // through its own end tag before returning, so an EndElement seen here with this
            // node's name is this node's own. Whitespace nodes have their own XmlNodeType and
            // match no case.
            while (xr.Read())
            {
                switch (xr.NodeType)
                {
                    case XmlNodeType.Element:
                        // The child constructor throws for any name other than the three known
                        // tags, which ends the whole parse.
                        ozXMLNodeWPDNode child = new ozXMLNodeWPDNode(xr.Name, ref chInfo, ref pInfo, ref dmwp);
                        children.Add(child);
                        child.fromXML(xr, errorList);
                        break;
                    case XmlNodeType.EndElement:
                        if (xr.Name == nodename)
                        {
                            stopIt = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Each text node replaces the previous one, so only the last text of a
                        // mixed element is kept.
                        content = xr.Value;
                        break;
                }
                if (stopIt) break;
            }

            // Set format!!!
            formatCheck(errorList);
        }

        // Check if the attribute is right for this node model
        protected bool isGoodAttribute(string name, string Value, ArrayList errorList)
        {
            ozXMLError err = null;

            // The accepted attribute names do not depend on the node, so a characteristic with a
            // name attribute passes too. version takes any value, and type must appear in a
            // characteristic table. name and value go through checks that accept any input.
            switch (name)
            {
                case "version":
                    break;
                case "type":
                    if (!isKnownChType(Value, errorList))
                    {
                        return false;
                    }
                    break;
                case "name":
                    if (!isKnownParmName(Value, errorList))
                    {
                        return false;
                    }
                    break;
                case "value":
                    // If value comes before name, the name is not known yet and null is passed.
                    if (!ParmAttrsCheck((string)attributes["name"], Value, errorList))
                    {
                        return false;
                    }
                    break;
                default:
                    err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "In node " + nodename + " there is an unsupported attribute: " + name + "!");
                    errorList.Add(err);
                    return false;
            }

            // Only attributes that passed are stored, so toXML and putAttributesToWBXML see just
            // the accepted set.
            attributes.Add(name, Value);

            return true;
        }

        // Check if Characteristic Type is valid
        protected bool isKnownChType(string chType, ArrayList errorList)
        {
            bool isKnownChType = false;

            // Searches every code page, and the first match wins. When no page lists the type, the
            // error text names the rejected value.
            for (int i = 0; i < chInfo.Length; i++)
            {
                if (chInfo[i] != null)
                {
                    if ((chInfo[i][0] as List<string>).Contains(chType))
                    {
                        isKnownChType = true;
                        break;
                    }
                }
            }

            if (!isKnownChType)
            {
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "In node " + nodename + " there is an unsupported attribute value: " + chType + "!");
                errorList.Add(err);
            }

            return isKnownChType;
        }

        // Check if parameter Name is valid
        protected bool isKnownParmName(string pName, ArrayList errorList)
        {
            bool isKnownParmName = false;

            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    if ((pInfo[i][0] as List<string>).Contains(pName))
                    {
                        isKnownParmName = true;
                        break;
                    }
                }
            }

            // Names absent from every table still return true, so unknown parm names are accepted
            // and errorList is not touched. putAttributesToWBXML later writes such names as inline
            // strings after a 0x05 token.
            if (!isKnownParmName)
            {
                return true;
            }

            return isKnownParmName;
        }

        // Gets value type for parameter name
        protected string getParmValueType(string pName)
        {
            // Uses the first code page that lists the name. An empty result, whether the name is
            // unknown or has no type, takes the plain path in both the writer and the reader,
            // while "h" selects the hex handling.
            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    int ind = (pInfo[i][0] as List<string>).IndexOf(pName);
                    if (ind != -1)
                    {
                        return (pInfo[i][3] as List<string>)[ind];
                    }
                }
            }

            return "";
        }

        // Checks parameter value against parameter name
        protected bool ParmAttrsCheck(string pName, string pValue, ArrayList errorList)
        {
            // Returns true for every pair, so a value attribute is never rejected at this point.
            return true;
        }

        // Creates XML for node
        public override void toXML(StringBuilder sb, String newLineString)
        {
            // Writes the element with no indentation. newLineString follows each start tag that is
            // followed by children, and each closing or self-closing tag.
            sb.Append("<" + nodename);
            sb.Append(attrsToXML()); // Attributes
            if (!isEmptyTag)
            {
                sb.Append(">");
                // Text content excludes children. When content is set the children are not
                // written, and no newline is put between the start tag and the text.
                if (content != null)
                {
                    sb.Append(content);
                }
                else
                {
                    sb.Append(newLineString);
                    for (int i = 0; i < children.Count; i++)
                    {
                        (children[i] as ozXMLNodeWPDNode).toXML(sb, newLineString);
                    }
                }
                sb.Append("</" + nodename + ">");
                sb.Append(newLineString);
            }
            else
            {
                sb.Append("/>");
                sb.Append(newLineString);
            }
        }

        // Creates attribute string
        protected string attrsToXML()
        {
            string attrsString = "";
            StringBuilder sb = new StringBuilder();

            // Writes only the attribute each node type is known for, in a fixed order, whatever
            // else was stored: the root gives version, a characteristic gives type, and a parm
            // gives name and possibly value. Only value passes through SecurityElement.Escape,
            // which turns <, >, &, quotes and apostrophes into entities.
            if (hasAttribute && attributes.Count != 0)
            {
                switch (nodename)
                {
                    case "wap-provisioningdoc":
                        sb.Append(" ");
                        sb.Append("version");
                        sb.Append("=\"");
                        sb.Append(attributes["version"].ToString());
                        sb.Append("\"");
                        break;
                    case "characteristic":
                        sb.Append(" ");
                        sb.Append("type");
                        sb.Append("=\"");
                        sb.Append(attributes["type"].ToString());
                        sb.Append("\"");
                        break;
                    case "parm":
                        // A count of 1 writes name only. Any larger count writes name and then
                        // value.
                        if (attributes.Count == 1)
                        {
                            sb.Append(" ");
                            sb.Append("name");
                            sb.Append("=\"");
                            sb.Append(attributes["name"].ToString());
                            sb.Append("\"");
                        }
                        else
                        {
                            sb.Append(" ");
                            sb.Append("name");
                            sb.Append("=\"");
                            sb.Append(attributes["name"].ToString());
                            sb.Append("\"");
                            sb.Append(" ");
                            sb.Append("value");
                            sb.Append("=\"");
                            sb.Append(System.Security.SecurityElement.Escape(attributes["value"].ToString()));
                            sb.Append("\"");
                        }
                        break;
                }
                attrsString = sb.ToString();
            }

            return attrsString;
        }

        // Returns byte value of characteristic type
        protected int getCharacteristicTypeBytecode(string chType)
        {
            // Used when writing. It searches all code pages, so the type is found whatever page is
            // active, and getChTypeCodePage supplies the page it was found on. Returns -1 when no
            // table lists the type.
            for (int i = 0; i < chInfo.Length; i++)
            {
                if (chInfo[i] != null)
                {
                    int ind = (chInfo[i][0] as List<string>).IndexOf(chType);
                    if (ind != -1)
                    {
                        return (chInfo[i][1] as List<int>)[ind];
                    }
                }
            }

            return -1;
        }

        // Returns name of characteristic type
        protected string getCharacteristicTypeName(int chBytecode)
        {
            // Used when reading. A bytecode is only meaningful on the code page the stream has
            // switched to, so only ozBaseThingsForWBXML.currentCodePage is searched. A page
            // outside the array, or a page with no table, gives null, which getAttrsFromWBXML
            // reports as an unsupported type.
            if (ozBaseThingsForWBXML.currentCodePage < 0 || ozBaseThingsForWBXML.currentCodePage >= chInfo.Length) return null;
            if (chInfo[ozBaseThingsForWBXML.currentCodePage] == null) return null;

            int ind = (chInfo[ozBaseThingsForWBXML.currentCodePage][1] as List<int>).IndexOf(chBytecode);
            if (ind != -1)
            {
                return (chInfo[ozBaseThingsForWBXML.currentCodePage][0] as List<string>)[ind];
            }

            return null;
        }

        // Returns byte value of parameter name
        protected int getParmNameBytecode(string pName)
        {
            // Same search as for characteristic types: the first code page listing the name is
            // used, and the name's position in [0] indexes its bytecode in [1].
            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    int ind = (pInfo[i][0] as List<string>).IndexOf(pName);
                    if (ind != -1)
                    {
                        return (pInfo[i][1] as List<int>)[ind];
                    }
                }
            }

            return -1;
        }

        // Returns name of parameter
        protected string getParmNameName(int pBytecode)
        {
            // Mirrors getCharacteristicTypeName on the parm tables. A null result lets
            // getAttrsFromWBXML try the 0x05 inline-name form.
            if (ozBaseThingsForWBXML.currentCodePage < 0 || ozBaseThingsForWBXML.currentCodePage >= pInfo.Length) return null;
            if (pInfo[ozBaseThingsForWBXML.currentCodePage] == null) return null;

            int ind = (pInfo[ozBaseThingsForWBXML.currentCodePage][1] as List<int>).IndexOf(pBytecode);
            if (ind != -1)
            {
                return (pInfo[ozBaseThingsForWBXML.currentCodePage][0] as List<string>)[ind];
            }

            return null;
        }

        // Returns maximum length of parameter value.
        protected int getParmValueMaxLength(string pName)
        {
            // Reads slot [2] at the name's position on the first page listing the name. Returns -1
            // when the name is unknown.
            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    int ind = (pInfo[i][0] as List<string>).IndexOf(pName);
                    if (ind != -1)
                    {
                        return (pInfo[i][2] as List<int>)[ind];
                    }
                }
            }

            return -1;
        }

        // Checks if parameter can have predefined value
        protected bool hasPossibleParmAttrs(string pName)
        {
            // Only the first code page listing the name is consulted. If that page's [4] entry is
            // null, the answer is false even when a later page lists the name with values.
            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    int ind = (pInfo[i][0] as List<string>).IndexOf(pName);
                    if (ind != -1)
                    {
                        if ((pInfo[i][4] as ArrayList)[ind] != null)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }

            return false;
        }

        // Checks if values of parameter is posible
        protected bool isPossibleParmValue(string pName, string pValue)
        {
            // Walks each page that lists the name and, for each, every value table in the name's
            // [4] entry, returning true on the first table containing pValue. Unlike
            // hasPossibleParmAttrs, it moves on to later pages when one page yields no match.
            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    int ind = (pInfo[i][0] as List<string>).IndexOf(pName);
                    if (ind != -1)
                    {
                        if ((pInfo[i][4] as ArrayList)[ind] != null)
                        {
                            for (int j = 0; j < ((ArrayList[])(pInfo[i][4] as ArrayList)[ind]).Length; j++)
                            {
                                if (((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j] != null)
                                {
                                    List<string> pVals = ((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j][0] as List<string>;

                                   if (pVals.Contains(pValue))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            return false;
        }

        // Returns code page for characteristic type
        protected int getChTypeCodePage(string chType)
        {
            for (int i = 0; i < chInfo.Length; i++)
            {
                if (chInfo[i] != null)
                {
                    int ind = (chInfo[i][0] as List<string>).IndexOf(chType);
                    if (ind != -1)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        // Returns code page for parameter name
        protected int getParmNameCodePage(string pName)
        {
            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    int ind = (pInfo[i][0] as List<string>).IndexOf(pName);
                    if (ind != -1)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        // Returns code page for parameter value
        protected int getPossibleParmValueCodePage(string pName, string pValue)
        {
            // Returns the index j of the value table, which is the code page the value's token
            // belongs to and not the page of the parm name. Returns -1 when no table has the
            // value.
            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    int ind = (pInfo[i][0] as List<string>).IndexOf(pName);
                    if (ind != -1)
                    {
                        if ((pInfo[i][4] as ArrayList)[ind] != null)
                        {
                            for (int j = 0; j < ((ArrayList[])(pInfo[i][4] as ArrayList)[ind]).Length; j++)
                            {
                                if (((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j] != null)
                                {
                                    List<string> pVals = ((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j][0] as List<string>;

                                    if (pVals.Contains(pValue))
                                    {
                                        return j;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return -1;
        }

        // Returns byte code for parameter value
        protected int getPossibleParmValueByteCode(string pName, string pValue)
        {
            // Same walk as isPossibleParmValue. The value's position in [0] of the matching table
            // indexes its bytecode in [1]. Used when writing, together with
            // getPossibleParmValueCodePage, which gives the page to switch to first.
            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    int ind = (pInfo[i][0] as List<string>).IndexOf(pName);
                    if (ind != -1)
                    {
                        if ((pInfo[i][4] as ArrayList)[ind] != null)
                        {
                            for (int j = 0; j < ((ArrayList[])(pInfo[i][4] as ArrayList)[ind]).Length; j++)
                            {
                                if (((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j] != null)
                                {
                                    List<string> pVals = ((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j][0] as List<string>;
                                    List<int> pValsInt = ((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j][1] as List<int>;

                                    int ind2 = pVals.IndexOf(pValue);
                                    if (ind2 != -1)
                                    {
                                        return pValsInt[ind2];
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return -1;
        }

        // Returns parameter value name
        protected string getPossibleParmValueName(string pName, int pBytecode)
        {
            // Reverse lookup used when reading. It does not consult the current code page: the
            // first value table of the name, in page order, that contains the bytecode decides the
            // string.
            for (int i = 0; i < pInfo.Length; i++)
            {
                if (pInfo[i] != null)
                {
                    int ind = (pInfo[i][0] as List<string>).IndexOf(pName);
                    if (ind != -1)
                    {
                        if ((pInfo[i][4] as ArrayList)[ind] != null)
                        {
                            for (int j = 0; j < ((ArrayList[])(pInfo[i][4] as ArrayList)[ind]).Length; j++)
                            {
                                if (((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j] != null)
                                {
                                    List<string> pVals = ((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j][0] as List<string>;
                                    List<int> pValsInt = ((ArrayList[])(pInfo[i][4] as ArrayList)[ind])[j][1] as List<int>;

                                    int ind2 = pValsInt.IndexOf(pBytecode);
                                    if (ind2 != -1)
                                    {
                                        return pVals[ind2];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        // Creates WBXML for node
        public override void toWBXML(StringBuilder sb, ArrayList errorList)
        {
            // Adds the WBXML flag bits back to the plain token kept in byteval: 0x80 for
            // attributes and 0x40 for content. Example: a characteristic (0x06) with a type and
            // children gives 0xC6, and a parm (0x07) with only attributes gives 0x87.
            if (hasAttribute && hasContent)
            {
                sb.Append((char)(byteval + 0xC0));
            }
            else if (hasAttribute)
            {
                sb.Append((char)(byteval + 0x80));
            }
            else if (hasContent)
            {
                sb.Append((char)(byteval + 0x40));
            }
            else
            {
                sb.Append((char)(byteval));
            }

            // Output order is the tag byte, then the attribute list closed by END, then content or
            // children closed by END.
            putAttributesToWBXML(sb, errorList);

            putChildrenOrContentToWBXML(sb, errorList);

            // An element without the content bit gets no closing END. This matches getTagName,
            // which marks such tags as empty so the reader never looks for one.
            if (hasContent) sb.Append((char)ozBaseThingsForWBXML.END);
        
        }

        // Creates WBXML for attributes
        protected void putAttributesToWBXML(StringBuilder sb, ArrayList errorList)
        {
            // A tag without the attribute bit gets nothing here, not even the list's END.
            // fromWBXML likewise skips the attribute list for such a tag.
            if (!hasAttribute) return;

            int chBytecode;
            int chCodePage;

            string pName;
            string pValue;

            switch (nodename)
            {
                case "wap-provisioningdoc":
                    // Before each token the writer switches code page if the token's page differs
                    // from the active one, so a reader can track pages from the SWITCH_PAGE tokens
                    // alone. 0x46 stands for version 1.0 in one byte, and any other version is
                    // 0x45 followed by an inline string.
                    ozBaseThingsForWBXML.changeCodePageIfNecessary(sb, 0);
                    if (attributes["version"].ToString() == "1.0")
                    {
                        sb.Append((char)(0x46));
                    }
                    else
                    {
                        sb.Append((char)(0x45));
                        ozBaseThingsForWBXML.inlineString2WBXML(sb, attributes["version"].ToString());
                    }
                    break;
                case "characteristic":
                    // The type was checked against chInfo in fromXML, so both lookups find the
                    // same first page listing it.
                    chBytecode = getCharacteristicTypeBytecode(attributes["type"].ToString());
                    chCodePage = getChTypeCodePage(attributes["type"].ToString());
                    ozBaseThingsForWBXML.changeCodePageIfNecessary(sb, chCodePage);
                    sb.Append((char)chBytecode);
                    break;
                case "parm":
                    pName = attributes["name"].ToString();
                    pValue = null;
                    // When value is absent, either the lookup or its ToString call throws. The
                    // catch leaves pValue null, and the parm is written with a name only.
                    try
                    {
                        pValue = attributes["value"].ToString();
                    }
                    catch (Exception)
                    { 
                    }
                    int pCp = getParmNameCodePage(pName);
                    // A name found in no table is written as the 0x05 token on page 0, followed by
                    // the name as an inline string. A known name is a single token on its own
                    // page.
                    if (pCp == -1)
                    {
                        ozBaseThingsForWBXML.changeCodePageIfNecessary(sb, 0);
                        sb.Append((char)(0x05));
                        ozBaseThingsForWBXML.inlineString2WBXML(sb, pName);
                    }
                    else
                    {
                        ozBaseThingsForWBXML.changeCodePageIfNecessary(sb, pCp);
                        sb.Append((char)getParmNameBytecode(pName));
                    }
                    // isSpecialParmValueWrittenToWBXML writes the value itself for AAUTHTYPE and
                    // typed names, then returns true. Only plain names reach the branches below.
                    if (pValue != null && !isSpecialParmValueWrittenToWBXML(pName, pValue, sb))
                    {
                        // A predefined value is written as 0x06 and one token, both on the value
                        // table's page. Any other value is written as 0x06 plus an inline string
                        // on whatever page is active.
                        if (isPossibleParmValue(pName, pValue))
                        {
                            int possPValCp = getPossibleParmValueCodePage(pName, pValue);
                            int possPValByteCode = getPossibleParmValueByteCode(pName, pValue);
                            ozBaseThingsForWBXML.changeCodePageIfNecessary(sb, possPValCp);
                            sb.Append((char)(0x06));
                            sb.Append((char)possPValByteCode);
                        }
                        else
                        {
                            sb.Append((char)(0x06));
                            ozBaseThingsForWBXML.inlineString2WBXML(sb, pValue);
                        }
                    }
                    break;
            }
            // Closes the attribute list. getAttrsFromWBXML and both value readers stop at this
            // byte.
            sb.Append((char)(ozBaseThingsForWBXML.END));

        }

        // Checks if value of WBXML parameter is multiple or hex
        private bool isSpecialParmValueWrittenToWBXML(string pname, string pval, StringBuilder sb)
        {
            string myType = getParmValueType(pname);

            // AAUTHTYPE values are comma-separated lists. Characters are collected one by one, and
            // as soon as the collected text matches a predefined value, that value's token is
            // written and the buffer cleared, so the shortest known prefix wins. The 0x06 value
            // token is written once, before the first piece.
            if ( pname == "AAUTHTYPE")
            {
                StringBuilder sbParmName = new StringBuilder();
                bool valueTagPending = true;
                for (int i = 0; i < pval.Length; i++)
                {
                    if (pval[i] != ',')
                    {
                        sbParmName.Append(pval[i]);

                        int pValBytecode = getPossibleParmValueByteCode(pname, sbParmName.ToString());

                        if (pValBytecode != -1)
                        {
                            if (valueTagPending)
                            {
                                int possPValCp = getPossibleParmValueCodePage(pname, sbParmName.ToString());
                                ozBaseThingsForWBXML.changeCodePageIfNecessary(sb, possPValCp);
                                sb.Append((char)(0x06));
                                valueTagPending = false;
                            }
                            sb.Append((char)pValBytecode);
                            sbParmName = new StringBuilder();
                        }
                    }
                    else
                    {
                        int pValBytecode = getPossibleParmValueByteCode(pname, sbParmName.ToString());

                        if (pValBytecode != -1)
                        {
                            if (valueTagPending)
                            {
                                int possPValCp = getPossibleParmValueCodePage(pname, sbParmName.ToString());
                                ozBaseThingsForWBXML.changeCodePageIfNecessary(sb, possPValCp);
                                sb.Append((char)(0x06));
                                valueTagPending = false;
                            }
                            sb.Append((char)pValBytecode);
                        }
                        else if (sbParmName.Length !=0 )    // We have string, and that is common attribute for this tag.
                        {                   
                            if (valueTagPending)
                            {
                                sb.Append((char)(0x06));
                                valueTagPending = false;
                            }
                            ozBaseThingsForWBXML.inlineString2WBXML(sb, sbParmName.ToString());
                        }
                        // The comma is itself looked up as a predefined value of AAUTHTYPE.
                        // Example: for A,B where A and B are predefined, the output is a switch to
                        // A's page if needed, then 0x06, A's token, the comma's token and B's
                        // token.
                        sb.Append((char)getPossibleParmValueByteCode(pname, ","));
                        sbParmName = new StringBuilder();
                    }
                }
                // The last item has no trailing comma, so whatever is still buffered is written
                // here, as a token if it is known and otherwise inline.
                if (sbParmName.Length != 0)
                {
                    int pValBytecode = getPossibleParmValueByteCode(pname, sbParmName.ToString());

                    if (pValBytecode != -1)
                    {
                        if (valueTagPending)
                        {
                            int possPValCp = getPossibleParmValueCodePage(pname, sbParmName.ToString());
                            ozBaseThingsForWBXML.changeCodePageIfNecessary(sb, possPValCp);
                            sb.Append((char)(0x06));
                            valueTagPending = false;
                        }
                        sb.Append((char)pValBytecode);
                    }
                    else
                    {                   
                        if (valueTagPending)
                        {
                            sb.Append((char)(0x06));
                            valueTagPending = false;
                        }
                        ozBaseThingsForWBXML.inlineString2WBXML(sb, sbParmName.ToString());
                    }
                }
                // AAUTHTYPE is always reported as written, so the caller adds nothing more for it.
                return true;
            }
            else
            {
                if (myType == "")
                {
                    // With no value type, the caller writes the value as a predefined token or an
                    // inline string.
                    return false;
                }
                else
                {
                    switch (myType)
                    {
                        case "h":
                            sb.Append((char)(0x06));
                            int val = -1;
                            try
                            {
                                // Longer values, and bytes that equal a global token (such as END
                                // or STR_I), are sent to the catch and written as an inline
                                // string. Only one or two hex digits fit in one byte. Example:
                                // "1F" gives byte 0x1F.
                                if (pval.Length > 2)
                                {
                                    throw new Exception();
                                }
                                val = int.Parse(pval, System.Globalization.NumberStyles.HexNumber);
                                // The mask keeps the low six bits, so it catches all four flag
                                // variants of tokens 0x00 to 0x04. Example: "41" parses to 0x41,
                                // and 0x41 & 0x3F = 0x01, so it goes inline; "7A" gives 0x3A after
                                // masking and is written as one byte. Non-hex text also fails the
                                // parse and goes inline.
                                if ((val & 0x3F) <= 0x04)
                                {
                                    throw new Exception();
                                }
                                sb.Append((char)val);
                            }
                            catch (Exception)
                            {
                                ozBaseThingsForWBXML.inlineString2WBXML(sb, pval);
                            }
                            break;
                    }
                    return true;
                }
            }
        }

        // Creates WBXML from children
        protected void putChildrenOrContentToWBXML(StringBuilder sb, ArrayList errorList)
        {
            // Content and children are exclusive. Text content, when set, is written as one inline
            // string and the children are skipped. toWBXML writes the closing END.
            if (!hasContent) return;

            if (content == null)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    (children[i] as ozXMLNodeWPDNode).toWBXML(sb, errorList);
                }
            }
            else
            {
                ozBaseThingsForWBXML.inlineString2WBXML(sb, content);
            }
        }

        // Creates node model from WBXML (override)
        public override void fromWBXML(StreamReader sr, ArrayList errorList)
        {
            // The caller has consumed the tag byte, and the constructor has already set the flags.
            // This reads the attribute list and then, unless the tag lacked the content bit, the
            // children up to their END.
            getAttrsFromWBXML(sr, errorList);

            if (isEmptyTag) return;

            getChildrenFromWBXML(sr, errorList);

            formatCheck(errorList);
        }

        // Gets attributes from WBXML
        protected void getAttrsFromWBXML(StreamReader sr, ArrayList errorList)
        {
            ozXMLError err = null;

            // Reads tokens until the END that closes the attribute list. SWITCH_PAGE updates the
            // shared code page, which later reverse lookups and child constructors use.
            if (hasAttribute)
            {
                while (sr.Peek() >= 0)
                {
                    int val = sr.Read();
                    switch (val)
                    {
                        case ozBaseThingsForWBXML.SWITCH_PAGE: // change code page
                            if (sr.Peek() >= 0)
                            {
                                ozBaseThingsForWBXML.currentCodePage = sr.Read();
                            }
                            break;
                        case ozBaseThingsForWBXML.END:
                            return;
                        default:
                            switch (nodename)
                            {
                                case "wap-provisioningdoc":
                                    // Bytes other than 0x45 and 0x46 in the root's attribute list
                                    // are read and ignored.
                                    if (val == 0x46)
                                    {
                                        addAndSetAttributes("version", "1.0");
                                    }
                                    else if (val == 0x45)
                                    {
                                        // 0x45 must be followed by an inline string or a string
                                        // table reference. Anything else is reported, and reading
                                        // stops.
                                        if (sr.Peek() >= 0)
                                        {
                                            val = sr.Read();
                                            switch (val)
                                            {
                                                case ozBaseThingsForWBXML.STR_I:
                                                    addAndSetAttributes("version", ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList));
                                                    break;
                                                case ozBaseThingsForWBXML.STR_T:
                                                    addAndSetAttributes("version", ozBaseThingsForWBXML.getStringFromStringTable(sr));
                                                    break;
                                                default:
                                                    err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, string.Format("In {0}({1:X2}) there is missing inline string for attribute!", nodename, byteval));
                                                    errorList.Add(err);
                                                    return;
                                            }
                                        }
                                    }
                                    break;
                                case "characteristic":
                                    // The type token is decoded on the active code page.
                                    string chType = getCharacteristicTypeName(val);
                                    if (chType == null)
                                    {
                                        err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, string.Format("In {0} ({1:X2}) there is unsupported name of attribute {2} ({3:X2})!", nodename, byteval, "type", val));
                                        errorList.Add(err);
                                        return;
                                    }
                                    else
                                    {
                                        addAndSetAttributes("type", chType);
                                    }
                                    break;
                                case "parm":
                                    string pName = getParmNameName(val);
                                    if (pName == null)
                                    {
                                        // 0x05 is the name attribute with a literal name. Only
                                        // when the next byte is STR_I is the string read and
                                        // stored as the name.
                                        if (val == 0x05)
                                        {
                                            if (sr.Peek() >= 0)
                                            {
                                                val = sr.Read();
                                                if (val == ozBaseThingsForWBXML.STR_I)
                                                {
                                                    pName = ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList);
                                                    addAndSetAttributes("name", pName);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, string.Format("In {0} ({1:X2}) there is unsupported name of attribute {2} ({3:X2})!", nodename, byteval, "name", val));
                                            errorList.Add(err);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        addAndSetAttributes("name", pName);
                                    }
                                    // The value is decoded according to the name: AAUTHTYPE and
                                    // typed names go to the special reader, and all others go to
                                    // the normal one. Both readers may consume the list's END and
                                    // then return -1, so returning here keeps the outer loop from
                                    // reading past the list.
                                    string myType = getParmValueType(pName);
                                    if (pName == "AAUTHTYPE" || myType != "")   // Special cases
                                    {
                                        if (getParmValueInSpecialCaseFromWBXML(sr, pName, myType, errorList) == -1)
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        if (getParmValueInNormalCaseFromWBXML(sr, pName, errorList) == -1)
                                        {
                                            return;
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                }
            }
        }

        // Gets value for attributes stored as known string for value in wbxml
        protected int getParmValueInNormalCaseFromWBXML(StreamReader sr, string pName, ArrayList errorList)
        {
            ozXMLError err = null;

            // Returns -1 once an END is consumed, whether it closes the list or cuts a value
            // short, and also on an undecodable value. Returns 0 only if the stream runs out.
            // Bytes other than END, SWITCH_PAGE and 0x06 are skipped.
            while (sr.Peek() >= 0)
            {
                int val = sr.Read();
                if (val == ozBaseThingsForWBXML.END)
                {
                    return -1;
                }
                else if (val == ozBaseThingsForWBXML.SWITCH_PAGE) // change code page
                {
                    if (sr.Peek() >= 0)
                    {
                        ozBaseThingsForWBXML.currentCodePage = sr.Read();
                    }
                }
                else if (val == 0x06)
                {
                    // After the 0x06 token, page switches are followed until a value is decoded.
                    // The first decoded value is stored and the inner loop ends, leaving the outer
                    // loop to read the list's END. Example: 0x06, a predefined token, 0x01 stores
                    // that token's string and returns -1.
                    while (sr.Peek() >= 0)
                    {
                        val = sr.Read();

                        string pVal = null;

                        switch (val)
                        {
                            case ozBaseThingsForWBXML.SWITCH_PAGE:
                                if (sr.Peek() >= 0)
                                {
                                    ozBaseThingsForWBXML.currentCodePage = sr.Read();
                                }
                                break;

                            case ozBaseThingsForWBXML.STR_I:
                                pVal = ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList);
                                break;
                            case ozBaseThingsForWBXML.END:
                                return -1;

                            case ozBaseThingsForWBXML.STR_T:
                                pVal = ozBaseThingsForWBXML.getStringFromStringTable(sr);
                                break;
                            default:  // Not known value in known atribute ???
                                // A plain byte is looked up among the name's predefined values,
                                // through all of the name's value tables.
                                pVal = getPossibleParmValueName(pName, val);
                                if (pVal == null)
                                {
                                    err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, string.Format("In {0} ({1:X2}) there is unsupported name of attribute {2} ({3:X2})!", nodename, byteval, "value", val));
                                    errorList.Add(err);
                                    return -1;
                                }
                                break;
                        }
                        if (pVal != null)
                        {
                            addAndSetAttributes("value", pVal);
                            break;
                        }
                    }
                }
           }
            return 0;
        }

        // Gets attribute stored in other way (not predefined atribute name)
        protected int getParmValueInSpecialCaseFromWBXML(StreamReader sr, string pName, string myType, ArrayList errorList)
        {
            ozXMLError err = null;

            // Same outer scan as the normal reader. The difference lies in how the bytes after
            // 0x06 become a value.
            while (sr.Peek() >= 0)
            {
                int val = sr.Read();
                if (val == ozBaseThingsForWBXML.END)
                {
                    return -1;
                }
                else if (val == ozBaseThingsForWBXML.SWITCH_PAGE) // change code page
                {
                    if (sr.Peek() >= 0)
                    {
                        ozBaseThingsForWBXML.currentCodePage = sr.Read();
                    }
                }
                else if (val == 0x06)
                {
                    if (pName == "AAUTHTYPE")
                    {
                        String myVal = "";
                        // AAUTHTYPE pieces are joined in order into one string: each token decodes
                        // to its value text, the comma included, and inline or table strings are
                        // added as they are. Example: 0x06, A's token, the comma's token, B's
                        // token, 0x01 stores A,B, which reverses isSpecialParmValueWrittenToWBXML.
                        while (sr.Peek() >= 0)
                        {
                            val = sr.Read();

                            string pVal = "";
                            bool fin = false;

                            switch (val)
                            {
                                case ozBaseThingsForWBXML.SWITCH_PAGE:
                                    if (sr.Peek() >= 0)
                                    {
                                        ozBaseThingsForWBXML.currentCodePage = sr.Read();
                                    }
                                    break;

                                case ozBaseThingsForWBXML.STR_I:
                                    pVal = ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList);
                                    break;
                                case ozBaseThingsForWBXML.END:
                                    // For AAUTHTYPE, 0x01 ends both the value and the attribute
                                    // list.
                                    fin = true;
                                    break;

                                case ozBaseThingsForWBXML.STR_T:
                                    pVal = ozBaseThingsForWBXML.getStringFromStringTable(sr);
                                    break;
                                default:  // Not known value in known atribute ???
                                    pVal = getPossibleParmValueName(pName, val);
                                    if (pVal == null)
                                    {
                                        err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, string.Format("In {0} ({1:X2}) there is unsupported name of attribute {2} ({3:X2})!", nodename, byteval, "value", val));
                                        errorList.Add(err);
                                        return -1;
                                    }
                                    break;
                            }
                            if (pVal != null)
                            {
                                myVal += pVal;
                            }
                            if (fin) break;
                        }
                        addAndSetAttributes("value", myVal);
                        // -1 tells getAttrsFromWBXML that the list's END is already consumed.
                        return -1;
                    }
                    else
                    {
                        if (myType != "")
                        {
                            String myVal = "";
                            switch (myType)
                            {
                                case "h":
                                    // A hex value is either one byte, shown as two uppercase hex
                                    // digits, or an inline string, which mirrors the writer.
                                    // Example: byte 0x1F gives "1F". Only the last piece before
                                    // END is kept.
                                    while (sr.Peek() >= 0)
                                    {
                                        val = sr.Read();

                                        bool fin = false;
                                        switch (val)
                                        {
                                            case ozBaseThingsForWBXML.END:
                                                fin = true;
                                                break;
                                            case ozBaseThingsForWBXML.STR_I:
                                                myVal = ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList);
                                                break;
                                            default:
                                                myVal = String.Format("{0:X2}", val);
                                                break;
                                        }
                                        if (fin) break;
                                    }
                                    addAndSetAttributes("value", myVal);
                                    break;
                                default:
                                    addAndSetAttributes("value", myVal);
                                    break;
                            }
                        }
                    }
                }
            }
            return 0;
        }

        // Gets children node models from wbxml
        protected void getChildrenFromWBXML(StreamReader sr, ArrayList errorList)
        {
            // Each child reads its own attributes and subtree before returning, so the next byte
            // here is a sibling's tag, a page switch or this node's END.
            while (sr.Peek() >= 0)
            {
                int val = sr.Read();

                switch (val)
                {
                    case ozBaseThingsForWBXML.SWITCH_PAGE: // change code page
                        if (sr.Peek() >= 0)
                        {
                            // The page set here applies to the next tag. The child constructor
                            // records it, and the child's attributes are decoded on it unless the
                            // child's list switches again.
                            ozBaseThingsForWBXML.currentCodePage = sr.Read();
                        }
                        continue;
                    case ozBaseThingsForWBXML.END:
                        return;
                    default:
                        // An unknown tag byte makes the constructor throw, which ends the read.
                        ozXMLNodeWPDNode node = new ozXMLNodeWPDNode(val, ref chInfo, ref pInfo, ref dmwp);
                        children.Add(node);
                        node.fromWBXML(sr, errorList);
                        break;
                }
            }
        }

        // Checks the format of node
        protected bool formatCheck(ArrayList errorList)
        {
            // Called at the end of fromXML and fromWBXML, which both ignore the result. It adds
            // nothing to errorList.
            return true;
        }
    }
}
