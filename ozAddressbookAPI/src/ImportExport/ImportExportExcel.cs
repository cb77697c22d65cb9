/*
 * Reads and writes contacts as an XML spreadsheet workbook in the Office spreadsheet namespace.
 * Import loads the whole file into an XmlDocument and uses the first Row as column titles. It
 * turns each later row into a contact and files it into the groups named in its group cell,
 * creating missing groups by name. Both Export overloads write the same layout into a MemoryStream
 * as UTF-8: GetHeader's preamble and title row, one Row per contact, then GetFooter's closing
 * elements. Only the phonebook overload fills the Groups column, and the row cell order must match
 * GetHeader's titles for a file to import back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;

namespace ozAddressbookAPI.ImportExport
{
    class ImportExportExcel : ImportExportImpl
    {
        /// <summary>
        /// Returns Successful only when the whole file is read without an exception. Any error
        /// while opening, parsing or mapping returns Failed, and nothing here undoes contacts or
        /// groups already added to phonebook before the error.
        /// </summary>
        public override ContactResult Import(string fileName, OzAddressbookEventsImpl phonebook)
        {
            try
            {
                string groupCell;
                // groupCell holds the raw group list cell of the current row; it is reset per row so a
                // row without a group column never inherits the previous row's groups.
                using (XmlTextReader reader = new XmlTextReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // Ignoring the DTD and clearing the resolver on both the reader and the
                    // document means loading does not resolve external DTDs or entities that the
                    // file refers to.
                    reader.DtdProcessing = DtdProcessing.Ignore;
                    reader.XmlResolver = null;
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.Load(reader);
                    // GetElementsByTagName matches elements whose qualified name is exactly Row,
                    // at any depth and in document order, so rows[0] serves as the title row; if
                    // there are several worksheets, all their rows join this one list under the
                    // first sheet's titles.
                    XmlNodeList rows = document.GetElementsByTagName("Row");

                    foreach (XmlNode node in rows)
                    {
                        groupCell = "";
                        // The first cell of every row, title row included, becomes the contact's
                        // constructor argument; the loop below starts at cell 1 so that this cell
                        // is not mapped again.
                        ozContact contact = new ozContact(node.ChildNodes[0].InnerText);
                        // Cells are mapped by column to the header row; a cell after left-out
                        // empty cells gives its 1-based column in ss:Index. A data row reaching
                        // past the header row throws on the header lookup and fails the import.
                        // Unknown headers, such as Comment or Create date, are skipped.
                        for (int i = 1, column = 1; i < node.ChildNodes.Count; i++, column++)
                        {
                            // Example: a row with cells at columns A and B followed by a cell
                            // carrying ss:Index="5" sets column to 4 for that third cell, so it is
                            // matched against the fifth title; the cell after it becomes column 5.
                            XmlAttribute index = node.ChildNodes[i].Attributes["Index", "urn:schemas-microsoft-com:office:spreadsheet"];
                            if (index != null)
                                column = int.Parse(index.Value) - 1;
                            // Titles are trimmed and upper-cased with the invariant culture, so "
                            // email " and "Email" both match EMAIL.
                            switch (rows[0].ChildNodes[column].InnerText.Trim().ToUpperInvariant())
                            {
                                // TEL and MOBILE titles both fill Mobile; several columns with
                                // these titles each add another entry.
                                case "TEL":
                                case "MOBILE":
                                    contact.Mobile.Add(node.ChildNodes[i].InnerText);
                                    break;
                                case "TELEPHONE":
                                    contact.Telephone.Add(node.ChildNodes[i].InnerText);
                                    break;
                                case "FAX":
                                    contact.Fax.Add(node.ChildNodes[i].InnerText);
                                    break;
                                case "EMAIL":
                                    contact.Email.Add(node.ChildNodes[i].InnerText);
                                    break;
                                // Several messaging-service titles and IM all fill the same Im
                                // list.
                                case "SKYPE":
                                case "MSN":
                                case "AOL":
                                case "GTALK":
                                case "IM":
                                    contact.Im.Add(node.ChildNodes[i].InnerText);
                                    break;
                                case "OTHER":
                                    contact.Other.Add(node.ChildNodes[i].InnerText);
                                    break;
                                // Only the last group column in a row takes effect, because each
                                // one overwrites groupCell.
                                case "GROUP":
                                case "GROUPS":
                                    groupCell = node.ChildNodes[i].InnerText;
                                    break;
                            }
                        }

                        // AddContact
                        if (contact.Name.ToUpperInvariant() != "NAME")
                        {
                            // Contacts whose Name is NAME in any letter case are not stored, which
                            // leaves out a title row that starts with Name; every other row is
                            // created, even when all its cells are empty.
                            phonebook.CreateContact(contact);
                            // Example: the cell "Friends, Work," splits into "Friends", " Work"
                            // and ""; trimming gives Friends and Work, and the length check skips
                            // the empty item. An empty cell yields one empty item and therefore no
                            // groups.
                            foreach (var item in groupCell.Split(new[] { ',' }))
                            {
                                string groupName = item.Trim();
                                if (groupName.Length > 0)
                                {
                                    // An existing group with this name is reused; otherwise a new
                                    // group is created and the contact is then added to it.
                                    ozContactGroup group = phonebook.FindGroup(groupName, PropertyType.Name);
                                    if (group != null)
                                        phonebook.AddToGroup(group, contact);
                                    else
                                    {
                                        group = new ozContactGroup(groupName);
                                        phonebook.CreateGroup(group);
                                        phonebook.AddToGroup(group, contact);
                                    }
                                }
                            }
                        }
                    } // foreach loop
                }

                return ContactResult.Successful;
            }
            catch (Exception)
            {
                return ContactResult.Failed;
            }
        }


        /// <summary>
        /// Writes the list with an empty Groups column, because a bare contact list carries no
        /// group membership. Output starts at the stream's current position and leaves the position
        /// at the end, so a reader must rewind ms first. On an exception, the bytes already written
        /// stay in the stream and Failed is returned.
        /// </summary>
        public override ContactResult Export(MemoryStream ms, List<ozContact> list)
        {
            try
            {
                // write header
                ms.Write(GetHeader(list.Count), 0, GetHeader(list.Count).Length);
                // write datalines
                foreach (ozContact contact in list)
                {
                    // The cell is typed DateTime with a fixed ".000" millisecond suffix.
                    string createTime = contact.CreateTime.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    // Values are XML-escaped. The cell order must match the header titles in
                    // GetHeader and the column mapping in Import.
                    string row = "<Row>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.Name) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.MobileStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.TelephoneStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.FaxStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.EmailStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.ImStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.OtherStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.Comment) + "</Data></Cell>" +
                        "\r\n    <Cell ss:StyleID=\"s21\"><Data ss:Type=\"DateTime\">" + createTime + ".000</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\"></Data></Cell>" +
                        "\r\n</Row>";
                    // Each row is encoded separately as UTF-8, the encoding declared in the
                    // header's XML declaration.
                    byte[] rowBytes = System.Text.Encoding.UTF8.GetBytes(row);
                    ms.Write(rowBytes, 0, rowBytes.Length);
                }

                // write footer
                ms.Write(GetFooter(), 0, GetFooter().Length);

                return ContactResult.Successful;
            }
            catch (Exception)
            {
                return ContactResult.Failed;
            }
        }


        /// <summary>
        /// Uses the same layout as the list overload but walks phonebook.Contacts and fills the
        /// Groups column from phonebook.Groups; the header's row count is taken from the same
        /// Contacts count.
        /// </summary>
        public override ContactResult Export(MemoryStream ms, OzAddressbookEventsImpl phonebook)
        {
            try
            {
                // write header
                ms.Write(GetHeader(phonebook.Contacts.Count), 0, GetHeader(phonebook.Contacts.Count).Length);
                // write datalines
                foreach (ozContact contact in phonebook.Contacts)
                {
                    string groups = string.Empty;
                    // Membership is found by scanning every group for each contact, so the work
                    // grows with contacts times groups; Contains uses the list's default equality
                    // test for ozContact.
                    foreach (ozContactGroup group in phonebook.Groups)
                    {
                        if (group.Contacts.Contains(contact))
                        {
                            // Each name is followed by a comma, so groups A and B give "A,B,";
                            // Import's split and length check drop the trailing empty item, so the
                            // column reads back as A and B.
                            groups += group.Name + ",";
                        }
                    }

                    // InvariantCulture keeps digits and separators fixed regardless of the current
                    // culture, so the text fits the pattern in the DateTime cell below.
                    string createTime = contact.CreateTime.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    // The cells follow the list overload's order, and the group names are escaped
                    // too, so an & in a group name is written as &amp;.
                    string row = "<Row>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.Name) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.MobileStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.TelephoneStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.FaxStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.EmailStr) + "</Data></Cell>  " +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.ImStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.OtherStr) + "</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(contact.Comment) + "</Data></Cell>" +
                        "\r\n    <Cell ss:StyleID=\"s21\"><Data ss:Type=\"DateTime\">" + createTime + ".000</Data></Cell>" +
                        "\r\n    <Cell><Data ss:Type=\"String\">" + Escape(groups) + "</Data></Cell>" +
                        "\r\n</Row>";
                    byte[] rowBytes = System.Text.Encoding.UTF8.GetBytes(row);
                    ms.Write(rowBytes, 0, rowBytes.Length);
                }

                // write footer
                ms.Write(GetFooter(), 0, GetFooter().Length);

                return ContactResult.Successful;
            }
            catch (Exception)
            {
                return ContactResult.Failed;
            }
        }


        /// <summary>
        /// Builds the workbook preamble, the s21 style used by the create-time cells, ten columns
        /// of width 100 and the title row. The Table element is left open for the rows and is
        /// closed by GetFooter. ExpandedRowCount is rows + 1 to include the title row, so 3
        /// contacts give 4, and ExpandedColumnCount of 10 matches the ten cells in each row.
        /// </summary>
        static byte[] GetHeader(int rows)
        {
            string header = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
              "\r\n<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"" +
              "\r\n xmlns:o=\"urn:schemas-microsoft-com:office:office\"" +
              "\r\n xmlns:x=\"urn:schemas-microsoft-com:office:excel\"" +
              "\r\n xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"" +
              "\r\n xmlns:html=\"http://www.w3.org/TR/REC-html40\">" +
              "\r\n <DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\">" +
              "\r\n  <Author>OzekiNG</Author>" +
              "\r\n  <LastAuthor>OzekiNG</LastAuthor>" +
              "\r\n  <Created>2008-02-18T14:55:28Z</Created>" +
              "\r\n  <Company>Ozeki</Company>" +
              "\r\n  <Version>10.2625</Version>" +
              "\r\n </DocumentProperties>" +
              "\r\n <OfficeDocumentSettings xmlns=\"urn:schemas-microsoft-com:office:office\">" +
              "\r\n  <DownloadComponents/>" +
              "\r\n  <LocationOfComponents HRef=\"file:///D:\\\"/>" +
              "\r\n </OfficeDocumentSettings>" +
              "\r\n <ExcelWorkbook xmlns=\"urn:schemas-microsoft-com:office:excel\">" +
              "\r\n  <WindowHeight>8772</WindowHeight>" +
              "\r\n  <WindowWidth>18828</WindowWidth>" +
              "\r\n  <WindowTopX>1248</WindowTopX>" +
              "\r\n  <WindowTopY>972</WindowTopY>" +
              "\r\n  <ProtectStructure>False</ProtectStructure>" +
              "\r\n  <ProtectWindows>False</ProtectWindows>" +
              "\r\n </ExcelWorkbook>" +
              "\r\n <Styles>" +
              "\r\n  <Style ss:ID=\"Default\" ss:Name=\"Normal\">" +
              "\r\n   <Alignment ss:Vertical=\"Bottom\"/>" +
              "\r\n   <Borders/>" +
              "\r\n   <Font x:CharSet=\"238\"/>" +
              "\r\n   <Interior/>" +
              "\r\n   <NumberFormat/>" +
              "\r\n   <Protection/>" +
              "\r\n  </Style>" +
              "\r\n  <Style ss:ID=\"s21\">" +
              "\r\n   <NumberFormat ss:Format=\"General Date\"/>" +
              "\r\n  </Style>" +
              "\r\n </Styles>" +
              "\r\n <Worksheet ss:Name=\"Munka1\">" +
              "\r\n  <Table ss:ExpandedColumnCount=\"10\" ss:ExpandedRowCount=\"" + (rows + 1) + "\" x:FullColumns=\"1\"" +
              "\r\n   x:FullRows=\"1\" ss:DefaultRowHeight=\"13.2\">" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Column ss:AutoFitWidth=\"0\" ss:Width=\"100\"/>" +
              "\r\n   <Row>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Name</Data></Cell>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Mobile</Data></Cell>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Telephone</Data></Cell>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Fax</Data></Cell>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Email</Data></Cell>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Im</Data></Cell>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Other</Data></Cell>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Comment</Data></Cell>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Create date</Data></Cell>" +
              "\r\n    <Cell><Data ss:Type=\"String\">Groups</Data></Cell>" +
              "\r\n   </Row>";
            // The header is encoded as UTF-8, like the rows and the footer, so the stream uses a
            // single encoding throughout.
            return System.Text.Encoding.UTF8.GetBytes(header);
        }

        /// <summary>
        /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, " and ' with XML entities, so
        /// "A&amp;B" becomes "A&amp;amp;B"; a null field is turned into an empty string first and
        /// written as an empty cell.
        /// </summary>
        static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text ?? "");
        }

        /// <summary>
        /// Closes the Table, Worksheet and Workbook elements opened by GetHeader and adds fixed
        /// worksheet options; it must be written after the last row for the output to be
        /// well-formed XML.
        /// </summary>
        static byte[] GetFooter()
        {
            return System.Text.Encoding.UTF8.GetBytes(
                "</Table>" +
                "\r\n  <WorksheetOptions xmlns=\"urn:schemas-microsoft-com:office:excel\">" +
                "\r\n   <PageSetup>" +
                "\r\n    <PageMargins x:Bottom=\"0.984251969\" x:Left=\"0.78740157499999996\"" +
                "\r\n     x:Right=\"0.78740157499999996\" x:Top=\"0.984251969\"/>" +
                "\r\n   </PageSetup>" +
                "\r\n   <Selected/>" +
                "\r\n   <Panes>" +
                "\r\n    <Pane>" +
                "\r\n     <Number>3</Number>" +
                "\r\n     <ActiveRow>4</ActiveRow>" +
                "\r\n    </Pane>" +
                "\r\n   </Panes>" +
                "\r\n   <ProtectObjects>False</ProtectObjects>" +
                "\r\n   <ProtectScenarios>False</ProtectScenarios>" +
                "\r\n  </WorksheetOptions>" +
                "\r\n </Worksheet>" +
                "\r\n </Workbook>");
        }
    }
}
