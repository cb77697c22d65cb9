// Stand-in for the Parlay X SOAP SMS centres of the TelviVan and Sunrise (ozDrvSunrise) drivers: sendSms,
// and start/stopSmsNotification, for its one account. A request with HTTP Basic credentials is Sunrise's
// (its results are messageInfo OK/NOK); else the RequestSOAPHeader is checked: spId, and spPassword =
// MD5 hex of spId + password + timeStamp. Refusals are SOAP faults. Each accepted address gets an id and
// an outbox line. Delivery receipts are posted to the request's receiptRequest endpoint, else (Sunrise,
// when asked for) to CALLBACK-URL: failed for a number ending in 9, else delivered. "mo FROM TO TEXT"
// posts notifySmsReception, with a new linkid in a NotifySOAPHeader, to the endpoint registered by
// startSmsNotification for TO, else to the second URL of CALLBACK-URL ("RECEIPT-URL,MO-URL").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace SmsCenter
{
	public class ParlayXProvider : Provider
	{
		/// <summary>
		/// This stub accepts only this one fixed account, whereas a real centre checks the service
		/// provider against its own registrations.
		/// </summary>
		public const string Username = "spuser";
		public const string Password = "sppass";
		const string Common = "http://www.csapi.org/schema/parlayx/common/v2_1";
		const string Notification2 = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local";
		const string Notification3 = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local";
		/// <summary>The outbox lines of the accepted messages.</summary>
		public readonly List<string> Accepted = new List<string>();
		/// <summary>startSmsNotification registrations: activation number, endpoint, correlator.</summary>
		public readonly List<string[]> Registrations = new List<string[]>();

		public override void Handle(HttpListenerContext context, string body)
		{
			var doc = new XmlDocument();
			doc.LoadXml(body);
			XmlElement request = EmxProvider.Find(doc.DocumentElement, "Body")?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
			if (request == null)
			{
				Fault(context, "ServiceException", "SVC0001: Unknown request");
				return;
			}
			string auth = context.Request.Headers["Authorization"] ?? "";
			bool basic = auth.StartsWith("Basic ");
			XmlElement header = EmxProvider.Find(doc.DocumentElement, "RequestSOAPHeader");
			bool known = basic ? Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))) == Username + ":" + Password
				: header != null && EmxProvider.Text(header, "spId") == Username
				&& string.Equals(EmxProvider.Text(header, "spPassword"), Md5(Username + Password + EmxProvider.Text(header, "timeStamp")), StringComparison.OrdinalIgnoreCase);
			if (!known)
			{
				Fault(context, "PolicyException", "POL0001: Authentication failed");
				return;
			}
			switch (request.LocalName)
			{
				case "sendSms": SendSms(context, request, basic, header); break;
				case "startSmsNotification": StartSmsNotification(context, request); break;
				case "stopSmsNotification": StopSmsNotification(context, request); break;
				default: Fault(context, "ServiceException", "SVC0001: Unknown request " + request.LocalName); break;
			}
		}

		void SendSms(HttpListenerContext context, XmlElement request, bool basic, XmlElement header)
		{
			string text = EmxProvider.Text(request, "message");
			var addresses = request.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "addresses").Select(e => e.InnerText).ToList();
			if (!basic && (addresses.Count == 0 || text == "" || !addresses.All(a => EmxProvider.IsNumber(Number(a)))))
			{
				Fault(context, "ServiceException", "SVC0002: Invalid input value for message part " + (text == "" ? "message" : "addresses"));
				return;
			}
			string extras = "";
			XmlElement charging = EmxProvider.Find(request, "charging");
			if (charging != null)
				extras += " charging=" + EmxProvider.Text(charging, "amount") + " " + EmxProvider.Text(charging, "currency") + " code=" + EmxProvider.Text(charging, "code")
					+ " description=" + EmxProvider.Text(charging, "description");
			var smpp = request.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "smppParameters").Select(e => EmxProvider.Text(e, "key") + ":" + EmxProvider.Text(e, "string")).ToList();
			if (smpp.Count > 0)
				extras += " smpp=" + string.Join(",", smpp);
			if (header != null && EmxProvider.Text(header, "linkid") != "")
				extras += " linkid=" + EmxProvider.Text(header, "linkid");
			XmlElement receipt = EmxProvider.Find(request, "receiptRequest");
			string receiptUrl = receipt != null ? EmxProvider.Text(receipt, "endpoint") : basic && EmxProvider.Text(request, "requestDeliveryReport") == "true" && CallbackUrl != null ? CallbackUrl.Split(',')[0] : null;
			string correlator = receipt != null ? EmxProvider.Text(receipt, "correlator") : smpp.Where(p => p.StartsWith("RECEIPTED_MESSAGE_ID:")).Select(p => p.Substring(21)).FirstOrDefault() ?? EmxProvider.Text(request, "correlator");
			if (receiptUrl != null)
				extras += " receipt=" + receiptUrl;

			var results = new StringBuilder();
			var accepted = new List<string>();
			string id = null;
			foreach (string address in addresses)
			{
				if (!EmxProvider.IsNumber(Number(address)) || text == "")
				{
					results.Append("<messageInfo><submitResult>NOK</submitResult><submitResultDesc>Invalid " + (text == "" ? "message" : "address " + EmxProvider.Escape(address)) + "</submitResultDesc></messageInfo>");
					continue;
				}
				id = NewId();
				accepted.Add(Number(address));
				Store("parlayx id=" + id + " from=" + EmxProvider.Text(request, "senderName") + " to=" + Number(address) + extras + " text=" + text);
				results.Append("<messageInfo><submitResult>OK</submitResult><submitResultDesc>" + id + "</submitResultDesc></messageInfo>");
			}
			Answer(context, 200, "text/xml; charset=utf-8", EmxProvider.Envelope("<sendSmsResponse xmlns=\"" + request.NamespaceURI + "\"><result>"
				+ (basic ? results.ToString() : id) + "</result></sendSmsResponse>"));
			if (receiptUrl != null && accepted.Count > 0)
				new Thread(() => Receipts(receiptUrl, basic ? Notification3 : Notification2, correlator, accepted)) { IsBackground = true }.Start();
		}

		void Receipts(string url, string ns, string correlator, List<string> numbers)
		{
			Thread.Sleep(200);
			foreach (string number in numbers)
			{
				// The stub decides the receipt status only by whether the number ends in 9, after
				// a fixed 200 ms wait, whereas a real centre reports the delivery outcome the
				// network actually saw.
				string status = number.EndsWith("9") ? "DeliveryImpossible" : "DeliveredToTerminal";
				Notify(url, null, "<notifySmsDeliveryReceipt xmlns=\"" + ns + "\"><correlator>" + EmxProvider.Escape(correlator) + "</correlator><deliveryStatus><address>tel:"
					+ number + "</address><deliveryStatus>" + status + "</deliveryStatus></deliveryStatus></notifySmsDeliveryReceipt>", "receipt " + correlator + " " + status);
			}
		}

		void StartSmsNotification(HttpListenerContext context, XmlElement request)
		{
			XmlElement reference = EmxProvider.Find(request, "reference");
			string number = Number(EmxProvider.Text(request, "smsServiceActivationNumber")), correlator = reference == null ? "" : EmxProvider.Text(reference, "correlator");
			lock (Registrations)
			{
				if (reference == null || EmxProvider.Text(reference, "endpoint") == "" || correlator == "")
				{
					Fault(context, "ServiceException", "SVC0002: Invalid input value for message part reference");
					return;
				}
				if (Registrations.Any(r => r[2] == correlator))
				{
					Fault(context, "ServiceException", "SVC0005: Duplicate correlator " + correlator);
					return;
				}
				Registrations.Add(new[] { number, EmxProvider.Text(reference, "endpoint"), correlator });
			}
			Console.WriteLine("started notifications for " + number + " to " + EmxProvider.Text(reference, "endpoint") + " correlator=" + correlator);
			Answer(context, 200, "text/xml; charset=utf-8", EmxProvider.Envelope("<startSmsNotificationResponse xmlns=\"" + request.NamespaceURI + "\"/>"));
		}

		void StopSmsNotification(HttpListenerContext context, XmlElement request)
		{
			string correlator = EmxProvider.Text(request, "correlator");
			lock (Registrations)
				if (Registrations.RemoveAll(r => r[2] == correlator) == 0)
				{
					Fault(context, "ServiceException", "SVC0002: Invalid input value for message part correlator");
					return;
				}
			Console.WriteLine("stopped notifications correlator=" + correlator);
			Answer(context, 200, "text/xml; charset=utf-8", EmxProvider.Envelope("<stopSmsNotificationResponse xmlns=\"" + request.NamespaceURI + "\"/>"));
		}

		public override void Mo(string from, string to, string text)
		{
			string[] registration;
			lock (Registrations)
				registration = Registrations.FirstOrDefault(r => r[0] == Number(to) || r[0] == "");
			string url = registration != null ? registration[1] : CallbackUrl != null && CallbackUrl.Contains(",") ? CallbackUrl.Split(',')[1] : null;
			if (url == null)
			{
				Console.WriteLine("mo: no notification registered for " + to);
				return;
			}
			string id = NewId(), linkid = "L" + DateTime.Now.ToString("yyyyMMddHHmmss") + id;
			Notify(url, linkid, "<notifySmsReception xmlns=\"" + (registration != null ? Notification2 : Notification3) + "\"><correlator>"
				+ EmxProvider.Escape(registration != null ? registration[2] : id) + "</correlator><message><message>" + EmxProvider.Escape(text)
				+ "</message><senderAddress>tel:" + EmxProvider.Escape(from) + "</senderAddress><smsServiceActivationNumber>tel:" + EmxProvider.Escape(to)
				+ "</smsServiceActivationNumber></message></notifySmsReception>", "mo " + id + " linkid=" + linkid);
		}

		static void Notify(string url, string linkid, string body, string what)
		{
			string header = linkid == null ? "" : "<soap:Header><NotifySOAPHeader xmlns=\"" + Common + "\"><linkid>" + linkid + "</linkid></NotifySOAPHeader></soap:Header>";
			try
			{
				Post(url, "text/xml; charset=utf-8", EmxProvider.Envelope(body).Replace("<soap:Body>", header + "<soap:Body>"), new Dictionary<string, string> { { "SOAPAction", "\"\"" } });
				Console.WriteLine("notified " + what + " to " + url);
			}
			catch (Exception e)
			{
				Console.WriteLine("notification " + what + " to " + url + " failed: " + e.Message);
			}
		}

		static void Fault(HttpListenerContext context, string exception, string text)
		{
			Answer(context, 500, "text/xml; charset=utf-8", EmxProvider.Envelope("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + EmxProvider.Escape(text)
				+ "</faultstring><detail><px:" + exception + " xmlns:px=\"" + Common + "\">" + EmxProvider.Escape(text) + "</px:" + exception + "></detail></soap:Fault>"));
		}

		static string Number(string address)
		{
			return address.StartsWith("tel:") ? address.Substring(4) : address;
		}

		static string Md5(string text)
		{
			using (MD5 md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("X2")));
		}

		void Store(string line)
		{
			lock (Accepted)
				Accepted.Add(line);
			Outbox(line);
		}
	}
}
