using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;


namespace FenreLin.Net{
    /// <summary>
    /// Pairs every client accepted on ListenPort with a new outbound connection to Host:HostPort.
    /// Traffic from each side is buffered per pair and is only forwarded when the caller invokes a
    /// SendToServer or SendToClient overload.
    /// </summary>
    public class OzAccProxy : OzAcc
    {
        #region Constants and fields

        /// <summary>
        /// A client has sent a connection request.
        /// </summary>
        public event EventHandler<OzProxyConnEventArgs> OnClientConnected;

        /// <summary>
        /// A client has disconnected.
        /// </summary>
        public event EventHandler<OzProxyConnEventArgs> OnClientDisconnected;

        /// <summary>
        /// Received data from client.
        /// </summary>
        public event EventHandler<OzDataTransferEventArgs> OnClientDataReceived;

        /// <summary>
        /// Received data form server.
        /// </summary>
        public event EventHandler<OzDataTransferEventArgs> OnServerDataReceived;

        /// <summary>
        /// Gets the ConcurrentDictionary that holds the messages sent by the client.
        /// </summary>
        public ConcurrentDictionary<ProxyConnectionPair, StringBuilder> ClientBufferMessages { get; private set; }
        /// <summary>
        /// Gets the ConcurrentDictionary that holds the messages sent by the server.
        /// </summary>
        public ConcurrentDictionary<ProxyConnectionPair, StringBuilder> ServerBufferMessages { get; private set; }
        /// <summary>
        /// Gets the ConcurrentDictionary that holds the log messages of a particular ProxyConnectionPair.
        /// </summary>
        public ConcurrentDictionary<ProxyConnectionPair, StringBuilder> LogMessages { get; private set; }
        /// <summary>
        /// Gets the collection of all connection pairs.
        /// </summary>
        public IEnumerable<ProxyConnectionPair> ConnPairs
        {
            // Returns the underlying list rather than a snapshot, so callers see pairs added or
            // removed afterwards.
            get { return this._connPairs; }
        }

        /// <summary>
        /// String that indicates which protocol does the proxy server use.
        /// </summary>
        public string ProtocolName { get; private set; }
        /// <summary>
        /// Integer that indicates which port does the proxy server listen on.
        /// </summary>
        public int ListenPort { get; private set; }

        /// <summary>
        /// String that shows the host's protocol.
        /// </summary>
        public string HostProtocol { get; set; }
        /// <summary>
        /// String that shows the host (remote server) name.
        /// </summary>
        public string Host { get; set; }
        /// <summary>
        /// Integer that indicates which port does the actual (remote) server listen on.
        /// </summary>
        public int HostPort { get; set; }

        /// <summary>
        /// List of all connection pairs.
        /// </summary>
        private List<ProxyConnectionPair> _connPairs;
        /// <summary>
        /// OzAccMan that will manage the related OzAccServer and its OzConnHandler.
        /// </summary>
        private OzAccMan myAccManServer;
        /// <summary>
        /// Server OzConnHandler.
        /// </summary>
        private OzConnHandler _myServer;

        /// <summary>
        /// Mutex which locks the connection pair list.
        /// </summary>
        private object _sync = new object();
        
        /// <summary>
        /// OzAccMan that will manage the related OzAccClient and its OzConnHandler.
        /// </summary>
        private OzAccMan myAccManClient;

        /// <summary>
        /// Count of the requested connections to the server. This value differs all the connections by appending 
        /// count to its name (e.g. Name1, Name34, etc.) due to the different dialogs that appear in OzNetwork.
        /// </summary>
        private int _count = 1;

        #endregion

