/*
 * Tests the OzCommon helpers: the case-insensitive ozHashtable settings store with its file and
 * query-string formats, OzValueValidator's defaults and checks, the OzThreadModule message loop,
 * OzLogger's folding, rotation and zipping, error reporting through quareZo.MMSError, and the XML,
 * GSM and hex string helpers. xUnit creates a new instance for each test, so each test gets its
 * own temp directory. The directory is made in the constructor and removed in Dispose, which keeps
 * log and settings files from mixing between tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using OzCommon;
using Xunit;

public class OzCommonTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "ozcommon-" + Guid.NewGuid().ToString("N"));

	public OzCommonTests() { Directory.CreateDirectory(dir); }
	/// <summary>
	/// Deleting fails with an IOException if a file is still held open. That exception is
	/// swallowed, so cleanup cannot fail a test.
	/// </summary>
	public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }

	[Fact]
	public void SettingsFileRoundTripKeepsLinesAndEqualsAndIgnoresKeyCase()
	{
		var s = new ozHashtable();
		// Values containing '=', '&', CR, LF and a backslash must survive the file format
		// unchanged, and an empty value must stay empty.
		s["TargetUrl"] = "http://127.0.0.1/send?a=b&c=d";
		s["Template"] = "line one\r\nline \\two\nthree";
		s["Empty"] = "";
		string file = Path.Combine(dir, "settings.txt");
		Assert.True(s.Save(file, out string err), err);
		// Keys are written in upper case and read back under any case.
		Assert.Contains("TARGETURL=http://127.0.0.1/send?a=b&c=d", File.ReadAllLines(file));

		var loaded = new ozHashtable();
		Assert.True(loaded.Load(file, out err), err);
		Assert.Equal("http://127.0.0.1/send?a=b&c=d", loaded["targeturl"]);
		Assert.Equal("line one\r\nline \\two\nthree", loaded["TEMPLATE"]);
		Assert.Equal("", loaded["Empty"]);
		// A missing file returns false and fills the error text.
		Assert.False(loaded.Load(Path.Combine(dir, "missing.txt"), out err));
		Assert.NotEmpty(err);
	}

	[Fact]
	public void QueryStringIsParsed()
	{
		var s = new ozHashtable();
		// Both %20 and + decode to a space, '$' is kept as it is, and a name with no '=' gets an
		// empty value. Keys are again case-insensitive.
		s.FromUnparsedParams("receiver=$recipient&msg=a%20b+c&flag");
		Assert.Equal("$recipient", s["RECEIVER"]);
		Assert.Equal("a b c", s["msg"]);
		Assert.Equal("", s["flag"]);
	}

	[Fact]
	public void ValidatorDefaultsAndStoresProperties()
	{
		var s = new ozHashtable { { "Proxy", "" }, { "RequestMethod", "" } };
		var err = new StringBuilder();
		// missing -> default, no error
		var p = OzValueValidator.CheckValue(null, "SubmitTimeout", s, new ArrayList { 3 }, 20, true, false, false, OzValueValidator.ValueCheckBypassInt32Greater, true, err);
		Assert.Equal(20, p.GetInt32ParamValue);
		Assert.Equal(-1, p.ErrorCode);
		Assert.Same(p, s["SUBMITTIMEOUT_PROPERTIES"]);
		// empty takes the default only when asked to
		Assert.Equal("x", OzValueValidator.CheckValue(null, "Proxy", s, null, "x", true, true, false, OzValueValidator.ValueCheckGeneral, false, err).GetStringParamValue);
		Assert.Equal("x", OzValueValidator.CheckValueOptDef(null, "Proxy", s, "x", err).GetStringParamValue);
		Assert.Equal(0, err.Length);
		// empty kept: then it must pass the list
		p = OzValueValidator.CheckValue(null, "RequestMethod", s, new ArrayList { "Get", "Post" }, "Get", false, false, false, OzValueValidator.ValueCheckGeneral, false, err);
		Assert.Equal("Get", p.GetStringParamValue);
		Assert.Equal(OzValueValidator.ERROR_INVALID_VALUE, p.ErrorCode);
		// on/off switches
		Assert.True(OzValueValidator.CheckValueOnOffOn(null, "ZipRotatedFiles", new ozHashtable(), null).GetBoolParamValue);
		Assert.False(OzValueValidator.CheckValueOnOffOff(null, "UseCert", new ozHashtable(), null).GetBoolParamValue);
		Assert.True(OzValueValidator.CheckValueOnOffOff(null, "UseCert", new ozHashtable { { "USECERT", "On" } }, null).GetBoolParamValue);
	}

	[Fact]
	public void ValidatorAllowedListsAndBounds()
	{
		var s = new ozHashtable { { "REQUESTMETHOD", "post" }, { "CHARSET", "klingon" }, { "PORT", "70000" }, { "ZERO", "0" }, { "FEW", "3" }, { "URL", "ftp://127.0.0.1/" }, { "NAME", " " }, { "NUM", "12a" } };
		var err = new StringBuilder();
		// "post" matches the list regardless of case and comes back spelled as in the list.
		Assert.Equal("Post", OzValueValidator.CheckValue(null, "RequestMethod", s, new ArrayList { "Get", "Post" }, "Get", false, false, false, OzValueValidator.ValueCheckGeneral, false, err).GetStringParamValue);
		Assert.Equal(0, err.Length);

		// A value not in the list is replaced by the default. The error text names the bad value,
		// is appended to err, and is kept in the stored properties object.
		var p = OzValueValidator.CheckValue(null, "Charset", s, new ArrayList { "utf-8", "iso-8859-1" }, "utf-8", true, false, false, OzValueValidator.ValueCheckGeneral, false, err);
		Assert.Equal("utf-8", p.GetStringParamValue);
		Assert.Contains("klingon", p.ErrorString);
		Assert.Contains(p.ErrorString, err.ToString());
		Assert.Same(p, s["CHARSET_PROPERTIES"]);

		// 70000 is outside 0 to 65535, so the default 8080 is used.
		Assert.Equal(8080, OzValueValidator.CheckValue(null, "Port", s, new ArrayList { 0, 65535 }, 8080, true, true, false, OzValueValidator.ValueCheckBypassInt32MinMax, true, null).GetInt32ParamValue);
		// With the Greater check and a bound of 3, "0" passes without error and "3" fails, while
		// "3" passes the GreaterEqual check.
		Assert.Equal(-1, OzValueValidator.CheckValue(null, "Zero", s, new ArrayList { 3 }, 20, true, false, false, OzValueValidator.ValueCheckBypassInt32Greater, true, null).ErrorCode);
		Assert.NotEqual(-1, OzValueValidator.CheckValue(null, "Few", s, new ArrayList { 3 }, 20, true, false, false, OzValueValidator.ValueCheckBypassInt32Greater, true, null).ErrorCode);
		Assert.Equal(-1, OzValueValidator.CheckValue(null, "Few", s, new ArrayList { 3 }, 20, true, false, false, OzValueValidator.ValueCheckBypassInt32GreaterEqual, true, null).ErrorCode);
		// Each of these reports an error: a non-numeric string against an integer default, an ftp
		// URL under the URL check, and a single space under the non-empty check.
		Assert.NotEqual(-1, OzValueValidator.CheckValue(null, "Num", s, null, 5, true, false, false, OzValueValidator.ValueCheckGeneral, true, null).ErrorCode);
		Assert.NotEqual(-1, OzValueValidator.CheckValue(null, "Url", s, null, "http://127.0.0.1/", false, true, false, OzValueValidator.ValueCheckUrl, false, null).ErrorCode);
		Assert.NotEqual(-1, OzValueValidator.CheckValue(null, "Name", s, null, "n", false, true, false, OzValueValidator.ValueCheckNonEmpty, false, null).ErrorCode);
	}

	/// <summary>
	/// Records IDs below 1000 in the order they are handled. Every message is still passed on to
	/// the base class.
	/// </summary>
	class Recorder : OzThreadModule
	{
		public readonly List<int> Seen = new List<int>();
		public Recorder() : base("recorder") { }
		protected override void OnMessage(OzThreadMessage m)
		{
			// Message 2 is posted with the last argument true, and PeekMessages then runs what is
			// queued. So 2 and 6 are recorded before 1, whose own add comes after the peek.
			if (m.MessageId == 1)
			{
				// a handler may pull in the messages posted meanwhile
				PostMessage(this, 2, null, null, true);
				PeekMessages();
			}
			if (m.MessageId < 1000)
				lock (Seen) Seen.Add(m.MessageId);
			base.OnMessage(m);
		}
	}

	[Fact]
	public void ThreadModuleRunsMessagesInOrderAndRestarts()
	{
		var t = new Recorder();
		t.PostMessage(this, 5);
		t.PostMessage(this, 1);
		t.PostMessage(this, 6);
		// Start followed at once by StopAndWait still runs every queued message: 5, then 1, whose
		// handler pulls in 2 and 6 before 1 is recorded.
		t.Start();
		t.StopAndWait();
		Assert.True(t.Stopped);
		Assert.Equal(new[] { 5, 2, 6, 1 }, t.Seen);

		t.PostMessage(this, 7);
		t.PostMessage(this, 8, null, null);
		// The true flag puts 9 ahead of 7 and 8, even though they were queued before it.
		t.PostMessage(this, 9, null, null, true);
		t.Start();
		t.StopAndWait();
		Assert.Equal(new[] { 5, 2, 6, 1, 9, 7, 8 }, t.Seen);
		// Starting a module that is already running throws.
		Assert.Throws<Exception>(() => { t.Start(); t.Start(); });
		t.StopAndWait();
	}

	[Fact]
	public void LoggerWritesFoldsRepeatsRotatesAndZips()
	{
		var log = new OzLogger("Test", "1.0", "testlog");
		var lines = new List<string>();
		log.OnLogWrite = l => { lock (lines) lines.Add(l); };
		// With LogMaxFileSize 1, a size check every 5 lines and 100 lines of about 50 characters,
		// the log rotates several times and keeps two history files. ZipRotatedFiles is on without
		// being set.
		var s = new ozHashtable { { "LogDirectory", dir }, { "LogMaxFileSize", "1" }, { "LogHistoryCount", "2" }, { "LogLinesBeforeCheckSize", "5" } };
		log.Init(s);
		Assert.True(log.ZipRotatedFiles);
		log.Start();
		// Three identical lines give one written line plus one summary that counts the other two.
		for (int i = 0; i < 3; i++) log.Log("same");
		for (int i = 0; i < 100; i++) log.Log("line " + i + new string('x', 40));
		log.StopAndWait();
		Assert.Contains(lines, l => l.EndsWith(" - same"));
		Assert.Contains(lines, l => l.EndsWith(" - same(Repeated 2 times)"));
		Assert.Equal(2, lines.Count(l => l.Contains(" - same")));

		string file = Path.Combine(dir, "testlog.txt");
		string text = File.ReadAllText(file, Encoding.Unicode);
		Assert.Contains("Rotated log file. (Test 1.0", text);
		Assert.Contains(" - line 99x", text);
		Assert.EndsWith(" - Logging stopped." + Environment.NewLine, text);
		// After rotation the current file stays below 2 KB. Rotated files exist only zipped, as
		// .1.zip and .2.zip.
		Assert.True(new FileInfo(file).Length < 2 * 1024);
		Assert.True(File.Exists(file + ".2.zip"));
		Assert.False(File.Exists(file + ".3.zip") || File.Exists(file + ".1"));
		// the entry named like the log, deflated after its local header
		byte[] zip = File.ReadAllBytes(file + ".1.zip");
		// Same local-header layout as the ZIP check in FenreLinTests: name length at 26, extra
		// length at 28, name from 30, then the data.
		int nameLength = BitConverter.ToUInt16(zip, 26), start = 30 + nameLength + BitConverter.ToUInt16(zip, 28);
		Assert.Equal("testlog.txt", Encoding.ASCII.GetString(zip, 30, nameLength));
		using (var r = new StreamReader(new DeflateStream(new MemoryStream(zip, start, zip.Length - start), CompressionMode.Decompress), Encoding.Unicode))
			Assert.Contains(" - line ", r.ReadToEnd());
	}

	[Fact]
	public void ErrorLogFillsPlaceholdersAndLogsKind()
	{
		var log = new OzLogger("Test", "1.0", "errlog");
		var lines = new List<string>();
		log.OnLogWrite = l => { lock (lines) lines.Add(l); };
		log.Init(new ozHashtable { { "LogDirectory", dir } });
		log.Start();
		var mmsError = new quareZo.MMSError(log);
		// Report fills the message text with the extra value and logs it with its kind and code,
		// as Error or Info.
		Assert.Equal("Cannot open WSP connection to WAP gateway. timed out", mmsError.Report(quareZo.MMSError.ERROR_WSP_CANNOTCONNECT, "MSG", "timed out"));
		Assert.Equal("WSP information: hi", mmsError.Report(quareZo.MMSError.INFO_WSP_GENERALINFO, "MSG", "hi"));
		// A code with no message text gives a generic message with the parameter URL-encoded, the
		// space becoming %20.
		Assert.Equal("Message 4399 (MSG=a%20b)", mmsError.GetMessage(4399, "MSG", "a b"));
		log.StopAndWait();
		Assert.Contains(lines, l => l.EndsWith(" - Error 4301: Cannot open WSP connection to WAP gateway. timed out"));
		Assert.Contains(lines, l => l.EndsWith(" - Info 4381: WSP information: hi"));
	}

	[Fact]
	public void XmlEncodeAndGsmValidity()
	{
		// The Danish letters become named entities and < and > are escaped, while ć and ř pass
		// through unchanged.
		Assert.Equal("&lt;a&gt; &aelig;&oslash;&aring; &AElig;&Oslash;&Aring; ćř", OzCommonXml.XmlEncode("<a> æøå ÆØÅ ćř"));
		// Relative validity periods go in steps. Up to 12 hours the unit is 5 minutes, so 1 hour
		// is (11+1)×5 minutes. Up to a day it is 30 minutes, so 24 hours is 12 h + (167−143)×30
		// minutes. Then whole days: 3 days is 169−166. Then whole weeks: 35 days is 197−192.
		Assert.Equal(11, OzCommonGsm.ValidityPeriodToGsmByte(TimeSpan.FromHours(1)));
		Assert.Equal(167, OzCommonGsm.ValidityPeriodToGsmByte(TimeSpan.FromHours(24)));
		Assert.Equal(169, OzCommonGsm.ValidityPeriodToGsmByte(TimeSpan.FromDays(3)));
		Assert.Equal(197, OzCommonGsm.ValidityPeriodToGsmByte(TimeSpan.FromDays(35)));
		// Each character becomes its code in hex, A as 41 and Å as C5: two digits each here, four
		// each in the wide form.
		Assert.Equal("41C5", OzCommonStrings.ToHexString("A\u00C5"));
		Assert.Equal("004100C5", OzCommonStrings.ToWideHexString("A\u00C5"));
	}
}
