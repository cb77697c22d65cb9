// Stand-in for the InfoBlast SMS/MMS gateway (garviNia's InfoBlast template): POST /login gives a
// session id for the sha1 password, POST /send takes the form (or the multipart MMS with a base64
// file), checks the account, the hash key, the receiver and the type, and stores what it accepts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace SmsCenter
{
	public class InfoblastProvider : Provider
	{
		/// <summary>
		/// This stub accepts only this one fixed username and password pair, whereas the real
		/// gateway checks its own customer accounts.
		/// </summary>
		public Dictionary<string, string> Accounts = new Dictionary<string, string> { { "ibuser", "ibpass" } };
		public HashSet<string> Sessions = new HashSet<string>();
		public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public List<string> Messages = new List<string>();

		public static string Sha1(string text)
		{
			using (var sha1 = SHA1.Create())
				return BitConverter.ToString(sha1.ComputeHash(Encoding.ASCII.GetBytes(text))).Replace("-", "").ToLower();
		}

		public static Dictionary<string, string> Form(string body)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
			{
				int index = pair.IndexOf('=');
				if (index > 0)
					form[WebUtility.UrlDecode(pair.Substring(0, index))] = WebUtility.UrlDecode(pair.Substring(index + 1));
			}
			return form;
		}

		private static string Fail(int code, string desc)
		{
			return "<rsp status=\"fail\"><err returncode=\"" + code + "\" desc=\"" + desc + "\"/></rsp>";
		}

		public override void Handle(HttpListenerContext context, string body)
		{
			if (context.Request.HttpMethod != "POST")
			{
				Answer(context, 200, "text/xml", Fail(-6, "Invalid method"));
				return;
			}
			string file = null;
			if ((context.Request.ContentType ?? "").StartsWith("multipart/form-data"))
			{
				string[] parts = body.Split(new[] { "--boundsep" }, StringSplitOptions.None).Where(part => part.Contains("\r\n\r\n"))
					.Select(part => part.Substring(part.IndexOf("\r\n\r\n") + 4).Trim()).ToArray();
				body = parts.Length > 0 ? parts[0] : "";
				file = parts.Length > 1 ? parts[1] : null;
			}
			var form = Form(body);
			string user = form.ContainsKey("username") ? form["username"] : "";
			string password;
			if (!Accounts.TryGetValue(user, out password) || !form.ContainsKey("password") || form["password"] != Sha1(password))
			{
				Answer(context, 200, "text/xml", Fail(-2, "Login error"));
				return;
			}
			if (context.Request.Url.AbsolutePath.EndsWith("/login"))
			{
				string session = Guid.NewGuid().ToString("N");
				lock (Sessions) Sessions.Add(session);
				Answer(context, 200, "text/xml", "<rsp status=\"ok\"><sessionid>" + session + "</sessionid></rsp>");
				return;
			}
			string sessionId = context.Request.QueryString["sessionid"];
			string to = form.ContainsKey("to") ? form["to"] : "";
			string hashkey = form.ContainsKey("hashkey") ? form["hashkey"] : "";
			string msgtype = form.ContainsKey("msgtype") ? form["msgtype"] : "";
			int code = sessionId != null && !Sessions.Contains(sessionId) ? -2
				: hashkey != Sha1(user + password + to) && hashkey != Sha1(user + password + "+" + to) ? -3
				: to.Length == 0 ? -4
				: msgtype != "text" && msgtype != "voice" ? -5
				: msgtype == "voice" && file == null ? -1 : 1;
			if (code != 1)
			{
				string[] texts = { "", "Server error", "Login error", "Wrong hashkey", "No destination number", "Invalid msgtype" };
				Answer(context, 200, "text/xml", Fail(code, texts[-code]));
				return;
			}
			string stored = "";
			if (file != null)
			{
				byte[] data = Convert.FromBase64String(file);
				lock (Files) Files[form["filename"]] = data;
				stored = " file=" + form["filename"] + " (" + data.Length + " bytes)";
			}
			lock (Messages) Messages.Add(form["message"]);
			Outbox("infoblast " + msgtype + " to=" + to + " transcid=" + form["transcid"] + " message=" + form["message"] + stored);
			Answer(context, 200, "text/xml", "<rsp status=\"ok\">1</rsp>");
		}
	}
}
