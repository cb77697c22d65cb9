using System;
using System.IO;
using System.Xml;
using System.Collections;

namespace ozWBXML
{
    /// <summary>
    /// Create CHARACTERISTIC-LIST element.
    /// </summary>
    public class ozXMLNodeCharacteristicList : ozXMLNode
    {
        /// <summary>
        /// constructor when creating node manually
        /// </summary>
        public ozXMLNodeCharacteristicList()
        {
            construct();
        }

        /// <summary>
        /// constructor when creating node from other (WBXML byte)
        /// </summary>
        /// <param name="byteValue">WBXML byte</param>
        public ozXMLNodeCharacteristicList(int byteValue)
        {
            construct();
            // Runs after construct(), so the flags taken from the WBXML byte are not reset by the
            // defaults.
            fromWBXMLHasAttrAndHasCont(byteValue);
        }

        /// <summary>
        /// Shared by both constructors so a node built by hand and one built from a WBXML byte
        /// start with the same name, child permission and code 5.
        /// </summary>
        protected void construct()
        {
            nodename = "CHARACTERISTIC-LIST";
            canHaveChild = true;
            maxAttributeCount = 0;
            byteval = 5;
        }


        /// <summary>
        /// Reads this element and its children from XML file and asks for
        /// its child to read.
        /// </summary>
        /// <param name="xr">reader including the XML content</param>
        /// <param name='errorList'>error list for file reading</param>
        public override void fromXML(XmlTextReader xr, ArrayList errorList)
        {
            try
            {
                // XML tag is like following:
                //  <CHARACTERISTIC-LIST>
                //      <CHARACTERISTIC TYPE="BOOKMARK">
                //          <NAME VALUE="NIC TAIWAN"/>
                //          <URL VALUE="http://nic.twn.net"/>
                //      </CHARACTERISTIC>
                //  </CHARACTERISTIC-LIST>
                //

                // first we don't allow empty tag
                if (xr.IsEmptyElement)
                {
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG, nodename
                                + " mustn't be empty tag!");
                    errorList.Add(newErr);
                    return;
                }

                // set attributes variable
                while (xr.MoveToNextAttribute())
                {
                    attributes.Add(xr.Name, xr.Value.Trim());
                }

                // then we check number of attributes
                if (attributes.Count > maxAttributeCount)
                {
                    // hasAttribute is still set when the element is rejected, so a later toWBXML
                    // would emit the attribute flag.
                    hasAttribute = true;
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, nodename
                                + " mustn't be more attributes than "
                                + maxAttributeCount + "!");
                    errorList.Add(newErr);
                    return;
                }
                else if (attributes.Count != 0)
                {
                    hasAttribute = true;
                }

                // then create children until end of characteristic
                bool endReached = false;
                bool atLeastChildCHARACTERISTIC = false;
                // Reads until the matching end tag; each CHARACTERISTIC child consumes its own
                // subtree, so any end tag seen here belongs to this list or to an unknown tag.
                while (xr.Read())
                {
                    switch (xr.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (xr.Name.ToUpper().Equals("CHARACTERISTIC"))
                            {
                                hasContent = true;
                                atLeastChildCHARACTERISTIC = true;
                                ozXMLNode node = new ozXMLNodeCharacteristic();
                                children.Add(node);
                                node.fromXML(xr, errorList);
                            }
                            else
                            {
                                // Unknown tags are reported but not skipped, so their content is
                                // still read and checked in this loop.
                                ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG,
                                        "Unknown XML tag in this context: "
                                        + xr.Name + "!");
                                errorList.Add(newErr);
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // Names are compared upper-cased, so </characteristic-list> also ends
                            // the list.
                            if (xr.Name.ToUpper().Equals(nodename))
                            {
                                endReached = true;
                            }
                            break;
                        default:
                            // do nothing
                            break;
                    }
                    // end function if end of root element reached
                    if (endReached)
                        break;
                }
                //check atLeastChildCHARACTERISTIC
                if (!atLeastChildCHARACTERISTIC)
                {
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG, nodename
                                + " mustn't be empty!");
                    errorList.Add(newErr);
                }
            }
            catch (Exception e)
            {
                // pass message from other exception handling
                if (e is IOException)
                {
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_IO_EXCEPTION, e.Message);
                    errorList.Add(newErr);
                }
                else
                {
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, e.Message);
                    errorList.Add(newErr);
                }
            }
        }


        /// <summary>
        /// Reads this element and its children from sr string reader 
        /// including the WBXML binary content and asks for
        /// its child to read. 
        /// </summary>
        /// <param name="sr">string reader including the WBXML binary content</param>
        /// <param name='errorList'>error list for WBXML reading</param>
        public override void fromWBXML(StreamReader sr, ArrayList errorList)
        {
            try
            {
                //we handle END tag only
                //and until END tag, we add only CHARACTERISTIC child

                bool endReached = false;
                // Peek returns -1 at end of stream, which ends the loop without the END byte and
                // leads to the error below.
                while (sr.Peek() >= 0)
                {
                    int intReadByte = sr.Read();
                    switch (intReadByte)
                    {
                        // Code 6 is CHARACTERISTIC; 0x40 adds the content flag and 0x80 the
                        // attribute flag, so 0xC0 + 6 = 0xC6 has both.
                        case 6:
                            fromWBXMLCreateAndAddChildNode(intReadByte, sr, errorList);
                            break;
                        case 0x80 + 6:
                            fromWBXMLCreateAndAddChildNode(intReadByte, sr, errorList);
                            break;
                        case 0x40 + 6:
                            fromWBXMLCreateAndAddChildNode(intReadByte, sr, errorList);
                            break;
                        case 0xc0 + 6:
                            fromWBXMLCreateAndAddChildNode(intReadByte, sr, errorList);
                            break;
                        // Byte 1 closes this list; any other byte is reported and skipped, and
                        // reading continues.
                        case ozBaseThingsForWBXML.END:
                            endReached = true;
                            break;
                        default:
                            string byteReadHex = String.Format("{0:X2}", intReadByte);
                            ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, "Code " + byteReadHex + " is not CHARACTERISTIC element!");
                            errorList.Add(newErr);
                            break;
                    }
                    if (endReached)
                    {
                        break;
                    }
                }
                if (!endReached)
                {
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, "No end for " + nodename + "!");
                    errorList.Add(newErr);
                }
            }
            catch (Exception e)
            {
                // pass message from other exception handling
                if (e is IOException)
                {
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_IO_EXCEPTION, e.Message);
                    errorList.Add(newErr);
                }
                else
                {
                    ozXMLError newErr = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, e.Message);
                    errorList.Add(newErr);
                }
            }
        }

        /// <summary>
        /// Create new node according to byteValue from sr StreamReader. 
        /// </summary>
        /// <param name="byteValue">binary code of the child node</param>
        /// <param name="sr">string reader to read if there remains content bytes</param>
        /// <param name='errorList'>error list for WBXML creation</param>
        protected void fromWBXMLCreateAndAddChildNode(int byteValue, StreamReader sr, ArrayList errorList)
        {
            // The flag-carrying byte is passed on so the child knows whether to read attributes
            // and content.
            ozXMLNode newNode = new ozXMLNodeCharacteristic(byteValue);
            children.Add(newNode);
            newNode.fromWBXML(sr, errorList);
        }

    }

}
