using System;
using System.Linq;
using OzSnmpLibrary;
using Xunit;

// Datagrams as Debian's snmptrap sends them (captured), and hand-made ones for what it never sends.
public class OzSnmpLibraryTests
{
	static SnmpTrap Trap(string hex)
	{
		return new SnmpTrap(Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray());
	}

	[Fact]
	public void V1TrapWithLongLengthsAndEveryValueType()
	{
		// snmptrap -v 1 -c public HOST 1.3.6.1.4.1.8072.2.3 127.0.0.1 6 1 12345 E.2.1 i -5 E.2.2 s hello E.2.3 o 1.3.6.1.2.1
		//   E.2.4 a 10.1.2.3 E.2.5 c 4294967295 E.2.6 u 7 E.2.7 t 100 E.2.8 x 0102 E.2.9 n ''
		SnmpTrap t = Trap("3081dd02010004067075626c6963a481cf06092b06010401bf08020340047f000001020106020101430230393081b13010060b2b06010401bf08020302010201fb3014060b2b06010401bf0802030202040568656c6c6f3014060b2b06010401bf080203020306052b060102013013060b2b06010401bf080203020440040a0102033014060b2b06010401bf0802030205410500ffffffff3010060b2b06010401bf08020302064201073010060b2b06010401bf08020302074301643011060b2b06010401bf080203020804020102300f060b2b06010401bf08020302090500");
		Assert.Equal(new object[] { 1, "1.3.6.1.4.1.8072.2.3", "127.0.0.1", "6", "1", 12345L },
			new object[] { t.GetVersion(), t.GetOid(), t.GetAgentAddress(), t.GetGtc(), t.GetStc(), t.GetTimeStamp() });
		Assert.Equal(new[] { "-5", "hello", "1.3.6.1.2.1", "10.1.2.3", "4294967295", "7", "100", "\u0001\u0002", "" },
			Enumerable.Range(1, 9).Select(i => t.GetValue("1.3.6.1.4.1.8072.2.3.2." + i)));
		Assert.StartsWith("1.3.6.1.4.1.8072.2.3.2.1 = -5" + Environment.NewLine + "1.3.6.1.4.1.8072.2.3.2.2 = hello", t.GetVarList());
		// Opaque, by hand
		Assert.Equal("01-02", Trap("3025020100040170A41D06012B40047F0000010201060201014301053009300706012B44020102").GetValue("1.3"));
	}

	[Fact]
	public void V2cTrapTakesOidTimeAndCodesFromItsVarbinds()
	{
		// snmptrap -v 2c -c public HOST 4321 1.3.6.1.4.1.8072.2.3.0.1 E.2.1 i 42 E.2.10 C 18446744073709551615
		SnmpTrap t = Trap("307202010104067075626c6963a765020417c6f4820201000201003057300e06082b06010201010300430210e13019060a2b060106030101040100060b2b06010401bf08020300013010060b2b06010401bf080203020102012a3018060b2b06010401bf080203020a460900ffffffffffffffff");
		Assert.Equal(new object[] { 2, "1.3.6.1.4.1.8072.2.3.0.1", "", "6", "1", 4321L, "42", "18446744073709551615" },
			new object[] { t.GetVersion(), t.GetOid(), t.GetAgentAddress(), t.GetGtc(), t.GetStc(), t.GetTimeStamp(), t.GetValue("1.3.6.1.4.1.8072.2.3.2.1"), t.GetValue("1.3.6.1.4.1.8072.2.3.2.10") });
		Assert.False(t.ContainsKey("1.3.6.1.4.1.8072.2.3.2.2"));
		Assert.Null(t.GetValue("1.3.6.1.4.1.8072.2.3.2.2"));
		// snmptrap -v 2c -c public HOST 0 1.3.6.1.6.3.1.1.5.4 (linkUp: generic trap 3)
		SnmpTrap linkUp = Trap("304302010104067075626c6963a73602041c8e8a0e0201000201003028300d06082b060102010103004301003017060a2b06010603010104010006092b0601060301010504");
		Assert.Equal(new[] { "3", "0" }, new[] { linkUp.GetGtc(), linkUp.GetStc() });
	}

	[Theory]
	[InlineData("3006020100040161")]	// ends before the PDU
	[InlineData("3008020100040161A400")]	// v1 PDU without its fields
	[InlineData("300a020100040161A2020500")]	// not a trap (a response PDU)
	[InlineData("3081ff020100")]	// longer than the datagram
	[InlineData("300902010004016130020500")]	// a sequence where the PDU should be
	public void MalformedDatagramIsAFormatException(string hex)
	{
		Assert.Throws<FormatException>(() => Trap(hex));
	}
}
