/*
 * Declares the format handlers' contract: Import reads a file into a phonebook, and the two Export
 * overloads write a contact list or a whole phonebook into a stream.
 */
using System.Collections.Generic;
using System.IO;
using OzCommon;

namespace ozAddressbookAPI.ImportExport
{
    interface IImportExport
    {
        // import
        ContactResult Import(string fileName, OzAddressbookEventsImpl phonebook);
        // export
        ContactResult Export(MemoryStream ms, List<ozContact> list);
        ContactResult Export(MemoryStream ms, OzAddressbookEventsImpl phonebook);
    }
}
