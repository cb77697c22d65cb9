using System;
using System.IO;
using System.Text;

namespace Examples
{
	/// <summary>
	/// ozWBXML: XML documents to WBXML files and back.
	/// </summary>
	static class WbxmlExamples
	{
		/// <summary>
		/// wbxml FILE.xml...: each document is encoded to NAME.wbxml (in the current folder), that
		/// file is decoded to NAME.decoded.xml, and the result is compared with the document as the
		/// library writes it back (XML2XML). A document with errors is reported and not encoded.
		/// </summary>
		public static int Wbxml(string[] args)
		{
			int failed = 0;
			for (int i = 1; i < args.Length; i++)
			{
				string name = Path.GetFileNameWithoutExtension(args[i]);
				string xml = File.ReadAllText(args[i]);
				string[] errors = null;
				string wbxml = ozWBXML.ozWBXML.XML2WBXML(xml, ref errors);
				Console.WriteLine(args[i] + ":");
				if (errors != null)
				{
					foreach (string error in errors) Console.WriteLine("  error: " + error);
					Console.WriteLine("  not encoded");
					failed++;
					continue;
				}
				File.WriteAllBytes(name + ".wbxml", ToBytes(wbxml));
				Console.WriteLine("  " + name + ".wbxml, " + wbxml.Length + " bytes: " + Hex(wbxml));

				string decoded = ozWBXML.ozWBXML.WBXML2XML(FromBytes(File.ReadAllBytes(name + ".wbxml")), "\n", ref errors);
				File.WriteAllText(name + ".decoded.xml", decoded);
				if (errors != null)
				{
					foreach (string error in errors) Console.WriteLine("  decode error: " + error);
					failed++;
					continue;
				}
				string normalised = ozWBXML.ozWBXML.XML2XML(xml, "\n", ref errors);
				bool same = decoded == normalised;
				Console.WriteLine("  " + name + ".decoded.xml: " + (same ? "the same XML" : "differs"));
				Console.Write(decoded);
				if (!same) failed++;
			}
			return failed == 0 ? 0 : 1;
		}

		// A WBXML string holds one char per byte
		public static byte[] ToBytes(string wbxml)
		{
			byte[] bytes = new byte[wbxml.Length];
			for (int i = 0; i < wbxml.Length; i++) bytes[i] = (byte)wbxml[i];
			return bytes;
		}

		public static string FromBytes(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in bytes) sb.Append((char)b);
			return sb.ToString();
		}

		public static string Hex(string wbxml)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in wbxml) sb.Append(((int)c).ToString("X2")).Append(' ');
			return sb.ToString().TrimEnd();
		}
	}
}