     /// <summary>
        /// This constructor instantiates a proxy server with specified TCP port for listening.
        /// </summary>
        /// <param name="protocolname">
        /// String that shows the protocol type.
        /// </param>
        /// <param name="listenOnPort">
        /// Integer that indicates which port does the proxy server listen on.
        /// </param>
        public OzAccProxy(string protocolname, int listenOnPort) : base(protocolname + "://+:" + listenOnPort)
        {
            this.ProtocolName = protocolname;
            this.ListenPort = listenOnPort;
            this._connPairs = new List<ProxyConnectionPair>();
            this.ClientBufferMessages = new ConcurrentDictionary<ProxyConnectionPair, StringBuilder>();
            this.ServerBufferMessages = new ConcurrentDictionary<ProxyConnectionPair, StringBuilder>();
            this.LogMessages = new ConcurrentDictionary<ProxyConnectionPair, StringBuilder>();

            // The server manager reports connections accepted by the listener. No OnConnected
            // handler is attached to the client manager below, because each pair is created and
            // registered in ConnectToRemoteServer before its outbound connection is opened.
            this.myAccManServer = new OzAccMan();
            this.myAccManServer.OnConnected += this.MyAccManServerConnected;
            this.myAccManServer.OnDisconnected += this.MyAccManServerDisconnected;
            this.myAccManServer.OnDataReceived += this.MyAccManServerDataReceived;

            this.myAccManClient = new OzAccMan();
            this.myAccManClient.OnDisconnected += this.MyAccManClientDisconnected;
            this.myAccManClient.OnDataReceived += this.MyAccManClientDataReceived;




        }// OzAccProxy

        /// <summary>
        /// This method is called by a client to host an asynchronous listening on a specified TCP port.
        /// </summary>
        public void StartListen()
        {
            var acc = new OzAccServer(this.ProtocolName + " proxy server", this.ListenPort);
            this._myServer = new OzConnHostTCPServer(this.myAccManServer, acc);
            this._myServer.Connect();
        }// StartListen

        /// <summary>
        /// This method is called by a client to stop an asynchronous listening on a specified TCP port.
        /// </summary>
        public void StopListen()
        {
            lock (this._sync)
            {
                // Only the client side of each pair is disconnected here; the remote side is
                // closed in MyAccManServerDisconnected.
                foreach (var pair in this._connPairs)
                {
                    pair.ConnClient.Disconnect();
                }
            }
            this._myServer.Disconnect();
            // Restarts the numbering, so outbound account names begin again at "<HostProtocol>
            // client1".
            this._count = 1;
        }// StopListen

        /// <summary>
        /// Data sent by the client has been received by the OzAccMan.
        /// Raise event OnClientDataReceived.
        /// </summary>
        /// <param name="sender">
        /// Contains info about sender (client) of the event.
        /// </param>
        /// <param name="e">
        /// Contains info about connection which triggered the event.
        /// </param>
        private void MyAccManServerDataReceived(object sender, OzDataTransferEventArgs e)
        {
            // Here e.ConnHandler is the accepted client side. GetConnectionPair matches either
            // side of a pair.
            var connpair = this.GetConnectionPair(e.ConnHandler);
            // The buffer is created on the first data for the pair. If two threads race, TryAdd
            // keeps the first builder and both of them read that same builder through the indexer.
            if(!this.ClientBufferMessages.ContainsKey(connpair))
                this.ClientBufferMessages.TryAdd(connpair, new StringBuilder());

            var sb = this.ClientBufferMessages[connpair];
            // Each received chunk is stored as its string form plus CRLF. For example, chunks "A"
            // and "B" buffer as "A\r\nB\r\n" and are later forwarded as one message.
            lock (sb)
            {
                sb.Append(e.Data + "\r\n");
            }

            // Nothing is sent on from here; the data waits in the buffer until a SendToServer
            // overload is called.
            var handler = this.OnClientDataReceived;
            if (handler != null)
                handler(this, e);
        }// MyAccManServerDataReceived

