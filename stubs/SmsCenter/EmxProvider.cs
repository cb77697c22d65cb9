// Stand-in for the EMX SOAP service the CybeRio driver (ozDrvCybeRio) sends through: it answers SendSMS
// (body element sendSmsRequest) for its one account, gives each message part an id, prints an outbox
// line per part, answers SendSMSResponse, and then posts a delivery notification per part to
// CALLBACK-URL (the driver's tListenUrl): delivered (sendStatus 3), or failed (4) for a destination
// ending in 9.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace SmsCenter
{
	public class EmxProvider : Provider
	{
		/// <summary>
		/// The stub accepts only this one fixed set of username, password, customer id and service
		/// id, whereas the real service checks requests against its own accounts.
		/// </summary>
		public const string Username = "emxuser";
		public const string Password = "emxpass";
		public const string CustomerId = "100";
		public const string ServiceId = "10";
		const string Mt = "http://www.infracast.com/schemas/managedtext/v10_2";
		const string Emx = "http://www.infracast.com/schemas/emx/v10_2";
		/// <summary>The outbox lines of the accepted messages.</summary>
		public readonly List<string> Accepted = new List<string>();

		public override void Handle(HttpListenerContext context, string body)
		{
			var doc = new XmlDocument();
			doc.LoadXml(body);
			XmlElement request = Find(doc.DocumentElement, "sendSmsRequest");
			if (request == null)
			{
				Answer(context, 500, "text/xml; charset=utf-8", Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>Unknown request</faultstring></soap:Fault>"));
				return;
			}
			bool known = Text(request, "username") == Username && Text(request, "password") == Password
				&& Text(request, "customerId") == CustomerId && Text(request, "serviceId") == ServiceId;
			var results = new StringBuilder();
			var accepted = new List<string[]>();
			foreach (XmlNode node in request.ChildNodes)
			{
				var part = node as XmlElement;
				if (part == null || part.LocalName != "txSmsMessageDetails")
					continue;
				string to = Text(part, "numericDestination"), id = "0";
				XmlElement originator = Find(part, "smsMmsOriginator");
				string status = Status(0, "OK", "Accepted");
				if (!known)
					status = Status(-1, "AUTH", "Invalid credentials");
				else if (!IsNumber(to))
					status = Status(-2, "DEST", "Invalid destination");
				else
				{
					id = NewId();
					accepted.Add(new[] { id, to, Text(part, "custMessageId"), Text(part, "custMessageRef") });
					Store("emx id=" + id + " from=" + (originator == null ? "" : Text(originator, "internationalPhoneNumber")) + " to=" + to
						+ " ref=" + Text(part, "custMessageRef") + " text=" + Text(part, "messageText"));
				}
				results.Append("<emx:txSmsMessageResult><mt:mtMessageId>" + id + "</mt:mtMessageId>" + status
					+ "<mt:custMessageId>" + Escape(Text(part, "custMessageId")) + "</mt:custMessageId><mt:custMessageRef>"
					+ Escape(Text(part, "custMessageRef")) + "</mt:custMessageRef></emx:txSmsMessageResult>");
			}
			Answer(context, 200, "text/xml; charset=utf-8", Envelope("<mt:SendSMSResponse xmlns:mt=\"" + Mt + "\" xmlns:emx=\"" + Emx + "\">"
				+ (known ? Status(0, "OK", "Request processed") : Status(-1, "AUTH", "Invalid credentials")) + results + "</mt:SendSMSResponse>"));
			if (CallbackUrl != null && accepted.Count > 0)
				new Thread(() => Notify(accepted)) { IsBackground = true }.Start();
		}

		void Notify(List<string[]> parts)
		{
			Thread.Sleep(200);
			foreach (string[] part in parts)
			{
				// The stub decides whether a part failed only by whether its destination ends in
				// 9, after a fixed 200 ms wait, whereas a real centre reports the delivery outcome
				// the network actually saw.
				bool failed = part[1].EndsWith("9");
				string notification = "<ReceiveSMSNotification xmlns=\"" + Emx + "\"><sendSMSNotification><txtMessageStatus xmlns=\"" + Mt + "\">"
					+ "<mtMessageId>" + part[0] + "</mtMessageId><custMessageId>" + Escape(part[2]) + "</custMessageId><custMessageRef>" + Escape(part[3])
					+ "</custMessageRef><numericDestination>" + part[1] + "</numericDestination><sendStatus>" + (failed ? "4" : "3")
					+ "</sendStatus><deliveryStatus>" + (failed ? "UNDELIVERABLE" : "DELIVERED") + "</deliveryStatus></txtMessageStatus></sendSMSNotification></ReceiveSMSNotification>";
				try
				{
					Post(CallbackUrl, "text/xml; charset=utf-8", Envelope(notification),
						new Dictionary<string, string> { { "SOAPAction", "\"http://api.managedtext.com/EmxServices/ReceiveSMSNotification\"" } });
					Console.WriteLine("notified " + part[0] + (failed ? " failed" : " delivered"));
				}
				catch (Exception e)
				{
					Console.WriteLine("notification of " + part[0] + " failed: " + e.Message);
				}
			}
		}

		static string Status(int value, string code, string text)
		{
			return "<mt:status><value>" + value + "</value><code>" + code + "</code><text>" + text + "</text></mt:status>";
		}

		public static string Envelope(string body)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
				+ body + "</soap:Body></soap:Envelope>";
		}

		public static XmlElement Find(XmlElement parent, string localName)
		{
			foreach (XmlNode node in parent.GetElementsByTagName("*"))
				if (node.LocalName == localName)
					return (XmlElement)node;
			return null;
		}

		public static string Text(XmlElement parent, string localName)
		{
			foreach (XmlNode node in parent.ChildNodes)
				if (node is XmlElement && node.LocalName == localName)
					return node.InnerText;
			return "";
		}

		public static bool IsNumber(string number)
		{
			string digits = number.StartsWith("+") ? number.Substring(1) : number;
			if (digits.Length == 0)
				return false;
			foreach (char c in digits)
				if (c < '0' || c > '9')
					return false;
			return true;
		}

		public static string Escape(string text)
		{
			return SecurityElement.Escape(text);
		}

		/// <summary>
		/// Accepted parts are only recorded and printed, and no message reaches a handset, unlike
		/// with the real service.
		/// </summary>
		void Store(string line)
		{
			lock (Accepted)
				Accepted.Add(line);
			Outbox(line);
		}
	}
}
