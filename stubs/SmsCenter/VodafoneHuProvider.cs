// Stand-in for the Vodafone Hungary HTTP SMS gateway of garviNia's VodafoneHu template: POST
// type=SMSMessage forms are checked and answered with type=SMSMessageResp; with srr=3 a delivery
// report, and on "mo" an incoming SMS, are posted to the driver's listener (the CALLBACK-URL).
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace SmsCenter
{
	public class VodafoneHuProvider : Provider
	{
		public Dictionary<string, string> Accounts = new Dictionary<string, string> { { "vfuser", "vfpass" } };

		public override void Handle(HttpListenerContext context, string body)
		{
			var form = InfoblastProvider.Form(body);
			Func<string, string> value = key => form.ContainsKey(key) ? form[key] : "";
			string accountPassword;
			string code = !Accounts.TryGetValue(value("username"), out accountPassword) || accountPassword != value("password") ? "1073741927"
				: value("type") != "SMSMessage" ? "1073741825"
				: value("dst").Length == 0 ? "11" : "0";
			string id = code == "0" ? NewId() : "";
			Answer(context, 200, "text/plain", "type=SMSMessageResp&id=" + id + "&errorcode=" + code + "&errormsg=");
			if (code != "0")
				return;
			Outbox("vodafonehu to=" + value("dst") + " id=" + id + " udh=" + value("udh") + " udb=" + value("udb"));
			if (value("srr") == "3")
				Callback("type=SMSDeliveryReport&id=" + id + "&state=4&statuserrorcode=0&finaldate=" + DateTime.Now.ToString("yyyyMMddHHmmss") + "&errormsg=");
		}

		public override void Mo(string from, string to, string text)
		{
			foreach (var account in Accounts)
				Callback("username=" + account.Key + "&password=" + account.Value + "&type=SMSMessage&id=" + NewId()
					+ "&timestamp=" + DateTime.Now.ToString("yyyyMMddHHmmss") + "&src=" + WebUtility.UrlEncode(from)
					+ "&dst=" + WebUtility.UrlEncode(to) + "&text=" + WebUtility.UrlEncode(text) + "&mss=1&mts=1&mrn=1");
		}

		private void Callback(string body)
		{
			new Thread(() =>
			{
				Thread.Sleep(200);
				try { Post(CallbackUrl, "application/x-www-form-urlencoded", body); }
				catch (Exception e) { Console.WriteLine("error callback: " + e.Message); }
			}) { IsBackground = true }.Start();
		}
	}
}
