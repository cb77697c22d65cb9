namespace FenreLin.Net{
    /// <summary>
    /// This class handles a client and server connection in a pair.
    /// </summary>
    public class ProxyConnectionPair {
        /// <summary>
        /// Gets the client in the connection.
        /// </summary>
        public OzConnHandler ConnClient { get; private set; }
        /// <summary>
        /// Gets the server in the connection.
        /// </summary>
        public OzConnHandler ConnServer { get; private set; }

        /// <summary>
        /// Simple constructor for <c>ProxyConnectionPair</c> consisting of a client and server 
        /// </summary>
        /// <param name="client">OzConnHandler of the client.</param>
        /// <param name="server">OzConnHandler of the server.</param>
        public ProxyConnectionPair(OzConnHandler client, OzConnHandler server) {
            // In OzAccProxy, ConnClient is the accepted incoming connection and ConnServer is the
            // outbound one to the remote host. Both are fixed after construction.
            this.ConnClient = client;
            this.ConnServer = server;
        }// ProxyConnectionPair
    }// ProxyConnectionPair
}
