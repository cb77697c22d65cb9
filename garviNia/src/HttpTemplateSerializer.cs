/*
 * Turns an object of type T into request text and parses XML replies back into T. The constructor
 * fixes the format and whether values are URL-encoded. In XML mode, Serialize uses XmlSerializer
 * without a declaration or namespace attributes. In any other mode it reflects over T's public
 * fields and then its properties. Deserialize always reads XML, whatever format was chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace garviNia
{
    /// <summary>
    /// XML writes T with the XmlSerializer, without declaration and namespaces (any encoding is the
    /// caller's). AMPERSAND writes the public fields, then properties, as name=value joined by '&amp;',
    /// values URL-encoded (UTF-8) when encode is set. Deserialize reads XML.
    /// </summary>
    public class HttpTemplateSerializer<T>
    {
        private readonly SerializeType _type;
        private readonly bool _encode;

        public HttpTemplateSerializer(SerializeType type, bool encode)
        {
            _type = type;
            _encode = encode;
        }

        public string Serialize(T request)
        {
            if (_type == SerializeType.XML)
            {
                // Mapping the empty prefix to the empty namespace keeps the xmlns:xsi and
                // xmlns:xsd attributes off the root element.
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                namespaces.Add("", "");
                StringWriter writer = new StringWriter();
                // Disposing the XmlWriter flushes it into the StringWriter before ToString reads
                // it.
                using (XmlWriter xml = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    new XmlSerializer(typeof(T)).Serialize(xml, request, namespaces);
                }
                return writer.ToString();
            }

            // Reached for every type other than XML. GetFields and GetProperties without flags
            // return public static members as well as instance ones. E.g. fields To="+1 555" and
            // Text="a&b", with encoding on, give "To=%2b1+555&Text=a%26b".
            List<string> pairs = new List<string>();
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                pairs.Add(Pair(field.Name, field.GetValue(request)));
            }
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                pairs.Add(Pair(property.Name, property.GetValue(request, null)));
            }
            return string.Join("&", pairs);
        }

        private string Pair(string name, object value)
        {
            // A null member still produces a pair with an empty value, such as "Text=".
            string text = value == null ? "" : value.ToString();
            // Only the value is encoded; the member name is written as it is.
            return name + "=" + (_encode ? HttpUtility.UrlEncode(text, System.Text.Encoding.UTF8) : text);
        }

        public T Deserialize(string response)
        {
            // Input that is not valid XML for T makes XmlSerializer throw
            // InvalidOperationException.
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(response));
        }
    }
}