        /// <summary>
        /// A client has sent a connection request.
        /// </summary>
        /// <param name="sender">
        /// Contains info about sender (client) of the event.
        /// </param>
        /// <param name="e">
        /// Contains info about connection which triggered the event.
        /// </param>
        private void MyAccManServerConnected(object sender, OzConnEventArgs e)
        {
            var accountName = e.ConnHandler.Account.RecursiveName();
            var listenerName = new StringBuilder();
            listenerName.Append(this.ProtocolName).Append(" proxy server://+:").Append(this.ListenPort);
            // The listener's own connect event carries the account name built in StartListen. Only
            // accepted clients get a remote connection.
            if(accountName != listenerName.ToString())
            {
                this.ConnectToRemoteServer(e);
                // This relies on ConnectToRemoteServer having just appended this client's pair at
                // the end of the list.
                ProxyConnectionPair newpair;
                lock (this._sync)
                {
                    newpair = this._connPairs.Last();
                }

                var handler = this.OnClientConnected;
                if(handler != null)
                    handler(this, new OzProxyConnEventArgs(newpair));
            }
        }//MyAccManServerConnected

        /// <summary>
        /// A client has disconnected.
        /// Raise event OnClientDisconnected.
        /// </summary>
        /// <param name="sender">
        /// Contains info about sender (client) of the event.
        /// </param>
        /// <param name="e">
        /// Contains info about connection which triggered the event.
        /// </param>
        private void MyAccManServerDisconnected(object sender, OzConnEventArgs e)
        {
            
            // Matches on the client side only; events for handlers that are in no pair are
            // ignored.
            ProxyConnectionPair connectionPair = null;
            lock (this._sync)
            {
                foreach (var cp in this._connPairs)
                {
                    if (cp.ConnClient == e.ConnHandler)
                    {
                        connectionPair = cp;
                        break;
                    }
                }
            }
            if(connectionPair == null)
                return;

            // The remote side is closed first, then the buffers, the log and the list entry are
            // dropped. Subscribers to OnClientDisconnected therefore receive a pair that is no
            // longer in ConnPairs and whose buffers and log are gone.
            connectionPair.ConnServer.Disconnect();

            // TryRemove returns false without throwing when a key is absent, so pairs that never
            // exchanged data are handled the same way.
            StringBuilder trash;
            this.LogMessages.TryRemove(connectionPair, out trash);
            this.ClientBufferMessages.TryRemove(connectionPair, out trash);
            this.ServerBufferMessages.TryRemove(connectionPair, out trash);
            

            lock (this._sync)
            {
                this._connPairs.Remove(connectionPair);
            }
            var handler = this.OnClientDisconnected;
            if (handler != null)
                handler(this, new OzProxyConnEventArgs(connectionPair));
        }// MyAccManServerDisconnected

        /// <summary>
        /// This method opens a synchronous connection to the host (actual remote server) by adding the request to the connection pair list.
        /// </summary>
        /// <param name="e">
        /// Contains info about the connection by the client.
        /// </param>
        private void ConnectToRemoteServer(OzConnEventArgs e)
        {
            // Outbound account name; for example, HostProtocol "tcp" and _count 3 give "tcp
            // client3". _count grows with every connect, so names stay distinct until StopListen
            // resets it.
            var ozAccName = new StringBuilder();
            ozAccName.Append(this.HostProtocol).Append(" client").Append(this._count);
            var acc = new OzAccClient(ozAccName.ToString(), this.Host, this.HostPort);
            this._count++;
            var client = new OzConnHostTCPClient(this.myAccManClient, acc);
            // Adding and connecting under the same lock keeps the new pair as Last() for
            // MyAccManServerConnected. The connect is issued while _sync is held.
            lock (this._sync)
            {
                this._connPairs.Add(new ProxyConnectionPair(e.ConnHandler, client));
                this._connPairs.Last().ConnServer.Connect();
            }
        }// ConnectToRemoteServer

        
        /// <summary>
        /// The connection between the server and proxy is disconnected.
        /// We need to disconnect the client as well.
        /// </summary>
        /// <param name="sender">
        /// Contains info about sender (client) of the event.
        /// </param>
        /// <param name="e">
        /// Contains info about connection which triggered the event.
        /// </param>
        private void MyAccManClientDisconnected(object sender, OzConnEventArgs e)
        {
            ProxyConnectionPair connectionPair = null;
            lock (this._sync)
            {
                // Matches on the remote side only.
                foreach (var cp in this._connPairs)
                {
                    if (cp.ConnServer == e.ConnHandler)
                    {
                        connectionPair = cp;
                        break;
                    }
                }
            }
            if(connectionPair == null)
                return;

            // Disconnect closes only the client side; removing the pair and its buffers is left to
            // MyAccManServerDisconnected.
            this.Disconnect(connectionPair);
        }// MyAccManClientDisconnected

