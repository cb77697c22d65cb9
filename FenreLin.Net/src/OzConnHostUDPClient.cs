using System;
using System.Net;
using System.Net.Sockets;

namespace FenreLin.Net
{
    /// <summary>
    /// State object for data sending and receiving
    /// </summary>
	class OzConnHostUDPClient_StateObject
	{
		/// <summary>
		/// Client is the socket used; Data is the item whose successful send SendCallback reports.
		/// </summary>
		public UdpClient Client;
		public OzData Data;
	}

    /// <summary>
    /// Host of UDP Client
    /// </summary>
    public class OzConnHostUDPClient : OzConnHandler
    {
		/// <summary>
		/// Set only for clients made by the UDP server; those share its socket and get data through
		/// callDataReceived instead of reading.
		/// </summary>
		OzConnHostUDPServer server;
		UdpClient client;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acc">Account</param>
        public OzConnHostUDPClient(OzAcc acc)
            : base(acc) { }

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="accMan">Account manager</param>
		/// <param name="acc">Account</param>
        public OzConnHostUDPClient(OzAccMan accMan, OzAcc acc) 
            : base(accMan, acc) { }

        /// <summary>
        /// Overloaded constructor
        /// </summary>
        /// <param name="accMan">Account manager</param>
        /// <param name="acc">Account</param>
        /// <param name="serverInstance">UDP server</param>
        public OzConnHostUDPClient(OzAccMan accMan, OzAcc acc, OzConnHostUDPServer serverInstance) : base(accMan, acc)
        {
            server = serverInstance;
            // Sends then leave from the server's port, so replies come back to the server's
            // receive loop.
            client = serverInstance.listener;
        }

        /// <summary>
        /// Checks whether an account belongs to this connection type
        /// </summary>
        /// <param name="account">The account for validation</param>
        /// <returns>True if supported, false if not</returns>
        public override bool IsSupportedAccount(OzAcc account)
        {
            return (account is OzAccClient);
        }

        /// <summary>
        /// Checks if the given data object is supported by this handler
        /// </summary>
        /// <param name="data">Data for checking</param>
        /// <returns>True if supported</returns>
        public override bool IsSupportedDataTypeFromAbove(OzData data)
        {
            return (data is OzDataString);
        }

        protected override ConnectionStateType PerformConnect()
        {
            try 
            {
				// check client instance
                OzConnHostUDPClient_StateObject so = new OzConnHostUDPClient_StateObject();
                // Only a standalone client makes its own socket and read loop; a server-made one
                // already has a socket.
                if(client == null) 
                {
					// Port 0 lets the OS choose a free local port; LocalPort is not used.
					client = new UdpClient(0);

                    so.Client = client;
                    client.BeginReceive(ReceiveDataCallback, so);

					return ConnectionStateType.Connected;
                }
                return ConnectionStateType.Connected;
            }
            catch(Exception e) 
            {
				OzLogger.Log(LogSource, LogLevel.Error, "Could not setup UDP connection to " + config + ". " + e.Message);
				return ConnectionStateType.Disconnected;
            }
        }

        protected override void PerformDisconnect()
        {
            // A server-made client must not close the shared socket, so it only deregisters.
            if (server == null) { //server for UDP is stopped in server closing, not here
                client.Close();
                client = null;
            }
            else {
                server.RemoveClient(this);
            }
        }

        protected override DataSendResultType PerformSendData(OzData data)
        {
            Send(data);
            return DataSendResultType.Pending;
        }

        /// <summary>
        /// Call this method to send data to upper layers
        /// </summary>
        /// <remarks>Used by UDP server</remarks>
        /// <param name="data"></param>
        public void callDataReceived(OzDataString data)
        {
            PerformDataReceived(data);
        }

        /// <summary>
        /// Callback for data receiving
        /// </summary>
        /// <param name="ar">Asynchronous data receiving state</param>
        void ReceiveDataCallback(IAsyncResult ar)
        {
            OzConnHostUDPClient_StateObject so = (OzConnHostUDPClient_StateObject)ar.AsyncState;	
            try 
            {
				// EndReceive replaces remoteEndPoint with the sender; data from any sender is passed
				// up, not just RemoteHost.
				IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, 8000);
				byte[] data = so.Client.EndReceive(ar, ref remoteEndPoint);
                    
                this.callDataReceived(new OzDataString(data, data.Length));
            }
            catch(Exception e) 
            {
				// Logged only while connected, so the error from closing the socket on disconnect
				// stays quiet.
				if( this.IsConnected )
				{
					OzLogger.Log(LogSource, LogLevel.Error, "Error during data receive, at receivecallback function. " + e.Message);
				}
            }

            // The next receive is posted after the datagram went up or failed, as long as this
            // socket is still the current one.
            UdpClient current = client;
            if (current == null || current != so.Client)
            {
                return;
            }
            try
            {
				OzConnHostUDPClient_StateObject nextState = new OzConnHostUDPClient_StateObject();
				nextState.Client = current;
				current.BeginReceive(ReceiveDataCallback, nextState);
            }
            catch(Exception e) 
            {
				if( this.IsConnected )
				{
					OzLogger.Log(LogSource, LogLevel.Error, "Error during data receive, at receivecallback function. " + e.Message);
				}
            }
        }

        /// <summary>
        /// Sends data to remote endpoint
        /// </summary>
        /// <param name="data">Data to be send</param>
        void Send(OzData data)
        {
            try 
            {
                byte[] bytedata = data.Bytes;

				OzConnHostUDPClient_StateObject so = new OzConnHostUDPClient_StateObject();
				so.Data = data;
				so.Client = client;
				// Goes to the account's RemoteHost:RemotePort; for a server-made client that is
				// the datagram's sender.
				client.BeginSend(bytedata, bytedata.Length, this.config.RemoteHost, this.config.RemotePort, SendCallback, so);
            }
            catch(Exception e) 
            {
				// Failures here and in SendCallback are only logged; only success is reported
				// upward.
				OzLogger.Log(LogSource, LogLevel.Error, "Cannot send data (Send). " + e.Message);
            }
        }

        /// <summary>
        /// Callback for data sending
        /// </summary>
        /// <param name="ar">Asynchronous data sending state</param>
        void SendCallback(IAsyncResult ar)
        {
            try 
            {
                OzConnHostUDPClient_StateObject so = (OzConnHostUDPClient_StateObject)ar.AsyncState;
				so.Client.EndSend(ar);

                this.CallOnSubmitSuccessful(so.Data);
            }
            catch(Exception e) 
            {
				OzLogger.Log(LogSource, LogLevel.Error, "Cannot send data (SendCallBack). " + e.Message);
            }
        }

        OzAccClient config
		{
			get 
			{
				return (OzAccClient)Account;
			}
		}
    }
}
