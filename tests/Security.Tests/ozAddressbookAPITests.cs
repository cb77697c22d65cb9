/*
 * Builds SpreadsheetML workbooks in a per-test temp folder and tests the address book two ways:
 * through host commands on named books, or by calling OzAddressbookEventsImpl directly. Book loads
 * the API assembly under a given name, so one test can keep several independent books. This lets
 * an export be re-imported into a fresh book and its listing compared with the first. Command
 * replies are compared after turning platform newlines into "\n".
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GatewayHost;
using ozAddressbookAPI;
using Xunit;

// The address book API's in-memory book and its Excel (SpreadsheetML) import and export, run by the
// gateway host stand-in's load book, import, export and contacts commands.
public class ozAddressbookAPITests : IDisposable
{
	readonly Host host = new Host(TextWriter.Null);
	readonly string dir = Path.Combine(Path.GetTempPath(), "ozAddressbookAPITests" + Guid.NewGuid().ToString("N"));

	public ozAddressbookAPITests()
	{
		Directory.CreateDirectory(dir);
		// Putting the host data inside dir lets Dispose remove everything with one recursive
		// delete.
		host.DataDir = Path.Combine(dir, "hostdata");
	}

	public void Dispose()
	{
		host.Execute("quit");
		Directory.Delete(dir, true);
	}

	string Run(string line)
	{
		return host.Execute(line);
	}

	static string Cell(string text)
	{
		// The text is not escaped, so callers write entities themselves, such as "&amp;".
		return "<Cell><Data ss:Type=\"String\">" + text + "</Data></Cell>";
	}

	/// <summary>A workbook of the rows, each row given as its cells' texts.</summary>
	string Workbook(params string[][] rows)
	{
		// A new GUID name on every call lets one test write several workbooks.
		string file = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".xml");
		File.WriteAllText(file, "<?xml version=\"1.0\"?>\n<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\n <Worksheet ss:Name=\"Contacts\"><Table>\n"
			+ string.Concat(rows.Select(r => "  <Row>" + string.Concat(r.Select(Cell)) + "</Row>\n")) + " </Table></Worksheet>\n</Workbook>\n");
		return file;
	}

	string Book(string name)
	{
		// Returns the name so the call can sit inside an import command.
		Run("load book " + name + " " + typeof(OzAddressbookEventsImpl).Assembly.Location);
		return name;
	}

	[Fact]
	public void ImportListExportAllAndOneGroupAndImportAgain()
	{
		// The Groups cell "Family, Work" is listed as "Family,Work", trimmed. Carl's empty Email
		// cell gives no email entry.
		string file = Workbook(new[] { "Name", "Mobile", "Email", "Groups" },
			new[] { "Anna &amp; Ben", "+4512345678", "ab@example.org", "Family, Work" },
			new[] { "Carl", "+4587654321", "", "Work" });
		Assert.Equal("import: Successful", Run("import " + Book("ab") + " " + file));
		// Listed before the lookups, and compared later with the re-imported book.
		string listed = Run("contacts ab");
		Assert.Equal("lookup ab@example.org: Anna & Ben", Run("lookup ab ab@example.org"));
		Assert.Equal("resolve Work: +4512345678,+4587654321", Run("resolve ab Work"));
		// An unknown name comes back unchanged, with the error appended.
		Assert.Equal("resolve Friends: Friends (error: No contact or group named 'Friends')", Run("resolve ab Friends"));
		Assert.Equal("Anna & Ben mobile=+4512345678 email=ab@example.org groups=Family,Work\nCarl mobile=+4587654321 groups=Work\n2 contacts", listed.Replace(Environment.NewLine, "\n"));
		Assert.Equal("export: Successful", Run("export ab " + Path.Combine(dir, "all.xml")));
		Assert.Equal("export: Successful", Run("export ab " + Path.Combine(dir, "family.xml") + " Family"));
		// Naming a group that does not exist makes export fail.
		Assert.Equal("error: no group Friends", Run("export ab " + Path.Combine(dir, "x.xml") + " Friends"));
		Run("import " + Book("all") + " " + Path.Combine(dir, "all.xml"));
		Assert.Equal(listed, Run("contacts all"));
		Run("import " + Book("family") + " " + Path.Combine(dir, "family.xml"));
		// The book re-imported from the one-group export lists Anna with no groups.
		Assert.Equal("Anna & Ben mobile=+4512345678 email=ab@example.org\n1 contacts", Run("contacts family").Replace(Environment.NewLine, "\n"));
	}

	[Fact]
	public void ImportMapsCellsByColumnAndHeadersByTrimmedUpperCaseNameAndSkipsOthers()
	{
		OzAddressbookEventsImpl book = new OzAddressbookEventsImpl();
		// Headers are trimmed and matched without regard to case: " tel " maps to mobile (+451),
		// Telephone to telephone, FAX to fax, Skype to IM and other to Other. Comment is skipped,
		// so Dora's comment stays "". The group cell "A,,B" gives groups A and B, with the empty
		// piece dropped.
		string file = Workbook(new[] { "name", " tel ", "Telephone", "FAX", "Skype", "other", "Comment", "group" },
			new[] { "Dora", "+451", "+452", "+453", "dora.s", "x", "not imported", "A,,B" },
			new[] { "Eve", "+464" });
		// The spreadsheet leaves out empty cells and numbers the next cell's column.
		File.WriteAllText(file, File.ReadAllText(file).Replace("<Cell><Data ss:Type=\"String\">+464", "<Cell ss:Index=\"4\"><Data ss:Type=\"String\">+464"));
		Assert.Equal(ContactResult.Successful, book.Import(file, FormatType.Excel));
		ozContact dora = book.Contacts.First();
		// ss:Index 4 puts Eve's only cell in the FAX column, so her mobile stays empty.
		Assert.Equal(new[] { "", "+464" }, new[] { book.Contacts[1].MobileStr, book.Contacts[1].FaxStr });
		Assert.Equal(new[] { "Dora", "+451", "+452", "+453", "dora.s", "x", "" }, new[] { dora.Name, dora.MobileStr, dora.TelephoneStr, dora.FaxStr, dora.ImStr, dora.OtherStr, dora.Comment });
		Assert.Equal(new[] { "A", "B" }, book.Groups.Select(g => g.Name));
	}

	[Fact]
	public void ImportFailsOnAFileNotXmlOrARowLongerThanTheHeaderAndOtherFormatsAreNotSupported()
	{
		OzAddressbookEventsImpl book = new OzAddressbookEventsImpl();
		string text = Path.Combine(dir, "contacts.txt");
		File.WriteAllText(text, "Name,Mobile\nEve,+451\n");
		// A comma-separated text file is not XML, so the Excel import fails.
		Assert.Equal(ContactResult.Failed, book.Import(text, FormatType.Excel));
		// The third row has three cells under a two-column header.
		Assert.Equal(ContactResult.Failed, book.Import(Workbook(new[] { "Name", "Mobile" }, new[] { "Eve", "+451" }, new[] { "Finn", "+452", "+453" }), FormatType.Excel));
		// Eve, the row before the long one, stays in the book: the failed import is not rolled
		// back.
		Assert.Equal(new[] { "Eve" }, book.Contacts.Select(c => c.Name));
		MemoryStream ms;
		// CSV import and XML export both return NotSupported.
		Assert.Equal(ContactResult.NotSupported, book.Import(text, FormatType.Csv));
		Assert.Equal(ContactResult.NotSupported, book.Export(out ms, FormatType.Xml, null));
	}

	[Fact]
	public void ExportEscapesTextAndWritesDatesWithColons()
	{
		OzAddressbookEventsImpl book = new OzAddressbookEventsImpl();
		// The name holds XML-special characters, so the round trip below checks that export
		// escapes them.
		ozContact contact = new ozContact("<A&B>") { CreateTime = new DateTime(2024, 5, 6, 7, 8, 9) };
		book.CreateContact(contact);
		CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		// A culture whose time separator is "." is current during export, yet the expected
		// timestamp still has colons.
		culture.DateTimeFormat.TimeSeparator = ".";
		CultureInfo saved = Thread.CurrentThread.CurrentCulture;
		MemoryStream ms;
		Thread.CurrentThread.CurrentCulture = culture;
		try
		{
			Assert.Equal(ContactResult.Successful, book.Export(out ms, FormatType.Excel, null));
		}
		finally
		{
			// Restored in finally, so a failing export does not leave the thread in the altered
			// culture.
			Thread.CurrentThread.CurrentCulture = saved;
		}
		string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray());
		Assert.Contains(">2024-05-06T07:08:09.000<", xml);
		File.WriteAllBytes(Path.Combine(dir, "a.xml"), ms.ToArray());
		OzAddressbookEventsImpl again = new OzAddressbookEventsImpl();
		// Re-importing into a fresh book gives back "<A&B>" exactly.
		Assert.Equal(ContactResult.Successful, again.Import(Path.Combine(dir, "a.xml"), FormatType.Excel));
		Assert.Equal("<A&B>", again.Contacts.Single().Name);
	}

	[Fact]
	public void LookupAndResolveByNumbersAndNamesFollowUpdatesAndDeletes()
	{
		OzAddressbookEventsImpl book = new OzAddressbookEventsImpl();
		ozContact anna = new ozContact("Anna"), carl = new ozContact("Carl");
		anna.Mobile.Add("+451");
		carl.Mobile.Add("+452");
		carl.Email.Add("carl@example.org");
		ozContactGroup work = new ozContactGroup("Work");
		book.CreateContact(anna);
		book.CreateContact(carl);
		book.CreateGroup(work);
		book.AddToGroup(work, anna);
		book.AddToGroup(work, carl);
		// Lookup matches mobiles and e-mail addresses, the latter regardless of case. An unknown
		// number gives "".
		Assert.Equal(new[] { "Carl", "Carl", "" }, new[] { book.LookupName("+452"), book.LookupName("CARL@example.org"), book.LookupName("+459") });
		string error;
		// Group names resolve regardless of case, giving the members' mobiles joined by commas and
		// an empty error.
		Assert.Equal(new[] { "+451,+452", "" }, new[] { book.ResolveAddr("work", "SMS:TEXT", out error), error });
		Assert.Equal(new[] { "+459", "No contact or group named '+459'" }, new[] { book.ResolveAddr("+459", "SMS:TEXT", out error), error });
		ozContact anne = new ozContact("Anne");
		anne.Mobile.Add("+453");
		// The update takes Anne's name and number but keeps anna's Id, as the Find check shows.
		Assert.Equal(ContactResult.Successful, book.UpdateContact(anna, anne));
		Assert.Equal(new[] { "+453", anna.Id }, new[] { book.ResolveAddr("Anne", "SMS:TEXT", out error), book.Find("+453", PropertyType.Mobile).Id });
		Assert.Equal(ContactResult.Successful, book.DeleteContact(carl.Id));
		// After Carl is deleted, Work resolves to Anne's number alone, and adding Carl to the
		// group again fails.
		Assert.Equal("+453", book.ResolveAddr("Work", "SMS:TEXT", out error));
		Assert.Equal(ContactResult.Failed, book.AddToGroup(work, carl));
	}
}
