// Stand-in for the Bezeq (InforuXML) SMS gateway of garviNia's Bezeq template: POST with
// InforuXML=<Inforu>...</Inforu> is checked and answered with <Result>; an accepted message's
// delivery notification is then posted to the Settings/DeliveryNotificationUrl it names.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Xml;

namespace SmsCenter
{
	public class BezeqProvider : Provider
	{
		/// <summary>
		/// This stub accepts only this one fixed username and password pair, whereas the real
		/// gateway checks the sender against its own customer accounts.
		/// </summary>
		public Dictionary<string, string> Accounts = new Dictionary<string, string> { { "bzuser", "bzpass" } };

		private static string Result(int status, string description, int recipients)
		{
			return "<Result><Status>" + status + "</Status><Description>" + description + "</Description><NumberOfRecipients>" + recipients + "</NumberOfRecipients></Result>";
		}

		public override void Handle(HttpListenerContext context, string body)
		{
			int start = body.IndexOf("InforuXML=");
			string xml = start < 0 ? "" : body.Substring(start + 10);
			if (xml.StartsWith("%3C", StringComparison.OrdinalIgnoreCase))
				xml = WebUtility.UrlDecode(xml);
			var doc = new XmlDocument();
			try { doc.LoadXml(xml); }
			catch (XmlException)
			{
				Answer(context, 200, "text/xml", Result(-11, "Illegal XML", 0));
				return;
			}
			Func<string, string> value = path => doc.SelectSingleNode("/Inforu/" + path)?.InnerText ?? "";
			string user = value("User/Username"), password = value("User/Password"), phones = value("Recipients/PhoneNumber");
			string accountPassword;
			int status = user.Length == 0 ? -3 : password.Length == 0 ? -4
				: !Accounts.TryGetValue(user, out accountPassword) || accountPassword != password ? -2
				: phones.Length == 0 ? -6 : value("Content/Message").Length == 0 ? -9 : 1;
			if (status != 1)
			{
				Answer(context, 200, "text/xml", Result(status, "Failed", 0));
				return;
			}
			string[] recipients = phones.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			string id = value("Settings/CustomerMessageID"), url = value("Settings/DeliveryNotificationUrl");
			Outbox("bezeq to=" + phones + " id=" + id + " message=" + value("Content/Message"));
			Answer(context, 200, "text/xml", Result(1, "OK", recipients.Length));
			if (url.Length > 0)
				new Thread(() =>
				{
					Thread.Sleep(200);
					// Every accepted message is reported as delivered after a fixed 200 ms wait,
					// whereas a real gateway reports what actually happened to the message on the
					// network.
					try { Post(url, "application/x-www-form-urlencoded", "CustomerMessageID=" + WebUtility.UrlEncode(id) + "&Status=1&StatusDescription=Delivered"); }
					catch (Exception e) { Console.WriteLine("error delivery notification: " + e.Message); }
				}) { IsBackground = true }.Start();
		}
	}
}
