using SmsCenter;
using Xunit;

// The MadarWS driver run as the gateway host stand-in runs it, against the SmsCenter stand-in's
// madar provider on 127.0.0.1.
public class ozDrvMadarWSTests : HostTest<MadarProvider>
{
	readonly string url;

	public ozDrvMadarWSTests()
	{
		url = centerUrl + "/SMS/SSMS.cgi/soap/ISSMSService";
		Run("load conn md " + typeof(ozDrvMadarWS.Main).Assembly.Location);
		Run("config md TargetURL=" + url + "&Username=" + MadarProvider.Username + "&Password=" + MadarProvider.Password);
	}

	[Fact]
	public void LogsInSendsToTwoNumbersAndLogsOff()
	{
		// A wrong password first, so the failed login and its "(0)" reply are seen before the good
		// one.
		Run("config md Password=wrong");
		Assert.Equal("not connected (0)", Run("connect md"));
		Assert.True(host.WaitFor("Error 4701: Login to the Madar web service failed: Login function returned false."));
		Run("config md Password=" + MadarProvider.Password);
		Assert.Equal("connected", Run("connect md"));
		Assert.True(host.WaitFor("name Madar test account, user id 7."));
		// Each comma-separated number becomes its own accepted entry, hence a count of 2 with the
		// second number in the second entry.
		Assert.StartsWith("sent id=", Run("send md 966501234567,966501234568 salam"));
		Assert.Equal(2, center.Accepted.Count);
		Assert.EndsWith("to=966501234568 text=salam", center.Accepted[1]);
		Run("disconnect md");
		// After disconnect the service refuses the send, and the count stays at 2.
		Assert.Contains("Message sending failed: SendSMSToPhones function returned a 'false' response.", Run("send md 966501234567 after logoff"));
		Assert.True(host.WaitFor("failed (1, 4702)"));
		Assert.Equal(2, center.Accepted.Count);
	}

	[Fact]
	public void AnUnreachableServiceFailsTheConnectAndTheSubmitAsksForADisconnection()
	{
		// Nothing listens on a fresh free port, so every request to it fails.
		Run("config md TargetURL=http://127.0.0.1:" + TestNet.FreePort() + "/SMS/SSMS.cgi/soap/ISSMSService");
		Assert.Equal("not connected (0)", Run("connect md"));
		Assert.True(host.WaitFor("Error 4701"));
		Assert.StartsWith("failed", Run("send md 966501234567 hello"));
		// A failed submit against the unreachable service makes the driver ask the host to
		// disconnect it.
		Assert.True(host.WaitFor("driver requested disconnection"));
	}

	[Fact]
	public void WithoutAServerAFailedConnectReturnsZero()
	{
		// Used without the host: DoInit(null) and no reachable server, so OnConnect reports
		// failure as 0, the same number the host shows in "not connected (0)".
		ozDrvMadarWS.Main driver = new ozDrvMadarWS.Main();
		driver.DoInit(null);
		Assert.Equal(0, driver.OnConnect());
	}

	[Fact]
	public void MenuShowsTheSettingsInTheConfigForm()
	{
		string html = Run("menu md");
		Assert.Contains("NAME=\"OZFORM_TargetURL\" value=\"" + url + "\"", html);
		Assert.Contains("<INPUT type=\"PASSWORD\"", html);
		Assert.Contains("ID=\"OZFORM_Username_LABEL\" >Username:", html);
	}
}
