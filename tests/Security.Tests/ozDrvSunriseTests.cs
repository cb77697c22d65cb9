using System.Collections.Generic;
using ozConnectionAPI;
using SmsCenter;
using Xunit;

// The Sunrise driver through the gateway host stand-in and the parlayx SmsCenter stand-in (see TelviVanTests.cs).
public class ozDrvSunriseTests : ParlayXHostTest
{
	/// <summary>
	/// Initialised per test instance; NewNumber gives each test its own sender number.
	/// </summary>
	readonly string drUrl = LocalUrl("notifySmsDeliveryReceipt"), moUrl = LocalUrl("notifySmsReception"), number = NewNumber();

	public ozDrvSunriseTests()
	{
		// Both callback URLs are passed as one comma-joined value.
		center.CallbackUrl = drUrl + "," + moUrl;
		LoadSunrise("sr", drUrl, moUrl, number);
	}

	[Fact]
	public void SendsWithChargingAndSmppParametersAndGetsTheReceipt()
	{
		// tAdditionalSmppParameters holds name:value pairs separated by ';'; the expected entry
		// shows them after ESM_CLASS and RECEIPTED_MESSAGE_ID, joined with commas.
		Run("config sr RequestDeliveryReports=on&tAmount=0.50&tCode=P1&tDescription=Info&tEsmClass=3&tReceiptedMessageId=on&tAdditionalSmppParameters=X:1;Y:2");
		Assert.Equal("connected", Run("connect sr"));
		// The text holds & and angle brackets, and the center must record them unchanged.
		string id = Sent(Run("send sr 41791234567 a & b <c>"));
		// RECEIPTED_MESSAGE_ID must equal the id from the host's reply.
		Assert.EndsWith(" from=" + number + " to=41791234567 charging=0.50 CHF code=P1 description=Info smpp=ESM_CLASS:3,RECEIPTED_MESSAGE_ID:" + id
			+ ",X:1,Y:2 receipt=" + drUrl + " text=a & b <c>", center.Accepted[0]);
		Assert.True(host.WaitFor("sr: delivery report " + id + ": " + DeliveryStatus.SUCCESS + " DeliveredToTerminal"));
		Assert.Equal("disconnected", Run("disconnect sr"));
		Assert.True(host.WaitFor("Info 5530: Service Host on " + drUrl + " stopped."));
	}

	[Fact]
	public void IncomingSmsOnASharedListenerReachTheConnectionOfTheirNumber()
	{
		string two = NewNumber();
		// A second connection with the same listener URLs but another number.
		LoadSunrise("s2", drUrl, moUrl, two);
		Run("connect s2");
		Run("connect sr");
		// The second connect cannot start its own service host because the URLs are taken. Both
		// connections still receive their messages, so incoming messages are routed by recipient
		// number.
		Assert.True(host.WaitFor("Error 5500: Error occured while starting the Service Host"));
		center.Mo("41792220000", two, "for two");
		center.Mo("41792220000", number, "for one");
		Assert.True(host.WaitFor("s2: received from 41792220000 to " + two + ": for two"));
		Assert.True(host.WaitFor("sr: received from 41792220000 to " + number + ": for one"));
	}

	[Fact]
	public void AConnectionShutDownGivesItsNumberToTheNextOne()
	{
		Run("connect sr");
		// After sr shuts down, a connection loaded later with the same number must receive that
		// number's messages.
		Run("shutdown sr");
		LoadSunrise("new", drUrl, moUrl, number);
		Run("connect new");
		center.Mo("41700000001", number, "after reload");
		Assert.True(host.WaitFor("new: received from 41700000001 to " + number + ": after reload"));
	}

	[Fact]
	public void ARefusedLoginAndARejectedNumberAreReported()
	{
		Run("config sr PasswordHTTP=wrong");
		Assert.EndsWith(": POL0001: Authentication failed", Run("send sr 41791234567 hi"));
		Run("config sr PasswordHTTP=" + ParlayXProvider.Password);
		// The \1 backreference requires the reply's id to appear again after "failed".
		Assert.Matches(@"^failed id=(\d+): Message sending failed \1\. SMSC Responded with Invalid address 4179x$", Run("send sr 4179x hi"));
		Assert.True(host.WaitFor("failed (1, 5528)"));
		Assert.Empty(center.Accepted);
	}

	[Fact]
	public void AMalformedReceiptIsReported()
	{
		Run("connect sr");
		// A receipt in a foreign namespace with an empty quoted SOAPAction, which the driver must
		// log as an empty notification.
		Provider.Post(drUrl, "text/xml; charset=utf-8", EmxProvider.Envelope("<receipt xmlns=\"urn:other\"/>"), new Dictionary<string, string> { { "SOAPAction", "\"\"" } });
		Assert.True(host.WaitFor("Error 5502: An empty notification was received."));
	}

	[Fact]
	public void MenuShowsTheSettingsInTheConfigForm()
	{
		string html = Run("menu sr");
		Assert.Contains("NAME=\"OZFORM_ReceiveMessageUrl\" value=\"" + moUrl + "\"", html);
		Assert.Contains("type=\"PASSWORD\"", html);
		Assert.Contains("Request delivery reports", html);
	}
}
