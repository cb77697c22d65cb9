using System.Collections.Generic;
using System.Net.Sockets;

namespace FenreLin.Net
{
    /// <summary>
    /// One instance per unicast address. Gateway, DNS list and address source come from the
    /// adapter, and all entries of one adapter share the same DNS list instance.
    /// </summary>
    public class OzIPSettings
    {
        /// <summary>
        /// IPv4 or IPv6 address.
        /// </summary>
        public string IPAddress;
        /// <summary>
        /// Subnet mask.
        /// </summary>
        public string SubnetMask;
        /// <summary>
        /// Default gateway address.
        /// </summary>
        public string DefaultGateway;
        /// <summary>
        /// IP address family.
        /// </summary>
        public AddressFamily AddressFamily;
        /// <summary>
        /// Primary and secondary DNS server addresses.
        /// </summary>
        public List<string> DNSAddresses;
        /// <summary>
        /// How this address was obtained.
        /// </summary>
        public IPType AddressSource;
        /// <summary>
        /// Network interface on which the IP address is bound.
        /// </summary>
        public OzNetworkInterface Interface;
        /// <summary>
        /// Describes how the IP address was obtained.
        /// </summary>
        public enum IPType
        {
            /// <summary>
            /// The address has been entered manually, it is a static address.
            /// </summary>
            Static,
            /// <summary>
            /// The address was assigned by a DHCP server.
            /// </summary>
            DHCP
        }
    }
}
