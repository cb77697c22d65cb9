using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using GatewayHost;
using SmsCenter;
using Xunit;

// What the tests that talk over 127.0.0.1 share, and the wait for a condition the FenreLin tests use.
static class TestNet
{
	/// <summary>A TCP port on 127.0.0.1 that nothing listened on a moment ago.</summary>
	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Serves the SmsCenter stand-in's provider on a free port, on a background thread; url: http://127.0.0.1:PORT (no slash).</summary>
	public static HttpListener Serve(Provider provider, out string url)
	{
		url = "http://127.0.0.1:" + FreePort();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(url + "/");
		listener.Start();
		new Thread(() => SmsCenter.Program.Serve(listener, provider)) { IsBackground = true }.Start();
		return listener;
	}

	/// <summary>Waits up to 10 s until the condition holds, else fails with the caller's line.</summary>
	public static void WaitFor(Func<bool> condition, [CallerLineNumber] int line = 0)
	{
		var end = DateTime.Now.AddSeconds(10);
		while (!condition())
		{
			Assert.True(DateTime.Now < end, "timed out at line " + line);
			Thread.Sleep(20);
		}
	}
}

// The gateway host stand-in with a data folder of its own (named after the test class) and a provider
// of the SmsCenter stand-in served at centerUrl; Dispose quits the host, stops the provider and deletes the folder.
public abstract class HostTest<TCenter> : IDisposable where TCenter : Provider, new()
{
	protected readonly Host host = new Host(TextWriter.Null);
	protected readonly TCenter center = new TCenter();
	readonly HttpListener listener;
	protected readonly string centerUrl;

	protected HostTest()
	{
		listener = TestNet.Serve(center, out centerUrl);
		host.DataDir = Path.Combine(Path.GetTempPath(), GetType().Name + Guid.NewGuid().ToString("N"));
	}

	public void Dispose()
	{
		host.Execute("quit");
		listener.Close();
		Directory.Delete(host.DataDir, true);
	}

	protected string Run(string line)
	{
		return host.Execute(line);
	}
}