        /// <summary>
        /// Data sent by the server has been received by the OzAccMan.
        /// Raise event OnServerDataReceived.
        /// </summary>
        /// <param name="sender">
        /// Contains info about sender (client) of the event.
        /// </param>
        /// <param name="e">
        /// Contains info about connection which triggered the event.
        /// </param>
        private void MyAccManClientDataReceived(object sender, OzDataTransferEventArgs e)
        {
            // Mirror of MyAccManServerDataReceived; here e.ConnHandler is the outbound side, and
            // its data goes to ServerBufferMessages.
            var connpair = this.GetConnectionPair(e.ConnHandler);
            if (!this.ServerBufferMessages.ContainsKey(connpair))
                this.ServerBufferMessages.TryAdd(connpair, new StringBuilder());

            var sb = this.ServerBufferMessages[connpair];
            sb.Append(e.Data + "\r\n");

            var handler = this.OnServerDataReceived;
            if (handler != null)
                handler(this, e);
        }// MyAccManClientDataReceived

        /// <summary>
        /// This method sends the original sent by the client message to the corresponding server.
        /// </summary>
        /// <param name="connClient">
        /// OzConnHandler of the client who sent the actual message.
        /// </param>
        public void SendToServer(OzConnHandler connClient)
        {
            // The whole forward runs under _sync, so it is serialized against list changes and
            // against other sends. Data must already have arrived from this client, because the
            // buffer indexer throws KeyNotFoundException when no buffer exists yet.
            lock (this._sync)
            {
                foreach (var pair in this._connPairs)
                {
                    if (pair.ConnClient == connClient)
                    {
                        var connectionPair = this.GetConnectionPair(connClient);
                        var buffer = this.ClientBufferMessages[connectionPair];
                        string text;
                        lock (buffer)
                        {
                            text = buffer.ToString();
                        }
                        // All buffered lines since the last forward go out as a single message.
                        OzData msg = new OzDataString(text);
                        pair.ConnServer.SendData(msg);

                        if (!this.LogMessages.ContainsKey(connectionPair))
                            this.LogMessages.TryAdd(connectionPair, new StringBuilder());

                        var logSb = this.LogMessages[connectionPair];
                        
                        // Log entries are prefixed by direction: "client: " here and "server: " in
                        // SendToClient.
                        logSb.Append("client: ").Append(msg + "\r\n");

                        // The sent text is removed from the buffer only after sending and logging,
                        // so the same content is not forwarded twice.
                        lock (buffer)
                        {
                            buffer.Remove(0, text.Length);
                        }
                        return;
                    }
                }
            
            }
            

        }// SendToServer

        /// <summary>
        /// This method sends a modified instead of original message to the corresponding server.
        /// </summary>
        /// <param name="connClient">
        /// OzConnHandler of the client who sent the actual message.
        /// </param>
        /// <param name="modifiedMessage">
        /// New/modified message to be sent instead of the original message by the client.
        /// </param>
        public void SendToServer(OzConnHandler connClient, string modifiedMessage)
        {
            // The modified text replaces the buffered data, which is discarded rather than sent.
            // The buffer is cleared only if it exists, so this overload also works before any
            // client data has arrived.
            lock (this._sync)
            {
                foreach (var pair in this._connPairs)
                {
                    if (pair.ConnClient == connClient)
                    {
                        var connectionPair = this.GetConnectionPair(connClient);
                        OzData msg = new OzDataString(modifiedMessage);
                        pair.ConnServer.SendData(msg);

                        if (!this.LogMessages.ContainsKey(connectionPair))
                            this.LogMessages.TryAdd(connectionPair, new StringBuilder());

                        var logSb = this.LogMessages[connectionPair];
                        logSb.Append("client: ").Append(msg + "\r\n");

                        if (this.ClientBufferMessages.ContainsKey(connectionPair))
                        {
                            var buffer = this.ClientBufferMessages[connectionPair];
                            lock (buffer)
                            {
                                buffer.Clear();
                            }
                        }
                        return;
                    }
                }

            }
        }// SendToServer

