/*
 * A base node for an SML settings tree that converts between XML text, WBXML and an in-memory
 * tree, and validates the result. fromXML and fromWBXML walk a reader recursively. Each child that
 * ChildSwitcher or ChildSwitcherFromWBXML creates reads its own subtree from the same shared
 * reader and consumes its own end marker. The parent then resumes reading at its own level. After
 * XML parsing, areChildrenCorrect checks child names, their order and each direct child's content.
 * toXML and toWBXML write the tree back out depth-first.
 */
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace ozWBXML
{
    public class ozXMLNodeSML : ozXMLNode
    {
        /// <summary>
        /// this constructor is used by node classes with "pcdata" content type
        /// </summary>
        public ozXMLNodeSML()
        {
            this.canHaveChild = false;
            this.hasContent = true;
            this.hasAttribute = false;
        }

        /// <summary>
        /// Zero turns the size check in contentSizeCheck off. Any other value is compared with
        /// content.Length.
        /// </summary>
        protected int maxLengthInBytes; // you have to use maximum length of bytes in UTF-8
        protected string content = "";
        /// <summary>
        /// An empty list accepts any content. Otherwise content must equal one entry exactly, as
        /// checked by contentCheck.
        /// </summary>
        protected List<string> possibleContents = new List<string>();
        /// <summary>
        /// Matched case-insensitively against the child names joined with no separator. The empty
        /// default matches any string, so leaves pass.
        /// </summary>
        protected string regexpr = "";
        

        /// <summary>
        /// returns the XML representation of the node and its children. follows the DTD's rules.
        /// </summary>
        /// <param name="newLineString">either System.Environment.NewLine OR ""</param>
        public override void toXML (StringBuilder sb ,string newLineString)
        {
            sb.Append ("<" + nodename + ">");

            if (canHaveChild)
            {
                // Container opening tags end with newLineString, and each child adds its own
                // newline after its closing tag.
                sb.Append(newLineString);

                for (int i = 0; i < children.Count; i++)
                {
                    ((ozXMLNode)children[i]).toXML (sb, newLineString);
                }
            }
            else // no children but content
            {
                // Content goes out with '&', '<' and '>' escaped
                // here.
                sb.Append(content.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
            }

            sb.Append("</" + nodename + ">");

            sb.Append(newLineString);
        }



        /// <summary>
        /// fills the "tree" according to the given XML. " http://msdn.microsoft.com/en-us/library/system.xml.xmltextreader(VS.71).aspx"
        /// </summary>
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            // The reader is shared with the parent and children. This loop stops at this node's
            // own EndElement, because each child's fromXML has already consumed the child's end
            // tag.
            while (xr.Read())
            {
                ozXMLError myerror = null;
                bool nodeEnd = false;

                switch (xr.NodeType)
                {
                    case XmlNodeType.Element:
                        if (canHaveChild)
                        {
                            ozXMLNodeSML child = ChildSwitcher(xr.Name, errorList);

                            if (child != null)
                            {
                                children.Add(child);
                                // An empty element such as <Port/> produces no EndElement, so
                                // calling child.fromXML would consume the parent's end tag.
                                // Instead, the child is only validated.
                                if (xr.IsEmptyElement)
                                {
                                    child.areChildrenCorrect(errorList);
                                }
                                else
                                {
                                    // A child's own content is not checked here. It is checked
                                    // later, in this node's areChildrenCorrect.
                                    child.fromXML(xr, errorList);
                                }
                            }
                            else
                            {
                                // ChildSwitcher has already logged the error. Returning here skips
                                // areChildrenCorrect for this node.
                                return;
                            }
                        }
                        else
                        {
                            myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG, nodename + " mustn't have child element!");
                            errorList.Add(myerror);
                            return;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        nodeEnd = true;
                        break;

                    case XmlNodeType.Text:
                        if (canHaveChild)
                        {
                            myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG, nodename + " mustn't contain text!");
                            errorList.Add(myerror);
                            return;
                        }
                        // If several Text nodes arrive, the last one wins. CDATA and whitespace
                        // nodes fall through to default and are ignored.
                        content = xr.Value;
                        break;

                    default:
                        break;
                }

                if (nodeEnd)
                {
                    break;
                }
            }

            // Reached only when no early return happened, so a tree with errors reports just the
            // first error found.
            areChildrenCorrect(errorList);
        }



        /// <summary>
        /// Element names are matched case-sensitively. An unknown name logs one error and returns
        /// null, which makes fromXML stop.
        /// </summary>
        protected virtual ozXMLNodeSML ChildSwitcher(string childElementName, ArrayList errorList)
        {
            switch (childElementName)
            {
                case ("SyncSettings"):
                    return new ozXMLNodeSMLSyncSettings();
                
                case ("Addr"):
                    return new ozXMLNodeSMLAddr();

                case ("AddrType"):
                    return new ozXMLNodeSMLAddrType();

                case ("Auth"):
                    return new ozXMLNodeSMLAuth();

                case ("AuthLevel"):
                    return new ozXMLNodeSMLAuthLevel();

                case ("AuthScheme"):
                    return new ozXMLNodeSMLAuthScheme();

                case ("Bearer"):
                    return new ozXMLNodeSMLBearer();

                case ("ConRef"):
                    return new ozXMLNodeSMLConRef();

                case ("ConType"):
                    return new ozXMLNodeSMLConType();

                case ("Cred"):
                    return new ozXMLNodeSMLCred();

                case ("CTVer"):
                    return new ozXMLNodeSMLCTVer();

                case ("CTType"):
                    return new ozXMLNodeSMLCTType();

                case ("HostAddr"):
                    return new ozXMLNodeSMLHostAddr();

                case ("Name"):
                    return new ozXMLNodeSMLName();

                case ("Port"):
                    return new ozXMLNodeSMLPort();

                case ("RefID"):
                    return new ozXMLNodeSMLRefID();

                case ("RemoteDB"):
                    return new ozXMLNodeSMLRemoteDB();

                case ("URI"):
                    return new ozXMLNodeSMLURI();

                case ("Username"):
                    return new ozXMLNodeSMLUsername();

                case ("Version"):
                    return new ozXMLNodeSMLVersion();

                default:
                    ozXMLError myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG, nodename + " contains not respectable element (" + childElementName + ")!");
                    errorList.Add(myerror);
                    return null;
            }
        }





        /// <summary>
        /// Checks run in order and stop at the first failure, with one error added: mandatory names
        /// present, no unknown names, order and count against regexpr, then each direct child's
        /// content.
        /// </summary>
        protected virtual bool areChildrenCorrect(ArrayList errorList)
        {
            List<string> currentSMLChildren = new List<string>();

            for(int i = 0; i < children.Count; i++)
            {
                currentSMLChildren.Add(((ozXMLNodeSML)children[i]).nodename);
            }

            for(int i = 0; i < namesOfMandatorySMLChildren.Count; i++)
            {
                // Contains ignores counts, so a duplicated child passes this check and the next
                // one. Only the regex can reject it.
                if (!currentSMLChildren.Contains(namesOfMandatorySMLChildren[i]))
                {
                    ozXMLError myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " does not contain a mandatory element: " + namesOfMandatorySMLChildren[i] + "!");
                    errorList.Add(myerror);
                    return false;
                }
            }

            for(int i = 0; i < currentSMLChildren.Count; i++)
            {
                if ((!namesOfMandatorySMLChildren.Contains(currentSMLChildren[i])) && (!namesOfOptionalSMLChildren.Contains(currentSMLChildren[i])))
                {
                    ozXMLError myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " contains a not usable element: " + currentSMLChildren[i] + "!");
                    errorList.Add(myerror);
                    return false;
                }
            }

            StringBuilder sb = new StringBuilder();

            for(int i = 0; i < currentSMLChildren.Count ; i++)
            {
                sb.Append(((ozXMLNodeSML)children[i]).nodename);
            }

            // For Auth with children AuthScheme and Username, the joined string is
            // "AuthSchemeUsername". That matches
            // "^((AuthLevel)?AuthScheme((Username)|(Cred)|(UsernameCred)))$". "UsernameAuthScheme"
            // would fail.
            Regex rx = new Regex(regexpr, RegexOptions.IgnoreCase);

            if (!rx.IsMatch(sb.ToString()))
            {
                ozXMLError myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + " contains format error!");
                errorList.Add(myerror);
                return false;
            }

            for(int i = 0; i < children.Count; i++)
            {
                // Content is validated one level down: a leaf's text is checked by its parent,
                // never by the leaf itself.
                if(!((ozXMLNodeSML)children[i]).contentCheck(errorList))
                {
                    return false;
                }
            }

            return true;
        }



        protected bool contentCheck(ArrayList errorList)
        {
            if(!contentSizeCheck(errorList))
            {
                return false;
            }

            // For AddrType, whose allowed values are "1" through "5", the content "6" fails here,
            // while "3" passes.
            if ((possibleContents.Count != 0) && (!possibleContents.Contains(content)))
            {
                ozXMLError myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + ": " + content + " is not a predefined value!");
                errorList.Add(myerror);
                return false;
            }

            return true;
        }



        protected virtual bool contentSizeCheck(ArrayList errorList)
        {
            // For example, with maxLengthInBytes of 4, "hello" (Length 5) fails and "host" passes.
            if ((maxLengthInBytes != 0) && (content.Length > maxLengthInBytes))
            {
                ozXMLError myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename + ": " + content + " length (" + content.Length + ") is greater than " + maxLengthInBytes + "!");
                errorList.Add(myerror);
                return false;
            }

            return true;
        }


        public override void toWBXML(StringBuilder sb, ArrayList errorList)
        {
            // Writes the tag code byteval with flags set from hasAttribute and hasContent. The
            // matching END is written at the close.
            ozBaseThingsForWBXML.tagStart2WBXML(sb,this.hasAttribute,this.hasContent,this.byteval);

            if (canHaveChild)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    ((ozXMLNodeSML)children[i]).toWBXML(sb, errorList);
                }
            }
            else
            {
                // A leaf's text is written as an inline string. A container writes no text of its
                // own.
                ozBaseThingsForWBXML.inlineString2WBXML(sb,this.content);
            }

            ozBaseThingsForWBXML.tagEnd2WBXML(sb);
        }


        public override void fromWBXML(StreamReader sr, ArrayList errorList)
        {
            // Reads one code at a time from the shared reader. The loop ends on this node's END,
            // or at end of stream.
            while (sr.Peek() >= 0)
            {
                ozXMLError myerror = null;
                bool myNodeEnds = false;                
                int byteChar = sr.Read();
                                
                switch (byteChar)
                {
                    case ozBaseThingsForWBXML.END: 
                        myNodeEnds = true;
                        break;

                    case ozBaseThingsForWBXML.STR_I:
                        if (canHaveChild)
                        {
                            myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG, nodename + " mustn't contain text!");
                            errorList.Add(myerror);
                            return;
                        }

                        // The inline string reader consumes the string from the shared stream,
                        // leaving the stream positioned at the next code.
                        content = ozBaseThingsForWBXML.fromWBXMLInlineStringReader(sr, errorList);
                        break;

                    default:

                        if (canHaveChild)
                        {
                            // Any code other than END or STR_I is treated as a child's tag. The
                            // child reads up to and including its own END before this loop
                            // continues.
                            ozXMLNodeSML child = ChildSwitcherFromWBXML(byteChar, errorList);

                            if (child != null)
                            {
                                children.Add(child);
                                child.fromWBXML(sr, errorList);
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            // A leaf reports the raw code in hex, because it expects only text or
                            // END.
                            string errorByteCode = String.Format("{0:X2}", byteChar);
                            myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, errorByteCode + " is not correct element code!");
                            errorList.Add(myerror);
                            return;
                        }
                        break;
                }

                if (myNodeEnds)
                {
                    break;
                }
            }
        }

        protected virtual ozXMLNodeSML ChildSwitcherFromWBXML(int childElementByteCode, ArrayList errorList)
        {
            // Removes the WBXML content flag (0x40) that tagStart2WBXML sets for elements with
            // content. For example, 0x45 becomes 5, which maps to Addr. A code without that bit,
            // or with the attribute bit 0x80, falls to default.
            int childElementRealByteCode = childElementByteCode - 64;

            switch (childElementRealByteCode)
            {
                case (21): //0x15
                    return new ozXMLNodeSMLSyncSettings();

                case (5)://0x05
                    return new ozXMLNodeSMLAddr();

                case (6)://0x06
                    return new ozXMLNodeSMLAddrType();

                case (7)://0x07
                    return new ozXMLNodeSMLAuth();

                case (8)://0x08
                    return new ozXMLNodeSMLAuthLevel();

                case (9)://0x09
                    return new ozXMLNodeSMLAuthScheme();

                case (10)://0x0A
                    return new ozXMLNodeSMLBearer();

                case (11)://0x0B
                    return new ozXMLNodeSMLConRef();

                case (12)://0x0C
                    return new ozXMLNodeSMLConType();

                case (13)://0x0D
                    return new ozXMLNodeSMLCred();

                case (15)://0x0F
                    return new ozXMLNodeSMLCTVer();

                case (14)://0x0E
                    return new ozXMLNodeSMLCTType();

                case (16)://0x10
                    return new ozXMLNodeSMLHostAddr();

                case (17)://0x11
                    return new ozXMLNodeSMLName();

                case (18)://0x12
                    return new ozXMLNodeSMLPort();

                case (19)://0x13
                    return new ozXMLNodeSMLRefID();

                case (20)://0x14
                    return new ozXMLNodeSMLRemoteDB();

                case (22)://0x16
                    return new ozXMLNodeSMLURI();

                case (23)://0x17
                    return new ozXMLNodeSMLUsername();

                case (24)://0x18
                    return new ozXMLNodeSMLVersion();

                default:
                    // The reported code is the value after subtracting 64, not the byte that was
                    // read.
                    string errorByteCode = String.Format("{0:X2}", childElementRealByteCode);
                    ozXMLError myerror = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, errorByteCode + " is not correct element code!");
                    errorList.Add(myerror);
                    return null;             
            }
        }
    }
}
