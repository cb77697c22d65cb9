/*
 * Tests drive the FenreLin.Net account managers and connection handlers over real loopback
 * sockets, a shell-script modem, a virtual serial port, a small SMTP sink run inside the test, and
 * the kernel routing table. Event handlers push whatever arrives into BlockingCollections, and
 * Take and Within cap every wait at ten seconds, so a broken handler fails its test instead of
 * hanging the run. Most tests keep one order: attach handlers to an OzAccMan, ConnectAndWait the
 * server, then the client, exchange data, then DisconnectAndWait both sides.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FenreLin;
using FenreLin.Net;
using Xunit;

// The BootLoader is process-wide and its stop closes every account manager's connections, so these
// tests run on their own, not beside the FenreLin tests.
[CollectionDefinition("FenreLin.Net", DisableParallelization = true)]
public class FenreLinNetCollection
{
}

[Collection("FenreLin.Net")]
public class FenreLinNetTests
{
	/// <summary>
	/// Waits up to ten seconds for the next queued item. The assertion message makes an empty queue
	/// distinguishable from a wrong value in the caller's own assertion.
	/// </summary>
	static T Take<T>(BlockingCollection<T> queue)
	{
		T item;
		Assert.True(queue.TryTake(out item, 10000), "nothing arrived");
		return item;
	}

	/// <summary>
	/// Runs the call on the thread pool so that a ConnectAndWait or DisconnectAndWait that never
	/// returns becomes a failed assertion after ten seconds. The task itself is not cancelled and
	/// keeps running.
	/// </summary>
	static T Within<T>(Func<T> call)
	{
		var task = Task.Run(call);
		Assert.True(task.Wait(10000), "call hung");
		return task.Result;
	}

	static OzConnHostTCPServer EchoServer(OzAccMan man, int port)
	{
		// The echo handler is attached before connecting, so even the first data is answered. It
		// replies on the account of the handler that received the data, which for a server is the
		// per-client accepted account rather than the listening one.
		man.OnDataReceived += (s, e) => man.SendData(e.ConnHandler.Account, e.Data);
		var server = new OzConnHostTCPServer(man, OzConnHostTCPServer.CreateConfig(port));
		Assert.True(Within(server.ConnectAndWait));
		return server;
	}

	static OzConnHandler Client(OzAccMan man, OzAccClient acc, BlockingCollection<string> received, bool udp = false)
	{
		// This handler hears every data event of the manager, so each client gets its own manager
		// to keep its replies apart. The udp flag picks the UDP host over TCP, and the client is
		// connected before it is returned.
		man.OnDataReceived += (s, e) => received.Add(e.Data.ToString());
		var client = udp ? (OzConnHandler)new OzConnHostUDPClient(man, acc) : new OzConnHostTCPClient(man, acc);
		Assert.True(Within(client.ConnectAndWait));
		return client;
	}

	#region Jobs

	[Fact]
	public void Tcp_EchoThroughTheAccountManagers_AndTheServerSeesTheClientClose()
	{
		var serverMan = new OzAccMan();
		var closed = new BlockingCollection<OzConnHandler>();
		serverMan.OnDisconnected += (s, e) => closed.Add(e.ConnHandler);
		var server = EchoServer(serverMan, TestNet.FreePort());
		var replies = new BlockingCollection<string>();
		var clientMan = new OzAccMan();
		// The client connects to the port held by the server's account after the server has
		// connected.
		var acc = OzConnHostTCPClient.CreateConfig("127.0.0.1", ((OzAccServer)server.Account).listenPort);
		var client = Client(clientMan, acc, replies);

		Assert.True(clientMan.SendData(acc, new OzDataString("hello\r\n")));
		Assert.Equal("hello\r\n", Take(replies));
		Assert.True(clientMan.SendData(acc, new OzDataString("world\r\n")));
		Assert.Equal("world\r\n", Take(replies));
		// An accepted client is registered in the server's manager as its own account, named after
		// the remote endpoint. Single also checks that exactly one client was accepted.
		var accepted = serverMan.GetAccounts().Single(a => a.Name.StartsWith("TCP client://127.0.0.1:"));
		Assert.True(serverMan.AccountConnected(accepted));

		// Only the client disconnects. The server learns of it through OnDisconnected with the
		// accepted account, but its connected state may clear a little later, which is why WaitFor
		// polls.
		Within(() => { client.DisconnectAndWait(); return true; });
		Assert.Same(accepted, Take(closed).Account);
		TestNet.WaitFor(() => !serverMan.AccountConnected(accepted));
		server.DisconnectAndWait();
	}

	[Fact]
	public void Udp_EchoThroughTheAccountManagers()
	{
		int port;
		// A UdpClient bound to port 0 gets a port from the operating system, and disposing it
		// frees that port for the server.
		using (var probe = new UdpClient(0))
			port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
		var serverMan = new OzAccMan();
		serverMan.OnDataReceived += (s, e) => serverMan.SendData(e.ConnHandler.Account, e.Data);
		var server = new OzConnHostUDPServer(serverMan, new OzAccServer("UDP Server", port));
		Assert.True(Within(server.ConnectAndWait));
		var replies = new BlockingCollection<string>();
		var clientMan = new OzAccMan();
		var acc = new OzAccClient("UDP Client", "127.0.0.1", port);
		var client = Client(clientMan, acc, replies, true);

		clientMan.SendData(acc, new OzDataString("one"));
		Assert.Equal("one", Take(replies));
		clientMan.SendData(acc, new OzDataString("two"));
		Assert.Equal("two", Take(replies));
		// A client connected again after a disconnect sends and receives on a new socket
		Within(() => { client.DisconnectAndWait(); return true; });
		Assert.True(Within(client.ConnectAndWait));
		clientMan.SendData(acc, new OzDataString("three"));
		Assert.Equal("three", Take(replies));
		// The server keeps an account for each remote UDP endpoint it heard from.
		Assert.Contains(serverMan.GetAccounts(), a => a.Name.StartsWith("UDP client://127.0.0.1:"));
		client.DisconnectAndWait();
		server.DisconnectAndWait();
		// Once both sides are disconnected, the server's per-client accounts are removed, so the
		// list empties.
		TestNet.WaitFor(() => serverMan.GetAccounts().Count == 0);
	}

	[Fact]
	public void Proxy_ForwardsBothWays_KeepsTheTranscript_AndDropsThePairWhenTheClientCloses()
	{
		var serverMan = new OzAccMan();
		// The "echo: " prefix shows that the reply passed through the real server and was not
		// looped back by the proxy.
		serverMan.OnDataReceived += (s, e) => serverMan.SendData(e.ConnHandler.Account, new OzDataString("echo: " + e.Data));
		var server = new OzConnHostTCPServer(serverMan, new OzAccServer("TCP Server", TestNet.FreePort()));
		Assert.True(Within(server.ConnectAndWait));
		var proxy = new OzAccProxy("tcp", TestNet.FreePort()) { Host = "127.0.0.1", HostPort = ((OzAccServer)server.Account).listenPort, HostProtocol = "tcp" };
		var pairs = new BlockingCollection<ProxyConnectionPair>();
		var gone = new BlockingCollection<ProxyConnectionPair>();
		// The proxy forwards nothing by itself: the two data handlers below pass each chunk on
		// with SendToServer and SendToClient.
		proxy.OnClientConnected += (s, e) => pairs.Add(e.ConnectionPair);
		proxy.OnClientDisconnected += (s, e) => gone.Add(e.ConnectionPair);
		proxy.OnClientDataReceived += (s, e) => proxy.SendToServer(e.ConnHandler);
		proxy.OnServerDataReceived += (s, e) => proxy.SendToClient(e.ConnHandler);
		proxy.StartListen();

		var replies = new BlockingCollection<string>();
		var clientMan = new OzAccMan();
		var acc = new OzAccClient("TCP Client", "127.0.0.1", proxy.ListenPort);
		clientMan.OnDataReceived += (s, e) => replies.Add(e.Data.ToString());
		var client = new OzConnHostTCPClient(clientMan, acc);
		// ConnectAndWait is retried until it returns true instead of being asserted once.
		TestNet.WaitFor(() => client.ConnectAndWait());
		var pair = Take(pairs);
		// The expected server-side leg name for the first pair is "tcp client1" plus the upstream
		// host and port.
		Assert.Equal("tcp client1://127.0.0.1:" + proxy.HostPort, pair.ConnServer.ConnectionName);
		TestNet.WaitFor(() => pair.ConnServer.IsConnected);

		clientMan.SendData(acc, new OzDataString("hello"));
		// Each side's chunk is buffered with CRLF before it is passed on.
		Assert.Equal("echo: hello\r\n\r\n", Take(replies));
		// The transcript is stored per pair and records the client's chunk first, then the
		// server's, each with its own label.
		TestNet.WaitFor(() => proxy.LogMessages[pair].ToString() == "client: hello\r\n\r\nserver: echo: hello\r\n\r\n\r\n");

		client.DisconnectAndWait();
		// Closing the client raises OnClientDisconnected with the same pair object and removes it
		// from ConnPairs right away. The server-side leg closes afterwards, hence the WaitFor.
		Assert.Same(pair, Take(gone));
		Assert.Empty(proxy.ConnPairs);
		TestNet.WaitFor(() => pair.ConnServer.IsDisconnected);
		proxy.StopListen();
		server.DisconnectAndWait();
	}

	[Fact]
	public void WebSocket_HandshakeAndATextFrameEachWay()
	{
		var man = new OzAccMan();
		var ws = new OzWebSocket(man);
		var messages = new BlockingCollection<string>();
		// Raw data events are routed into the WebSocket object, which answers the handshake and
		// unwraps frames into MessageReceived. The reply contains non-ASCII characters so that the
		// UTF-8 encoding of outgoing frames is checked too.
		man.OnDataReceived += (s, e) => ws.OnDataReceived(e);
		ws.MessageReceived += (s, e) =>
		{
			messages.Add(e.Message);
			ws.Send(e.Account, "pong \u00fc\u20ac");
		};
		var server = new OzConnHostTCPServer(man, new OzAccServer("TCP Server", TestNet.FreePort()));
		Assert.True(Within(server.ConnectAndWait));

		// A plain TcpClient plays the browser, so the bytes on the wire are built and read by
		// hand.
		using (var browser = new TcpClient("127.0.0.1", ((OzAccServer)server.Account).listenPort))
		{
			var stream = browser.GetStream();
			stream.ReadTimeout = 10000;
			var request = Encoding.ASCII.GetBytes("GET /chat HTTP/1.1\r\nHost: 127.0.0.1\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n" +
				"Sec-WebSocket-Key: dGhlIHNhbXBsZSBub25jZQ==\r\nSec-WebSocket-Version: 13\r\n\r\n");
			stream.Write(request, 0, request.Length);
			var reply = new StringBuilder();
			// Reads one byte at a time up to the blank line that ends the HTTP headers, so no byte
			// of a later frame is consumed.
			while (!reply.ToString().EndsWith("\r\n\r\n"))
				reply.Append((char)stream.ReadByte());
			Assert.StartsWith("HTTP/1.1 101 Switching Protocols\r\n", reply.ToString());
			// The accept value is derived from the request key as the WebSocket standard
			// prescribes, so a mismatch means the handshake is computed wrongly.
			Assert.Contains("Sec-WebSocket-Accept: s3pPLMBiTxaQ9kYGzzhZRbK+xOo=\r\n", reply.ToString());

			// A browser masks what it sends.
			var payload = Encoding.UTF8.GetBytes("ping \u00e9");
			var mask = new byte[] { 0x37, 0xfa, 0x21, 0x3d };
			// 0x81 sets FIN and the text opcode. The second byte ORs the mask bit 0x80 with the
			// payload length, which fits the seven-bit field because it is below 126: "ping é" is
			// 6 UTF-8 bytes, giving 0x86. The four mask bytes follow, then each payload byte XORed
			// with mask[i % 4].
			var frame = new byte[] { 0x81, (byte)(0x80 | payload.Length) }.Concat(mask).Concat(payload.Select((b, i) => (byte)(b ^ mask[i % 4]))).ToArray();
			stream.Write(frame, 0, frame.Length);
			Assert.Equal("ping \u00e9", Take(messages));

			Assert.Equal(0x81, stream.ReadByte());
			// Server frames are sent unmasked, so the second byte is the length itself. "pong ü€"
			// is 5 + 2 + 3 = 10 UTF-8 bytes.
			var answer = new byte[stream.ReadByte()];
			for (int i = 0; i < answer.Length; i++)
				answer[i] = (byte)stream.ReadByte();
			Assert.Equal("pong \u00fc\u20ac", Encoding.UTF8.GetString(answer));
		}
		server.DisconnectAndWait();
	}

	[Fact]
	public void SerialProcess_DrivesAModemSimulator_AndDisconnectsWhenItEnds()
	{
		var modem = Path.Combine(Path.GetTempPath(), "fenrelin-net-modem-" + Guid.NewGuid().ToString("N") + ".sh");
		// The script reads one line, prints OK with CRLF and exits. chmod makes it executable, so
		// this test needs a Unix shell.
		File.WriteAllText(modem, "#!/bin/sh\nread -r line\nprintf 'OK\\r\\n'\n");
		Process.Start("chmod", "+x " + modem).WaitForExit();
		var man = new OzAccMan();
		var lines = new BlockingCollection<string>();
		var closed = new BlockingCollection<OzConnHandler>();
		man.OnDataReceived += (s, e) => lines.Add(e.Data.ToString());
		man.OnDisconnected += (s, e) => closed.Add(e.ConnHandler);
		var acc = new OzAccSerial(modem);
		// The serial port here is the script run as a process, with the process's stdin and stdout
		// as the line.
		var port = new OzSerialPortProcessStdIO(man, acc);
		Assert.True(Within(port.ConnectAndWait));

		Assert.True(man.SendData(acc, new OzDataString("AT\r\n")));
		Assert.Equal("OK\r\n", Take(lines));
		// The simulator ends after one answer.
		Assert.Same(port, Take(closed));
		Assert.True(port.IsDisconnected);
		File.Delete(modem);

		// Once the script file is deleted, a fresh port on the same path reports failure by
		// returning false, within the time limit.
		Assert.False(Within(new OzSerialPortProcessStdIO(new OzAccSerial(modem)).ConnectAndWait));
	}

	[Fact]
	public void SerialVirtual_CarriesPduLinesBothWays_AndIsListed()
	{
		var man = new OzAccMan();
		var lines = new BlockingCollection<string>();
		var fromPc = new BlockingCollection<string>();
		man.OnDataReceived += (s, e) => lines.Add(e.Data.ToString());
		var acc = new OzAccSerial("virtual-test0");
		// The port name has to be registered before getPortList lists it.
		OzSerialPortList.RegisterPort(acc.PortName);
		var port = new OzSerialPortVirtual(man, acc);
		// OnDataReceivedFromPc sees what the manager sends down the virtual line. SendDataToPc
		// sends the other way, and that data arrives as a manager data event.
		port.OnDataReceivedFromPc += (s, e) => fromPc.Add(e.Data.ToString());
		Assert.True(Within(port.ConnectAndWait));
		Assert.Contains(acc.PortName, OzSerialPortList.getPortList());

		var pdu = new OzPDULineProtocol();
		pdu.Parameters["id"] = "7";
		pdu.Parameters["text"] = "a&b=c +45 \u00e6";
		man.SendData(acc, pdu.Encode());
		// Pairs are joined with & in insertion order, and each value is percent-encoded as UTF-8:
		// space becomes %20, + becomes %2B, and æ becomes %C3%A6.
		Assert.Equal("id=7&text=a%26b%3Dc%20%2B45%20%C3%A6", Take(fromPc));
		port.SendDataToPc(pdu);
		var decoded = new OzPDULineProtocol();
		Assert.True(decoded.Decode(Take(lines)));
		Assert.Equal(pdu.Parameters, decoded.Parameters);

		// A pair without '=' makes Decode return false and leaves Parameters empty. A bare line
		// end also fails.
		Assert.False(decoded.Decode("id=7&garbage"));
		Assert.Empty(decoded.Parameters);
		Assert.False(decoded.Decode("\r\n"));
		port.DisconnectAndWait();
	}

	[Fact]
	public void Email_OneMailPerRecipientWithTheAttachment_AndOneErrorWhenTheServerIsGone()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var mails = new BlockingCollection<string>();
		// A minimal SMTP sink: it sends a greeting, answers 250 to each command and 354 to DATA,
		// collects lines until a lone "." and stores them as one mail, and ends the connection on
		// QUIT. Stopping the listener makes AcceptTcpClient throw, and the empty catch ends the
		// thread.
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					using (var connection = listener.AcceptTcpClient())
					{
						var reader = new StreamReader(connection.GetStream());
						var writer = new StreamWriter(connection.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
						writer.WriteLine("220 sink");
						StringBuilder data = null;
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							if (data != null && line == ".")
							{
								mails.Add(data.ToString());
								data = null;
								writer.WriteLine("250 queued");
							}
							else if (data != null)
								data.AppendLine(line);
							else if (line.StartsWith("DATA"))
							{
								data = new StringBuilder();
								writer.WriteLine("354 go on");
							}
							else if (line.StartsWith("QUIT"))
							{
								writer.WriteLine("221 bye");
								break;
							}
							else
								writer.WriteLine("250 ok");
						}
					}
				}
			}
			catch
			{
			}
		}) { IsBackground = true }.Start();

		var attachment = Path.Combine(Path.GetTempPath(), "fenrelin-net-attachment.txt");
		File.WriteAllText(attachment, "attached");
		var config = new EmailServerConfig();
		config.SMTP = new SMTPConfig("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, SMTPConfig.AuthenticationType.NoAuthentication, SMTPConfig.SecurityType.None);
		var client = new EmailClient(config);
		int sent = 0;
		var errors = new List<string>();
		var sentTo = new List<string>();
		client.OnEmailSent += (s, e) => { sent++; sentTo.Add(string.Join(",", e.Recipients)); };
		client.OnEmailError += (s, e) => errors.Add(e.ErrorMessage);
		// The second attachment path does not exist. The assertions below expect it to be left out
		// without raising an error.
		var message = new EmailMessage("gateway@example.org", "Report", "Body text", new List<string> { attachment, "/nonexistent/missing.txt" });
		// Two recipients give two separate mails, each reported by its own OnEmailSent listing
		// only that recipient.
		client.Send(message, new[] { "a@example.org", "b@example.org" });

		Assert.Equal(2, sent);
		Assert.Equal(new[] { "a@example.org", "b@example.org" }, sentTo);
		Assert.Empty(errors);
		foreach (var to in new[] { "a@example.org", "b@example.org" })
		{
			var mail = Take(mails);
			Assert.Contains("To: " + to, mail);
			Assert.Contains("filename=fenrelin-net-attachment.txt", mail);
			Assert.DoesNotContain("missing.txt", mail);
		}

		// With no server listening, one send raises exactly one OnEmailError and no OnEmailSent.
		listener.Stop();
		client.Send(message, "a@example.org");
		Assert.Equal(2, sent);
		Assert.Single(errors);
	}

	[Fact]
	public void Network_RoutesFromTheKernel_GiveTheDefaultAddressAndTheInternetState()
	{
		// /proc/net/route is Linux-only. After its header line, the second tab-separated column is
		// the destination in hex, and "00000000" marks a default route.
		var table = File.ReadAllLines("/proc/net/route").Skip(1).Select(l => l.Split('\t')).ToList();
		var network = OzNetwork.DefaultNetwork;
		Assert.Equal(table.Count, network.RoutingTable.Routes.Count);
		var ownAddresses = NetworkInterface.GetAllNetworkInterfaces()
			.SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(u => u.Address.ToString()).ToList();
		Assert.NotEmpty(network.InterfaceList.Interfaces);
		// With a default route, the address must be one of this machine's own addresses and the
		// internet check must pass. Without one, no address is given.
		if (table.Any(col => col[1] == "00000000"))
		{
			Assert.Contains(network.GetDefaultIPAddress(), ownAddresses);
			Assert.True(network.IsConnectedToTheInternet());
		}
		else
			Assert.Null(network.GetDefaultIPAddress());
	}

	[Fact]
	public void RoutingTable_DefaultRouteIsTheLowestMetricZeroRoute_OrNone()
	{
		var table = new OzRoutingTable();
		table.Routes.Add(new OzRoutingEntry { NetworkDestination = "10.0.0.0", Gateway = "0.0.0.0", Interface = "10.0.0.5", Metric = 1 });
		Assert.Null(table.GetDefaltRoute());
		Assert.Null(table.GetDefaultIPAddress());
		table.Routes.Add(new OzRoutingEntry { NetworkDestination = "0.0.0.0", Gateway = "10.0.0.1", Interface = "10.0.0.5", Metric = 100 });
		table.Routes.Add(new OzRoutingEntry { NetworkDestination = "0.0.0.0", Gateway = "10.1.0.1", Interface = "10.1.0.5", Metric = 20 });
		Assert.Equal("10.1.0.5", table.GetDefaultIPAddress());
	}

	[Fact]
	public void OzMessage_SerializesToXmlAndBack()
	{
		var message = new OzMessage { Content = new OzMessageContent { Data = "Hello" }, Validity = new OzValidityPeriod { ValidFromSubmission = TimeSpan.FromHours(2) } };
		message.OptionalParameters["priority"] = 3;
		// The round trip goes through the Str text. Assert.Equal on object compares the boxed
		// values, so the priority must come back as an int and not as a long or a string.
		var back = OzMessage.Deserialize(message.Str);
		Assert.Equal(message.ID, back.ID);
		Assert.Equal("Hello", back.Content.ToString());
		Assert.Equal(TimeSpan.FromHours(2), back.Validity.ValidFromSubmission);
		Assert.Equal(3, back.OptionalParameters["priority"]);
	}

	[Fact]
	public void BootLoaderStop_ClosesTheManagersConnections()
	{
		var man = new OzAccMan();
		var server = EchoServer(man, TestNet.FreePort());
		Assert.True(man.AccountConnected(server.Account));
		// The manager was created before the BootLoader started, and Stop still closes its server.
		// This process-wide reach is why the collection runs alone.
		BootLoader.StartExecution(true);
		BootLoader.Stop();
		TestNet.WaitFor(() => server.IsDisconnected);
		Assert.False(man.AccountConnected(server.Account));
	}

	#endregion

	#region Handler rules

	[Fact]
	public void Layering_ForksTheUpperLayerPerClient_AndOnlyTheTopLayerIsRegistered()
	{
		var man = new OzAccMan();
		man.OnDataReceived += (s, e) => man.SendData(e.ConnHandler.Account, e.Data);
		// The server has no manager; only the "echo" layer above it is bound to man. Each accepted
		// client gets its own copy of that layer, named "echo" with the recursive name
		// echo@<client endpoint>.
		var server = new OzConnHostTCPServer(OzConnHostTCPServer.CreateConfig(TestNet.FreePort()));
		server.AddLayerAbove(new OzConnHandler(man, new OzAcc("echo")));
		Assert.True(Within(server.ConnectAndWait));
		int port = ((OzAccServer)server.Account).listenPort;

		foreach (var text in new[] { "1", "2" })
		{
			var replies = new BlockingCollection<string>();
			var clientMan = new OzAccMan();
			var acc = new OzAccClient("TCP Client", "127.0.0.1", port);
			Client(clientMan, acc, replies);
			clientMan.SendData(acc, new OzDataString(text));
			Assert.Equal(text, Take(replies));
		}

		var forks = man.GetAccounts().Where(a => a.RecursiveName().StartsWith("echo@TCP client://127.0.0.1:")).ToList();
		Assert.Equal(2, forks.Count);
		Assert.NotEqual(forks[0].RecursiveName(), forks[1].RecursiveName());
		Assert.All(forks, f => Assert.Equal("echo", f.Name));
		// The TCP client accounts under the forks are not registered with the manager; only the
		// top layers are.
		Assert.DoesNotContain(man.GetAccounts(), a => a is OzAccClient);
		// Looking up the name of a lower account returns the fork that sits above it.
		Assert.Same(forks[0], man.FindAccount(forks[0].AccLayerBellow.Name));
		Within(() => { server.DisconnectAndWait(); return true; });
	}

	/// <summary>
	/// Its disconnect always throws, to check that disconnect events still fire when the layer
	/// below fails.
	/// </summary>
	class FailingDisconnect : OzConnHandler
	{
		public FailingDisconnect(OzAcc acc) : base(acc) { }

		protected override void PerformDisconnect()
		{
			throw new IOException("already gone");
		}
	}

	[Fact]
	public void Disconnect_RaisesDisconnectedOnce_AlsoWhenTheLayerBelowFails_OrOneHandlerHearsBothEvents()
	{
		var events = new List<string>();
		// The list is locked because handlers may be called from connection threads.
		EventHandler<OzConnEventArgs> both = (s, e) => { lock (events) events.Add(((OzConnHandler)s).Account.Name + " " + e.EventName); };
		var lower = new FailingDisconnect(new OzAcc("lower")) { UseThread = false };
		var upper = lower.AddLayerAbove(new OzConnHandler(new OzAcc("upper")) { UseThread = false });
		upper.OnDisconnected += both;
		Assert.True(upper.ConnectAndWait());
		upper.DisconnectAndWait();
		Assert.True(lower.IsDisconnected);
		var single = new OzConnHandler(new OzAcc("single"));
		single.OnConnected += both;
		single.OnDisconnected += both;
		Assert.True(Within(single.ConnectAndWait));
		Within(() => { single.DisconnectAndWait(); return true; });
		// The failing lower layer still yields exactly one Disconnected on the upper one. A
		// handler subscribed to both events on one connection records each of them once.
		Assert.Equal(new[] { "upper Disconnected", "single Connected", "single Disconnected" }, events);
	}

	[Fact]
	public void ConnManager_KeepsEachConnectionUnderTheMultiPolicy_AndOnlyTheLastUnderTheSingle()
	{
		var multi = new OzConnManager { connectionPolicy = OzConnManager.ConnectionPolicy.multiConnectionsPerAccount };
		var single = new OzConnManager();
		foreach (var manager in new[] { multi, single })
			for (int i = 0; i < 2; i++)
				manager.AddConnection(new OzConnHandler(new OzAcc("c" + i)) { UseThread = false });
		// Two connections for the accounts "c0" and "c1" are both kept under
		// multiConnectionsPerAccount, while the default policy keeps only one.
		Assert.Equal(2, multi.ConnectionCount());
		Assert.Equal(1, single.ConnectionCount());
	}

	[Fact]
	public void RefusedConnect_ReturnsFalse_AndTheWaitsDoNotHang()
	{
		// Nothing listens on the free port, so the connection is refused. ConnectAndWait returns
		// false, and a later DisconnectAndWait still finishes and leaves the handler disconnected.
		var client = new OzConnHostTCPClient(OzConnHostTCPClient.CreateConfig("127.0.0.1", TestNet.FreePort()));
		Assert.False(Within(client.ConnectAndWait));
		Assert.True(Within(() => { client.DisconnectAndWait(); return client.IsDisconnected; }));
	}

	[Fact]
	public void BusyPort_RefusesTheSecondServer()
	{
		var first = EchoServer(new OzAccMan(), TestNet.FreePort());
		// The second server asks for the listen port the first one already holds.
		var second = new OzConnHostTCPServer(new OzAccServer("TCP Server", ((OzAccServer)first.Account).listenPort));
		Assert.False(Within(second.ConnectAndWait));
		first.DisconnectAndWait();
	}

	[Fact]
	public void SendOnADisconnectedAccount_FailsWithDisconnectedAndSubmitFailed()
	{
		var man = new OzAccMan();
		var acc = new OzAccClient("TCP Client", "127.0.0.1", TestNet.FreePort());
		var events = new List<string>();
		man.OnDisconnected += (s, e) => events.Add("disconnected " + e.ConnHandler.Account.Name);
		man.OnSubmitFailed += (s, e) => events.Add("failed " + e.Data);
		// The account was never connected. SendData returns false and raises OnDisconnected, then
		// OnSubmitFailed carrying the data's text, in that order.
		Assert.False(man.SendData(acc, new OzDataString("x")));
		Assert.Equal(new[] { "disconnected " + acc.Name, "failed x" }, events);
	}

	[Fact]
	public void Ethernet_ReportsItsSendsAsSent()
	{
		var sent = new BlockingCollection<string>();
		// The factory builds an ethernet handler from a serial account. Each send must be reported
		// through OnSubmitSuccessful with the same text.
		var eth = OzEthernetFactory.CreateEthernetInstance(new OzAccSerial("eth-test0"));
		eth.OnSubmitSuccessful += (s, e) => sent.Add(e.Data.ToString());
		Assert.True(Within(eth.ConnectAndWait));
		eth.SendData("AT\r");
		Assert.Equal("AT\r", Take(sent));
		eth.DisconnectAndWait();
	}

	#endregion
}
