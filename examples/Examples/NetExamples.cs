/*
 * Command-line demonstrations of the FenreLin.Net library. Each public method receives the full
 * argument array, with the command name in args[0], and returns a process exit code. Most examples
 * set up a server or device on the loopback address and attach handlers that echo or record what
 * arrives. They then drive a client and print each step. Replies that arrive on library threads
 * pass through BlockingCollection queues and are read with Take. Every wait is capped by Timeout,
 * so a silent peer ends a step instead of hanging the example.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using FenreLin;
using FenreLin.Net;

namespace Examples
{
	/// <summary>
	/// FenreLin.Net: each command builds the library's objects on 127.0.0.1 and prints what they do.
	/// </summary>
	static class NetExamples
	{
		/// <summary>
		/// This is in milliseconds and is used for every queue take and event wait.
		/// </summary>
		const int Timeout = 5000;

		static int FreePort()
		{
			// Port 0 makes the system choose a free port. The listener is then stopped at once,
			// which releases the port before the example binds to it.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static string Take(BlockingCollection<string> queue)
		{
			string item;
			// Returns the first queued item without its trailing line break, or "(nothing)" if no
			// item arrives within Timeout.
			return queue.TryTake(out item, Timeout) ? item.TrimEnd() : "(nothing)";
		}

		/// <summary>
		/// tcp [PORT]: a server account echoing on an accounts manager, a client account sending two
		/// lines; the server sees the client close, and stopping the BootLoader closes the server.
		/// </summary>
		public static int Tcp(string[] args)
		{
			return Echo(args, "TCP");
		}

		/// <summary>
		/// udp [PORT]: the same with the UDP client and server.
		/// </summary>
		public static int Udp(string[] args)
		{
			return Echo(args, "UDP");
		}

		static int Echo(string[] args, string protocol)
		{
			// args[1] is an optional port number, and int.Parse throws if it is not a number.
			int port = args.Length > 1 ? int.Parse(args[1]) : FreePort();
			bool tcp = protocol == "TCP";
			OzAccMan serverMan = new OzAccMan();
			OzAccServer serverAcc = new OzAccServer(protocol + " Server", port);
			// The cast gives both branches the common OzConnHandler type, so one variable can hold
			// either the TCP or the UDP server.
			OzConnHandler server = tcp ? (OzConnHandler)new OzConnHostTCPServer(serverMan, serverAcc) : new OzConnHostUDPServer(serverMan, serverAcc);
			ManualResetEvent clientGone = new ManualResetEvent(false);
			// The echo: whatever the server manager receives is sent back to the account of the
			// connection it came in on.
			serverMan.OnDataReceived += (s, e) => serverMan.SendData(e.ConnHandler.Account, e.Data);
			serverMan.OnDisconnected += (s, e) =>
			{
				Console.WriteLine("server: " + e.ConnHandler.ConnectionName + " disconnected");
				clientGone.Set();
			};
			if (!server.ConnectAndWait())
			{
				Console.WriteLine("server: cannot listen on port " + port);
				return 1;
			}
			Console.WriteLine("server: listening, " + serverAcc.Name);

			OzAccMan clientMan = new OzAccMan();
			BlockingCollection<string> replies = new BlockingCollection<string>();
			// Client replies arrive on a library thread, so they are queued here for Take on the
			// main thread.
			clientMan.OnDataReceived += (s, e) => replies.Add(e.Data.ToString());
			OzAccClient clientAcc = new OzAccClient(protocol + " Client", "127.0.0.1", port);
			OzConnHandler client = tcp ? (OzConnHandler)new OzConnHostTCPClient(clientMan, clientAcc) : new OzConnHostUDPClient(clientMan, clientAcc);
			if (!client.ConnectAndWait())
			{
				Console.WriteLine("client: cannot connect to " + clientAcc.Name);
				return 1;
			}
			foreach (string line in new[] { "hello\r\n", "world\r\n" })
			{
				clientMan.SendData(clientAcc, new OzDataString(line));
				Console.WriteLine("client: sent " + line.TrimEnd() + ", reply " + Take(replies));
			}
			client.DisconnectAndWait();
			// Only the TCP run waits for the server to see the client leave. The UDP run moves on
			// immediately.
			if (tcp)
				clientGone.WaitOne(Timeout);

			// StartExecution and then Stop. The loop polls IsDisconnected up to 50 times, 100 ms
			// apart, which is about 5 s. The exit code is 0 only if the server did close.
			BootLoader.StartExecution(true);
			BootLoader.Stop();
			for (int i = 0; i < 50 && !server.IsDisconnected; i++)
				Thread.Sleep(100);
			Console.WriteLine("server: " + (server.IsDisconnected ? "closed by the BootLoader stop" : "still open"));
			return server.IsDisconnected ? 0 : 1;
		}

		/// <summary>
		/// proxy: OzAccProxy between a client and a local TCP server answering "echo: " + data.
		/// </summary>
		public static int Proxy(string[] args)
		{
			OzAccMan serverMan = new OzAccMan();
			// The server prefixes each received message with "echo: " and sends it back on the
			// same connection.
			serverMan.OnDataReceived += (s, e) => serverMan.SendData(e.ConnHandler.Account, new OzDataString("echo: " + e.Data));
			OzConnHostTCPServer server = new OzConnHostTCPServer(serverMan, new OzAccServer("TCP Server", FreePort()));
			server.ConnectAndWait();

			// The proxy listens on its own free port and forwards traffic over TCP to the server's
			// listen port on 127.0.0.1.
			OzAccProxy proxy = new OzAccProxy("tcp", FreePort()) { Host = "127.0.0.1", HostPort = ((OzAccServer)server.Account).listenPort, HostProtocol = "tcp" };
			ProxyConnectionPair pair = null;
			ManualResetEvent clientIn = new ManualResetEvent(false), clientOut = new ManualResetEvent(false);
			// pair is kept for the prints below, and clientIn signals that it has been set.
			proxy.OnClientConnected += (s, e) => { pair = e.ConnectionPair; clientIn.Set(); };
			proxy.OnClientDisconnected += (s, e) => clientOut.Set();
			// These two handlers relay traffic both ways: client data goes on to the server, and
			// server data goes back to the client.
			proxy.OnClientDataReceived += (s, e) => proxy.SendToServer(e.ConnHandler);
			proxy.OnServerDataReceived += (s, e) => proxy.SendToClient(e.ConnHandler);
			proxy.StartListen();

			OzAccMan clientMan = new OzAccMan();
			BlockingCollection<string> replies = new BlockingCollection<string>();
			clientMan.OnDataReceived += (s, e) => replies.Add(e.Data.ToString());
			OzAccClient clientAcc = new OzAccClient("TCP Client", "127.0.0.1", proxy.ListenPort);
			OzConnHostTCPClient client = new OzConnHostTCPClient(clientMan, clientAcc);
			// The proxy's listener starts on its own thread.
			for (int i = 0; i < 50 && !client.ConnectAndWait(); i++)
				Thread.Sleep(100);
			if (!clientIn.WaitOne(Timeout))
				return 1;
			// The server side of the pair may connect after the client side does, so it is polled
			// for up to about 5 s.
			for (int i = 0; i < 50 && !pair.ConnServer.IsConnected; i++)
				Thread.Sleep(100);
			Console.WriteLine("proxy: " + pair.ConnClient.ConnectionName + " paired with " + pair.ConnServer.ConnectionName);

			clientMan.SendData(clientAcc, new OzDataString("hello"));
			Console.WriteLine("client: sent hello, reply " + Take(replies));
			Console.WriteLine("proxy transcript:");
			// LogMessages is indexed by the pair and returns that pair's transcript.
			Console.Write(proxy.LogMessages[pair]);

			client.DisconnectAndWait();
			// Count() is the LINQ extension method and counts the pairs left once the client has
			// disconnected.
			Console.WriteLine("proxy: " + (clientOut.WaitOne(Timeout) ? "client gone, pairs left " + proxy.ConnPairs.Count() : "client still paired"));
			proxy.StopListen();
			server.DisconnectAndWait();
			return 0;
		}

		/// <summary>
		/// websocket: a browser-style client (ClientWebSocket) against OzWebSocket on a TCP server
		/// account; a text frame each way.
		/// </summary>
		public static int WebSocket(string[] args)
		{
			OzAccMan man = new OzAccMan();
			OzWebSocket ws = new OzWebSocket(man);
			// Raw TCP data is handed to OzWebSocket. Its HandShaking and MessageReceived events
			// then report the handshake and each text message.
			man.OnDataReceived += (s, e) => ws.OnDataReceived(e);
			ws.HandShaking += (s, e) => Console.WriteLine("server: handshake with " + e.Account.Name);
			ws.MessageReceived += (s, e) =>
			{
				Console.WriteLine("server: received '" + e.Message + "'");
				ws.Send(e.Account, "echo: " + e.Message);
			};
			OzConnHostTCPServer server = new OzConnHostTCPServer(man, new OzAccServer("TCP Server", FreePort()));
			server.ConnectAndWait();

			using (ClientWebSocket browser = new ClientWebSocket())
			{
				// Each Wait(Timeout) returns after at most 5 s, whether or not the step has
				// finished.
				browser.ConnectAsync(new Uri("ws://127.0.0.1:" + ((OzAccServer)server.Account).listenPort + "/"), CancellationToken.None).Wait(Timeout);
				// The ö takes two bytes in UTF-8, so the echo checks that non-ASCII text survives
				// both directions.
				browser.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes("hello wörld")), WebSocketMessageType.Text, true, CancellationToken.None).Wait(Timeout);
				byte[] buffer = new byte[1024];
				WebSocketReceiveResult result = browser.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
				Console.WriteLine("browser: received '" + Encoding.UTF8.GetString(buffer, 0, result.Count) + "'");
			}
			server.DisconnectAndWait();
			return 0;
		}

		/// <summary>
		/// serial [SIMULATOR]: OzSerialPortProcessStdIO driving a modem simulator (modem.sh beside the
		/// program by default), then OzSerialPortVirtual with its line protocol.
		/// </summary>
		public static int Serial(string[] args)
		{
			// The default simulator is modem.sh in the program's base directory, and args[1]
			// overrides it.
			string simulator = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "modem.sh");
			OzAccMan man = new OzAccMan();
			BlockingCollection<string> lines = new BlockingCollection<string>();
			man.OnDataReceived += (s, e) => lines.Add(e.Data.ToString());

			OzAccSerial modemAcc = new OzAccSerial(simulator);
			OzSerialPortProcessStdIO modem = new OzSerialPortProcessStdIO(man, modemAcc);
			if (!modem.ConnectAndWait())
			{
				Console.WriteLine("modem: cannot start " + simulator);
				return 1;
			}
			foreach (string command in new[] { "AT\r\n", "AT+CSQ\r\n" })
			{
				man.SendData(modemAcc, new OzDataString(command));
				Console.WriteLine("modem: " + command.TrimEnd() + " -> " + Take(lines));
			}
			modem.DisconnectAndWait();

			OzAccSerial virtualAcc = new OzAccSerial("virtual0");
			// The virtual port name is registered first so that getPortList, checked below,
			// includes it.
			OzSerialPortList.RegisterPort(virtualAcc.PortName);
			OzSerialPortVirtual port = new OzSerialPortVirtual(man, virtualAcc);
			// Data from the PC side is decoded with the line protocol, and its parameters are
			// printed as key=value pairs.
			port.OnDataReceivedFromPc += (s, e) =>
			{
				OzPDULineProtocol received = new OzPDULineProtocol();
				received.Decode(e.Data.ToString());
				Console.WriteLine("virtual0: from the PC " + string.Join(", ", received.Parameters.Select(p => p.Key + "=" + p.Value)));
			};
			port.ConnectAndWait();
			Console.WriteLine("virtual0: in the port list " + OzSerialPortList.getPortList().Contains(virtualAcc.PortName));
			OzPDULineProtocol toDevice = new OzPDULineProtocol();
			toDevice.Parameters["id"] = "1";
			toDevice.Parameters["cmd"] = "AT+CMGS=\"+4512345678\"";
			// The encoded parameters are sent to the virtual account through the manager.
			// SendDataToPc below sends in the other direction, and what arrives ends up in lines
			// through the manager's handler.
			man.SendData(virtualAcc, toDevice.Encode());
			OzPDULineProtocol toPc = new OzPDULineProtocol();
			toPc.Parameters["id"] = "1";
			toPc.Parameters["reply"] = "+CMGS: 42";
			port.SendDataToPc(toPc);
			Console.WriteLine("PC: received " + Take(lines));
			port.DisconnectAndWait();
			return 0;
		}

		/// <summary>
		/// email HOST PORT FROM TO...: one mail per recipient, with an attachment, through an SMTP
		/// server (e.g. a local sink).
		/// </summary>
		public static int Email(string[] args)
		{
			if (args.Length < 5)
			{
				Console.WriteLine("Usage: Examples.exe email HOST PORT FROM TO...");
				return 1;
			}
			// The attachment is written to the temp folder on every run, replacing the previous
			// copy.
			string attachment = Path.Combine(Path.GetTempPath(), "fenrelin-net-example.txt");
			File.WriteAllText(attachment, "Attachment of the FenreLin.Net e-mail example.\n");
			EmailServerConfig config = new EmailServerConfig();
			// This uses no authentication and no transport security, as a local SMTP sink accepts.
			config.SMTP = new SMTPConfig(args[1], int.Parse(args[2]), SMTPConfig.AuthenticationType.NoAuthentication, SMTPConfig.SecurityType.None);
			EmailClient client = new EmailClient(config);
			int sent = 0, result = 0;
			// sent counts the successful mails, and each report names its first recipient.
			client.OnEmailSent += (s, e) => Console.WriteLine("email: mail " + (++sent) + " sent to " + e.Recipients[0]);
			client.OnEmailError += (s, e) =>
			{
				Console.WriteLine("email: error " + e.ErrorMessage);
				result = 1;
			};
			// Arguments from args[4] on are the recipients. result is returned as it stands when
			// Send returns.
			client.Send(new EmailMessage(args[3], "FenreLin.Net example", "Hello from the e-mail example.", new List<string> { attachment }), args.Skip(4).ToArray());
			return result;
		}

		/// <summary>
		/// network: the interfaces with their addresses, the default IP, the internet state and the
		/// serial port list.
		/// </summary>
		public static int Network(string[] args)
		{
			OzNetwork network = OzNetwork.DefaultNetwork;
			foreach (OzNetworkInterface nic in network.InterfaceList.Interfaces)
			{
				Console.WriteLine(nic.Name + " " + nic.NetworkInterfaceType + " " + nic.ConnectionStatus + " " + nic.PhysicalAddress);
				foreach (OzIPSettings ip in nic.BoundIPAddresses)
					Console.WriteLine("  " + ip.IPAddress + " mask " + ip.SubnetMask + " gateway " + ip.DefaultGateway + " " + ip.AddressSource);
			}
			// ?? prints "none" when there is no default address.
			Console.WriteLine("default IP: " + (network.GetDefaultIPAddress() ?? "none"));
			Console.WriteLine("internet: " + (network.IsConnectedToTheInternet() ? "connected" : "not connected"));
			Console.WriteLine("serial ports: " + string.Join(", ", OzSerialPortList.getPortList()));
			return 0;
		}

		/// <summary>
		/// message: an OzMessage serialized to XML and read back.
		/// </summary>
		public static int Message(string[] args)
		{
			OzMessage message = new OzMessage();
			message.CreateDate = DateTime.Now;
			message.Content = new OzMessageContent { Data = "Hello" };
			message.Validity = new OzValidityPeriod { ValidFromSubmission = TimeSpan.FromHours(1) };
			message.OptionalParameters["priority"] = 1;
			string xml = message.Serialize();
			Console.WriteLine(xml);
			OzMessage back = OzMessage.Deserialize(xml);
			Console.WriteLine("read back: id " + back.ID + ", content " + back.Content + ", valid " + back.Validity.ValidFromSubmission + ", priority " + back.OptionalParameters["priority"]);
			// The exit code is 0 only if the ID survives the XML round trip.
			return back.ID == message.ID ? 0 : 1;
		}
	}
}
