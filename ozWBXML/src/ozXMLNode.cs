/*
 * Base node of an element tree that is converted between XML text and WBXML bytes. By default the
 * parsing methods do nothing. toXML writes the start tag with its attributes, a newline, the
 * children in turn and the end tag. toWBXML writes the tag token with its attribute and content
 * flags through ozBaseThingsForWBXML, then the children, and an END only when the content flag is
 * set. Every entry in children must be an ozXMLNode, because the writers cast each one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace ozWBXML
{
    /// <summary>
    /// Base of every element node. Subclasses fill the fields in their constructors; the default
    /// conversions write the name, the attributes and the children.
    /// </summary>
    public class ozXMLNode
    {
        public string nodename;
        public bool canHaveChild;
        public int maxAttributeCount;
        public int byteval;
        public bool hasAttribute;
        public bool hasContent;
        /// <summary>
        /// Hashtable order is not defined, so attributes can be written in a different order from
        /// the one they were added in.
        /// </summary>
        public Hashtable attributes = new Hashtable();
        public ArrayList children = new ArrayList();
        public Hashtable possibleAttributeValuesAndItsByteCodes = new Hashtable();
        public List<string> namesOfMandatorySMLChildren = new List<string>();
        public List<string> namesOfOptionalSMLChildren = new List<string>();

        // Attribute (0x80) and content (0x40) bits of a WBXML tag byte
        public void fromWBXMLHasAttrAndHasCont(int byteValue)
        {
            // For example, 0xC5 sets both flags, 0x45 sets only content, and 0x05 sets neither.
            hasAttribute = (byteValue & 0x80) != 0;
            hasContent = (byteValue & 0x40) != 0;
        }

        public void addAndSetAttributes(string name, string value)
        {
            attributes[name] = value;
        }

        public virtual void fromXML(XmlTextReader xr, ArrayList errorList)
        {
        }

        public virtual void fromWBXML(StreamReader sr, ArrayList errorList)
        {
        }

        public virtual void toXML(StringBuilder sb, string newLineString)
        {
            sb.Append("<" + nodename);
            // Keys and values are written as they are, with no escaping.
            foreach (DictionaryEntry de in attributes)
            {
                sb.Append(" " + de.Key + "=\"" + de.Value + "\"");
            }
            sb.Append(">");
            sb.Append(newLineString);
            for (int i = 0; i < children.Count; i++)
            {
                ((ozXMLNode)children[i]).toXML(sb, newLineString);
            }
            sb.Append("</" + nodename + ">");
            sb.Append(newLineString);
        }

        public virtual void toWBXML(StringBuilder sb, ArrayList errorList)
        {
            ozBaseThingsForWBXML.tagStart2WBXML(sb, hasAttribute, hasContent, byteval);
            for (int i = 0; i < children.Count; i++)
            {
                ((ozXMLNode)children[i]).toWBXML(sb, errorList);
            }
            // A tag without the content flag has no END, so none may follow its children.
            if (hasContent)
            {
                ozBaseThingsForWBXML.tagEnd2WBXML(sb);
            }
        }
    }
}
