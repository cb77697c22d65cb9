/*
 * Runs the ixneRio RSS-to-SMS application in an AppHost. Feeds come from an in-process
 * HttpListener that maps request paths to the RSS strings in feeds, and the checks read back what
 * the SmsCenter provider stored. Load writes a settings file that fetches nothing and then loads
 * the application. Post saves new settings, which starts a fetch. Each new item becomes an SMS;
 * Sent waits for the count-th delivery and returns every stored text cut down to the part after "
 * - ". The newest sent item's time is kept in rssrefresh.txt, which Stored reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using GatewayHost;
using Xunit;

// The RSS to SMS application run as the gateway host stand-in runs it: feeds from a local HTTP server,
// news sent through the HTTP client driver to the SmsCenter stand-in.
public class ixneRioTests : IDisposable
{
	readonly AppHost app = new AppHost();
	readonly HttpListener server = new HttpListener();
	readonly Dictionary<string, string> feeds = new Dictionary<string, string>();
	readonly string url;

	public ixneRioTests()
	{
		url = "http://127.0.0.1:" + TestNet.FreePort() + "/";
		server.Prefixes.Add(url);
		server.Start();
		// A background thread, so it cannot keep the process alive. Errors from single requests,
		// including the one Close raises, are ignored, and the loop ends once the listener stops.
		new Thread(() => {
			while (server.IsListening)
				try { Answer(server.GetContext()); } catch (Exception) { }
		}) { IsBackground = true }.Start();
	}

	public void Dispose()
	{
		app.Dispose();
		server.Close();
	}

	void Answer(HttpListenerContext context)
	{
		string feed;
		lock (feeds)
			feeds.TryGetValue(context.Request.Url.AbsolutePath, out feed);
		// Unknown paths get 404 with an empty body.
		context.Response.StatusCode = feed == null ? 404 : 200;
		byte[] body = Encoding.UTF8.GetBytes(feed ?? "");
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	static string Rss(params string[] items)
	{
		// Each item is "title|pubDate": "A|x" gives an item titled A with pubDate x; an item
		// without "|" throws.
		return "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>t</title>"
			+ string.Concat(items.Select(i => "<item><title>" + i.Split('|')[0] + "</title><pubDate>" + i.Split('|')[1] + "</pubDate></item>")) + "</channel></rss>";
	}

	void Feed(string path, string rss)
	{
		lock (feeds)
			feeds[path] = rss;
	}

	/// <summary>Starts with saved settings that read nothing (no refresh interval).</summary>
	void Load()
	{
		File.WriteAllText(Path.Combine(app.Dir("rss"), "rsstosms.txt"), "TBFEEDURL=\nTBRECIPIENT=+3612345678\nTBREFRESHINTERVAL=0\n");
		Assert.StartsWith("loaded", app.Run("load app rss " + typeof(ixneRio.Main).Assembly.Location));
	}

	string Post(string feed, int interval, string proxy = "cbProxyUse=off")
	{
		return app.Run("post rss RSS to SMS settings tbRecipient=+3612345678&tbFeedUrl=" + feed + "&tbRefreshInterval=" + interval + "&" + proxy);
	}

	string[] Sent(int count)
	{
		Assert.True(app.WaitFor("message " + count + " delivered to network via dt"));
		// Returns all stored messages, not only the newest. "xyz - Item 3" gives "Item 3"; without
		// " - ", IndexOf gives -1 and only the first two characters are dropped.
		return app.Center.Stored.Select(m => m["msg"].Substring(m["msg"].IndexOf(" - ") + 3)).ToArray();
	}

	DateTime Stored()
	{
		return DateTime.Parse(File.ReadAllText(Path.Combine(app.Host.DataDir, "rss", "rssrefresh.txt")));
	}

	[Fact]
	public void PostSendsTheNewestItemThenATickOnlyNewerOnesAndShutdownStopsTheTimer()
	{
		Load();
		Assert.Contains("OZFORM_tbFeedUrl", app.Run("menu rss RSS to SMS settings"));
		// The items are out of order; the first post sends only the newest by pubDate.
		Feed("/news.xml", Rss("Item 1|Mon, 06 Jan 2025 08:00:00 GMT", "Item 3|Mon, 06 Jan 2025 10:00:00 GMT", "Item 2|Mon, 06 Jan 2025 09:00:00 GMT"));
		Assert.Contains("value=\"" + url + "news.xml\"", Post(url + "news.xml", 30));
		Assert.Equal(new[] { "Item 3" }, Sent(1));
		Feed("/news.xml", Rss("Item 0|Mon, 06 Jan 2025 07:00:00 GMT", "Item 3|Mon, 06 Jan 2025 10:00:00 GMT", "Item 4|Mon, 06 Jan 2025 11:00:00 GMT"));
		// a post with the same address runs a tick at once
		Post(url + "news.xml", 30);
		// Item 0 is older and Item 3 was already sent, so only Item 4 is new.
		Assert.Equal(new[] { "Item 3", "Item 4" }, Sent(2));
		// The stored time is the pubDate of the newest item sent.
		Assert.Equal(DateTime.Parse("Mon, 06 Jan 2025 11:00:00 GMT"), Stored());
		// The private timer field is read through reflection to check that shutdown disables it.
		System.Timers.Timer timer = (System.Timers.Timer)typeof(ixneRio.Main).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app.Host.Get<AppInstance>("rss").Plugin);
		Assert.True(timer.Enabled);
		app.Run("shutdown rss");
		Assert.False(timer.Enabled);
	}

	[Fact]
	public void ZoneNamesAreReadAFailedDownloadKeepsTheStoredTimeAndABadDateStops()
	{
		Load();
		// EST is five hours behind GMT, so A comes one hour after B and is the only item sent.
		Feed("/a.xml", Rss("A|Mon, 06 Jan 2025 05:00:00 EST", "B|Mon, 06 Jan 2025 09:00:00 GMT"));
		Post(url + "a.xml", 0);
		Assert.Equal(new[] { "A" }, Sent(1));
		// A missing feed logs a download error and leaves the stored time at A's time in GMT.
		Post(url + "b.xml", 0);
		Assert.True(app.WaitFor("Error while downloading RSS feed " + url + "b.xml"));
		Assert.Equal(DateTime.Parse("Mon, 06 Jan 2025 10:00:00 GMT"), Stored());
		// the next tick: only items after the stored time, one at that time is not sent again
		Feed("/b.xml", Rss("C|Mon, 06 Jan 2025 10:00:00 GMT", "D|Mon, 06 Jan 2025 11:00:00 +0000", "E|Mon, 06 Jan 2025 08:00:00 GMT"));
		// C equals the stored time and E is earlier, so only D is sent; "+0000" is read like GMT.
		Post(url + "b.xml", 30);
		Assert.Equal(new[] { "A", "D" }, Sent(2));
		// An unparseable pubDate is logged and ends the tick with a timer error.
		Feed("/b.xml", Rss("F|yesterday"));
		Post(url + "b.xml", 30);
		Assert.True(app.WaitFor("Invalid Time format: yesterday"));
		Assert.True(app.WaitFor("Timer error."));
	}

	[Fact]
	public void ProxyIsUsedWhenOn()
	{
		TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
		proxy.Start();
		string requested = null;
		// A proxy that handles one connection at a time: it records the request line, skips
		// headers up to the blank line and answers with a fixed feed.
		new Thread(() => {
			try {
				while (true)
					using (TcpClient client = proxy.AcceptTcpClient())
					using (StreamReader reader = new StreamReader(client.GetStream()))
					{
						requested = reader.ReadLine();
						while (reader.ReadLine() != "") { }
						string body = Rss("Via proxy|Mon, 06 Jan 2025 10:00:00 GMT");
						// Content-Length uses the string length, which equals the byte count
						// because this body is ASCII.
						byte[] answer = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
						client.GetStream().Write(answer, 0, answer.Length);
					}
			} catch (Exception) { }
		}) { IsBackground = true }.Start();
		Load();
		// The .invalid domain never resolves, so the feed can only arrive through the proxy.
		Post("http://feed.invalid/news.xml", 0, "cbProxyUse=on&tbProxyAddress=http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
		Assert.Equal(new[] { "Via proxy" }, Sent(1));
		// A request sent through a proxy carries the absolute URL in its request line.
		Assert.Equal("GET http://feed.invalid/news.xml HTTP/1.1", requested);
		proxy.Stop();
	}
}
