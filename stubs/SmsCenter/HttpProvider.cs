// Stand-in for a plain HTTP SMS centre, as the HTTP client driver (dordeTia) sends to it: GET or POST of
// form fields to any path (e.g. /send.cgi). Text messages: receiver, sender, msg, id; binary ones:
// receiver, sender, udh, ud, dcs, PID in hex. Values are decoded in the charset named by the
// Content-Type or by a "charset" field, else UTF-8. Answers "OK id=N", or 400 "ERROR reason".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace SmsCenter
{
	public class HttpProvider : Provider
	{
		public readonly List<Dictionary<string, string>> Stored = new List<Dictionary<string, string>>();

		public override void Handle(HttpListenerContext context, string body)
		{
			string raw = context.Request.HttpMethod == "POST" ? body : context.Request.RawUrl.Contains("?") ? context.Request.RawUrl.Substring(context.Request.RawUrl.IndexOf('?') + 1) : "";
			Match charset = Regex.Match(context.Request.ContentType ?? "", "charset=([^;]+)");
			Dictionary<string, string> fields = Parse(raw, Encoding.ASCII);
			Encoding encoding = Encoding.GetEncoding(charset.Success ? charset.Groups[1].Value.Trim('"', ' ') : fields.ContainsKey("charset") ? fields["charset"] : "utf-8");
			fields = Parse(raw, encoding);
			string error = Check(fields);
			if (error != null)
			{
				Answer(context, 400, "text/plain", "ERROR " + error);
				return;
			}
			fields["method"] = context.Request.HttpMethod;
			fields["stored"] = NewId();
			lock (Stored)
				Stored.Add(fields);
			Outbox(string.Join(" ", fields.Select(f => f.Key + "=" + f.Value)));
			Answer(context, 200, "text/plain", "OK id=" + fields["stored"]);
		}

		static Dictionary<string, string> Parse(string raw, Encoding encoding)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string pair in raw.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split(new[] { '=' }, 2);
				byte[] bytes = Encoding.ASCII.GetBytes(kv.Length > 1 ? kv[1] : "");
				fields[kv[0]] = encoding.GetString(WebUtility.UrlDecodeToBytes(bytes, 0, bytes.Length));
			}
			return fields;
		}

		/// <summary>
		/// Checks the fields; a binary message's user data is decoded by its DCS into "text".
		/// </summary>
		static string Check(Dictionary<string, string> fields)
		{
			string receiver;
			if (!fields.TryGetValue("receiver", out receiver) || receiver == "")
				return "missing receiver";
			if (!Regex.IsMatch(receiver, @"^\+?[0-9]{3,20}$"))
				return "invalid receiver " + receiver;
			if (fields.ContainsKey("ud"))
			{
				byte[] ud, dcs;
				if (!TryHex(fields["ud"], out ud) || !TryHex(fields.ContainsKey("dcs") ? fields["dcs"] : "", out dcs) || dcs.Length == 0)
					return "invalid ud or dcs";
				// $dcsHEX is the hex of the DCS's decimal text ("8" gives "38").
				string dcsText = Encoding.ASCII.GetString(dcs);
				int coding = dcsText.All(char.IsDigit) ? int.Parse(dcsText) : dcs[0];
				fields["text"] = (coding & 0x0C) == 0x08 ? Encoding.BigEndianUnicode.GetString(ud) : Encoding.GetEncoding("iso-8859-1").GetString(ud);
			}
			else if (!fields.ContainsKey("msg") || fields["msg"] == "")
				return "empty message";
			return null;
		}

		static bool TryHex(string hex, out byte[] bytes)
		{
			bytes = null;
			if (hex.Length % 2 != 0 || !Regex.IsMatch(hex, "^[0-9A-Fa-f]*$"))
				return false;
			bytes = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
			return true;
		}
	}
}
