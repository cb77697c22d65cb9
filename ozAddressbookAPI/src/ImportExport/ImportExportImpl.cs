/*
 * Abstract base for the file format converters: each one imports a file into an address book, or
 * exports a contact list or a whole address book into a memory stream.
 */
using System.Collections.Generic;
using System.IO;

namespace ozAddressbookAPI.ImportExport
{
    /// <summary>
    /// Base of the file format converters.
    /// </summary>
    abstract class ImportExportImpl : IImportExport
    {
        public abstract ContactResult Import(string fileName, OzAddressbookEventsImpl phonebook);
        public abstract ContactResult Export(MemoryStream ms, List<ozContact> list);
        public abstract ContactResult Export(MemoryStream ms, OzAddressbookEventsImpl phonebook);
    }
}
