/*
 * A string-valued enumeration with one fixed instance per public static field. GetValues reads
 * those fields by reflection and returns their Value strings, such as "None" and "Basic".
 * Instances built with the public constructor elsewhere are not listed.
 */
using System;

namespace garviNia
{
    /// <summary>
    /// Fixed set of HTTP authentication methods. Every public static field must be an
    /// AuthenticationType, since GetValues casts each one.
    /// </summary>
    public sealed class AuthenticationType
    {
        public string Value { get; private set; }

        public AuthenticationType(string value)
        {
            Value = value;
        }

        public static System.Collections.ICollection GetValues()
        {
            System.Type type = typeof(AuthenticationType);
            System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            System.Collections.Generic.List<String> values = new System.Collections.Generic.List<String>();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                AuthenticationType authenticationType = (AuthenticationType)type.GetField(field.Name).GetValue(null);
                values.Add(authenticationType.Value);
            }
            // Returns a List of strings in the field order that reflection reports.
            return values;
        }

        public static readonly AuthenticationType None = new AuthenticationType("None");
        public static readonly AuthenticationType Basic = new AuthenticationType("Basic");
    }
}
