/*
 * Declares the contract an addressbook back end fulfils and the enums it exchanges: setup and
 * connection members, lookups of contacts and groups by object, id or a property of a chosen
 * PropertyType, edits that report a ContactResult, and import or export in a FormatType.
 */
namespace ozAddressbookAPI
{
    using OzCommon;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;


    public enum ConnState
    {
        NotConnected = 0,
        Connected = 1,
    }


    /// <summary>
    /// The edit, import and export members report one of these values; NotSupported marks an
    /// operation a back end does not offer, as distinct from one that was tried and failed.
    /// </summary>
    public enum ContactResult
    {
        Successful = 0,
        Failed = 1,
        NotSupported = 2,
    }


    public enum FormatType
    {
        Excel = 0,
        Csv = 1,
        Xml = 2,
    }


    public interface IAddressbookEvents
    {
        // members
        List<ozContact> Contacts { get; }
        List<ozContactGroup> Groups { get; }
        string AddressbookName { get; }

        // events
        void DoInit(OzCommon.OzLogger logWriter, string instanceDir);
        void OnShutdown();
        Form OnGetConfigformControl();
        string OnGetConfigFormControlName();
        void OnConfigure(OzCommon.ozHashtable settings);
        ConnState OnConnect();
        void OnDisconnect();
        ozContact Find(ozContact contact);
        ozContact Find(string id);
        ozContact Find(string property, PropertyType type);
        /// <summary>
        /// FindAll and FindAllGroup return every match as a list, while the Find and FindGroup
        /// overloads return a single contact or group.
        /// </summary>
        List<ozContact> FindAll(string property, PropertyType type);
        ozContactGroup FindGroup(ozContactGroup group);
        ozContactGroup FindGroup(string id);
        ozContactGroup FindGroup(string property, PropertyType type);
        List<ozContactGroup> FindAllGroup(string property, PropertyType type);
        string LookupName(string address);

        // actions
        ContactResult CreateContact(ozContact contact);
        ContactResult DeleteContact(ozContact contact);
        ContactResult DeleteContact(string pId);
        ContactResult UpdateContact(ozContact oldContact, ozContact newContact);
        ContactResult CreateGroup(ozContactGroup group);
        ContactResult DeleteGroup(ozContactGroup group);
        ContactResult UpdateGroup(ozContactGroup oldGroup, ozContactGroup newGroup);
        ContactResult AddToGroup(ozContactGroup group, ozContact contact);
        ContactResult RemoveFromGroup(ozContactGroup group, ozContact contact);
        /// <summary>
        /// ResolveAddr returns an error text through addressbookError in addition to its return
        /// value.
        /// </summary>
        string ResolveAddr(string name, string msgType, out string addressbookError);
        string ProcessIncoming(string originator, string messageData, string messageType);
        ContactResult Import(string fileName, FormatType type);
        /// <summary>
        /// An implementation must assign ms because it is an out parameter; a group is passed along
        /// with the format.
        /// </summary>
        ContactResult Export(out MemoryStream ms, FormatType type, ozContactGroup group);
    }

    /// <summary>
    /// Names which contact field the property-based lookups compare against.
    /// </summary>
    public enum PropertyType
    {
        Any = 0,
        Id = 1,
        Name = 2,
        Mobile = 3,
        Telephone = 4,
        Fax = 5,
        Email = 6,
        Im = 7,
        Other = 8,
        Comment = 9,
        CreateTime = 10,
    }
}
