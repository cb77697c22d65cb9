/*
 * A Hashtable whose entries persist as text lines and can also be filled from a query string. Load
 * and FromUnparsedParams add to or overwrite entries already present and never clear the table.
 * Load and Save report failure through their return value and errorMessage instead of throwing.
 * Values written by Save come back from Load as strings.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace OzCommon
{
	/// <summary>
	/// Settings table: keys compare without case. Load/Save use one NAME=value line per entry,
	/// NAME upper-cased, split at the first '=', with \ CR LF written as \\ \r \n.
	/// </summary>
	[Serializable]
	public class ozHashtable : Hashtable
	{
		public ozHashtable()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		protected ozHashtable(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public bool Load(string fileName, out string errorMessage)
		{
			errorMessage = "";
			try
			{
				foreach (string line in File.ReadAllLines(fileName, Encoding.UTF8))
				{
					int sep = line.IndexOf('=');
					// Skips lines without '=' and lines starting with '=', which would give an
					// empty name.
					if (sep <= 0)
						continue;
					// When a name appears twice, the later line wins.
					this[line.Substring(0, sep).ToUpperInvariant()] = Unescape(line.Substring(sep + 1));
				}
				return true;
			}
			catch (Exception e)
			{
				// Entries read before the failure stay in the table.
				errorMessage = e.Message;
				return false;
			}
		}

		public bool Save(string fileName, out string errorMessage)
		{
			errorMessage = "";
			try
			{
				ArrayList keys = new ArrayList();
				foreach (object key in Keys)
				{
					// Skips the OzValueProperties results that OzValueValidator.CheckValue stores
					// under NAME_PROPERTIES.
					if (!(this[key] is OzValueProperties))
						keys.Add(Convert.ToString(key));
				}
				// Sorting makes the file's line order independent of the hash order.
				keys.Sort(StringComparer.OrdinalIgnoreCase);
				StringBuilder sb = new StringBuilder();
				foreach (string key in keys)
					sb.Append(key.ToUpperInvariant()).Append('=').Append(Escape(Convert.ToString(this[key]))).Append('\n');
				File.WriteAllText(fileName, sb.ToString(), new UTF8Encoding(false));
				return true;
			}
			catch (Exception e)
			{
				errorMessage = e.Message;
				return false;
			}
		}

		/// <summary>
		/// Adds the pairs of a query string such as "a=b&amp;c=d".
		/// </summary>
		public void FromUnparsedParams(string unparsedParams)
		{
			foreach (string pair in unparsedParams.Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int sep = pair.IndexOf('=');
				// '+' is turned into a space before unescaping, so "%2B" still yields '+'. For
				// example "x+y%2B" becomes "x y+". A pair without '=' gets an empty value. Keys
				// are neither unescaped nor upper-cased.
				string value = (sep < 0) ? "" : Uri.UnescapeDataString(pair.Substring(sep + 1).Replace('+', ' '));
				this[(sep < 0) ? pair : pair.Substring(0, sep)] = value;
			}
		}

		static string Escape(string value)
		{
			// The backslash is doubled first, so the backslashes added for CR and LF are not
			// doubled again.
			return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		static string Unescape(string value)
		{
			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				// A backslash at the very end is kept as is. Any other escaped character loses its
				// backslash, so "\\" gives "\" and "\x" gives "x".
				if (c == '\\' && i + 1 < value.Length)
				{
					c = value[++i];
					if (c == 'r')
						c = '\r';
					else if (c == 'n')
						c = '\n';
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
