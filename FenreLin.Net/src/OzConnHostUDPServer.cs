using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace FenreLin.Net
{
    /// <summary>
    /// Host of UDP Server
    /// </summary>
    public class OzConnHostUDPServer : OzConnHandler
    {
		/// <summary>
		/// Internal so handlers built here can send through it; null after disconnect, which
		/// AcceptCallback checks before receiving again.
		/// </summary>
		internal UdpClient listener;
		Dictionary<string, OzConnHostUDPClient> connectedClients;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acc">Account</param>
        public OzConnHostUDPServer(OzAcc acc) : base(acc) 
        {
			this.connectedClients = new Dictionary<string, OzConnHostUDPClient> ();
        }

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="accMan">Account manager</param>
		/// <param name="acc">Account</param>
        public OzConnHostUDPServer(OzAccMan accMan, OzAcc acc) : base(accMan, acc) 
		{
			this.connectedClients = new Dictionary<string, OzConnHostUDPClient> ();
		}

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
                // Binding fails if the port is taken, and the catch then returns Disconnected.
                listener = new UdpClient(this.config.listenPort);
                listener.BeginReceive(AcceptCallback, listener);
				return ConnectionStateType.Connected;
            }
            catch(Exception e) 
            {
				OzLogger.Log(LogSource, LogLevel.Error, "Cannot start UDP listener at " + this.config.Name + ". " + e.Message);
				return ConnectionStateType.Disconnected;
            }
        }

        protected override void PerformDisconnect()
        {
            try {
                if (listener != null)
                {
                    // Closing ends the pending receive, and with listener null AcceptCallback
                    // posts no new one.
                    listener.Close();
                    listener = null;
                }
                //stop listening
				foreach (KeyValuePair<string, OzConnHostUDPClient> kvp in new List<KeyValuePair<string, OzConnHostUDPClient>>(this.connectedClients)) 
                {
					// The loop runs over a copy because each Disconnect calls back into
					// RemoveClient or cl_onDisconnected, which remove entries.
					kvp.Value.Disconnect();
				}
				this.connectedClients.Clear ();
			}
            catch
            {
 
            }
        }


		/// <summary>
		/// Called from a handler's PerformDisconnect; a name that is not present is ignored.
		/// </summary>
		public void RemoveClient(OzConnHostUDPClient cl)
		{
			string remote = cl.Account.Name;
			if (this.connectedClients.ContainsKey (remote)) 
            {
				this.connectedClients.Remove (remote);
			}
		}

        /// <summary>
        /// Asynchronous accept callback
        /// </summary>
        /// <param name="ar">Asynchronous accept stared</param>
        private void AcceptCallback(IAsyncResult ar)
		{
			try
			{
				if (listener!=null)
				{
					IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
					byte[] data = listener.EndReceive(ar, ref ep);

					OzDataString rdata = new OzDataString(data, data.Length);
                    
					string remoteKey = ep.ToString();

					OzConnHostUDPClient udpClient;
					// The lock keeps lookup and insert together against removals from
					// cl_onDisconnected.
					lock (this.connectedClients) 
                    {
						if (this.connectedClients.ContainsKey ("UDP client://"+remoteKey)) 
                        {
							udpClient = this.connectedClients ["UDP client://"+remoteKey];
						} 
						else 
                        {
							OzAccClient acc = new OzAccClient ("UDP client", ep.Address.ToString (), ep.Port);
							udpClient = new OzConnHostUDPClient (this.AccountManager, acc, this);

							if( this.LayerAbove != null )
							{
								udpClient.AddLayerAbove (this.LayerAbove.Fork());
							}
							udpClient.OnDisconnected += cl_onDisconnected;
							// The handler already holds a socket, so its connect opens no receive
							// loop of its own; it gets data only through callDataReceived.
							udpClient.ConnectAndWait();
							connectedClients.Add ("UDP client://" + remoteKey, udpClient);
						}
					}
                    udpClient.callDataReceived(rdata);

					// The next receive is posted only after this datagram is handled, so datagrams
					// go up one at a time in order.
					listener.BeginReceive(AcceptCallback, listener);
				}
			}
			catch
			{
				// Any failure still rearms the receive, so one bad datagram does not stop the
				// server.
				try 
				{
					if (listener!=null)
					{
						listener.BeginReceive(AcceptCallback, listener);
					}
				}
				catch{
				}
			}
		}
		void cl_onDisconnected (object sender, OzConnEventArgs e)
		{
			lock (this.connectedClients)
			{
				if (connectedClients.ContainsKey (((OzConnHandler)sender).ConnectionName)) 
	            {
					connectedClients.Remove(((OzConnHandler)sender).ConnectionName);
				}
			}

		}
		OzAccServer config
		{
			get 
			{
				return (OzAccServer)Account;
			}
		}

	}
}
