/*
 * Implements a closed set of named templates as shared static instances. Reflection over the
 * class's public static fields is used both to list their names and to map a name back to an
 * instance.
 */
using System;

namespace garviNia
{
    public sealed class Template
    {
        public string Value { get; private set; }

        public Template(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Every public static field is cast to Template, so adding a public static field of
        /// another type would make this throw InvalidCastException. The list follows the order
        /// GetFields returns, which is not guaranteed.
        /// </summary>
        public static System.Collections.ICollection GetValues()
        {
            System.Type type = typeof(Template);
            System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            System.Collections.Generic.List<String> values = new System.Collections.Generic.List<String>();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                Template tmpl = (Template)type.GetField(field.Name).GetValue(null);
                values.Add(tmpl.Value);
            }
            return values;
        }

        /// <summary>
        /// Matching is an exact, case-sensitive comparison. A match returns the shared instance;
        /// otherwise a new Template wrapping str is returned, so Parse never returns null. Example:
        /// Parse("Bezeq") gives Template.Bezeq itself, while Parse("bezeq") gives a fresh object
        /// that is a different reference.
        /// </summary>
        public static Template Parse(string str)
        {
            System.Type type = typeof(Template);
            System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            foreach (System.Reflection.FieldInfo field in fields)
            {
                Template tmpl = (Template)type.GetField(field.Name).GetValue(null);
                if (tmpl.Value == str) return tmpl;
            }
            return new Template(str);
        }

        public static readonly Template None = new Template("None");
        public static readonly Template InfoBlast = new Template("InfoBlast");
        public static readonly Template Bezeq = new Template("Bezeq");
        public static readonly Template VodafoneHu = new Template("VodafoneHu");
    }
}
