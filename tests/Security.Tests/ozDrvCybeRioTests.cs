using System.IO;
using System.Net;
using ozConnectionAPI;
using SmsCenter;
using Xunit;

// The CybeRio driver run as the gateway host stand-in runs it, sending to the SmsCenter stand-in's
// emx provider on 127.0.0.1, which posts its delivery notifications back to the driver's listener.
public class ozDrvCybeRioTests : HostTest<EmxProvider>
{
	/// <summary>
	/// sendUrl is kept so the menu test can find it in the form; listenUrl serves both as the
	/// driver's listener and as the center's callback target.
	/// </summary>
	readonly string sendUrl, listenUrl;

	public ozDrvCybeRioTests()
	{
		sendUrl = centerUrl + "/soap/emx2ws.asmx";
		// xUnit builds a new instance for every test, so each test gets its own free port and
		// listeners of different tests do not collide.
		listenUrl = "http://127.0.0.1:" + TestNet.FreePort() + "/receiveSMSNotification";
		// Set before any connect, so the notifications for this test's messages are posted to this
		// test's listener.
		center.CallbackUrl = listenUrl;
		Run("load conn cr " + typeof(ozDrvCybeRio.Main).Assembly.Location);
		// All settings go in one &-joined string; PasswordCredential has no t prefix, unlike the
		// other keys, and the password test overrides it under that same name.
		Run("config cr tSendUrl=" + sendUrl + "&tListenUrl=" + listenUrl + "&tUserNameCredential=" + EmxProvider.Username
			+ "&PasswordCredential=" + EmxProvider.Password + "&tCustomerId=" + EmxProvider.CustomerId + "&tServiceId=" + EmxProvider.ServiceId);
	}

	[Fact]
	public void SendsALongTextInPartsAndReceivesTheirDeliveryReports()
	{
		Assert.Equal("connected", Run("connect cr"));
		Assert.True(host.WaitFor("Info 5698: Service Host successfully started and is listening on " + listenUrl));
		// 160 'a's plus "bcd" makes 163 characters, which the center accepts as two parts (ids 1
		// and 2, the second holding "bcd"); with the next send that gives three accepted entries.
		Assert.StartsWith("sent id=", Run("send cr 447700900123 " + new string('a', 160) + "bcd"));
		Assert.StartsWith("sent id=", Run("send cr 447700900129 not deliverable"));
		Assert.Equal(3, center.Accepted.Count);
		Assert.Contains("id=1 from= to=447700900123", center.Accepted[0]);
		// Part 2 must carry part 1's reference. Splitting "id=1 from= to=447700900123 ref=X ..."
		// on '=' gives element 4 = "X ...", and cutting at the first space leaves X.
		Assert.EndsWith("id=2 from= to=447700900123 ref=" + center.Accepted[0].Split('=')[4].Split(' ')[0] + " text=bcd", center.Accepted[1]);
		Assert.True(host.WaitFor("delivery report 1: " + DeliveryStatus.Delivered + " DELIVERED"));
		Assert.True(host.WaitFor("delivery report 2: " + DeliveryStatus.Delivered + " DELIVERED"));
		Assert.True(host.WaitFor("delivery report 3: " + DeliveryStatus.NotDelivered + " UNDELIVERABLE"));
		Assert.Equal("disconnected", Run("disconnect cr"));
		Assert.True(host.WaitFor("Info 5699: Service Host stopped."));
		// After disconnect the listener is closed, so a post to it must throw.
		Assert.Throws<WebException>(() => Provider.Post(listenUrl, "text/xml", "<x/>"));
	}

	[Fact]
	public void WrongCredentialsAreRefusedAndTheStoredPasswordIsEncrypted()
	{
		// The constructor's config already wrote settings.txt; the plain password must not appear
		// in it.
		Assert.DoesNotContain(EmxProvider.Password, File.ReadAllText(Path.Combine(host.DataDir, "cr", "settings.txt")));
		// A config with no parameters must leave the stored password usable, which the following
		// successful send shows.
		Run("config cr");
		Assert.StartsWith("sent id=", Run("send cr 447700900123 hello"));
		Run("config cr PasswordCredential=wrong");
		// Only the first 10 characters are compared, because the id after "failed id=" varies.
		Assert.Equal("failed id=", Run("send cr 447700900123 hello").Substring(0, 10));
		Assert.True(host.WaitFor("(1, 5681) Message sending failed. SMSC Responsed with negative Response value -1. Returned status is AUTH Invalid credentials"));
		// Only the send made with the right password reached the center.
		Assert.Single(center.Accepted);
	}

	[Fact]
	public void AnEmptyTextHasNoResultAndABadNumberIsRejected()
	{
		// A number with no text at all.
		Run("send cr 447700900123");
		Assert.True(host.WaitFor("failed (1, 5685) Message sending failed. No Status result returned in response from SMSC."));
		// The non-digit number is refused by the center and the reason appears in the reply.
		Assert.Contains("SMSC Responsed with negative Response value -2. Returned status is DEST Invalid destination", Run("send cr 44770x hello"));
		Assert.Empty(center.Accepted);
	}

	[Fact]
	public void AListenUrlWithoutPathListensAtTheRoot()
	{
		// The listen URL has no path, while the center is told to post to the root with a trailing
		// slash.
		string root = "http://127.0.0.1:" + TestNet.FreePort();
		center.CallbackUrl = root + "/";
		Assert.StartsWith("configured", Run("config cr tListenUrl=" + root));
		Run("connect cr");
		Run("send cr 447700900123 hello");
		Assert.True(host.WaitFor("delivery report 1: " + DeliveryStatus.Delivered));
	}

	[Fact]
	public void MenuShowsTheSettingsInTheConfigForm()
	{
		string html = Run("menu cr");
		Assert.Contains("NAME=\"OZFORM_tSendUrl\" value=\"" + sendUrl + "\"", html);
		Assert.Contains("type=\"PASSWORD\"", html);
		Assert.Contains("OZFORM_tReceiptMethod", html);
		Assert.Contains("Send empty optional values", html);
	}
}
