/*
 * An element of a Wireless Village (CSP) message that converts itself, and recursively its
 * children, between XML and WBXML using tag and value tables indexed by code page. Each
 * constructor finds the tag by name or by token and fixes myCodePage and myIndex; every later
 * table lookup through tagInfo depends on them. The static ozBaseThingsForWBXML.currentCodePage is
 * shared by the whole tree. WBXML parsing changes it on SWITCH_PAGE and the child constructors
 * read it, while the writer selects each tag's page before the token. A tag has at most one kind
 * of attribute: its start token stands for the name plus a value prefix, and the rest of the value
 * follows inline. Text that is in the value table is written as EXT_T_0 with an index; other text
 * is written inline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace ozWBXML
{
    /// <summary>
    /// One element of a Wireless Village (CSP) message. Names and tokens come from the lists that
    /// loadWirelessVillageInfo builds. Per code page: [0] tag names, [1] tokens, [2] the tag's
    /// attribute as "name=value prefix" ("" for none), [3] the attribute start token (-1 for
    /// none). Values: [0] texts, [1] their EXT_T_0 indexes.
    /// </summary>
    class ozXMLNodeWVNode : ozXMLNode
    {
        /// <summary>
        /// The same table arrays are passed by ref to every child, so the whole tree reads one set
        /// of tables.
        /// </summary>
        private ArrayList[] nodeInfo;
        private ArrayList[] valueInfo;

        /// <summary>
        /// Both stay at -1 only until a constructor finds the tag; otherwise the constructor
        /// throws, so a finished node always has valid values.
        /// </summary>
        private int myCodePage = -1;
        private int myIndex = -1;
        /// <summary>
        /// Kept only for a node without children; toXML and toWBXML ignore it when children exist.
        /// </summary>
        private string content;

        // Constructor (from XML)
        public ozXMLNodeWVNode(string nodeName, ref ArrayList[] nodeInfoListByCodePage, ref ArrayList[] valueInfoListByCodePage)
        {
            nodeInfo = nodeInfoListByCodePage;
            valueInfo = valueInfoListByCodePage;

            nodename = nodeName;
            canHaveChild = true;
            hasAttribute = false;
            hasContent = false;

            // The current page is tried first, then every page
            if (!findTag(ozBaseThingsForWBXML.currentCodePage, nodename))
            {
                for (int i = 0; i < nodeInfo.Length; i++)
                {
                    if (findTag(i, nodename)) break;
                }
            }
            if (myIndex == -1)
            {
                throw new Exception("Not usable element name: " + nodename + "!");
            }
            // byteval is the bare token; the flag bits are added by tagStart2WBXML when the tag is
            // written.
            byteval = (tagInfo(1) as List<int>)[myIndex];
        }

        // Constructor (from WBXML); the tag byte may carry the attribute and content bits
        public ozXMLNodeWVNode(int byteVal, ref ArrayList[] nodeInfoListByCodePage, ref ArrayList[] valueInfoListByCodePage)
        {
            nodeInfo = nodeInfoListByCodePage;
            valueInfo = valueInfoListByCodePage;

            canHaveChild = true;
            fromWBXMLHasAttrAndHasCont(byteVal);
            // For example, byte 0xC5 sets both flags and leaves token 0x05 for the table lookup.
            byteval = byteVal & 0x3F;
            // The page is whatever the last SWITCH_PAGE set while parsing, so the same token names
            // different tags on different pages.
            myCodePage = ozBaseThingsForWBXML.currentCodePage;
            if (myCodePage >= 0 && myCodePage < nodeInfo.Length && nodeInfo[myCodePage] != null)
            {
                myIndex = (nodeInfo[myCodePage][1] as List<int>).IndexOf(byteval);
            }
            if (myIndex == -1)
            {
                throw new Exception("Not usable element code: " + string.Format("{0:X2}", byteVal) + " on code page " + myCodePage + "!");
            }
            nodename = (tagInfo(0) as List<string>)[myIndex];
        }

        protected bool findTag(int codePage, string name)
        {
            // A page out of range or without tables gives false and leaves myCodePage and myIndex
            // unchanged.
            if (codePage < 0 || codePage >= nodeInfo.Length || nodeInfo[codePage] == null) return false;
            int ind = (nodeInfo[codePage][0] as List<string>).IndexOf(name);
            if (ind == -1) return false;
            myCodePage = codePage;
            myIndex = ind;
            return true;
        }

        protected object tagInfo(int list)
        {
            return nodeInfo[myCodePage][list];
        }

        // Name of the attribute this tag can have ("" for none)
        protected string attrName()
        {
            // For an entry "a=b" the name is "a"; an entry without '=' is all name, and "" means
            // the tag has no attribute.
            string a = (tagInfo(2) as List<string>)[myIndex];
            int pos = a.IndexOf('=');
            return pos == -1 ? a : a.Substring(0, pos);
        }

        // Value prefix the attribute start token stands for
        protected string attrPrefix()
        {
            // For "a=b" the prefix is "b"; without '=' it is "", so the whole value is written
            // inline.
            string a = (tagInfo(2) as List<string>)[myIndex];
            int pos = a.IndexOf('=');
            return pos == -1 ? "" : a.Substring(pos + 1);
        }

        // Finds the attribute of any tag by its start token: returns "name=value prefix"
        protected string attrByToken(int token)
        {
            // Pages are searched in order and the first tag using the token wins; null means no
            // tag has it.
            for (int i = 0; i < nodeInfo.Length; i++)
            {
                if (nodeInfo[i] == null) continue;
                int ind = (nodeInfo[i][3] as List<int>).IndexOf(token);
                if (ind != -1)
                {
                    return (nodeInfo[i][2] as List<string>)[ind];
                }
            }
            return null;
        }

        // Get xml node data from xml stream (override)
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            // Read before the attributes, because MoveToNextAttribute moves the reader onto
            // attribute nodes, where IsEmptyElement is false.
            bool isEmptyTag = xr.IsEmptyElement;

            while (xr.MoveToNextAttribute())
            {
                hasAttribute = true;
                // An attribute is accepted only if this tag has one with that name and the value
                // begins with the prefix, because toWBXML cuts off exactly the prefix length. On
                // failure the rest of this element is not read by this node.
                if (xr.Name != attrName() || attrName() == "" || !xr.Value.StartsWith(attrPrefix()))
                {
                    ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "In node " + nodename + " there is an unsupported attribute: " + xr.Name + "=\"" + xr.Value + "\"!");
                    errorList.Add(err);
                    return;
                }
                attributes[xr.Name] = xr.Value;
            }

            // An empty element keeps hasContent false, so it is written back as "<x/>" and in
            // WBXML with no content flag and no END.
            if (isEmptyTag) return;
            // Any non-empty element, even "<x></x>", gets the content flag and so an END in WBXML.
            hasContent = true;

            while (xr.Read())
            {
                switch (xr.NodeType)
                {
                    case XmlNodeType.Element:
                        // An unknown child name makes the constructor throw, which ends the whole
                        // parse instead of adding to errorList.
                        ozXMLNodeWVNode child = new ozXMLNodeWVNode(xr.Name, ref nodeInfo, ref valueInfo);
                        children.Add(child);
                        child.fromXML(xr, errorList);
                        break;
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                        // When an element holds several text or CDATA nodes, only the last one is
                        // kept.
                        content = xr.Value;
                        break;
                    case XmlNodeType.EndElement:
                        // Nested elements of the same name end inside their own fromXML
                        if (xr.Name == nodename) return;
                        break;
                }
            }
        }

        // Creates XML for node
        public override void toXML(StringBuilder sb, string newLineString)
        {
            sb.Append("<" + nodename);
            foreach (DictionaryEntry de in attributes)
            {
                // SecurityElement.Escape replaces &, <, >, quote and apostrophe with entities, so
                // values survive as attribute text.
                sb.Append(" " + de.Key + "=\"" + SecurityElement.Escape(de.Value.ToString()) + "\"");
            }
            if (!hasContent)
            {
                sb.Append("/>");
                sb.Append(newLineString);
                return;
            }
            sb.Append(">");
            // Children take precedence: when a node has both children and text, the text is not
            // written.
            if (children.Count != 0)
            {
                sb.Append(newLineString);
                for (int i = 0; i < children.Count; i++)
                {
                    (children[i] as ozXMLNodeWVNode).toXML(sb, newLineString);
                }
            }
            else if (content != null)
            {
                sb.Append(SecurityElement.Escape(content));
            }
            sb.Append("</" + nodename + ">");
            sb.Append(newLineString);
        }

        // Creates WBXML for node
        public override void toWBXML(StringBuilder sb, ArrayList errorList)
        {
            // Runs before every tag so that its token is read on myCodePage; children switch back
            // for themselves if they lie on another page.
            ozBaseThingsForWBXML.changeCodePageIfNecessary(sb, myCodePage);
            ozBaseThingsForWBXML.tagStart2WBXML(sb, hasAttribute, hasContent, byteval);

            if (hasAttribute)
            {
                // Attribute tokens have their own code page 0: the tag page is not switched
                foreach (DictionaryEntry de in attributes)
                {
                    // For a prefix "b" and a value "bcd", this writes the start token and then
                    // "cd" inline; a value equal to the prefix writes only the token.
                    sb.Append((char)(tagInfo(3) as List<int>)[myIndex]);
                    string rest = de.Value.ToString().Substring(attrPrefix().Length);
                    if (rest != "")
                    {
                        ozBaseThingsForWBXML.inlineString2WBXML(sb, rest);
                    }
                }
                // The END closes the attribute list, as getAttrsFromWBXML expects.
                sb.Append((char)ozBaseThingsForWBXML.END);
            }

            // A tag without content has no children, text or END.
            if (!hasContent) return;

            for (int i = 0; i < children.Count; i++)
            {
                (children[i] as ozXMLNodeWVNode).toWBXML(sb, errorList);
            }
            if (children.Count == 0 && content != null)
            {
                // Only the first table, valueInfo[0], is searched. For example, content at
                // position 3 whose index is 12 is written as EXT_T_0 followed by 12 as a
                // multi-byte integer.
                int ind = (valueInfo[0][0] as List<string>).IndexOf(content);
                if (ind != -1)
                {
                    // A known value is EXT_T_0 followed by its index
                    sb.Append((char)ozBaseThingsForWBXML.EXT_T_0);
                    ozBaseThingsForWBXML.multiByteInt2WBXML(sb, (valueInfo[0][1] as List<int>)[ind]);
                }
                else
                {
                    ozBaseThingsForWBXML.inlineString2WBXML(sb, content);
                }
            }
            // Every content tag is closed with END, even one with no children and no text.
            ozBaseThingsForWBXML.tagEnd2WBXML(sb);
        }

        // Creates node model from WBXML (override)
        public override void fromWBXML(StreamReader sr, ArrayList errorList)
        {
            // In WBXML the attributes follow the tag token directly, so they are read first; a
            // broken attribute list stops this node.
            if (hasAttribute && !getAttrsFromWBXML(sr, errorList)) return;
            if (!hasContent) return;

            // Reads until this element's END; if the input runs out first, "No end" is reported.
            while (sr.Peek() >= 0)
            {
                int val = sr.Read();
                switch (val)
                {
                    case ozBaseThingsForWBXML.SWITCH_PAGE:
                        // Updates the shared page, so the child tokens that follow are looked up
                        // on the new page by the constructor.
                        ozBaseThingsForWBXML.currentCodePage = sr.Read();
                        break;
                    // Each child consumes its own END inside its fromWBXML, so the END seen here
                    // closes this element.
                    case ozBaseThingsForWBXML.END:
                        return;
                    case ozBaseThingsForWBXML.STR_I:
                        content = ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList);
                        break;
                    case ozBaseThingsForWBXML.STR_T:
                        content = ozBaseThingsForWBXML.getStringFromStringTable(sr);
                        break;
                    case ozBaseThingsForWBXML.EXT_T_0:
                        int index = ozBaseThingsForWBXML.readMultiByteInt(sr);
                        // The reverse of the writing lookup: the index is found in
                        // valueInfo[0][1], and its text is taken from valueInfo[0][0] at the same
                        // position.
                        int ind = (valueInfo[0][1] as List<int>).IndexOf(index);
                        if (ind == -1)
                        {
                            errorList.Add(new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, string.Format("In {0} there is an unknown value token {1:X2}!", nodename, index)));
                            return;
                        }
                        content = (valueInfo[0][0] as List<string>)[ind];
                        break;
                    default:
                        // Any other byte is taken as a child tag token; a token the current page
                        // does not know makes the constructor throw.
                        ozXMLNodeWVNode child = new ozXMLNodeWVNode(val, ref nodeInfo, ref valueInfo);
                        children.Add(child);
                        child.fromWBXML(sr, errorList);
                        break;
                }
            }
            errorList.Add(new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, "No end for " + nodename + "!"));
        }

        // Gets attributes from WBXML up to the 0x01 that ends the list
        protected bool getAttrsFromWBXML(StreamReader sr, ArrayList errorList)
        {
            // The attribute being collected: its value starts as the token's prefix and grows with
            // each following string piece.
            string name = null;
            StringBuilder value = new StringBuilder();

            while (sr.Peek() >= 0)
            {
                int val = sr.Read();
                switch (val)
                {
                    case ozBaseThingsForWBXML.SWITCH_PAGE:
                        // The page byte is read and dropped, because attrByToken searches every
                        // page.
                        sr.Read();
                        break;
                    case ozBaseThingsForWBXML.END:
                        if (name != null) addAndSetAttributes(name, value.ToString());
                        return true;
                    case ozBaseThingsForWBXML.STR_I:
                        value.Append(ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList));
                        break;
                    case ozBaseThingsForWBXML.STR_T:
                        value.Append(ozBaseThingsForWBXML.getStringFromStringTable(sr));
                        break;
                    default:
                        // Bytes from 0x80 up are attribute value tokens in WBXML; none is
                        // supported, so they are rejected.
                        string attr = val < 0x80 ? attrByToken(val) : null;
                        if (attr == null)
                        {
                            errorList.Add(new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, string.Format("In {0} ({1:X2}) there is an unsupported attribute ({2:X2})!", nodename, byteval, val)));
                            return false;
                        }
                        // A new start token finishes the previous attribute. For example, the
                        // token for "a=b", then STR_I "cd", then END gives a="bcd".
                        if (name != null) addAndSetAttributes(name, value.ToString());
                        int pos = attr.IndexOf('=');
                        name = pos == -1 ? attr : attr.Substring(0, pos);
                        value = new StringBuilder(pos == -1 ? "" : attr.Substring(pos + 1));
                        break;
                }
            }
            errorList.Add(new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, "No end of the attributes of " + nodename + "!"));
            return false;
        }
    }
}
