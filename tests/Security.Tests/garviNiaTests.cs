/*
 * Runs the garviNia template-based HTTP driver through the gateway host against several SmsCenter
 * providers, one per template, each served on its own HttpListener. Center points the provider's
 * callbacks at the driver's listen URL, so receipts and incoming messages posted by the provider
 * reach the driver. It also keeps the listener for Dispose to close. Driver loads the dll from the
 * test folder, selects a template with its settings, connects, and returns the instance for direct
 * submits or its folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using GatewayHost;
using ozConnectionAPI;
using SmsCenter;
using Xunit;

public class garviNiaTests : IDisposable
{
	readonly List<HttpListener> centers = new List<HttpListener>();
	readonly Host host = new Host(TextWriter.Null) { DataDir = Path.Combine(Path.GetTempPath(), "garviNiaTests", Guid.NewGuid().ToString("N")) };
	/// <summary>
	/// One free port per test instance; every callback URL is built from it through ListenUrl.
	/// </summary>
	int listenPort = TestNet.FreePort();

	string ListenUrl { get { return "http://127.0.0.1:" + listenPort + "/Receive/"; } }

	T Center<T>(T provider, out string url) where T : Provider
	{
		provider.CallbackUrl = ListenUrl;
		centers.Add(TestNet.Serve(provider, out url));
		return provider;
	}

	ConnInstance Driver(string template, string settings)
	{
		// The driver dll is loaded from the folder of this test assembly.
		host.Execute("load conn gn " + Path.Combine(Path.GetDirectoryName(typeof(garviNiaTests).Assembly.Location), "garviNia.dll"));
		// The template-specific settings are appended to the common ones in the same '&'-separated
		// string.
		host.Execute("config gn tSelectedTemplate=" + template + "&tListenUrl=" + ListenUrl + "&" + settings);
		Assert.Equal("connected", host.Execute("connect gn"));
		return host.Get<ConnInstance>("gn");
	}

	public void Dispose()
	{
		host.Execute("quit");
		centers.ForEach(listener => listener.Close());
	}

	[Fact]
	public void InfoBlastLogsInAndSendsTextAndMms()
	{
		string url;
		var center = Center(new InfoblastProvider(), out url);
		var conn = Driver("InfoBlast", "tSendUrl=" + url + "/send&tLoginUrl=" + url + "/login&tIssueLoginRequest=on&tHttpUsername=ibuser&PasswordHTTP=ibpass");
		// The '&' and '=' in the text must survive the form encoding, and the send opens exactly
		// one login session.
		Assert.StartsWith("sent", host.Execute("send gn +3612345 fish & chips = 2"));
		Assert.Single(center.Sessions);
		Assert.Contains("fish & chips = 2", center.Messages);

		string folder = Path.Combine(host.DataDir, "photo");
		Directory.CreateDirectory(folder);
		// Arbitrary bytes, compared byte for byte after the provider receives them.
		byte[] image = { 0x89, 0x50, 0x4E, 0x47, 0, 255, 1 };
		File.WriteAllBytes(Path.Combine(folder, "photo.png"), image);
		// The mms command sends the folder's files together with the text; the reply prefix is cut
		// off to get the id.
		string id = host.Execute("mms gn +3612345 " + folder + " look at this").Substring("sent id=".Length);
		Assert.Equal(image, center.Files["photo.png"]);
		Assert.Contains("look at this", center.Messages);
		// The driver keeps the MMS under its own folder by message id; the folder is removed after
		// the test.
		Directory.Delete(Path.Combine(conn.ExeDir, "MMS", id), true);
	}

	[Fact]
	public void InfoBlastWrongPasswordIsRefusedAtLoginAndSend()
	{
		string url;
		var center = Center(new InfoblastProvider(), out url);
		Driver("InfoBlast", "tSendUrl=" + url + "/send&tLoginUrl=" + url + "/login&tIssueLoginRequest=on&tHttpUsername=ibuser&PasswordHTTP=wrong");
		string result = host.Execute("send gn +3612345 hello");
		Assert.StartsWith("failed", result);
		Assert.Contains("Login error", result);
		Assert.Empty(center.Sessions);
	}

	[Fact]
	public void BezeqSendsWithMappedUserAndGetsDelivered()
	{
		string url;
		Center(new BezeqProvider(), out url);
		// %0A is a newline, so the mapping holds two lines, Username and Password.
		Driver("Bezeq", "tSendUrl=" + url + "/send&tParameterMapping=Username=bzuser%0APassword=bzpass");
		string result = host.Execute("send gn +3612345 hello");
		Assert.StartsWith("sent id=", result);
		Assert.True(host.WaitFor("delivery report " + result.Substring(8) + ": " + DeliveryStatus.Delivered + " "));

		// Without the Username mapping the provider refuses, and the driver logs which parameters
		// may be missing.
		host.Execute("config gn tParameterMapping=Password=bzpass");
		Assert.StartsWith("failed", host.Execute("send gn +3612345 hello"));
		Assert.True(host.WaitFor("Missing parameter might be: Username or Password"));
	}

	[Fact]
	public void VodafoneHuReportAndIncomingSmsReachTheHost()
	{
		string url;
		var center = Center(new VodafoneHuProvider(), out url);
		var conn = Driver("VodafoneHu", "tSendUrl=" + url + "/send&tHttpUsername=vfuser&PasswordHTTP=vfpass");
		// Submit is called directly so Deliveryreportrequest can be set; the receipt is matched by
		// the CallbackId the driver set during the submit.
		var sms = new OzConnectionSMS { MessageId = host.NewMessageId(), MessageType = "SMS:TEXT", Receiver = "+3612345", MessageData = "hello", Deliveryreportrequest = true };
		string error;
		Assert.Equal((int)OzQueueItemResultCode.OK, conn.Submit(sms, null, out error));
		Assert.True(host.WaitFor("delivery report " + sms.CallbackId + ": " + DeliveryStatus.Delivered + " "));

		// "&", "=" and "%" check that the incoming form is decoded.
		center.Mo("+36701", "+3612345", "a&b=c 100%");
		Assert.True(host.WaitFor("received from +36701 to +3612345: a&b=c 100%"));
	}

	[Fact]
	public void VodafoneHuEnrouteReportIsNotDelivered()
	{
		// Nothing is sent to port 1 here; the report is posted straight to the driver's listener.
		Driver("VodafoneHu", "tSendUrl=http://127.0.0.1:1/send");
		Provider.Post(ListenUrl, "application/x-www-form-urlencoded", "type=SMSDeliveryReport&id=77&state=1&statuserrorcode=0&finaldate=20240101120000&errormsg=");
		// A report with state 1 maps to Unknown, not Delivered.
		Assert.True(host.WaitFor("delivery report 77: " + DeliveryStatus.Unknown + " "));
	}

	[Fact]
	public void ConfigFormShowsTemplatesAndSettings()
	{
		Driver("VodafoneHu", "tSendUrl=http://127.0.0.1:1/send");
		string html = host.Execute("menu gn");
		Assert.Contains("<OPTION VALUE=\"InfoBlast\">", html);
		Assert.Contains("<OPTION VALUE=\"VodafoneHu\" SELECTED>", html);
		Assert.Contains("value=\"http://127.0.0.1:1/send\"", html);
	}

	[Fact]
	public void TemplateNoneRefusesToSend()
	{
		Driver("None", "");
		Assert.Contains("No template selected, message sending cannot be performed", host.Execute("send gn +3612345 hello"));
	}

	[Fact]
	public void BadReplyFailsTheSend()
	{
		string url;
		Center(new BezeqProvider(), out url);
		Driver("InfoBlast", "tSendUrl=" + url + "/send&tHttpUsername=ibuser&PasswordHTTP=ibpass");
		// The Bezeq provider's reply does not match the InfoBlast template, so parsing it fails
		// the send.
		Assert.Contains("Could not parse HTTP Response", host.Execute("send gn +3612345 hello"));
	}
}
