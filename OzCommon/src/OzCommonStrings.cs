using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Web;

namespace OzCommon
{
	public static class OzCommonStrings
	{
		public enum CharsetInfo { Encoder };

		public static readonly string FileSep = Path.DirectorySeparatorChar.ToString();
		public static readonly string Eol = Environment.NewLine;

		/// <summary>
		/// Appends s count times.
		/// </summary>
		public static void StreamMakeString(string s, int count, StringBuilder dest)
		{
			for (int i = 0; i < count; i++)
				dest.Append(s);
		}

		/// <summary>
		/// Appends s and then pad until width characters are written.
		/// </summary>
		public static void StreamWriteTailPadded(string s, string pad, int width, StringBuilder dest)
		{
			if (s == null)
				s = "";
			dest.Append(s);
			for (int i = s.Length; i < width; i += pad.Length)
				dest.Append(pad);
		}

		/// <summary>
		/// Two hex digits per character (more for characters above 0xFF).
		/// </summary>
		public static string ToHexString(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s ?? "")
				sb.Append(((int)c).ToString("X2"));
			return sb.ToString();
		}

		public static string ToHexString(byte b)
		{
			return b.ToString("X2");
		}

		/// <summary>
		/// Four hex digits (UCS-2) per character.
		/// </summary>
		public static string ToWideHexString(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s ?? "")
				sb.Append(((int)c).ToString("X4"));
			return sb.ToString();
		}

		public static string UrlEncode(string s, Encoding encoding)
		{
			return HttpUtility.UrlEncode(s ?? "", encoding);
		}

		/// <summary>
		/// One byte per character (the low byte).
		/// </summary>
		public static byte[] StringToByteArray(string s)
		{
			byte[] bytes = new byte[s.Length];
			for (int i = 0; i < s.Length; i++)
				bytes[i] = (byte)s[i];
			return bytes;
		}

		/// <summary>
		/// The names of the charsets this runtime can encode.
		/// </summary>
		public static ArrayList CharsetNames(CharsetInfo info)
		{
			ArrayList names = new ArrayList();
			foreach (EncodingInfo encoding in Encoding.GetEncodings())
			{
				if (!names.Contains(encoding.Name))
					names.Add(encoding.Name);
			}
			return names;
		}
	}

	public static class OzCommonDate
	{
		static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

		public static DateTime UnixToDateTime(double unixt)
		{
			return epoch.AddSeconds(unixt);
		}

		/// <summary>
		/// Whole seconds since epoch, fraction truncated. No time-zone conversion is applied to dt.
		/// </summary>
		public static long DateTimeToUnix(DateTime dt)
		{
			return (long)(dt - epoch).TotalSeconds;
		}
	}

	public static class OzCommonGsm
	{
		/// <summary>
		/// GSM 03.40 relative validity period octet: the smallest period not shorter than vp
		/// (0-143: 5 minute steps up to 12 hours, 144-167: 30 minute steps up to 24 hours,
		/// 168-196: days up to 30, 197-255: weeks up to 63).
		/// </summary>
		public static byte ValidityPeriodToGsmByte(TimeSpan vp)
		{
			double minutes = Math.Ceiling(vp.TotalMinutes);
			double days = Math.Ceiling(vp.TotalDays);
			if (minutes <= 5)
				return 0;
			if (minutes <= 12 * 60)
				return (byte)(Math.Ceiling(minutes / 5) - 1);
			if (minutes <= 24 * 60)
				return (byte)(143 + Math.Ceiling((minutes - 12 * 60) / 30));
			if (days <= 30)
				return (byte)(166 + Math.Max(days, 2));
			return (byte)Math.Min(192 + Math.Ceiling(vp.TotalDays / 7), 255);
		}
	}
}
