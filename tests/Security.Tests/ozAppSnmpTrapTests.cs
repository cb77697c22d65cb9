using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GatewayHost;
using SmsCenter;
using Xunit;

// The SNMP trap application run as the gateway host stand-in runs it: traps from Debian's snmptrap
// (package snmp) to a free port, alerts sent through the HTTP client driver to the SmsCenter stand-in.
public class ozAppSnmpTrapTests : IDisposable
{
	/// <summary>
	/// KeyOid names the varbind whose value the alert conditions test.
	/// </summary>
	const string TrapOid = "1.3.6.1.4.1.8072.2.3", KeyOid = TrapOid + ".2.1";
	readonly AppHost app = new AppHost();
	readonly int port = AppHost.FreePort(SocketType.Dgram, ProtocolType.Udp);
	/// <summary>
	/// The total of "Waiting for data." lines expected so far.
	/// </summary>
	int waits;

	public void Dispose()
	{
		app.Dispose();
	}

	/// <summary>Starts the application with a saved settings file (its port: a free one).</summary>
	void Load(string settings)
	{
		// The port line comes first, and every "&" in settings becomes a newline: "A=1&B=2"
		// becomes the lines "A=1" and "B=2".
		File.WriteAllText(Path.Combine(app.Dir("snmp"), "snmptrap.txt"), "TBSNMPAGENTPORT=" + port + "\n" + settings.Replace("&", "\n"));
		Start();
	}

	/// <summary>Loads the application and waits until it listens (or has handled every trap sent).</summary>
	void Start(int traps = 0)
	{
		// A load adds one expected line and n traps add n. In the first test, Load makes waits 1,
		// the restart makes it 2, and four traps make it 6.
		if (traps == 0)
			Assert.StartsWith("loaded", app.Run("load app snmp " + typeof(ozAppSnmpTrap.Main).Assembly.Location));
		waits += traps == 0 ? 1 : traps;
		Assert.True(app.WaitFor("Waiting for data.", waits));
	}

	/// <summary>Sends traps with snmptrap; waits until the application has logged the last one.</summary>
	void Traps(params string[] args)
	{
		foreach (string a in args)
		{
			// PORT in each argument string is replaced by the test's port.
			Process p = Process.Start(new ProcessStartInfo("snmptrap", a.Replace("PORT", port.ToString())) { UseShellExecute = false });
			p.WaitForExit();
			Assert.Equal(0, p.ExitCode);
		}
		Start(args.Length);
	}

	[Fact]
	public void PostedSettingsComeBackAtTheNextStartAndOnlyMatchingTrapsReachTheOutbox()
	{
		Load("");
		Assert.Contains("OZFORM_cbSmsOption2", app.Run("menu snmp SNMP Trap settings"));
		// The posted form asks for an alert when the key is at least 90, or when it is between 20
		// and 40.
		app.Run("post snmp SNMP Trap settings tbSnmpAgentPort=" + port + "&tbAgentHost=127.0.0.1&tbGtc=&tbStc=&tbOid=" + TrapOid + "&tbSmsAlertText=Trap alert"
			+ "&tbTelephoneNumbers=+3612345678, +3612345679&chbSendSms1=on&cbSmsOption1=%3E%3D&tbSms1Value=90&chbSendSms2=on&cbSmsOption2=between&tbSms2Value1=20&tbSms2Value2=40&tbKey=" + KeyOid);
		app.Run("shutdown snmp");
		Start();
		Assert.Contains("value=\"Trap alert\"", app.Run("menu snmp SNMP Trap settings"));
		// The values are 95, 30, 50, and 95 under OID .9. Only the first two pass, which gives two
		// alerts to two numbers each, or four stored messages.
		Traps("-v 1 -c public 127.0.0.1:PORT " + TrapOid + " 127.0.0.1 6 1 '' " + KeyOid + " i 95",
			"-v 2c -c public 127.0.0.1:PORT '' " + TrapOid + " " + KeyOid + " s 30 1.3.6.1.6.3.18.1.3.0 a 127.0.0.1",
			"-v 1 -c public 127.0.0.1:PORT " + TrapOid + " 127.0.0.1 6 1 '' " + KeyOid + " i 50",
			"-v 2c -c public 127.0.0.1:PORT '' " + TrapOid + ".9 " + KeyOid + " i 95 1.3.6.1.6.3.18.1.3.0 a 127.0.0.1");
		Assert.True(app.WaitFor("message 4 delivered to network via dt"));
		Assert.Equal(2, app.Count("Message sent: Trap alert, to: +3612345678, +3612345679"));
		Assert.Equal(new[] { "Trap alert", "Trap alert", "Trap alert", "Trap alert" }, app.Center.Stored.Select(m => m["msg"]));
		Assert.Equal(new[] { "+3612345678", "+3612345679", "+3612345678", "+3612345679" }, app.Center.Stored.Select(m => m["receiver"]));
		app.Run("shutdown snmp");
		// Binding the port again succeeds only if the application let it go at shutdown.
		new UdpClient(new IPEndPoint(IPAddress.Any, port)).Close();
	}

