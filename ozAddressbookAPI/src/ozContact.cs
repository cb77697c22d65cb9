using System;
using System.Collections.Generic;

namespace ozAddressbookAPI
{
    /// <summary>
    /// One address book entry. Each address kind can hold several values; the ...Str forms join them
    /// with commas for an export cell, which Import reads back as one value.
    /// </summary>
    public class ozContact
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<string> Mobile { get; set; }
        public List<string> Telephone { get; set; }
        public List<string> Fax { get; set; }
        public List<string> Email { get; set; }
        public List<string> Im { get; set; }
        public List<string> Other { get; set; }
        public string Comment { get; set; }
        public DateTime CreateTime { get; set; }

        public ozContact(string name)
        {
            Name = name;
            Mobile = new List<string>();
            Telephone = new List<string>();
            Fax = new List<string>();
            Email = new List<string>();
            Im = new List<string>();
            Other = new List<string>();
            Comment = "";
            CreateTime = DateTime.Now;
        }

        public string MobileStr { get { return string.Join(",", Mobile); } }
        public string TelephoneStr { get { return string.Join(",", Telephone); } }
        public string FaxStr { get { return string.Join(",", Fax); } }
        public string EmailStr { get { return string.Join(",", Email); } }
        public string ImStr { get { return string.Join(",", Im); } }
        public string OtherStr { get { return string.Join(",", Other); } }
    }
}
