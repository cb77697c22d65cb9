/*
 * Tests the ozWBXML converters by encoding the example documents to WBXML, checking the bytes as
 * hex, decoding them back and comparing with the normalized source XML. WBXML travels as a string
 * holding one byte per char, which Hex and Chars turn to and from spaced hex text. Other cases
 * hand-build WBXML to test UTF-8 text, the string table and code pages, or feed broken XML and
 * expect an empty result plus error messages. Data loads every sample from the repository's
 * examples folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Wbxml = ozWBXML.ozWBXML;

public class ozWBXMLTests
{
    static string Data(string name)
    {
        // The search starts from the directory of the built test assembly, so the samples are
        // found wherever the tests run from.
        string dir = Path.GetDirectoryName(typeof(ozWBXMLTests).Assembly.Location);
        // Climbs one parent per pass and stops at the first ancestor that contains an examples
        // directory.
        while (!Directory.Exists(Path.Combine(dir, "examples")))
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        return File.ReadAllText(Path.Combine(dir, "examples", "Examples", "data", name));
    }

    static string Hex(string wbxml)
    {
        // Writes each char code as two uppercase hex digits, joined by single spaces; chars 0x03
        // and 0x6A give "03 6A".
        return string.Join(" ", wbxml.Select(c => ((int)c).ToString("X2")));
    }

    static string Chars(string hex)
    {
        // Inverse of Hex: the input must use single spaces, and each token becomes one char, so
        // "41 42" gives "AB".
        return new string(hex.Split(' ').Select(h => (char)Convert.ToInt32(h, 16)).ToArray());
    }

    // Header (version, public id, UTF-8, empty string table), then tokens of the public tables:
    // OTA ADDRESS/BEARER=GPRS, provisioning version=1.0 and type=NAPDEF, the switch to page 1 for
    // type=APPLICATION, WV xmlns prefix token with the inline rest, and the value Inband as EXT_T_0
    [Theory]
    [InlineData("ota-settings.xml", "01 01 6A 00 45 C6 06 01 87 12 49 01")]
    [InlineData("syncml-settings.xml", "01 01 6A 00 55 58 03 31 2E 30 00 01")]
    [InlineData("oma-provisioning.xml", "03 0B 6A 00 C5 46 01 C6 55 01", "C6 00 01 55 01", "87 00 01 33 06 91 92 90 91 93 01 C6 59")]
    [InlineData("wv-message.xml", "03 01 6A 00 C9 05 03 31 2E 31 00 01 6D 6E 70 80 11 01", "F3 07 03 31 2E 31 00 01 00 06 57")]
    public void Document_EncodesToWbxmlAndDecodesToTheSameXml(string file, string start, params string[] parts)
    {
        string xml = Data(file);
        // Starts as null; the asserts below expect a successful conversion to leave it null.
        string[] errors = null;
        string wbxml = Wbxml.XML2WBXML(xml, ref errors);
        Assert.Null(errors);
        string hex = Hex(wbxml);
        // The header and first tokens must match exactly, but each extra part only has to appear
        // somewhere in the hex, in any order.
        Assert.StartsWith(start, hex);
        foreach (string part in parts) Assert.Contains(part, hex);

        string decoded = Wbxml.WBXML2XML(wbxml, "\n", ref errors);
        Assert.Null(errors);
        // Compares against XML2XML of the source, not the raw file, so the sample's layout and
        // whitespace need not match the decoder's output.
        Assert.Equal(Wbxml.XML2XML(xml, "\n", ref errors), decoded);
        Assert.Null(errors);
    }

    // A URL with a query keeps its ampersand escaped in the XML: in an OTA PARM and URL value, a
    // SyncML leaf and a provisioning parm
    [Theory]
    [InlineData("ota-settings.xml", "http://wap.example.org/start\"", "http://wap.example.org/start?a=1&amp;b=2\"")]
    [InlineData("ota-settings.xml", "http://wap.example.org/\"", "http://wap.example.org/?a=1&amp;b=2\"")]
    [InlineData("syncml-settings.xml", "http://sync.example.org/sync<", "http://sync.example.org/sync?a=1&amp;b=2<")]
    [InlineData("oma-provisioning.xml", "http://www.example.org/\"", "http://www.example.org/?a=1&amp;b=2\"")]
    public void ValueWithAnAmpersand_IsWrittenBackEscaped(string file, string value, string escaped)
    {
        string[] errors = null;
        // The trailing quote or '<' in the search text ties the replacement to the end of an
        // attribute value or of element text.
        string wbxml = Wbxml.XML2WBXML(Data(file).Replace(value, escaped), ref errors);
        Assert.Null(errors);
        Assert.Contains(escaped, Wbxml.WBXML2XML(wbxml, "\n", ref errors));
        Assert.Null(errors);
    }

    // XML attributes come in any order: a parm's value before its name encodes the same
    [Fact]
    public void ParmWithItsValueBeforeItsName_EncodesTheSame()
    {
        string[] errors = null, swappedErrors = null;
        string xml = Data("oma-provisioning.xml");
        string wbxml = Wbxml.XML2WBXML(xml, ref errors);
        // Both orders must produce byte-identical WBXML; only the swapped run's errors are
        // checked.
        Assert.Equal(wbxml, Wbxml.XML2WBXML(xml.Replace("name=\"NAME\" value=\"Browser\"", "value=\"Browser\" name=\"NAME\""), ref swappedErrors));
        Assert.Null(swappedErrors);
    }

    [Fact]
    public void ErrorsInSemanticsOrAgainstTheDtd_AreReportedAndNothingIsEncoded()
    {
        // The same array is passed to every call below, so each assert reads the messages from the
        // most recent call.
        string[] errors = null;
        Assert.Equal("", Wbxml.XML2WBXML(Data("ota-semantic-error.xml"), ref errors));
        // Assert.Single also requires exactly one message for this input.
        Assert.Contains("mandatory PARM (CSD_DIALSTRING)", Assert.Single(errors));

        string prov = Data("oma-provisioning.xml").Replace("type=\"NAPAUTHINFO\"", "type=\"NAPAUTH\"");
        Assert.Equal("", Wbxml.XML2WBXML(prov, ref errors));
        Assert.Contains("unsupported attribute value: NAPAUTH", errors[0]);

        string wv = Data("wv-message.xml").Replace("<ContentData>Hello Bob</ContentData>", "");
        Assert.Equal("", Wbxml.XML2WBXML(wv, ref errors));
        Assert.Contains("'SendMessage-Request' has incomplete content", errors[0]);

        Assert.Equal("", Wbxml.XML2WBXML("<si><indication/></si>", ref errors));
        Assert.Contains("Root element (si) is not supported!", errors[0]);
    }

    [Fact]
    public void InlineStringsAndStringTable_CarryUtf8Text()
    {
        // string table "1.1\0" referenced by version (45 83 00); value "Café" as UTF-8 inline string
        string wbxml = Chars("03 0B 6A 04 31 2E 31 00 C5 45 83 00 01 C6 55 01 87 07 06 03 43 61 66 C3 A9 00 01 01 01");
        string[] errors = null;
        // An empty line separator keeps the whole output on one line, so the substring check below
        // works.
        string xml = Wbxml.WBXML2XML(wbxml, "", ref errors);
        Assert.Null(errors);
        Assert.Contains("<wap-provisioningdoc version=\"1.1\"><characteristic type=\"NAPDEF\"><parm name=\"NAME\" value=\"Café\"/></characteristic>", xml);

        string again = Wbxml.XML2WBXML(xml, ref errors);
        Assert.Null(errors);
        // Re-encoding writes an empty string table and the version as an inline string (03 ... 00)
        // instead of a table reference; every byte after that matches the input.
        Assert.Equal("03 0B 6A 00 C5 45 03 31 2E 31 00 01 C6 55 01 87 07 06 03 43 61 66 C3 A9 00 01 01 01", Hex(again));
    }

    [Fact]
    public void UnknownTokenOnTheCurrentCodePage_IsReported()
    {
        // 0x55 is type=NAPDEF on page 0 but type=APPLICATION on page 1; 0x5A exists on page 0 only
        string[] errors = null;
        string xml = Wbxml.WBXML2XML(Chars("03 0B 6A 00 C5 46 01 C6 00 01 55 01 01 01"), "", ref errors);
        Assert.Null(errors);
        Assert.Contains("type=\"APPLICATION\"", xml);
        // Unlike the first call, this one is expected to fill errors with a message.
        Wbxml.WBXML2XML(Chars("03 0B 6A 00 C5 46 01 C6 00 01 5A 01 01 01"), "", ref errors);
        Assert.Contains("unsupported name of attribute type (5A)", errors[0]);
    }
}
