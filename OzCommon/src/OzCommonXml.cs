/*
 * Static helpers for reading and writing XML. They collect child node names with their positions,
 * read a node's text with a fallback, and read the text that follows a reader's current node. They
 * also split an element into namespace, local name and attributes, and escape a string for XML
 * text.
 */
using System;
using System.Collections;
using System.Xml;

namespace OzCommon
{
	public class OzCommonXml
	{
		public static void GetChildNodeNames(System.Xml.XmlNode inXmlNode, System.Collections.Hashtable outNameList)
		{
			int i, len = inXmlNode.ChildNodes.Count;
			for (i=0; i<len; i++)
			{
				// Maps each child's name to its index. Hashtable.Add throws ArgumentException on a
				// duplicate key, so two children with the same name (two "item" elements, say)
				// make this throw partway through the loop.
				outNameList.Add(inXmlNode.ChildNodes[i].Name, i);
			}
		}

		public static string GetNodeVal(System.Xml.XmlNode inXmlNode, string defaultVal)
		{
			if (inXmlNode == null)	return defaultVal;

			return inXmlNode.InnerText;
		}

        public static string ReadTextValue(XmlTextReader reader)
        {
            // Always advances the reader one node. If that node is not Text (an end element,
            // CDATA, whitespace) the result is "", and the reader stays on that node.
            reader.Read();
            if (reader.NodeType != XmlNodeType.Text)
                return "";

            return reader.Value;
        }

        public static void ParseNodeElement(XmlTextReader reader, out string namespaceUri, out string name, out ozHashtable attributes)
        {
            namespaceUri = reader.NamespaceURI;
            name = reader.Name;
            int colon = name.IndexOf(':');
            // "x:item" has the colon at 1 and becomes "item". A colon at position 0 is not
            // stripped.
            if (colon > 0) name = name.Substring(colon + 1); // Strip namespace if any.

            attributes = new ozHashtable();

            if (!reader.HasAttributes)
                return;

            // Attribute names keep any prefix. After the loop the reader sits on the last
            // attribute, not on the element.
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                attributes.Add(reader.Name, reader.Value);
            }
        }

        public static string XmlEncode(string input)
        {
            // "&" must be replaced first so the ampersands added by the later replacements are not
            // escaped again; for example "<a&b>" becomes "&lt;a&amp;b&gt;".
            string ret = input.Replace("&", "&amp;");
            ret = ret.Replace("<", "&lt;");
            ret = ret.Replace(">", "&gt;");
            ret = ret.Replace("'", "&apos;");
            ret = ret.Replace("\"", "&quot;");
            ret = ret.Replace("æ", "&aelig;");
            ret = ret.Replace("Æ", "&AElig;");
            ret = ret.Replace("ø", "&oslash;");
            ret = ret.Replace("Ø", "&Oslash;");
            ret = ret.Replace("å", "&aring;");
            ret = ret.Replace("Å", "&Aring;");
            return ret;         
        }

    }
}
