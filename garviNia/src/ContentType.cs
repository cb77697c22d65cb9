/*
 * Wraps each MIME type string in one shared instance; GetValues collects the strings of all public
 * static instances by reflection, for callers needing the full list.
 */
using System;

namespace garviNia
{
    /// <summary>
    /// Fixed set of content types for the requests and the listener's replies. Every public static field
    /// must be a ContentType, since GetValues casts each one.
    /// </summary>
    public sealed class ContentType
    {
        public string Value { get; private set; }

        /// <summary>
        /// Being public, this constructor can make types outside the fixed set, which GetValues
        /// never lists, as they are not static fields.
        /// </summary>
        public ContentType(string value)
        {
            Value = value;
        }

        public static System.Collections.ICollection GetValues()
        {
            System.Type type = typeof(ContentType);
            // Reflection gives fields in no promised order, so the list need not follow the
            // declarations below.
            System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            System.Collections.Generic.List<String> values = new System.Collections.Generic.List<String>();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                ContentType contentType = (ContentType)type.GetField(field.Name).GetValue(null);
                values.Add(contentType.Value);
            }
            // Callers get the strings, not ContentType objects, typed as a plain ICollection.
            return values;
        }

        public static readonly ContentType TextXml = new ContentType("text/xml");
        public static readonly ContentType TextHtml = new ContentType("text/html");
        public static readonly ContentType TextPlain = new ContentType("text/plain");
        public static readonly ContentType FormUrlEncoded = new ContentType("application/x-www-form-urlencoded");
        public static readonly ContentType MultipartFormData = new ContentType("multipart/form-data");
    }
}
