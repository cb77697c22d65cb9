/*
 * Runs the dordeTia HTTP client driver through the gateway host against the SmsCenter HTTP
 * provider on the loopback address. The checks cover the requests the provider stored, the command
 * replies and the instance log. The constructor loads, configures and connects the driver for
 * every test. It sets one URL template for text and one for binary messages, with $-placeholders
 * filled per message, and RespSuccess as the keyword a reply must contain. Tests then change
 * single settings and send again, so each send uses the current config.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SmsCenter;
using Xunit;

// The HTTP client driver run as the gateway host stand-in runs it, sending to the SmsCenter
// stand-in's http provider on 127.0.0.1.
public class dordeTiaTests : HostTest<HttpProvider>
{
	readonly string url;

	public dordeTiaTests()
	{
		url = centerUrl + "/send.cgi";
		Run("load conn dt " + typeof(dordeTia.Main).Assembly.Location);
		// Template escapes the '&' inside each URL so that the template stays one value of the
		// '&'-separated config string.
		Run("config dt TargetURL=" + Template(url + "?receiver=$recipient&sender=$originator&msg=$messagedata&id=$messageid")
			+ "&TargetURLBIN=" + Template(url + "?receiver=$recipient&udh=$udhHEX&ud=$udHEX&dcs=$dcsHEX&PID=$pidHEX") + "&RespSuccess=OK");
		Run("connect dt");
	}

	static string Template(string template)
	{
		// "a?x=1&y=2" becomes "a?x=1%26y=2".
		return template.Replace("&", "%26");
	}

	[Fact]
	public void SendsTextAndBinaryThroughTheTemplatesAndReportsARefusal()
	{
		// An out-of-range ProxyPort is reported in the config reply.
		Assert.Contains("Invalid value '99999' for ProxyPort", Run("config dt ProxyPort=99999"));
		Assert.StartsWith("sent id=", Run("send dt +4512345678 hello world"));
		// Cyrillic text goes through the binary template.
		Assert.StartsWith("sent id=", Run("send dt +4512345678 Привет"));
		Assert.Equal(new[] { "+4512345678", "hello world" }, new[] { center.Stored[0]["receiver"], center.Stored[0]["msg"] });
		// ud is the UTF-16 big-endian hex of the text, four hex digits per character: six letters
		// give 24 digits. The provider also stores the decoded text.
		Assert.Equal(new[] { "041F04400438043204350442", "Привет" }, new[] { center.Stored[1]["ud"], center.Stored[1]["text"] });
		// The provider answers the address "abc" with HTTP 400, which the driver reports with its
		// error code.
		string refused = Run("send dt abc refused");
		Assert.StartsWith("failed", refused);
		Assert.Contains("ERROR 4601: HTTP request error: The remote server returned an error: (400) Bad Request.", refused);
	}

	[Fact]
	public void MenuShowsValuesAndValidatorErrorsAndTheNextSendUsesANewConfig()
	{
		// The invalid port is kept and shown in the menu with its validator message. With
		// RespSuccess set to DONE, the provider's OK reply now counts as a failure.
		Run("config dt ProxyPort=99999&RespSuccess=DONE");
		string html = Run("menu dt");
		Assert.Contains("value=\"DONE\"", html);
		Assert.Contains("Invalid value '99999' for ProxyPort", html);
		Assert.Contains("keyword ('DONE') was not found", Run("send dt +4512345678 hello"));
		// Switches to POST and ISO-8859-1. The charset also goes in the URL so the provider
		// decodes the body the same way.
		Run("config dt RespSuccess=OK&RequestMethod=Post&EncodingCharset=iso-8859-1&TargetURL=" + Template(url + "?charset=iso-8859-1&receiver=$recipient&msg=$messagedata"));
		Assert.StartsWith("sent", Run("send dt +4512345678 Ærø"));
		Assert.Equal(new[] { "POST", "Ærø" }, new[] { center.Stored.Last()["method"], center.Stored.Last()["msg"] });
	}

	[Fact]
	public void LoggerWritesTheInstanceLogAndEchoesIt()
	{
		Run("send dt +4512345678 hello");
		Assert.True(host.WaitFor("Info 4609: HTTP response received from " + url));
		string file = Path.Combine(host.DataDir, "dt", "log", "dt.txt");
		// FileShare.ReadWrite allows reading while the driver's logger may still hold the file
		// open for writing.
		using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			Assert.Contains("HTTP response received from " + url, reader.ReadToEnd());
	}

	[Fact]
	public void UnreachableServerFails()
	{
		// A freshly chosen free port has no listener, so the connection is refused.
		Run("config dt TargetURL=http://127.0.0.1:" + TestNet.FreePort() + "/send.cgi?msg=$messagedata");
		Assert.Contains("ERROR 4601: HTTP request error: Cannot connect to server.", Run("send dt +4512345678 hello"));
	}

	[Fact]
	public void SubmitTimeoutSettingLimitsTheRequest()
	{
		// Accepts connections but never answers, so only the submit timeout can end the request.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			Run("config dt SubmitTimeout=4&TargetURL=http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/send.cgi?msg=$messagedata");
			DateTime start = DateTime.Now;
			string result = Run("send dt +4512345678 hello");
			Assert.Contains("HTTP request timeout", result);
			// SubmitTimeout=4 should end the request after about four seconds; the range allows
			// for timer slack and slow machines.
			Assert.InRange((DateTime.Now - start).TotalSeconds, 3.5, 15);
		}
		finally
		{
			silent.Stop();
		}
	}
}
