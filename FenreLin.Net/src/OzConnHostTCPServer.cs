using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FenreLin.Net
{
    /// <summary>
    /// TCP server class
    /// </summary>
    public class OzConnHostTCPServer : OzConnHandler
    {
        TcpListener _listener;
        Thread _listenThread;
        /// <summary>
        /// Accepted clients; each removes itself through its OnDisconnected handler.
        /// </summary>
        List<OzConnHostTCPClient> connectedClients = new List<OzConnHostTCPClient>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acc">Account</param>
        public OzConnHostTCPServer(OzAcc acc)
            : base(acc) { }

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="accMan">Account manager</param>
		/// <param name="acc">Account</param>
        public OzConnHostTCPServer(OzAccMan accMan, OzAcc acc) 
            : base(accMan, acc) { }

        /// <summary>
        /// Checks whether an account belongs to this connection type
        /// </summary>
        /// <param name="account">The account for validation</param>
        /// <returns>True if supported, false if not</returns>
        public override bool IsSupportedAccount(OzAcc account)
        {
            return (account is OzAccServer);
        }

        protected override ConnectionStateType PerformConnect()
        {
            try 
            {
				// The port is bound here, so a busy port gives Disconnected.
				_listener = new TcpListener(IPAddress.Any, Config.listenPort);
				_listener.Start();
				_listenThread = new Thread(ListenForClients);
                _listenThread.Start();
                return ConnectionStateType.Connected;
            }
            catch(Exception e) 
            {
				OzLogger.Log(LogSource, LogLevel.Error, "Cannot start TCP listener at " + Config + ". " + e.Message);
				return ConnectionStateType.Disconnected;
            }
        }

        protected override void PerformDisconnect()
        {
            try 
            {
                lock (connectedClients)
                {
                    foreach(OzConnHostTCPClient cl in connectedClients.ToArray()) 
                    {
                        cl.Disconnect();
                    }

                    connectedClients.Clear();
                }

                // Stop makes the blocked AcceptTcpClient throw, and the loop then ends (an Abort
                // here can crash Mono's runtime). Any error here is ignored.
                _listener.Stop();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Listening for incomming connections
        /// </summary>
        private void ListenForClients()
        {
            // Ends once a disconnect has stopped the listener; every other accept error is ignored.
            while(true) 
            {
                try 
                {
                    TcpClient client = _listener.AcceptTcpClient();

                    IPEndPoint ep = (IPEndPoint)client.Client.RemoteEndPoint;
                    OzAccClient acc = new OzAccClient("TCP client", ep.Address.ToString(), ep.Port);

                    OzConnHostTCPClient tcpClient = new OzConnHostTCPClient(this.AccountManager, acc, client);
                    tcpClient.LogConnectionErrors = this.LogConnectionErrors;
                    tcpClient.LogDataTransmissionErrors = this.LogDataTransmissionErrors;

                    if (this.LayerAbove != null)
                    {
                        // Each client gets the result of Fork() on the layer above, not the shared
                        // instance.
                        tcpClient.AddLayerAbove(this.LayerAbove.Fork());
                    }

                    tcpClient.OnDisconnected += tcpClient_onDisconnected;
					// With a supplied socket PerformConnect only starts the read loop and reports
					// Connected.
					tcpClient.ConnectAndWait();
                    lock (connectedClients)
                        connectedClients.Add(tcpClient);
                }
                catch
                {
                    if (DesiredState == DesiredStateType.Disconnected)
                        return;
                }
            }
        }

        /// <summary>
        /// Callback function for tcpClient onDisconnected event.
        /// Remove disconnected client from Collection
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event Arg</param>
        void tcpClient_onDisconnected(object sender, OzConnEventArgs e)
        {
            lock (connectedClients)
            {
                if (connectedClients.Contains(sender)) 
                {
                    this.connectedClients.Remove((OzConnHostTCPClient)sender);
                }
            }
        }

		OzAccServer Config
		{
            get
            {
                return (OzAccServer)Account;
            }
        }
        /// <summary>
        /// Creates configuration for OzAccServer
        /// </summary>
        /// <param name="port">Listening port</param>
        /// <returns></returns>
		public static OzAccServer CreateConfig(int port)
		{
			return new OzAccServer("TCP Server", port);
		}
	}
}