        /// <summary>
        /// This method sends the original sent by the server message to the corresponding client.
        /// </summary>
        /// <param name="connServer">
        /// OzConnHandler of the server who sent the actual message.
        /// </param>
        public void SendToClient(OzConnHandler connServer)
        {
            // Same precondition as SendToServer: data must already have arrived from this remote
            // server, or the buffer indexer throws KeyNotFoundException.
            lock (this._sync)
            {
                foreach (var pair in this._connPairs)
                {
                    if (pair.ConnServer == connServer)
                    {
                        var connectionPair = this.GetConnectionPair(connServer);
                        var buffer = this.ServerBufferMessages[connectionPair];
                        OzData msg = new OzDataString(buffer.ToString());
                        pair.ConnClient.SendData(msg);

                        if (!this.LogMessages.ContainsKey(connectionPair))
                            this.LogMessages.TryAdd(connectionPair, new StringBuilder());

                        var logSb = this.LogMessages[connectionPair];
                        logSb.Append("server: ").Append(msg + "\r\n");

                        buffer.Clear();
                        return;
                    }
                }
            
            }
            

        }// SendToClient

        /// <summary>
        /// This method sends a modified instead of original message to the corresponding client.
        /// </summary>
        /// <param name="connServer">
        /// OzConnHandler of the server whose response is being sent to the client.
        /// </param>
        /// <param name="modifiedMessage">
        /// New/modified message to be sent instead of the original message by the client.
        /// </param>
        public void SendToClient(OzConnHandler connServer, string modifiedMessage)
        {
            // The modified text replaces the buffered server data, which is discarded. This
            // overload works even when no server data has been buffered yet.
            lock (this._sync)
            {
                foreach (var pair in this._connPairs)
                {
                    if (pair.ConnServer == connServer)
                    {
                        OzData msg = new OzDataString(modifiedMessage);
                        pair.ConnClient.SendData(msg);

                        var connectionPair = this.GetConnectionPair(connServer);

                        if (!this.LogMessages.ContainsKey(connectionPair))
                            this.LogMessages.TryAdd(connectionPair, new StringBuilder());

                        var logSb = this.LogMessages[connectionPair];
                        logSb.Append("server: ").Append(msg + "\r\n");

                        if (this.ServerBufferMessages.ContainsKey(connectionPair))
                        {
                            var buffer = this.ServerBufferMessages[connectionPair];
                            buffer.Clear();
                        }

                        return;
                    }
                }
            
            }
            

        }// SendToClient

        /// <summary>
        /// This method disconnects a certain connection between a client and server.
        /// </summary>
        /// <param name="connectionPair">
        /// <c>ProxyConnectionPair</c> that contains a client and a server who are in a connection.
        /// </param>
        public void Disconnect(ProxyConnectionPair connectionPair)
        {
            // Only the client side is closed here.
            connectionPair.ConnClient.Disconnect();
        }
        /// <summary>
        /// Gets the <c>ProxyConnectionPair</c> of a client or server connection.
        /// </summary>
        /// <param name="conn">
        /// Server or client handler of the connection.
        /// </param>
        /// <returns>
        /// Returns the connection pair in which the given connection is a member of.
        /// </returns>
        private ProxyConnectionPair GetConnectionPair(OzConnHandler conn)
        {
            // Returns the first pair whose client or server handler matches, or null when no pair
            // matches.
            lock (this._sync)
            {
                foreach (var pair in this._connPairs)
                {
                    if (pair.ConnClient == conn || pair.ConnServer == conn)
                        return pair;
                }
            }
            return null; //Should never happen
        }// GetConnectionPair

    }// OzAccProxy
}
