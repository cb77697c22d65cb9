using System;
using System.Net.Sockets;

namespace FenreLin.Net
{
    /// <summary>
    /// State object for data receiving with usage of Data
    /// </summary>
    class OzConnHostTCPClient_StateObject
    {
        /// <summary>
        /// Each read takes at most 4096 bytes, so longer messages arrive over several callbacks.
        /// </summary>
        public const int BufferSize = 4096;
        public NetworkStream Stream { get; set; }
        public byte[]       Buffer { get; set; }
        public OzData        Data { get; set; }

		public OzConnHostTCPClient_StateObject() 
		{
            Buffer = new byte[BufferSize];
        }
    }
    
    /// <summary>
    /// Host of TCP communication (client)
    /// </summary>
    public class OzConnHostTCPClient : OzConnHandler
	{
		/// <summary>
		/// Set once the read loop starts, so a later PerformConnect on a supplied socket does not
		/// start a second loop.
		/// </summary>
		bool _receiving;
		TcpClient _client;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acc">Account</param>
        public OzConnHostTCPClient(OzAcc acc)
            : base(acc) { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="accMan">Account manager</param>
		/// <param name="acc">Account</param>
		public OzConnHostTCPClient(OzAccMan accMan, OzAcc acc)
            : base(accMan, acc) { }
        
        /// <summary>
        /// Overloaded constructor
        /// </summary>
        /// <param name="accMan">Account manager</param>
        /// <param name="acc">Account</param>
        /// <param name="clientInstance">Instance of opened tcp client</param>
		public OzConnHostTCPClient(OzAccMan accMan, OzAcc acc, TcpClient clientInstance) : base(accMan, acc)
        {
            // For a socket already accepted by the TCP server; PerformConnect then only starts
            // reading.
            _client = clientInstance;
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
            // Any data type is accepted; Send only uses data.Bytes.
            return true;
        }

        protected override ConnectionStateType PerformConnect()
        {
            try 
            {
                // Without a socket the connect is asynchronous: Connecting is returned now and
                // ConnectCallback reports Connected later.
                if(_client == null) 
                {
                    _client = new TcpClient();
                    _client.BeginConnect(Config.RemoteHost, Config.RemotePort, ConnectCallback, _client);
                    return ConnectionStateType.Connecting;
                }
                else if(!_receiving)
                    startReceive();

                return ConnectionStateType.Connected;
            }
            catch(Exception e) 
            {
				if( LogConnectionErrors )
				{
					OzLogger.Log(LogSource, LogLevel.Error, "Could not setup TCP connection to " + Config + ". " + e.Message);
				}
                return ConnectionStateType.Disconnected;
			}
        }

        protected override void PerformDisconnect()
        {
            if(_client == null)
                return;

            try 
            {
                // The stream is fetched only while connected, since GetStream throws on an
                // unconnected socket; errors are ignored so the socket is always closed and
                // cleared.
                if(_client.Connected) 
                {
                    _client.GetStream().Close();
                }
            }
            catch
            {
            }
            _client.Close();
            // Clearing the field makes the next PerformConnect create and connect a new socket.
            _client = null;
        }
        
        protected override DataSendResultType PerformSendData(OzData data)
        {
            Send(data);
            // Pending: success is reported later by SendCallback, and a synchronous failure in
            // Send reports CallOnSubmitFailed.
            return DataSendResultType.Pending;
        }

        /// <summary>
        /// Callback for connection accept
        /// </summary>
        /// <param name="result">Result from connection</param>
        void ConnectCallback(IAsyncResult result)
        {
            try 
            {
                // EndConnect throws if the connect failed; the catch then disconnects, which
                // closes and clears the socket.
                _client.EndConnect(result);
                startReceive();

                CallOnConnected();
            }
            catch(Exception e) 
            {
				if( LogConnectionErrors )
				{
					OzLogger.Log(LogSource, LogLevel.Error, "Could not complete connection at ConnectCallback. " + e.Message);
				}
                Disconnect();
            }
        }

        /// <summary>
        /// Call this method when your connecting (just for satisfaction, no meaning)
        /// </summary>
        public void CallConnecting()
        {
            CallOnConnecting();
        }

        /// <summary>
        /// Start data receiving loop
        /// </summary>
        void startReceive()
        {
            try 
            {
                _receiving = true;
                OzConnHostTCPClient_StateObject so = new OzConnHostTCPClient_StateObject();
                NetworkStream stream = _client.GetStream();
                so.Stream = stream;
                // Only one read is outstanding; ReceiveDataCallback posts the next.
                stream.BeginRead(so.Buffer, 0, OzConnHostTCPClient_StateObject.BufferSize, ReceiveDataCallback, so);
            }
            catch(Exception ex) 
            {
                System.Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Data receive callback
        /// </summary>
        /// <param name="ar">Asynchronous receive stated</param>
        void ReceiveDataCallback(IAsyncResult ar)
        {
            // Any exception, such as EndRead on a stream closed by disconnect, ends the read loop
            // and disconnects.
            try 
            {
                OzConnHostTCPClient_StateObject so = (OzConnHostTCPClient_StateObject)ar.AsyncState;
                // A closed stream is not readable; the loop ends without calling EndRead.
                if(!so.Stream.CanRead)
                {
					return;
                }

                int read = so.Stream.EndRead(ar);
                // A zero-byte read means the peer closed; no further read is posted.
                if(read == 0)
                    Disconnect();
                else
                {
                    // Copied because so.Buffer is reused by the next read.
                    byte[] dataBytes = new byte[read];

                    System.Buffer.BlockCopy(so.Buffer, 0, dataBytes, 0, read);
                    PerformDataReceived(new OzDataString(dataBytes, read));

                    // The next read starts only after the data went up, so chunks are delivered in
                    // order, one at a time.
                    so.Stream.BeginRead(so.Buffer, 0, OzConnHostTCPClient_StateObject.BufferSize, ReceiveDataCallback, so);
                }
            }
            catch
            {
                Disconnect();
            }
        }
        
        /// <summary>
        /// Sends data to remote endpoint.
        /// </summary>
        /// <param name="data">Data to be send.</param>
        void Send(OzData data)
        {
            try 
            {
                if(_client == null) 
                {
					if( LogDataTransmissionErrors )
					{
						OzLogger.Log(LogSource, LogLevel.Error, "Error during data sending. Client was disconnected.");
					}
					CallOnSubmitFailed(data, "Client was disconnected.");
					Disconnect();
                    return;
                }
                if(_client.Connected) 
                {
                    byte[] bytedata = data.Bytes;
                    NetworkStream stream = _client.GetStream();
                    // The state carries the data so SendCallback can report which item was sent.
                    OzConnHostTCPClient_StateObject so = new OzConnHostTCPClient_StateObject() { Data = data, Stream = stream };

                    stream.WriteTimeout = 5000;
                    if(!stream.CanWrite) 
                    {
                        CallOnSubmitFailed(data, "The link was closed.");
                        Disconnect();
                        return;
                    }

                    stream.BeginWrite(bytedata, 0, bytedata.Length, SendCallback, so);
                }
                else
				{
					CallOnSubmitFailed(data, "Client was disconnected.");
					Disconnect ();
				}

            }
            catch(Exception e) 
            {
				if( LogDataTransmissionErrors )
				{
					OzLogger.Log(LogSource, LogLevel.Error, "Error during data sending, at Send function. " + e.Message);
				}
				CallOnSubmitFailed(data, e.Message);
				Disconnect();
            }
        }

        /// <summary>
        /// Calback for data sending
        /// </summary>
        /// <param name="ar">reference to TCP object state</param>
        void SendCallback(IAsyncResult ar)
        {
            try 
            {
                OzConnHostTCPClient_StateObject so = (OzConnHostTCPClient_StateObject)ar.AsyncState;
                if(!so.Stream.CanWrite)
                {
					if( LogDataTransmissionErrors )
					{
						OzLogger.Log(LogSource, LogLevel.Warning, "Error during data sending, the link was closed.");
					}
					CallOnSubmitFailed(so.Data, "The link was closed.");
					Disconnect();
                    return;
                }
                so.Stream.EndWrite(ar);

                CallOnSubmitSuccessful(so.Data);

            }
            catch(Exception e) 
            {
				if( LogDataTransmissionErrors )
				{
					OzLogger.Log(LogSource, LogLevel.Warning, "Error during data sending, at SendCallBack function. " + e.Message);
				}
				CallOnSubmitFailed(((OzConnHostTCPClient_StateObject)ar.AsyncState).Data, e.Message);
				Disconnect();
            }
        }

        /// <summary>
        /// IsSupportedAccount limits the account to OzAccClient, so the cast holds.
        /// </summary>
        OzAccClient Config
		{
			get 
			{
				return (OzAccClient)Account;
			}
		}
		
        /// <summary>
        /// Creates OzAccClient configuration instance
        /// </summary>
        /// <param name="remotehost">Remote host</param>
        /// <param name="remoteport">Remote port</param>
        /// <returns></returns>
		public static OzAccClient CreateConfig(string remotehost, int remoteport)
		{
			return new OzAccClient("TCP Client", remotehost, remoteport);
		}
	}
}
