using System;
using System.Collections.Generic;

namespace FenreLin.Net
{
	/// <summary>
	/// One PDU as a text line, as the virtual serial port carries it: name=value pairs joined by
	/// '&amp;', names and values URL-escaped, e.g. "id=7&amp;cmd=AT%2BCSQ".
	/// </summary>
	public class OzPDULineProtocol
	{
		public Dictionary<string, string> Parameters { get; private set; }

		public OzPDULineProtocol()
		{
			Parameters = new Dictionary<string, string>();
		}

		public OzDataString Encode()
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> p in Parameters)
			{
				pairs.Add(Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value));
			}
			return new OzDataString(string.Join("&", pairs));
		}

		/// <summary>
		/// False, with no parameters left, for an empty line or a pair without a name.
		/// </summary>
		public bool Decode(string line)
		{
			Parameters.Clear();
			line = line.TrimEnd('\r', '\n');
			if (line.Length == 0)
				return false;
			foreach (string pair in line.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq <= 0)
				{
					Parameters.Clear();
					return false;
				}
				Parameters[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
			return true;
		}
	}
}
