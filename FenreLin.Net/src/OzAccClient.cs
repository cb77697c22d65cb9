using System;
using System.Linq;
using System.Text;

namespace FenreLin.Net
{
    /// <summary>
    /// Specialized class for TCP and UDP clients
    /// </summary>
    public class OzAccClient : OzAcc
    {

        /// <summary>
        /// Protocol
        /// </summary>
	    public String Protocol { get; private set; }

        /// <summary>
        /// remote host
        /// </summary>
	    public String RemoteHost { get; private set; }

        /// <summary>
        /// remote port
        /// </summary>
	    public int RemotePort { get; private set; }

	    /// <summary>
	    /// Plain field, not set by the constructor and not part of the name.
	    /// </summary>
	    public String LocalHost;

        /// <summary>
        /// Local port
        /// </summary>
	    public int LocalPort { get; set; }

        /// <summary>
        /// Creation date
        /// </summary>
	    public DateTime Created { get; private set; }

        /// <summary>
        /// constructor for usage from xml
        /// </summary>
        /// <param name="protocolname">Protocol</param>
        /// <param name="remotehost">remote host</param>
        /// <param name="remoteport">remote port</param>
        public OzAccClient(String protocolname, String remotehost, int remoteport) 
            : base (protocolname + "://" + remotehost + ":" + remoteport)
        {
            Protocol = protocolname;
            RemoteHost = remotehost;
            RemotePort = remoteport;
            // Local time at construction.
            Created = DateTime.Now;
        }

        /// <summary>
        /// Must produce the same text given to the base constructor.
        /// </summary>
        protected override String name()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Protocol);
            sb.Append("://");
            sb.Append(RemoteHost);
            sb.Append(":");
            sb.Append(RemotePort);
            return sb.ToString();
        }
    }
}
