// Stand-in for the Madar SOAP/HTTP SMS web service the MadarWS driver (ozDrvMadarWS) sends through (RPC/encoded
// SOAP 1.1 at any path): Login checks its one account and opens a session (a new session key),
// SendSMSToPhones needs an open session and prints an outbox line per accepted number (the phones
// split at ',' or ';'), Logoff closes the session.
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;

namespace SmsCenter
{
	public class MadarProvider : Provider
	{
		/// <summary>
		/// This stub accepts only this one fixed account, whereas the real service checks logins
		/// against its own users.
		/// </summary>
		public const string Username = "madaruser";
		public const string Password = "madarpass";
		const string FullName = "Madar test account";
		const int UserId = 7;
		readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
		/// <summary>The outbox lines of the accepted messages.</summary>
		public readonly List<string> Accepted = new List<string>();

		public override void Handle(HttpListenerContext context, string body)
		{
			var doc = new XmlDocument();
			doc.LoadXml(body);
			XmlElement call = EmxProvider.Find(doc.DocumentElement, "Body");
			call = call == null ? null : call.FirstChild as XmlElement;
			string op = call == null ? "" : call.LocalName;
			string result;
			if (op == "Login")
			{
				bool ok = EmxProvider.Text(call, "username") == Username && EmxProvider.Text(call, "password") == Password;
				string sk = ok ? Guid.NewGuid().ToString("N") : "";
				if (ok)
					lock (sessions) sessions[sk] = Username;
				Console.WriteLine("login " + EmxProvider.Text(call, "username") + (ok ? " session " + sk : " refused"));
				result = Value("return", "boolean", ok ? "true" : "false") + Value("sk", "string", sk)
					+ Value("fn", "string", ok ? FullName : "") + Value("uid", "int", ok ? UserId.ToString() : "0");
			}
			else if (op == "SendSMSToPhones")
			{
				string user, text = EmxProvider.Text(call, "message");
				bool any = false;
				lock (sessions) sessions.TryGetValue(EmxProvider.Text(call, "sk"), out user);
				if (user != null && text.Length > 0)
					foreach (string phone in EmxProvider.Text(call, "phones").Split(',', ';'))
						if (EmxProvider.IsNumber(phone.Trim()))
						{
							any = true;
							Store("madar id=" + NewId() + " user=" + user + " from=" + EmxProvider.Text(call, "sender") + " to=" + phone.Trim() + " text=" + text);
						}
				if (user == null)
					Console.WriteLine("send refused: no open session");
				result = Value("return", "boolean", any ? "true" : "false");
			}
			else if (op == "Logoff")
			{
				lock (sessions) sessions.Remove(EmxProvider.Text(call, "sk"));
				Console.WriteLine("logoff " + EmxProvider.Text(call, "sk"));
				result = "";
			}
			else
			{
				Answer(context, 500, "text/xml; charset=utf-8", EmxProvider.Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>Unknown operation "
					+ EmxProvider.Escape(op) + "</faultstring></soap:Fault>"));
				return;
			}
			Answer(context, 200, "text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\""
				+ " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">"
				+ "<ns1:" + op + "Response xmlns:ns1=\"urn:SSMSIntf-ISSMSService\">" + result + "</ns1:" + op + "Response></soap:Body></soap:Envelope>");
		}

		static string Value(string name, string type, string value)
		{
			return "<" + name + " xsi:type=\"xsd:" + type + "\">" + EmxProvider.Escape(value) + "</" + name + ">";
		}

		void Store(string line)
		{
			lock (Accepted)
				Accepted.Add(line);
			Outbox(line);
		}
	}
}
