/*
 * Models an outgoing request that XmlSerializer writes as an Inforu root holding User, Content,
 * Recipients and Settings elements, with Content's Type written as an attribute. SetProperty lets
 * callers fill any leaf field by name without knowing which section holds it.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;

namespace garviNia.TemplateDir
{
    [XmlRoot("Inforu")]
    public class BezeqSendRequest
    {
        public User User { get; set; }
        public Content Content { get; set; }
        public Recipients Recipients { get; set; }
        public Settings Settings { get; set; }

        /// <summary>
        /// All four sections are created up front because SetProperty writes into the existing
        /// section objects instead of creating them.
        /// </summary>
        public BezeqSendRequest()
        {
            User = new User();
            Content = new Content();
            Recipients = new Recipients();
            Settings = new Settings();
        }

        /// <summary>
        /// Searches the sections, in the order GetProperties returns them, for a property named
        /// propertyName (case-sensitive) and sets the first one found. Example:
        /// SetProperty("SenderName", "X") sets Settings.SenderName. An unknown name changes
        /// nothing, and any exception raised during the set is caught and dropped, so the call
        /// never throws.
        /// </summary>
        public void SetProperty(string propertyName, string propertyValue)
        {
            PropertyInfo[] sections = typeof(BezeqSendRequest).GetProperties();
            try
            {
                foreach (PropertyInfo section in sections)
                {
                    PropertyInfo property = section.PropertyType.GetProperty(propertyName);
                    if (property != null)
                    {
                        property.SetValue(section.GetValue(this, null), propertyValue, null);
                        break; // do not set property of the same name twice if two or more contain it.
                    }
                }
            }
            catch
            {

            }
        }
    }

    public class User
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class Content
    {
        [XmlAttribute]
        public string Type { get; set; }
        public string Message { get; set; }
    }

    public class Recipients
    {
        public string PhoneNumber { get; set; }
        public string GroupNumber { get; set; }
    }

    public class Settings
    {
        public string SenderName { get; set; }
        public string SenderNumber { get; set; }
        public string CustomerMessageID { get; set; }
        public string CustomerParameter { get; set; }
        public string MessageInterval { get; set; }
        public string TimeToSend { get; set; }
        public string DelayInSeconds { get; set; }
        public string DeliveryNotificationUrl { get; set; }
        public string MaxSegments { get; set; }
    }
}
