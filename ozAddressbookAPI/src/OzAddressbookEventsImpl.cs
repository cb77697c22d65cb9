/*
 * Keeps an address book's contacts and groups in two in-memory lists and answers the host's
 * events, lookups and edits on them. Lookups by property go through Values, which lists a
 * contact's strings for one property type or for all of them. Matching by object uses Find and
 * FindGroup: the same reference, or the same non-null Id. Every edit first resolves its arguments
 * to the stored instances, so callers may pass copies that only share an Id. Groups hold
 * references to stored contacts, and the delete and update paths swap or remove those references
 * so that groups never point at a contact that has been replaced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OzCommon;
using ozAddressbookAPI.ImportExport;

namespace ozAddressbookAPI
{
    /// <summary>
    /// Base address book keeping its contacts and groups in memory; a plug-in overrides what its
    /// backend does otherwise. Lookups compare without case. Import and Export hand Excel files to
    /// ImportExportExcel; the other formats have no converter.
    /// </summary>
    public class OzAddressbookEventsImpl : IAddressbookEvents
    {
        public OzLogger Logwriter;
        public string InstanceDir;
        /// <summary>
        /// Counter behind NewId, shared by contacts and groups. It starts at 0, so the first
        /// generated id is "1". Ids that callers supply are kept as they are.
        /// </summary>
        private int lastId;

        public List<ozContact> Contacts { get; } = new List<ozContact>();
        public List<ozContactGroup> Groups { get; } = new List<ozContactGroup>();
        public virtual string AddressbookName { get { return "Addressbook"; } }

        #region Events
        public virtual void DoInit(OzLogger logWriter, string instanceDir)
        {
            Logwriter = logWriter;
            InstanceDir = instanceDir;
        }

        public virtual void OnShutdown() { }

        public virtual Form OnGetConfigformControl() { return null; }

        public virtual string OnGetConfigFormControlName() { return ""; }

        public virtual void OnConfigure(ozHashtable settings) { }

        /// <summary>
        /// The base needs no connection and always reports Connected.
        /// </summary>
        public virtual ConnState OnConnect() { return ConnState.Connected; }

        public virtual void OnDisconnect() { }

        /// <summary>
        /// The base answers no incoming message.
        /// </summary>
        public virtual string ProcessIncoming(string originator, string messageData, string messageType) { return ""; }
        #endregion

        #region Lookups
        public virtual ozContact Find(ozContact contact)
        {
            // Matches by reference, or by an Id that is equal with case; the string lookups below
            // ignore case instead.
            return contact == null ? null : Contacts.FirstOrDefault(c => c == contact || (contact.Id != null && c.Id == contact.Id));
        }

        public virtual ozContact Find(string id)
        {
            return Find(id, PropertyType.Id);
        }

        public virtual ozContact Find(string property, PropertyType type)
        {
            return FindAll(property, type).FirstOrDefault();
        }

        public virtual List<ozContact> FindAll(string property, PropertyType type)
        {
            // Any value of the chosen type may match, ignoring case; e.g. "alice" finds a contact
            // named "Alice", and a number finds a contact that has it among several mobiles. A
            // null property matches contacts whose Id, Name or Comment is null. Results keep list
            // order, so Find returns the earliest match.
            return Contacts.Where(c => Values(c, type).Contains(property, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        public virtual ozContactGroup FindGroup(ozContactGroup group)
        {
            return group == null ? null : Groups.FirstOrDefault(g => g == group || (group.Id != null && g.Id == group.Id));
        }

        public virtual ozContactGroup FindGroup(string id)
        {
            return FindGroup(id, PropertyType.Id);
        }

        public virtual ozContactGroup FindGroup(string property, PropertyType type)
        {
            return FindAllGroup(property, type).FirstOrDefault();
        }

        /// <summary>
        /// Groups have an Id and a Name; any other property type finds none.
        /// </summary>
        public virtual List<ozContactGroup> FindAllGroup(string property, PropertyType type)
        {
            // Any tests both the Id and the Name.
            return Groups.Where(g => ((type == PropertyType.Id || type == PropertyType.Any) && string.Equals(g.Id, property, StringComparison.OrdinalIgnoreCase))
                || ((type == PropertyType.Name || type == PropertyType.Any) && string.Equals(g.Name, property, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        /// <summary>
        /// The name of the contact having the address among its numbers and addresses; "" if none.
        /// </summary>
        public virtual string LookupName(string address)
        {
            // Searches all six address lists of each contact for an exact match that ignores case;
            // numbers are not normalised, so "+4470" and "004470" do not match. The first contact
            // in list order wins.
            ozContact contact = Contacts.FirstOrDefault(c => c.Mobile.Concat(c.Telephone).Concat(c.Fax).Concat(c.Email).Concat(c.Im).Concat(c.Other).Contains(address, StringComparer.OrdinalIgnoreCase));
            return contact == null ? "" : contact.Name;
        }

        /// <summary>
        /// A contact's name gives its mobile numbers, a group's name its members' mobile numbers,
        /// comma separated. An unknown name is returned as it is, with an error.
        /// </summary>
        public virtual string ResolveAddr(string name, string msgType, out string addressbookError)
        {
            addressbookError = "";
            // Contacts are tried before groups, so a name used by both resolves to the contact.
            ozContact contact = Find(name, PropertyType.Name);
            if (contact != null)
                return contact.MobileStr;
            ozContactGroup group = FindGroup(name, PropertyType.Name);
            if (group != null)
                return string.Join(",", group.Contacts.Where(c => c.Mobile.Count > 0).Select(c => c.MobileStr));
            addressbookError = "No contact or group named '" + name + "'";
            return name;
        }

        static IEnumerable<string> Values(ozContact contact, PropertyType type)
        {
            switch (type)
            {
                case PropertyType.Id: return new[] { contact.Id };
                case PropertyType.Name: return new[] { contact.Name };
                case PropertyType.Mobile: return contact.Mobile;
                case PropertyType.Telephone: return contact.Telephone;
                case PropertyType.Fax: return contact.Fax;
                case PropertyType.Email: return contact.Email;
                case PropertyType.Im: return contact.Im;
                case PropertyType.Other: return contact.Other;
                case PropertyType.Comment: return new[] { contact.Comment };
                // Searching by creation time needs this exact invariant form, with a literal T
                // between date and time.
                case PropertyType.CreateTime: return new[] { contact.CreateTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) };
                // Any, and any value not listed above, gathers every other type's values by
                // recursion. Any itself is left out of the recursion so that it does not call
                // itself again.
                default: return Enum.GetValues(typeof(PropertyType)).Cast<PropertyType>().Where(t => t != PropertyType.Any).SelectMany(t => Values(contact, t));
            }
        }
        #endregion

        #region Actions
        public virtual ContactResult CreateContact(ozContact contact)
        {
            // Fails when the contact is null or when one with the same reference or Id is already
            // stored.
            if (contact == null || Find(contact) != null)
                return ContactResult.Failed;
            // Only a null Id is replaced; an empty Id is kept.
            if (contact.Id == null)
                contact.Id = NewId();
            Contacts.Add(contact);
            return ContactResult.Successful;
        }

        public virtual ContactResult DeleteContact(ozContact contact)
        {
            ozContact found = Find(contact);
            if (found == null)
                return ContactResult.Failed;
            Contacts.Remove(found);
            // The contact is also removed from every group, so no group keeps a removed contact.
            foreach (ozContactGroup group in Groups)
                group.Contacts.Remove(found);
            return ContactResult.Successful;
        }

        public virtual ContactResult DeleteContact(string pId)
        {
            // An unknown id makes Find return null, and the overload above then returns Failed.
            return DeleteContact(Find(pId));
        }

        /// <summary>
        /// The new contact takes the old one's place, id and group memberships.
        /// </summary>
        public virtual ContactResult UpdateContact(ozContact oldContact, ozContact newContact)
        {
            ozContact found = Find(oldContact);
            if (found == null || newContact == null)
                return ContactResult.Failed;
            // The new contact takes the stored Id and the same position in the list. Each group
            // that held the old instance gets the new one in its place, so memberships carry over.
            newContact.Id = found.Id;
            Contacts[Contacts.IndexOf(found)] = newContact;
            foreach (ozContactGroup group in Groups.Where(g => g.Contacts.Contains(found)))
                group.Contacts[group.Contacts.IndexOf(found)] = newContact;
            return ContactResult.Successful;
        }

        public virtual ContactResult CreateGroup(ozContactGroup group)
        {
            if (group == null || FindGroup(group) != null)
                return ContactResult.Failed;
            if (group.Id == null)
                group.Id = NewId();
            Groups.Add(group);
            return ContactResult.Successful;
        }

        public virtual ContactResult DeleteGroup(ozContactGroup group)
        {
            // An unknown group makes FindGroup return null, and Remove(null) then returns false.
            // Its members stay in the address book.
            return Groups.Remove(FindGroup(group)) ? ContactResult.Successful : ContactResult.Failed;
        }

        public virtual ContactResult UpdateGroup(ozContactGroup oldGroup, ozContactGroup newGroup)
        {
            ozContactGroup found = FindGroup(oldGroup);
            if (found == null || newGroup == null)
                return ContactResult.Failed;
            newGroup.Id = found.Id;
            // Unlike UpdateContact, the whole group object is replaced, so the members become
            // newGroup's own Contacts list.
            Groups[Groups.IndexOf(found)] = newGroup;
            return ContactResult.Successful;
        }

        public virtual ContactResult AddToGroup(ozContactGroup group, ozContact contact)
        {
            ozContactGroup foundGroup = FindGroup(group);
            ozContact found = Find(contact);
            if (foundGroup == null || found == null)
                return ContactResult.Failed;
            // Adding a contact that is already a member leaves the group unchanged and still
            // reports success.
            if (!foundGroup.Contacts.Contains(found))
                foundGroup.Contacts.Add(found);
            return ContactResult.Successful;
        }

        public virtual ContactResult RemoveFromGroup(ozContactGroup group, ozContact contact)
        {
            ozContactGroup foundGroup = FindGroup(group);
            // Fails when the group is unknown, or when the contact is unknown or not a member.
            return foundGroup != null && foundGroup.Contacts.Remove(Find(contact)) ? ContactResult.Successful : ContactResult.Failed;
        }

        private string NewId()
        {
            // Generated ids run "1", "2", "3" and so on across contacts and groups together, so no
            // contact and group share a generated id.
            return (++lastId).ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region Import / Export
        public virtual ContactResult Import(string fileName, FormatType type)
        {
            IImportExport converter = Converter(type);
            // Only Excel has a converter; every other format returns NotSupported without touching
            // the file.
            return converter == null ? ContactResult.NotSupported : converter.Import(fileName, this);
        }

        /// <summary>
        /// Without a group the whole address book is written, with each contact's groups; with one,
        /// only its members.
        /// </summary>
        public virtual ContactResult Export(out MemoryStream ms, FormatType type, ozContactGroup group)
        {
            // The stream is created before any check, so callers always get a stream, which stays
            // empty on NotSupported or Failed.
            ms = new MemoryStream();
            IImportExport converter = Converter(type);
            if (converter == null)
                return ContactResult.NotSupported;
            if (group == null)
                return converter.Export(ms, this);
            ozContactGroup found = FindGroup(group);
            return found == null ? ContactResult.Failed : converter.Export(ms, found.Contacts);
        }

        static IImportExport Converter(FormatType type)
        {
            // A new converter is made for each call, so none keeps state between calls.
            return type == FormatType.Excel ? new ImportExportExcel() : null;
        }
        #endregion
    }
}
