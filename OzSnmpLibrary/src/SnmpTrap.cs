/*
 * Parses the whole datagram in the constructor with one position cursor, pos, shared by every
 * read. ReadHeader checks a tag and a length and returns where the value ends. ReadValue copies
 * that value and moves pos past it. A v1 trap carries its enterprise OID, agent address, trap
 * codes and time stamp as fields. For v2c these come from the variable bindings. Malformed input
 * throws, mostly FormatException, and leaves no object.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace OzSnmpLibrary
{
	/// <summary>
	/// Decodes an SNMP v1 Trap-PDU or an SNMP v2c SNMPv2-Trap-PDU datagram (BER encoded).
	/// </summary>
	public class SnmpTrap
	{
		private const string SysUpTimeOid = "1.3.6.1.2.1.1.3.0";
		private const string SnmpTrapOid = "1.3.6.1.6.3.1.1.4.1.0";
		private const string SnmpTrapAddressOid = "1.3.6.1.6.3.18.1.3.0";
		private const string SnmpTrapsOid = "1.3.6.1.6.3.1.1.5";

		/// <summary>
		/// The version number as sent on the wire: 0 for v1, 1 for v2c.
		/// </summary>
		private int version;
		private string community = "";
		private string oid = "";
		private string agentAddress = "";
		/// <summary>
		/// The generic and specific trap codes, kept as decimal strings. They stay empty for a v2c
		/// trap without a snmpTrapOID binding.
		/// </summary>
		private string gtc = "";
		private string stc = "";
		private long timeStamp;
		/// <summary>
		/// Bindings are kept in received order and may repeat a name. Lookups return the first
		/// match.
		/// </summary>
		private readonly List<KeyValuePair<string, string>> varList = new List<KeyValuePair<string, string>>();

		public SnmpTrap(byte[] datagram)
		{
			int pos = 0;
			// end is where the outer SEQUENCE says the message stops. It is checked against pos
			// once the PDU has been read.
			int end = ReadHeader(datagram, ref pos, 0x30);
			version = (int)ReadInteger(datagram, ref pos);
			community = Encoding.ASCII.GetString(ReadValue(datagram, ref pos, 0x04));
			// Peeks at the PDU tag without moving pos, because ReadHeader then checks and consumes
			// it.
			byte pduType = pos < datagram.Length ? datagram[pos] : (byte)0;
			if (version == 0 && pduType == 0xA4) {
				ReadHeader(datagram, ref pos, 0xA4);
				oid = DecodeOid(ReadValue(datagram, ref pos, 0x06));
				agentAddress = DecodeIpAddress(ReadValue(datagram, ref pos, 0x40));
				gtc = ReadInteger(datagram, ref pos).ToString();
				stc = ReadInteger(datagram, ref pos).ToString();
				// TimeTicks are unsigned, so the value is decoded without sign extension.
				timeStamp = (long)DecodeUnsigned(ReadValue(datagram, ref pos, 0x43));
				ReadVarBinds(datagram, ref pos);
			} else if (version == 1 && pduType == 0xA7) {
				ReadHeader(datagram, ref pos, 0xA7);
				ReadInteger(datagram, ref pos);	// request-id
				ReadInteger(datagram, ref pos);	// error-status
				ReadInteger(datagram, ref pos);	// error-index
				ReadVarBinds(datagram, ref pos);
				string value;
				// The value is the decimal string that DecodeValue produced for the binding.
				if (TryGetValue(SysUpTimeOid, out value))
					timeStamp = long.Parse(value);
				if (TryGetValue(SnmpTrapOid, out value))
					oid = value;
				if (TryGetValue(SnmpTrapAddressOid, out value))
					agentAddress = value;
				// RFC 3584 3.2: snmpTraps.N is generic trap N-1, anything else is enterprise specific (6)
				// with the last sub-identifier as specific code.
				int dot = oid.LastIndexOf('.');
				if (dot > 0) {
					string prefix = oid.Substring(0, dot);
					string last = oid.Substring(dot + 1);
					if (prefix == SnmpTrapsOid) {
						gtc = (int.Parse(last) - 1).ToString();
						stc = "0";
					} else {
						gtc = "6";
						stc = last;
					}
				}
			} else {
				throw new FormatException(string.Format("Not an SNMP trap: version {0}, PDU type 0x{1:X2}", version, pduType));
			}
			if (pos > end)
				throw new FormatException("SNMP message longer than its header says");
		}

		/// <summary>
		/// Maps the wire version to the SNMP version number, so 0 gives 1 and 1 gives 2.
		/// </summary>
		public int GetVersion() { return version == 0 ? 1 : 2; }
		public string GetCommunity() { return community; }
		public string GetOid() { return oid; }
		public string GetAgentAddress() { return agentAddress; }
		public string GetGtc() { return gtc; }
		public string GetStc() { return stc; }
		public long GetTimeStamp() { return timeStamp; }

		/// <summary>
		/// Gives one "OID = value" line per binding, in received order.
		/// </summary>
		public string GetVarList()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var pair in varList)
				sb.AppendLine(pair.Key + " = " + pair.Value);
			return sb.ToString();
		}

		public bool ContainsKey(string key)
		{
			string value;
			return TryGetValue(key, out value);
		}

		public string GetValue(string key)
		{
			string value;
			return TryGetValue(key, out value) ? value : null;
		}

		private bool TryGetValue(string key, out string value)
		{
			foreach (var pair in varList) {
				if (pair.Key == key) {
					value = pair.Value;
					return true;
				}
			}
			value = null;
			return false;
		}

		#region BER decoding
		private void ReadVarBinds(byte[] data, ref int pos)
		{
			int listEnd = ReadHeader(data, ref pos, 0x30);
			while (pos < listEnd) {
				// The end of each pair's SEQUENCE is not used. The pair is read as exactly one
				// name followed by one value.
				ReadHeader(data, ref pos, 0x30);
				string name = DecodeOid(ReadValue(data, ref pos, 0x06));
				// Any tag is read here. DecodeValue then rejects the types it does not know.
				byte tag = pos < data.Length ? data[pos] : (byte)0;
				byte[] value = ReadValue(data, ref pos, tag);
				varList.Add(new KeyValuePair<string, string>(name, DecodeValue(tag, value)));
			}
		}

		private static string DecodeValue(byte tag, byte[] value)
		{
			switch (tag) {
				case 0x02: return DecodeSigned(value).ToString();	// INTEGER
				case 0x04: return Encoding.UTF8.GetString(value);	// OCTET STRING
				case 0x05: return "";	// NULL
				case 0x06: return DecodeOid(value);	// OBJECT IDENTIFIER
				case 0x40: return DecodeIpAddress(value);	// IpAddress
				case 0x41:	// Counter32
				case 0x42:	// Gauge32
				case 0x43:	// TimeTicks
				case 0x46: return DecodeUnsigned(value).ToString();	// Counter64
				// Opaque bytes come out as dash-separated hex, such as "01-A2".
				case 0x44: return BitConverter.ToString(value);	// Opaque
				default: throw new FormatException(string.Format("Unknown SNMP value type 0x{0:X2}", tag));
			}
		}

		/// <summary>Reads a tag and its length; returns the position where the value ends.</summary>
		private static int ReadHeader(byte[] data, ref int pos, byte tag)
		{
			if (pos >= data.Length || data[pos] != tag)
				throw new FormatException(string.Format("Expected SNMP tag 0x{0:X2} at {1}", tag, pos));
			pos++;
			if (pos >= data.Length)
				throw new FormatException("SNMP datagram ends inside a length");
			int length = data[pos++];
			if ((length & 0x80) != 0) {
				int count = length & 0x7F;
				if (count == 0 || count > 4 || pos + count > data.Length)
					throw new FormatException("Bad SNMP length");
				length = 0;
				for (int i = 0; i < count; i++)
					length = (length << 8) | data[pos++];
			}
			if (length < 0 || pos + length > data.Length)
				throw new FormatException("SNMP value runs past the datagram");
			return pos + length;
		}

		private static byte[] ReadValue(byte[] data, ref int pos, byte tag)
		{
			int end = ReadHeader(data, ref pos, tag);
			byte[] value = new byte[end - pos];
			Array.Copy(data, pos, value, 0, value.Length);
			pos = end;
			return value;
		}

		private static long ReadInteger(byte[] data, ref int pos)
		{
			return DecodeSigned(ReadValue(data, ref pos, 0x02));
		}

		private static long DecodeSigned(byte[] value)
		{
			// Starting from -1 when the first byte's top bit is set extends the sign. For example,
			// FF 38 gives -200, and an empty value gives 0.
			long result = value.Length > 0 && (value[0] & 0x80) != 0 ? -1 : 0;
			foreach (byte b in value)
				result = (result << 8) | b;
			return result;
		}

		private static ulong DecodeUnsigned(byte[] value)
		{
			ulong result = 0;
			foreach (byte b in value)
				result = (result << 8) | b;
			return result;
		}

		private static string DecodeIpAddress(byte[] value)
		{
			if (value.Length != 4)
				throw new FormatException("IpAddress must have 4 bytes");
			return string.Join(".", Array.ConvertAll(value, b => b.ToString()));
		}

		private static string DecodeOid(byte[] value)
		{
			if (value.Length == 0)
				throw new FormatException("Empty OID");
			List<string> parts = new List<string>();
			long sub = 0;
			bool first = true;
			// Each sub-identifier is base 128, and a set top bit means more bytes follow. The
			// first one packs the first two arcs as 40*X+Y with X at most 2. For example, 0x2B is
			// 43, which gives "1.3", and 0x81 0x00 gives 128.
			foreach (byte b in value) {
				sub = (sub << 7) | (uint)(b & 0x7F);
				if ((b & 0x80) != 0)
					continue;
				if (first) {
					parts.Add(Math.Min(sub / 40, 2).ToString());
					parts.Add((sub - 40 * Math.Min(sub / 40, 2)).ToString());
					first = false;
				} else {
					parts.Add(sub.ToString());
				}
				sub = 0;
			}
			return string.Join(".", parts);
		}
		#endregion
	}
}
