using System;

namespace FenreLin.Net
{
    /// <summary>
    /// Client connected to or disconnected from the proxy, with its pair.
    /// </summary>
    public class OzProxyConnEventArgs : EventArgs
    {
        public ProxyConnectionPair ConnectionPair { get; private set; }

        public OzProxyConnEventArgs(ProxyConnectionPair connectionPair)
        {
            this.ConnectionPair = connectionPair;
        }
    }
}
