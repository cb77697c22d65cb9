/*
 * A managed item whose ID is set straight from the name it is given.
 */
using System.Runtime.Serialization;

namespace FenreLin
{
    [DataContract]
    public class OzPart : ManagedItem
    {
        public OzPart(string name) : base(name) { }
    }
}
