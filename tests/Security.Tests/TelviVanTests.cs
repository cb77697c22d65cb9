/*
 * Drives the TelviVan and Sunrise Parlay X drivers through the gateway host's text commands. It
 * checks what they send and log against the SmsCenter provider's recorded registrations and
 * accepted submits. ParlayXHostTest builds listener URLs and fresh phone numbers, and loads each
 * driver with settings that point it at the provider's endpoints. Tests then connect and send, and
 * wait on host log lines for receipts and incoming SMS, which arrive on other threads. Sent turns
 * a send reply into the message id that receipt lines are matched against. WaitOutbox polls the
 * provider's accepted list under its lock.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ozConnectionAPI;
using SmsCenter;
using Xunit;

// The Parlay X drivers (TelviVan, Sunrise) run as the gateway host stand-in runs them, sending
// to the SmsCenter stand-in's parlayx provider on 127.0.0.1, which posts receipts and incoming SMS
// back to the drivers' listeners.
public abstract class ParlayXHostTest : HostTest<ParlayXProvider>
{
	/// <summary>
	/// Starts at a random value below 100000 and is only ever raised by NewNumber through
	/// Interlocked, so parallel callers never get the same value.
	/// </summary>
	static int lastNumber = new Random().Next(100000);

	protected static string LocalUrl(string path)
	{
		// Each call takes a new free port, so a driver's receipt URL and incoming-message URL
		// listen on different ports.
		return "http://127.0.0.1:" + TestNet.FreePort() + "/" + path;
	}

	/// <summary>A phone number no earlier test used (the Sunrise driver keeps its routing keys in a static table).</summary>
	protected static string NewNumber()
	{
		// D7 pads the counter to seven digits: a counter of 42 is incremented to 43 and yields
		// 41790000043.
		return "4179" + Interlocked.Increment(ref lastNumber).ToString("D7");
	}

	protected void LoadTelviVan(string name, string drUrl, string moUrl)
	{
		// The driver assembly is found through a type it defines, so the build this test project
		// references is the one loaded.
		Run("load conn " + name + " " + typeof(TelviVan.Main).Assembly.Location);
		// All settings go in one '&'-separated string; these URLs contain no '&' of their own.
		// Correlator 12345 and activation number 5555 reappear in the registration and receipt
		// assertions.
		Run("config " + name + " tSendUrl=" + centerUrl + "/soap/sendSms&tSmsNotificationUrl=" + centerUrl + "/SmsNotificationManager&tIncomingNotificationUrl=" + drUrl
			+ "&tIncomingMessageUrl=" + moUrl + "&tSpId=" + ParlayXProvider.Username + "&PasswordSpPassword=" + ParlayXProvider.Password
			+ "&tServiceId=svc&tCorrelator=12345&tSmsServiceActivationNumber=5555");
	}

	/// <summary>Configured twice, so that the host's PhoneNum is known to the driver's routing table.</summary>
	protected void LoadSunrise(string name, string drUrl, string moUrl, string number)
	{
		Run("load conn " + name + " " + typeof(ozDrvSunrise.Main).Assembly.Location);
		Run("config " + name + " UsernameHTTP=" + ParlayXProvider.Username + "&PasswordHTTP=" + ParlayXProvider.Password + "&SubmitURL=" + centerUrl
			+ "/PUBLIC_MAIN_SmsLink_0_1v0_WS/SendSmsBinding&ReceiveMessageUrl=" + moUrl + "&ReceiveNotificationUrl=" + drUrl + "&PHONENUM=" + number);
		Run("config " + name);
	}

	protected string Sent(string result)
	{
		// 8 is the length of "sent id=", so a reply "sent id=17" yields "17"; any other reply
		// fails the test here.
		Assert.StartsWith("sent id=", result);
		return result.Substring(8);
	}

	protected string WaitOutbox(string text)
	{
		// Polls up to 200 times with 50 ms sleeps, about ten seconds, and returns the first
		// accepted line containing the text, or null. The lock matters because the provider adds
		// to Accepted from its own thread.
		for (int i = 0; i < 200; i++, Thread.Sleep(50))
			lock (center.Accepted)
				if (center.Accepted.Any(l => l.Contains(text)))
					return center.Accepted.First(l => l.Contains(text));
		return null;
	}
}

public class TelviVanTests : ParlayXHostTest
{
	/// <summary>
	/// Computed per test instance, so each test's listeners use their own free ports.
	/// </summary>
	readonly string drUrl = LocalUrl("notifySmsDeliveryReceipt"), moUrl = LocalUrl("notifySmsReception");

	public TelviVanTests()
	{
		// Every test starts with the driver loaded and configured but not connected.
		LoadTelviVan("tv", drUrl, moUrl);
	}

	[Fact]
	public void ConnectsSendsWithChargingAndReceiptsAndStopsNotificationsOnShutdown()
	{
		Assert.Equal("connected", Run("connect tv"));
		// Connecting starts one notification registration holding the activation number, the
		// reception listener URL and the correlator.
		Assert.Equal(new[] { "5555", moUrl, "12345" }, center.Registrations.Single());
		// Charging is on only for the first send; the accepted lines below carry charging fields
		// for the first message and none for the second.
		Run("config tv tAppendChargingInformation=on&tDescription=News&tAmount=2&tCurrency=EUR&tCode=C1");
		string first = Sent(Run("send tv 41791234567 first"));
		Run("config tv tAppendChargingInformation=off");
		string second = Sent(Run("send tv 41791234569 second"));
		Assert.EndsWith("from= to=41791234567 charging=2 EUR code=C1 description=News receipt=" + drUrl + " text=first", center.Accepted[0]);
		Assert.EndsWith("from= to=41791234569 receipt=" + drUrl + " text=second", center.Accepted[1]);
		// The two receivers' receipts are expected as SUCCESS and FAILED, each followed by the
		// receiver, the correlator and the provider's own status text.
		Assert.True(host.WaitFor("tv: delivery report " + first + ": " + DeliveryStatus.SUCCESS + " 41791234567;12345;DeliveredToTerminal"));
		Assert.True(host.WaitFor("tv: delivery report " + second + ": " + DeliveryStatus.FAILED + " 41791234569;12345;DeliveryImpossible"));
		Assert.Equal("disconnected", Run("disconnect tv"));
		Run("shutdown tv");
		// Registrations is checked only after shutdown, which must end the notification that
		// connect started.
		Assert.Empty(center.Registrations);
	}

	[Fact]
	public void AnIncomingSmsSetsTheLinkidThatTheNextSendCarries()
	{
		Run("connect tv");
		// The '&' in the text checks that the incoming SMS is unescaped on the way in. The linkid
		// line is awaited separately because it is logged on its own line.
		center.Mo("41791110000", "5555", "hello & bye");
		Assert.True(host.WaitFor("tv: received from 41791110000 to 5555: hello & bye") && host.WaitFor("Info 5734: The linkid is set to "));
		string linkid;
		lock (host.Lines)
			linkid = host.Lines.First(l => l.Contains("Info 5734: The linkid is set to ")).Split(' ').Last();
		Sent(Run("send tv 41791234567 reply"));
		// The spaces around it make the match cover the whole linkid, not a prefix of a longer
		// value.
		Assert.Contains(" linkid=" + linkid + " ", center.Accepted[0]);
	}

	[Fact]
	public void AWrongPasswordIsRefusedWithTheCentresFaultText()
	{
		// The stored settings file must not hold the password in plain form after the
		// configuration.
		Assert.DoesNotContain("=" + ParlayXProvider.Password, File.ReadAllText(Path.Combine(host.DataDir, "tv", "settings.txt")));
		Run("config tv PasswordSpPassword=wrong");
		Run("connect tv");
		// The provider's fault code and text are passed through unchanged inside the driver's
		// error line.
		Assert.True(host.WaitFor("Error 5711: startSmsNotification failed: SMSC returned the following error: POL0001: Authentication failed"));
		Assert.Empty(center.Registrations);
		// The send fails at once with the same fault, and nothing reaches the provider's accepted
		// list.
		Assert.EndsWith(": Message sending failed: SMSC returned the following error: POL0001: Authentication failed", Run("send tv 41791234567 hi"));
		Assert.Empty(center.Accepted);
	}

	[Fact]
	public void ASendFaultAndAMalformedReceiptAreReported()
	{
		Run("connect tv");
		// "4179x" is not a valid address, so the provider answers with a fault that ends the send
		// reply.
		Assert.EndsWith("SMSC returned the following error: SVC0002: Invalid input value for message part addresses", Run("send tv 4179x bad"));
		// A body in a foreign namespace is posted straight to the receipt listener. It carries
		// nothing the driver reads, so it is logged as empty and yields no delivery report.
		Provider.Post(drUrl, "text/xml; charset=utf-8", EmxProvider.Envelope("<receipt xmlns=\"urn:other\"/>"), new System.Collections.Generic.Dictionary<string, string> { { "SOAPAction", "\"\"" } });
		Assert.True(host.WaitFor("Error 5710: An empty notification was received."));
		lock (host.Lines)
			Assert.DoesNotContain(host.Lines, l => l.Contains("delivery report"));
	}

	[Fact]
	public void ChargingWithoutADescriptionIsNotSent()
	{
		// Without tDescription, switching charging on logs a warning at once, and each send is
		// refused before anything is posted.
		Run("config tv tAppendChargingInformation=on");
		Assert.True(host.WaitFor("Warning 5723: Charging information is switched on but no charging description is set."));
		Assert.EndsWith(": Message sending failed. Charging information is switched on but no charging description is set.", Run("send tv 41791234567 hi"));
		Assert.Empty(center.Accepted);
	}

	[Fact]
	public void MenuShowsTheSettingsInTheConfigForm()
	{
		string html = Run("menu tv");
		// The form must show the stored incoming URL, render the password as a password field and
		// offer the receipt option.
		Assert.Contains("NAME=\"OZFORM_tIncomingMessageUrl\" value=\"" + moUrl + "\"", html);
		Assert.Contains("type=\"PASSWORD\"", html);
		Assert.Contains("Request delivery receipts", html);
	}
}

// The forwarder (ozAppForwarder) between the two: Sunrise is loaded first, so the host routes through it.
public class ParlayXForwarderTests : ParlayXHostTest
{
	[Fact]
	public void TheForwarderSendsAnSmsReceivedOnTelviVanOnUnchangedThroughSunrise()
	{
		// Sunrise is loaded before TelviVan so the host routes outgoing messages through it;
		// NewNumber gives it a number not used earlier in this process.
		LoadSunrise("sr", LocalUrl("notifySmsDeliveryReceipt"), LocalUrl("notifySmsReception"), NewNumber());
		LoadTelviVan("tv", LocalUrl("notifySmsDeliveryReceipt"), LocalUrl("notifySmsReception"));
		Run("load app fw " + typeof(ozAppForwarder.Main).Assembly.Location);
		Run("connect sr");
		Run("connect tv");
		// The '&' and '<keep>' must arrive unchanged, and the original sender and receiver are
		// kept, so neither the forwarder nor the drivers escape, strip or readdress them.
		center.Mo("41791110000", "5555", "forward & <keep>");
		Assert.True(host.WaitFor("fw: message 1 delivered to network via sr"));
		Assert.EndsWith(" from=41791110000 to=5555 text=forward & <keep>", WaitOutbox("text=forward"));
	}
}