	[Fact]
	public void EveryFilterAndTheCommunityMustMatchAndNumbersCompareAsNumbers()
	{
		// Every filter is set: community, agent, generic and specific codes, and OID. The key must
		// match ^disk, or must not be between 20 and 40.
		Load("TBCOMMUNITYNAME=public&TBAGENTHOST=127.0.0.1&TBGTC=6&TBSTC=1&TBOID=" + TrapOid + "&TBKEY=" + KeyOid + "&TBSMSALERTTEXT=alert&TBTELEPHONENUMBERS=+3612345678"
			+ "&CHBSENDSMS1=on&CBSMSOPTION1=matching&TBSMS1VALUE=^disk&CHBSENDSMS2=on&CBSMSOPTION2=not between&TBSMS2VALUE1=20&TBSMS2VALUE2=40");
		// The first three traps differ in agent, generic code and specific code, so none of them
		// reaches a value check, and the private-community trap is dropped too.
		Traps("-v 1 -c public 127.0.0.1:PORT " + TrapOid + " 127.0.0.2 6 1 '' " + KeyOid + " s 9",
			"-v 1 -c public 127.0.0.1:PORT " + TrapOid + " 127.0.0.1 0 1 '' " + KeyOid + " s 9",
			"-v 1 -c public 127.0.0.1:PORT " + TrapOid + " 127.0.0.1 6 2 '' " + KeyOid + " s 9",
			"-v 1 -c public 127.0.0.1:PORT " + TrapOid + " 127.0.0.1 6 1 '' " + KeyOid + " s 30",
			"-v 1 -c public 127.0.0.1:PORT " + TrapOid + " 127.0.0.1 6 1 '' " + KeyOid + " s DISK",
			"-v 1 -c public 127.0.0.1:PORT " + TrapOid + " 127.0.0.1 6 1 '' " + KeyOid + " s 100",
			"-v 1 -c private 127.0.0.1:PORT " + TrapOid + " 127.0.0.1 6 1 '' " + KeyOid + " s 500",
			"-v 1 -c public 127.0.0.1:PORT " + TrapOid + " 127.0.0.1 6 1 '' " + KeyOid + " s 3");
		Assert.Equal(0, app.Count("Matching: 9"));
		Assert.Equal(1, app.Count("Regular expression: \"DISK\" matching \"^disk\""));
		// A value that is not a number counts as not between.
		Assert.Equal(1, app.Count("Matching: DISK is not between 20 and 40"));
		Assert.Equal(1, app.Count("Matching: 100 is not between 20 and 40"));
		Assert.Equal(0, app.Count("Matching: 500"));
		// Compared as strings, "3" would lie between "20" and "40". As a number it does not.
		Assert.Equal(1, app.Count("Matching: 3 is not between 20 and 40"));
		// DISK passes both conditions and alerts twice, while 100 and 3 alert once each: four in
		// all.
		Assert.Equal(4, app.Count("Message sent: alert"));
	}
}

// The gateway host stand-in with the HTTP client driver connected to the SmsCenter stand-in's http
// provider on 127.0.0.1, for the application plug-ins' tests.
class AppHost : IDisposable
{
	public readonly Host Host = new Host(TextWriter.Null);
	public readonly HttpProvider Center = new HttpProvider();
	readonly HttpListener listener;

	public AppHost()
	{
		string url;
		listener = TestNet.Serve(Center, out url);
		Host.DataDir = Path.Combine(Path.GetTempPath(), "AppHost" + Guid.NewGuid().ToString("N"));
		Run("load conn dt " + typeof(dordeTia.Main).Assembly.Location);
		// "%26" keeps the "&" inside TargetURL from splitting the config line, while $recipient
		// and $messagedata are placeholders filled per message.
		Run("config dt TargetURL=" + url + "/send.cgi?receiver=$recipient%26msg=$messagedata&RespSuccess=OK");
		Run("connect dt");
	}

	public void Dispose()
	{
		Host.Execute("quit");
		listener.Close();
		Directory.Delete(Host.DataDir, true);
	}

	public string Run(string line)
	{
		return Host.Execute(line);
	}

	/// <summary>An instance's config folder, created before the instance is loaded.</summary>
	public string Dir(string name)
	{
		// CreateDirectory also returns a folder that already exists, so calling this twice is
		// harmless.
		return Directory.CreateDirectory(Path.Combine(Host.DataDir, name)).FullName;
	}

	public int Count(string text)
	{
		lock (Host.Lines)
			return Host.Lines.Count(l => l.Contains(text));
	}

	/// <summary>Waits up to 10 s until that many printed lines hold the text.</summary>
	public bool WaitFor(string text, int count = 1)
	{
		// 200 tries of 50 ms give the 10 s limit.
		for (int i = 0; i < 200 && Count(text) < count; i++)
			Thread.Sleep(50);
		return Count(text) >= count;
	}

	public static int FreePort(SocketType type, ProtocolType protocol)
	{
		// Binding to port 0 lets the system choose a free UDP port. The socket is closed on
		// return, so the port is free only as of this check.
		using (Socket probe = new Socket(AddressFamily.InterNetwork, type, protocol))
		{
			probe.Bind(new IPEndPoint(IPAddress.Loopback, 0));
			return ((IPEndPoint)probe.LocalEndPoint).Port;
		}
	}
}
