using System;

namespace FenreLin.Net
{
    /// <summary>
    /// Specialized class for UDP and TCP servers.
    /// </summary>
    public class OzAccServer : OzAcc
    {
        /// <summary>
        /// Specified protocol
        /// </summary>
        public String Protocol;

        /// <summary>
        /// Port to listen on
        /// </summary>
        public int listenPort;

        /// <summary>
        /// Initialize account to listen on {@param listenOnPort} port
        /// </summary>
        /// <param name="protocolname">Protocol</param>
        /// <param name="listenOnPort">Default port to listen on</param>
        public OzAccServer(String protocolname, int listenOnPort)
            : base(protocolname + "://+:" + listenOnPort) 
        {
            this.Protocol = protocolname;
            this.listenPort = listenOnPort;
        }
       
        protected override String name()
        {
            return this.Protocol + "://" + "+" + ':' + this.listenPort;
        }
    }
}
