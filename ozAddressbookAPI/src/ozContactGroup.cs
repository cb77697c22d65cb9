using System.Collections.Generic;

namespace ozAddressbookAPI
{
    /// <summary>
    /// A named group; its members are the address book's own contact objects.
    /// </summary>
    public class ozContactGroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<ozContact> Contacts { get; set; }

        public ozContactGroup(string name)
        {
            Name = name;
            Contacts = new List<ozContact>();
        }
    }
}
