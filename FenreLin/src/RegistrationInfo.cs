/*
 * Serializable set of account sign-up fields. The empty constructor runs ManagedItem's default
 * one, so each new instance gets a random six-character ID before its fields are filled.
 */
using System.Runtime.Serialization;

namespace FenreLin
{
    [DataContract]
    public class RegistrationInfo : ManagedItem
    {
        [DataMember]
        public string Username { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string CompanyName { get; set; }
        [DataMember]
        public string Country { get; set; }

        public RegistrationInfo()
        {

        }
    }
}
